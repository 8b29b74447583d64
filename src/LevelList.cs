/// <summary>
/// A level: the scene that plays it and its index within its kind.
/// </summary>
public class LevelInfo {
    public string path;
    public int index;

    public LevelInfo(string path, int index) {
        this.path = path;
        this.index = index;
    }
}

/// <summary>
/// The game's levels in playing order.
/// </summary>
public static class LevelList {
    private static readonly LevelInfo[] levels = {
        new LevelInfo("Scenes/ElectricChain", 0),
        new LevelInfo("Scenes/Constellation", 0),
        new LevelInfo("Scenes/EulerianPath", 0),
        new LevelInfo("Scenes/ElectricChain", 1),
        new LevelInfo("Scenes/Constellation", 1),
        new LevelInfo("Scenes/Constellation", 2)
    };

    public static LevelInfo[] Levels() {
        return levels;
    }

    /// <summary>
    /// The name of the kind's button sprite: "Scenes/Constellation" gives "Constellation".
    /// </summary>
    public static string levelNameToButtonName(string path) {
        return path.Substring(path.LastIndexOf('/') + 1);
    }
}
