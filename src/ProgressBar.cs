using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading bar: ProgressValue is drawn as the fill of its fill image.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image fillImage;

    public float ProgressValue
    {
        set
        {
            fillImage.fillAmount = value;
        }
    }
}
