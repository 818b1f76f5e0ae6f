// Stand-in for the IronSource ads SDK: test ads; the rewarded video becomes available and interstitials load on the next frame unless IronSource.NoFill.
using System;
using UnityEngine;

public class IronSource
{
    // Host switch: while true, loads fail and no rewarded video is available.
    public static bool NoFill;

    public static IronSource Agent { get; } = new IronSource();

    bool rewardedAvailable, interstitialReady;

    // The rewarded video loads by itself after init, as in the SDK.
    public void init(string appKey, params string[] adUnits)
    {
        Debug.Log("IronSource: init " + appKey);
        LoadRewarded();
    }

    public void validateIntegration() { }
    public void setAdaptersDebug(bool enabled) { }

    /// <summary>
    /// Banner calls only log or do nothing in this stub; the SDK loads and shows a real banner view
    /// and raises banner load events.
    /// </summary>
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position) { }
    public void displayBanner() => Debug.Log("IronSource: banner" + (NoFill ? " no fill" : " shown"));
    public void hideBanner() { }

    public void loadInterstitial() => Loop.Post(() => interstitialReady = !NoFill);
    public bool isInterstitialReady() => interstitialReady;

    public void showInterstitial()
    {
        if (!interstitialReady) return;
        interstitialReady = false;
        Debug.Log("IronSource: show interstitial");
        // The ad opens and closes in one posted callback a frame later; with the SDK, the close
        // comes only when the user dismisses the ad.
        Loop.Post(() =>
        {
            IronSourceEvents.onInterstitialAdOpenedEvent?.Invoke();
            IronSourceEvents.onInterstitialAdClosedEvent?.Invoke();
        });
    }

    public bool isRewardedVideoAvailable() => rewardedAvailable;

    public void showRewardedVideo()
    {
        if (!rewardedAvailable) return;
        rewardedAvailable = false;
        Debug.Log("IronSource: show rewarded video");
        Loop.Post(() =>
        {
            IronSourceEvents.onRewardedVideoAdOpenedEvent?.Invoke();
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(false);
            IronSourceEvents.onRewardedVideoAdEndedEvent?.Invoke();
            IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement("DefaultRewardedVideo", "Virtual Item", 1));
            IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke();
            LoadRewarded();
        });
    }

    void LoadRewarded()
    {
        Loop.Post(() =>
        {
            rewardedAvailable = !NoFill;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(rewardedAvailable);
        });
    }
}

public static class IronSourceEvents
{
    public static Action onInterstitialAdOpenedEvent;
    public static Action onInterstitialAdClosedEvent;
    public static Action onRewardedVideoAdOpenedEvent;
    public static Action onRewardedVideoAdEndedEvent;
    public static Action onRewardedVideoAdClosedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
    public const string BANNER = "banner";
}

public class IronSourcePlacement
{
    public readonly string placementName, rewardName;
    public readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize SMART = new IronSourceBannerSize();
}

public enum IronSourceBannerPosition { TOP = 1, BOTTOM = 2 }
