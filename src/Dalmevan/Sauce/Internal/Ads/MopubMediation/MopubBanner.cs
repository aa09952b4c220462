/*
 * Wraps a MoPub banner unit. On construction it requests an ad; Show displays it, and Hide hides
 * it and requests the next one.
 */
namespace Dalmevan.Sauce.Internal.Ads.MopubMediation
{
    internal class MopubBanner : BannerAd
    {
        private const float Height = 50f;

        private readonly string _adUnit;

        public MopubBanner(string adUnit)
        {
            _adUnit = adUnit;
            MoPubAndroid.RequestAd(_adUnit);
        }

        public override void Show()
        {
            // The height is reported only when the callback passes true; otherwise the subscribers
            // stay and wait for a later show.
            MoPubAndroid.ShowAd(_adUnit, closed =>
            {
                if (closed)
                {
                    RaiseAdShown(Height);
                }
            });
        }

        /// <summary>A new banner is loaded right away, ready for the next Show.</summary>
        public override void Hide()
        {
            MoPubAndroid.HideAd(_adUnit);
            MoPubAndroid.RequestAd(_adUnit);
        }

        public override void Destroy()
        {
            // Only hides the banner; no new ad is requested.
            MoPubAndroid.HideAd(_adUnit);
        }
    }
}
