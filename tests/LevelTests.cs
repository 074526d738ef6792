/*
 * Drives the level-complete, prize-box and tutorial screens through scripted clicks, calls and
 * waits, then checks the coins, max level, sprites and visible objects that result. Each test
 * calls Start first, sometimes seeded with save values such as MaxLevel or Chapters. Run executes
 * its steps in the order given, so a wait sits wherever an animation has to finish before the next
 * step or assertion. The Coins property reads the player's coin count at the moment it is used, so
 * each assertion sees the total after the steps before it.
 */
using System.Linq;
using Xunit;

public class LevelTests : GameTestBase
{
    private static int Coins
    {
        get { return GameHelper.player.Coins; }
    }

    [Fact]
    public void NewestLevelPaysUnlocksAndContinuesToTheNextLevel()
    {
        Start();
        // Completing the newest level with Show 1 2: the assertions expect LevelUpCoin paid,
        // MaxLevel raised from 1 to 2, only the first star lit and a restart icon on the action
        // button.
        Run("click Level1", "call GameLevelUp.Show 1 2", "wait 3");
        Assert.Equal("+" + GameHelper.LevelUpCoin, TextOf("CoinText"));
        Assert.Equal((GameHelper.LevelUpCoin, 2), (Coins, GameHelper.player.MaxLevel));
        Assert.True(Shown("Star1/On"));
        Assert.False(Shown("Star2/On"));
        Assert.Equal("restart", SpriteOf("ActionIcon"));

        Run("click ContinueButton", "wait 3");
        // After Continue, level 1 is expected green and level 2 yellow; the further 1.5 s wait
        // lets the map close and level 2 become current.
        Assert.Equal(("level_green", "level_yellow"), (MapIconOf(1), MapIconOf(2)));
        Run("wait 1.5");
        Assert.False(Shown("GameMap"));
        Assert.Equal(2, CanvasControl.Instance.CurrentLevel);
    }

    [Fact]
    public void ReplayPaysNothingAndRestartOrHomeLeave()
    {
        Start("MaxLevel=3");
        // With MaxLevel already 3, replaying level 1 must leave coins at 0 and MaxLevel at 3, and
        // the coin text reads "+0".
        Run("click Level1", "call GameLevelUp.Show 0 2", "wait 3");
        Assert.Equal("+0", TextOf("CoinText"));
        Assert.Equal((0, 3), (Coins, GameHelper.player.MaxLevel));

        Run("click ActionButton", "wait 1");
        Assert.False(Shown("GameLevelUp"));
        Assert.Equal(1, CanvasControl.Instance.CurrentLevel);

        // Called again with 2 2, the screen is expected to switch the action icon to home and hide
        // the close button; the action button then returns to the map.
        Run("call GameLevelUp.Show 2 2", "wait 3");
        Assert.Equal("home", SpriteOf("ActionIcon"));
        Assert.False(Shown("GameLevelUp/LevelUpParent/CloseButton"));
        Run("click ActionButton", "wait 1");
        Assert.True(Shown("GameMap"));
    }

    [Fact]
    public void LevelWithoutBonusWordsOffersHome()
    {
        Start();
        Run("click Level1", "call GameLevelUp.Show 0 0", "wait 3");
        Assert.Equal("home", SpriteOf("ActionIcon"));
        Assert.False(Shown("BonusWordImage"));
    }

    [Fact]
    public void LastLevelShowsEveryLevelComplete()
    {
        Start("MaxLevel=200");
        // Level 200 is the highest icon tested; after Continue the map must be back,
        // IsCompleteAllLevels set and icon 200 green.
        Run("click Level200", "call GameLevelUp.Show 0 0", "wait 3", "click ContinueButton", "wait 2");
        Assert.True(Shown("GameMap"));
        Assert.True(GameHelper.player.IsCompleteAllLevels);
        Assert.Equal("level_green", MapIconOf(200));
    }

    [Fact]
    public void PrizeBoxCollectsOnceInNormalPlay()
    {
        // Chapter 1 lists both lob and lot, so the box reads 2/2 and offers Collect with no close
        // button.
        Start("MaxLevel=2", "Chapters=1:0:0:lob|lot");
        Run("click Level1", "click TopBonusButton", "wait 1");
        Assert.Equal("2/2", TextOf("NumberText"));
        Assert.True(Shown("CollectButton"));
        Assert.False(Shown("GamePrizeBox/Panel/CloseButton"));

        // Collect is clicked twice, yet coins must end at exactly twice BonusCoin and chapter 1 is
        // marked collected, so the second click adds nothing.
        Run("click CollectButton", "click CollectButton", "wait 1");
        Assert.False(Shown("GamePrizeBox"));
        Assert.Equal(2 * GameHelper.BonusCoin, Coins);
        Assert.True(GameHelper.player.playerChapterInfoDictionary[1].IsCollected);
        Assert.Equal("bonus_collected", SpriteOf("TopBonusButton"));

        Run("click TopBonusButton", "wait 1");
        Assert.False(Shown("CollectButton"));
        Assert.True(Shown("GamePrizeBox/Panel/CloseButton"));
    }

    [Fact]
    public void PrizeBoxInProgressOffersOnlyClose()
    {
        Start("MaxLevel=2", "Chapters=1:0:0:lot");
        Run("click Level1", "click TopBonusButton", "wait 1");
        Assert.Equal("1/2", TextOf("NumberText"));
        // Only lot is listed, giving 1/2, and slot 2's fill is expected shown while slot 1's is
        // not.
        Assert.Equal(new[] { false, true }, new[] { "Slot1/Fill", "Slot2/Fill" }.Select(Shown));
        Assert.False(Shown("CollectButton"));
        Run("click CloseCornerButton", "wait 1");
        Assert.False(Shown("GamePrizeBox"));
        Assert.Equal(0, Coins);
    }

    [Fact]
    public void BonusModeCollectOffersNextThenTheMap()
    {
        Start("MaxLevel=5", "Chapters=1:0:0:lob|lot;3:0:0:cal");
        Run("click BonusWordButton", "wait 1", "click BonusWordContent/LevelIcon(Clone)", "click TopBonusButton", "wait 1", "click CollectButton", "wait 1");
        Assert.True(Shown("NextButton"));
        Assert.True(Shown("GamePrizeBox/Panel/HomeButton"));

        Run("click NextButton", "wait 1");
        Assert.Equal((3, GameHelper.EGameMode.BonusMode), (CanvasControl.Instance.CurrentLevel, GameHelper.Instance.GameMode));
        // On level 3 the box is shown directly; Next now leads to the map, and the coins add up to
        // four times BonusCoin over the two collections.
        Run("call GamePrizeBox.Show 2 2 false", "wait 1", "click CollectButton", "wait 1", "click NextButton", "wait 1");
        Assert.True(Shown("GameMap"));
        Assert.Equal(4 * GameHelper.BonusCoin, Coins);
    }

    [Fact]
    public void TutorialShowsStepsInOrderAndGetItRemovesIt()
    {
        Start();
        Run("call GameTutorial.GoToStep 1");
        Assert.False(Shown("GameTutorial"));
        // GoToStep 1 on its own left the tutorial hidden; after this sequence, which repeats step
        // 1 and goes back to 0, only Step0 may be visible.
        Run("call GameTutorial.GoToStep 0", "call GameTutorial.GoToStep 1", "call GameTutorial.GoToStep 1", "call GameTutorial.GoToStep 0");
        Assert.Equal(new[] { true, false, false }, new[] { "Step0", "Step1", "Step2" }.Select(Shown));
        Run("call GameTutorial.GoToStep 1", "call GameTutorial.GoToStep 2");
        Assert.True(Shown("Step2"));

        // After GetIt, the tutorial reference must be null, the bonus tutorial flag set and
        // button_click the last log line. After 0.5 s no GameTutorial may remain under the first
        // root, inactive ones included.
        Run("wait 0.1", "click GetItButton");
        Assert.Null(CanvasControl.Instance.gameTutorial);
        Assert.True(CanvasControl.Instance.IsShowBonusTutorial);
        Assert.EndsWith("play one shot button_click" + System.Environment.NewLine, Output);
        Run("wait 0.5");
        Assert.DoesNotContain(UnityEngine.PlayerLoop.Roots()[0].GetComponentsInChildren<GameTutorial>(true), t => true);
    }
}
