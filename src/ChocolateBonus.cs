using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A prize box slot for one bonus word, filled once the word is found.
/// </summary>
public class ChocolateBonus : MonoBehaviour
{
    [SerializeField]
    private Text wordText;
    [SerializeField]
    private GameObject fillGameObject;

    public bool IsFill
    {
        set { fillGameObject.SetActive(value); }
    }

    public void Init(string word)
    {
        wordText.text = word;
        IsFill = false;
    }
}
