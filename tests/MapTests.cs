/*
 * Checks the level map. The icon sprites follow the saved MaxLevel and the all-complete flag, and
 * the top texts follow the save. Clicks on icons start levels unless the map is locked. The cloud
 * and bonus-button animations are stepped frame by frame. The opening scroll position is checked,
 * and the bonus word panel must keep its slider and scroll view in step.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTestBase
{
    [Fact]
    public void IconsFollowTheSaveAndAClickStartsTheLevel()
    {
        Start("MaxLevel=3", "Coins=42", "Chapters=2:0:0:sow");
        // MaxLevel 3 gives green for levels 1 and 2, yellow for 3 and grey for 4. Level 3 has no
        // chapter entry, so its bonus text reads 0/2.
        Assert.Equal(("level_green", "level_green", "level_yellow", "level_grey"), (MapIconOf(1), MapIconOf(2), MapIconOf(3), MapIconOf(4)));
        Assert.Equal(("Level 3", "42", "0/2"), (TextOf("Top/LevelText"), TextOf("Top/CoinsText"), TextOf("Level3/BonusText")));
        Assert.True(Shown("Level3/Wave"));

        // Clicking a green icon must close the map, make that level current in NormalMode and
        // switch the Android panel state to GamePlay.
        Run("click Level2");
        Assert.False(Shown("GameMap"));
        Assert.False(Shown("MapTutorial"));
        Assert.Equal(2, CanvasControl.Instance.CurrentLevel);
        Assert.Equal(GameHelper.EGameMode.NormalMode, GameHelper.Instance.GameMode);
        Assert.Equal(AndroidControl.EPanel.GamePlay, AndroidControl.Instance.EPanelState);
        Assert.Equal("bonus_uncollected", SpriteOf("TopBonusButton"));
        Assert.True(CanvasControl.Instance.IsShowMapTutorial);
        Run("click TopBonusButton", "wait 0.5");
        // Chapter 2 lists only sow, so slot 1's fill is shown and woe's slot stays empty.
        Assert.Equal(("sow", "woe"), (TextOf("Slot1/WordText"), TextOf("Slot2/WordText")));
        Assert.True(Shown("Slot1/Fill"));
        Assert.False(Shown("Slot2/Fill"));
    }

    [Fact]
    public void GreyIconsAndALockedMapIgnoreClicks()
    {
        Start();
        // With the default save level 2 is grey, so the click leaves the map open.
        Run("click Level2");
        Assert.True(Shown("GameMap"));

        // IsLockMapClick is static, so it is set back to false at the end to keep map clicks
        // enabled for later tests.
        GameHelper.IsLockMapClick = true;
        Run("click Level1");
        Assert.True(Shown("GameMap"));
        GameHelper.IsLockMapClick = false;
    }

    [Fact]
    public void EveryIconIsGreenOnceAllLevelsAreComplete()
    {
        Start("MaxLevel=7", "IsCompleteAllLevels=1");
        Assert.Equal(("level_green", "level_green"), (MapIconOf(7), MapIconOf(200)));
    }

    [Fact]
    public void CloudDriftsAndButtonShakes()
    {
        Start("MaxLevel=2", "Chapters=1:0:0:");
        RectTransform cloud = (RectTransform)GameCommands.Find("GameMap/Cloud").transform;
        RectTransform button = (RectTransform)GameCommands.Find("BonusWordButton").transform;
        float x = cloud.anchoredPosition.x;
        bool isShaken = false, isBack = false;
        // No waits are used here; 220 frames are stepped by hand. isShaken records any frame where
        // the button scale differs from 1, and isBack records a later frame where it is 1 again.
        // The test therefore needs a shake that starts and ends inside the window, and the cloud's
        // x must have decreased.
        for (int frame = 0; frame < 220; frame++)
        {
            PlayerLoop.Step();
            isBack |= isShaken && button.localScale.x == 1f;
            isShaken |= button.localScale.x != 1f;
        }
        Assert.True(cloud.anchoredPosition.x < x);
        Assert.True(isBack);
    }

    [Fact]
    public void MapOpensCentredOnTheCurrentLevelAndScrollIsCapped()
    {
        Start("MaxLevel=120");
        RectTransform content = CanvasControl.Instance.gameMap.scrollRect.content;
        // Content y plus Level120's y within one decimal of zero means the content is offset by
        // exactly minus the icon's height, bringing level 120 to the view's reference point.
        Assert.Equal(0, content.anchoredPosition.y + ((RectTransform)GameCommands.Find("Level120").transform).anchoredPosition.y, 1);

        GameHelper.player.SetMaxLevel(200);
        Run("call GameMap.Show true", "wait 1");
        // After MaxLevel is raised to 200 and the map is shown again, the normalized position is
        // expected to stop at 0.9, to three decimals.
        Assert.Equal(0.9f, CanvasControl.Instance.gameMap.scrollRect.verticalNormalizedPosition, 3);
    }

    [Fact]
    public void BonusPanelListsUncollectedLevelsAndStartsThemInBonusMode()
    {
        // Level 2's chapter has different middle fields and is the one left out of BonusLevelList,
        // which must be exactly 1 and 3; level 1 lists one word, so its icon reads 1/2.
        Start("MaxLevel=5", "Chapters=1:0:0:lob;2:1:1:sow|woe;3:0:0:");
        Assert.Equal("1 / 4", TextOf("BonusWordText"));
        Assert.False(Shown("BonusWordParent"));

        Run("click BonusWordButton", "wait 1");
        Assert.Equal(new[] { 1, 3 }, CanvasControl.Instance.gameMap.BonusLevelList);
        Assert.Equal("1/2", TextOf("BonusWordContent/LevelIcon(Clone)/BonusText"));
        ScrollRect scrollRect = GameCommands.Find("BonusWordScrollView").GetComponent<ScrollRect>();
        Slider slider = GameCommands.Find("BonusWordSlider").GetComponent<Slider>();
        // Slider and scroll view must follow each other in both directions without a frame step.
        slider.value = 0.3f;
        Assert.Equal(0.3f, scrollRect.verticalNormalizedPosition);
        scrollRect.verticalNormalizedPosition = 0.6f;
        Assert.Equal(0.6f, slider.value);

        Run("click BonusWordPanel/CloseButton", "wait 1");
        Assert.False(Shown("BonusWordParent"));

        Run("click BonusWordButton", "wait 1", "click BonusWordContent/LevelIcon(Clone)");
        Assert.Equal(1, CanvasControl.Instance.CurrentLevel);
        Assert.Equal(GameHelper.EGameMode.BonusMode, GameHelper.Instance.GameMode);
    }

    [Fact]
    public void BonusButtonIsHiddenWithNoBonusWordsLeft()
    {
        // Both chapters have bonus words configured, yet the bonus button must stay hidden.
        Start("MaxLevel=3", "Chapters=1:1:1:lob|lot;2:0:0:sow|woe");
        Assert.False(Shown("BonusWordButton"));
    }
}
