/*
 * Opens GameHelper's Android market address when the view calls it.
 */
using UnityEngine;

public class PopupView : MonoBehaviour
{
    public void OnOpenAppStore()
    {
        Application.OpenURL(GameHelper.Android_Market_URL);
    }
}
