// Stand-in for the Toutiao ad SDK wrapper: each Load marks that ad loaded, and showing a loaded ad
// prints a line, uses the ad up and calls back at once (a rewarded ad reports it was watched).
using System;
using UnityEngine;

public static class toutiaoAd
{
    static bool fullScreenVideoLoaded, rewardAdLoaded;

    public static void LoadFullScreenVideoAd()
    {
        fullScreenVideoLoaded = true;
        Debug.Log("[toutiao] full-screen video loaded");
    }

    /// <summary>Nothing here shows a native banner, so loading one only prints.</summary>
    public static void LoadNativeNannerAd() { Debug.Log("[toutiao] native banner loaded"); }

    public static void LoadRewardAd()
    {
        rewardAdLoaded = true;
        Debug.Log("[toutiao] reward ad loaded");
    }

    public static bool IsFullScreenVideoLoaded() { return fullScreenVideoLoaded; }

    public static void ShowFullScreenVideoAd(Action onComplete)
    {
        if (!fullScreenVideoLoaded)
        {
            Debug.Log("[toutiao] no full-screen video loaded");
            return;
        }
        fullScreenVideoLoaded = false;
        Debug.Log("[toutiao] full-screen video shown");
        onComplete?.Invoke();
    }

    public static bool IsRewardAdLoaded() { return rewardAdLoaded; }

    public static void ShowRewardAd(Action<bool> onComplete)
    {
        if (!rewardAdLoaded)
        {
            Debug.Log("[toutiao] no reward ad loaded");
            onComplete?.Invoke(false);
            return;
        }
        rewardAdLoaded = false;
        Debug.Log("[toutiao] reward ad shown");
        onComplete?.Invoke(true);
    }
}
