using System;
using UnityEngine;

namespace Dalmevan.Sauce.Internal.Ads
{
    /// <summary>
    /// Decides whether an interstitial may be shown: enough time since launch, enough time since the last
    /// interstitial or rewarded video, and enough games played since the last interstitial.
    /// </summary>
    internal class InterstitialAdDisplayConditions
    {
        private readonly int _delayBeforeFirst;
        private readonly int _delayBetween;
        private readonly int _gamesBetween;

        // Time.realtimeSinceStartup of the last ad; 0 (launch) while none was shown.
        private float _lastAdTime;
        private int _gamesPlayed;

        public InterstitialAdDisplayConditions() : this(30, 30, 2)
        {
        }

        public InterstitialAdDisplayConditions(int delayInSecondsBeforeFirstInterstitialAd,
            int delayInSecondsBetweenInterstitialAds, int maxGamesBetweenInterstitialAds)
        {
            _delayBeforeFirst = delayInSecondsBeforeFirstInterstitialAd;
            _delayBetween = delayInSecondsBetweenInterstitialAds;
            _gamesBetween = maxGamesBetweenInterstitialAds;
        }

        private float SecondsSinceLastAd { get { return Time.realtimeSinceStartup - _lastAdTime; } }

        public bool AreConditionsMet()
        {
            return Time.realtimeSinceStartup >= _delayBeforeFirst && SecondsSinceLastAd >= _delayBetween &&
                   _gamesPlayed >= _gamesBetween;
        }

        public void InterstitialDisplayed()
        {
            _lastAdTime = Time.realtimeSinceStartup;
            _gamesPlayed = 0;
        }

        public void RewardedVideoDisplayed(bool completed)
        {
            _lastAdTime = Time.realtimeSinceStartup;
        }

        public void GamePlayed()
        {
            _gamesPlayed++;
        }

        public string GetCurrentStateToString()
        {
            return FormattableString.Invariant(
                $"since launch {Time.realtimeSinceStartup:0.0}/{_delayBeforeFirst}s, since last ad {SecondsSinceLastAd:0.0}/{_delayBetween}s, games {_gamesPlayed}/{_gamesBetween}");
        }
    }
}
