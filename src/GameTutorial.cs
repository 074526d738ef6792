/*
 * Shows one tutorial page at a time from goList. GoToStep accepts only the expected next index, or
 * the Target step at any time. It then activates this object, advances step, hides every page and
 * shows the requested one if it exists. The GetIt button clears CanvasControl's tutorial
 * reference, sets IsShowBonusTutorial and destroys the object 0.4 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameTutorial : MonoBehaviour
{
    int step;
    [SerializeField]
    List<GameObject> goList;    
    [SerializeField]
    Button GetItButton;

    void Start()
    {
        GetItButton.onClick.AddListener(OnGetItButtonClicked);
    }

    public void SetAllGoDisable()
    {
        goList.ForEach((go) =>
        {
            go.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// With step 0, GoToStep(0) shows page 0 and sets step to 1. A repeated GoToStep(0), or
    /// GoToStep(2) before step reaches 2, does nothing. Target skips the check and sets step to
    /// Target + 1. An index past the list hides every page and shows none.
    /// </summary>
    public void GoToStep(int index)
    {
        if (step == index || index == (int)ETutorialStep.Target)
        {
            gameObject.SetActive(true);
            step = index + 1;

            SetAllGoDisable();

            if (index < goList.Count)
            {
                goList[index].gameObject.SetActive(true);
            }
        }
    }

    private void OnGetItButtonClicked()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

        // The reference is cleared at once, though the object lingers 0.4 s before it is
        // destroyed.
        CanvasControl.Instance.gameTutorial = null;
        CanvasControl.Instance.IsShowBonusTutorial = true;
        StartCoroutine(DelayDisappear());
    }

    private IEnumerator DelayDisappear()
    {
        yield return new WaitForSeconds(0.4f);
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
