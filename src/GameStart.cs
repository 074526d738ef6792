/*
 * Drives the loading screen. After one frame it refreshes the banner for players not marked paid,
 * preloads an interstitial and starts cycling a "loading" label with dots. It waits until
 * GameHelper's gameStart reports Progress of at least 0.75, pauses 1.2 s, then adds random
 * increments until Progress reaches 1. At that point it stops the label, hides itself, reapplies
 * the audio flags and shows the game map.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameStart : MonoBehaviour
{
    [SerializeField]
    private ProgressBar progressBar;
    [SerializeField]
    private Text LoadingText;    

    private float progress;
    public float Progress
    {
        get { return progress; }
        set
        {
            progress = value;
            progressBar.ProgressValue = progress;
        }
    }

    List<string> loadingTextList = new List<string>();
    int index;

    /// <summary>
    /// Fills the four label frames that UpdateLoadingText cycles through.
    /// </summary>
    public GameStart()
    {
        loadingTextList.Add("loading");
        loadingTextList.Add("loading.");
        loadingTextList.Add("loading..");
        loadingTextList.Add("loading...");
    }

    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        if (!GameHelper.player.IsPaid)
        {            
            if (IronSourceControl.Instance != null)
            {
                IronSourceControl.Instance.DestroyBanner();
            }            
            IronSourceControl.Instance.ShowBanner();
        }        
        IronSourceControl.Instance.LoadInterstitial();

        // First change after 1 s, then every 0.5 s. The index wraps 0, 1, 2, 3, 0 through the
        // modulo.
        InvokeRepeating("UpdateLoadingText", 1, 0.5f);

        StartCoroutine(Delay());
    }

    private void UpdateLoadingText()
    {
        LoadingText.text = loadingTextList[index];
        index = (index + 1) % loadingTextList.Count;
    }

    private void Update()
    {
    }

    private IEnumerator Delay()
    {
        yield return new WaitUntil(() =>
        {
            // Polled every frame until GameHelper exists and its gameStart's Progress is at least
            // 0.75.
            return GameHelper.Instance != null && GameHelper.Instance.gameStart.Progress >= 0.75f;
        });

        StartCoroutine(DelayContinue());
    }

    private IEnumerator DelayContinue()
    {
        yield return new WaitForSeconds(1.2f);

        StartCoroutine(DelayLoading(0.5f));
    }

    private IEnumerator DelayLoading(float time)
    {
        if (Progress >= 1)
        {
            // Clamps the overshoot, for example 0.95 + 0.12 = 1.07 becomes 1.
            Progress = 1;
            // Waits one frame so the full bar is drawn before the object is hidden. CancelInvoke
            // then stops the label updates.
            yield return null;
            CancelInvoke();
            gameObject.SetActive(false);
            //load music setting after disable this object
            AudioControl.Instance.IsMusicOn = AudioControl.Instance.IsMusicOn;
            AudioControl.Instance.IsSoundOn = AudioControl.Instance.IsSoundOn;
            CanvasControl.Instance.gameMap.Show(true);            
        }
        else
        {
            yield return new WaitForSeconds(time);            
            // Each step adds 0.05 to 0.2 and schedules the next after 0.1 to 0.4 s. From 0.75 that
            // takes between two and about five steps.
            Progress += Random.Range(0.05f, 0.2f);
            float t = Random.Range(0.1f, 0.4f);
            StartCoroutine(DelayLoading(t));
        }

    }

}
