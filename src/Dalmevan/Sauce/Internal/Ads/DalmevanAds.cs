/*
 * Manages banner, interstitial and rewarded video ads through a single static entry point, with
 * the MoPub SDK as the main source and toutiaoAd as a fallback for full-screen and rewarded ads.
 * The expected order is Init to store ad unit ids, then InitializeMopub; once the SDK reports
 * ready, RequestAds builds one ad object per stored unit. Before that point, ad unit changes and
 * banner show or hide requests are kept in static fields and replayed later. Premium users get no
 * banner or interstitial, while rewarded video stays available.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Dalmevan.Sauce.Internal.Ads.MopubMediation;
using Dalmevan.Sauce.Internal.Analytics;
using Dalmevan.Sauce.Internal.GDPR;
using Dalmevan.Sauce.Internal.IAP;
using UnityEngine;

// ReSharper disable InconsistentNaming

namespace Dalmevan.Sauce.Internal.Ads
{
	internal static class DalmevanAds
	{
		#region Constants

		private const string TAG = "DalmevanAds";

		#endregion

		#region Fields

		/// <summary>
		/// Null until the SDK is initialized and a non-empty banner unit is set with Mopub
		/// mediation; ShowBanner and HideBanner do nothing while it is null.
		/// </summary>
		private static BannerAd _bannerAd;

		private static InterstitialAd _interstitialAd;

		private static RewardedVideoAd _rewardedVideoAd;

		/// <summary>
		/// Gates interstitials by time and games played; Init creates a default one only if none
		/// exists, so conditions set earlier through SetInterstitialAdsDisplayConditions are kept.
		/// </summary>
		private static InterstitialAdDisplayConditions _interstitialAdDisplayConditions;

		/// <summary>
		/// Chooses between creating ad objects now and only storing unit ids for later, in
		/// SetAdUnit, ShowBanner and HideBanner.
		/// </summary>
		private static bool _isSdkInitialized;
		
		/// <summary>
		/// Tracks whether Show was last called without a matching Hide, so repeated ShowBanner or
		/// HideBanner calls are ignored.
		/// </summary>
		private static bool _bannerShown = false;

		/// <summary>
		/// Pending banner request made before SDK init; RequestAds honours it and clears it
		/// together with _bannerCallback.
		/// </summary>
		private static bool _bannerShouldShow;
		
		private static Action<float> _bannerCallback;
		
		/// <summary>
		/// Store desired adUnits until MoPub SDK is available.
		/// </summary>
		private static string _bannerAdUnit;
		private static string _interstitialAdUnit;
		private static string _rewardedVideoAdUnit;

		/// <summary>
		/// Starts as the enum default and becomes Mopub in Init; the Update methods only build ad
		/// objects for Mopub.
		/// </summary>
		private static MediationType _currentMediationType;
		
		private const string kMediationType = "DalmevanAds_MediationType";
		#endregion

		#region Public methods.

		public static void InitializeMopub()
		{
			// The SDK needs one ad unit id, so the first non-empty one is used in the order
			// banner, interstitial, rewarded; with banner "" and interstitial "X", "X" is passed.
			// Init must have run first or all three are null.
			var adUnit = _bannerAdUnit;

			if (string.IsNullOrEmpty(adUnit))
			{
				adUnit = _interstitialAdUnit;
			}

			if (string.IsNullOrEmpty(adUnit))
			{
				adUnit = _rewardedVideoAdUnit;
			}

			DalmevanLog.Log(TAG, $"Initializing Mopub with adUnit: {adUnit}");
			// The handler is attached before the SDK is started so the ready event can be caught.
			MoPubManager.OnSdkInitializedEvent += OnSdkInitialized;
			MoPubAndroid.InitializeSdk(new MoPubBase.SdkConfiguration {AdUnitId = adUnit});
		}

		private static void OnSdkInitialized(string adUnit)
		{
			// Detaching makes the setup below run only once per subscription.
			MoPubManager.OnSdkInitializedEvent -= OnSdkInitialized;

			DalmevanLog.Log(TAG, $"Mopub Initialized");

			DalmevanLog.Log(TAG,
				$"Granting consent to MoPub: applicable: {DalmevanGDPR.IsGdprApplicable()} - consent: {DalmevanGDPR.HasAdsConsent()}");
			// Consent is passed on only where GDPR applies; otherwise the SDK keeps its own
			// default.
			if (DalmevanGDPR.IsGdprApplicable())
			{
				SetConsent(DalmevanGDPR.HasAdsConsent());
			}

			// Must be set before RequestAds runs so SetAdUnit creates ad objects instead of only
			// storing ids.
			_isSdkInitialized = true;

			DalmevanSauceBehaviour.InvokeCoroutine(RequestAds());
		}

		private static IEnumerator RequestAds()
		{
			// Waits 0.1 seconds, then one frame between each ad type, so the three ad objects are
			// not all created in the same frame.
			yield return new WaitForSeconds(0.1f);
			SetAdUnit(AdUnitType.Banner, _bannerAdUnit);
			yield return null;
			SetAdUnit(AdUnitType.Interstitial, _interstitialAdUnit);
			yield return null;
			SetAdUnit(AdUnitType.RewardedVideo, _rewardedVideoAdUnit);
			yield return null;
			// Replays a ShowBanner call made before init; by now _bannerAd exists if a banner unit
			// was set.
			if (_bannerShouldShow)
			{
				DalmevanLog.Log(TAG, $"Showing banner called before initialization ...");
				ShowBanner(_bannerCallback);
				_bannerShouldShow = false;
				_bannerCallback = null;
			}
		}

		public static void RequestTouTiaoAds()
		{
			// Asks the fallback provider to load its full-screen, banner and rewarded ads; it is
			// independent of MoPub init.
			toutiaoAd.LoadFullScreenVideoAd();//加载全屏视频（插屏
			toutiaoAd.LoadNativeNannerAd();//加载横幅广告
			toutiaoAd.LoadRewardAd();//加载激励式视频
		}

		public static void Init(AdUnits adUnits)
		{
			DalmevanLog.Log(TAG, $"Initializing Ads with: {adUnits.BannerAdUnit}, {adUnits.InterstitialAdUnit}, {adUnits.RewardedVideoAdUnit}");
			_bannerAdUnit = adUnits.BannerAdUnit;
			_interstitialAdUnit = adUnits.InterstitialAdUnit;
			_rewardedVideoAdUnit = adUnits.RewardedVideoAdUnit;

			if (_interstitialAdDisplayConditions == null)
			{
				_interstitialAdDisplayConditions = new InterstitialAdDisplayConditions();
			}

			_currentMediationType = MediationType.Mopub;
		}

		public static MediationType GetCurrentMediation()
		{
			// After Init the value is already Mopub and is returned as is; the stored choice below
			// is only read while no mediation has been set.
			if (_currentMediationType == MediationType.None)
			{
				MediationType mediationType;
				if (!PlayerPrefs.HasKey(kMediationType))
				{
					DalmevanLog.Log(TAG, "DalmevanAds: First time app launch, selecting mediation...");
					// Range with int bounds excludes the upper bound, so 0 or 1 is saved once and
					// reused on later launches.
					var rand = UnityEngine.Random.Range(0, 2);
					PlayerPrefs.SetInt(kMediationType, rand);
				}

				mediationType = (MediationType) PlayerPrefs.GetInt(kMediationType, 0);
				DalmevanLog.Log(TAG, "DalmevanAds: Current mediation: " + mediationType);
				_currentMediationType = mediationType;
			}

			return _currentMediationType;
		}

		internal static void SetAdUnit(AdUnitType adUnitType, string adUnit)
		{
			// After init the unit takes effect at once by destroying and rebuilding the ad object.
			if (_isSdkInitialized)
			{
				DalmevanLog.Log(TAG, $"Mopub is initialized - Setting {adUnitType} adunit {adUnit}");

				if (adUnitType == AdUnitType.Banner && !DalmevanPremium.IsPremium())
				{
					UpdateBannerAdUnit(adUnit);
				}
				else if (adUnitType == AdUnitType.Interstitial && !DalmevanPremium.IsPremium())
				{
					UpdateInterstitialAdUnit(adUnit);
				}
				else if (adUnitType == AdUnitType.RewardedVideo)
				{
					UpdateRewardedVideoAdUnit(adUnit);
				}
			}
			else
			{
				// Before init the id is only stored for RequestAds; for a premium user, banner and
				// interstitial ids are not stored at all.
				if (adUnitType == AdUnitType.Banner && !DalmevanPremium.IsPremium())
				{
					_bannerAdUnit = adUnit;
				}
				else if (adUnitType == AdUnitType.Interstitial && !DalmevanPremium.IsPremium())
				{
					_interstitialAdUnit = adUnit;
				}
				else if (adUnitType == AdUnitType.RewardedVideo)
				{
					_rewardedVideoAdUnit = adUnit;
				}

				DalmevanLog.Log(TAG, $"Mopub is not initialized. Ignoring ad unit {adUnitType} {adUnit}");
			}
		}

		public static void SetInterstitialAdsDisplayConditions(int delayInSecondsBeforeFirstInterstitialAd,
			int delayInSecondsBetweenInterstitialAds, int maxGamesBetweenInterstitialAds)
		{
			// Replaces the whole conditions object, so counters held by the old one are not
			// carried over.
			_interstitialAdDisplayConditions = new InterstitialAdDisplayConditions(delayInSecondsBeforeFirstInterstitialAd, delayInSecondsBetweenInterstitialAds, maxGamesBetweenInterstitialAds);
		}

		internal static string GetAdConditionsState()
		{
			if (_interstitialAdDisplayConditions == null)
				return "Ads not initialized";
			return _interstitialAdDisplayConditions.GetCurrentStateToString();
		}

		public static void ShowBanner(Action<float> onBannerDisplayed)
		{
			if (DalmevanPremium.IsPremium())
			{
				DalmevanLog.Log(TAG, $"User is premium, not displaying banner");
				return;
			}

			// A request made before init is remembered with its callback and replayed by
			// RequestAds.
			if (!_isSdkInitialized)
			{
				DalmevanLog.Log(TAG, $"Banner will show after MoPub init");
				_bannerShouldShow = true;
				_bannerCallback = onBannerDisplayed;
				return;
			}

			if (_bannerAd == null)
			{
				DalmevanLog.Log(TAG, $"No registered banner ad unit.");
				return;
			}

			if (_bannerShown)
			{
				DalmevanLog.Log(TAG, $"Banner is already showing");
				return;
			}

			_bannerShown = true;

			if (onBannerDisplayed != null)
			{
				// The callback is added to the ad's OnAdShown event.
				_bannerAd.OnAdShown += onBannerDisplayed;
			}
			DalmevanLog.Log(TAG, $"Showing banner ...");
			_bannerAd.Show();
		}

		public static void HideBanner()
		{
			// Cancels a pending pre-init show request.
			if (!_isSdkInitialized)
			{
				DalmevanLog.Log(TAG, $"Banner will no longer show after MoPub init");
				_bannerShouldShow = false;
				_bannerCallback = null;
				return;
			}

			if (_bannerAd == null)
			{
				DalmevanLog.Log(TAG, $"No registered banner ad unit.");
				return;
			}
			if (!_bannerShown)
			{
				DalmevanLog.Log(TAG, $"Banner is not displayed");
				return;
			}

			_bannerShown = false;

			DalmevanLog.Log(TAG, $"Hiding banner ...");
			_bannerAd.Hide();
		}

		public static bool IsBannerShowing()
		{
			return _bannerShown;
		}

		internal static bool IsInterstitialAvailable()
		{
			// True if either the MoPub interstitial is loaded or the fallback full-screen video
			// is.
			return (_interstitialAd != null && _interstitialAd.IsLoaded()) || toutiaoAd.IsFullScreenVideoLoaded();
		}

		public static void ShowInterstitial(Action onComplete)
		{
			if (DalmevanPremium.IsPremium())
			{
				DalmevanLog.Log(TAG, $"User is premium, not displaying interstitial");
			}
			else if (_interstitialAd == null && !toutiaoAd.IsFullScreenVideoLoaded())
			{
				DalmevanLog.Log(TAG, $"No registered interstitial ad unit.");
			}
			else if (!_interstitialAdDisplayConditions.AreConditionsMet())
			{
				DalmevanLog.Log(TAG, $"Interstitial ad display conditions not met.");
			}
			else if (_interstitialAd != null && _interstitialAd.IsLoaded())
			{
				DalmevanLog.Log(TAG, $"Displaying an interstitial ad ...");
				// The conditions object is told on completion so the interval before the next
				// interstitial starts from the end of this one.
				_interstitialAd.OnComplete += _interstitialAdDisplayConditions.InterstitialDisplayed;
				if (onComplete != null)
				{
					_interstitialAd.OnComplete += onComplete;
				}
				DalmevanAnalytics.OnFsShown();
				_interstitialAd.Show();
				// Returns here so onComplete runs when the ad completes, not at once.
				return;
			}
			else if (toutiaoAd.IsFullScreenVideoLoaded())
			{
				Action onFallbackComplete = _interstitialAdDisplayConditions.InterstitialDisplayed;
				// Combining the delegates calls the conditions update first, then onComplete; a
				// null onComplete leaves only the first.
				toutiaoAd.ShowFullScreenVideoAd(onFallbackComplete + onComplete);
				return;
			}
			else
			{
				DalmevanLog.Log(TAG, $"Interstitial ad is not loaded yet.");
			}

			// Any path that showed nothing calls onComplete right away so the caller can go on.
			onComplete?.Invoke();
		}

		public static bool IsRewardedVideoAvailable()
		{
			return (_rewardedVideoAd != null && _rewardedVideoAd.IsLoaded()) || toutiaoAd.IsRewardAdLoaded();
		}

		public static void ShowRewardedVideo(Action<bool> onComplete)
		{
			if (_rewardedVideoAd == null){
				DalmevanLog.Log(TAG, "No registered rewarded video ad unit.");
			}
			else
			{
				if (_rewardedVideoAd.IsLoaded())
				{
					DalmevanLog.Log(TAG, "Displaying a rewarded video ad ...");
					// Rewarded views are also reported to the interstitial conditions.
					_rewardedVideoAd.OnComplete += _interstitialAdDisplayConditions.RewardedVideoDisplayed;
					if (onComplete != null)
						_rewardedVideoAd.OnComplete += onComplete;
					DalmevanAnalytics.OnRvShown();
					_rewardedVideoAd.Show();
					return;
				}
				else
					DalmevanLog.Log(TAG, $"Rewarded video ad is not loaded yet.");
			}
			
			// Reached when MoPub has no unit or no loaded ad; with no fallback ad either, the
			// caller gets false.
			if (toutiaoAd.IsRewardAdLoaded())
			{
				toutiaoAd.ShowRewardAd(onComplete);
			}
			else
			{
				onComplete?.Invoke(false);
			}
		}

		/// <summary>
		/// Counts a finished game towards the interstitial conditions; does nothing before Init.
		/// </summary>
		public static void OnGamePlayed()
		{
			if (_interstitialAdDisplayConditions != null)
			{
				_interstitialAdDisplayConditions.GamePlayed();
			}
		}

		private static void UpdateBannerAdUnit(string adUnit)
		{
			// The old ad is destroyed first so a changed or cleared unit never leaves two ad
			// objects alive.
			if (_bannerAd != null)
			{
				_bannerAd.Destroy();
				_bannerAd = null;
			}

			// Check there is a new ad unit
			if (string.IsNullOrEmpty(adUnit))
			{
				DalmevanLog.Log(TAG, $"Banner ad unit is empty, no banners will be fetched or displayed.");
				return;
			}

			// For any mediation other than Mopub the field stays null.
			if (_currentMediationType == MediationType.Mopub)
			{
				_bannerAd = new MopubBanner(adUnit);
			}
		}

		private static void UpdateInterstitialAdUnit(string adUnit)
		{
			if (_interstitialAd != null)
			{
				_interstitialAd.Destroy();
				_interstitialAd = null;
			}

			// Check there is a new ad unit
			if (string.IsNullOrEmpty(adUnit))
			{
				DalmevanLog.Log(TAG, "Interstitial ad unit is empty, no interstitial ad will be fetched or displayed.");
				return;
			}

			if (_currentMediationType == MediationType.Mopub)
			{
				_interstitialAd = new MopubInterstitial(adUnit, true);
			}
		}

		private static void UpdateRewardedVideoAdUnit(string adUnit)
		{
			if (_rewardedVideoAd != null)
			{
				_rewardedVideoAd.Destroy();
				_rewardedVideoAd = null;
			}

			// Check there is a new ad unit
			if (string.IsNullOrEmpty(adUnit))
			{
				DalmevanLog.Log(TAG, "Rewarded video ad unit is empty, no rewarded video ad will be fetched or displayed.");
				return;
			}

			if (_currentMediationType == MediationType.Mopub)
			{
				_rewardedVideoAd = new MopubRewardedVideo(adUnit, true);
			}
		}

		/// <summary>
		/// Rewarded video is left untouched; _bannerShown is reset so a later banner can be shown
		/// again.
		/// </summary>
		public static void DisableBannerAndInterstitial()
		{
			if (_bannerAd != null)
			{
				_bannerAd.Destroy();
				_bannerAd = null;
				_bannerShown = false;
			}

			if (_interstitialAd != null)
			{
				_interstitialAd.Destroy();
				_interstitialAd = null;
			}
		}

		/// <summary>
		/// Forwards the ads consent choice to MoPub, granting it when true and revoking it when
		/// false.
		/// </summary>
		public static void SetConsent(bool consent)
		{
			if (consent)
				MoPubAndroid.PartnerApi.GrantConsent();
			else
				MoPubAndroid.PartnerApi.RevokeConsent();
		}
		#endregion
	}
}
