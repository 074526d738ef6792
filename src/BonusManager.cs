/*
 * Shows and opens the game screen's top bonus button. CanvasControl.InitGame calls UpdateTopButton
 * to show the button with the collected or uncollected sprite. A click plays the button sound and
 * opens the prize box for CanvasControl's current level.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game screen's top bonus button, which opens the prize box of the current level.
/// </summary>
public class BonusManager : MonoBehaviour
{
    [SerializeField]
    private Button topBonusButton;
    [SerializeField]
    private Sprite collectedSprite;
    [SerializeField]
    private Sprite uncollectedSprite;

    public void HideTopBonus()
    {
        topBonusButton.gameObject.SetActive(false);
    }

    public void UpdateTopButton(bool isCollected)
    {
        // The sprite goes on the Image on the button's own object.
        topBonusButton.GetComponent<Image>().sprite = isCollected ? collectedSprite : uncollectedSprite;
        topBonusButton.gameObject.SetActive(true);
    }

    public void OnTopBonusButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

        int level = CanvasControl.Instance.CurrentLevel;
        int foundNumber = 0;
        bool isCollected = false;
        // With no saved chapter for the level, the box opens with zero found and not collected.
        if (GameHelper.player.playerChapterInfoDictionary.ContainsKey(level))
        {
            foundNumber = GameHelper.player.playerChapterInfoDictionary[level].GetBonusNumber;
            isCollected = GameHelper.player.playerChapterInfoDictionary[level].IsCollected;
        }
        CanvasControl.Instance.gamePrizeBox.Show(foundNumber, GameHelper.Instance.MissionInfoDictionary[level].GetBonusNumber, isCollected);
    }
}
