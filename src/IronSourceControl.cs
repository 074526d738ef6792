using System.Collections;
using UnityEngine;

/// <summary>
/// The banner and interstitial ads through IronSource.Agent, switched by GameHelper's ad switches.
/// </summary>
public class IronSourceControl : MonoBehaviour
{
    public static IronSourceControl Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowBanner()
    {
        if (GameHelper.Instance.IsBannerSwitchOn)
        {
            IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
        }
    }

    public void DestroyBanner()
    {
        IronSource.Agent.destroyBanner();
    }

    public void LoadInterstitial()
    {
        if (GameHelper.Instance.IsInterstitialSwitchOn)
        {
            IronSource.Agent.loadInterstitial();
        }
    }

    public void ShowInterstitial(float delay)
    {
        StartCoroutine(DelayShowInterstitial(delay));
    }

    /// <summary>
    /// A paid player is shown none; once one is shown the next is loaded.
    /// </summary>
    private IEnumerator DelayShowInterstitial(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (GameHelper.Instance.IsInterstitialSwitchOn && !GameHelper.player.IsPaid && IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.showInterstitial();
            LoadInterstitial();
        }
    }
}
