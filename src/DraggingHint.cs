using System.Collections;
using UnityEngine;

/// <summary>
/// Loops the hand sprite from one end to the other for as long as it is enabled, as
/// ClickingPathHint does along its checkpoints. The object needs a SpriteRenderer.
/// </summary>
public class DraggingHint : MonoBehaviour {
    public float movingSpeed = 1f;
    public float resetDelay = 0.5f;
    private Vector3 from;
    private Vector3 to;
    private SpriteRenderer sceneSprite;
    private Coroutine draggingCoroutine;

    public void SetEndpoints(Vector3 from, Vector3 to) {
        this.from = from;
        this.to = to;
    }

    private IEnumerator DraggingLoop() {
        while (true) {
            // The ends are read every frame, so new endpoints take effect at once. movingSpeed is
            // in world units a second.
            for (float progress = 0; progress < 1; progress += movingSpeed * Time.deltaTime / Mathf.Max(Vector3.Distance(from, to), 0.01f)) {
                transform.position = Vector3.Lerp(from, to, progress);
                yield return null;
            }
            transform.position = to;
            yield return new WaitForSeconds(resetDelay);
        }
    }

    void Awake() {
        sceneSprite = GetComponent<SpriteRenderer>();
    }

    void OnEnable() {
        sceneSprite.enabled = true;
        draggingCoroutine = StartCoroutine(DraggingLoop());
    }

    void OnDisable() {
        StopCoroutine(draggingCoroutine);
        sceneSprite.enabled = false;
    }
}
