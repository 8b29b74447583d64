using Common;
using UnityEngine;

/// <summary>
/// A draggable bomb: dropped, it destroys every star that it overlaps and is used up.
/// </summary>
public class Bomb : MonoBehaviour {
    [HideInInspector]
    public ConstellationManager manager;
    private Collider2D collider;
    private DraggableObject draggableObject;
    private Vector3 initialPosition;

    void Awake() {
        collider = GetComponent<Collider2D>();
        draggableObject = GetComponent<DraggableObject>();
    }

    void Start() {
        initialPosition = transform.position;
    }

    void OnEnable() {
        draggableObject.onPicked += OnPicked;
        draggableObject.onDropped += OnDropped;
    }

    void OnDisable() {
        draggableObject.onPicked -= OnPicked;
        draggableObject.onDropped -= OnDropped;
    }

    void OnPicked() {
        manager.tutorial.OnObjectPicked(gameObject);
    }

    void OnDropped() {
        foreach (Star star in manager.stars) {
            if (star.gameObject.activeSelf && star.bounds.Intersects(collider.bounds))
                star.Destroy();
        }
        gameObject.SetActive(false);
        manager.UpdateIntersection();
        // Tells the tutorial of the drop and checks the win, as after a star's drop.
        manager.OnStarDropped();
    }

    public void Replay() {
        draggableObject.MoveToTargetPosition(false);
        transform.position = initialPosition;
        gameObject.SetActive(true);
    }
}
