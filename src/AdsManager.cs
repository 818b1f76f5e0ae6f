using System;

/// <summary>
/// The game's entry to ads, over ISManager. serverDisableAll (Constant.USE_ADS 0, from the stored
/// or the server's app config) stops banner, interstitial and reward video; the remove-ads purchase
/// stops the banner and the interstitial (ISManager checks both).
/// </summary>
public static class AdsManager
{
    public static bool serverDisableAll
    {
        get { return Constant.USE_ADS == 0; }
        set { Constant.USE_ADS = value ? 0 : 1; }
    }

    public static void InitAds()
    {
        AppUtils.Log("AdsManager: InitAds");
        ISManager.Instance.InitIS();
    }

    public static void ShowBanner()
    {
        ISManager.Instance.ShowBanner();
    }

    public static void HideBanner()
    {
        ISManager.Instance.HideBanner();
    }

    public static void ShowInterstitial()
    {
        ISManager.Instance.ShowInterstitial();
    }

    public static void ShowVideoReward(Action success, Action fail)
    {
        ISManager.Instance.ShowVideoReward(success, fail);
    }

    public static bool CheckCanShowVideoReward()
    {
        return ISManager.Instance.CheckCanShowVideoReward();
    }

    public static void ApplicationPause(bool isPaused)
    {
        AppUtils.Log("AdsManager: ApplicationPause " + isPaused);
    }
}
