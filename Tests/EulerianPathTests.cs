/*
 * Plays the Eulerian path level, id 2, by clicking stars in order; a link counts as selected when
 * its LineRenderer's widthMultiplier is 30.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EulerianPathTests : GameTest {
    static void Walk(params int[] stars) {
        foreach (var star in stars) Host.Click("Star" + star);
    }

    static bool[] Selected() => Enumerable.Range(0, 5).Select(i => Find<LineRenderer>("Link" + i).widthMultiplier == 30).ToArray();

    [Fact]
    public void WalkingEveryLinkOnceWinsTheLevel() {
        Load(2);
        Walk(0, 1, 2, 3, 0, 2);
        Assert.DoesNotContain(false, Selected());
        Assert.Equal(Color.yellow, Find<LineRenderer>("Link0").colorGradient.colorKeys[0].color);
        Assert.True(Shown("WinWindow"));
        Assert.Equal(LevelState.Status.Completed, PlayerPrefManager.GetLevel(2).status);
    }

    [Fact]
    public void AStarNotJoinedOrAUsedLinkResetsEveryLinkAndBringsTheHintBack() {
        Load(2);
        Walk(0, 1);
        Assert.False(Shown("Hand"));
        // Star3 has no link to Star1, so this click clears every link and brings the hand back.
        Walk(3);
        Assert.DoesNotContain(true, Selected());
        Assert.True(Shown("Hand"));

        // Going back to Star0 repeats Link0, which also resets every link.
        Walk(0, 1, 0);
        Assert.DoesNotContain(true, Selected());
        Assert.Equal(Color.cyan, Find<LineRenderer>("Link0").colorGradient.colorKeys[0].color);
    }

    [Fact]
    public void ClicksAfterTheWinChangeNothingAndReplayClearsTheSelection() {
        Load(2);
        // The extra click on Star1 after the win selects nothing new, and Star1 keeps its
        // deselected sprite.
        Walk(0, 1, 2, 3, 0, 2, 1);
        Assert.DoesNotContain(false, Selected());
        Assert.Equal("star", Find<SpriteRenderer>("Star1").sprite.name);

        Host.Click("ReplayButton");
        Assert.DoesNotContain(true, Selected());
        Assert.False(Shown("WinWindow"));
        Assert.True(Shown("Hand"));
    }
}
