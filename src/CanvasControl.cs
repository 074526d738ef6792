using System.Collections;
using UnityEngine;

/// <summary>
/// The canvas that holds every screen; starts levels and keeps the tutorials' shown flags.
/// </summary>
public class CanvasControl : MonoBehaviour
{
    public static CanvasControl Instance;

    public GameMap gameMap;
    public GameLevelUp gameLevelUp;
    public GamePrizeBox gamePrizeBox;
    public GameSetting gameSetting;
    public GameShopping gameShopping;
    public GameTutorial gameTutorial;
    public BonusManager bonusManager;

    public int CurrentLevel;

    public bool IsShowMapTutorial
    {
        get { return PlayerPrefs.GetInt("IsShowMapTutorial") == 1; }
        set { PlayerPrefs.SetInt("IsShowMapTutorial", value ? 1 : 0); }
    }

    public bool IsShowBonusTutorial
    {
        get { return PlayerPrefs.GetInt("IsShowBonusTutorial") == 1; }
        set { PlayerPrefs.SetInt("IsShowBonusTutorial", value ? 1 : 0); }
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The canvas's loading step: with GameHelper's three and GameMap's one, five steps of 0.15 to
    /// 0.2 bring the loading bar to the 0.75 that GameStart waits for.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        GameHelper.Instance.gameStart.Progress += Random.Range(0.15f, 0.2f);
    }

    public void UpdateCoinsText()
    {
        gameMap.UpdateMapTopCoinsText();
    }

    /// <summary>
    /// Opens the level on the game screen under the map, with its bonus words in the prize box.
    /// </summary>
    public void InitGame(int level, GameHelper.EGameMode mode)
    {
        CurrentLevel = level;
        GameHelper.Instance.GameMode = mode;
        gameMap.Hide();

        IsShowMapTutorial = true;
        if (gameMap.MapTutorialGameObject != null)
        {
            gameMap.MapTutorialGameObject.SetActive(false);
        }

        MissionInfo missionInfo = GameHelper.Instance.MissionInfoDictionary[level];
        gamePrizeBox.Init(missionInfo.prizes);

        bool isCollected = false;
        if (GameHelper.player.playerChapterInfoDictionary.ContainsKey(level))
        {
            PlayerChapterInfo chapterInfo = GameHelper.player.playerChapterInfoDictionary[level];
            isCollected = chapterInfo.IsCollected;
            // A found word fills the slot at its place in the level's bonus list.
            foreach (string prize in chapterInfo.FoundPrizeList)
            {
                int index = missionInfo.prizes.IndexOf(prize);
                if (index != -1)
                {
                    gamePrizeBox.UpdateChocolateBonus(index);
                }
            }
        }
        bonusManager.UpdateTopButton(isCollected);

        AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GamePlay);
    }
}
