/*
 * Checks game rules by calling GameManager and SoundManager statics directly and by scripted
 * clicks: unlocks and scores only rise, the level grid pages by 16 up to level 96, the language
 * switch falls back to English, the back key closes dialogs before asking to quit, and the sound
 * switches gate playback. Uses the Key and Items helpers and the "Game" collection of HomeTests,
 * and restores each changed setting in finally. NewSession lets a test see the home reward dialog
 * again after an earlier test already showed it.
 */
using System.Linq;
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Game")]
public class RuleTests
{
    /// <summary>
    /// Sets HomeScene's private static isShowHomeReward to false by reflection; GetField returns
    /// null if the field is not found, and SetValue then throws.
    /// </summary>
    public static void NewSession()
    {
        typeof(HomeScene).GetField("isShowHomeReward", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    [Fact]
    public void Progress_UnlockNeverLowersAndStopsAtLevel80()
    {
        int unlock = GameManager.GetLastLevelUnlock();
        try
        {
            // Unlocking after a level below the current one changes nothing: 4 leaves 10, 10 gives
            // 11, and at 80 the unlock stays at 80.
            GameManager.SetLastLevelUnlock(10);
            GameManager.UnlockNextLevel(4);
            Assert.Equal(10, GameManager.GetLastLevelUnlock());
            GameManager.UnlockNextLevel(10);
            Assert.Equal(11, GameManager.GetLastLevelUnlock());
            GameManager.SetLastLevelUnlock(80);
            GameManager.UnlockNextLevel(80);
            Assert.Equal(80, GameManager.GetLastLevelUnlock());
            // In a debug build the unlock reads as 1000 whatever is stored, so the flag is cleared
            // in finally.
            Debug.isDebugBuild = true;
            Assert.Equal(1000, GameManager.GetLastLevelUnlock());
        }
        finally
        {
            Debug.isDebugBuild = false;
            GameManager.SetLastLevelUnlock(unlock);
        }
    }

    [Fact]
    public void Progress_StarsAndHighScoreOnlyRiseAndTotalsCountUnlockedLevels()
    {
        int unlock = GameManager.GetLastLevelUnlock();
        try
        {
            // Stars keep the best value: 2 then 1 stays 2, and 3 raises it to 3.
            GameManager.UpdateNumStar(77, 2);
            GameManager.UpdateNumStar(77, 1);
            Assert.Equal(2, GameManager.GetNumStar(77));
            GameManager.UpdateNumStar(77, 3);
            Assert.Equal(3, GameManager.GetNumStar(77));
            // UpdateScore returns the high score: 5000, then 3000 still returns 5000, then 6000
            // returns 6000.
            Assert.Equal(5000, GameManager.UpdateScore(77, 5000));
            Assert.Equal(5000, GameManager.UpdateScore(77, 3000));
            Assert.Equal(5000, GameManager.GetHighScore(77));
            Assert.Equal(6000, GameManager.UpdateScore(77, 6000));

            // Totals taken at unlock 76 and 77 differ only by level 77, its 6000 score and 3
            // stars, so totals count levels up to the unlock level.
            GameManager.SetLastLevelUnlock(76);
            int score = GameManager.GetTotalScore(), stars = GameManager.GetTotalStar();
            GameManager.SetLastLevelUnlock(77);
            Assert.Equal(score + 6000, GameManager.GetTotalScore());
            Assert.Equal(stars + 3, GameManager.GetTotalStar());
        }
        finally
        {
            GameManager.SetLastLevelUnlock(unlock);
        }
    }

    [Fact]
    public void LevelGrid_OpensOnThePageOfTheLastLevelPlayedWithinPages1To6()
    {
        int last = GameManager.GetLastLevelPlay();
        try
        {
            // Pairs of last level played and the first level on the page the grid opens: 16 a
            // page, so 17 opens 17, 80 opens 65 and 85 opens the last page at 81.
            foreach (var (level, first) in new[] { (1, 1), (16, 1), (17, 17), (80, 65), (85, 81) })
            {
                GameManager.SetLastLevelPlay(level);
                Game.GoTo(EScene.SELECT_LEVEL);
                Assert.Equal(Enumerable.Range(first, 16), HomeTests.Items().Select(i => i.level));
            }
            // The loop ends on the last page, which has no Next button until Prev is clicked.
            Assert.Null(Host.Find("btnNext"));
            Game.Do("click btnPrev");
            Assert.NotNull(Host.Find("btnNext"));
            GameManager.SetLastLevelPlay(1);
            Game.GoTo(EScene.SELECT_LEVEL);
            Assert.Null(Host.Find("btnPrev"));
            // Seven Next clicks from page 1 must stop at the last page, starting at 81.
            for (int i = 0; i < 7; i++) Game.Do("click btnNext");
            Assert.Equal(81, HomeTests.Items()[0].level);
        }
        finally
        {
            GameManager.SetLastLevelPlay(last);
        }
    }

    [Fact]
    public void LevelGrid_LockedStaysComingSoonAbove80StarsShownBackKeyHome()
    {
        int last = GameManager.GetLastLevelPlay(), unlock = GameManager.GetLastLevelUnlock();
        try
        {
            // Level 1 with 3 stars must show star sprite 3, and locked level 16 at index 15 must
            // show background 1 and not open the game.
            GameManager.SetLastLevelUnlock(1);
            GameManager.UpdateNumStar(1, 3);
            GameManager.SetLastLevelPlay(1);
            Game.GoTo(EScene.SELECT_LEVEL);
            ItemLevel[] items = HomeTests.Items();
            Assert.Equal(items[0].spriteStars[3].name, items[0].imgStar.sprite.name);
            Assert.Equal(items[15].spriteBgs[1].name, items[15].imgBackground.sprite.name);
            Loop.Click(items[15].gameObject);
            Loop.Run(1);
            Assert.Equal("SELECTLEVEL", SceneManager.GetActiveScene().name);

            Game.Do("click btnShop");
            // The first Escape only closes the shop dialog; the second leaves for HOME.
            HomeTests.Key(KeyCode.Escape);
            Assert.Equal("SELECTLEVEL", SceneManager.GetActiveScene().name);
            HomeTests.Key(KeyCode.Escape);
            Loop.Run(0.5f);
            Assert.Equal("HOME", SceneManager.GetActiveScene().name);

            // Even with the debug unlock, level 81 must show the coming-soon toast and stay on the
            // grid.
            Debug.isDebugBuild = true;
            GameManager.SetLastLevelPlay(81);
            Game.GoTo(EScene.SELECT_LEVEL);
            Game.Do("click 81");
            Loop.Run(1);
            Assert.Equal("SELECTLEVEL", SceneManager.GetActiveScene().name);
            Assert.Contains("textContent: Coming soon in a few days!", Host.Screen());
        }
        finally
        {
            Debug.isDebugBuild = false;
            GameManager.SetLastLevelPlay(last);
            GameManager.SetLastLevelUnlock(unlock);
        }
    }

    [Fact]
    public void Settings_LanguageSwitchSavesAndAnyOtherLanguageGoesToEnglish()
    {
        try
        {
            // With French current the label reads Tiếng Việt and one click gives English; a second
            // click gives Vietnamese and stores it under LanguageCode.
            LocalizationManager.CurrentLanguage = "French";
            Game.GoTo(EScene.HOME);
            Game.Do("click btnSetting");
            Game.Do("wait 0.5");
            Assert.Contains("textLanguage: Tiếng Việt", Host.Screen());
            Game.Do("click DialogSettingPrefab/dialog/btnLanguage");
            Assert.Equal(LanguageCode.EN, LocalizationManager.CurrentLanguage);
            Assert.Contains("textLanguage: English", Host.Screen());
            Game.Do("click DialogSettingPrefab/dialog/btnLanguage");
            Assert.Equal(LanguageCode.VN, AntiCheatPref.GetString("LanguageCode"));
            Assert.Equal("Không đủ xu!", ScriptLocalization.not_enough_coin);
        }
        finally
        {
            LocalizationManager.CurrentLanguage = LanguageCode.EN;
        }
    }

    [Fact]
    public void QuitConfirm_BackKeyClosesOpenDialogsFirstAndNeverStacks()
    {
        Game.GoTo(EScene.HOME);
        Game.Do("click btnSetting");
        Game.Do("wait 0.5");
        // Escape with settings open closes the dialog instead of asking to quit.
        HomeTests.Key(KeyCode.Escape);
        Assert.Contains("dialogs: none", Host.Screen());

        try
        {
            Application.internetReachability = NetworkReachability.NotReachable;
            Game.Do("click btnLeaderboard");
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
        // The offline toast does not stop Escape from opening the quit confirm, and a second
        // Escape closes it rather than stacking another.
        HomeTests.Key(KeyCode.Escape);
        Assert.Contains("DialogConfirmPrefab", Host.Screen());
        HomeTests.Key(KeyCode.Escape);
        Assert.DoesNotContain("DialogConfirmPrefab", Host.Screen());

        int unlock = GameManager.GetLastLevelUnlock();
        try
        {
            // The reward dialog opened on entry must also close on Escape.
            NewSession();
            GameManager.SetLastLevelUnlock(3);
            Game.GoTo(EScene.HOME);
            Game.Do("wait 1");
            Assert.Contains("DialogHomeRewardPrefab", Host.Screen());
            HomeTests.Key(KeyCode.Escape);
            Assert.Contains("dialogs: none", Host.Screen());
        }
        finally
        {
            GameManager.SetLastLevelUnlock(unlock);
        }
    }

    [Fact]
    public void Sound_SwitchesGateSoundsAndMusicAndAreReadBackAtStart()
    {
        try
        {
            Game.GoTo(EScene.HOME);
            AudioSource pin = Host.Find("GameMusic/HOME_REWARD_PIN").GetComponent<AudioSource>();
            // Stopped first, so isPlaying reflects only the calls below.
            pin.Stop();
            SoundManager.SetOnSound(false);
            SoundManager.PlaySound(ESound.HOME_REWARD_PIN);
            Assert.False(pin.isPlaying);
            SoundManager.SetOnSound(true);
            // With sound on the pin plays, and the second argument makes it loop.
            SoundManager.PlaySound(ESound.HOME_REWARD_PIN, true);
            Assert.True(pin.isPlaying);
            Assert.True(pin.loop);

            SoundManager.SetOnMusic(false);
            SoundManager.PlayMusic(ESound.MUSIC_GAME);
            Assert.False(Host.Find("GameMusic/MUSIC_GAME").GetComponent<AudioSource>().isPlaying);
            Assert.False(SoundManager.IsPlayingMusic(ESound.MUSIC_GAME));
            // InitSound reads the stored switches back: music off, sound on.
            SoundManager.InitSound();
            Assert.False(SoundManager.IsOnMusic());
            Assert.True(SoundManager.IsOnSound());
        }
        finally
        {
            SoundManager.SetOnSound(true);
            SoundManager.SetOnMusic(true);
        }
    }
}
