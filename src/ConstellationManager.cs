/*
 * Runs the star-untangling puzzle. On Start it asks the ConstellationGenerator for the current
 * level and draws one LineRenderer per neighbour pair. Both end stars get an Edge that points at
 * that shared renderer. Each drag makes UpdateIntersection retest every pair of visible edges that
 * share no star, thicken the lines that cross, and play a sound once per pass when a new crossing
 * appears. Drops go through the tutorial tracker before IsWin is checked. Replay, subscribed in
 * Awake, restores the stars, recomputes crossings, resets the bombs and restarts the tutorial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConstellationManager : MonoBehaviour {
    /// <summary>
    /// Receives Win when the puzzle is solved, and raises the replay event that Awake subscribes
    /// to.
    /// </summary>
    public BasicLevelInterface controller;

    /// <summary>
    /// Awake replaces whatever is assigned here with the tracker on this same GameObject.
    /// </summary>
    public ConstellationTutorialTracker tutorial;

    // Line's material
    public Material lineMaterial;

    // Color at the start of edges
    public Color lineEndsColor = Color.yellow;

    // Color at the end of edges
    public Color lineCenterColor = Color.red;

    public ParticleSystem explosion;

    public AudioClip intersectionAudioClip;

    // Generated constellation level info
    [HideInInspector]
    public ConstellationGenerator.LevelInfo levelInfo;

    // Generated bombs
    [HideInInspector]
    public List<Bomb> bombs = new List<Bomb>();

    // Generated stars
    [HideInInspector]
    public List<Star> stars = new List<Star>();

    // Edges that are intersection
    private HashSet<KeyValuePair<Star.Edge, Star.Edge>> edgesIntersection = new HashSet<KeyValuePair<Star.Edge, Star.Edge>>();
    
    /// <summary>
    /// Sets the back-reference so the bomb can call into this manager.
    /// </summary>
    public void AddBomb(Bomb bomb) {
        bombs.Add(bomb);
        bomb.manager = this;
    }

    public void OnStarPicked(Star star) {
        tutorial.OnObjectPicked(star.gameObject);
    }

    /// <summary>
    /// The tutorial is told about the drop first, so a drop on its target moves it to the next
    /// move. If the drop wins but was not on the tutorial target, the tutorial is shut off before
    /// the win. OnObjectDropped returns true when no tutorial is running.
    /// </summary>
    public void OnStarDropped() {
        bool isOnTargetPosition = tutorial.OnObjectDropped();
        if (IsWin()) {
            if (!isOnTargetPosition)
                tutorial.Deactivate();
            OnWin();
        }
    }

    /// <summary>
    /// Stars go first so their line ends are back at their start points before crossings are
    /// recomputed. The tutorial restarts last.
    /// </summary>
    private void Replay() {
        foreach (Star star in stars) {
            star.Replay();
        }
        UpdateIntersection();
        foreach (Bomb bomb in bombs) {
            bomb.Replay();
        }
        tutorial.Reset();
    }

    /// <summary>
    /// Every edge is first marked as not crossing, because any pair may have marked it earlier. An
    /// edge stays thick if at least one pair still crosses it. Edges that touch at a shared star
    /// are skipped: edge 1 leading to star2, edge 2 leading to star1, or both leading to the same
    /// third star.
    /// </summary>
    public void UpdateIntersection() {
        foreach (Star star1 in stars) {
            for (int i1 = 0, n1 = star1.edges.Count; i1 < n1; ++i1) {
                star1.edges[i1].MarkIntersection(false);
            }
        }
        // Limits the crossing sound to one play per call, however many new crossings appear.
        bool hasIntersection = false;
        foreach (Star star1 in stars) {
            foreach (Star star2 in stars) {
                if (star2 == star1) continue;
                for (int i1 = 0, n1 = star1.edges.Count; i1 < n1; ++i1) {
                    var edgeFrom1 = star1.edges[i1];
                    if (edgeFrom1.otherStar == star2 || !edgeFrom1.renderer.enabled) continue;
                    for (int i2 = 0, n2 = star2.edges.Count; i2 < n2; ++i2) {
                        var edgeFrom2 = star2.edges[i2];
                        if (edgeFrom2.otherStar == star1 || edgeFrom2.otherStar == edgeFrom1.otherStar || !edgeFrom2.renderer.enabled) continue;
                        // Each line has a separate Edge in each of its two stars, and the stars
                        // are visited in both orders. So one physical crossing is stored under
                        // several ordered keys. The set is only used to tell newly appearing
                        // crossings from ones already present.
                        var pair = new KeyValuePair<Star.Edge, Star.Edge>(edgeFrom1, edgeFrom2);
                        bool wasIntersection = edgesIntersection.Contains(pair);
                        // Star.OnDragged keeps the renderer's two stored points in step with the
                        // stars. Only their x and y take part in the test.
                        if (IsIntersectLine(edgeFrom1.renderer.GetPosition(0), edgeFrom1.renderer.GetPosition(1), edgeFrom2.renderer.GetPosition(0), edgeFrom2.renderer.GetPosition(1))) {
                            edgeFrom1.MarkIntersection(true);
                            edgeFrom2.MarkIntersection(true);
                            if (!wasIntersection) {
                                if (!hasIntersection) {
                                    SoundManager.instance.PlayOneShot(intersectionAudioClip);
                                    hasIntersection = true;
                                }
                                edgesIntersection.Add(pair);
                            }
                        } else if (wasIntersection) {
                            edgesIntersection.Remove(pair);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Disabling each star's DraggableObject freezes the solved layout. Star.Replay turns it back
    /// on.
    /// </summary>
    public void OnWin() {
        foreach (Star star in stars) {
            star.GetComponent<Common.DraggableObject>().enabled = false;
        }
        controller.Win();
    }

    void Awake() {
        tutorial = GetComponent<ConstellationTutorialTracker>();
        controller.onReplayEvent += Replay;
    }

    /// <summary>
    /// Star.edges is filled only here, so crossing tests and the win check rely on Start having
    /// run. The closing UpdateIntersection also gives every new line its starting width.
    /// </summary>
    void Start() {
        ConstellationGenerator gen = GetComponent<ConstellationGenerator>();
        if (gen == null) {
            Debug.LogError("No ConstellationGenerator component");
            return;
        }
        levelInfo = gen.GetLevel(LevelParams.Instance().levelIndex);
        stars = gen.GenerateStars(levelInfo);
        int id = 0;
        foreach (Star star in stars) {
            foreach (Star neighbor in star.neighbors) {
                // Checks that the edge was not initiated from another star
                if (star.name.CompareTo(neighbor.name) < 0) {
                    // Only the star whose name sorts first draws a shared line. For mutual
                    // neighbours "A" and "B", only A draws. Two neighbours with equal names
                    // compare as 0, so no line is drawn between them.
                    LineRenderer lineRenderer = DrawLine(star.transform.position, neighbor.transform.position);
                    // Changes name of the edge according to its id
                    lineRenderer.name = "Line" + id++;
                    // Index 0 marks the star at the line's first point and 1 the neighbour at the
                    // second. Star.OnDragged moves only its own index.
                    star.edges.Add(new Star.Edge(neighbor, lineRenderer, 0));
                    neighbor.edges.Add(new Star.Edge(star, lineRenderer, 1));
                }
            }
        }
        UpdateIntersection();
    }

    // Draws lines (edges) between two stars
    LineRenderer DrawLine(Vector3 fromPos, Vector3 toPos) {
        // The new object has no parent and sits at the origin with no rotation or scale. So with
        // useWorldSpace off, the local points passed in equal the stars' world positions.
        GameObject myLine = new GameObject();
        LineRenderer lineRenderer = myLine.AddComponent<LineRenderer>();
        lineRenderer.useWorldSpace = false;
        lineRenderer.material = lineMaterial;

        // Colours blend from lineEndsColor at the first point to lineCenterColor at the second,
        // with full opacity along the whole line.
        float alpha = 1.0f;
        Gradient gradient = new Gradient();
        gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(lineEndsColor, 0.0f), new GradientColorKey(lineCenterColor, 1.0f) },
            new GradientAlphaKey[] { new GradientAlphaKey(alpha, 0.0f), new GradientAlphaKey(alpha, 1.0f) }
            );
        lineRenderer.colorGradient = gradient;
        lineRenderer.SetPositions(new[] {fromPos, toPos});
        return lineRenderer;
    }

    void OnEnable() {
    }

    // Checks whether current state of constellation is win or not
    public bool IsWin() {
        // The puzzle is won when no star has a crossed edge. With no stars at all this returns
        // true.
        foreach (Star star in stars) {
            if (!star.IsWinning()) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Gives twice the signed area of triangle a, b, c, which is the z of the cross product
    /// (b−a)×(c−a). Its sign tells which side of line a→b point c lies on. For a=(0,0), b=(1,0),
    /// c=(0,1): 1·1 − 0·0 = 1.
    /// </summary>
    static float GetArea(Vector3 a, Vector3 b, Vector3 c) {
        return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
    }

    /// <summary>
    /// Orders both ranges and checks that they overlap. For [3,1] and [2,5]: after ordering,
    /// max(1,2)=2 ≤ min(3,5)=3, so true. Touching ends also count.
    /// </summary>
    static bool IsIntersectLineHelper(float a, float b, float c, float d) {
        if (a > b) Swap(ref a, ref b);
        if (c > d) Swap(ref c, ref d);
        return Mathf.Max(a, c) <= Mathf.Min(b, d);
    }

    /// <summary>
    /// The bounding ranges must overlap on x and on y, and each segment's ends must lie on opposite
    /// sides of, or on, the other segment's line. Since the tests use ≤ 0, touching and collinear
    /// overlap count as crossing. For (0,0)-(2,2) against (0,2)-(2,0), the areas are 4 and −4,
    /// product −16, so true.
    /// </summary>
    static bool IsIntersectLine(Vector3 a, Vector3 b, Vector3 c, Vector3 d) {
        return IsIntersectLineHelper(a.x, b.x, c.x, d.x) && IsIntersectLineHelper(a.y, b.y, c.y, d.y)
            && GetArea(a, b, c) * GetArea(a, b, d) <= 0 
            && GetArea(c, d, a) * GetArea(c, d, b) <= 0;
    }
    
    static void Swap(ref float a, ref float b) {
        float tmp = a;
        a = b;
        b = tmp;
    }
}
