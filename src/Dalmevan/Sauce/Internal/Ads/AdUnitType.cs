/*
 * The three kinds of ad unit: banner, interstitial and rewarded video.
 */
namespace Dalmevan.Sauce.Internal.Ads
{
    internal enum AdUnitType
    {
        Banner,
        Interstitial,
        RewardedVideo
    }
}
