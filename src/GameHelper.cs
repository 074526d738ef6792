/*
 * Central MonoBehaviour that, on Start, publishes itself as the static Instance, creates the
 * player, loads the mission, level icon position and daily puzzle configs into dictionaries, and
 * advances the loading progress on gameStart. Its other members map letters to sprites, keep a
 * persisted install flag, append debug text, and share a screenshot by capturing it and then
 * waiting in a coroutine until the file exists before handing it to ShareSheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameHelper : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static GameHelper Instance;
    public PopupView popupView;
    public Tip tip;
    public Sentences sentences;
    public GameStart gameStart;

    [SerializeField]
    private List<Sprite> characterSpriteList;
    [SerializeField]
    private List<Sprite> hintCharacterSpriteList;

    public Dictionary<int, MissionInfo> MissionInfoDictionary = new Dictionary<int, MissionInfo>();
    public Dictionary<int, DailyPuzzleMissionInfo> DailyPuzzleMissionDictionary = new Dictionary<int, DailyPuzzleMissionInfo>();
    public Dictionary<int, Vector2> LevelIconPosDictionary = new Dictionary<int, Vector2>();

    public static bool IsLockMapClick;
    public static bool IsShowRewardedCoins;
    public static Player player;
    public static string Android_Market_URL = "market://details?id=com.garvevik.caverun3d";

    private float timeCount;
    /// <summary>
    /// TotalBonusNumber is the sum of GetBonusNumber over every loaded mission; TotalGetBonusNumber
    /// comes from the player.
    /// </summary>
    public int TotalBonusNumber, TotalGetBonusNumber;
    public static string WORD_LENGTH = "Please find the words which match the required word length!";
    public static string FOUND_WORD = "You've found this word already!";
    public static string FOUND_BONUS = "You've already discovered this bonus word!";
    public static float ChNormalScale = 0.85f;
    public static float ChExpandScale = 1f;
    public static int GameMaxLevel = 200;

    public static int HintCoin = 120;
    public static int BonusCoin = 5;
    public static int RewardedCoin = 40;
    public static int LevelUpCoin = 15;

    public EGameMode GameMode;
    public Text TestText;

    private bool isReadyInstall;

    [Space(10f)]
    public bool IsBannerSwitchOn;
    public bool IsInterstitialSwitchOn;

    /// <summary>
    /// The getter reads PlayerPrefs, not the isReadyInstall field, so a missing key yields false;
    /// the setter stores 1 for true and 0 for false.
    /// </summary>
    public bool IsReadyInstall
    {
        get
        {
            if (PlayerPrefs.HasKey("IsReadyInstall"))
            {
                return PlayerPrefs.GetInt("IsReadyInstall") == 1;
            }
            return false;
        }
        set
        {
            isReadyInstall = value;
            PlayerPrefs.SetInt("IsReadyInstall", isReadyInstall ? 1 : 0);
        }
    }

    /// <summary>
    /// Builds the new text from the existing TestText content plus a new line, so each call adds
    /// one line below the earlier ones.
    /// </summary>
    public void Log(string s)
    {
        StringBuilder sb = new StringBuilder(TestText.text);
        sb.Append(System.Environment.NewLine).Append(s);
        TestText.text = sb.ToString();
    }

    private void Update()
    {
    }

    private void Start()
    {
        // Assigned first because the progress updates below reach gameStart through Instance.
        Instance = this;
        timeCount = 0;

        this.TotalBonusNumber = 0;

        Debug.Log("Application.persistentDataPath = " + Application.persistentDataPath);

        player = new Player();
        this.TotalGetBonusNumber = player.GetBonusNumber();

        // Three increments of 0.15 to 0.2 each add between 0.45 and 0.6 to Progress in total.
        Instance.gameStart.Progress += UnityEngine.Random.Range(0.15f, 0.2f);
        // Must run before the loop below, which sums bonus counts from the filled dictionary.
        XMLManager.ReadWordConfig(ref this.MissionInfoDictionary);
        foreach (KeyValuePair<int, MissionInfo> item in MissionInfoDictionary)
        {
            TotalBonusNumber += item.Value.GetBonusNumber;
        }
        XMLManager.ReadLevelIconPosConfig(ref this.LevelIconPosDictionary);
        XMLManager.ReadDailyPuzzleMapsConfig(ref this.DailyPuzzleMissionDictionary);

        Instance.gameStart.Progress += UnityEngine.Random.Range(0.15f, 0.2f);

        Instance.gameStart.Progress += UnityEngine.Random.Range(0.15f, 0.2f);

        Test();
    }

    private void Test()
    {
    }

    /// <summary>
    /// Lowercase letters index by their offset from 'a', so 'c' gives index 2; any other character,
    /// uppercase included, uses index 23.
    /// </summary>
    public Sprite GetCharacterSprite(char ch)
    {
        if (ch >= 'a' && ch <= 'z')
        {
            return characterSpriteList[ch - 'a'];
        }
        return characterSpriteList[23];
    }

    /// <summary>
    /// Uses the same indexing as GetCharacterSprite, but reads the hint sprite list.
    /// </summary>
    public Sprite GetHintCharacterSprite(char ch)
    {
        if (ch >= 'a' && ch <= 'z')
        {
            return hintCharacterSpriteList[ch - 'a'];
        }
        return hintCharacterSpriteList[23];
    }

    public void OpenAppStore()
    {
        Debug.Log("GameHelper.OpenAppStore() ...");
        popupView.OnOpenAppStore();
    }

    private string shareMessage = "Can you help me solve this puzzle? " +
    Environment.NewLine +
    "#wordcandy  http://links.example/WordCandyGame ";

    public void OnAskFriends()
    {
        ShareScreenshotWithText(shareMessage);
    }

    private string ScreenshotName = "screenshot.png";
    //夸app互相分享
    public void ShareScreenshotWithText(string text)
    {
        // Deleting an earlier screenshot first keeps delayedShare from finding the old file and
        // sharing it before the new capture is written.
        string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;
        if (System.IO.File.Exists(screenShotPath))
        {
            System.IO.File.Delete(screenShotPath);
        }
        Application.CaptureScreenshot(ScreenshotName);
        StartCoroutine(delayedShare(screenShotPath, text));
    }

    /// <summary>
    /// Checks for the file every 0.05 seconds and shares only once it exists.
    /// </summary>
    private IEnumerator delayedShare(string screenShotPath, string text)
    { 
        while (!System.IO.File.Exists(screenShotPath))
        {//waiting image create.
            yield return new WaitForSeconds(0.05f);
        }
        ShareSheet.Share(screenShotPath, text);
    }

    public enum EGameMode
    {
        NormalMode,
        BonusMode,
    }
}
