// Stand-in for the MoPub ad SDK: initializes at once, loads an ad unit when asked (an ad is ready only
// after a load), "shows" it by printing a line and reports it closed normally. Consent is printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubBase
{
    public struct SdkConfiguration
    {
        public string AdUnitId;
    }
}

public class MoPubAndroid : MoPubBase
{
    static readonly HashSet<string> readyAdUnits = new HashSet<string>();

    public static void InitializeSdk(SdkConfiguration sdkConfiguration)
    {
        Debug.Log("[MoPub] SDK initialized with ad unit " + sdkConfiguration.AdUnitId);
        MoPubManager.RaiseSdkInitialized(sdkConfiguration.AdUnitId);
    }

    public static void RequestAd(string adUnit)
    {
        readyAdUnits.Add(adUnit);
        Debug.Log("[MoPub] loaded " + adUnit);
    }

    public static bool IsAdReady(string adUnit) { return readyAdUnits.Contains(adUnit); }

    /// <summary>Shows a loaded ad and calls onClosed(true) when it is closed; without a loaded ad, onClosed(false).</summary>
    public static void ShowAd(string adUnit, Action<bool> onClosed)
    {
        if (!readyAdUnits.Remove(adUnit))
        {
            Debug.Log("[MoPub] " + adUnit + " is not loaded");
            onClosed?.Invoke(false);
            return;
        }
        Debug.Log("[ad] " + adUnit + " shown");
        onClosed?.Invoke(true);
    }

    public static void HideAd(string adUnit) { Debug.Log("[MoPub] " + adUnit + " hidden"); }

    public static class PartnerApi
    {
        public static void GrantConsent() { Debug.Log("[MoPub] consent granted"); }

        public static void RevokeConsent() { Debug.Log("[MoPub] consent revoked"); }
    }
}

public class MoPubManager
{
    public static event Action<string> OnSdkInitializedEvent;

    internal static void RaiseSdkInitialized(string adUnit) { OnSdkInitializedEvent?.Invoke(adUnit); }
}
