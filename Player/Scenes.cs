// The game's scenes as the console start builds them: the objects, components, prefabs and wired
// fields that the engine's scene files hold. Art is named placeholder sprites.
using System;
using System.Linq;
using Common;
using TORBEBEX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each builder creates the scene's objects with Make and its prefabs with Prefab, then assigns the
/// public fields that the scene's scripts read.
/// </summary>
public static class Scenes {
    /// <summary>
    /// Keys are the paths passed to SceneManager.LoadScene, as Host.Start does with
    /// Scenes/MainMenu.
    /// </summary>
    public static void Register() {
        Engine.RegisterScene("Scenes/MainMenu", MainMenu);
        Engine.RegisterScene("Scenes/ElectricChain", ElectricChain);
        Engine.RegisterScene("Scenes/Constellation", Constellation);
        Engine.RegisterScene("Scenes/EulerianPath", EulerianPath);
    }

    /// <summary>
    /// Each sprite carries only its name, and tests identify art by that name, as in the "star"
    /// check on a deselected star.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    static GameObject Make(string name, Transform parent, float x, float y, params Type[] types) {
        var go = new GameObject(name, types);
        // With worldPositionStays false and the position set afterwards, x and y are world
        // coordinates whatever the parent; z is always 0.
        go.transform.SetParent(parent, false);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Prefab(string name, params Type[] types) {
        var go = new GameObject(name, types);
        // Prefab objects are neither parented nor placed; scripts receive them through fields, and
        // ConstellationGenerator copies its star and bomb prefabs with Instantiate.
        go.MakePrefab();
        return go;
    }

    static GameObject Sprite(GameObject go, string sprite) {
        // The object must have a SpriteRenderer; the object itself is returned so Make or Prefab
        // calls can be chained.
        go.GetComponent<SpriteRenderer>().sprite = Art(sprite);
        return go;
    }

    static Button MakeButton(string name, Transform parent, float x, float y, UnityAction onClick) {
        var button = Make(name, parent, x, y, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        // The listener goes on onClick, which Host.Click invokes when the button is enabled and
        // interactable.
        button.onClick.AddListener(onClick);
        return button;
    }

    static Text MakeText(string name, Transform parent, float x, float y, string text) {
        var label = Make(name, parent, x, y, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The transform is cast to RectTransform, so only objects made with typeof(RectTransform) can
    /// be passed; the rect's corner is at 0, 0 with the given size.
    /// </summary>
    static void SetRect(GameObject go, float width, float height) => ((RectTransform)go.transform).rect = new Rect(0, 0, width, height);

    /// <summary>
    /// Before the drag, at a checkpoint, during and after: the main menu hand and the Eulerian hint
    /// share this set.
    /// </summary>
    static void HandSprites(ClickingPathHint hint) {
        hint.beforeDraggingSprite = Art("hand");
        hint.checkpointSprite = Art("hand_pressed");
        hint.draggingSprite = Art("hand_dragging");
        hint.afterDraggingSprite = Art("hand_released");
    }

    static void MainMenu() {
        var manager = Make("MainMenuManager", null, 0, 0).AddComponent<MainMenuManager>();
        // MainMenuTests and Host.Show read the selected button through EventSystem.current, which
        // needs this object in the scene.
        Make("EventSystem", null, 0, 0, typeof(EventSystem));

        manager.MainMenu = Make("MainMenu", null, 0, 0);
        // PlayButton is kept as MenuButton and is also the clicking hand's only checkpoint below.
        manager.MenuButton = MakeButton("PlayButton", manager.MainMenu.transform, 0, 100, manager.LoadLastPlayedLevel).gameObject;
        MakeButton("NextLevelButton", manager.MainMenu.transform, 0, 0, manager.LoadNextLevelWithHops);
        MakeButton("LevelsButton", manager.MainMenu.transform, 0, -100, () => manager.ShowMenu("LevelSelect"));
        MakeButton("AboutButton", manager.MainMenu.transform, 0, -200, () => manager.ShowMenu("About"));

        // ScrollSnapRect and LevelSelectPanel share one object; the panel's page and indicator
        // prototypes are made under the scroll rect's container and indicator holder.
        manager.LevelsMenu = Make("LevelsMenu", null, 0, 0, typeof(ScrollSnapRect), typeof(LevelSelectPanel));
        var snapRect = manager.LevelsMenu.GetComponent<ScrollSnapRect>();
        snapRect.container = Make("Pages", manager.LevelsMenu.transform, 0, 0).transform;
        snapRect.pageSelectionIcons = Make("PageIndicators", manager.LevelsMenu.transform, 0, -400).transform;
        var panel = manager.LevelsMenu.GetComponent<LevelSelectPanel>();
        panel.pagePrototype = Make("Page", snapRect.container, 0, 0);
        panel.pageIndicatorPrototype = Make("PageIndicator", snapRect.pageSelectionIcons, 0, -400, typeof(RectTransform), typeof(Image));
        SetRect(panel.pageIndicatorPrototype, 40, 40);
        // MainMenuTests find copies of this button as Level_N_Button and read the activeSelf of a
        // child named Checkmark, so that child's name must stay.
        var levelButton = Prefab("LevelButton", typeof(RectTransform), typeof(Image), typeof(Button));
        MakeText("Text", levelButton.transform, 0, 0, "");
        Make("Checkmark", levelButton.transform, 0, 0, typeof(RectTransform), typeof(Image)).GetComponent<Image>().sprite = Art("checkmark");
        panel.levelButtonPrefab = levelButton.GetComponent<Button>();
        // Back buttons are stored on the manager; after LevelsButton the tests expect
        // LevelsBackButton to be the selected object.
        manager.LevelSelectButton = MakeButton("LevelsBackButton", manager.LevelsMenu.transform, 0, 400, () => manager.ShowMenu("Main")).gameObject;

        manager.AboutMenu = Make("AboutMenu", null, 0, 0);
        MakeText("AboutText", manager.AboutMenu.transform, 0, 100, "Stars, chains and paths: three kinds of puzzle.");
        manager.AboutButton = MakeButton("AboutBackButton", manager.AboutMenu.transform, 0, -100, () => manager.ShowMenu("Main")).gameObject;
        manager.RebirthMenu = Make("RebirthMenu", null, 0, 0);
        MakeText("RebirthText", manager.RebirthMenu.transform, 0, 100, "Every level is complete.");
        MakeButton("RebirthBackButton", manager.RebirthMenu.transform, 0, -100, () => manager.ShowMenu("Main"));

        manager.owl = Sprite(Make("Owl", null, -400, 0, typeof(SpriteRenderer), typeof(Animator), typeof(OwlAnimation)), "owl");
        manager.clickingHand = Make("ClickingHand", null, 0, 100, typeof(SpriteRenderer), typeof(ClickingPathHint));
        var hint = manager.clickingHand.GetComponent<ClickingPathHint>();
        HandSprites(hint);
        hint.checkpoints = new[] { manager.MenuButton };

        // The wheel's centre sits at y -700 and its collider radius is 600, so its top edge
        // reaches y -100; MainMenuTests drags it from the centre to (-600, -700), a point on its
        // left edge.
        manager.wheel = Make("Wheel", null, 0, -700, typeof(CircleCollider2D), typeof(RotatingWheel));
        manager.wheel.GetComponent<CircleCollider2D>().radius = 600;
        var wheel = manager.wheel.GetComponent<RotatingWheel>();
        wheel.owlButtonPrefab = Prefab("OwlButton", typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        // Thirteen slots in all; MainMenuTests expect the open ones in openedOwlColor white and
        // the rest in closedOwlColor gray.
        wheel.totalOwlCount = 13;
        wheel.openedOwlColor = Color.white;
        wheel.closedOwlColor = Color.gray;
    }

    /// <summary>The level's window: replay and menu buttons, and the win window with the next button.</summary>
    static BasicLevelInterface LevelWindow() {
        var window = Make("LevelWindow", null, 0, 0).AddComponent<BasicLevelInterface>();
        MakeButton("ReplayButton", window.transform, -300, 450, window.Replay);
        MakeButton("MenuButton", window.transform, 300, 450, window.BackToMenu);
        window.winWindow = Make("WinWindow", window.transform, 0, 0, typeof(RectTransform), typeof(Image));
        MakeText("WinText", window.winWindow.transform, 0, 50, "Level complete!");
        MakeButton("NextButton", window.winWindow.transform, 0, -50, window.NextLevel);
        // The win window starts inactive, so Shown reports it missing until
        // BasicLevelInterface.Win activates it.
        window.winWindow.SetActive(false);
        Make("SoundManager", null, 0, 0, typeof(AudioSource), typeof(SoundManager));
        return window;
    }

    static FadingWindow TutorialWindow(string hint, out Text hintText) {
        // The window and its text both sit at world y -350, since Make places by world position;
        // the window starts inactive.
        var window = Make("TutorialWindow", null, 0, -350, typeof(RectTransform), typeof(Image), typeof(FadingWindow));
        hintText = MakeText("TutorialHint", window.transform, 0, -350, hint);
        window.SetActive(false);
        return window.GetComponent<FadingWindow>();
    }

    /// <summary>
    /// Sprite names are the lower-cased type name with _on and _off: Corner gives corner_on and
    /// corner_off.
    /// </summary>
    static ElectricChainGenerator.TileSprite Tile(ElectricChainModel.TileType type, byte directions) => new ElectricChainGenerator.TileSprite {
        type = type, directions = directions,
        spriteOn = Art(type.ToString().ToLower() + "_on"), spriteOff = Art(type.ToString().ToLower() + "_off")
    };

    static void ElectricChain() {
        var window = LevelWindow();
        var tutorialWindow = TutorialWindow("Click the tile under the hand to turn it.", out var hint);
        var go = Make("ElectricChain", null, 0, 0, typeof(ElectricChainGenerator), typeof(ElectricChainManager));
        var generator = go.GetComponent<ElectricChainGenerator>();
        // Base directions of each type's sprite: Corner up and right, Straight up and down, Trident
        // up, right and down.
        generator.tileSprites = new[] {
            Tile(ElectricChainModel.TileType.Empty, 0), Tile(ElectricChainModel.TileType.Corner, 3),
            Tile(ElectricChainModel.TileType.Straight, 5), Tile(ElectricChainModel.TileType.Trident, 7),
            Tile(ElectricChainModel.TileType.Cross, 15)
        };
        // Each tile is a 100 by 100 button; MainMenuTests win the first level by clicking copies
        // named TileButton_3_1 and TileButton_1_1.
        var tile = Prefab("TileButton", typeof(RectTransform), typeof(Image), typeof(Button), typeof(SwitchableImage), typeof(ElectricChainButton));
        SetRect(tile, 100, 100);
        generator.buttonPrefab = tile.GetComponent<ElectricChainButton>();
        tile.GetComponent<Button>().onClick.AddListener(generator.buttonPrefab.RotateClockwise);
        var exit = Prefab("Exit", typeof(RectTransform), typeof(Image), typeof(SwitchableImage));
        SetRect(exit, 100, 60);
        generator.exitPrefab = exit.GetComponent<SwitchableImage>();
        generator.exitPrefab.switchedOn = Art("heart_on");
        generator.exitPrefab.switchedOff = Art("heart_off");
        // Rect(x, y, width, height): a 400 square from -200 to 200 on both axes, centred on the
        // origin.
        generator.boxRect = new Rect(-200, -200, 400, 400);
        generator.energySource = Sprite(Make("EnergySource", null, 0, 0, typeof(SpriteRenderer)), "source").GetComponent<SpriteRenderer>();

        var manager = go.GetComponent<ElectricChainManager>();
        manager.controller = window;
        manager.moon = Make("Moon", null, 0, 350, typeof(SpriteRenderer), typeof(SwitchableImage)).GetComponent<SwitchableImage>();
        manager.moon.switchedOn = Art("moon_on");
        manager.moon.switchedOff = Art("moon_off");
        manager.tutorialInterface = tutorialWindow;
        manager.tutorialHint = hint;
        manager.clickingHandPrefab = Sprite(Prefab("ClickingHand", typeof(SpriteRenderer)), "hand");
        manager.heartLightOn = new AudioClip { name = "heart" };
    }

    static void Constellation() {
        var window = LevelWindow();
        // The hint starts empty; ConstellationTests expect the level file's tutorial message in
        // TutorialHint after a load.
        var tutorialWindow = TutorialWindow("", out var hint);
        // All three share one object because ConstellationGenerator.GenerateStars fetches the
        // manager with GetComponent on its own object.
        var go = Make("Constellation", null, 0, 0, typeof(ConstellationManager), typeof(ConstellationGenerator), typeof(ConstellationTutorialTracker));
        var manager = go.GetComponent<ConstellationManager>();
        manager.controller = window;
        manager.lineMaterial = new Material { name = "line" };
        manager.intersectionAudioClip = new AudioClip { name = "crossing" };
        manager.explosion = Prefab("Explosion", typeof(ParticleSystem)).GetComponent<ParticleSystem>();

        var generator = go.GetComponent<ConstellationGenerator>();
        // Host.Drag refuses objects with no enabled collider, so stars and bombs each get a
        // CircleCollider2D.
        var star = Sprite(Prefab("Star", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(ParticleSystem), typeof(DraggableObject), typeof(Star)), "star");
        star.GetComponent<CircleCollider2D>().radius = 0.3f;
        generator.starPrefab = star.GetComponent<Star>();
        var bomb = Sprite(Prefab("Bomb", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(DraggableObject), typeof(Bomb)), "bomb");
        // Bomb.OnDropped destroys stars whose bounds meet this collider's bounds, so the 0.4
        // radius sets the blast's reach.
        bomb.GetComponent<CircleCollider2D>().radius = 0.4f;
        generator.bombPrefab = bomb.GetComponent<Bomb>();

        var tracker = go.GetComponent<ConstellationTutorialTracker>();
        tracker.tutorialInterface = tutorialWindow.gameObject;
        tracker.hintText = hint;
        tracker.moveTargetPrefab = Prefab("MoveTarget", typeof(CircleCollider2D), typeof(ConstellationMoveTarget));
        var targetCollider = tracker.moveTargetPrefab.GetComponent<CircleCollider2D>();
        targetCollider.radius = 1;
        targetCollider.isTrigger = true;
        tracker.parentTransform = Make("TutorialTargets", null, 0, 0).transform;
        // Copies of this prefab show as DraggingHand(Clone), the name ConstellationTests check.
        tracker.draggingHintPrefab = Sprite(Prefab("DraggingHand", typeof(SpriteRenderer), typeof(DraggingHint)), "hand").GetComponent<DraggingHint>();
    }

    /// <summary>A square with one diagonal: its Eulerian path runs from Star0 to Star2.</summary>
    static void EulerianPath() {
        var window = LevelWindow();
        var manager = Make("EulerianPath", null, 0, 0, typeof(EulerianPathManager)).GetComponent<EulerianPathManager>();
        manager.controller = window;
        // Square of side 4, counter-clockwise from the bottom left: Star0 (-2, -2), Star1 (2, -2),
        // Star2 (2, 2), Star3 (-2, 2).
        float[,] positions = { { -2, -2 }, { 2, -2 }, { 2, 2 }, { -2, 2 } };
        var stars = new EulerianPathStar[4];
        for (int i = 0; i < stars.Length; ++i) {
            stars[i] = Make("Star" + i, null, positions[i, 0], positions[i, 1], typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(EulerianPathStar))
                .GetComponent<EulerianPathStar>();
            stars[i].GetComponent<CircleCollider2D>().radius = 0.4f;
            // Each star gets the manager directly plus a selected and a deselected sprite;
            // EulerianPathTests read "star" as the deselected one.
            stars[i].manager = manager;
            stars[i].starSelected = Art("star_selected");
            stars[i].starDeselected = Art("star");
        }
        // Link0 to Link3 run round the square and Link4 is the diagonal from Star0 to Star2,
        // leaving Star0 and Star2 with three links each and the others with two.
        int[,] links = { { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 0 }, { 0, 2 } };
        var lineMaterial = new Material { name = "line" };
        for (int i = 0; i < links.GetLength(0); ++i) {
            // EulerianPathTests read each link's LineRenderer by the names Link0 to Link4 given
            // here.
            var link = Make("Link" + i, null, 0, 0, typeof(OpenPath), typeof(EulerianPathLink)).GetComponent<EulerianPathLink>();
            link.stars = new[] { stars[links[i, 0]], stars[links[i, 1]] };
            link.lineMaterial = lineMaterial;
        }
        // The hand starts on Star0, the first checkpoint.
        var hand = Make("Hand", null, -2, -2, typeof(SpriteRenderer), typeof(ClickingPathHint));
        manager.tutorialHint = hand.GetComponent<ClickingPathHint>();
        HandSprites(manager.tutorialHint);
        // Six stops cover the five links once: round the square 0, 1, 2, 3, 0, then the diagonal
        // to 2, the same walk EulerianPathTests wins with.
        manager.tutorialHint.checkpoints = new[] { 0, 1, 2, 3, 0, 2 }.Select(i => stars[i].gameObject).ToArray();
    }
}
