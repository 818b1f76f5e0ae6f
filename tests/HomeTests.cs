/*
 * Drives the running game through its home, settings, reward, leaderboard and level-select screens
 * with scripted clicks, waits and key presses, then checks the screen dump, saved preferences and
 * GameManager state. The static helpers Key, Sprite, Items and Achievements are also used by
 * RuleTests, which calls Key and Items. Every test that changes unlock level, last level played,
 * language, sound, volume, ad fill or reachability puts it back in a finally block, because later
 * tests share the same game state. J2 and J7 also start a second game process through Game.Play,
 * with its own preference file and server URL, and read what it prints.
 */
using System;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// RuleTests uses the same collection name, so xunit never runs the two classes in parallel against
/// the shared static game state.
/// </summary>
[Collection("Game")]
public class HomeTests
{
    /// <summary>
    /// Presses and releases the key across one step so the game sees a whole key press, then runs
    /// half a second so any dialog the key opened or closed has settled before the caller reads the
    /// screen.
    /// </summary>
    public static void Key(KeyCode key)
    {
        Loop.PressKey(key);
        Loop.Step();
        Loop.ReleaseKey(key);
        Loop.Run(0.5f);
    }

    /// <summary>
    /// Returns the sprite name of the Image found at path; the toggle tests read it to tell which
    /// on or off art a button shows.
    /// </summary>
    public static string Sprite(string path)
    {
        return Host.Find(path).GetComponent<Image>().sprite.name;
    }

    /// <summary>
    /// Keeps only active objects that carry an ItemLevel, in the order SceneObjects yields them;
    /// the grid tests compare this sequence to a run of 16 levels, so they rely on that order
    /// matching the grid.
    /// </summary>
    public static ItemLevel[] Items()
    {
        return Loop.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<ItemLevel>()).Where(i => i != null).ToArray();
    }

    /// <summary>
    /// Builds the line the achievement dialog is expected to print: collected coins, broken bricks,
    /// killed enemies, total score and last unlocked level, each through FormatNumber and joined by
    /// " /  / ".
    /// </summary>
    public static string Achievements()
    {
        return "textContent: " + string.Join(" /  / ", new[] { GameManager.me.numCollectedCoin, GameManager.me.numBreakedBrick,
            GameManager.me.numKilledEnemy, GameManager.GetTotalScore(), GameManager.GetLastLevelUnlock() }.Select(AppUtils.FormatNumber));
    }

    [Fact]
    public void J1_Start_OpensHomeWithTheSavedCoins()
    {
        Game.GoTo(EScene.HOME);
        Assert.Equal("Tester_01", GameManager.me.name);
        // A nonzero install time shows that the first-start code has written its preference.
        Assert.NotEqual(0, AntiCheatPref.GetInt("pref_time_install"));
        // The trailing newline stops a longer coin number that starts with the same digits from
        // matching.
        Assert.Contains("textCoin: " + AppUtils.FormatNumber(User.LoadFromLocal().coin) + "\n", Host.Screen());
    }

    [Fact]
    public void J2_SavedProgress_SecondStartReadsItBack()
    {
        // Saved so finally can restore it, since UnlockNextLevel below raises it.
        int unlock = GameManager.GetLastLevelUnlock();
        // The second process reads this test's progress from a temporary copy, so the shared
        // preference file is not touched by it.
        string copy = Path.GetTempFileName();
        try
        {
            Game.GoTo(EScene.HOME);
            GameManager.me.UpdateCoin(77);
            GameManager.me.BuyPower(2);
            GameManager.me.BuyBullet(3);
            GameManager.me.BuyShowHiddenBlock();
            GameManager.me.UpdateGameParam(4, 5, 6);
            // UnlockNextLevel(n) unlocks n + 1 when n is the current level, so with unlock 3 this
            // gives 7 and with unlock 10 it gives 11.
            GameManager.UnlockNextLevel(Math.Max(unlock, 6));
            GameManager.UpdateScore(2, 4321);
            Game.Do("click btnSetting");
            Game.Do("wait 0.5");
            Game.Do("click DialogSettingPrefab/dialog/btnLanguage");
            // The app config preference is written once the language click has been handled, so
            // the test polls until it is non-empty, giving up after 10.
            Svc.Until(() => AntiCheatPref.GetString("pref_app_config") != "", 10);
            string config = AntiCheatPref.GetString("pref_app_config");
            Assert.Contains("useAds", config);
            // Captured before the copy so the restarted game must show exactly these counters.
            string achievements = Achievements();
            // Copied only after every change above, so the file holds all of them.
            File.Copy(GameFixture.PrefsPath, copy, true);

            // The second game opens achievements, the add-coin button and settings, then prints
            // its screen; each assertion below checks that one saved value survived the restart.
            string output = Game.Play("wait 4\nclick btnAchievement\nclick btnAddCoin\nclick btnSetting\nwait 1\nscreen\n",
                ("PLAYERPREFS_PATH", copy), ("GAME_SERVER_URL", GameFixture.ServerUrl));
            Assert.Contains("configPref=" + config, output);
            Assert.Contains("textCoin: " + AppUtils.FormatNumber(GameManager.me.coin) + "\n", output);
            Assert.Contains(achievements, output);
            Assert.Contains("textBuyPower: " + GameManager.me.buyPower + "x", output);
            Assert.Contains("textBuyBullet: " + GameManager.me.buyBullet + "x", output);
            Assert.Contains("textBuyShowBlock: " + GameManager.me.buyShowHiddenBlock + "x", output);
            // The language was switched to Vietnamese above, so the restarted game must read it
            // back from the copied preferences.
            Assert.Contains("textLanguage: Tiếng Việt", output);
        }
        finally
        {
            LocalizationManager.CurrentLanguage = LanguageCode.EN;
            GameManager.SetLastLevelUnlock(unlock);
            File.Delete(copy);
        }
    }

    [Fact]
    public void J3_HomePlay_OpensSelectLevel()
    {
        Game.GoTo(EScene.HOME);
        Game.Do("click btnPlay");
        Game.Do("wait 1");
        Assert.Equal("SELECTLEVEL", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J4_SoundAndMusicSwitches_FlipStoreSpriteAndMusic()
    {
        try
        {
            Game.GoTo(EScene.HOME);
            // The home music source must be playing on entry and must stop when music is switched
            // off.
            AudioSource music = Host.Find("GameMusic/MUSIC_GAME").GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Game.Do("click btnMusic");
            // The default of 1 means a missing key fails the check instead of passing as 0.
            Assert.Equal(0, AntiCheatPref.GetInt("pref_on_music", 1));
            Assert.Equal("bt-music-off", Sprite("btnMusic"));
            Assert.False(music.isPlaying);
            Game.Do("click btnSound");
            Assert.Equal(0, AntiCheatPref.GetInt("pref_on_sound", 1));
            Assert.Equal("bt-sound-off", Sprite("btnSound"));

            // The settings dialog must show the state set from the home buttons, and its own
            // buttons then turn both switches back on.
            Game.Do("click btnSetting");
            Game.Do("wait 0.5");
            Assert.Equal("bt-music-off", Sprite("DialogSettingPrefab/dialog/btnMusic"));
            Game.Do("click DialogSettingPrefab/dialog/btnMusic");
            Game.Do("click DialogSettingPrefab/dialog/btnSound");
            Assert.Equal("bt-music-on", Sprite("DialogSettingPrefab/dialog/btnMusic"));
            Assert.Equal("bt-sound-on", Sprite("DialogSettingPrefab/dialog/btnSound"));
            // Defaults of 0 here, so a missing key cannot pass as 1.
            Assert.Equal(1, AntiCheatPref.GetInt("pref_on_music", 0));
            Assert.Equal(1, AntiCheatPref.GetInt("pref_on_sound", 0));
            Assert.True(music.isPlaying);
            Assert.True(music.loop);
        }
        finally
        {
            // Restored so later tests start with sound and music on.
            SoundManager.SetOnSound(true);
            SoundManager.SetOnMusic(true);
        }
    }

    [Fact]
    public void J5_HomeVideoReward_GivesFiftyCoinsOrTheFailToast()
    {
        try
        {
            Game.GoTo(EScene.HOME);
            long coin = GameManager.me.coin;
            Game.Do("click btnVideoReward");
            Game.Do("wait 0.2");
            // One click must grant exactly 50 coins within the short wait.
            Assert.Equal(coin + 50, GameManager.me.coin);
            string screen = Host.Screen();
            Assert.Contains("textCoin: " + AppUtils.FormatNumber(coin + 50) + "\n", screen);
            Assert.Contains("textContent: You got 50 coins!", screen);

            // With no fill, coin is read only after this first click, so the measured second click
            // must leave coins unchanged and show the no-video toast.
            GoogleMobileAds.Api.MobileAds.NoFill = true;
            Game.Do("click btnVideoReward");
            coin = GameManager.me.coin;
            Game.Do("click btnVideoReward");
            Game.Do("wait 0.2");
            Assert.Equal(coin, GameManager.me.coin);
            Assert.Contains("textContent: No video available, please try again later!", Host.Screen());
        }
        finally
        {
            GoogleMobileAds.Api.MobileAds.NoFill = false;
            // Fill is restored and a video is requested again, with one step to let the request
            // start, so later tests are not left without a video.
            ISManager.Instance.LoadVideoReward();
            Loop.Step();
        }
    }

    [Fact]
    public void J6_RateButtons_OpenTheStore()
    {
        Game.GoTo(EScene.HOME);
        Game.Do("click btnRate");
        // The home rate button opens the web store address, while the settings dialog button uses
        // the market scheme.
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", Application.lastOpenedURL);
        Game.Do("click btnSetting");
        Game.Do("wait 0.5");
        Game.Do("click DialogSettingPrefab/dialog/btnRateUs");
        Assert.StartsWith("market://details?id=", Application.lastOpenedURL);
    }

    [Fact]
    public void J7_HomeLeaderboard_OfflineGivesToastOnlineOpensDialog()
    {
        try
        {
            Game.GoTo(EScene.HOME);
            // With no reachability the leaderboard button must show the offline toast and open no
            // dialog.
            Application.internetReachability = NetworkReachability.NotReachable;
            Game.Do("click btnLeaderboard");
            string screen = Host.Screen();
            Assert.Contains("textContent: No Internet Connected!", screen);
            Assert.DoesNotContain("DialogLeaderBoardPrefab", screen);

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Game.Do("click btnLeaderboard");
            Game.Do("wait 1");
            Assert.Contains("DialogLeaderBoardPrefab", Host.Screen());

            // Started with no game server to connect to, play is offline.
            string output = Game.Play("wait 4\nclick btnLeaderboard\nscreen\n",
                ("PLAYERPREFS_PATH", GameFixture.PrefsPath + ".offline"), ("GAME_SERVER_URL", "http://127.0.0.1:" + Game.FreePort()));
            Assert.Contains("textContent: No Internet Connected!", output);
        }
        finally
        {
            // The offline process wrote its own preference file next to the shared one, so it is
            // deleted here.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            File.Delete(GameFixture.PrefsPath + ".offline");
        }
    }

    [Fact]
    public void J8_AchievementDialog_ShowsThePlayersCounters()
    {
        Game.GoTo(EScene.HOME);
        // Read before the update, which adds its third argument to collected coins; 500 collected
        // coins give an expected 1501.
        long coins = GameManager.me.numCollectedCoin + 1001;
        GameManager.me.UpdateGameParam(2, 3, 1001);
        Game.Do("click btnAchievement");
        Game.Do("wait 0.5");
        Assert.StartsWith("textContent: " + AppUtils.FormatNumber(coins) + " /  / ", Achievements());
        // The trailing newline makes the whole achievements line match, not just a prefix.
        Assert.Contains(Achievements() + "\n", Host.Screen());
    }

    [Fact]
    public void J9_SettingsDialog_VolumeLanguageAndClose()
    {
        try
        {
            Game.GoTo(EScene.HOME);
            Game.Do("click btnSetting");
            Game.Do("wait 0.5");
            Game.Do("click DialogSettingPrefab/dialog/btnVolume");
            // Volume is stored with PlayerPrefs under pref_volume, not through AntiCheatPref, and
            // off is 0.
            Assert.Equal(0f, PlayerPrefs.GetFloat("pref_volume", 1f));
            Assert.NotNull(Host.Find("DialogSettingPrefab/dialog/btnVolume/handVolumeOff"));
            Game.Do("click DialogSettingPrefab/dialog/btnVolume");
            Assert.Equal(1f, AudioListener.volume);
            Assert.NotNull(Host.Find("DialogSettingPrefab/dialog/btnVolume/handVolumeOn"));

            Game.Do("click DialogSettingPrefab/dialog/btnLanguage");
            Assert.Contains("textLanguage: Tiếng Việt", Host.Screen());
            // Localized script strings must change as soon as the language does.
            Assert.Equal("Bạn có muốn thoát trò chơi không?", ScriptLocalization.quit_game_confirm);
            Game.Do("click DialogSettingPrefab/dialog/btnLanguage");
            Assert.Contains("textLanguage: English", Host.Screen());
            Assert.Equal("Do you want to quit the game?", ScriptLocalization.quit_game_confirm);

            Game.Do("click DialogSettingPrefab/dialog/btnClose");
            Assert.DoesNotContain("DialogSettingPrefab", Host.Screen());
        }
        finally
        {
            LocalizationManager.CurrentLanguage = LanguageCode.EN;
            AppUtils.SetVolume(1);
        }
    }

    [Fact]
    public void J10_HomeRewardWheel_SpinsAndClaimGrantsTheLandedReward()
    {
        int unlock = GameManager.GetLastLevelUnlock();
        try
        {
            // NewSession clears the flag that marks the reward dialog as already shown, so with
            // unlock 3 the dialog opens on HOME and the wait lets the wheel stop.
            RuleTests.NewSession();
            GameManager.SetLastLevelUnlock(3);
            Game.GoTo(EScene.HOME);
            Game.Do("wait 9");
            // Exactly one wheel item has its arrow shown where the wheel stopped; Single fails the
            // test if none or several do.
            HomeRewardItem landed = Loop.SceneObjects().Select(g => g.GetComponent<HomeRewardItem>())
                .Single(i => i != null && i.arrowUp.activeInHierarchy);
            long coin = GameManager.me.coin;
            int power = GameManager.me.buyPower, bullet = GameManager.me.buyBullet;
            Game.Do("click DialogHomeRewardPrefab/dialog/btnClaim");
            Game.Do("wait 0.2");
            // Only the counter matching the landed type may rise; landing on COIN with 100 adds
            // 100 coins and leaves power and bullet unchanged.
            Assert.Equal(coin + (landed.type == HomeRewardItem.HomeRewardType.COIN ? landed.numReward : 0), GameManager.me.coin);
            Assert.Equal(power + (landed.type == HomeRewardItem.HomeRewardType.POWER ? landed.numReward : 0), GameManager.me.buyPower);
            Assert.Equal(bullet + (landed.type == HomeRewardItem.HomeRewardType.BULLET ? landed.numReward : 0), GameManager.me.buyBullet);
            Assert.Contains("textContent: You got " + landed.numReward + " ", Host.Screen());
            Assert.DoesNotContain("DialogHomeRewardPrefab", Host.Screen());

            int closes = 0;
            // Show is called twice, yet one No Thanks click must run the close callback exactly
            // once.
            for (int shown = 0; shown < 2; shown++)
            {
                new DialogHomeReward(action => closes++).Show();
                Game.Do("wait 0.5");
            }
            Game.Do("click DialogHomeRewardPrefab/dialog/btnNoThanks");
            Assert.Equal(1, closes);
        }
        finally
        {
            GameManager.SetLastLevelUnlock(unlock);
        }
    }

    [Fact]
    public void J11_BackKeyOnHome_AsksToQuitCancelClosesOkQuits()
    {
        Game.GoTo(EScene.HOME);
        Key(KeyCode.Escape);
        Assert.Contains("textContent: Do you want to quit the game?", Host.Screen());
        // Kept so the test can check that this very dialog is gone after Cancel, and that Cancel
        // does not ask to quit.
        AbstractDialogData confirm = DialogService.Instance.currentDialog;
        Game.Do("click DialogConfirmPrefab/dialog/btnCancel");
        Assert.DoesNotContain("DialogConfirmPrefab", Host.Screen());
        Assert.False(DialogService.Instance.IsShowing(confirm));
        Assert.False(Loop.QuitRequested);
        Key(KeyCode.Escape);
        Game.Do("click DialogConfirmPrefab/dialog/btnOk");
        Assert.True(Loop.QuitRequested);
    }

    [Fact]
    public void J12_LevelGrid_PagesShopAndBack()
    {
        // Saved so finally can restore it.
        int last = GameManager.GetLastLevelPlay();
        try
        {
            // With 16 levels a page, last played 20 opens the page 17 to 32; Next gives 33 to 48,
            // and two Prev clicks go back to 1 to 16.
            GameManager.SetLastLevelPlay(20);
            Game.GoTo(EScene.SELECT_LEVEL);
            Assert.Equal(Enumerable.Range(17, 16), Items().Select(i => i.level));
            Game.Do("click btnNext");
            Assert.Equal(Enumerable.Range(33, 16), Items().Select(i => i.level));
            Game.Do("click btnPrev");
            Game.Do("click btnPrev");
            Assert.Equal(Enumerable.Range(1, 16), Items().Select(i => i.level));
            Game.Do("click btnShop");
            Game.Do("wait 0.5");
            Assert.Contains("DialogShopPrefab", Host.Screen());
            Game.Do("click DialogShopPrefab/dialog/btnClose");
            Game.Do("click btnBack");
            Game.Do("wait 1");
            Assert.Equal("HOME", SceneManager.GetActiveScene().name);
        }
        finally
        {
            GameManager.SetLastLevelPlay(last);
        }
    }

    [Fact]
    public void J13_UnlockedLevel_OpensGameWithThatLevel()
    {
        int unlock = GameManager.GetLastLevelUnlock(), last = GameManager.GetLastLevelPlay();
        try
        {
            // Math.Max makes sure level 2 is unlocked without lowering a higher unlock.
            GameManager.SetLastLevelUnlock(Math.Max(unlock, 2));
            GameManager.SetLastLevelPlay(2);
            Game.GoTo(EScene.SELECT_LEVEL);
            // Level items are clicked by their level number as the object path.
            Game.Do("click 2");
            Game.Do("wait 1");
            Assert.Equal("GAME", SceneManager.GetActiveScene().name);
            Assert.Equal(2, GameManager.selectedLevel);
            Assert.Contains("LEVEL 2", Host.Screen());
        }
        finally
        {
            GameManager.SetLastLevelUnlock(unlock);
            GameManager.SetLastLevelPlay(last);
            // Returns to HOME so the next test does not start in the GAME scene.
            Game.GoTo(EScene.HOME);
        }
    }
}
