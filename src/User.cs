/*
 * Player profile holding coins, purchased boosts and play totals, saved as JSON under a local
 * preference key. Each change method updates a field, saves locally and calls CheckToUpdateRemote.
 * That method sends a CSSavePlayerInfo snapshot to the server on every fourth change since the
 * last send and otherwise marks a remote update as pending; SCSavePlayerInfo clears the mark when
 * the server replies. The Use methods spend one boost in memory only, without saving or syncing.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

public class User
{
    public string playerId;
    public string name;
    public long coin = 0;
    public int buyPower, buyBullet, buyShowHiddenBlock;
    public int numKilledEnemy = 0;
    public int numBreakedBrick = 0;
    public long numCollectedCoin = 0;
    /// <summary>
    /// numUpdate is static, so Json.NET does not serialize it and it restarts at 0 each run; it is
    /// shared by all User instances.
    /// </summary>
    public static int numUpdate = 0;
    public const int NUM_NEED_UPDATE_REMOTE = 3;

    public void SetNeedUpdateRemote(bool need)
    {
        // Stored as 1 or 0 in preferences, so a pending update survives restarts until a server
        // reply clears it.
        AntiCheatPref.SetInt("pref_need_update_remote", need ? 1 : 0);
    }

    public bool GetNeedUpdateRemote()
    {
        if (AntiCheatPref.GetInt("pref_need_update_remote", 0) == 1)
            return true;
        return false;
    }

    public void UpdateGameParam(int dKilledEnemy, int dBreakBrick, int dCollectedCoin)
    {
        this.numKilledEnemy += dKilledEnemy;
        this.numBreakedBrick += dBreakBrick;
        this.numCollectedCoin += dCollectedCoin;
        SaveToLocal();
        CheckToUpdateRemote();
    }

    public void UpdateCoin(long dCoin)
    {
        this.coin += dCoin;
        SaveToLocal();
        CheckToUpdateRemote();

        EventManager.PushEvent(new UpdateCoinEvent());
    }

    public void BuyPower(int dPower = 1)
    {
        this.buyPower += dPower;
        SaveToLocal();
        CheckToUpdateRemote();

        EventManager.PushEvent(new UpdateBuyEvent());
    }

    public void BuyBullet(int dBullet = 1)
    {
        this.buyBullet += dBullet;
        SaveToLocal();
        CheckToUpdateRemote();
        EventManager.PushEvent(new UpdateBuyEvent());
    }

    public void BuyShowHiddenBlock()
    {
        this.buyShowHiddenBlock++;
        SaveToLocal();
        CheckToUpdateRemote();
        EventManager.PushEvent(new UpdateBuyEvent());
    }

    private void CheckToUpdateRemote()
    {
        // Starting from 0, the first three calls raise numUpdate to 1, 2 and 3 and mark an update
        // pending. The fourth call finds 3, resets the counter and sends the snapshot.
        if (numUpdate == NUM_NEED_UPDATE_REMOTE)
        {
            numUpdate = 0;
            // The pending flag is not cleared here; it stays set until SCSavePlayerInfo handles
            // the reply.
            SaveToRemote();
        }
        else
        {
            numUpdate++;
            SetNeedUpdateRemote(true);
        }
    }

    public bool UsePower()
    {
        // Spends one power only if any remain. The change reaches storage only at the next
        // SaveToLocal.
        if (buyPower > 0)
        {
            buyPower--;
            return true;
        }
        return false;
    }

    public bool UseBullet()
    {
        if (buyBullet > 0)
        {
            buyBullet--;
            return true;
        }
        return false;
    }

    public bool UseShowHiddenBlock()
    {
        if (buyShowHiddenBlock > 0)
        {
            buyShowHiddenBlock--;
            return true;
        }
        return false;
    }
    public void SaveToLocal(bool updateRemote = true)
    {
        // Serializes every public instance field; the static counter and the constant are left
        // out.
        AntiCheatPref.SetString("pref_me", JsonConvert.SerializeObject(this));
    }

    public static User LoadFromLocal()
    {
        var userInfoJson = AntiCheatPref.GetString("pref_me");
        // A missing or empty stored profile returns null rather than a default User.
        if (userInfoJson != null && userInfoJson.Length > 0)
        {
            return (User)JsonConvert.DeserializeObject(userInfoJson, typeof(User));
        }
        return null;
    }

    public void SaveToRemote()
    {
        CSSavePlayerInfo csSavePlayerInfo = new CSSavePlayerInfo();
        csSavePlayerInfo.playerId = playerId;
        csSavePlayerInfo.name = name;
        // Platform 1 matches the default that CSInitSession sends.
        csSavePlayerInfo.platform = 1;
        try
        {
            csSavePlayerInfo.appVersion = AppUtils.GetAppVersion();
        }
        catch (Exception e)
        {
            // If reading the app version fails, the error is logged and appVersion stays 0, so the
            // snapshot is still sent.
            Debug.LogException(e);
        }

        csSavePlayerInfo.collectedCoin = numCollectedCoin;
        csSavePlayerInfo.destroyedBlock = numBreakedBrick;
        csSavePlayerInfo.killedEnemy = numKilledEnemy;
        csSavePlayerInfo.buyPower = buyPower;
        csSavePlayerInfo.buyBullet = buyBullet;
        csSavePlayerInfo.buyShowHiddenBlock = buyShowHiddenBlock;
        csSavePlayerInfo.coin = coin;
        // Score, star and unlock totals are read from GameManager, not from this object.
        csSavePlayerInfo.totalScore = GameManager.GetTotalScore();
        csSavePlayerInfo.totalStar = GameManager.GetTotalStar();
        csSavePlayerInfo.lastLevelUnlock = GameManager.GetLastLevelUnlock();

        ConnectionManager.SendMessage(csSavePlayerInfo);
    }

    public bool EnoughCoin(long coin)
    {
        return this.coin >= coin;
    }
}
