// Stand-in for the Umeng analytics SDK: keeps the app key, channel and log switch it is given and
// prints what it did instead of starting a session.
namespace Umeng
{
    public static class Analytics
    {
        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }
        public static bool LogEnabled { get; private set; }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            UnityEngine.Debug.Log(string.Format("[Umeng] started with app key {0} on channel {1}", appKey, channelId));
        }

        public static void SetLogEnabled(bool value)
        {
            LogEnabled = value;
            UnityEngine.Debug.Log("[Umeng] log enabled: " + value);
        }
    }
}
