/*
 * Drives the level-select map screen. On every showing, Init refreshes the header, restarts a
 * looping cloud drift, places and configures each level icon from a shared position dictionary and
 * the player's progress, and rebuilds a bonus-word list of levels whose bonus words are not yet
 * collected. Show opens the map directly. TransShow plays the after-level transition, turning the
 * finished level's icon green and the next one yellow, then starts the next level.
 * CompleteAllLevelShow runs the green step for the last level and records completion. The two
 * LevelIcon fields carry the icons those entry points pick into delayed coroutines that wait on
 * one another in sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameMap : MonoBehaviour
{
    /// <summary>
    /// The map's scroll view; Init turns vertical scrolling on each time unless the map tutorial is
    /// being shown.
    /// </summary>
    public ScrollRect scrollRect;

    [SerializeField]
    private Transform levelsPanel;
    [SerializeField]
    private Transform viewPort;
    [SerializeField]
    private Transform content;
    [SerializeField]
    private Image cloud1Image;

    public GameObject MapTutorialGameObject;

    [Space(10)]
    [SerializeField]
    private Button bonusWordButton;
    [SerializeField]
    private Text bonusWordText;
    [SerializeField]
    private Image bonusWordBgImage;

    [SerializeField]
    private Image bonusWordImage;

    public List<int> BonusLevelList;

    [Header("BonusWordPanel")]
    [SerializeField]
    private Transform bonusWordParentTransform;
    [SerializeField]
    private Transform bonusWordPanelTransform;
    [SerializeField]
    private Transform bonusWordContentTransform;
    [SerializeField]
    private ScrollRect bonusWordScrollRect;
    [SerializeField]
    private Slider bonusWordSlider;

    [Header("Top")]
    [SerializeField]
    private Text coinsText;
    [SerializeField]
    private Text levelText;

    /// <summary>
    /// The normalized position shared by the bonus-word scroll view and its slider, written only
    /// through the Slider property.
    /// </summary>
    private float slider;
    /// <summary>
    /// Totals rebuilt by InitBonusWordPanel, counting only the levels it adds to BonusLevelList.
    /// </summary>
    private int totalBonusNumber;
    private int foundBonusNumber;

    /// <summary>
    /// Picked by TransShow or CompleteAllLevelShow and read later by the delay coroutines; if an
    /// index check fails, the field keeps whatever an earlier call stored.
    /// </summary>
    private LevelIcon updateToGreenLevelIcon;
    private LevelIcon updateToYellowLevelIcon;

    /// <summary>
    /// The setter pushes one value into both controls, and both controls' change callbacks call
    /// back into it, so dragging either one moves the other.
    /// </summary>
    public float Slider
    {
        get
        {
            return this.slider;
        }
        set
        {
            this.slider = value;
            bonusWordScrollRect.verticalNormalizedPosition = slider;
            bonusWordSlider.value = slider;
            
        }
    }

    private void InitLevelIcons()
    {
        Debug.Log("LevelIcons : " + GameHelper.Instance.LevelIconPosDictionary.Count + " || levelsPanel.childCount = " + levelsPanel.childCount);

        // Level icons are the children of levelsPanel in level order, so level i uses child i - 1;
        // the panel needs at least GameMaxLevel children and the position dictionary an entry for
        // every level.
        for (int i = 1; i <= GameHelper.GameMaxLevel; i++)
        {
            Vector2 pos = GameHelper.Instance.LevelIconPosDictionary[i];
            LevelIcon currLevelIcon = levelsPanel.GetChild(i - 1).GetComponent<LevelIcon>();
            int foundPrizesInt = 0;
            int allPrizesInt = 0;

            // Levels without mission data show 0 total prizes, and levels with no player record
            // show 0 found.
            if (GameHelper.Instance.MissionInfoDictionary.ContainsKey(i))
                allPrizesInt = GameHelper.Instance.MissionInfoDictionary[i].prizes.Count;

            if (GameHelper.player.playerChapterInfoDictionary.ContainsKey(i))
            {
                foundPrizesInt = GameHelper.player.playerChapterInfoDictionary[i].FoundPrizeList.Count;
            }

            currLevelIcon.Init(i, foundPrizesInt, allPrizesInt, GameHelper.EGameMode.NormalMode);

            // Once every level is complete, each icon is forced to Finish_Green after Init,
            // overriding the state Init chose.
            if (GameHelper.player.IsCompleteAllLevels == true)
                currLevelIcon.SetELevelIcon(LevelIcon.ELevelIconState.Finish_Green);
            
            currLevelIcon.gameObject.GetComponent<RectTransform>().anchoredPosition = pos;
            
        }
    }
    /// <summary>
    /// A normalized y of 1 is the top, so any scroll past 0.9 is pushed back; for example, 0.95
    /// becomes 0.9 and the top tenth of the range stays out of reach.
    /// </summary>
    public void OnValueChange(Vector2 pos)
    {
        if (pos.y > 0.9f)
            scrollRect.verticalNormalizedPosition = 0.9f;
    }

    private void InitClouds()
    {
        // Removes any running cloud sequence by its id so repeated Init calls don't leave several
        // tweens moving the same cloud.
        DOTween.Kill("cloudTween", false);
        // The cloud crosses from x = 850 to x = -850, taking 100 to 120 seconds per pass.
        float cloudPositiveX = 850;
        // The cloud's random height, used as the y coordinate.
        float cloudY = UnityEngine.Random.Range(160f, 350f);
        float cloudTime = UnityEngine.Random.Range(100f, 120f);
        
        cloud1Image.GetComponent<RectTransform>().anchoredPosition = new Vector2(cloudPositiveX, cloudY);

        var seq = DOTween.Sequence().SetId("cloudTween");
        seq.Append(cloud1Image.GetComponent<RectTransform>().DOLocalMoveX(-cloudPositiveX, cloudTime, false));
        // Calling InitClouds at the end of each pass loops the drift indefinitely, with a fresh
        // height and duration every time.
        seq.AppendCallback(
            () =>
            {
                InitClouds();
            }
            );
    }
    
    /// <summary>
    /// Existing children of the bonus content are reused by index j, and the prefab is instantiated
    /// only when there are more qualifying levels than children. Because j counts only qualifying
    /// levels, the list is packed without gaps; children past j keep their previous state.
    /// </summary>
    private void InitBonusWordPanel()
    {
        int bonusAllNumbers = 0;
        // Sums bonus counts over every level below MaxLevel; indexing here requires
        // MissionInfoDictionary to hold each of those levels.
        for (int i = 1; i < GameHelper.player.MaxLevel; i++)
        {
            bonusAllNumbers += GameHelper.Instance.MissionInfoDictionary[i].GetBonusNumber;
        }

        // These are reset because Init, and therefore this method, runs on every showing.
        totalBonusNumber = 0;
        foundBonusNumber = 0;
        BonusLevelList = new List<int>();
        int j = 0;
        for (int i = 1; i < GameHelper.player.MaxLevel; i++)
        {
            // A level qualifies only if it has mission data, a player record, at least one bonus
            // word and no collected flag.
            if(GameHelper.Instance.MissionInfoDictionary.ContainsKey(i) && GameHelper.player.playerChapterInfoDictionary.ContainsKey(i))
            {
                MissionInfo mInfo = GameHelper.Instance.MissionInfoDictionary[i];
                if (mInfo.GetBonusNumber > 0 && !GameHelper.player.playerChapterInfoDictionary[i].IsCollected)
                {
                    int foundBonusInt = GameHelper.player.playerChapterInfoDictionary[i].GetBonusNumber;
                    int allBonusInt = mInfo.GetBonusNumber;
                    LevelIcon levelIcon;

                    if (j < bonusWordContentTransform.childCount)
                    {
                        levelIcon = bonusWordContentTransform.GetChild(j).GetComponent<LevelIcon>();
                    }
                    else
                    {
                        GameObject levelIconPrefab = Resources.Load("LevelIcon") as GameObject;
                        GameObject newGameObj = GameObject.Instantiate(levelIconPrefab);
                        newGameObj.transform.SetParent(bonusWordContentTransform);
                        // SetParent keeps the world transform by default, so local position and
                        // scale are reset to fit the content layout.
                        newGameObj.transform.localPosition = Vector3.zero;
                        newGameObj.transform.localScale = Vector3.one;
                        levelIcon = newGameObj.GetComponent<LevelIcon>();
                    }
                    BonusLevelList.Add(i);
                    levelIcon.Init(i, foundBonusInt, allBonusInt, GameHelper.EGameMode.BonusMode);
                    levelIcon.gameObject.SetActive(true);

                    if (GameHelper.player.IsCompleteAllLevels == true)
                        levelIcon.SetELevelIcon(LevelIcon.ELevelIconState.Finish_Green);

                    totalBonusNumber += allBonusInt;
                    foundBonusNumber += foundBonusInt;
                    j++;
                }
            }
        }

        // For example, 3 found of 8 shows "3 / 8" and a fill of 0.375.
        bonusWordText.text = foundBonusNumber.ToString() + " / " + totalBonusNumber.ToString();
        // With no qualifying levels both counts are 0 and 0f / 0 yields NaN; the else branch below
        // hides the image in that case.
        bonusWordImage.fillAmount = (float)foundBonusNumber / totalBonusNumber;


        // The button shows only while something is left to find; both 8 / 8 and 0 / 0 hide it.
        if (totalBonusNumber > 0 && foundBonusNumber < totalBonusNumber)
        {
            bonusWordButton.gameObject.SetActive(true);
            bonusWordImage.gameObject.SetActive(true);
            bonusWordText.gameObject.SetActive(true);
            bonusWordBgImage.gameObject.SetActive(true);
        }
        else
        {
            bonusWordButton.gameObject.SetActive(false);
            bonusWordImage.gameObject.SetActive(false);
            bonusWordText.gameObject.SetActive(false);
            bonusWordBgImage.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Runs as a coroutine. It waits for the end of the first frame, starts the ad wait in
    /// parallel, then adds 0.15 to 0.2 to the gameStart progress.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        StartCoroutine(DelayShowInterstitial());
        GameHelper.Instance.gameStart.Progress += UnityEngine.Random.Range(0.15f, 0.2f);
    }

    private IEnumerator DelayShowInterstitial()
    {
        // Waits with no time limit until the ad SDK reports an interstitial ready. If
        // IsReadyInstall is still false, no ad is shown and the flag is only set.
        yield return new WaitUntil(() => IronSource.Agent.isInterstitialReady());
        if (GameHelper.Instance.IsReadyInstall == true)
        {
            IronSourceControl.Instance.ShowInterstitial(0.5f);
        }
        else
        {
            GameHelper.Instance.IsReadyInstall = true;
        }
    }

    public void CompleteAllLevelShow()
    {
        // Acts only when the current level is the last one. It shows that icon yellow, lets the
        // green step replace it a second later, then records completion.
        if (CanvasControl.Instance.CurrentLevel == GameHelper.GameMaxLevel)
        {
            Init();
            this.gameObject.SetActive(true);

            GameHelper.IsLockMapClick = false;
            int levelId = CanvasControl.Instance.CurrentLevel;
            if (levelId - 1 < levelsPanel.childCount)
                updateToGreenLevelIcon = levelsPanel.GetChild(levelId - 1).GetComponent<LevelIcon>();

            if (updateToGreenLevelIcon != null)
                updateToGreenLevelIcon.SetELevelIcon(LevelIcon.ELevelIconState.Current_Yellow);

            StartCoroutine(DelayLastTransShowToGreen());
        }
    }
    private IEnumerator DelayLastTransShowToGreen() //【關卡綠色】
    {
        yield return(StartCoroutine(DelayTransShowToGreen()));
        // The completion flag is set before the rebuild so the bonus icons pick up the
        // Finish_Green state through IsCompleteAllLevels.
        GameHelper.player.SetIsCompleteAllLevels(true);
        InitBonusWordPanel(); //必須重建關卡的綠色狀態
    }


    public void Show(bool isNavigateToCurrentLevel = false)
    {
        Init();
        this.gameObject.SetActive(true);
        
        GameHelper.IsLockMapClick = false;
        if (isNavigateToCurrentLevel == true)
            NavigateToCurrentLevel();

    }

    /// <summary>
    /// Locks map clicks for the animation. The animation runs only when the finished level is the
    /// newest one. Example: with MaxLevel 6 after finishing 5, current is 5 and next is 6, so it
    /// animates. After replaying level 2, next is 3, so the map is just shown.
    /// </summary>
    public void TransShow()
    {
        //prepare
        Init();
        NavigateToCurrentLevel();

        //init

        GameHelper.IsLockMapClick = true;
        int currLevelId = CanvasControl.Instance.CurrentLevel;
        int nextLevelId = CanvasControl.Instance.CurrentLevel + 1;

        if (currLevelId - 1 < levelsPanel.childCount)
            updateToGreenLevelIcon = levelsPanel.GetChild(currLevelId - 1).GetComponent<LevelIcon>();

        if (nextLevelId - 1 < levelsPanel.childCount)
            updateToYellowLevelIcon = levelsPanel.GetChild(nextLevelId - 1).GetComponent<LevelIcon>();

        //start tween
        if (nextLevelId == GameHelper.player.MaxLevel)
        {
            // The icons are set back to their pre-transition states (finished icon yellow, next
            // icon grey) so the change to green and yellow is visible.
            if (updateToGreenLevelIcon != null)
                updateToGreenLevelIcon.SetELevelIcon(LevelIcon.ELevelIconState.Current_Yellow);

            if (updateToYellowLevelIcon != null)
                updateToYellowLevelIcon.SetELevelIcon(LevelIcon.ELevelIconState.UnLock_Grey);

            if (updateToGreenLevelIcon != null || updateToYellowLevelIcon != null)
            {
                this.gameObject.SetActive(true);
                StartCoroutine(DelayTransShow());
            }

        }
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each yield return StartCoroutine waits for the nested coroutine to finish: green after 1 s,
    /// yellow after another 1 s, then the next level after 1.5 s.
    /// </summary>
    private IEnumerator DelayTransShow()
    {
        yield return (StartCoroutine(DelayTransShowToGreen())); //【綠色】
        yield return (StartCoroutine(DelayTransShowToYellow())); //【黄色】
        StartCoroutine(DelayInitGame());
    }

    private IEnumerator DelayTransShowToGreen()
    {
        yield return new WaitForSeconds(1f);
        if (updateToGreenLevelIcon != null)
        {
            updateToGreenLevelIcon.PlayParticleEffect();
            updateToGreenLevelIcon.SetELevelIcon(LevelIcon.ELevelIconState.Finish_Green);
        }
    }
    private IEnumerator DelayTransShowToYellow()
    {
        yield return new WaitForSeconds(1f);
        if (updateToYellowLevelIcon != null)
        {
            // The icon grows to 2x over 0.2 s, switches to yellow, then shrinks back while the
            // wave effect shrinks from 2x to 1x. The coroutine returns before these tweens end,
            // and DelayInitGame's 1.5 s wait covers them.
            Sequence seq = DOTween.Sequence();
            seq.Append(updateToYellowLevelIcon.iconImage.gameObject.GetComponent<RectTransform>().DOScale(Vector3.one * 2f, 0.2f));
            seq.AppendCallback(() =>
            {
                updateToYellowLevelIcon.SetELevelIcon(LevelIcon.ELevelIconState.Current_Yellow);

                updateToYellowLevelIcon.wavaEffectGo.GetComponent<RectTransform>().localScale = Vector3.one * 2f;
                updateToYellowLevelIcon.wavaEffectGo.GetComponent<RectTransform>().DOScale(Vector3.one ,0.2f);
                updateToYellowLevelIcon.iconImage.gameObject.GetComponent<RectTransform>().DOScale(Vector3.one, 0.2f);

            }
            );

        }
    }
    private IEnumerator DelayInitGame()
    {
        // Turns off both icons' wave and particle effects, then starts level CurrentLevel + 1 in
        // the current mode. This is how TransShow hands control back to the game.
        yield return new WaitForSeconds(1.5f);
        if (updateToGreenLevelIcon != null)
        {
            updateToGreenLevelIcon.wavaEffectGo.gameObject.SetActive(false);
            updateToGreenLevelIcon.particleEffectGo.gameObject.SetActive(false);
        }
        if (updateToYellowLevelIcon != null)
        {
            updateToYellowLevelIcon.wavaEffectGo.gameObject.SetActive(false);
            updateToYellowLevelIcon.particleEffectGo.gameObject.SetActive(false);
        }
        CanvasControl.Instance.InitGame(CanvasControl.Instance.CurrentLevel + 1, GameHelper.Instance.GameMode);
    }

    public void Hide()
    {
        // Every bonus icon is deactivated so the next InitBonusWordPanel reactivates only the ones
        // it uses. CancelInvoke stops the repeating shake that Init started.
        for (int i = 0; i < bonusWordContentTransform.childCount; i++)
        {
            bonusWordContentTransform.GetChild(i).gameObject.SetActive(false);
        }

        bonusWordParentTransform.gameObject.SetActive(false);
        CancelInvoke();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shared setup for Show, TransShow and CompleteAllLevelShow. It runs in this order: header,
    /// clouds, level icons, bonus panel, then the repeating shake.
    /// </summary>
    private void Init()
    {
        AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GameMap);
        scrollRect.vertical = true;

        // While the tutorial hasn't been seen, it is shown and map scrolling is turned off.
        if (MapTutorialGameObject != null && CanvasControl.Instance.IsShowMapTutorial == false )
        {
            MapTutorialGameObject.SetActive(true);
            scrollRect.vertical = false;
        }
        CanvasControl.Instance.UpdateCoinsText();
        levelText.text = "Level " + GameHelper.player.MaxLevel;
        CanvasControl.Instance.bonusManager.HideTopBonus();
        InitClouds();
        InitLevelIcons();
        InitBonusWordPanel();

        // The button shake starts after 1 s and repeats every 5 s until Hide calls CancelInvoke.
        InvokeRepeating("BonusWordButtonShake", 1f, 5f);
    }

    public void UpdateMapTopCoinsText()
    {
        coinsText.text = GameHelper.player.Coins.ToString();
    }

    private void BonusWordButtonShake()
    {
        var seq = DOTween.Sequence();
        // The button shakes for 0.8 s, then eases back to scale 1 over 1 s.
        seq.Append(bonusWordButton.GetComponent<RectTransform>().DOShakeScale(0.8f, Vector3.one * 0.2f, 10, 90f));
        seq.AppendCallback(
            () =>
            {
                bonusWordButton.GetComponent<RectTransform>().DOScale(Vector3.one,1f);
            }
            );
    }
    public void OnBonusWordButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);
        // The click sound always plays, but the panel opens only while map clicks are unlocked;
        // TransShow locks them during its animation.
        if (!GameHelper.IsLockMapClick)
        {
            bonusWordParentTransform.gameObject.SetActive(true);
            AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.BonusWord);

            Sequence seq = DOTween.Sequence();
            // Pop-in runs 1.05x over 0.2 s, 0.9x over 0.1 s, 1x over 0.05 s, then a small shake.
            seq.Append(bonusWordPanelTransform.GetComponent<RectTransform>().DOScale(Vector3.one * 1.05f, 0.2f));
            seq.Append(bonusWordPanelTransform.GetComponent<RectTransform>().DOScale(Vector3.one * 0.9f, 0.1f));
            seq.Append( bonusWordPanelTransform.GetComponent<RectTransform>().DOScale(Vector3.one, 0.05f));
            seq.AppendCallback(
                () => {
            bonusWordPanelTransform.GetComponent<RectTransform>().DOShakeScale(0.5f, Vector3.one * 0.02f, 10, 90f);
                }
                );
        }



    }

    public void OnCloseButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

        Sequence seq = DOTween.Sequence();
        seq.Append(bonusWordPanelTransform.GetComponent<RectTransform>().DOShakeScale(0.1f,Vector3.one*0.03f,10,90f,true));
        // The panel shrinks to zero, then the parent is deactivated and the scale set to 0.8, the
        // size the next open animates from.
        seq.Append(bonusWordPanelTransform.GetComponent<RectTransform>().DOScale(Vector3.one * 0f, 0.2f));

        seq.AppendCallback(
            () =>
            {
                bonusWordParentTransform.gameObject.SetActive(false);
                bonusWordPanelTransform.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;
            });

        // The panel state returns to the map right away, before the close animation ends.
        AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GameMap);
    }

    private void NavigateToCurrentLevel()
    {
        // Centers on the icon of the player's highest level (child MaxLevel - 1) only when that
        // child exists.
        if (GameHelper.player.MaxLevel - 1 < levelsPanel.childCount)
            CenterOnItem(levelsPanel.GetChild(GameHelper.player.MaxLevel - 1).GetComponent<RectTransform>());
    }

    public void OnScrollViewValueChanged(Vector2 v2)
    {
        Slider = v2.y;
    }
    public void OnSliderValueChanged(float value)
    {
        Slider = value;
    }
    
    /// <summary>
    /// Maps the target's center and the viewport's center into scroll-rect space, then divides
    /// their difference by the scrollable range (content size minus viewport size). Example:
    /// content height 3000, viewport 1000, item 500 units below center: 500 / 2000 = 0.25, so y
    /// moves from 0.8 to 0.55, clamped to 0..1 and tweened over 0.8 s.
    /// </summary>
    private void CenterOnItem(RectTransform target)
    {
        Vector3 itemCachePosition = GetWorldPointInWidget(scrollRect.GetComponent<RectTransform>(), GetWidgetWorldPoint(target));
        Vector3 viewportCenterPosition = GetWorldPointInWidget(scrollRect.GetComponent<RectTransform>(), GetWidgetWorldPoint(viewPort.GetComponent<RectTransform>()));
        Vector3 diff = viewportCenterPosition - itemCachePosition;
        diff.z = 0;
        Vector2 newNormalizedPosition = new Vector2(diff.x / (content.GetComponent<RectTransform>().rect.width - viewPort.GetComponent<RectTransform>().rect.width), diff.y / (content.GetComponent<RectTransform>().rect.height - viewPort.GetComponent<RectTransform>().rect.height));
        newNormalizedPosition = scrollRect.normalizedPosition - newNormalizedPosition;
        newNormalizedPosition.x = Mathf.Clamp01(newNormalizedPosition.x);
        newNormalizedPosition.y = Mathf.Clamp01(newNormalizedPosition.y);
        DOTween.To(() => scrollRect.normalizedPosition, x => scrollRect.normalizedPosition = x, newNormalizedPosition, 0.8f);
    }

    private Vector3 GetWidgetWorldPoint(RectTransform target)
    {
        // Shifts from the pivot to the rect's center; for example, pivot (0, 0) on a 100x40 rect
        // gives an offset of (50, 20).
        Vector3 pivotOffset = new Vector3((0.5f - target.pivot.x) * target.rect.size.x, (0.5f - target.pivot.y) * target.rect.size.y, 0.0f);
        Vector3 localPosition = target.localPosition + pivotOffset;
        // localPosition is in the parent's space, so the parent converts it to world space.
        return target.parent.TransformPoint(localPosition);
    }

    private Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint)
    {
        // Brings a world point into the scroll rect's local space, where the two centers can be
        // compared.
        return target.InverseTransformPoint(worldPoint);
    }
}
