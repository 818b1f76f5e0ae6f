/*
 * Level-complete view. Prepare sets the starting texts and the video reward amount, then Init
 * starts two coroutines: one counts the score up, and one reveals stars once per second with scale
 * pulses and sounds. Restart and next level request an interstitial, report their codes and close.
 * The rewarded video adds rewardCoin and disables its button.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using I2.Loc;

[Prefab("Prefabs/DialogLevelComplete", 100)]
public partial class DialogLevelCompletePrefab : BaseDialog<DialogLevelComplete, DialogLevelCompletePrefab>
{
    public Button btnRate;
    public Button btnLeaderboard;
    public Button btnShop;
    public Button btnRestart;
    public Button btnSelectLevel;
    public Button btnNextLevel;
    public Button btnWatchVideo;
    public Text textScore;
    public Text textHighScore;
    public Image imgStar;
    public Sprite[] spriteStars;
    public Text textVideoRewardCoin;
    /// <summary>
    /// Coins offered for the rewarded video: the level's collected coins, but at least 60. For
    /// example, 45 collected offers 60 and 120 collected offers 120.
    /// </summary>
    private int rewardCoin;

    private int runScore;
    private Vector3 starNormalScale;
    private int runStar;

    protected override void Prepare()
    {
        rewardCoin = data.collectedCoin;
        if(rewardCoin < 60)
        {
            rewardCoin = 60;
        }
        // Stops the count-up and star coroutines from an earlier showing before the texts are
        // reset.
        StopAllCoroutines();
        textScore.text = AppUtils.FormatNumber(0);
        textHighScore.text = AppUtils.FormatNumber(data.oldHighScore);
        textVideoRewardCoin.text = AppUtils.FormatNumber(rewardCoin);
        ShowCollectedCoin();
        // The star image starts at the first sprite; EffectStar advances it.
        imgStar.sprite = spriteStars[0];
    }

    IEnumerator EffectTextScore()
    {
        // Adds 59 per step and clamps the last step to the score, so a score of 130 shows 59, then
        // 118, then 130. Each WaitForSeconds lasts at least one frame, so the real pace depends on
        // frame rate.
        while(runScore < data.score)
        {
            runScore = runScore + 59;
            if(runScore > data.score)
            {
                runScore = data.score;
            }
            textScore.text = AppUtils.FormatNumber(runScore);
            yield return new WaitForSeconds(0.01f);
        }
        // The pulse scales the high-score text to 1.1 over 0.3 s and back to 1 over 0.1 s. The new
        // value is written only when the shrink finishes.
        if(data.oldHighScore < data.highScore)
        {
            textHighScore.transform.DOScale(1.1f, 0.3f).OnComplete(() =>
            {
                textHighScore.transform.DOScale(1, 0.1f).OnComplete(() =>
                {
                    textHighScore.text = AppUtils.FormatNumber(data.highScore);
                });
            });
        }
    }

    /// <summary>
    /// After 0.5 s, each one-second step shows spriteStars[runStar], increments runStar, and pulses
    /// the image to 1.1 times its base scale over 0.75 s and back over 0.2 s. The shrink callback
    /// shows the sprite at the new runStar and plays the sound for star 1, 2 or 3. spriteStars
    /// therefore needs numStar + 1 entries.
    /// </summary>
    IEnumerator EffectStar()
    {
        yield return new WaitForSeconds(0.5f);
        // The base scale is read once, after the delay, and every pulse uses it, so the pulses do
        // not compound.
        starNormalScale = imgStar.transform.localScale;
        Tween tween = null;
        while(runStar < data.numStar)
        {
            tween.Kill();
            imgStar.sprite = spriteStars[runStar];
            runStar ++;
            tween = imgStar.transform.DOScale(starNormalScale * 1.1f, 0.75f).OnComplete(() =>
            {
                tween = imgStar.transform.DOScale(starNormalScale, 0.2f).OnComplete(() =>
                {
                    imgStar.sprite = spriteStars[runStar];
                    if(runStar == 1)
                    {
                        SoundManager.PlaySound(ESound.STAR_1);
                    }
                    else if(runStar == 2)
                    {
                        SoundManager.PlaySound(ESound.STAR_2);
                    }
                    else if(runStar == 3)
                    {
                        SoundManager.PlaySound(ESound.STAR_3);
                    }
                });
            });
            yield return new WaitForSeconds(1);
        }
    }

    protected override void Init()
    {
        btnRate.onClick.AddListener(OnRateClick);
        btnLeaderboard.onClick.AddListener(OnLeaderboardClick);
        btnShop.onClick.AddListener(OnShopClick);
        btnRestart.onClick.AddListener(OnRestartClick);
        btnSelectLevel.onClick.AddListener(OnSelectLevelClick);
        btnNextLevel.onClick.AddListener(OnNextLevelClick);
        btnWatchVideo.onClick.AddListener(OnWatchVideoClick);
        // runScore and runStar are reset before their coroutines start, so a repeat showing counts
        // up from zero.
        runScore = 0;
        StartCoroutine(EffectTextScore());
        runStar = 0;
        StartCoroutine(EffectStar());
    }

    private void OnWatchVideoClick()
    {
        // rewardCoin is read at success time, and the event is logged with false where the
        // game-over view passes true.
        AdsManager.ShowVideoReward(() =>
		{
            btnWatchVideo.GetComponent<BaseButton>().SetEnable(false);
			GameManager.me.UpdateCoin(rewardCoin);
			new Toast(AppUtils.I2Format(ScriptLocalization.get_coin_from_video_reward, rewardCoin), 2).Show();
            FirebaseManager.WatchVideoRewardEndGame(1, false);
		}, 
		() =>
		{
			new Toast(ScriptLocalization.get_reward_fail, 2).Show();
		});
    }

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

    private void OnRestartClick()
    {
        AdsManager.ShowInterstitial();
        if(data.callbackAction != null)
        {
            data.callbackAction(DialogLevelComplete.ACTION_RESTART);
        }
        Close();
    }

    private void OnSelectLevelClick()
    {
        // Changes scene without a callback or Close; the back key takes this path too.
        AdsManager.ShowInterstitial();
        MySceneManager.Instance.ChangeScene(EScene.SELECT_LEVEL);
    }

    private void OnNextLevelClick()
    {
        AdsManager.ShowInterstitial();
        if(data.callbackAction != null)
        {
            data.callbackAction(DialogLevelComplete.ACTION_NEXT_LEVEL);
        }
        Close();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnSelectLevelClick();
        }
    }
}
