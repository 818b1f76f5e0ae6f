/*
 * Game-over view with restart, level select, shop, rating and a rewarded video worth 60 coins.
 * Only restart reports to the callback and closes the view. Level select and the back key request
 * an interstitial and switch scenes, and the shop opens another dialog over this one.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using I2.Loc;

[Prefab("Prefabs/DialogGameOver", 100)]
public class DialogGameOverPrefab : BaseDialog<DialogGameOver, DialogGameOverPrefab>
{
    public Button btnRate;
    public Button btnLeaderboard;
    public Button btnShop;
    public Button btnRestart;
    public Button btnSelectLevel;
    public Button btnWatchVideo;
    public Text text;

    protected override void Prepare()
    {
        
    }

    protected override void Init()
    {
        btnRate.onClick.AddListener(OnRateClick);
        btnLeaderboard.onClick.AddListener(OnLeaderboardClick);
        btnShop.onClick.AddListener(OnShopClick);
        btnRestart.onClick.AddListener(OnRestartClick);
        btnSelectLevel.onClick.AddListener(OnSelectLevelClick);
        btnWatchVideo.onClick.AddListener(OnWatchVideoClick);
        if(data.isTimeout)
        {
            text.text = ScriptLocalization.timeout;
        }
        else
        {
            text.text = ScriptLocalization.you_died;
        }
    }

    private void OnWatchVideoClick()
    {
		// The success callback disables the video button, so the reward can be granted only once
		// for this view. It then adds 60 coins, shows a 2 s toast, and logs the event with 1 and
		// true. The failure callback only shows a toast, so the button stays usable.
		AdsManager.ShowVideoReward(() =>
		{
            btnWatchVideo.GetComponent<BaseButton>().SetEnable(false);
			GameManager.me.UpdateCoin(60);
			new Toast(AppUtils.I2Format(ScriptLocalization.get_coin_from_video_reward, 60), 2).Show();
            FirebaseManager.WatchVideoRewardEndGame(1, true);
		}, 
		() =>
		{
			new Toast(ScriptLocalization.get_reward_fail, 2).Show();
		});
    }
    /// <summary>
    /// Opens a fixed store page URL while the dialog stays open.
    /// </summary>
    private void OnRateClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=free.os.jump.superbros.adventure.world");
    }

    private void OnLeaderboardClick()
    {
        
    }

    private void OnShopClick()
    {
        new DialogShop().Show();
    }

    /// <summary>
    /// Requests an interstitial, reports ACTION_RESTART, and then destroys the view.
    /// </summary>
    private void OnRestartClick()
    {
        AdsManager.ShowInterstitial();
        if(data.callbackAction != null)
        {
            data.callbackAction(DialogGameOver.ACTION_RESTART);
        }
        Close();
    }

    private void OnSelectLevelClick()
    {
        // The interstitial is requested before the scene change, and the view neither closes nor
        // calls back.
        AdsManager.ShowInterstitial();
        MySceneManager.Instance.ChangeScene(EScene.SELECT_LEVEL);
    }

    void Update()
    {
        // GetKeyDown on both keys: the handler does not close the dialog, so a held key would repeat
        // it every frame.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
        {
            OnSelectLevelClick();
        }
    }
}
