/*
 * Wraps GameAnalytics calls. Level start, complete and fail become progression events named
 * "Level" plus the number, and rewarded-video views become one design event whose value is the
 * view's enum position.
 */
using GameAnalyticsSDK;

public class GAManager
{
    /// <summary>
    /// Declaration order sets the number LogVideoReward sends (HOME is 0, REVIVE is 2,
    /// LEVEL_COMPLETE_REWARD is 6), so reordering or inserting members changes recorded values.
    /// </summary>
    public enum LogVideoRewardView
    {
        HOME,
        SHOP,
        REVIVE,
        GAMEOVER,
        GAMEWIN,
        HOME_REWARD,
        LEVEL_COMPLETE_REWARD
    }

    public static void LogLevelStart(int level)
    {
        // For example, level 12 produces the progression id "Level12".
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level" + level);
    }

    public static void LogLevelComplete(int level)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level" + level);
    }

    public static void LogLevelFail(int level)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level" + level);
    }

    public static void LogVideoReward(GAManager.LogVideoRewardView view)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Watch Video Reward", (float)view);
    }
}
