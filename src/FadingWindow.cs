/*
 * FadeIn activates the object if it was inactive, sets alpha to 0, and then fades the Image's
 * alpha up to 1. FadeOut fades the alpha to 0, and the coroutine deactivates the object when that
 * fade ends. Each fade stops the one running before it, so a FadeOut during a FadeIn starts from
 * the current alpha instead of jumping.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a window by fading its Image in, and hides it once it has faded out.
/// </summary>
public class FadingWindow : MonoBehaviour {
    public float fadeDuration = 0.3f;
    private Image image;
    private Coroutine fadingCoroutine;

    public void FadeIn() {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
            SetAlpha(0);
        }
        Fade(1);
    }

    public void FadeOut() {
        if (gameObject.activeSelf)
            Fade(0);
    }

    private void Fade(float alpha) {
        if (fadingCoroutine != null)
            StopCoroutine(fadingCoroutine);
        fadingCoroutine = StartCoroutine(Fading(alpha));
    }

    private IEnumerator Fading(float alpha) {
        float start = image.color.a;
        for (float progress = 0; progress < 1; ) {
            // Clamping progress to 1 makes the last step land exactly on the target alpha. At 60
            // frames a second with fadeDuration 0.3, that step is the 18th frame.
            progress = Mathf.Min(progress + Time.deltaTime / fadeDuration, 1);
            SetAlpha(Mathf.Lerp(start, alpha, progress));
            yield return null;
        }
        // Only a fade to 0 deactivates the object, and deactivating it also ends this coroutine.
        if (alpha == 0)
            gameObject.SetActive(false);
    }

    private void SetAlpha(float alpha) {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    void Awake() {
        image = GetComponent<Image>();
    }
}
