/*
 * Exercises game rules through the running game: the remote-save cadence of the player's counters,
 * shop prices and video rewards, how long event handlers stay registered, how server messages
 * reach open dialogs, leaderboard name validation, and ad suppression. Each test changes the
 * shared GameManager.me user and the current scene, so it snapshots what it touches and restores
 * it in finally, usually ending on SELECT_LEVEL. Log lines are collected between Svc.Capture and
 * Svc.Release so assertions can look for sent messages and ad calls, and game time moves forward
 * only through Loop.Run and Loop.Step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP.SocketIO;
using GoogleMobileAds.Api;
using I2.Loc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs tests of the same collection one after another, which these tests rely on because
/// they all share one game host and user.
/// </summary>
[Collection("Game")]
public class ServiceRuleTests
{
    [Fact]
    public void UserCounters_EveryFourthChangeSavesAndUseConsumesPurchases()
    {
        User me = GameManager.me;
        // Snapshot of the purchase counters, written back directly in finally because draining
        // below empties them.
        int power = me.buyPower, bullet = me.buyBullet, block = me.buyShowHiddenBlock;
        var logs = Svc.Capture();
        try
        {
            // Starting from zero, the counts line up as follows: UpdateCoin, BuyPower and
            // UpdateGameParam are changes 1 to 3 and only set the dirty flag, BuyBullet is change
            // 4 and sends the save, and BuyShowHiddenBlock then starts a new count at 1.
            User.numUpdate = 0;
            me.UpdateCoin(1);
            me.BuyPower(1);
            me.UpdateGameParam(1, 1, 1);
            Assert.True(me.GetNeedUpdateRemote());
            Assert.DoesNotContain(logs, l => l.StartsWith("ConnectionManager: Send message: CS_SAVE_PLAYER_INFO"));
            me.BuyBullet(1);
            // The save payload carries the current coin as a JSON field, so this both detects the
            // send and checks that the value is up to date.
            Assert.Contains(logs, l => l.StartsWith("ConnectionManager: Send message: CS_SAVE_PLAYER_INFO") && l.Contains("\"coin\":" + me.coin));
            // The counter resets on save rather than continuing to 5.
            Assert.Equal(0, User.numUpdate);
            me.BuyShowHiddenBlock();
            Assert.Equal(1, User.numUpdate);

            // Each buy added exactly one use, so a stock of N succeeds N+1 times before UsePower
            // returns false.
            Assert.Equal(power + 1, Drain(me.UsePower));
            Assert.Equal(bullet + 1, Drain(me.UseBullet));
            Assert.Equal(block + 1, Drain(me.UseShowHiddenBlock));
            // An emptied stock keeps refusing rather than letting the count go negative into
            // further uses.
            Assert.False(me.UsePower());
        }
        finally
        {
            Svc.Release(logs);
            me.buyPower = power;
            me.buyBullet = bullet;
            me.buyShowHiddenBlock = block;
            // Undoes the +1 coin and the +1 game parameters applied above; this is one more
            // counted change.
            me.UpdateCoin(-1);
            me.UpdateGameParam(-1, -1, -1);
        }
    }

    /// <summary>
    /// Calls use until it returns false and returns how many calls succeeded, for example a stock
    /// of 3 gives 3; a delegate that never returns false would loop forever.
    /// </summary>
    static int Drain(Func<bool> use)
    {
        int n = 0;
        while (use()) n++;
        return n;
    }

    [Fact]
    public void Shop_CoinCheckAtThePriceAndVideoRowsCount()
    {
        Game.GoTo(EScene.HOME);
        User me = GameManager.me;
        int power = me.buyPower, bullet = me.buyBullet, block = me.buyShowHiddenBlock;
        try
        {
            // Sets coin to exactly 300 so that buying a bullet, which costs 300, lands on 0.
            me.UpdateCoin(300 - me.coin);
            Game.Do("click btnAddCoin");
            Loop.Run(0.5f);
            Svc.Click(Svc.Row(ScriptLocalization.bullet).btnBuy.gameObject);
            Assert.Equal(0, me.coin);
            Assert.Equal(bullet + 1, me.buyBullet);
            // Power costs 200 (500 falls to 300 in J14), so 199 is one coin short and the purchase
            // must be refused without charging.
            me.UpdateCoin(199);
            Svc.Click(Svc.Row(ScriptLocalization.power).btnBuy.gameObject);
            Assert.Equal(199, me.coin);
            Assert.Equal(power, me.buyPower);
            Assert.Equal(ScriptLocalization.not_enough_coin, Svc.ToastText());

            ShopItem row = Svc.Row(ScriptLocalization.bullet);
            // Bullets take three videos: the label shows watched % 3 of 3, and watched / 3 adds
            // the reward. At watched = 3 the label wraps to 0/3 and buyBullet gains 1.
            for (int watched = 1; watched <= 3; watched++)
            {
                Svc.Click(row.btnWatchVideo.gameObject);
                Loop.Run(0.1f);
                Assert.Equal(AppUtils.I2Format(ScriptLocalization.num_video_watched, watched % 3, 3), row.textWatchVideo.text);
                Assert.Equal(bullet + 1 + watched / 3, me.buyBullet);
            }
            Assert.Equal(AppUtils.I2Format(ScriptLocalization.get_bullet_from_video_reward, 1), Svc.ToastText());
            ShopItem blockRow = Svc.Row(ScriptLocalization.show_hidden_block);
            // The hidden-block row also needs three videos for one unit.
            for (int watched = 1; watched <= 3; watched++)
            {
                Svc.Click(blockRow.btnWatchVideo.gameObject);
                Loop.Run(0.1f);
            }
            Assert.Equal(block + 1, me.buyShowHiddenBlock);
            Assert.Equal(AppUtils.I2Format(ScriptLocalization.get_show_hidden_block_from_video_reward, 1), Svc.ToastText());

            // The first row is the coin row; one video pays 50 (199 + 50 = 249), and its label has
            // no progress counter.
            ShopItem coins = Svc.Rows()[0];
            Svc.Click(coins.btnWatchVideo.gameObject);
            Loop.Run(0.1f);
            Assert.Equal(249, me.coin);
            Assert.Equal(ScriptLocalization.watch_video, coins.textWatchVideo.text);
            // With no fill, the assertions show that exactly one of the two clicks counted (1 of
            // 3) and the other ended in the failure toast.
            MobileAds.NoFill = true;
            Svc.Click(row.btnWatchVideo.gameObject);
            Loop.Run(0.1f);
            Svc.Click(row.btnWatchVideo.gameObject);
            Loop.Run(0.1f);
            Assert.Equal(ScriptLocalization.get_reward_fail, Svc.ToastText());
            Assert.Equal(AppUtils.I2Format(ScriptLocalization.num_video_watched, 1, 3), row.textWatchVideo.text);
        }
        finally
        {
            MobileAds.NoFill = false;
            // Reloads a rewarded video after the no-fill run so that later tests have one ready.
            ISManager.Instance.LoadVideoReward();
            Loop.Run(0.1f);
            me.buyPower = power;
            me.buyBullet = bullet;
            me.buyShowHiddenBlock = block;
            // Coin goes back to the fixed 1234 baseline rather than to a snapshot.
            me.UpdateCoin(1234 - me.coin);
            Game.GoTo(EScene.SELECT_LEVEL);
        }
    }

    [Fact]
    public void EventBus_EventHandlersRegisterOnStartAndLeaveOnDestroy()
    {
        Game.GoTo(EScene.HOME);
        // Counts the handlers already registered for coin updates, since the home scene itself
        // listens.
        int before = Handlers(EventConst.UPDATE_COIN);
        Game.Do("click btnAddCoin");
        Loop.Run(0.5f);
        // Opening the shop dialog adds exactly one coin listener and registers the dialog for
        // purchase updates.
        Assert.Equal(before + 1, Handlers(EventConst.UPDATE_COIN));
        Assert.Contains(EventManager.allEventDic[EventConst.UPDATE_BUY].Keys, k => k is DialogShopPrefab);
        GameManager.me.UpdateCoin(10);
        // The dialog's coin label follows the event raised by UpdateCoin.
        Assert.Equal(AppUtils.FormatNumber(GameManager.me.coin), Svc.Text("DialogShopPrefab/dialog/textCoin"));
        Game.Do("click DialogShopPrefab/dialog/btnClose");
        // Unity destroys objects at the end of a frame, so one step is needed before the dialog is
        // gone.
        Loop.Step();
        Assert.Null(Host.Find("DialogShopPrefab"));
        Assert.Equal(before, Handlers(EventConst.UPDATE_COIN));
        Assert.DoesNotContain(EventManager.allEventDic[EventConst.UPDATE_BUY].Keys, k => k is DialogShopPrefab);
        GameManager.me.UpdateCoin(-10);
        // After the dialog leaves, the home scene's own label still receives coin updates.
        Assert.Equal(AppUtils.FormatNumber(GameManager.me.coin), Svc.Text("textCoin"));
        Game.GoTo(EScene.SELECT_LEVEL);
        // Leaving HOME also unregisters the scene.
        Assert.DoesNotContain(EventManager.allEventDic[EventConst.UPDATE_COIN].Keys, k => k is HomeScene);
    }

    static int Handlers(string name)
    {
        // Returns 0 for an event that has never been registered instead of throwing on a missing
        // key.
        return EventManager.allEventDic.TryGetValue(name, out var d) ? d.Count : 0;
    }

    [Fact]
    public void Messages_DispatchedByNameToTheOpenDialogOnly()
    {
        Game.GoTo(EScene.HOME);
        Svc.EnsurePlayerId();
        Game.Do("click btnLeaderboard");
        Game.Do("click DialogLeaderBoardPrefab/dialog/btnTotalStar");
        // Both lists must first be filled from the server so the injected reply below replaces
        // real rows.
        Assert.True(Svc.Until(() => Svc.Board("listGlobal").Count > 0 && Svc.Board("listLocal").Count > 0, 10));
        Loop.Run(0.2f);
        // An empty playerName is expected to display as GUEST, and rank 1 to get the yellow rank
        // colour.
        var row = "{\"rank\":1,\"playerId\":\"p-x\",\"playerName\":\"\",\"totalStar\":7,\"countryCode\":\"VN\"}";
        var sc = JsonConvert.DeserializeObject<SCGetLeaderBoard>("{\"status\":0,\"type\":4,\"global\":true,\"list\":[" + row + "]}");
        Assert.Equal(MessageConst.SC_GET_LEADER_BOARD, sc.messageName);
        // Injects the reply directly, as if it had arrived from the socket.
        ConnectionManager.ReceiverMessage(sc);
        Loop.Step();
        LeaderBoardItem item = Svc.Board("listGlobal").Single();
        Assert.Equal("GUEST", item.textName.text);
        Assert.Equal("7", item.textTotalStar.text);
        Assert.True(item.viewTotalStar.activeSelf);
        Assert.Equal(new Color(1f, 1f, 0.1f), item.textRank.color);
        // An error status shows the generic fetch-failure toast and leaves the current single row
        // in place.
        ConnectionManager.ReceiverMessage(JsonConvert.DeserializeObject<SCGetLeaderBoard>("{\"status\":2,\"msg\":\"down\"}"));
        Loop.Step();
        Assert.Equal("Cannot fetch data from server!", Svc.ToastText());
        Assert.Single(Svc.Board("listGlobal"));

        Game.Do("click DialogLeaderBoardPrefab/dialog/btnClose");
        Loop.Step();
        // Closing the dialog removes its handler, so delivering the same reply again reaches no
        // one.
        Assert.Equal(0, Handlers(MessageConst.SC_GET_LEADER_BOARD));
        ConnectionManager.ReceiverMessage(sc);
        var logs = Svc.Capture();
        try
        {
            ConnectionManager.SendMessage(new UnknownOut());
            // Sending a message type with no registered name logs a missing-key error; both
            // wordings of that error are accepted.
            Assert.Contains(logs, l => l.Contains("KeyNotFoundException") || l.Contains("not present"));
        }
        finally
        {
            Svc.Release(logs);
        }
        Game.GoTo(EScene.SELECT_LEVEL);
    }

    /// <summary>
    /// A message type with no name mapping, used to provoke the lookup error.
    /// </summary>
    public class UnknownOut : MessageOut
    {
    }

    [Fact]
    public void LeaderBoardName_SixToTwentyLettersDigitsUnderscoreOrSpace()
    {
        Game.GoTo(EScene.HOME);
        string name = GameManager.me.name;
        try
        {
            int? action = null;
            new DialogEditName(a => action = a).IgnoreEffectOpen().Show();
            Loop.Step();
            // Rejected names: 5 characters, 21 characters, punctuation, accented letters, and
            // empty. Each must leave the name unchanged and clear the input.
            foreach (string bad in new[] { "abcde", "abcdefghij0123456789x", "name-01!", "Tên_người", "" })
            {
                Game.Do("type DialogEditNamePrefab/dialog/inputName " + bad);
                Game.Do("click DialogEditNamePrefab/dialog/btnOk");
                Assert.Equal(ScriptLocalization.invalid_name_content, Svc.ToastText());
                Assert.Equal(name, GameManager.me.name);
                Assert.Equal("", Host.Find("DialogEditNamePrefab/dialog/inputName").GetComponent<UnityEngine.UI.InputField>().text);
            }
            Assert.Null(action);
            // Accepted names: 6 characters with an underscore, and exactly 20 characters with
            // spaces.
            foreach (string good in new[] { "abc_ef", "Abc 0123456789_xyz Z" })
            {
                Game.Do("type DialogEditNamePrefab/dialog/inputName " + good);
                Game.Do("click DialogEditNamePrefab/dialog/btnOk");
                Assert.Equal(good, GameManager.me.name);
                Assert.Equal(DialogEditName.ACTION_OK, action);
                Assert.Equal(ScriptLocalization.successfully, Svc.ToastText());
                Assert.Null(Host.Find("DialogEditNamePrefab"));
                action = null;
                // A successful save closes the dialog, so it is reopened for the next name.
                new DialogEditName(a => action = a).IgnoreEffectOpen().Show();
                Loop.Step();
            }
        }
        finally
        {
            GameManager.me.name = name;
            Game.GoTo(EScene.SELECT_LEVEL);
        }
    }

    [Fact]
    public void Ads_StoppedByRemoveAdsAndServerSwitchButUnpaidByDefault()
    {
        var logs = Svc.Capture();
        try
        {
            Game.GoTo(EScene.HOME);
            Game.Do("click btnAddCoin");
            Loop.Run(0.5f);
            Svc.Click(Svc.Row(ScriptLocalization.remove_ads).btnBuy.gameObject);
            Loop.Run(0.1f);
            Assert.Equal(ScriptLocalization.buy_iap_fail, Svc.ToastText());
            // The store rejects purchases unless one is approved, so ads stay fully on.
            Assert.Equal(new[] { true, true }, AdsShown(logs));

            Game.Do("click btnAddCoin");
            Loop.Run(0.5f);
            // Approves only the next purchase, so later purchases fail again.
            UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchase();
            Svc.Click(Svc.Row(ScriptLocalization.remove_ads).btnBuy.gameObject);
            Loop.Run(0.1f);
            Assert.Equal(ScriptLocalization.buy_remove_ads_complete, Svc.ToastText());
            // Removing ads hides the banner and interstitial, but the rewarded video still pays.
            Assert.Equal(new[] { false, true }, AdsShown(logs));

            // Clears the remove-ads flag so that only the server switch explains the next result.
            AntiCheatPref.SetInt("pref_remove_ads", 0);
            ConnectionManager.ReceiverMessage(JsonConvert.DeserializeObject<SCInitSession>("{\"status\":0,\"appConfig\":{\"useAds\":0}}"));
            Assert.Equal(new[] { false, false }, AdsShown(logs));
            // With the server switch off, the video also fails and reports the failure.
            Assert.Equal(ScriptLocalization.get_reward_fail, Svc.ToastText());
        }
        finally
        {
            Svc.Release(logs);
            AntiCheatPref.SetInt("pref_remove_ads", 0);
            AdsManager.serverDisableAll = false;
            ConnectionManager.ReceiverMessage(JsonConvert.DeserializeObject<SCInitSession>("{\"status\":0,\"appConfig\":{\"useAds\":1}}"));
            ISManager.Instance.LoadInterstitial();
            ISManager.Instance.LoadVideoReward();
            Game.GoTo(EScene.SELECT_LEVEL);
        }
    }

    // On HOME: whether the banner and the achievement-exit interstitial showed, and whether the video paid.
    static bool[] AdsShown(List<string> logs)
    {
        // Leaving and re-entering HOME re-runs the banner logic on a cleared log.
        Game.GoTo(EScene.SELECT_LEVEL);
        lock (logs) logs.Clear();
        Game.GoTo(EScene.HOME);
        Game.Do("click btnAchievement");
        Loop.Run(0.5f);
        Game.Do("click DialogAchievementPrefab/dialog/btnClose");
        Loop.Run(0.1f);
        long coin = GameManager.me.coin;
        Game.Do("click btnVideoReward");
        Loop.Run(0.1f);
        bool paid = GameManager.me.coin == coin + 50;
        // Gives back whatever the video paid, so repeated calls do not accumulate coin.
        GameManager.me.UpdateCoin(coin - GameManager.me.coin);
        Assert.Equal(paid, logs.Contains("MobileAds: show RewardBasedVideoAd"));
        lock (logs)
        {
            bool banner = logs.Any(l => l.StartsWith("MobileAds: banner"));
            // Banner and interstitial are asserted to appear together, so a single flag reports
            // both.
            Assert.Equal(banner, logs.Contains("MobileAds: show InterstitialAd"));
            return new[] { banner, paid };
        }
    }
}
