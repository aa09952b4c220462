/*
 * Each method sends one GameAnalytics design event with a fixed name; only the finish event
 * carries data.
 */
using GameAnalyticsSDK;

namespace Dalmevan.Sauce.Internal.Analytics
{
    internal static class DalmevanAnalytics
    {
        public static void OnFsShown()
        {
            GameAnalytics.NewDesignEvent("DALMEVAN_FS_SHOWN");
        }

        public static void OnRvShown()
        {
            GameAnalytics.NewDesignEvent("DALMEVAN_RV_SHOWN");
        }

        public static void OnGameStarted()
        {
            GameAnalytics.NewDesignEvent("DALMEVAN_GAME_STARTED");
        }

        public static void OnGameFinished(int score)
        {
            // The score is part of the event name, so finishing with a score of 12 sends
            // DALMEVAN_GAME_FINISHED_12.
            GameAnalytics.NewDesignEvent("DALMEVAN_GAME_FINISHED_" + score);
        }
    }
}
