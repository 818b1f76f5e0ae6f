/*
 * Static game-wide state and progress storage. It holds the current scene, the selected level, the
 * carried power-up flags and the loaded user. It also stores per-level unlock, star and high-score
 * records in AntiCheatPref, under keys built from a prefix plus the level number. Init must run
 * before me is read, and the update methods only ever raise stored values.
 */
using System;
using UnityEngine;

public class GameManager
{
    public static GameScene game;
    public static int selectedLevel;
    public static bool isBig = false;
    public static bool isBullet = false;
    public static bool isStar = false;
    public static User me;

    public static void Init()
    {
        try
        {
            // A default user is assigned first so that me is set even when nothing is saved. If
            // loading throws, the error is logged and the default stays.
            me = new User();
            User user = User.LoadFromLocal();
            if (user != null)
            {
                me = user;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    public static int GetLastLevelUnlock()
    {
        // Debug builds report 1000 so every level is open; release builds default to 1 when
        // nothing is stored.
        if (Debug.isDebugBuild)
            return 1000;

        return AntiCheatPref.GetInt("pref_last_level_unlock", 1);
    }

    public static void SetLastLevelUnlock(int level)
    {
        AntiCheatPref.SetInt("pref_last_level_unlock", level);
    }

    public static int GetNumStar(int level)
    {
        return AntiCheatPref.GetInt("pref_num_star_level_" + level, 0);
    }

    public static int GetTotalStar()
    {
        int totalStar = 0;
        int lastLevelUnlock = GameManager.GetLastLevelUnlock();
        // Stars are summed from level 1 through the last unlocked level, so locked levels are not
        // counted.
        for (int i = 1; i <= lastLevelUnlock; i++)
        {
            totalStar += GetNumStar(i);
        }
        return totalStar;
    }

    public static void UpdateNumStar(int level, int numStar)
    {
        // Only a better result is written: stored 2 and a new 3 saves 3, while a new 1 leaves 2.
        if (GetNumStar(level) < numStar)
        {
            AntiCheatPref.SetInt("pref_num_star_level_" + level, numStar);
        }
    }

    public static void UnlockNextLevel(int level)
    {
        int nextLevel = GetNextLevel(level);
        // Unlocking only moves forward, so replaying an earlier level never locks later ones.
        if (nextLevel > GameManager.GetLastLevelUnlock())
        {
            GameManager.SetLastLevelUnlock(nextLevel);
        }
    }

    public static int GetNextLevel(int level)
    {
        // 80 is treated as the last level, so its next level is itself.
        if (level == 80) return level;
        return level + 1;
    }

    public static int GetHighScore(int level)
    {
        return AntiCheatPref.GetInt("pref_highscore_level_" + level, 0);
    }

    public static int GetTotalScore()
    {
        int totalScore = 0;
        int lastLevelUnlock = GetLastLevelUnlock();
        for (int i = 1; i <= lastLevelUnlock; i++)
        {
            totalScore += GetHighScore(i);
        }
        return totalScore;
    }


    /// <summary>
    /// Returns the best score after the update. Stored 1200 with score 900 returns 1200 unchanged,
    /// while score 1500 is saved and returned.
    /// </summary>
    public static int UpdateScore(int level, int score)
    {
        int highscore = GetHighScore(level);
        if (highscore < score)
        {
            highscore = score;
            AntiCheatPref.SetInt("pref_highscore_level_" + level, score);
        }
        return highscore;
    }

    public static int GetLastLevelPlay()
    {
        return AntiCheatPref.GetInt("pref_last_level_play", 1);
    }

    public static void SetLastLevelPlay(int level)
    {
        AntiCheatPref.SetInt("pref_last_level_play", level);
    }
}
