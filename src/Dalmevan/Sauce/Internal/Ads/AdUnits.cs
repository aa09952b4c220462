namespace Dalmevan.Sauce.Internal.Ads
{
    /// <summary>The ad unit ids handed to DalmevanAds.Init.</summary>
    internal class AdUnits
    {
        public string BannerAdUnit;
        public string InterstitialAdUnit;
        public string RewardedVideoAdUnit;
    }
}
