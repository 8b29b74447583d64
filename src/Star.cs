/*
 * Draggable node of the constellation puzzle. While enabled it listens to its DraggableObject's
 * pick, drag and drop events. Dragging moves this star's end of each attached line and makes the
 * manager recompute crossings, while pick and drop are passed to the manager. Each Edge holds the
 * neighbouring star, the shared LineRenderer and this star's point index on it. MarkIntersection
 * sets the crossing flag and the line width together. Replay returns the star to the position
 * saved in Start, and Destroy hides the star and its lines.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;

public class Star : MonoBehaviour {
    // Constants for edges' line width
    public const float lineIntersect = 20;
    /// <summary>
    /// Width multipliers for lines: 20 when crossed, 6 otherwise.
    /// </summary>
    public const float lineNotIntersect = 6;

    // Class that represents an edge connected to a star
    public class Edge {
        public Star otherStar;
        public LineRenderer renderer;
        /// <summary>
        /// This star's point index on the shared renderer, 0 or 1, set by
        /// ConstellationManager.Start.
        /// </summary>
        public int position;
        /// <summary>
        /// Read by IsWinning and set only through MarkIntersection.
        /// </summary>
        public bool isIntersected;

        public Edge(Star otherStar, LineRenderer renderer, int position) {
            this.otherStar = otherStar;
            this.renderer = renderer;
            this.position = position;
            this.isIntersected = false;
        }

        public void MarkIntersection(bool intersection) {
            isIntersected = intersection;
            renderer.widthMultiplier = intersection ? lineIntersect : lineNotIntersect;
        }
    }
    public ConstellationManager manager;
    public List<Star> neighbors;

    // Represents a collider of a star, which makes it selectable
    private CircleCollider2D collider;
    private ParticleSystem particles;
    private DraggableObject draggableObject;
    private Vector3 initialPosition;

    [HideInInspector]
    public List<Edge> edges = new List<Edge>();

    void Awake() {
        collider = GetComponent<CircleCollider2D>();
        particles = GetComponent<ParticleSystem>();
        draggableObject = GetComponent<DraggableObject>();
    }

    void Start () {
        // Saved once. Every Replay returns the star here.
        initialPosition = transform.position;
    }

    void OnEnable() {
        draggableObject.onPicked += OnPicked;
        draggableObject.onDragged += OnDragged;
        draggableObject.onDropped += OnDropped;
    }

    void OnDisable() {
        draggableObject.onPicked -= OnPicked;
        draggableObject.onDragged -= OnDragged;
        draggableObject.onDropped -= OnDropped;
    }

    void OnPicked() {
        manager.OnStarPicked(this);
    }

    void OnDragged(Vector3 from, Vector3 to) {
        foreach (Edge edge in edges) {
            // Moves only this star's end of each line. Crossings are then recomputed for the whole
            // constellation on every drag event.
            edge.renderer.SetPosition(edge.position, transform.position);
        }
        manager.UpdateIntersection();
    }

    void OnDropped() {
        manager.OnStarDropped();
    }
    
    public Bounds bounds {
        get { return collider.bounds; }
    }

    /// <summary>
    /// A star wins when none of its edges is crossed. A star with no edges always wins.
    /// </summary>
    public bool IsWinning() {
        foreach (var edge in edges)
            if (edge.isIntersected)
                return false;
        return true;
    }

    public void Replay() {
        // Dragging is turned back on after OnWin disabled it. OnDragged is then reused to pull the
        // line ends back and recompute crossings.
        draggableObject.MoveToTargetPosition(false);
        draggableObject.enabled = true;
        Vector3 temp = transform.position;
        transform.position = initialPosition;
        OnDragged(temp, transform.position);
        gameObject.SetActive(true);
        // Shows the lines again after Destroy hid them. UpdateIntersection skips hidden lines, so
        // they don't count as crossing while hidden.
        foreach (var edge in edges)
            edge.renderer.enabled = true;
        particles.gameObject.SetActive(true);
    }

    public void Destroy() {
        // The explosion copy is removed after the effect's duration plus its constant start
        // lifetime.
        if (manager.explosion) {
            var particles = Instantiate(manager.explosion.gameObject, transform.position, transform.rotation);
            DestroyObject(particles, manager.explosion.main.duration + manager.explosion.main.startLifetime.constant);
        }
        // The star is hidden rather than destroyed, so Replay can bring it and its lines back.
        gameObject.SetActive(false);
        foreach (var edge in edges)
            edge.renderer.enabled = false;
        particles.gameObject.SetActive(false);
    }
}
