/*
 * Plays random idle motions on this object's Animator. After a random pause it sets a random
 * Speed, then plays a random number of clips, each Motion1 or Motion2. It waits for each clip to
 * leave Idle and return before playing the next. The loop runs while the component is enabled and
 * stops on disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OwlAnimation : MonoBehaviour
{
    Animator animator;
    Coroutine animationCoroutine;

    public int minIterations = 2;
    public int maxIterations = 5;

    public float minSpeed = 1.2f;
    public float maxSpeed = 1.8f;

    public float minPause = 1f;
    public float maxPause = 3f;


    IEnumerator Animate()
    {
        var idleAnimHash = Animator.StringToHash("Idle");
        var animHash1 = Animator.StringToHash("Motion1");
        var animHash2 = Animator.StringToHash("Motion2");
        var speedHash = Animator.StringToHash("Speed");

        while (true)
        {
            // The float overload of Random.Range can return either bound.
            yield return new WaitForSeconds(Random.Range(minPause, maxPause));

            animator.SetFloat(speedHash, Random.Range(minSpeed, maxSpeed));

            // The int overload excludes its upper bound, so the + 1 makes maxIterations reachable:
            // 2 to 5 by default.
            int iters = Random.Range(minIterations, maxIterations + 1);
            while (iters > 0)
            {
                // Range(0, 2) returns 0 or 1, an even choice between the two motions.
                animator.Play(Random.Range(0, 2) == 1 ? animHash1 : animHash2);
                AnimatorStateInfo state;
                
                //wait for animation to start
                while (animator.GetCurrentAnimatorStateInfo(0).shortNameHash == idleAnimHash)
                {
                    yield return null;
                }

                //wait for the animation to end
                do
                {
                    // Yields before checking, then keeps waiting until the controller has moved
                    // back to Idle.
                    yield return null;
                    state = animator.GetCurrentAnimatorStateInfo(0);
                } while (state.shortNameHash != idleAnimHash);
                
                iters--;
            }
        }
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        animationCoroutine = StartCoroutine(Animate());
    }

    void OnDisable()
    {
        StopCoroutine(animationCoroutine);
        animationCoroutine = null;
    }
}
