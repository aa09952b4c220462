namespace Dalmevan.Sauce.Internal.Ads.MopubMediation
{
    internal class MopubInterstitial : InterstitialAd
    {
        private readonly string _adUnit;
        private readonly bool _autoLoad;

        /// <param name="autoLoad">Request a new ad after each show.</param>
        public MopubInterstitial(string adUnit, bool autoLoad)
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
            MoPubAndroid.ShowAd(_adUnit, closed =>
            {
                if (_autoLoad)
                {
                    MoPubAndroid.RequestAd(_adUnit);
                }
                // The caller's flow goes on whether or not an ad was seen.
                RaiseComplete();
            });
        }

        public override void Destroy()
        {
            MoPubAndroid.HideAd(_adUnit);
            OnComplete = null;
        }
    }
}
