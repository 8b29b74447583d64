using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ElectricChainTests : GameTest {
    static float Angle(string tile) => Find<Transform>(tile).eulerAngles.z;

    [Fact]
    public void FirstLevelIsWonFromTheLevelSelectAndReplayed() {
        Host.Click("LevelsButton");
        // Button names count from 1, so Level_1_Button is level 0.
        Host.Click("Level_1_Button");
        Host.Click("TileButton_3_1");
        Host.Click("TileButton_1_1");
        Assert.Equal("heart_on", Find<Image>("Exit_1").sprite.name);
        Assert.True(Shown("WinWindow"));
        Assert.Equal(LevelState.Status.Completed, PlayerPrefManager.GetLevel(0).status);
        // Winning level 0 opens one more level.
        Assert.Equal(2, PlayerPrefManager.openLevelCount);

        Host.Click("ReplayButton");
        Assert.False(Shown("WinWindow"));
        // Replay restores the tile's starting angle of 270 degrees.
        Assert.Equal(270, Angle("TileButton_3_1"), 1);
        Assert.Equal("heart_off", Find<Image>("Exit_1").sprite.name);
    }

    [Fact]
    public void TutorialLetsOnlyTheStepsTileTurnAndShowsEachFinishedStepsComment() {
        Load(0);
        var hint = Find<Text>("TutorialHint");
        Assert.Equal("Click the tile under the hand to turn it.", hint.text);
        Host.Click("TileButton_1_1");
        Assert.Equal(270, Angle("TileButton_1_1"), 1);
        // After a step's tile turns, the hand moves to the next step's tile.
        Assert.Equal(Find<Transform>("TileButton_3_1").position, Find<Transform>("ClickingHand(Clone)").position);

        Host.Click("TileButton_3_1");
        Assert.Equal("The power runs up to the next tile. Turn it too.", hint.text);
        Assert.Equal(Find<Transform>("TileButton_1_1").position, Find<Transform>("ClickingHand(Clone)").position);

        Host.Click("TileButton_1_1");
        // Gives the tutorial window time to fade out.
        Host.Wait(1);
        Assert.False(Shown("TutorialWindow"));
        Assert.False(Shown("ClickingHand(Clone)"));
    }

    [Fact]
    public void EachNewHeartFlashesTheMoonUntilEveryHeartIsLit() {
        Load(3);
        var moon = Find<SpriteRenderer>("Moon");
        // Repeated names are repeated turns of the same tile.
        foreach (var tile in new[] { "2_1", "2_0", "2_0", "0_0" }) Host.Click("TileButton_" + tile);
        Assert.Equal("moon_on", moon.sprite.name);
        // Each moon flash ends within a second.
        Host.Wait(1);
        Assert.Equal("moon_off", moon.sprite.name);
        Assert.False(Shown("WinWindow"));

        foreach (var tile in new[] { "2_3", "2_3", "2_3", "1_3" }) Host.Click("TileButton_" + tile);
        Host.Wait(1);
        Assert.Equal("moon_on", moon.sprite.name);
        Assert.True(Shown("WinWindow"));
    }

    [Fact]
    public void PowerStopsAtATileThatDoesNotPointBackAndGoesDarkWhenCutOff() {
        // One column: the heart, two straight tiles and the source, all up and down.
        var states = new ElectricChainModel.TileState[4, 1];
        // Direction bits are 1 up, 2 right, 4 down and 8 left, so 5 is up and down.
        for (int row = 0; row < 4; ++row) states[row, 0] = new ElectricChainModel.TileState(5, 0);
        var model = new ElectricChainModel(states);
        Assert.True(model.GetState(-1, 0).switchedOn);

        // One turn makes this tile 10, left and right, so power stops here and everything past it
        // goes dark.
        model.RotateClockwise(1, 0);
        Assert.False(model.GetState(1, 0).switchedOn);
        Assert.False(model.GetState(0, 0).switchedOn);
        Assert.False(model.GetState(-1, 0).switchedOn);

        // A second turn brings back 5 and restores the chain.
        model.RotateClockwise(1, 0);
        Assert.True(model.GetState(-1, 0).switchedOn);
    }

    [Fact]
    public void TurnsCountInTheTilesPeriodAndRotationsToWinCountsDownAndWraps() {
        // A clockwise turn moves each bit one place: 3, up and right, becomes 6, right and down.
        var corner = new ElectricChainModel.TileState(3, 0) { rotationsToWin = 1 };
        corner.RotateClockwise();
        Assert.Equal(6, corner.directions);
        Assert.Equal(1, corner.rotations);
        Assert.Equal(0, corner.rotationsToWin);
        // At 0 the count wraps to 3, one less than a corner's period of 4.
        corner.RotateClockwise();
        Assert.Equal(3, corner.rotationsToWin);

        // A straight tile repeats after two turns, so rotations returns to 0.
        var straight = new ElectricChainModel.TileState(5, 0);
        straight.RotateClockwise();
        straight.RotateClockwise();
        Assert.Equal(0, straight.rotations);
        Assert.Equal(-1, straight.rotationsToWin);
    }

    [Fact]
    public void MissingLevelFileOrAWrongSizeOrRowGivesNoModel() {
        Load(0);
        var generator = Find<ElectricChainGenerator>("ElectricChain");
        // Each of these level numbers gives null rather than throwing.
        Assert.Null(generator.LoadLevelFromFile(5, out _));
        Assert.Null(generator.LoadLevelFromFile(90, out _));
        Assert.Null(generator.LoadLevelFromFile(91, out _));
        Assert.NotNull(generator.LoadLevelFromFile(1, out var steps));
        // A level file may hold no tutorial steps.
        Assert.Null(steps);
    }
}
