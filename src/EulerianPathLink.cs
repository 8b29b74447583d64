/*
 * Forms one edge between two stars. In Start it draws a LineRenderer between the two star
 * positions and gives both transforms to an OpenPath as waypoints before calling Init. It then
 * registers itself with both stars and, through the first star, with the manager. Selection is
 * stored only in the line width: IsSelected compares widthMultiplier with the selected constant.
 */
using TORBEBEX;
using UnityEngine;
using System.Collections.Generic;


public class EulerianPathLink : MonoBehaviour {
    public EulerianPathStar[] stars = new EulerianPathStar[2];
    public Color colorSelectedStarting = Color.yellow;
    public Color colorSelectedEnding = Color.yellow;
    public Color colorNotSelected = Color.cyan;
    public Material lineMaterial;
    private LineRenderer lineRenderer;
    private const float lineSelectedWidthMultiplier = 30f;
    private const float lineNotSelectedWidthMultiplier = 20f;

    public EulerianPathStar GetOtherStar(EulerianPathStar firstStar) {
        // Any star that is not stars[0], including one outside this pair, gets stars[0] back.
        return stars[0] == firstStar ? stars[1] : stars[0];
    }

    public bool IsSelected() {
        // An exact float comparison works here because SetSelected assigns one of the two
        // constants unchanged.
        return lineRenderer.widthMultiplier == lineSelectedWidthMultiplier;
    }
    
    public void SetSelected(bool isSelected) {
        var gradient = new Gradient();
        // The first key sits at 0.6, so the first 60% of the line takes the starting colour and
        // the rest blends toward the ending colour.
        gradient.colorKeys = isSelected ? 
            new[] { new GradientColorKey(colorSelectedStarting, 0.6f), new GradientColorKey(colorSelectedEnding, 1f) } :
            new[] { new GradientColorKey(colorNotSelected, 0.6f), new GradientColorKey(colorNotSelected, 1f) };
        lineRenderer.colorGradient = gradient;
        lineRenderer.widthMultiplier = isSelected ? lineSelectedWidthMultiplier : lineNotSelectedWidthMultiplier;
    }

    void Start() {
        // Connect them by LineRenderer
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.material = lineMaterial;
        lineRenderer.positionCount = 2;
        Vector3[] pos = {stars[0].transform.position, stars[1].transform.position};
        lineRenderer.SetPositions(pos);
        // Starting unselected also sets the width that IsSelected reads.
        SetSelected(false);
        
        OpenPath openPath = GetComponent<OpenPath>();
        openPath.Waypoints = new List<Transform>(){stars[0].transform, stars[1].transform};
        openPath.Init();

        stars[0].AddLink(this);
        stars[1].AddLink(this);
        // The link is registered with the manager once, through stars[0].
        stars[0].manager.AddLink(this);
    }
    
    
    // Just to draw a line between two stars for testing purposes
    void OnDrawGizmos() {
        Gizmos.color = new Color(1, 1, 0, 0.4f);
        Gizmos.DrawLine(stars[0].transform.position, stars[1].transform.position);
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(stars[0].transform.position, stars[1].transform.position);
    }
}
