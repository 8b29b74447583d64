/*
 * Switches between the on and off sprites on a UI Image, or else on a SpriteRenderer, which is
 * also tinted to full white or a dim black. SwitchAndRestoreOld shows the on state for half a
 * second and then switches off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SwitchableImage: MonoBehaviour {

    public Sprite switchedOn; 
    public Sprite switchedOff;
    private Image image;
    private SpriteRenderer sprite;
    private Coroutine switchingCoroutine;

    private Color switchOffColor = new Color(0, 0, 0, 0.78f);
    private Color switchOnColor = new Color(255/255f, 255/255f, 255/255f, 1f);


    public void Switch(bool switchOn) {
        // Stops a pending flash so its delayed restore cannot overwrite this call.
        if (switchingCoroutine != null) {
            StopCoroutine(switchingCoroutine);
        }
        Sprite s = switchOn ? switchedOn : switchedOff;
        if (image != null) {
            image.sprite = s;
        } else if (sprite != null) {
            sprite.sprite = s;
            sprite.color = switchOn ? switchOnColor : switchOffColor;
        }
    }

    public void SwitchAndRestoreOld() {
        switchingCoroutine = StartCoroutine(SwitchAndRestoreOld(true));
    }

    private IEnumerator SwitchAndRestoreOld(bool switchOn) {
        // Restore color switch
        Switch(switchOn);
        yield return new WaitForSeconds(0.5f);
        // Because switchOn is true here, the state after the flash is always off.
        Switch(!switchOn);
    }

    void Awake() {
        // The Image takes priority; the SpriteRenderer is looked up only when there is no Image.
        image = GetComponent<Image>();
        if (image == null) {
            sprite = GetComponent<SpriteRenderer>();
        }
    }
}
