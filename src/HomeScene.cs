/*
 * Sets up the home screen. Start wires each button to one of these: a scene change, a dialog, a
 * sound or music toggle, a rewarded video or opening the store page. It also fills the coin label
 * and may queue a one-time reward dialog. The isShowDialog flag is set whenever a dialog opens and
 * cleared by that dialog's close callback. Update reads the flag, so the Escape or Home key opens
 * the quit confirmation only when no dialog from this scene is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;

public class HomeScene : BaseScene
{
    public Button btnPlay;
    public Button btnLeaderboard;
    public Button btnAddCoin;
    public Button btnSound;
    public Button btnMusic;
    public Button btnVideoReward;
    public Button btnRate;
    public Button btnAchievement;
    public Button btnSetting;
    public Text textCoin;

    /// <summary>
    /// Static, so once set it stays true for later instances of this scene, and the home reward
    /// dialog is queued at most once while the class stays loaded.
    /// </summary>
    private static bool isShowHomeReward;
    /// <summary>
    /// True while a dialog opened from this scene is on screen; every close callback here sets it
    /// back to false whatever action closed the dialog.
    /// </summary>
    private bool isShowDialog;

    public override void Start()
    {
        base.Start();

        btnPlay.onClick.AddListener(delegate
        {
            MySceneManager.Instance.ChangeScene(EScene.SELECT_LEVEL);
        });

        btnAddCoin.onClick.AddListener(() =>
        {
            isShowDialog = true;
            new DialogShop((action) => { isShowDialog = false; }).Show();
        });

        btnAchievement.onClick.AddListener(() =>
        {
            isShowDialog = true;
            new DialogAchievement((action) => { isShowDialog = false; }).Show();
        });

        btnSound.onClick.AddListener(() =>
        {
            SoundManager.SetOnSound(!SoundManager.IsOnSound());
            // The icon is chosen by re-reading the stored setting after the toggle, so it shows
            // the state actually saved.
            btnSound.GetComponent<Image>().sprite = SoundManager.IsOnSound() ? Resources.Load<Sprite>("Images/bt-sound-on") : Resources.Load<Sprite>("Images/bt-sound-off");
        });
        // Sets the starting icon to match the stored setting before any click.
        btnSound.GetComponent<Image>().sprite = SoundManager.IsOnSound() ? Resources.Load<Sprite>("Images/bt-sound-on") : Resources.Load<Sprite>("Images/bt-sound-off");

        btnMusic.onClick.AddListener(() =>
        {
            SoundManager.SetOnMusic(!SoundManager.IsOnMusic());
            btnMusic.GetComponent<Image>().sprite = SoundManager.IsOnMusic() ? Resources.Load<Sprite>("Images/bt-music-on") : Resources.Load<Sprite>("Images/bt-music-off");
        });
        btnMusic.GetComponent<Image>().sprite = SoundManager.IsOnMusic() ? Resources.Load<Sprite>("Images/bt-music-on") : Resources.Load<Sprite>("Images/bt-music-off");

        btnVideoReward.onClick.AddListener(() =>
        {
            // The first callback runs when the video completes and grants 50 coins with a toast;
            // the second only shows a failure toast.
            AdsManager.ShowVideoReward(() =>
            {
                GameManager.me.UpdateCoin(50);
                new Toast(AppUtils.I2Format(ScriptLocalization.get_coin_from_video_reward, 50), 0f).Show();
                FirebaseManager.WatchVideoRewardHome(1);
            }, () =>
            {
                new Toast(ScriptLocalization.get_reward_fail, 0f).Show();
            });
        });

        btnRate.onClick.AddListener(() =>
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID");
        });

        btnLeaderboard.onClick.AddListener(() =>
        {
            isShowDialog = true;
            // Checked before opening, so the leaderboard dialog is never created offline; the flag
            // is cleared again because no dialog will call back.
            if (!AppUtils.InternetAvaiable())
            {
                isShowDialog = false;
                new Toast("No Internet Connected!", 0f).Show();
                return;
            }
            new DialogLeaderBoard((action) => { isShowDialog = false; }).IgnoreEffectOpen().Show();
        });
        btnSetting.onClick.AddListener(() =>
        {
            isShowDialog = true;
            new DialogSetting((action) => { isShowDialog = false; }).Show();
        });
        textCoin.text = AppUtils.FormatNumber(GameManager.me.coin);

        // Needs last unlocked level 3 or more, no earlier showing, and a connection. The static
        // flag is set before the coroutine starts, so a quick reload cannot queue it twice.
        if (GameManager.GetLastLevelUnlock() >= 3 && !isShowHomeReward && AppUtils.InternetAvaiable())
        {
            isShowHomeReward = true;
            StartCoroutine(DelayToShowHomeReward());
        }

        SoundManager.PlayMusic(ESound.MUSIC_GAME);
        AdsManager.ShowBanner();
    }

    IEnumerator DelayToShowHomeReward()
    {
        // Opens the dialog half a second of scaled time after Start.
        yield return new WaitForSeconds(0.5f);
        isShowDialog = true;
        new DialogHomeReward((action) => { isShowDialog = false; }).Show();
    }

    /// <summary>
    /// Bound to UPDATE_COIN; the payload is ignored and the total is read again from
    /// GameManager.me.coin.
    /// </summary>
    [Event("UPDATE_COIN", true)]
    public void EventUpdateCoin(UpdateCoinEvent evt)
    {
        textCoin.text = AppUtils.FormatNumber(GameManager.me.coin);
    }

    void Update()
    {
        // The key is ignored while a dialog is up; otherwise a quit confirmation opens, only its
        // OK action quits, and any other action just clears the flag.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Home))
        {
            if (isShowDialog) return;
            isShowDialog = true;
            new DialogConfirm(ScriptLocalization.quit_game_confirm, (action) =>
            {
                isShowDialog = false;
                switch (action)
                {
                    case DialogConfirm.ACTION_OK:
                        Application.Quit();
                        break;
                    default:
                        break;
                }

            }).IgnoreEffectClose().Show();
        }
    }
}
