using System;
using Common;
using UnityEngine;

/// <summary>
/// The level's own window: saves a win and shows the win window; its buttons replay the level, go
/// back to the level select or go on to the next level.
/// </summary>
public class BasicLevelInterface : MonoBehaviour {
    public GameObject winWindow;

    public event Action onReplayEvent;

    public void Win() {
        PlayerPrefManager.SetLevelCompleted(PlayerPrefManager.selectedLevelId);
        winWindow.SetActive(true);
    }

    public void Replay() {
        winWindow.SetActive(false);
        if (onReplayEvent != null)
            onReplayEvent();
    }

    public void BackToMenu() {
        LevelSelectPanel.LevelIdToShow = PlayerPrefManager.selectedLevelId;
        MainMenuManager.Load(MenuId.LevelSelect);
    }

    public void NextLevel() {
        PlayerPrefManager.LoadNextLevelWithHops();
    }
}
