/*
 * Wraps Google Mobile Ads for a banner, an interstitial and a rewarded video, each behind the
 * server-wide disable flag. InitIS starts the SDK and preloads the interstitial and the video; the
 * show methods then play whatever is loaded and request the next one. Ad unit ids come from
 * AppConfig external data slots 0, 1 and 2, falling back to the constants when a slot is null or
 * empty. Callbacks passed to ShowInterstitial and ShowVideoReward are stored in fields and fired
 * later from the SDK close events, so only the most recent caller's callbacks run.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class ISManager : Singleton<ISManager>
{
	static string TAG = typeof(ISManager).Name;
	private BannerView bannerView;
	private InterstitialAd interstitial;
	private RewardBasedVideoAd rewardBasedVideo;

	/// <summary>
	/// Fallback ids used when the matching external data slot is empty.
	/// </summary>
	public const string APP_ID = "YOUR_ADMOB_APP_ID";
	public const string BANNER = "YOUR_ADMOB_BANNER_UNIT_ID";
	public const string INTERSTITIAL = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
	public const string VIDEO_REWARD = "YOUR_ADMOB_VIDEO_REWARD_UNIT_ID";

	/// <summary>
	/// Registered on every ad request built here.
	/// </summary>
	private const string TEST_DEVICE = "YOUR_TEST_DEVICE_ID";

	public int videoRewardTmpId = 0;
	public bool watchVideoRewardComplete = false;
	/// <summary>
	/// Set on each ShowInterstitial call and invoked when the interstitial closes, or at once if
	/// none was loaded.
	/// </summary>
	private Action finishInterstitialCalback;
	/// <summary>
	/// Stored by ShowVideoReward; the close handler picks one of the two based on isGetVideoReward.
	/// </summary>
	private Action videoRewardSuccess;
	private Action videoRewardFail;

	public void InitIS()
	{
		string dataId = AppConfig.GetExtData (0);
		if (dataId == null || dataId.Length == 0) {
			dataId = APP_ID;
		}

		MobileAds.Initialize(dataId);

		// Preloading here means the first show call can find an ad ready.
		Instance.LoadInterstitial ();
		Instance.LoadVideoReward ();
	}

	public void ShowBanner(AdPosition adPos = AdPosition.Bottom)
	{
		if (AdsManager.serverDisableAll) {
			return;
		}

		if (AppUtils.GetRemoveAds ()) {
			return;
		}

		// Any existing banner is destroyed first, so each call replaces the banner rather than
		// reloading it, which is how a new position argument takes effect.
		if (bannerView != null) {
			bannerView.Destroy ();
			bannerView = null;
		}
		if (bannerView == null) {
			bannerView = new BannerView (BANNER, AdSize.SmartBanner, adPos);
		}

		AdRequest request = new AdRequest.Builder()
			.AddTestDevice(TEST_DEVICE)
			.AddExtra("max_ad_content_rating", "G")
			.Build();

		if (bannerView != null) {
			bannerView.LoadAd (request);
		}
	}
		
	public void LoadInterstitial()
	{
		if (AdsManager.serverDisableAll) {
			return;
		}

		if (AppUtils.GetRemoveAds ()) {
			return;
		}

		// Keeps a loaded ad so repeated calls do not throw it away; otherwise an unloaded ad is
		// destroyed and rebuilt with fresh handlers.
		if (interstitial != null && interstitial.IsLoaded()) {
			return;
		}

		if (interstitial != null) {
			interstitial.Destroy ();
			interstitial = null;
		}
		if (interstitial == null) {
			string dataId = AppConfig.GetExtData (1);
			if (dataId == null || dataId.Length == 0) {
				dataId = INTERSTITIAL;
			}

			interstitial = new InterstitialAd (dataId);
			AppUtils.Log ("LoadInterstitial: interstitialId=" + dataId);

			// Called when an ad request has successfully loaded.
			interstitial.OnAdLoaded += HandleOnAdInterstitialLoaded;
			// Called when an ad request failed to load.
			interstitial.OnAdFailedToLoad += HandleOnAdInterstitialFailedToLoad;
			interstitial.OnAdOpening += HandleOnAdInterstitialOpened;
			interstitial.OnAdClosed += HandleOnAdInterstitialClosed;
			// Called when the ad click caused the user to leave the application.
			interstitial.OnAdLeavingApplication += HandleOnAdInterstitialLeavingApplication;
		}
		AdRequest request = new AdRequest.Builder()
			.AddTestDevice(TEST_DEVICE)
			.AddExtra("max_ad_content_rating", "G")
			.Build();
		interstitial.LoadAd (request);
	}

	public void HandleOnAdInterstitialLoaded(object sender, EventArgs args)
	{
		print("HandleAdLoaded event received");
	}

	public void HandleOnAdInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}

	public void HandleOnAdInterstitialOpened(object sender, EventArgs args)
	{
		print("HandleAdOpened event received");
	}

	public void HandleOnAdInterstitialClosed(object sender, EventArgs args)
	{
		print("HandleAdClosed event received");

		// Lets the caller resume after the ad is dismissed.
		if (finishInterstitialCalback != null) {
			finishInterstitialCalback ();
		}
	}

	public void HandleOnAdInterstitialLeavingApplication(object sender, EventArgs args)
	{
		print("HandleAdLeavingApplication event received");
	}

	public void ShowInterstitial(Action finishCalback = null)
	{
		AppUtils.Log ("ShowInterstitial");

		if (AdsManager.serverDisableAll) {
			return;
		}

		if (AppUtils.GetRemoveAds ()) {
			return;
		}

		this.finishInterstitialCalback = finishCalback;

		// Either branch requests a new ad; when none was ready the callback fires immediately, so
		// the caller's flow does not wait on an ad that will not appear.
		if (this.interstitial != null && this.interstitial.IsLoaded ()) {
			this.interstitial.Show ();
			this.LoadInterstitial ();
		} else {
			AppUtils.Log ("Cannot load interstitial");
			this.LoadInterstitial ();
			if (finishInterstitialCalback != null) {
				finishInterstitialCalback ();
			}
		}
	}


	public void LoadVideoReward ()
	{
		// Only the server switch gates this; unlike the interstitial, the removed-ads setting is
		// not checked here.
		if (AdsManager.serverDisableAll) {
			return;
		}

		if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded()) {
			return;
		}

		// The SDK returns a shared instance, so handlers are attached only when the field is first
		// filled, avoiding duplicate callbacks on later loads.
		if(rewardBasedVideo == null) {
			// Get singleton reward based video ad reference.
			this.rewardBasedVideo = RewardBasedVideoAd.Instance;
			this.rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
			this.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			this.rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
			this.rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
			this.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			this.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
			this.rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
		}

		AdRequest request = new AdRequest.Builder()
			.AddTestDevice(TEST_DEVICE)
			.AddExtra("max_ad_content_rating", "G")
			.Build();

		string dataId = AppConfig.GetExtData (2);
		if (dataId == null || dataId.Length == 0) {
			dataId = VIDEO_REWARD;
		}
		rewardBasedVideo.LoadAd (request, dataId);

		AppUtils.Log ("LoadVideoReward: videoRewardId=" + dataId);
	}

	public override void Init ()
	{
	}

	public void HideBanner ()
	{
		if (bannerView != null) {
			bannerView.Hide ();
			bannerView.Destroy ();
			bannerView = null;
		}
	}

	public void HideAllAds ()
	{
		HideBanner ();
	}

	/// <summary>
	/// True only when a video is loaded and ready to show.
	/// </summary>
	public bool CheckCanShowVideoReward()
	{
		return (rewardBasedVideo != null && rewardBasedVideo.IsLoaded());
	}

	public void ShowVideoReward(Action videoRewardSuccess = null, Action videoRewardFail = null)
	{
		// With ads disabled the fail callback runs directly and the stored callbacks are left
		// unchanged.
		if (AdsManager.serverDisableAll) {
			if (videoRewardFail != null) {
				videoRewardFail ();
			}
			return;
		}

		this.videoRewardSuccess = videoRewardSuccess;
		this.videoRewardFail = videoRewardFail;

		if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded()) {
			// The banner is torn down before the video plays and is not restored here.
			if (bannerView != null) {
				bannerView.Hide ();
				bannerView.Destroy ();
				bannerView = null;
			}
			// Cleared before showing so that closing without the reward event routes to the fail
			// callback.
			isGetVideoReward = false;
			rewardBasedVideo.Show();
			this.LoadVideoReward ();
		} else {
			this.LoadVideoReward ();
			if (videoRewardFail != null) {
				videoRewardFail ();
			}
		}
	}

	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		print("HandleRewardBasedVideoLoaded event received");
	}

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
	}

	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
		print("HandleRewardBasedVideoOpened event received");
	}

	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
		print("HandleRewardBasedVideoStarted event received");
	}

	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		print("HandleRewardBasedVideoClosed event received");

		// Example: rewarded then closed runs success; closed with no reward event since Show runs
		// fail.
		if (isGetVideoReward) {
			if (videoRewardSuccess != null) {
				videoRewardSuccess ();
			}
		} else {
			if (videoRewardFail != null) {
				videoRewardFail ();
			}
		}
	}

	/// <summary>
	/// Starts true and is only reset by ShowVideoReward, then set again by the rewarded event.
	/// </summary>
	private bool isGetVideoReward = true;
	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
		isGetVideoReward = true;
	}

	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
		print("HandleRewardBasedVideoLeftApplication event received");
	}
}
