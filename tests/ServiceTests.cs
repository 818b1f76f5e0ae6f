/*
 * Runs end-to-end checks of the game's services: shop purchases and store products, session
 * config, remote player saves, the leaderboard flow, the HTTP API helper against a local
 * HttpListener echo server, analytics events, ads, the debug console, country codes and toast
 * lifetime. Also defines Svc, the static helper both test files use to poll conditions while
 * stepping the game loop, click, read UI text and rows, and capture log lines. Svc.Until steps the
 * loop on every poll, so asynchronous server replies are processed while a test waits. Capture and
 * Release must be paired, because the capture hook stays subscribed until released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using BestHTTP;
using I2.Loc;
using SRDebugger.Services;
using SRF.Service;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Game")]
public class ServiceTests
{
    [Fact]
    public void J14_Shop_BuysWithCoinsVideosAndStore()
    {
        Game.GoTo(EScene.HOME);
        User me = GameManager.me;
        int power = me.buyPower, bullet = me.buyBullet, block = me.buyShowHiddenBlock;
        try
        {
            // With 500 coins, power (200) leaves 300 and bullet (300) leaves 0, so the
            // hidden-block purchase that follows must fail.
            me.UpdateCoin(500 - me.coin);
            Game.Do("click btnAddCoin");
            Loop.Run(0.5f);
            // The shop shows one row per entry in InAppManager.PRODUCTS.
            Assert.Equal(InAppManager.PRODUCTS.Length, Svc.Rows().Count);
            Svc.Click(Svc.Row(ScriptLocalization.power).btnBuy.gameObject);
            Assert.Equal(300, me.coin);
            Assert.Equal(power + 1, me.buyPower);
            Assert.Equal("300", Svc.Text("DialogShopPrefab/dialog/textCoin"));
            Assert.Equal(power + 1 + "x", Svc.Text("DialogShopPrefab/dialog/textBuyPower"));
            Svc.Click(Svc.Row(ScriptLocalization.bullet).btnBuy.gameObject);
            Assert.Equal(0, me.coin);
            Assert.Equal(bullet + 1 + "x", Svc.Text("DialogShopPrefab/dialog/textBuyBullet"));
            Svc.Click(Svc.Row(ScriptLocalization.show_hidden_block).btnBuy.gameObject);
            Assert.Equal(block, me.buyShowHiddenBlock);
            Assert.Equal(ScriptLocalization.not_enough_coin, Svc.ToastText());

            ShopItem video = Svc.Row(ScriptLocalization.power);
            Svc.Click(video.btnWatchVideo.gameObject);
            Loop.Run(0.1f);
            // Power needs two videos per unit, so the first shows 1 of 2 and adds nothing.
            Assert.Equal(AppUtils.I2Format(ScriptLocalization.num_video_watched, 1, 2), video.textWatchVideo.text);
            Assert.Equal(power + 1, me.buyPower);
            Svc.Click(video.btnWatchVideo.gameObject);
            Loop.Run(0.1f);
            Assert.Equal(power + 2, me.buyPower);

            // No purchase was approved, so the store buy fails and remove-ads stays off.
            Svc.Click(Svc.Row(ScriptLocalization.remove_ads).btnBuy.gameObject);
            Loop.Run(0.1f);
            Assert.False(AppUtils.GetRemoveAds());
            Assert.Equal(ScriptLocalization.buy_iap_fail, Svc.ToastText());
            UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchase();
            // The bundle grants remove-ads plus 20 bullets: the earlier +1 and these 20 give
            // bullet + 21.
            Svc.Click(Svc.Row(AppUtils.I2Format(ScriptLocalization.remove_ads_and_bullet, 20)).btnBuy.gameObject);
            Loop.Run(0.1f);
            Assert.True(AppUtils.GetRemoveAds());
            Assert.Equal(bullet + 21 + "x", Svc.Text("DialogShopPrefab/dialog/textBuyBullet"));

            // Rows built straight from the prefab check formatting alone: a price of 0.99 renders
            // as "$0.99", and type 8 combines the remove-ads and hidden-block labels.
            ShopItem pack = UnityEngine.Object.Instantiate(DialogShopPrefab.Instance.shopItemPrefab);
            pack.DisplayData(new ProductInfo { type = 0, coin = 1000, price = 0.99 });
            Assert.Equal("$0.99", pack.textButton.text);
            pack = UnityEngine.Object.Instantiate(DialogShopPrefab.Instance.shopItemPrefab);
            pack.DisplayData(new ProductInfo { type = 8, price = 3.99 });
            Assert.Equal(ScriptLocalization.remove_ads + " + " + ScriptLocalization.show_hidden_block, pack.textValue.text);
            Assert.Equal("$3.99", pack.textButton.text);
            // Closes the earlier toast so that the toast read next comes from this click.
            Toast.Close();
            Loop.Step();
            Svc.Click(pack.btnBuy.gameObject);
            Assert.Equal(ScriptLocalization.buy_iap_fail, Svc.ToastText());
        }
        finally
        {
            // Resets remove-ads so later tests see ads again.
            AntiCheatPref.SetInt("pref_remove_ads", 0);
            me.buyPower = power;
            me.buyBullet = bullet;
            me.buyShowHiddenBlock = block;
            me.UpdateCoin(1234 - me.coin);
            Game.GoTo(EScene.SELECT_LEVEL);
        }
    }

    [Fact]
    public void J24_Session_InitSessionStoresServerConfig()
    {
        // The wait result is not asserted; if the socket never opens, the Until below fails
        // instead.
        Svc.Until(() => ConnectionManager.socket.IsOpen, 10);
        // A stored config with ads off must turn on the server disable switch as soon as it is
        // loaded.
        AntiCheatPref.SetString("pref_app_config", "{\"useAds\":0}");
        AppConfig.InitAppConfig();
        Assert.True(AdsManager.serverDisableAll);
        ConnectionManager.SendMessage(new CSInitSession());
        // The session reply overwrites both the in-memory config and the stored copy.
        Assert.True(Svc.Until(() => AppConfig.CONFIG.useAds == 1, 10));
        Assert.Equal(1, Constant.USE_ADS);
        Assert.False(AdsManager.serverDisableAll);
        Assert.Contains("\"useAds\":1", AntiCheatPref.GetString("pref_app_config"));
    }

    [Fact]
    public void J25_PlayerSave_FourthChangeSavesAndServerKeepsPlayerId()
    {
        Svc.Until(() => ConnectionManager.socket.IsOpen, 10);
        User me = GameManager.me;
        // Clearing the id makes the save below obtain a new one from the server.
        me.playerId = null;
        // Four changes reach the save threshold; the fourth one sends the save.
        for (int i = 0; i < 4; i++)
        {
            me.UpdateCoin(1);
        }
        Assert.True(Svc.Until(() => !string.IsNullOrEmpty(me.playerId) && !me.GetNeedUpdateRemote(), 10));
        Assert.Contains(me.playerId, AntiCheatPref.GetString("pref_me"));
        me.UpdateCoin(-4);
    }

    [Fact]
    public void J26_LeaderBoard_AsksNameThenShowsRows()
    {
        Game.GoTo(EScene.HOME);
        Svc.EnsurePlayerId();
        string name = GameManager.me.name;
        try
        {
            // With no name, opening the leaderboard asks for one first.
            GameManager.me.name = null;
            GameManager.me.playerId = null;
            Game.Do("click btnLeaderboard");
            Loop.Run(0.5f);
            // "ab_12" has 5 characters, one below the minimum of 6.
            Game.Do("type DialogEditNamePrefab/dialog/inputName ab_12");
            Game.Do("click DialogEditNamePrefab/dialog/btnOk");
            Assert.Equal(ScriptLocalization.invalid_name_content, Svc.ToastText());
            Assert.Null(GameManager.me.name);
            Game.Do("type DialogEditNamePrefab/dialog/inputName Leader 01");
            Game.Do("click DialogEditNamePrefab/dialog/btnOk");
            Assert.Null(Host.Find("DialogEditNamePrefab"));
            Assert.True(Svc.Until(() => Svc.Board("listGlobal").Count > 0 && Svc.Board("listLocal").Count > 0, 10));
            // The player's own row is expected to be green and to show the flag sprite named
            // "def".
            LeaderBoardItem mine = Assert.Single(Svc.Board("listGlobal"), r => r.textName.text == "Leader 01");
            Assert.Equal(Color.green, mine.textName.color);
            Assert.Equal("def", mine.imgFlag.sprite.name);
            Assert.True(Host.Find("DialogLeaderBoardPrefab/dialog/myItemLocal").activeSelf);
            // Switching to the killed-enemy tab reloads the list, showing that column and hiding
            // the coin column.
            Game.Do("click DialogLeaderBoardPrefab/dialog/btnKilledEnemy");
            Assert.True(Svc.Until(() => Svc.Board("listGlobal").Count > 0, 10));
            Assert.True(Svc.Until(() => Svc.Text("DialogLeaderBoardPrefab/dialog/myItemGlobal/textName") == "Leader 01", 10));
            Assert.True(Svc.Board("listGlobal")[0].viewKilledEnemy.activeSelf);
            Assert.False(Svc.Board("listGlobal")[0].viewCoin.activeSelf);
        }
        finally
        {
            GameManager.me.name = name;
            // Saves locally so the restored name is also written back to storage.
            GameManager.me.SaveToLocal();
            Game.GoTo(EScene.SELECT_LEVEL);
        }
    }

    [Fact]
    public void J27_Api_GetAndRequestHandTheJsonReplyToTheCallback()
    {
        int port = Game.FreePort();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // Echo server: replies to each request with JSON holding its method, raw query and body.
        var serve = new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    var ctx = listener.GetContext();
                    string body = new System.IO.StreamReader(ctx.Request.InputStream).ReadToEnd();
                    var reply = new Dictionary<string, string> { ["method"] = ctx.Request.HttpMethod, ["query"] = ctx.Request.Url.Query, ["body"] = body };
                    byte[] data = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(reply));
                    ctx.Response.OutputStream.Write(data, 0, data.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        });
        serve.Start();
        try
        {
            Dictionary<string, object> got = null;
            // Values are percent-encoded, so the space becomes %20 and the & becomes %26, and the
            // pairs are appended after the base URL's "?".
            API.Get("http://127.0.0.1:" + port + "/api?", new Dictionary<string, object> { ["level"] = 3, ["name"] = "a b&c" }, r => got = r);
            Assert.True(Svc.Until(() => got != null, 10));
            Assert.Equal("GET", got["method"]);
            Assert.Equal("?level=3&name=a%20b%26c", got["query"]);
            got = null;
            API.Request("http://127.0.0.1:" + port + "/save", HTTPMethods.Post, new Dictionary<string, object> { ["coin"] = 50 }, r => got = r);
            Assert.True(Svc.Until(() => got != null, 10));
            Assert.Equal("POST", got["method"]);
            // A POST sends the parameters as a form body rather than a query.
            Assert.Equal("coin=50", got["body"]);
            bool failed = false;
            // A fresh port with nothing listening makes the request fail, and the callback then
            // receives null.
            API.Request("http://127.0.0.1:" + Game.FreePort() + "/save", HTTPMethods.Post, null, r => failed = r == null);
            Assert.True(Svc.Until(() => failed, 10));
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public void J28_Analytics_LevelAndVideoEventsReachBothServices()
    {
        var fb = Firebase.Analytics.FirebaseAnalytics.Events;
        var ga = GameAnalyticsSDK.GameAnalytics.Events;
        // Level progress and coin are snapshotted because playing and winning level 1 changes
        // them.
        int unlock = GameManager.GetLastLevelUnlock(), star = GameManager.GetNumStar(1), high = GameManager.GetHighScore(1);
        long coin = GameManager.me.coin;
        lock (fb) fb.Clear();
        lock (ga) ga.Clear();
        GameManager.selectedLevel = 1;
        try
        {
            Game.GoTo(EScene.GAME);
            Assert.True(Svc.Until(() => GameManager.game.state == GameState.PLAY, 10));
            GameManager.game.GameOver();
            // Waits long enough for the game-over dialog to appear before clicking its buttons.
            Loop.Run(3.5f);
            Game.Do("click DialogGameOverPrefab/dialog/btnWatchVideo");
            Loop.Run(0.2f);
            Game.Do("click DialogGameOverPrefab/dialog/btnRestart");
            Assert.True(Svc.Until(() => GameManager.game.state == GameState.PLAY, 10));
            GameManager.game.PlayerInFlag(500);
            GameManager.game.ShowDialogWin();
            Loop.Run(2.5f);
            lock (fb)
            {
                // Expected order: start, fail, video reward, start after restart, complete. Both
                // services must see the same five steps.
                Assert.Equal(new[] { "MarioLevelStart Level=1", "MarioLevelFail Level=1", "MarioWatchVideoRewardEndGame Complete=1", "MarioLevelStart Level=1", "MarioLevelComplete Level=1" }, fb);
            }
            lock (ga)
            {
                Assert.Equal(new[] { "Progression Start Level1", "Progression Fail Level1", "Design Watch Video Reward 3", "Progression Start Level1", "Progression Complete Level1" }, ga);
            }
        }
        finally
        {
            Game.GoTo(EScene.HOME);
            GameManager.SetLastLevelUnlock(unlock);
            AntiCheatPref.SetInt("pref_num_star_level_1", star);
            AntiCheatPref.SetInt("pref_highscore_level_1", high);
            // Clears the power-up flags that playing may have left set.
            GameManager.isBig = GameManager.isBullet = false;
            GameManager.me.UpdateCoin(coin - GameManager.me.coin);
        }
    }

    [Fact]
    public void J29_Ads_BannerInterstitialAndRewardVideo()
    {
        var logs = Svc.Capture();
        try
        {
            Game.GoTo(EScene.HOME);
            Assert.Contains(logs, l => l.StartsWith("MobileAds: banner"));
            lock (logs) logs.Clear();
            // Calling the banner directly must log it again, not only on scene entry.
            AdsManager.ShowBanner();
            Assert.Contains(logs, l => l.StartsWith("MobileAds: banner"));
            // Each achievement open and close shows one interstitial, so two rounds give exactly
            // two.
            for (int i = 0; i < 2; i++)
            {
                Game.Do("click btnAchievement");
                Loop.Run(0.5f);
                Game.Do("click DialogAchievementPrefab/dialog/btnClose");
                Loop.Run(0.1f);
            }
            lock (logs) Assert.Equal(2, logs.Count(l => l == "MobileAds: show InterstitialAd"));
            long coin = GameManager.me.coin;
            Game.Do("click btnVideoReward");
            Loop.Run(0.1f);
            Assert.Contains("MobileAds: show RewardBasedVideoAd", logs);
            // A rewarded video pays 50 coins, which are taken back on the next line.
            Assert.Equal(coin + 50, GameManager.me.coin);
            GameManager.me.UpdateCoin(-50);
        }
        finally
        {
            Svc.Release(logs);
        }
    }

    [Fact]
    public void J30_DebugConsole_KeepsTheLogAndOptionsRaiseChanges()
    {
        // The debug build flag has to be set before Init for the debugger to create its instance.
        Debug.isDebugBuild = true;
        try
        {
            SRDebug.Init();
            Assert.NotNull(SRDebug.Instance);
            Debug.Log("console check 30");
            // The console service keeps every logged message as an entry.
            Assert.Contains(SRServiceManager.GetService<IConsoleService>().Entries, e => e.Message == "console check 30");
            string changed = null;
            SROptionsPropertyChanged handler = (s, name) => changed = name;
            SROptions.Current.PropertyChanged += handler;
            SROptions.Current.OnPropertyChanged("Coins");
            SROptions.Current.PropertyChanged -= handler;
            Assert.Equal("Coins", changed);

            // play started as a development build takes the debug-only paths: every level is open.
            string output = Game.Play("wait 4\nclick btnPlay\nwait 1\nscreen\n", ("DEVELOPMENT_BUILD", "1"),
                ("PLAYERPREFS_PATH", GameFixture.PrefsPath + ".debug"), ("GAME_SERVER_URL", "http://127.0.0.1:" + Game.FreePort()));
            Assert.Contains("textLevel: 16\n", output);
        }
        finally
        {
            Debug.isDebugBuild = false;
            System.IO.File.Delete(GameFixture.PrefsPath + ".debug");
        }
    }

    [Fact]
    public void J31_CountryCode_FromLanguageWithUsFallback()
    {
        Assert.Equal("VN", SystemLanguage.Vietnamese.ToCountryCode());
        Assert.Equal("JP", SystemLanguage.Japanese.ToCountryCode());
        // A language value with no mapping falls back to US.
        Assert.Equal("US", ((SystemLanguage)99).ToCountryCode());
    }

    [Fact]
    public void J32_Toast_ShowsAboveDialogsHidesAfterItsTimeAndOnClose()
    {
        Game.GoTo(EScene.HOME);
        Game.Do("click btnAddCoin");
        Loop.Run(0.5f);
        new Toast("Hello toast").Show();
        Loop.Step();
        Transform toast = Host.Find("ToastPrefab").transform;
        // The toast is a later sibling than the shop dialog, so it draws above it.
        Assert.True(toast.GetSiblingIndex() > Host.Find("DialogShopPrefab").transform.GetSiblingIndex());
        Assert.Equal("Hello toast", Svc.ToastText());
        // The default lifetime lies between 2 and 2.6 seconds: still present at 2, gone at 2.6.
        Loop.Run(2f);
        Assert.NotNull(Host.Find("ToastPrefab"));
        Loop.Run(0.6f);
        Assert.Null(Host.Find("ToastPrefab"));
        // A 30-second toast outlives the 3 seconds run here, but Close removes it after one step.
        new Toast("Long toast", 30).Show();
        Loop.Run(3);
        Assert.Equal("Long toast", Svc.ToastText());
        Toast.Close();
        Loop.Step();
        Assert.Null(Host.Find("ToastPrefab"));
        Game.GoTo(EScene.SELECT_LEVEL);
    }
}

public static class Svc
{
    /// <summary>
    /// Checks done before the deadline, so a condition that is already true returns true at once.
    /// Otherwise it sleeps 5 ms and steps the loop per poll, and returns false once the seconds
    /// elapse.
    /// </summary>
    public static bool Until(Func<bool> done, float seconds)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.UtcNow > end) return false;
            Thread.Sleep(5);
            Loop.Step();
        }
        return true;
    }

    public static void Click(GameObject go)
    {
        // Steps once after clicking so the click's effects are visible to the caller.
        Loop.Click(go);
        Loop.Step();
    }

    public static string Text(string path)
    {
        return Host.Find(path).GetComponent<Text>().text;
    }

    public static string ToastText()
    {
        GameObject t = Host.Find("ToastPrefab/dialog/textContent");
        // Returns null when no toast is open.
        return t == null ? null : t.GetComponent<Text>().text;
    }

    public static List<ShopItem> Rows()
    {
        // Only active ShopItems are listed, in the order SceneObjects returns them; callers treat
        // index 0 as the coin row.
        return Loop.SceneObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<ShopItem>()).Where(s => s != null).ToList();
    }

    public static ShopItem Row(string value)
    {
        // Matches on the row's displayed value text; First throws if no row matches.
        return Rows().First(r => r.textValue.text == value);
    }

    public static List<LeaderBoardItem> Board(string list)
    {
        GameObject go = Host.Find("DialogLeaderBoardPrefab/dialog/" + list);
        // Returns an empty list when the leaderboard dialog is not open.
        return go == null ? new List<LeaderBoardItem>() : go.GetComponentsInChildren<LeaderBoardItem>().ToList();
    }

    public static void EnsurePlayerId()
    {
        Until(() => ConnectionManager.socket.IsOpen, 10);
        // Asks the server for an id only if none is set, then waits up to 10 seconds for the
        // reply.
        if (string.IsNullOrEmpty(GameManager.me.playerId))
        {
            GameManager.me.SaveToRemote();
            Until(() => !string.IsNullOrEmpty(GameManager.me.playerId), 10);
        }
    }

    /// <summary>
    /// Keyed by the list instance itself, so Release unsubscribes exactly the hook created for that
    /// list.
    /// </summary>
    static readonly Dictionary<List<string>, Application.LogCallback> hooks = new Dictionary<List<string>, Application.LogCallback>();

    public static List<string> Capture()
    {
        var logs = new List<string>();
        // Adds are locked on the list, matching the lock(logs) that readers use.
        Application.LogCallback hook = (condition, stack, type) => { lock (logs) logs.Add(condition); };
        hooks[logs] = hook;
        Application.logMessageReceived += hook;
        return logs;
    }

    public static void Release(List<string> logs)
    {
        // Throws for a list that was never captured or was already released.
        Application.logMessageReceived -= hooks[logs];
        hooks.Remove(logs);
    }
}
