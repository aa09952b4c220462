/*
 * Runs scripted sessions through Launch.Run and checks the logged text for interstitial, rewarded,
 * banner, cross-promo, consent and premium behaviour. Each script is a semicolon-separated list of
 * calls and waits. Results cuts the output at every echoed ShowInterstitial call and turns each
 * piece into a verdict, so one run yields one verdict per Show.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Ads through DalmevanSauce and the publisher SDK's DalmevanAds.
/// </summary>
public class AdsTests
{
    const string Game = "call DalmevanSauce.OnGameFinished 0; ";
    const string Show = "call DalmevanSauce.ShowInterstitial null; ";

    /// <summary>
    /// Skip(1) drops the text before the first Show. Each remaining piece runs up to the next Show,
    /// and a piece with neither marker becomes ?. The first test's script holds eight Show calls,
    /// so it gets eight verdicts.
    /// </summary>
    static string[] Results(string output)
    {
        return output.Split("> call DalmevanSauce.ShowInterstitial null\n").Skip(1)
            .Select(r => r.Contains("[ad] interstitial-unit shown") ? "shown" : r.Contains("conditions not met") ? "not met" : "?").ToArray();
    }

    [Fact]
    public void AnInterstitialWaitsForTheFirstDelayTheDelayBetweenAndTheGamesBetween()
    {
        string output = Launch.Run(Game + Game + Show + "wait 30; " + Show + Game + Game + Show + "wait 31; " + Show + Show + "wait 31; " + Game + Show +
            Game + "call DalmevanSauce.ShowRewardedVideo null; " + Show + "wait 31; " + Show);

        Assert.Equal(new[] { "not met", "shown", "not met", "shown", "not met", "not met", "not met", "shown" }, Results(output));
        Assert.Contains("[ad] rewarded-unit shown", output);
    }

    [Fact]
    public void TheSdkStartsOnceShowsTheBannerAndCrossPromoAndAsksNoConsentWhereGdprDoesNotApply()
    {
        string output = Launch.Run("call DalmevanSauce.IsRewardedVideoAvailable; call GameStateReady.End; call UITutorial.OnClose; call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnGoMain; wait 1");

        // Splitting on a marker and subtracting one counts how often it occurs. One marker gives
        // two pieces, so the SDK must start exactly once.
        Assert.Equal(1, output.Split("[MoPub] SDK initialized").Length - 1);
        Assert.Contains("Banner will show after MoPub init", output);
        Assert.Contains("[ad] banner-unit shown", output);
        Assert.Contains("applicable: False - consent: False", output);
        Assert.DoesNotContain("[MoPub] consent", output);
        Assert.Equal(2, output.Split("[ad] crosspromo shown").Length - 1);
        Assert.Contains("IsRewardedVideoAvailable\n=> True", output);
        Assert.Contains("[GameAnalytics] design DALMEVAN_GAME_FINISHED_0", output);
    }

    [Fact]
    public void APremiumPurchaseTheStoreApprovesEndsBannersAndInterstitialsButNotRewardedVideos()
    {
        string unpaid = Launch.Run("call DalmevanSauce.Purchase com.evtator.colorroad.premium; wait 31; " + Game + Game + Show);
        // This run differs from unpaid only by the true argument and an empty probe list, and it
        // is the only run expected to end up premium.
        string paid = Launch.Run("call DalmevanSauce.Purchase com.evtator.colorroad.premium; wait 31; " + Game + Game + Show +
            "call DalmevanSauce.ShowBanner null; call DalmevanSauce.ShowRewardedVideo null", true, new string[0]);
        // Only text after the ShowBanner call is checked below, because the banner-unit marker may
        // already appear earlier in the run.
        string afterPurchase = paid.Split("> call DalmevanSauce.ShowBanner null").Last();

        Assert.Contains("[ad] interstitial-unit shown", unpaid);
        Assert.Contains("[MoPub] banner-unit hidden", paid);
        Assert.Contains("User is premium, not displaying interstitial", paid);
        Assert.Contains("User is premium, not displaying banner", afterPurchase);
        Assert.DoesNotContain("[ad] banner-unit shown", afterPurchase);
        Assert.Contains("[ad] rewarded-unit shown", afterPurchase);
    }
}
