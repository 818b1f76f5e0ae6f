/*
 * Pause view with resume, restart, level select, shop and rate buttons. Resume and restart report
 * to the callback and destroy the view. Level select changes scene with no callback and, unlike
 * the game-over and level-complete views, with no interstitial.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[Prefab("Prefabs/DialogGamePause", 100)]
public class DialogGamePausePrefab : BaseDialog<DialogGamePause, DialogGamePausePrefab>
{
    public Button btnRate;
    public Button btnLeaderboard;
    public Button btnShop;
    public Button btnResume;
    public Button btnRestart;
    public Button btnSelectLevel;

    protected override void Prepare()
    {
        
    }

    protected override void Init()
    {
        btnRate.onClick.AddListener(OnRateClick);
        btnLeaderboard.onClick.AddListener(OnLeaderboardClick);
        btnShop.onClick.AddListener(OnShopClick);
        btnResume.onClick.AddListener(OnResumeClick);
        btnRestart.onClick.AddListener(OnRestartClick);
        btnSelectLevel.onClick.AddListener(OnSelectLevelClick);
    }

    private void OnRateClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=free.os.jump.superbros.adventure.world");
    }

    private void OnLeaderboardClick()
    {
        
    }

    /// <summary>
    /// The shop opens as a separate dialog; this view stays underneath and keeps its own state.
    /// </summary>
    private void OnShopClick()
    {
        new DialogShop().Show();
    }

    /// <summary>
    /// Resume requests no interstitial, unlike restart.
    /// </summary>
    private void OnResumeClick()
    {
        if(data.callbackAction != null)
        {
            data.callbackAction(DialogGamePause.ACTION_RESUME);
        }
        Close();
    }

    private void OnRestartClick()
    {
        AdsManager.ShowInterstitial();
        if(data.callbackAction != null)
        {
            data.callbackAction(DialogGamePause.ACTION_RESTART);
        }
        Close();
    }

    private void OnSelectLevelClick()
    {
        // Neither calls back nor closes; only the scene changes.
        MySceneManager.Instance.ChangeScene(EScene.SELECT_LEVEL);
    }

    void Update()
    {
        // The back key resumes and reports ACTION_RESUME.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnResumeClick();
        }
    }
}
