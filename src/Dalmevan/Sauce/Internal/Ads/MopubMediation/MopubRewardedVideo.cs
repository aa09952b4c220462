/*
 * Wraps a MoPub rewarded video unit. On construction it requests an ad; IsLoaded asks whether it
 * is ready, and Show plays it and passes the watched flag to OnComplete's subscribers.
 */
namespace Dalmevan.Sauce.Internal.Ads.MopubMediation
{
    internal class MopubRewardedVideo : RewardedVideoAd
    {
        private readonly string _adUnit;
        private readonly bool _autoLoad;

        /// <param name="autoLoad">Request a new ad after each show.</param>
        public MopubRewardedVideo(string adUnit, bool autoLoad)
        {
            _adUnit = adUnit;
            _autoLoad = autoLoad;
            MoPubAndroid.RequestAd(_adUnit);
        }

        public override bool IsLoaded()
        {
            return MoPubAndroid.IsAdReady(_adUnit);
        }

        public override void Show()
        {
            MoPubAndroid.ShowAd(_adUnit, completed =>
            {
                // With autoLoad, the next video is requested before the subscribers run, so one is
                // already loading for the next show.
                if (_autoLoad)
                {
                    MoPubAndroid.RequestAd(_adUnit);
                }
                RaiseComplete(completed);
            });
        }

        public override void Destroy()
        {
            MoPubAndroid.HideAd(_adUnit);
        }
    }
}
