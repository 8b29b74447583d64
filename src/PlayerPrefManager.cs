using System;
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelState {
    public enum Status {
        Unavailable,
        Completed
    }

    public Status status;
}

/// <summary>
/// The player's progress, kept in PlayerPrefs, and the loading of levels by their id in LevelList.
/// </summary>
public static class PlayerPrefManager {
    /// <summary>
    /// The last played level.
    /// </summary>
    public static int selectedLevelId {
        get { return PlayerPrefs.GetInt("selectedLevelId", 0); }
        set { PlayerPrefs.SetInt("selectedLevelId", value); }
    }

    /// <summary>
    /// Levels with a lower id are open.
    /// </summary>
    public static int openLevelCount {
        get { return PlayerPrefs.GetInt("openLevelCount", 1); }
        set { PlayerPrefs.SetInt("openLevelCount", value); }
    }

    public static LevelState GetLevel(int id) {
        return new LevelState { status = (LevelState.Status)PlayerPrefs.GetInt("level" + id, 0) };
    }

    /// <summary>
    /// Saves the level as completed and opens the one after it.
    /// </summary>
    public static void SetLevelCompleted(int id) {
        PlayerPrefs.SetInt("level" + id, (int)LevelState.Status.Completed);
        openLevelCount = Math.Max(openLevelCount, id + 2);
    }

    public static void LoadLevelById(int id) {
        LevelInfo level = LevelList.Levels()[id];
        selectedLevelId = id;
        LevelParams.Instance().levelIndex = level.index;
        SceneManager.LoadScene(level.path);
    }

    /// <summary>
    /// Loads the first level after the last played one that is not completed; once none is left,
    /// the Rebirth menu.
    /// </summary>
    public static void LoadNextLevelWithHops() {
        for (int id = selectedLevelId + 1; id < LevelList.Levels().Length; ++id) {
            if (GetLevel(id).status != LevelState.Status.Completed) {
                LoadLevelById(id);
                return;
            }
        }
        MainMenuManager.Load(MenuId.Rebirth);
    }
}
