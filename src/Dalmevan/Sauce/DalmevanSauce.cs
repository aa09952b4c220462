/*
 * The game reaches the ads, analytics, consent and billing wrappers through this class. Most calls
 * first run Init. On its first call, Init hands the ad unit ids to DalmevanAds, then starts the
 * mediation and the ad requests; the _initialized flag makes every later call return at once.
 * OnGameStarted and RequestGdprApplicability go straight through without Init. Purchases go to
 * Billing, and the result comes back through OnPurchaseResult, which acts on the premium product
 * and the revive product.
 */
using System;
using Dalmevan.Sauce.Internal;
using Dalmevan.Sauce.Internal.Ads;
using Dalmevan.Sauce.Internal.Analytics;
using Dalmevan.Sauce.Internal.GDPR;
using Dalmevan.Sauce.Internal.IAP;
using Store;

/// <summary>
/// The publisher SDK's entry point for the game. The SDK starts itself on the first ad-related call.
/// </summary>
public static class DalmevanSauce
{
    private const string TAG = "DalmevanSauce";

    private const string kReviveLifeProductId = "com.evtator.colorroad.buy_revive_life";

    private const string kCrossPromoAdUnit = "crosspromo";

    /// <summary>
    /// Ad unit ids for the banner, interstitial and rewarded video, passed to DalmevanAds on the
    /// first Init.
    /// </summary>
    private static readonly AdUnits _adUnits = new AdUnits
    {
        BannerAdUnit = "banner-unit",
        InterstitialAdUnit = "interstitial-unit",
        RewardedVideoAdUnit = "rewarded-unit"
    };

    /// <summary>
    /// Set before the ad calls below, so they run at most once while the app runs.
    /// </summary>
    private static bool _initialized;

    /// <summary>The A/B test cohort, set by the host; empty for the control group.</summary>
    public static string PlayerCohort { get; set; } = string.Empty;

    private static void Init()
    {
        if (_initialized)
        {
            return;
        }

        _initialized = true;
        DalmevanAds.Init(_adUnits);
        DalmevanAds.InitializeMopub();
        DalmevanAds.RequestTouTiaoAds();
    }

    public static string GetPlayerCohort()
    {
        // The setter accepts null, so null is read back as empty.
        return PlayerCohort ?? string.Empty;
    }

    public static void ShowBanner(Action<float> onBannerDisplayed)
    {
        // Asked before Init, so that on the first call the request is kept and replayed once the ads
        // exist: MoPub reports itself initialized at once, but the ads are only created a few frames
        // later.
        DalmevanAds.ShowBanner(onBannerDisplayed);
        Init();
    }

    public static void SetInterstitialAdsDisplayConditions(int delayInSecondsBeforeFirstInterstitialAd,
        int delayInSecondsBetweenInterstitialAds, int maxGamesBetweenInterstitialAds)
    {
        Init();
        DalmevanAds.SetInterstitialAdsDisplayConditions(delayInSecondsBeforeFirstInterstitialAd,
            delayInSecondsBetweenInterstitialAds, maxGamesBetweenInterstitialAds);
    }

    public static void ShowCrossPromo()
    {
        Init();
        // The unit is requested just before it is shown, and the close result is only logged.
        MoPubAndroid.RequestAd(kCrossPromoAdUnit);
        MoPubAndroid.ShowAd(kCrossPromoAdUnit, closed => DalmevanLog.Log(TAG, $"Cross promo closed: {closed}"));
    }

    public static void OnGameStarted()
    {
        DalmevanAnalytics.OnGameStarted();
    }

    public static void OnGameFinished(int score)
    {
        Init();
        DalmevanAds.OnGamePlayed();
        DalmevanAnalytics.OnGameFinished(score);
    }

    public static void RequestGdprApplicability(Action<bool> callback)
    {
        // With a null callback nothing is called; otherwise the answer is passed before this
        // method returns.
        callback?.Invoke(DalmevanGDPR.IsGdprApplicable());
    }

    public static void ShowInterstitial(Action onComplete)
    {
        Init();
        DalmevanAds.ShowInterstitial(onComplete);
    }

    public static bool IsRewardedVideoAvailable()
    {
        Init();
        return DalmevanAds.IsRewardedVideoAvailable();
    }

    public static void ShowRewardedVideo(Action<bool> onComplete)
    {
        Init();
        DalmevanAds.ShowRewardedVideo(onComplete);
    }

    public static void Purchase(string productId)
    {
        Init();
        Billing.Purchase(productId, OnPurchaseResult);
    }

    private static void OnPurchaseResult(string productId, bool paid)
    {
        // An unpaid result is only logged, and nothing is granted.
        if (!paid)
        {
            DalmevanLog.Log(TAG, $"Purchase of {productId} was not paid");
            return;
        }

        DalmevanLog.Log(TAG, $"Purchase of {productId} approved");
        // Premium turns off banners and interstitials, and the revive product tells the end state
        // to grant the revive. Any other paid product id is only logged.
        if (productId == DalmevanPremium.PremiumProductId)
        {
            DalmevanPremium.SetPremium();
            DalmevanAds.DisableBannerAndInterstitial();
        }
        else if (productId == kReviveLifeProductId)
        {
            GameController.Instance.gamestateEnd.OnBuyReviveLifeSuccess();
        }
    }
}
