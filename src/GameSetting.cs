/*
 * Runs a settings popup that opens and closes by tweening an Image's fill amount. It flips the
 * music and sound flags on AudioControl and gives both toggle buttons the matching on or off
 * sprite. It can also close itself and hand off to a how-to-play panel or a confirm panel. Each
 * panel change reports the visible panel to AndroidControl through SetGameEPanelState. Hides
 * restore LastEPanelState, while closing the confirm panel sets GamePlay. Hide tags its close
 * sequence "settingHideTween" so that Show can kill it before reopening.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using DG.Tweening.Core;

public class GameSetting : MonoBehaviour
{
    [SerializeField]
    private Image panelImage;
    [SerializeField]
    private Sprite offSprite;
    [SerializeField]
    private Sprite onSprite;
    [SerializeField]
    private Text musicText;
    [SerializeField]
    private Button musicButton;
    [SerializeField]
    private Text soundText;
    [SerializeField]
    private Button soundButton;
    [SerializeField]
    private Button howToPlayButton;
    [SerializeField]
    private Button homeButton;
    [SerializeField]
    private Button rateButton;

    [Space(10)]
    [SerializeField]
    private Transform gameHowToPlay;
    [SerializeField]
    private Transform howToPlayPanel;

    [SerializeField]
    private Transform gameSure;
    [SerializeField]
    private Transform surePanel;

    private float panelImageFillAmount;
    /// <summary>
    /// The backing field changes only through this setter. The DOFillAmount tweens in Show and Hide
    /// write the Image directly, so after they run the field still holds the start value set just
    /// before them.
    /// </summary>
    public float PanelImageFillAmount
    {
        get { return panelImageFillAmount; }
        set
        {
            panelImageFillAmount = value;
            panelImage.fillAmount = panelImageFillAmount;
        }
    }

    /// <summary>
    /// Fill change per coroutine step. Going from 0 to 1 takes about ten steps.
    /// </summary>
    private float showSpeed = 0.1f;

    private void Start()
    {
        // Syncs both toggle sprites with the stored audio flags as soon as the popup first runs.
        UpdateButton();
    }

    private void Update()
    {
    }

    public void Show()
    {
        // A hide still playing is killed, so its callback cannot deactivate the reopened panel.
        DOTween.Kill("settingHideTween");
        // The fill starts at 0, so every open grows from empty to full over 0.3 s, whatever the
        // fill was before.
        PanelImageFillAmount = 0;
        gameObject.SetActive(true);

        panelImage.GetComponent<Image>().DOFillAmount(1, 0.3f);
        AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GameSetting);
    }

    public void Hide()
    {
        // Forcing the fill to 1 makes the close always run the full 1 to 0 over 0.3 s. The object
        // is deactivated only in the sequence callback, after the fill reaches 0.
        PanelImageFillAmount = 1;

        DG.Tweening.Sequence sequence = DOTween.Sequence().SetId("settingHideTween");
        sequence.Append(panelImage.GetComponent<Image>().DOFillAmount(0, 0.3f));
        sequence.AppendCallback(() =>
        {
            gameObject.SetActive(false);
        });
        // The panel state is restored at once, not when the close tween finishes.
        AndroidControl.Instance.SetGameEPanelState(AndroidControl.Instance.LastEPanelState);
    }

    /// <summary>
    /// Each call waits deltaTime, lowers the fill by showSpeed, then starts a fresh coroutine
    /// instead of looping. From 1 with deltaTime 0.02, that is about ten steps and 0.2 s before the
    /// fill is at or below 0 and the object is deactivated.
    /// </summary>
    private IEnumerator DelayHidePanel(float deltaTime)
    {
        if (PanelImageFillAmount > 0)
        {
            yield return new WaitForSeconds(deltaTime);
            PanelImageFillAmount -= showSpeed;
            StartCoroutine(DelayHidePanel(deltaTime));
        }
        else
        {
            gameObject.SetActive(false);
            yield return null;
        }
    }

    /// <summary>
    /// Mirrors DelayHidePanel, raising the fill by showSpeed per step. Once the fill reaches 1 it
    /// stops without changing activation.
    /// </summary>
    private IEnumerator DelayShowPanel(float deltaTime)
    {
        if (PanelImageFillAmount < 1)
        {
            yield return new WaitForSeconds(deltaTime);
            PanelImageFillAmount += showSpeed;
            StartCoroutine(DelayShowPanel(deltaTime));
        }
        else
        {            
            yield return null;
        }
    }

    public void OnCloseButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);        
        Hide();
    }

    public void OnSoundButtonClicked()
    {
        AudioControl.Instance.IsSoundOn = !AudioControl.Instance.IsSoundOn;
        UpdateButton();

        // The flag is flipped first and the click plays only when sound is now on, so switching
        // sound off is silent.
        if (AudioControl.Instance.IsSoundOn)
        {
            AudioControl.Instance.PlaySoundOnSetting(AudioControl.EAudioClip.ButtonClick_SFX);
        }
    }

    public void OnMusicButtonClicked()
    {
        // Here the click plays before the toggle, because only the music flag changes and sound
        // effects are unaffected.
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);
        AudioControl.Instance.IsMusicOn = !AudioControl.Instance.IsMusicOn;         

        UpdateButton();
    }

    public void OnHowToPlayButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

        // Order matters: Hide restores the previous panel state, then ShowHowToPlayPanel
        // overwrites it with GameHowToPlay.
        Hide();
        ShowHowToPlayPanel();        
    }

    private void ShowHowToPlayPanel()
    {
        gameHowToPlay.gameObject.SetActive(true);

        // Pop-in: scale to 1.05 over 0.2 s, to 0.9 over 0.1 s, then to 1 over 0.05 s, which is
        // 0.35 s in all. Then a 0.5 s shake of strength 0.02 with vibrato 10, randomness 90 and
        // fade-out.
        DG.Tweening.Sequence sequence = DOTween.Sequence();
        sequence.Append(howToPlayPanel.GetComponent<RectTransform>().DOScale(Vector3.one * 1.05f, 0.2f));
        sequence.Append(howToPlayPanel.GetComponent<RectTransform>().DOScale(Vector3.one * 0.9f, 0.1f));
        sequence.Append(howToPlayPanel.GetComponent<RectTransform>().DOScale(Vector3.one, 0.05f));
        sequence.AppendCallback(() =>
        {
            howToPlayPanel.GetComponent<RectTransform>().DOShakeScale(0.5f, Vector3.one * 0.02f, 10, 90, true);
        });

        AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GameHowToPlay);
    }

    public void OnHowToPlayPanelCloseButtonClicked()
    {        
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

        // A 0.1 s shake, then a 0.2 s shrink to 0. The callback deactivates the panel and resets
        // its scale to 0.8, so the next pop-in starts from 0.8 rather than 0.
        DG.Tweening.Sequence sequence = DOTween.Sequence();
        sequence.Append(howToPlayPanel.GetComponent<RectTransform>().DOShakeScale(0.1f, Vector3.one * 0.03f, 10, 90, true));
        sequence.Append(howToPlayPanel.GetComponent<RectTransform>().DOScale(Vector3.one * 0, 0.2f));
        sequence.AppendCallback(() =>
        {
            gameHowToPlay.gameObject.SetActive(false);
            howToPlayPanel.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;
        });

        AndroidControl.Instance.SetGameEPanelState(AndroidControl.Instance.LastEPanelState);
    }

    public void OnHomeButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

        // Same order as the how-to-play path: the GameSure state set afterwards replaces the one
        // Hide restored.
        Hide();
        ShowGameSurePanel();
    }

    private void ShowGameSurePanel()
    {
        gameSure.gameObject.SetActive(true);

        DG.Tweening.Sequence sequence = DOTween.Sequence();
        sequence.Append(surePanel.GetComponent<RectTransform>().DOScale(Vector3.one * 1.05f, 0.2f));
        sequence.Append(surePanel.GetComponent<RectTransform>().DOScale(Vector3.one * 0.9f, 0.1f));
        sequence.Append(surePanel.GetComponent<RectTransform>().DOScale(Vector3.one, 0.05f));
        sequence.AppendCallback(() =>
        {
            surePanel.GetComponent<RectTransform>().DOShakeScale(0.5f, Vector3.one * 0.02f, 10, 90, true);
        });

        AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GameSure);
    }

    /// <summary>
    /// Unlike the other closes, this sets GamePlay instead of restoring LastEPanelState.
    /// </summary>
    private void HideGameSurePanel()
    {
        DG.Tweening.Sequence sequence = DOTween.Sequence();
        sequence.Append(surePanel.GetComponent<RectTransform>().DOShakeScale(0.1f, Vector3.one * 0.03f, 10, 90, true));
        sequence.Append(surePanel.GetComponent<RectTransform>().DOScale(Vector3.one * 0, 0.2f));
        sequence.AppendCallback(() =>
        {
            gameSure.gameObject.SetActive(false);
            surePanel.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;
        });

        AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GamePlay);
    }

    public void OnYesButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

        HideGameSurePanel();

        // Yes closes the confirm panel and shows the game map with false. No only closes it.
        CanvasControl.Instance.gameMap.Show(false);
    }

    public void OnNoButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

        HideGameSurePanel();
    }

    public void OnRestoreButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

        // The popup starts closing before the restore request is made.
        Hide();

        IAPManager.Instance.RestorePurchases();
    }

    public void OnRateButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

        // Opens the store page whose URL is held by GameHelper.
        Application.OpenURL(GameHelper.Android_Market_URL);
    }

    /// <summary>
    /// Both buttons share the same on and off sprites. When AudioControl.Instance is null, the
    /// sprites are left unchanged.
    /// </summary>
    private void UpdateButton()
    {        
        if (AudioControl.Instance != null)
        {
            musicButton.GetComponent<Image>().sprite = AudioControl.Instance.IsMusicOn ? onSprite : offSprite;
            soundButton.GetComponent<Image>().sprite = AudioControl.Instance.IsSoundOn ? onSprite : offSprite;
        }                
    }
}
