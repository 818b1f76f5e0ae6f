// Stand-in for GameAnalytics (GameAnalyticsSDK): progression and design events recorded in a list and logged.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined = 0, Start = 1, Complete = 2, Fail = 3 }

    public static class GameAnalytics
    {
        // Every event, e.g. "Progression Start Level1", "Design Watch Video Reward 2".
        public static readonly List<string> Events = new List<string>();

        public static void Initialize() => Debug.Log("GameAnalytics: Initialize");

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
            => Record("Progression " + progressionStatus + " " + progression01);

        public static void NewDesignEvent(string eventName) => Record("Design " + eventName);

        public static void NewDesignEvent(string eventName, float eventValue)
            => Record("Design " + eventName + " " + eventValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

        static void Record(string entry)
        {
            lock (Events) Events.Add(entry);
            Debug.Log("GameAnalytics: " + entry);
        }
    }
}
