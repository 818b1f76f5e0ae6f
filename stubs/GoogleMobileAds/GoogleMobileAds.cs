// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): test ads; loads succeed on the next frame unless MobileAds.NoFill, Show plays the events in order.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // Host switch: while true, every load fails with "No fill".
        public static bool NoFill;

        public static void Initialize(string appId) => Debug.Log("MobileAds: Initialize " + appId);
    }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// Both builder calls ignore their arguments, so the built request carries no test
            /// device or extra. The plugin's builder adds them to the request.
            /// </summary>
            public Builder AddTestDevice(string deviceId) => this;
            public Builder AddExtra(string key, string value) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class BannerView
    {
        readonly string adUnitId;
        bool destroyed;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }
        // A destroyed banner view is released: it shows nothing again.
        public void LoadAd(AdRequest request) { if (!destroyed) Debug.Log("MobileAds: banner " + adUnitId + (MobileAds.NoFill ? " no fill" : " shown")); }
        /// <summary>
        /// Hide does nothing in this stub. In the Google Mobile Ads plugin it hides the banner from
        /// the screen.
        /// </summary>
        public void Hide() { }
        public void Destroy() => destroyed = true;
    }

    // The load/show cycle shared by the interstitial and the reward video.
    public abstract class FullScreenAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } }   // test ads never leave the app

        bool loaded, destroyed;

        public bool IsLoaded() => loaded;

        protected void Load()
        {
            Loop.Post(() =>
            {
                if (destroyed) return;
                if (MobileAds.NoFill)
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                    return;
                }
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("MobileAds: show " + GetType().Name);
            Loop.Post(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                Played();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        protected virtual void Played() { }

        // The ad object is released: it loads and shows nothing again.
        public void Destroy() { loaded = false; destroyed = true; }
    }

    public class InterstitialAd : FullScreenAd
    {
        /// <summary>
        /// The ad unit id is ignored here and in RewardBasedVideoAd.LoadAd. The plugin loads its ad
        /// from that unit.
        /// </summary>
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => Load();
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => Load();

        protected override void Played()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 10 });
        }
    }
}
