/*
 * Drives the main menu from a fresh start: the menu buttons, the owl wheel, level select and the
 * next-level button. A level button is named Level_N_Button for level id N - 1, so Level_2_Button
 * loads id 1, and its Checkmark child is active once that level is completed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest {
    static bool Checked(int level) => Find<Transform>("Level_" + level + "_Button").Find("Checkmark").gameObject.activeSelf;

    [Fact]
    public void EachMenuButtonShowsItsMenuAloneAndSelectsItsButton() {
        Assert.True(new[] { "MainMenu", "ClickingHand", "Wheel", "Owl" }.All(Shown));
        Host.Click("LevelsButton");
        Assert.True(Shown("LevelsMenu"));
        Assert.False(new[] { "MainMenu", "ClickingHand", "Wheel", "Owl" }.Any(Shown));
        Assert.Equal("LevelsBackButton", EventSystem.current.currentSelectedGameObject.name);

        Host.Click("LevelsBackButton");
        Host.Click("AboutButton");
        Assert.True(Shown("AboutMenu"));
        Assert.False(new[] { "MainMenu", "LevelsMenu", "Owl" }.Any(Shown));
        Assert.Equal("AboutBackButton", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void WheelOpensSlotsUpToThePassedOwlsAndTurnsWithItsButtonsUpright() {
        // Progress is saved first and Host.Start reloads the menu so the wheel is built from it:
        // two completed levels, three open slots.
        PlayerPrefManager.SetLevelCompleted(0);
        PlayerPrefManager.SetLevelCompleted(1);
        Host.Start();
        var wheel = Find<Transform>("Wheel");
        var buttons = Enumerable.Range(0, wheel.childCount).Select(i => wheel.GetChild(i).GetComponent<Button>()).ToList();
        Assert.Equal(13, buttons.Count);
        Assert.Equal("giftPV", buttons[0].image.sprite.name);
        Assert.Equal(3, buttons.Count(b => b.colors.normalColor.Equals(Color.white)));
        Assert.Equal(Color.gray, buttons[3].colors.normalColor);

        // A drag from the wheel's centre (0, -700) to (-600, -700) should turn it half round while
        // its owl buttons stay upright.
        Host.Drag("Wheel", -600, -700);
        Assert.InRange(wheel.eulerAngles.z, 180, 181);
        Assert.InRange(Mathf.Abs(Mathf.Sin(buttons[5].transform.eulerAngles.z * Mathf.Deg2Rad)), 0, 0.001f);
        // The wheel keeps turning a little after the drag ends.
        Host.Wait(1);
        Assert.InRange(wheel.eulerAngles.z, 181, 182);
    }

    [Fact]
    public void LevelSelectShowsOpenLockedAndCompletedLevelsAndLoadsAnOpenOne() {
        PlayerPrefManager.SetLevelCompleted(0);
        Host.Click("LevelsButton");
        Assert.True(Find<Button>("Level_1_Button").interactable && Checked(1));
        Assert.True(Find<Button>("Level_2_Button").interactable && !Checked(2));
        Assert.False(Find<Button>("Level_3_Button").interactable);
        Assert.Equal("Constellation", Find<Image>("Level_2_Button").sprite.name);

        // Level 3 is locked, so its click leaves the level select shown.
        Host.Click("Level_3_Button");
        Assert.True(Shown("LevelsMenu"));
        Host.Click("Level_2_Button");
        Assert.True(Shown("Constellation"));
        Assert.Equal(1, PlayerPrefManager.selectedLevelId);
    }

    [Fact]
    public void NextLoadsTheFirstUncompletedLevelAfterTheLastPlayedAndRebirthWhenNoneIsLeft() {
        PlayerPrefManager.SetLevelCompleted(1);
        PlayerPrefManager.SetLevelCompleted(2);
        Host.Click("NextLevelButton");
        // With ids 1 and 2 completed and nothing played yet, Next skips to id 3, an electric chain
        // level.
        Assert.Equal(3, PlayerPrefManager.selectedLevelId);
        Assert.True(Shown("ElectricChain"));

        PlayerPrefManager.SetLevelCompleted(4);
        PlayerPrefManager.SetLevelCompleted(5);
        // With 4 and 5 also completed after the last played id 3, the next call opens the rebirth
        // menu instead of a level.
        PlayerPrefManager.LoadNextLevelWithHops();
        Engine.Frame();
        Assert.True(Shown("RebirthMenu") && Shown("Owl"));
        Assert.False(Shown("Wheel"));
    }

    [Fact]
    public void AWonLevelGoesOnWithNextAndComesBackCheckedWithTheNextOpen() {
        Host.Click("PlayButton");
        // Two tile turns complete the first level, which PlayButton loads when nothing has been
        // played.
        Host.Click("TileButton_3_1");
        Host.Click("TileButton_1_1");
        Host.Click("NextButton");
        Assert.True(Shown("Constellation"));

        // MenuButton goes back to the level select rather than the main menu.
        Host.Click("MenuButton");
        Assert.True(Shown("LevelsMenu"));
        Assert.True(Checked(1));
        Assert.True(Find<Button>("Level_2_Button").interactable);
        Assert.False(Find<Button>("Level_3_Button").interactable);
    }
}
