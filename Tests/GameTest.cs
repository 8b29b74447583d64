using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does, with no progress saved, and fails on any error
/// that the game logs.
/// </summary>
public abstract class GameTest : IDisposable {
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();

    protected GameTest() {
        Console.SetOut(log);
        PlayerPrefs.DeleteAll();
        Host.Start();
    }

    public void Dispose() {
        Console.SetOut(console);
        Assert.DoesNotContain("Error ", log.ToString());
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>Loads a level as its level select button does.</summary>
    protected static void Load(int levelId) {
        PlayerPrefManager.LoadLevelById(levelId);
        Engine.Frame();
    }
}
