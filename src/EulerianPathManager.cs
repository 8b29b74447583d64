/*
 * Runs the one-stroke puzzle. Each click must follow an unselected link from the previously
 * clicked star. Any other click resets the puzzle through Replay. The win comes once every
 * registered link is selected, and then controller.Win is called. Stars and links register
 * themselves from their own Start methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class EulerianPathManager : MonoBehaviour {
    public BasicLevelInterface controller;

    public ClickingPathHint tutorialHint;

    private EulerianPathStar lastSelectedStar;

    private List<EulerianPathStar> stars = new List<EulerianPathStar>();
    private List<EulerianPathLink> links = new List<EulerianPathLink>();

    public void AddStar(EulerianPathStar star) {
        stars.Add(star);
    }

    public void AddLink(EulerianPathLink link) {
        links.Add(link);
    }

    public void OnStarClick(EulerianPathStar star) {
        if (tutorialHint != null) tutorialHint.gameObject.SetActive(false);
        if (IsWin()) {
            return;
        }
        
        // Unity's bool conversion treats a missing or destroyed star as false, so the first click
        // only selects that star.
        if (!lastSelectedStar) {
            lastSelectedStar = star;
            star.SetSelected(true);
            return;
        }
        
        EulerianPathLink link = lastSelectedStar.GetLink(star);
        if (link == null || link.IsSelected()) {
            Replay();
            return;
        }
        
        link.SetSelected(true);
        // The new endpoint stays highlighted unless this link completed the path.
        star.SetSelected(!IsWin());
        lastSelectedStar.SetSelected(false);
        lastSelectedStar = star;

        if (IsWin()) {
            controller.Win();
        }
    }

    public void Replay() {
        if (tutorialHint != null) tutorialHint.gameObject.SetActive(true);
        foreach (var link in links) {
            link.SetSelected(false);
        }
            
        if (lastSelectedStar) {
            lastSelectedStar.SetSelected(false);
            lastSelectedStar = null;
        }
    }


    // Tests whether the whole Eulerian path has been traversed
    public bool IsWin() {
        bool selectedAllLinks = true;
        foreach (var link in links) {
            // Uses &= without an early exit, and an empty links list counts as a win.
            selectedAllLinks &= link.IsSelected();
        }

        if (selectedAllLinks) {
            lastSelectedStar.SetSelected(false);
        }
        return selectedAllLinks;
    }

    void Awake() {
        // Subscribing in Awake makes the controller's replay event reset the board.
        controller.onReplayEvent += Replay;
    }
}
