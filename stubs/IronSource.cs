// Stand-in for the ironSource ad SDK, an ad service that is not rebuilt: it prints each call, and
// an interstitial is ready once loaded and used up when shown.
using System;

public class IronSource
{
    private bool isInterstitialLoaded;

    public static IronSource Agent { get; } = new IronSource();

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        Console.WriteLine("IronSource: banner " + size + " shown at " + position);
    }

    public void destroyBanner()
    {
        Console.WriteLine("IronSource: banner destroyed");
    }

    public void loadInterstitial()
    {
        isInterstitialLoaded = true;
        Console.WriteLine("IronSource: interstitial loaded");
    }

    public bool isInterstitialReady()
    {
        return isInterstitialLoaded;
    }

    public void showInterstitial()
    {
        Console.WriteLine(isInterstitialLoaded ? "IronSource: interstitial shown" : "IronSource: no interstitial ready");
        isInterstitialLoaded = false;
    }
}
