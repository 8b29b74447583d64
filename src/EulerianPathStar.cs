/*
 * Forms a clickable node that swaps sprites on selection and passes mouse clicks to its manager.
 * It keeps a map from each neighbouring star to the link that joins them.
 */
using System.Collections.Generic;
using UnityEngine;

public class EulerianPathStar : MonoBehaviour {
    public EulerianPathManager manager;
    
    public Sprite starSelected;
    public Sprite starDeselected;
    private SpriteRenderer spriteRenderer;
    
    private readonly Dictionary<EulerianPathStar, EulerianPathLink> links = new Dictionary<EulerianPathStar, EulerianPathLink>();

    public void AddLink(EulerianPathLink link) {
        // Dictionary.Add throws on a duplicate key, so two stars can share at most one link.
        links.Add(link.GetOtherStar(this), link);
    }

    public EulerianPathLink GetLink(EulerianPathStar otherStar) {
        EulerianPathLink link;
        // Leaves link null when the stars are not joined, which the manager treats as an invalid
        // move.
        links.TryGetValue(otherStar, out link);
        return link;
    }
    
    public void SetSelected(bool isSelected) {
        spriteRenderer.sprite = isSelected ? starSelected : starDeselected;
    }
    
    void Start() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        SetSelected(false);
        manager.AddStar(this);
    }

    void OnMouseDown() {
        manager.OnStarClick(this);
    }
}
