using UnityEngine;

/// <summary>
/// Keeps which panel is in front, and the one before it, for the Android back button.
/// </summary>
public class AndroidControl : MonoBehaviour
{
    public static AndroidControl Instance;

    public EPanel EPanelState;
    public EPanel LastEPanelState;

    private void Awake()
    {
        Instance = this;
    }

    public void SetGameEPanelState(EPanel state)
    {
        LastEPanelState = EPanelState;
        EPanelState = state;
    }

    public enum EPanel
    {
        GamePlay,
        GameMap,
        BonusWord,
        GameSetting,
        GameHowToPlay,
        GameSure,
        GameShopping,
        GameLevelUp,
        GamePrizeBox,
    }
}
