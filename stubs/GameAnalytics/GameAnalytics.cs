// Stand-in for the GameAnalytics SDK: records each progression and design event in memory and prints
// one line per event instead of sending it.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        /// <summary>Every event sent so far, as "Status:progression" or "design:eventName".</summary>
        public static readonly List<string> Events = new List<string>();

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Events.Add(progressionStatus + ":" + progression01);
            UnityEngine.Debug.Log(string.Format("[GameAnalytics] progression {0} {1}", progressionStatus, progression01));
        }

        public static void NewDesignEvent(string eventName)
        {
            Events.Add("design:" + eventName);
            UnityEngine.Debug.Log("[GameAnalytics] design " + eventName);
        }
    }
}
