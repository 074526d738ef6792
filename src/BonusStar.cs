using UnityEngine;

/// <summary>
/// A level-up star for a bonus word, lit when the word was found.
/// </summary>
public class BonusStar : MonoBehaviour
{
    [SerializeField]
    private GameObject onGameObject;

    public bool IsOn
    {
        set { onGameObject.SetActive(value); }
    }
}
