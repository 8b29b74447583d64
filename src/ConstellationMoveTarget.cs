/*
 * Trigger zone that tracks whether one chosen collider is inside it. Setting ExpectedOtherCollider
 * clears IsEntered. After that, 2D trigger enter and exit events from that collider alone set and
 * clear the flag.
 */
using UnityEngine;

public class ConstellationMoveTarget : MonoBehaviour {
    private Collider2D expectedOtherCollider;
    private bool isEntered = false;

    public Collider2D ExpectedOtherCollider {
        get {
            return expectedOtherCollider;
        }
        set {
            expectedOtherCollider = value;
            isEntered = false;
        }
    }

    public bool IsEntered {
        get {
            return isEntered;
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other == expectedOtherCollider) {
            isEntered = true;
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        if (other == expectedOtherCollider) {
            isEntered = false;
        }
    }
}
