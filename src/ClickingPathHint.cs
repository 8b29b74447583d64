/*
 * Animates a hint sprite along the checkpoints in an endless loop. Each pass jumps to the first
 * checkpoint. For every next checkpoint it shows the checkpoint sprite, switches to the dragging
 * sprite and slides there. After the last point it shows the after-dragging sprite, waits
 * resetDelay and starts again. Enabling the object shows the renderer and starts the loop;
 * disabling stops it and hides the renderer. Unity runs Awake before OnEnable, so sceneSprite is
 * already cached when the loop starts.
 */
using System.Collections;
using UnityEngine;

public class ClickingPathHint : MonoBehaviour
{

    public float movingSpeed = 1f;
    public float checkDelay = 0.5f;
    public float checkDuration = 0.2f;
    public float dragDelay = 0.5f;
    public float resetDelay = 0.5f;
    public Sprite beforeDraggingSprite;
    public Sprite checkpointSprite;
    public Sprite draggingSprite;
    public Sprite afterDraggingSprite;
    public GameObject[] checkpoints;
    private SpriteRenderer sceneSprite;
    private Coroutine draggingCoroutine;

    private IEnumerator DraggingLoop() {

        while (true) {
            // Each pass restarts from checkpoints[0], so the array needs at least one element.
            // With exactly one checkpoint the for loop below is skipped and only the final check
            // and finish sprites play.
            transform.position = checkpoints[0].transform.position;
            sceneSprite.sprite = beforeDraggingSprite;
            for (int i = 0; i + 1 < checkpoints.Length; i++) {
                // Checking
                yield return new WaitForSeconds(checkDelay);
                sceneSprite.sprite = checkpointSprite;
                yield return new WaitForSeconds(checkDuration);
                sceneSprite.sprite = draggingSprite;
                yield return new WaitForSeconds(dragDelay);
        
                // Dragging
                float progress = 0;
                while (progress < 1) {
                    // Progress grows by movingSpeed per second, so a segment lasts about
                    // 1/movingSpeed seconds (speed 2 gives 0.5 s). Clamping to 1 makes the last
                    // frame land exactly on the next checkpoint before the loop exits.
                    progress = Mathf.Min(progress + movingSpeed * Time.deltaTime, 1);
                    transform.position = Vector3.Lerp(checkpoints[i].transform.position, checkpoints[i + 1].transform.position, progress);
                    yield return new WaitForEndOfFrame();
                }
            }
            // Checking
            yield return new WaitForSeconds(checkDelay);
            sceneSprite.sprite = checkpointSprite;
            yield return new WaitForSeconds(checkDuration);
            // Dragging finish
            sceneSprite.sprite = afterDraggingSprite;
            yield return new WaitForSeconds(resetDelay);
        }
    }
        
    void Awake() {
        sceneSprite = GetComponent<SpriteRenderer>();
    }

    void OnEnable() {
        // Start the drag loop
        sceneSprite.enabled = true;
        draggingCoroutine = StartCoroutine(DraggingLoop());
    }

    void OnDisable() {
        // Stop the loop
        if (draggingCoroutine != null) {
            StopCoroutine(draggingCoroutine);
            draggingCoroutine = null;
            sceneSprite.enabled = false;
        }
    }
}
