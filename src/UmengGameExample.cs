/*
 * Starts Umeng analytics when the object starts, with logging only in debug builds.
 */
using UnityEngine;
using Umeng;

public class UmengGameExample : MonoBehaviour
{
    void Start()
    {
        Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "umeng");
        Analytics.SetLogEnabled(Debug.isDebugBuild);
    }

    void OnGUI()
    { }
}
