/*
 * Sends gameplay and rewarded-video analytics events to Firebase Analytics and forwards each level
 * and video event to GAManager for GameAnalytics. InitFirebase starts an asynchronous dependency
 * check. Its continuation sets the shared firebaseInitialized flag and logs a login event when
 * Firebase is available. Every level and video method reads that flag and sends nothing to either
 * service until it is true, so events fired before the check finishes are dropped rather than
 * queued. Each event carries one integer parameter, either the level number or a completion value.
 */
using System;
using System.Threading.Tasks;
using Firebase;
using Firebase.Analytics;
using UnityEngine;

public class FirebaseManager
{
    /// <summary>
    /// Set from the dependency-check continuation and read by every event method; it is false until
    /// the check reports Available, and set to false again when it reports anything else.
    /// </summary>
    private static bool firebaseInitialized;

    public static void InitFirebase()
    {
        FirebaseManager._InitFirebase();
    }

    private static void _InitFirebase()
    {
        try
        {
            // The check runs asynchronously and this method returns at once, so the flag changes
            // some time after InitFirebase returns; the continuation may run on a thread-pool
            // thread.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(delegate(Task<DependencyStatus> task)
            {
                // Reading Result does not block here, because the task has already completed when
                // the continuation runs.
                DependencyStatus result = task.Result;
                if (result == DependencyStatus.Available)
                {
                    FirebaseManager.firebaseInitialized = true;
                    // The login event is sent directly, only after the dependencies resolve, so it
                    // bypasses the flag check the other methods use.
                    FirebaseManager.EventLogin();
                    return;
                }
                FirebaseManager.firebaseInitialized = false;
                AppUtils.Log("Could not resolve all Firebase dependencies: " + result);
            });
        }
        catch (Exception exception)
        {
            // This handler only sees exceptions thrown while starting the check; exceptions raised
            // inside the continuation do not reach it.
            Debug.LogException(exception);
        }
    }

    public static void EventLogin()
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }

    public static void LogLevelStart(int level)
    {
        // Guard shared by every event method: before initialization nothing is sent to Firebase or
        // to GameAnalytics.
        if (!FirebaseManager.firebaseInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("MarioLevelStart", new Parameter[]
        {
            new Parameter("Level", level)
        });
        // Mirrors the same level as a GameAnalytics progression start, so both services record
        // matching level events.
        GAManager.LogLevelStart(level);
    }

    public static void LogLevelFail(int level)
    {
        if (!FirebaseManager.firebaseInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("MarioLevelFail", new Parameter[]
        {
            new Parameter("Level", level)
        });
        GAManager.LogLevelFail(level);
    }

    public static void LogLevelComplete(int level)
    {
        if (!FirebaseManager.firebaseInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("MarioLevelComplete", new Parameter[]
        {
            new Parameter("Level", level)
        });
        GAManager.LogLevelComplete(level);
    }

    public static void WatchVideoRevive(int level)
    {
        if (!FirebaseManager.firebaseInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("MarioWatchVideoRevive", new Parameter[]
        {
            new Parameter("Level", level)
        });
        // The Firebase event carries the level, while the GameAnalytics event records only which
        // screen the video was watched from, here REVIVE.
        GAManager.LogVideoReward(GAManager.LogVideoRewardView.REVIVE);
    }

    public static void WatchVideoRewardHome(int complete)
    {
        if (!FirebaseManager.firebaseInitialized)
        {
            return;
        }
        // The complete value is passed through unchanged as the Complete parameter; the
        // GameAnalytics side does not receive it and logs only the HOME view.
        FirebaseAnalytics.LogEvent("MarioWatchVideoReward", new Parameter[]
        {
            new Parameter("Complete", complete)
        });
        GAManager.LogVideoReward(GAManager.LogVideoRewardView.HOME);
    }

    public static void WatchVideoRewardShop(int complete)
    {
        if (!FirebaseManager.firebaseInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("MarioWatchVideoRewardShop", new Parameter[]
        {
            new Parameter("Complete", complete)
        });
        GAManager.LogVideoReward(GAManager.LogVideoRewardView.SHOP);
    }

    public static void WatchVideoStartReward(int complete)
    {
        if (!FirebaseManager.firebaseInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("MarioWatchVideoStartReward", new Parameter[]
        {
            new Parameter("Complete", complete)
        });
        GAManager.LogVideoReward(GAManager.LogVideoRewardView.HOME_REWARD);
    }

    public static void WatchVideoLevelCompleteReward(int complete)
    {
        if (!FirebaseManager.firebaseInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("MarioWatchVideoLevelCompleteReward", new Parameter[]
        {
            new Parameter("Complete", complete)
        });
        GAManager.LogVideoReward(GAManager.LogVideoRewardView.LEVEL_COMPLETE_REWARD);
    }

    public static void WatchVideoRewardEndGame(int complete, bool gameover = false)
    {
        if (!FirebaseManager.firebaseInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("MarioWatchVideoRewardEndGame", new Parameter[]
        {
            new Parameter("Complete", complete)
        });
        // The gameover flag only chooses the GameAnalytics view: true logs GAMEOVER, false, the
        // default, logs GAMEWIN; the Firebase event is the same either way.
        if (gameover)
        {
            GAManager.LogVideoReward(GAManager.LogVideoRewardView.GAMEOVER);
            return;
        }
        GAManager.LogVideoReward(GAManager.LogVideoRewardView.GAMEWIN);
    }
}
