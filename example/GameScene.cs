/*
 * Builds the whole UI tree in code. Each Build method makes one screen under the canvas, hidden
 * unless it starts visible, adds its controller, fills the controller's serialized fields by name
 * through Set, and wires buttons to its handlers. Child order is scene order, which decides what
 * Find matches first and how Show lists objects. For that reason Build calls the screens in a
 * fixed order, and objects created inside Set's arguments, evaluated left to right, become
 * children in the order they are written. Build then links the controllers through CanvasControl
 * and GameHelper and registers a level icon object under the name LevelIcon.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds in code the scene the editor would hold, with every serialized field
/// pointed at its object and the buttons wired to their handlers.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// This single list object is passed as is to every level icon, so all icons, including the
    /// registered one, share these three sprites in this order.
    /// </summary>
    private static readonly List<Sprite> levelSpriteList = new List<Sprite> { new Sprite("level_green"), new Sprite("level_yellow"), new Sprite("level_grey") };

    public static void Build()
    {
        // Reset comes first, before the canvas root or any component is created.
        PlayerLoop.Reset();

        // Made with no parent, so it is a root of the scene walk.
        GameObject canvas = new GameObject("Canvas");
        CanvasControl canvasControl = canvas.AddComponent<CanvasControl>();

        GameObject managers = Make("Managers", canvas);
        GameHelper gameHelper = managers.AddComponent<GameHelper>();
        // AndroidControl, IronSourceControl and IAPManager get no fields set here; they are only
        // added to Managers.
        managers.AddComponent<AndroidControl>();
        AudioControl audioControl = managers.AddComponent<AudioControl>();
        managers.AddComponent<IronSourceControl>();
        managers.AddComponent<IAPManager>();
        AudioSource music = Add<AudioSource>("Music", managers);
        music.clip = new AudioClip("music");
        // The clip list follows EAudioClip's order: button_click at index 0 for ButtonClick_SFX
        // and next_round at index 1 for NextRound_SFX.
        Set(audioControl,
            "musicAudioSource", music,
            "soundAudioSource", Add<AudioSource>("Sound", managers),
            "audioClipList", new List<AudioClip> { new AudioClip("button_click"), new AudioClip("next_round") });

        GameObject gameScreen = Make("GameScreen", canvas);
        BonusManager bonusManager = gameScreen.AddComponent<BonusManager>();
        // MakeButton runs inside the argument list, so TopBonusButton is made and wired before Set
        // stores it.
        Set(bonusManager,
            "topBonusButton", MakeButton("TopBonusButton", gameScreen, bonusManager.OnTopBonusButtonClicked),
            "collectedSprite", new Sprite("bonus_collected"),
            "uncollectedSprite", new Sprite("bonus_uncollected"));

        // Every screen is built after Managers and GameScreen, so the canvas children come in this
        // order, and the loading screen, built last, is the last child.
        GameMap gameMap = BuildMap(canvas);
        GameLevelUp gameLevelUp = BuildLevelUp(canvas);
        GamePrizeBox gamePrizeBox = BuildPrizeBox(canvas);
        GameSetting gameSetting = BuildSetting(canvas);
        GameShopping gameShopping = BuildShopping(canvas);
        GameTutorial gameTutorial = BuildTutorial(canvas);
        GameStart gameStart = BuildLoadingScreen(canvas);

        // The setting and shop buttons exist on both GameScreen and GameMap under the same names.
        // Find picks the first active one in walk order, which is GameScreen's while both screens
        // are active.
        foreach (GameObject screen in new[] { gameScreen, gameMap.gameObject })
        {
            MakeButton("SettingButton", screen, gameSetting.Show);
            MakeButton("ShopButton", screen, gameShopping.Show);
        }
        MakeButton("AskFriendsButton", gameScreen, gameHelper.OnAskFriends);

        // These fields are public and set directly, with the components placed on Managers.
        gameHelper.popupView = managers.AddComponent<PopupView>();
        gameHelper.tip = managers.AddComponent<Tip>();
        gameHelper.sentences = managers.AddComponent<Sentences>();
        gameHelper.gameStart = gameStart;
        // TestText is a direct canvas child, made after all the screens.
        gameHelper.TestText = Add<Text>("TestText", canvas);
        gameHelper.IsBannerSwitchOn = true;
        gameHelper.IsInterstitialSwitchOn = true;
        // Range('a', 26) yields the codes of a to z, and each is cast back to char. This gives
        // sprites "a" to "z" and "hint_a" to "hint_z", so index 0 is a and index 25 is z.
        Set(gameHelper,
            "characterSpriteList", Enumerable.Range('a', 26).Select(c => new Sprite(((char)c).ToString())).ToList(),
            "hintCharacterSpriteList", Enumerable.Range('a', 26).Select(c => new Sprite("hint_" + (char)c)).ToList());

        // CanvasControl.InitGame and BonusManager reach the map, the prize box and the top bonus
        // through these public fields.
        canvasControl.gameMap = gameMap;
        canvasControl.gameLevelUp = gameLevelUp;
        canvasControl.gamePrizeBox = gamePrizeBox;
        canvasControl.gameSetting = gameSetting;
        canvasControl.gameShopping = gameShopping;
        canvasControl.gameTutorial = gameTutorial;
        canvasControl.bonusManager = bonusManager;

        // A null parent makes this icon a scene root rather than a canvas child. It is built like
        // the map's icons and shares their sprite list.
        GameObject levelIconPrefab = MakeLevelIcon("LevelIcon", null);
        Resources.Register("LevelIcon", levelIconPrefab);
    }

    private static GameMap BuildMap(GameObject canvas)
    {
        GameObject map = Make("GameMap", canvas);
        GameMap gameMap = map.AddComponent<GameMap>();
        ScrollRect scrollRect = Add<ScrollRect>("ScrollView", map);
        GameObject viewport = Make("Viewport", scrollRect.gameObject);
        ((RectTransform)viewport.transform).sizeDelta = new Vector2(720, 1280);
        GameObject content = Make("Content", viewport);
        ((RectTransform)content.transform).sizeDelta = new Vector2(720, 24400);
        GameObject levelsPanel = Make("LevelsPanel", content);
        // One icon per level from 1 to GameMaxLevel inclusive, named Level1, Level2 and so on, in
        // level order under LevelsPanel.
        for (int level = 1; level <= GameHelper.GameMaxLevel; level++)
        {
            MakeLevelIcon("Level" + level, levelsPanel);
        }
        // The scroll rect gets its viewport and content here, and its change events go to
        // GameMap.OnValueChange.
        gameMap.scrollRect = scrollRect;
        scrollRect.viewport = (RectTransform)viewport.transform;
        scrollRect.content = (RectTransform)content.transform;
        scrollRect.onValueChanged.AddListener(gameMap.OnValueChange);
        // The map tutorial starts hidden, so it and its children stay out of the walk until it is
        // shown.
        gameMap.MapTutorialGameObject = Make("MapTutorial", map, false);

        GameObject top = Make("Top", map);
        GameObject bonusWordButton = MakeButton("BonusWordButton", map, gameMap.OnBonusWordButtonClicked).gameObject;
        // BonusWordParent starts hidden, so the panel, scroll view, slider and close button under
        // it cannot be found by click or show until it is activated.
        GameObject bonusWordParent = Make("BonusWordParent", map, false);
        GameObject bonusWordPanel = Make("BonusWordPanel", bonusWordParent);
        ScrollRect bonusWordScrollRect = Add<ScrollRect>("BonusWordScrollView", bonusWordPanel);
        bonusWordScrollRect.onValueChanged.AddListener(gameMap.OnScrollViewValueChanged);
        Slider bonusWordSlider = Add<Slider>("BonusWordSlider", bonusWordPanel);
        bonusWordSlider.onValueChanged.AddListener(gameMap.OnSliderValueChanged);
        MakeButton("CloseButton", bonusWordPanel, gameMap.OnCloseButtonClicked);
        // Cloud and the bonus-word images and text are made inside this call, so they follow Top
        // and BonusWordParent in the map's child order. The button's Bg, Fill and Text are child
        // objects beside the Image that MakeButton already put on the button itself.
        Set(gameMap,
            "levelsPanel", levelsPanel.transform,
            "viewPort", viewport.transform,
            "content", content.transform,
            "cloud1Image", Add<Image>("Cloud", map),
            "bonusWordButton", bonusWordButton.GetComponent<Button>(),
            "bonusWordBgImage", Add<Image>("BonusWordBg", bonusWordButton),
            "bonusWordImage", Add<Image>("BonusWordFill", bonusWordButton),
            "bonusWordText", Add<Text>("BonusWordText", bonusWordButton),
            "bonusWordParentTransform", bonusWordParent.transform,
            "bonusWordPanelTransform", bonusWordPanel.transform,
            "bonusWordContentTransform", Make("BonusWordContent", bonusWordScrollRect.gameObject).transform,
            "bonusWordScrollRect", bonusWordScrollRect,
            "bonusWordSlider", bonusWordSlider,
            "coinsText", Add<Text>("CoinsText", top),
            "levelText", Add<Text>("LevelText", top));
        return gameMap;
    }

    /// <summary>
    /// A level icon: its button on the root, the icon, the wave and particle effects and its texts.
    /// </summary>
    private static GameObject MakeLevelIcon(string name, GameObject parent)
    {
        // No click handler is wired here; the LevelIcon on the same object receives the button
        // through its field.
        Button button = MakeButton(name, parent, null);
        LevelIcon levelIcon = button.gameObject.AddComponent<LevelIcon>();
        // The wave and particle effects start hidden.
        levelIcon.wavaEffectGo = Add<Image>("Wave", button.gameObject).gameObject;
        levelIcon.wavaEffectGo.SetActive(false);
        levelIcon.iconImage = Add<Image>("Icon", button.gameObject);
        levelIcon.particleEffectGo = Add<Image>("Particle", button.gameObject).gameObject;
        levelIcon.particleEffectGo.SetActive(false);
        // LevelText and BonusText are made in argument order, after Wave, Icon and Particle.
        Set(levelIcon,
            "levelText", Add<Text>("LevelText", button.gameObject),
            "bonusText", Add<Text>("BonusText", button.gameObject),
            "button", button,
            "stateSpriteList", levelSpriteList);
        return button.gameObject;
    }

    private static GameLevelUp BuildLevelUp(GameObject canvas)
    {
        // The level-up screen starts hidden, while the parts under it are made active, so they
        // show as soon as the screen is activated.
        GameObject levelUp = Make("GameLevelUp", canvas, false);
        GameLevelUp gameLevelUp = levelUp.AddComponent<GameLevelUp>();
        GameObject parent = Make("LevelUpParent", levelUp);
        GameObject levelUpTitle = Make("LevelUpTitle", parent);
        levelUpTitle.AddComponent<Animator>();
        GameObject panel = Make("Panel", parent);
        GameObject coins = Make("Coins", panel);
        GameObject starPanel = Make("StarPanel", panel);
        // Five stars, Star1 to Star5, each hidden and each with a hidden On child that the star's
        // BonusStar.IsOn toggles.
        for (int i = 1; i <= 5; i++)
        {
            GameObject star = Make("Star" + i, starPanel, false);
            Set(star.AddComponent<BonusStar>(), "onGameObject", Make("On", star, false));
        }
        // ActionButton gets no listener here; its icon is made as a child in the Set call below.
        Button actionButton = MakeButton("ActionButton", parent, null);
        // The close button is wired to OnHomeButtonClicked. Flash, a direct child of the screen,
        // is made after LevelUpParent.
        Set(gameLevelUp,
            "flash", Add<Image>("Flash", levelUp),
            "parentGameObject", parent,
            "levelUpGameObject", levelUpTitle,
            "panel", panel,
            "homeSprite", new Sprite("home"),
            "restartSprite", new Sprite("restart"),
            "actionButton", actionButton,
            "actionIconImage", Add<Image>("ActionIcon", actionButton.gameObject),
            "continueButton", MakeButton("ContinueButton", parent, gameLevelUp.OnContinueButtonClicked),
            "closeButton", MakeButton("CloseButton", parent, gameLevelUp.OnHomeButtonClicked),
            "coins", coins,
            "coinText", Add<Text>("CoinText", coins),
            "bonusWordImage", Add<Image>("BonusWordImage", panel),
            "starPanelTransform", starPanel.transform);
        return gameLevelUp;
    }

    private static GamePrizeBox BuildPrizeBox(GameObject canvas)
    {
        GameObject prizeBox = Make("GamePrizeBox", canvas, false);
        GamePrizeBox gamePrizeBox = prizeBox.AddComponent<GamePrizeBox>();
        GameObject panel = Make("Panel", prizeBox);
        GameObject topTexts = Make("TopTexts", panel);
        GameObject boxContent = Make("BoxContent", panel);
        // Five slots, Slot1 to Slot5, each hidden, with a WordText child and a hidden Fill child
        // for its ChocolateBonus.
        for (int i = 1; i <= 5; i++)
        {
            GameObject slot = Make("Slot" + i, boxContent, false);
            Set(slot.AddComponent<ChocolateBonus>(),
                "wordText", Add<Text>("WordText", slot),
                "fillGameObject", Make("Fill", slot, false));
        }
        // Five buttons are made and wired inside the argument list, so under Panel they follow
        // ContentText in argument order.
        Set(gamePrizeBox,
            "panel", panel,
            "topTexts", topTexts,
            "coinsText", Add<Text>("CoinsText", topTexts),
            "numberText", Add<Text>("NumberText", topTexts),
            "contentText", Add<Text>("ContentText", panel),
            "closeCornerButton", MakeButton("CloseCornerButton", panel, gamePrizeBox.OnCloseCornerButtonClicked),
            "boxContentTransform", boxContent.transform,
            "collectButton", MakeButton("CollectButton", panel, gamePrizeBox.OnCollectButtonClicked),
            "closeButton", MakeButton("CloseButton", panel, gamePrizeBox.OnCloseButtonClicked),
            "homeButton", MakeButton("HomeButton", panel, gamePrizeBox.OnHomeButtonClicked),
            "nextButton", MakeButton("NextButton", panel, gamePrizeBox.OnNextButtonClicked));
        return gamePrizeBox;
    }

    private static GameSetting BuildSetting(GameObject canvas)
    {
        GameObject setting = Make("GameSetting", canvas, false);
        GameSetting gameSetting = setting.AddComponent<GameSetting>();
        // The panel object is itself the Image's object, and panelImage holds that Image.
        Image panelImage = Add<Image>("Panel", setting);
        GameObject panel = panelImage.gameObject;
        // Each switch button carries a child text whose label is set here.
        Button musicButton = MakeButton("MusicButton", panel, gameSetting.OnMusicButtonClicked);
        Text musicText = Add<Text>("MusicText", musicButton.gameObject);
        musicText.text = "Music";
        Button soundButton = MakeButton("SoundButton", panel, gameSetting.OnSoundButtonClicked);
        Text soundText = Add<Text>("SoundText", soundButton.gameObject);
        soundText.text = "Sound";
        // Restore and Close are wired to handlers but kept in no field.
        MakeButton("RestoreButton", panel, gameSetting.OnRestoreButtonClicked);
        MakeButton("CloseButton", panel, gameSetting.OnCloseButtonClicked);

        // How-to-play and the confirm dialog are separate hidden canvas children, outside the
        // setting panel; their close, yes and no buttons still call GameSetting.
        GameObject howToPlay = Make("GameHowToPlay", canvas, false);
        GameObject howToPlayPanel = Make("HowToPlayPanel", howToPlay);
        MakeButton("CloseButton", howToPlayPanel, gameSetting.OnHowToPlayPanelCloseButtonClicked);
        GameObject sure = Make("GameSure", canvas, false);
        GameObject surePanel = Make("SurePanel", sure);
        MakeButton("YesButton", surePanel, gameSetting.OnYesButtonClicked);
        MakeButton("NoButton", surePanel, gameSetting.OnNoButtonClicked);

        // HowToPlayButton, HomeButton and RateButton are made here, so they follow RestoreButton
        // and CloseButton under Panel.
        Set(gameSetting,
            "panelImage", panelImage,
            "offSprite", new Sprite("switch_off"),
            "onSprite", new Sprite("switch_on"),
            "musicText", musicText,
            "musicButton", musicButton,
            "soundText", soundText,
            "soundButton", soundButton,
            "howToPlayButton", MakeButton("HowToPlayButton", panel, gameSetting.OnHowToPlayButtonClicked),
            "homeButton", MakeButton("HomeButton", panel, gameSetting.OnHomeButtonClicked),
            "rateButton", MakeButton("RateButton", panel, gameSetting.OnRateButtonClicked),
            "gameHowToPlay", howToPlay.transform,
            "howToPlayPanel", howToPlayPanel.transform,
            "gameSure", sure.transform,
            "surePanel", surePanel.transform);
        return gameSetting;
    }

    /// <summary>
    /// The shop's items: the rewarded item, remove-ads in the short layout, two coin packs and
    /// remove-ads in the full layout. The shop starts in the short layout.
    /// </summary>
    private static GameShopping BuildShopping(GameObject canvas)
    {
        GameObject shopping = Make("GameShopping", canvas, false);
        GameShopping gameShopping = shopping.AddComponent<GameShopping>();
        GameObject panel = Make("Panel", shopping);
        // Item order is RewardedItem 0, RemoveAdsShortItem 1, Coins300Item 2, Coins800Item 3 and
        // RemoveAdsItem 4; the rewarded item gets no listener.
        List<GameObject> itemList = new List<GameObject> { MakeButton("RewardedItem", panel, null).gameObject };
        foreach (string[] item in new[] { new[] { "RemoveAdsShortItem", "remove_ads" }, new[] { "Coins300Item", "coins_300" }, new[] { "Coins800Item", "coins_800" }, new[] { "RemoveAdsItem", "remove_ads" } })
        {
            // The foreach variable is fresh on each pass, so each lambda buys its own id, such as
            // coins_800 for Coins800Item; both remove-ads items buy the same id.
            itemList.Add(MakeButton(item[0], panel, () => gameShopping.BuyProduct(item[1])).gameObject);
        }
        MakeButton("CloseButton", panel, gameShopping.Hide);
        // The three purchase states start hidden, and the OK buttons in both result states close
        // the shop.
        GameObject purchasing = Make("Purchasing", shopping, false);
        GameObject purchased = Make("Purchased", shopping, false);
        GameObject purchaseFailed = Make("PurchaseFailed", shopping, false);
        MakeButton("OkButton", purchased, gameShopping.Hide);
        MakeButton("OkButton", purchaseFailed, gameShopping.Hide);
        // The two backgrounds differ only in height, 900 against 760.
        Set(gameShopping,
            "panel", panel.transform,
            "bgImage", Add<Image>("Bg", panel),
            "bgSprite", new Sprite("shop_bg", 600, 900),
            "bgShortSprite", new Sprite("shop_bg_short", 600, 760),
            "ShoppingItemList", itemList,
            "purchasingGameObject", purchasing,
            "purchasedGameObject", purchased,
            "purchasefailedGameObject", purchaseFailed,
            "waitImage", Add<Image>("Wait", purchasing),
            "CoinsImage", Add<Image>("CoinsImage", purchased),
            "adsImage", Add<Image>("AdsImage", purchased),
            "IconText", Add<Text>("IconText", purchased));
        // This runs after Set, once the shop's fields hold their objects.
        gameShopping.UpdateRewardedButton(false);
        return gameShopping;
    }

    private static GameTutorial BuildTutorial(GameObject canvas)
    {
        GameObject tutorial = Make("GameTutorial", canvas, false);
        GameTutorial gameTutorial = tutorial.AddComponent<GameTutorial>();
        // Step0 to Step2 are hidden tutorial steps, and GetItButton has no listener here.
        Set(gameTutorial,
            "goList", Enumerable.Range(0, 3).Select(i => Make("Step" + i, tutorial, false)).ToList(),
            "GetItButton", MakeButton("GetItButton", tutorial, null));
        return gameTutorial;
    }

    /// <summary>
    /// The loading screen, last so it lies over the map.
    /// </summary>
    private static GameStart BuildLoadingScreen(GameObject canvas)
    {
        // Made active, unlike the popups, so it shows from the start.
        GameObject loading = Make("GameStart", canvas);
        GameStart gameStart = loading.AddComponent<GameStart>();
        GameObject progressBar = Make("ProgressBar", loading);
        Image fill = Add<Image>("Fill", progressBar);
        // The bar starts empty.
        fill.fillAmount = 0;
        // Set returns nothing, so the ProgressBar is fetched back with GetComponent below.
        Set(progressBar.AddComponent<ProgressBar>(), "fillImage", fill);
        Set(gameStart,
            "progressBar", progressBar.GetComponent<ProgressBar>(),
            "LoadingText", Add<Text>("LoadingText", loading));
        return gameStart;
    }

    /// <summary>
    /// The parent is set before the active flag, so a child of a hidden object can be marked active
    /// and still be skipped by the walk.
    /// </summary>
    private static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        // Each object gets its flag set explicitly; pass false for popups and for parts shown
        // later.
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// The component goes on a new child object of its own, never on the parent.
    /// </summary>
    private static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    private static Button MakeButton(string name, GameObject parent, UnityAction onClick)
    {
        // The Image goes on first and the Button on the same object, so each button has its own
        // Image, which BonusManager swaps sprites on.
        Button button = Add<Image>(name, parent).gameObject.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>
    /// Sets serialized fields by name, in pairs of name and value.
    /// </summary>
    private static void Set(object target, params object[] fieldsAndValues)
    {
        // Values are read in pairs, so the list length must be even; an odd length reads past the
        // end.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            // NonPublic lets private [SerializeField] fields be set. A misspelt name makes
            // GetField return null and the call throw, and SetValue rejects a value of the wrong
            // type.
            target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fieldsAndValues[i + 1]);
        }
    }
}
