using UnityEngine;
using GameAnalyticsSDK;

public class BaseScene : BaseBehaviour {
	public void Awake () {
		// The static flag makes this block run once per process, so every scene deriving from this
		// class can share one Awake without re-initialising services.
		if (!initAll) {
			initAll = true;
			if (Debug.isDebugBuild) {
				SRDebug.Init ();
			}

			AppConfig.InitAppConfig ();	

			//sound manager
			SoundManager.InitSound ();

			// game manager
			GameManager.Init ();



			// GameAnalytics 
			GameAnalytics.Initialize ();

			//Init Firebase
			FirebaseManager.InitFirebase ();

			//Init Appsflyer
			AppsFlyerManager.InitAppsFlyer();

			//in app manager
			InAppManager.Instance.InitInApp ();

			//Ads manager
			AdsManager.InitAds ();

			//Social manager
			SocialManager.Instance.InitSocial ();

			//connection manager
			ConnectionManager.InitConnection ();

			// time install
			if (AntiCheatPref.GetInt ("pref_time_install", 0) == 0) {
				AntiCheatPref.SetInt ("pref_time_install", (int)(AppUtils.CurrentTimeMiliseconds () / 1000));
			}
		}
	}

	void OnApplicationPause (bool isPaused) {
		AdsManager.ApplicationPause(isPaused);
	}

	private static bool initAll = false;
}
