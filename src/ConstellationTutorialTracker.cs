/*
 * Steps through the level's tutorial moves for the constellation puzzle. Reset runs on Start and
 * on replay, and turns the tutorial on only for tutorial levels. SetUpNextMove then places a
 * hidden target circle and a dragging hint for the current move's star, or the first bomb when the
 * star index is −1. The manager reports picks and drops. Picking the wrong object ends the
 * tutorial, while a drop with the expected collider inside the target moves on until the moves run
 * out. Deactivate destroys the target and hint, which are created again when needed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConstellationTutorialTracker : MonoBehaviour {
    public GameObject tutorialInterface;
    public Text hintText;
    public GameObject moveTargetPrefab;
    public Transform parentTransform;
    public DraggingHint draggingHintPrefab;
    private ConstellationManager manager;
    private int nextMoveIndex = 0;
    private GameObject nextObject;
    private ConstellationMoveTarget moveTarget = null;
    private DraggingHint draggingHint = null;
    private bool active;

    /// <summary>
    /// Setting the same value does nothing, so a running fade is not restarted. Without a
    /// FadingWindow the interface object is just switched on or off.
    /// </summary>
    private bool Active {
        get {
            return active;
        }
        set {
            if (active == value) return;
            var fadingWindow = tutorialInterface.GetComponent<FadingWindow>();
            active = value;
            if (fadingWindow == null)
                tutorialInterface.SetActive(active);
            else {
                if (active)
                    fadingWindow.FadeIn();
                else
                    fadingWindow.FadeOut();
            }
        }
    }

    void Awake() {
        manager = GetComponent<ConstellationManager>();
    }

    private void SetUpNextMove() {
        if (!Active) return;
        // Finishing the last move ends the tutorial.
        if (nextMoveIndex >= manager.levelInfo.tutorial.Count) {
            Deactivate();
            return;
        }

        ConstellationGenerator.TutorialMove nextMove = manager.levelInfo.tutorial[nextMoveIndex];
        hintText.text = nextMove.messageBefore;
        // −1 is allowed and means the bomb. Any other index must point at an existing star.
        if (nextMove.starIndex < -1 || nextMove.starIndex >= manager.stars.Count) {
            Debug.LogError("Wrong starIndex");
            Deactivate();
            return;
        }

        // Move target is invisible circle
        if (moveTarget == null) {
            GameObject target = Object.Instantiate(moveTargetPrefab, new Vector3(), Quaternion.identity, parentTransform);
            target.name = "MoveTarget";
            moveTarget = target.GetComponent<ConstellationMoveTarget>();
        }
        // The centre is an offset from parentTransform. The radius scales x and y, so a radius of
        // 2 makes the prefab's circle twice its size.
        moveTarget.transform.position = parentTransform.position + (Vector3)nextMove.moveToCenter;
        moveTarget.transform.localScale = new Vector3(nextMove.moveToRadius, nextMove.moveToRadius, 1);

        Bomb bomb = manager.bombs.Count > 0 ? manager.bombs[0] : null;

        if (nextMove.starIndex == -1) {
            nextObject = bomb.gameObject;
            moveTarget.ExpectedOtherCollider = nextObject.GetComponent<Collider2D>();
        } else {
            nextObject = manager.stars[nextMove.starIndex].gameObject;
            moveTarget.ExpectedOtherCollider = nextObject.GetComponent<Collider2D>();
        }

        if (draggingHint == null) {
            // The hint is created once under this object and reused, with new endpoints, for every
            // later move.
            draggingHint = Object.Instantiate(draggingHintPrefab.gameObject, this.transform).GetComponent<DraggingHint>();
            draggingHint.movingSpeed = 3;
            draggingHint.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
        }
        draggingHint.SetEndpoints(
            nextMove.starIndex == -1 ? 
            bomb.transform.position :
            manager.stars[nextMove.starIndex].transform.position,
            moveTarget.transform.position);
        draggingHint.enabled = true;
    }

    private void CompleteTarget() {
        ++nextMoveIndex;
        SetUpNextMove();
    }

    public void OnObjectPicked(GameObject obj) {
        if (!Active) return;
        // The hint stays hidden from here on and reappears only when the next move is set up. When
        // nextObject is null, as after Deactivate, any pick is accepted.
        draggingHint.enabled = false;
        if (nextObject != null && obj != nextObject) {
            Deactivate();
        }
    }

    public bool OnObjectDropped() {
        // Returns true when no tutorial is running, so ConstellationManager does not deactivate it
        // again.
        if (!Active || moveTarget == null) return true;
        if (moveTarget.IsEntered) {
            CompleteTarget();
            return true;
        }
        return false;
    }

    public void Deactivate() {
        Active = false;
        if (moveTarget != null) {
            Destroy(moveTarget.gameObject);
            moveTarget = null;
        }
        if (draggingHint != null) {
            Destroy(draggingHint.gameObject);
            draggingHint = null;
        }
        nextObject = null;
    }

    /// <summary>
    /// Reads manager.levelInfo and manager.stars, which ConstellationManager.Start fills. If the
    /// level is not a tutorial, Active becomes false and SetUpNextMove returns at once.
    /// </summary>
    public void Reset() {
        nextMoveIndex = 0;
        Active = manager.levelInfo.IsTutorial;
        SetUpNextMove();
    }

    void Start() {
        Reset();
    }
}
