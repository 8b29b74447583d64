/*
 * Plays constellation levels by id through GameTest.Load, moves stars and bombs with Host.Drag to
 * world coordinates and checks the outcome. A line counts as crossing when its widthMultiplier
 * equals Star.lineIntersect, and Crossing lists that for Line0 up to the count asked for, so the
 * expected arrays read in line order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ConstellationTests : GameTest {
    static LineRenderer Line(int index) => Find<LineRenderer>("Line" + index);

    static bool[] Crossing(int lines) => Enumerable.Range(0, lines).Select(i => Line(i).widthMultiplier == Star.lineIntersect).ToArray();

    [Fact]
    public void DraggingAStarOutOfTheCrossingsWinsAndStopsDragging() {
        Load(4);
        Assert.Contains(true, Crossing(8));
        Host.Drag("Star4", 5, -3);
        // Exactly two of the eight lines have the star's new spot (5, -3) among their points.
        Assert.Equal(2, Enumerable.Range(0, 8).Count(i => Line(i).positions.Contains(new Vector3(5, -3, 0))));
        Assert.DoesNotContain(true, Crossing(8));
        Assert.True(Shown("WinWindow"));
        Assert.Equal(LevelState.Status.Completed, PlayerPrefManager.GetLevel(4).status);

        // After the win, a further drag leaves Star4 where it was dropped.
        Host.Drag("Star4", 0, 0);
        Assert.Equal(new Vector3(5, -3, 0), Find<Transform>("Star4").position);
    }

    [Fact]
    public void EdgesSharingAStarNeverCrossButTouchingAndOverlappingOnesDo() {
        // Line0 joins stars 0 and 1, Line1 0 and 2, Line2 1 and 3, Line3 2 and 3.
        Load(1);
        Assert.Equal(new[] { true, false, false, true }, Crossing(4));
        // Line3 now lies along Line1, whose star it shares; Line2 ends on Line1.
        Host.Drag("Star3", 0, -2);
        Assert.Equal(new[] { false, true, true, false }, Crossing(4));
        // Every line now lies on one line, overlapping the one that shares no star with it.
        Host.Drag("Star1", 1, -2);
        Assert.Equal(new[] { true, true, true, true }, Crossing(4));
    }

    [Fact]
    public void ABombDestroysTheStarUnderItSoItsEdgesNoLongerBlockTheWinAndReplayRestoresAll() {
        Load(5);
        Assert.Equal(new[] { true, false, false, true }, Crossing(4));
        Host.Drag("Bomb0", 2, 2);
        Assert.False(Shown("Star1"));
        Assert.False(Shown("Bomb0"));
        Assert.False(Line(0).enabled);
        Assert.True(Shown("WinWindow"));
        Assert.Equal(LevelState.Status.Completed, PlayerPrefManager.GetLevel(5).status);

        Host.Click("ReplayButton");
        Assert.True(Line(0).enabled);
        Assert.Equal(new[] { true, false, false, true }, Crossing(4));
        // Replay puts the bomb back at its start (0, -4) and shows the tutorial target again.
        Assert.Equal(new Vector3(0, -4, 0), Find<Transform>("Bomb0").position);
        Assert.False(Shown("WinWindow"));
        Assert.True(Shown("MoveTarget"));
    }

    [Fact]
    public void TutorialAdvancesOnADropInTheTargetAndEndsOnAWrongPickOrAWinOffTheTarget() {
        Load(1);
        Assert.Equal("Two lines cross. Drag the star into the circle to untangle them.", Find<UnityEngine.UI.Text>("TutorialHint").text);
        // Dropping Star3 inside the tutorial's circle at (-3, 3) advances the tutorial, which
        // keeps its target shown.
        Host.Drag("Star3", -3, 3);
        Assert.True(Shown("MoveTarget"));

        // Picking Star1 instead of the expected star ends the tutorial, removing the target and
        // the dragging hand.
        Host.Drag("Star1", 1, 1);
        Assert.False(Shown("MoveTarget"));
        Assert.False(Shown("DraggingHand(Clone)"));

        Host.Click("ReplayButton");
        // A winning drop outside the circle also ends the tutorial.
        Host.Drag("Star3", 4, -1.5f);
        Assert.True(Shown("WinWindow"));
        Assert.False(Shown("MoveTarget"));

        Host.Click("ReplayButton");
        Host.Drag("Star3", 4, 0);
        Assert.False(Shown("MoveTarget"));
        // One second later the tutorial window is gone.
        Host.Wait(1);
        Assert.False(Shown("TutorialWindow"));
    }
}
