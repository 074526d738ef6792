using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level's icon on the map or in the bonus-word list; a click starts its level.
/// </summary>
public class LevelIcon : MonoBehaviour
{
    public Image iconImage;
    public GameObject wavaEffectGo;
    public GameObject particleEffectGo;

    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text bonusText;
    [SerializeField]
    private Button button;
    /// <summary>
    /// One icon sprite for each ELevelIconState, in its order.
    /// </summary>
    [SerializeField]
    private List<Sprite> stateSpriteList;

    private int level;
    private GameHelper.EGameMode gameMode;
    private ELevelIconState levelIconState;

    private void Start()
    {
        button.onClick.AddListener(OnLevelIconButtonClicked);
    }

    /// <summary>
    /// Levels below the player's MaxLevel are finished, MaxLevel is the current one and those
    /// above are locked.
    /// </summary>
    public void Init(int level, int foundNumber, int allNumber, GameHelper.EGameMode gameMode)
    {
        this.level = level;
        this.gameMode = gameMode;
        levelText.text = level.ToString();
        bonusText.text = foundNumber + "/" + allNumber;

        if (level < GameHelper.player.MaxLevel)
        {
            SetELevelIcon(ELevelIconState.Finish_Green);
        }
        else if (level == GameHelper.player.MaxLevel)
        {
            SetELevelIcon(ELevelIconState.Current_Yellow);
        }
        else
        {
            SetELevelIcon(ELevelIconState.UnLock_Grey);
        }
    }

    public void SetELevelIcon(ELevelIconState state)
    {
        levelIconState = state;
        iconImage.sprite = stateSpriteList[(int)state];
        wavaEffectGo.SetActive(state == ELevelIconState.Current_Yellow);
    }

    public void PlayParticleEffect()
    {
        particleEffectGo.SetActive(true);
    }

    private void OnLevelIconButtonClicked()
    {
        if (GameHelper.IsLockMapClick || levelIconState == ELevelIconState.UnLock_Grey)
        {
            return;
        }
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);
        CanvasControl.Instance.InitGame(level, gameMode);
    }

    public enum ELevelIconState
    {
        Finish_Green,
        Current_Yellow,
        UnLock_Grey,
    }
}
