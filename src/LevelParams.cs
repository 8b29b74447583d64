/// <summary>
/// What the level scene about to load plays: its index within its kind.
/// </summary>
public class LevelParams {
    private static LevelParams instance;

    public int levelIndex;

    public static LevelParams Instance() {
        if (instance == null)
            instance = new LevelParams();
        return instance;
    }
}
