/*
 * Runs the level-complete screen. Show resets the buttons and panel, plays the level_up animation,
 * lights one bonus star per word found, picks the action button's sprite and handler, then starts
 * DelayShowPanel. After 0.4 s the panel scales in; in normal mode, on the newest level, the coins
 * count up, are credited and the max level is raised, then DelayShowButtonPanel pops the buttons
 * in. Each button handler shrinks parentGameObject away, then calls ResetAllGo to hide this object
 * and restore the starting scales before handing control to the map or a new game.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameLevelUp : MonoBehaviour
{
    [SerializeField] private Image flash;

    [SerializeField] private GameObject parentGameObject;
    [SerializeField] private GameObject levelUpGameObject;
    [SerializeField] private GameObject panel;
    [SerializeField] private Sprite homeSprite;
    [SerializeField] private Sprite restartSprite;
    [SerializeField] private Button actionButton;
    [SerializeField] private Image actionIconImage;
    [SerializeField] private Button continueButton;
    [SerializeField] private Button closeButton;

    [Header("Panel")] [SerializeField] private GameObject coins;
    [SerializeField] private Text coinText;
    [SerializeField] private Image bonusWordImage;
    [SerializeField] private Transform starPanelTransform;

    /// <summary>
    /// Degrees per second that Update turns the flash image, so at 40 one full turn takes 9
    /// seconds.
    /// </summary>
    private float rotateSpeed = 40f;

    // Variables
    private BonusStar[] bonusStarsArray;
    /// <summary>
    /// Written by Show and read later by DelayShowButtonPanel, which uses it to decide whether the
    /// close button appears and animates.
    /// </summary>
    private bool isShowCloseButton;

    // Layouts
    private Vector2 coinsPosWithBonus = new Vector2(0, 6.5f);
    private Vector2 coinsPosWithoutBonus = new Vector2(0, -35f);

    /// <summary>
    /// Kept in a field so a repeated Show can kill the previous panel intro before building a new
    /// one.
    /// </summary>
    private Sequence sequence;
    /// <summary>
    /// Accumulated rotation of the flash image in degrees.
    /// </summary>
    private float z;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // The angle only ever decreases, by rotateSpeed degrees per second of frame time.
        z -= Time.deltaTime * rotateSpeed;
        if (z > 360) z -= 360f;
        flash.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, z);
    }

    /// <summary>
    /// bonusNumber must not exceed the number of BonusStar children under starPanelTransform. For
    /// example, with found 1 and bonus 3, three stars show, the first is lit, the action button
    /// restarts the level and the close button will appear.
    /// </summary>
    public void Show(int foundNumber, int bonusNumber)
    {
        gameObject.SetActive(true);
        levelUpGameObject.SetActive(true);
        panel.gameObject.SetActive(false);
        actionButton.gameObject.SetActive(false);
        continueButton.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(false);

        // Only the action button's listeners are cleared here, so the handler added below replaces
        // the previous Show's handler instead of stacking on it.
        actionButton.onClick.RemoveAllListeners();
        // Starts layer 0 of the animation at normalized time 0.1.
        levelUpGameObject.GetComponent<Animator>().Play("level_up", 0, 0.1f);

        // Inactive children are included because ResetAllGo deactivates every star after each use.
        bonusStarsArray = starPanelTransform.GetComponentsInChildren<BonusStar>(true);
        //panel with bonus
        if (bonusNumber > 0)
        {
            for (var index = 0; index < bonusNumber; index++)
                bonusStarsArray[index].gameObject.SetActive(true);
            // Fewer words found than required: the stars found are lit and the button offers a
            // restart.
            if (foundNumber < bonusNumber)
            {
                for (var index = 0; index < foundNumber; index++) bonusStarsArray[index].IsOn = true;
                actionIconImage.sprite = restartSprite;
                actionButton.onClick.AddListener(OnRestartButtonClicked);
                isShowCloseButton = true;
            }
            else if (foundNumber == bonusNumber)
            {
                for (var index = 0; index < foundNumber; index++) bonusStarsArray[index].IsOn = true;
                actionIconImage.sprite = homeSprite;
                actionButton.onClick.AddListener(OnHomeButtonClicked);
                isShowCloseButton = false;
            }

            // Both bonus outcomes show the bonus word image and move the coins up to make room.
            bonusWordImage.gameObject.SetActive(true);
            coins.GetComponent<RectTransform>().anchoredPosition = coinsPosWithBonus;
        }
        //panel no bonus
        else
        {
            bonusWordImage.gameObject.SetActive(false);
            coins.GetComponent<RectTransform>().anchoredPosition = coinsPosWithoutBonus;
            actionIconImage.sprite = homeSprite;
            actionButton.onClick.AddListener(OnHomeButtonClicked);
            isShowCloseButton = false;
        }

        // Tells AndroidControl which panel is now open.
        AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GameLevelUp);


        StartCoroutine(DelayShowPanel());
    }


    IEnumerator DelayShowPanel()
    {
        yield return new WaitForSeconds(.4f);
        // Cleared so no earlier coin value shows while the panel grows.
        coinText.text = string.Empty;
        panel.gameObject.SetActive(true);
        sequence.Kill();
        sequence = DOTween.Sequence();
        // Grows the panel from the 0.8 scale that ResetAllGo leaves it at to full size in 0.18 s,
        // then shakes it.
        sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one, .18f));
        sequence.AppendCallback(() =>
        {
            panel.GetComponent<RectTransform>()
                .DOShakeScale(.5f, Vector3.one * .02f, 10, 90, true);

            if (GameHelper.Instance.GameMode == GameHelper.EGameMode.NormalMode)
            {
                // Replaying a level already below the player's max level awards nothing, so the
                // buttons follow after the default 0.2 s.
                if (CanvasControl.Instance.CurrentLevel < GameHelper.player.MaxLevel)
                {
                    //不是最高关,不显示金币,不计算金币
                    coinText.text = "+0";
                    StartCoroutine(DelayShowButtonPanel(0));
                }
                else
                {
                    // Starts the count-up display and the delayed buttons, then credits the coins
                    // at once.
                    UpdateShowCoinText(GameHelper.LevelUpCoin);
                    GameHelper.player.ChangeCoins(GameHelper.LevelUpCoin);
                    // Raises the max level to the next level when that level is not below it.
                    if (CanvasControl.Instance.CurrentLevel + 1 >= GameHelper.player.MaxLevel)
                        GameHelper.player.SetMaxLevel(CanvasControl.Instance.CurrentLevel + 1);
                }
            }
        });
    }

    void UpdateShowCoinText(int targetCoins)
    {
        // Local counter read and written by the tween, so each call counts up from 0.
        var currentCoins = 0;

        // The buttons appear after 1.2 s, after the 1 s count-up has ended.
        StartCoroutine(DelayShowButtonPanel(GameHelper.LevelUpCoin, 1.2f));
        var sequence = DOTween.Sequence();
        sequence.Append(
            DOTween.To(() => currentCoins, x =>
                {
                    currentCoins = x;
                    coinText.text = "+" + currentCoins;
                },
                targetCoins, 1f));
        // Sets the exact target once the tween finishes.
        sequence.AppendCallback(() => { coinText.text = "+" + targetCoins; });
    }

    IEnumerator DelayShowButtonPanel(int targetCoins, float dt = .2f)
    {
        yield return new WaitForSeconds(dt);
        // Sets the text again with the value passed in, matching what the count-up ends on.
        coinText.text = "+" + targetCoins;
        actionButton.gameObject.SetActive(true);
        continueButton.gameObject.SetActive(true);
        closeButton.gameObject.SetActive(isShowCloseButton);

        var sequence = DOTween.Sequence();
        sequence.Append(actionButton.GetComponent<RectTransform>().DOScale(Vector3.one, .18f));
        // The continue and close scale tweens run on their own, alongside the action button's
        // tween, while only the action button's tween sets when the shake callback fires.
        continueButton.GetComponent<RectTransform>().DOScale(Vector3.one, .18f);
        if (isShowCloseButton)
            closeButton.GetComponent<RectTransform>().DOScale(Vector3.one, .18f);
        sequence.AppendCallback(() =>
        {
            actionButton.GetComponent<RectTransform>()
                .DOShakeScale(.5f, Vector3.one * .02f, 10, 90, true);
            continueButton.GetComponent<RectTransform>()
                .DOShakeScale(.5f, Vector3.one * .02f, 10, 90, true);
            if (isShowCloseButton)
                closeButton.GetComponent<RectTransform>()
                    .DOShakeScale(.5f, Vector3.one * .02f, 10, 90, true);
        });
    }


    /// <summary>
    /// Shrinks the whole screen away, then chooses what follows: the all-levels-complete screen on
    /// the last level, a transition when the next level is the player's max level, otherwise the
    /// plain map.
    /// </summary>
    public void OnContinueButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.NextRound_SFX);

        var killSeq = DOTween.Sequence();
        killSeq.Append(
            parentGameObject.GetComponent<RectTransform>().DOShakeScale(.1f, Vector3.one * .03f, 10, 90, true));
        killSeq.Append(parentGameObject.GetComponent<RectTransform>().DOScale(Vector3.one * 0, .2f));
        killSeq.AppendCallback(() =>
        {
            ResetAllGo();
            if (CanvasControl.Instance.CurrentLevel == GameHelper.GameMaxLevel)
                CanvasControl.Instance.gameMap.CompleteAllLevelShow();
            else if (CanvasControl.Instance.CurrentLevel + 1 == GameHelper.player.MaxLevel)
                CanvasControl.Instance.gameMap.TransShow();
            else
                CanvasControl.Instance.gameMap.Show(false);
        });
    }

    public void OnRestartButtonClicked()
    {
        // Same shrink-then-reset steps as the continue button, followed by restarting the current
        // level.
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);
        var killSeq = DOTween.Sequence();
        killSeq.Append(
            parentGameObject.GetComponent<RectTransform>().DOShakeScale(.1f, Vector3.one * .03f, 10, 90, true));
        killSeq.Append(parentGameObject.GetComponent<RectTransform>().DOScale(Vector3.one * 0, .2f));
        killSeq.AppendCallback(() =>
        {
            ResetAllGo();
            // Reloads the same level in the same game mode.
            CanvasControl.Instance.InitGame(CanvasControl.Instance.CurrentLevel, GameHelper.Instance.GameMode);
        });
    }

    public void OnHomeButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);
        var killSeq = DOTween.Sequence();
        killSeq.Append(
            parentGameObject.GetComponent<RectTransform>().DOShakeScale(.1f, Vector3.one * .03f, 10, 90, true));
        killSeq.Append(parentGameObject.GetComponent<RectTransform>().DOScale(Vector3.one * 0, .2f));
        killSeq.AppendCallback(() =>
        {
            ResetAllGo();
            // Returns to the map without a transition.
            CanvasControl.Instance.gameMap.Show(false);
        });
    }

    /// <summary>
    /// Hides this screen and puts every scale back where the next Show's intro tweens start, with
    /// the panel and buttons at 0.8. Every star is switched off and hidden so the next Show lights
    /// only the ones it needs.
    /// </summary>
    private void ResetAllGo()
    {
        gameObject.SetActive(false);
        parentGameObject.GetComponent<RectTransform>().localScale = Vector3.one;
        panel.GetComponent<RectTransform>().localScale = Vector3.one * .8f;
        levelUpGameObject.GetComponent<RectTransform>().localScale = Vector3.one;
        actionButton.GetComponent<RectTransform>().localScale = Vector3.one * .8f;
        continueButton.GetComponent<RectTransform>().localScale = Vector3.one * .8f;
        closeButton.GetComponent<RectTransform>().localScale = Vector3.one * .8f;
        bonusStarsArray.ToList().ForEach(bonusStar =>
        {
            bonusStar.IsOn = false;
            bonusStar.gameObject.SetActive(false);
        });
    }
}
