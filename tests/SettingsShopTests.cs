/*
 * Exercises the settings panel, the home confirmation, rating and restore, and the shop. The shop
 * is tested with purchases declined and approved, and with the rewarded toggle. Sharing and direct
 * GameHelper calls are checked too. Most checks read the shared Output log. Where Start is called
 * twice in a test, the Substring from the last "Read Word XML" limits a check to the log written
 * since the latest start.
 */
using System.IO;
using UnityEngine.Purchasing;
using Xunit;

public class SettingsShopTests : GameTestBase
{
    [Fact]
    public void SettingsSwitchesAreKeptAcrossStarts()
    {
        Start();
        Run("click GameMap/SettingButton", "wait 0.5");
        Assert.Equal(1f, GameCommands.Find("GameSetting/Panel").GetComponent<UnityEngine.UI.Image>().fillAmount);
        Run("click MusicButton", "click SoundButton", "click CloseButton", "wait 0.5");
        Assert.False(Shown("GameSetting"));
        // Music and sound are both switched off before closing; the stop of the music must already
        // be logged.
        Assert.Contains("AudioSource: stop music", Output);

        Start();
        // Only the second start's log is searched, so this proves the saved music-off setting kept
        // music from starting again.
        Assert.DoesNotContain("play music", Output.Substring(Output.LastIndexOf("Read Word XML")));
        Run("click GameMap/SettingButton", "wait 0.5");
        Assert.Equal(("switch_off", "switch_off"), (SpriteOf("MusicButton"), SpriteOf("SoundButton")));
        Run("click HowToPlayButton");
        // With sound off the How To Play click logs no button_click. Turning sound back on must
        // log one as the final line, so the click on the switch itself plays.
        Assert.DoesNotContain("button_click", Output.Substring(Output.LastIndexOf("Read Word XML")));

        Run("click SoundButton");
        Assert.EndsWith("play one shot button_click" + System.Environment.NewLine, Output);
    }

    [Fact]
    public void HomeAsksToBeSure()
    {
        Start();
        Run("click Level1", "click GameScreen/SettingButton", "wait 0.5", "click HomeButton", "wait 0.5");
        Assert.True(Shown("GameSure"));
        // No closes only the dialog; the game screen stays and the map remains hidden.
        Run("click NoButton", "wait 0.5");
        Assert.False(Shown("GameSure"));
        Assert.False(Shown("GameMap"));

        Run("click GameScreen/SettingButton", "wait 0.5", "click HowToPlayButton", "wait 0.5");
        Assert.True(Shown("HowToPlayPanel"));
        Run("click HowToPlayPanel/CloseButton", "wait 0.5", "click GameScreen/SettingButton", "wait 0.5", "click HomeButton", "wait 0.5", "click YesButton", "wait 0.5");
        Assert.False(Shown("GameHowToPlay"));
        Assert.True(Shown("GameMap"));
    }

    [Fact]
    public void RateOpensTheStoreAndRestoreFindsNothing()
    {
        Start();
        Run("click GameMap/SettingButton", "wait 0.5", "click RateButton", "click RestoreButton");
        // Rate must log OpenURL with Android_Market_URL, and restore must report no purchases and
        // leave IsPaid false.
        Assert.Contains("Application.OpenURL: " + GameHelper.Android_Market_URL, Output);
        Assert.Contains("Store: restore found no purchases", Output);
        Assert.False(GameHelper.player.IsPaid);
    }

    [Fact]
    public void DeclinedPurchaseShowsTheFailedView()
    {
        Start();
        // ApprovePurchases is false by default, so the purchase is declined. The failed view
        // replaces the panel, coins stay 0, and OK closes the shop and shows an interstitial.
        Run("click GameMap/ShopButton", "wait 0.5", "click Coins300Item");
        Assert.True(Shown("PurchaseFailed"));
        Assert.False(Shown("GameShopping/Panel"));
        Assert.Equal(0, GameHelper.player.Coins);

        Run("click PurchaseFailed/OkButton", "wait 1");
        Assert.False(Shown("GameShopping"));
        Assert.Contains("IronSource: interstitial shown", Output);
    }

    [Fact]
    public void ApprovedPurchasesPayCoinsOrRemoveAds()
    {
        Start();
        // The flag is static, so it is reset in finally; later tests then see declined purchases
        // again even if an assertion here fails.
        UnityPurchasing.ApprovePurchases = true;
        try
        {
            Run("click GameMap/ShopButton", "wait 0.5", "click Coins300Item");
            Assert.Equal(("300", "300"), (TextOf("IconText"), TextOf("Top/CoinsText")));
            Assert.True(Shown("CoinsImage"));

            // Reopening the shop and buying remove-ads must show AdsImage, hide the coin text, set
            // IsPaid and make banner destruction the last log line. Closing afterwards must show
            // no interstitial.
            Run("call GameShopping.Show", "click RemoveAdsShortItem");
            Assert.True(Shown("AdsImage"));
            Assert.False(Shown("IconText"));
            Assert.True(GameHelper.player.IsPaid);
            Assert.EndsWith("IronSource: banner destroyed" + System.Environment.NewLine, Output);
            Run("click Purchased/OkButton", "wait 1");
            Assert.DoesNotContain("interstitial shown", Output);
        }
        finally
        {
            UnityPurchasing.ApprovePurchases = false;
        }
    }

    [Fact]
    public void RewardedSwitchChangesItemsAndBackground()
    {
        Start();
        // True expects the full background with the rewarded item and the long remove-ads item;
        // false flips all three and uses the short background.
        Run("click GameMap/ShopButton", "call GameShopping.UpdateRewardedButton true");
        Assert.Equal("shop_bg", SpriteOf("GameShopping/Panel/Bg"));
        Assert.Equal((true, false, true), (Shown("RewardedItem"), Shown("RemoveAdsShortItem"), Shown("RemoveAdsItem")));
        Run("call GameShopping.UpdateRewardedButton false");
        Assert.Equal("shop_bg_short", SpriteOf("GameShopping/Panel/Bg"));
        Assert.Equal((false, true, false), (Shown("RewardedItem"), Shown("RemoveAdsShortItem"), Shown("RemoveAdsItem")));
    }

    [Fact]
    public void AskFriendsSharesTheScreenshot()
    {
        Start();
        Run("click Level1", "click AskFriendsButton", "wait 0.2");
        // The screenshot is checked on disk via Path.Combine, while the share line is expected to
        // join SaveFolder with a forward slash.
        string screenshot = Path.Combine(SaveFolder, "screenshot.png");
        Assert.True(File.Exists(screenshot));
        Assert.Contains("ShareSheet: " + SaveFolder + "/screenshot.png | Can you help me solve this puzzle?", Output);
    }

    [Fact]
    public void GameHelperCallsReachTheStoreLogAndSprites()
    {
        Start();
        Run("call GameHelper.OpenAppStore", "call GameHelper.Log found a word", "call GameHelper.GetCharacterSprite c", "call GameHelper.GetHintCharacterSprite A");
        Assert.Contains("Application.OpenURL: market://", Output);
        Assert.EndsWith("found a word", TextOf("TestText"));
        Assert.Contains("GameHelper.GetCharacterSprite => c", Output);
        Assert.Contains("GameHelper.GetHintCharacterSprite => hint_x", Output);
    }
}
