/*
 * Drives IronSource ads: initialization, a bottom banner, interstitials shown by chance, and
 * rewarded videos whose outcome is reported back to the caller. ShowVideoAds stores success and
 * failure callbacks. ShowRewardedAds then either fails at once when no video is available, or
 * resets two flags and shows the video. SDK callbacks set isRewardVideo when the reward is
 * granted; on close, they fire the completed and closed UnityEvents and then choose success or
 * failure from the flags. InitIronSource must run before anything is shown or any listener is
 * added, because it creates the UnityEvents and subscribes the handlers.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class IronSourceManager : Singleton<IronSourceManager>
{
    [SerializeField]
    private const string ironsource_key_android = "YOUR_IRONSOURCE_ANDROID_APP_KEY";
    [SerializeField]
    private const string ironsource_key_ios = "";
    /// <summary>
    /// Both flags are cleared just before each rewarded video is shown; isCloseVideo is set on
    /// close, and isRewardVideo is set when the SDK grants the reward.
    /// </summary>
    private bool isCloseVideo;
    private bool isRewardVideo;
    private UnityEvent VideoCompletedEvent;
    private UnityEvent VideoClosedEvent;
    /// <summary>
    /// These hold the callbacks from the latest ShowVideoAds call; they are kept after use and
    /// replaced only by the next call.
    /// </summary>
    private Action videoSuccess;
    private Action videoFail;

    public void InitIronSource()
    {
        AppUtils.Log("IronSourceManager: StartInit");
        // The Android app key is passed on every platform, and the three listed ad units are
        // initialized together.
        IronSource.Agent.init(ironsource_key_android, new string[]
        {
            IronSourceAdUnits.REWARDED_VIDEO,
            IronSourceAdUnits.INTERSTITIAL,
            IronSourceAdUnits.BANNER
        });
        IronSource.Agent.validateIntegration();
        IronSource.Agent.setAdaptersDebug(true);
        // When ads have been removed, no interstitial is loaded and its handlers are not
        // subscribed; the rewarded-video handlers below are subscribed either way.
        if (!AppUtils.GetRemoveAds())
        {
            IronSource.Agent.loadInterstitial();
            IronSourceEvents.onInterstitialAdClosedEvent += new Action(this.OnInterstitialAdsClosed);
            IronSourceEvents.onInterstitialAdOpenedEvent += new Action(this.OnInterstitialAdsOpend);
        }
        // The events are created here, so the listener methods and OnRewardedClosed need
        // InitIronSource to have run first.
        this.VideoClosedEvent = new UnityEvent();
        this.VideoCompletedEvent = new UnityEvent();
        IronSourceEvents.onRewardedVideoAdOpenedEvent += new Action(IronSourceManager.OnRewardedOpenEvent);
        IronSourceEvents.onRewardedVideoAdEndedEvent += new Action(IronSourceManager.OnRewardedEndEvent);
        IronSourceEvents.onRewardedVideoAdClosedEvent += new Action(this.OnRewardedClosed);
        IronSourceEvents.onRewardedVideoAdRewardedEvent += new Action<IronSourcePlacement>(this.OnRewardVideoReward);
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += new Action<bool>(this.OnRewardedVideoAvailabilityChanged);
        AppUtils.Log("IronSourceManager: InitComplete");
    }

    public void ShowBanner()
    {
        AppUtils.Log("ShowBanner");
        // Each call loads a new smart-size banner at the bottom and then displays it.
        IronSource.Agent.loadBanner(IronSourceBannerSize.SMART, IronSourceBannerPosition.BOTTOM);
        IronSource.Agent.displayBanner();
    }

    public void HideBanner()
    {
        IronSource.Agent.hideBanner();
    }

    private static void OnRewardedOpenEvent()
    {
        AppUtils.Log("OnRewardedOpenEvent");
    }

    private static void OnRewardedEndEvent()
    {
        AppUtils.Log("OnRewardedEndEvent");
    }

    private void OnRewardedClosed()
    {
        AppUtils.Log("OnRewardedClosed");
        // The completed and closed events fire on every close, rewarded or not; only
        // InvokeRewardedEvent tells the two outcomes apart.
        this.isCloseVideo = true;
        this.VideoCompletedEvent.Invoke();
        this.VideoClosedEvent.Invoke();
        this.InvokeRewardedEvent();
    }

    private void OnRewardVideoReward(IronSourcePlacement obj)
    {
        // Only this SDK reward callback decides success: if it has not arrived by the time the
        // video closes, the caller gets the failure callback.
        this.isRewardVideo = true;
        AppUtils.Log("OnRewardVideoReward");
    }

    private void OnRewardedVideoAvailabilityChanged(bool available)
    {
        AppUtils.Log("OnRewardedVideoAvailabilityChanged: " + available);
    }

    private void InvokeRewardedEvent()
    {
        AppUtils.Log("InvokeRewardedEvent");
        // Example: if the reward is granted and the video is then closed, isRewardVideo is true
        // and videoSuccess runs; if the video is closed early without a reward, videoFail runs.
        // Null callbacks are skipped.
        if (this.isCloseVideo)
        {
            if (this.isRewardVideo)
            {
                if (this.videoSuccess != null)
                {
                    this.videoSuccess();
                }
            }
            else
            {
                if (this.videoFail != null)
                {
                    this.videoFail();
                }
            }
        }
    }

    private void OnInterstitialAdsClosed()
    {
        AppUtils.Log("OnInterstitialAdsClosed");
        // Reloading on close keeps the next interstitial ready for ShowInterstitialAd.
        IronSource.Agent.loadInterstitial();
    }

    private void OnInterstitialAdsOpend()
    {
        AppUtils.Log("OnInterstitialAdsOpend");
    }

    public void ShowInterstitialAd(float percentShow = 100f)
    {
        if (AppUtils.GetRemoveAds())
        {
            return;
        }
        if (IronSource.Agent.isInterstitialReady())
        {
            // Range(0, 100) returns 0 to 99, so a percentShow of 30 shows the ad on 30 of 100
            // rolls, and 100 shows it every time one is ready; a failed roll shows and loads
            // nothing.
            if (UnityEngine.Random.Range(0, 100) < percentShow)
            {
                IronSource.Agent.showInterstitial();
                return;
            }
        }
        else
        {
            // When no interstitial is ready, this call only starts loading one and shows nothing.
            IronSource.Agent.loadInterstitial();
        }
    }

    public void AddRewardedCompleteListenner(UnityAction callback)
    {
        // Clearing first keeps exactly one listener, so each registration replaces the previous
        // callback.
        this.VideoCompletedEvent.RemoveAllListeners();
        this.VideoCompletedEvent.AddListener(callback);
    }

    public void AddRewardedClosedListenner(UnityAction callback)
    {
        this.VideoClosedEvent.RemoveAllListeners();
        this.VideoClosedEvent.AddListener(callback);
    }

    public void ShowVideoAds(Action success, Action fail)
    {
        this.videoSuccess = success;
        this.videoFail = fail;
        // The complete listener only logs; the caller's own callbacks run through
        // InvokeRewardedEvent.
        this.ShowRewardedAds(new UnityAction(this.ShowVideoAdsComplete));
    }

    private void ShowVideoAdsComplete()
    {
        AppUtils.Log("IronsourceManager: ShowVideoAdsComplete");
    }

    private void ShowRewardedAds(UnityAction callback)
    {
        AppUtils.Log("IronsourceManager: ShowRewardedAds");
        // When no video is available, the failure callback runs at once, before any ad is shown,
        // and the flags and listeners are left as they were.
        if (!this.CheckCanShowVideoReward())
        {
            AppUtils.Log("chua load dc video");
            if (this.videoFail != null)
            {
                this.videoFail();
            }
            return;
        }
        this.AddRewardedCompleteListenner(callback);
        // The flags are reset before showing, so flags left by an earlier video cannot decide this
        // one's outcome.
        this.isRewardVideo = false;
        this.isCloseVideo = false;
        AppUtils.Log("IronsourceManager: Start ShowRewardedAds");
        IronSource.Agent.showRewardedVideo();
    }

    public bool CheckCanShowVideoReward()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    private bool CheckCanShowInterstitialAds()
    {
        return !AppUtils.GetRemoveAds();
    }

    public override void OnDestroy()
    {
        AppUtils.Log("IronsourceManager: OnDestroy");
        base.OnDestroy();
        // The interstitial handlers are removed only while ads are not removed at the time of
        // destruction.
        if (this.CheckCanShowInterstitialAds())
        {
            IronSourceEvents.onInterstitialAdClosedEvent -= new Action(this.OnInterstitialAdsClosed);
            IronSourceEvents.onInterstitialAdOpenedEvent -= new Action(this.OnInterstitialAdsOpend);
        }
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= new Action<IronSourcePlacement>(this.OnRewardVideoReward);
        IronSourceEvents.onRewardedVideoAdClosedEvent -= new Action(this.OnRewardedClosed);
    }

    public void AdmobCloseVideoAds()
    {
    }

    public override void Init()
    {
    }
}
