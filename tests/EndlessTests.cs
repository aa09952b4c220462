/*
 * Tests an endless run through typed commands: Start ends the ready state and closes the tutorial,
 * touch hits a coloured platform, and GameLogic.Dead true kills the player, with a 1.5-second wait
 * before a GameStateEnd handler is called. Checks read sound, analytics, prefs and exception lines
 * from the log, screen dumps through Screen, the last status line through Status, and probed
 * fields. Some tests share one prefs file between launches, or read it from disk afterwards, to
 * see what the game saved.
 */
using System.Linq;
using Xunit;

/// <summary>
/// An endless run from the ready screen to its end.
/// </summary>
public class EndlessTests
{
    const string Start = "call GameStateReady.End; call UITutorial.OnClose; ";

    /// <summary>
    /// Splitting yields one more piece than there are matches, so 2 pieces means 1 occurrence.
    /// </summary>
    static int Count(string text, string part)
    {
        return text.Split(part).Length - 1;
    }

    [Fact]
    public void TheTutorialShowsOncePerInstallAndItsCloseStartsTheRun()
    {
        // Shared prefs, so the second launch knows the tutorial was already shown.
        string prefs = Launch.Prefs();
        // Screen 0 comes before OnClose (tutorial, READY) and screen 1 after it (ingame, PLAYING).
        string first = Launch.Run("call GameStateReady.End; screen; call UITutorial.OnClose; screen", "--prefs", prefs);
        string second = Launch.Run("call GameStateReady.End; screen", "--prefs", prefs);

        Assert.Contains("[sound] gameBG", first);
        Assert.Contains("PLAYGAMES=1", first);
        Assert.Contains("[tutorial]", first.Screen(0));
        Assert.Contains("state=READY", first.Screen(0));
        Assert.Contains("[ingame]", first.Screen(1));
        Assert.Contains("state=PLAYING", first.Screen(1));
        Assert.DoesNotContain("[tutorial]", second.Screen());
        Assert.Contains("state=PLAYING", second.Screen());
    }

    [Fact]
    public void TheUiSkinCohortStartsTheRunAfterItsCameraAnimation()
    {
        // Screens are dumped after 1 and 2 seconds of waiting following GameStateReady.End.
        string output = Launch.Run("call GameStateReady.End; wait 1; screen; wait 1; screen", "--cohort", "CHANGE_UI_SKIN");

        Assert.DoesNotContain("[tutorial]", output.Screen(0));
        // Index 1 of the split is the log between the first and second wait, where no PLAYGAMES
        // write may appear.
        Assert.DoesNotContain("PLAYGAMES", output.Split("> wait 1\n")[1]);
        Assert.Contains("[tutorial]", output.Screen(1));
        Assert.Contains("PLAYGAMES=1", output);
    }

    [Fact]
    public void APlatformMakesThePlayerJumpTakeItsColourAndScoreOnce()
    {
        // One Red touch comes before Start and two after it. Three trigger entries yield only one
        // jump sound, one vibration and a score of 1. The probes show that the sphere takes the
        // tag Red and the city takes city_mat1.
        string output = Launch.Run("touch Red; " + Start + "touch Red; touch Red; wait 0.2; screen", false,
            new[] { "sphere/GameObject.tag", "city/MeshRenderer.material" });

        Assert.Equal(3, Count(output, "JumpBox.OnTriggerEnter"));
        Assert.Equal(1, Count(output, "[sound] jumpRed"));
        Assert.Equal(1, Count(output, "[vibrate]"));
        Assert.Contains("textPoint: \"1\"", output.Screen());
        Assert.Contains("textPoint: \"+1\"", output.Screen());
        Assert.Contains("score=1", output.Status());
        Assert.Contains("[probe] sphere/GameObject.tag = Red", output);
        Assert.Contains("[probe] city/MeshRenderer.material = Skin1.city_mat1", output);
    }

    [Fact]
    public void EveryRoadEndJoinsTheNextRoadAndShowsItsNumber()
    {
        // After 2.3 seconds ROAD 1 is shown, and 2.2 seconds later ROAD 2 with track=2. Dying and
        // TryAgain then raise no exception and leave OriginNormal active.
        string output = Launch.Run(Start + "wait 2.3; screen; wait 2.2; screen; call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnTryAgain; wait 0.1", false,
            new[] { "OriginNormal/GameObject.activeSelf" });
        // Two deaths, first with TryAgain and then with GoMain, run once plainly and once in
        // CHANGE_UI_SKIN, where the probed track start is OriginTest.
        string leave = Start + "wait 2.5; call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnTryAgain; wait 2.5; call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnGoMain; wait 1";
        string main = Launch.Run(leave, false, new[] { "OriginNormal/GameObject.activeSelf" });
        string uiSkin = Launch.Run(leave, false, new[] { "OriginTest/GameObject.activeSelf" }, "--cohort", "CHANGE_UI_SKIN");

        Assert.Contains("Text: \"ROAD 1\"", output.Screen(0));
        Assert.Contains("Text: \"ROAD 2\"", output.Screen(1));
        Assert.Contains("track=2", output.Screen(1));
        Assert.Equal(2, Count(output, "[sound] newRoad"));
        Assert.DoesNotContain("[exception]", output);
        Assert.Contains("[probe] OriginNormal/GameObject.activeSelf = True", output);
        Assert.Contains("[probe] OriginNormal/GameObject.activeSelf = True", main);
        Assert.Contains("[probe] OriginTest/GameObject.activeSelf = True", uiSkin);
    }

    [Fact]
    public void MilestonesFollowTheBestAverageAndPreviousScores()
    {
        // Saved history: best 2, previous 1, and two average entries of 1 each.
        string history = "BestScore=2; PreviousScore=1; AverageScoreIndex=2; AverageScore1=1; AverageScore2=1";
        string touches = "touch Red; wait 0.6; touch Red; wait 0.6; touch Red; wait 1.2; screen";
        // The three spaced touches pass the saved best, so the plain run shows fxNewBest and no
        // above-average or above-previous effect.
        string plain = Launch.Run(Start + touches, "--prefs", Launch.Prefs(history.Split("; ")));
        // In HIGH_SCORE, screen 0 after the second touch shows fxNewBestRainbow, and by screen 1
        // only fxNewBestRainbowText remains.
        string highScore = Launch.Run(Start + "touch Red; wait 0.6; touch Red; wait 0.1; screen; wait 0.5; touch Red; wait 1.2; screen",
            "--prefs", Launch.Prefs(history.Split("; ")), "--cohort", "HIGH_SCORE");
        // ABOVE_AVERAGE_ABOVE_PREVIOUS shows both fxAboveAverage and fxAbovePrevious.
        string above = Launch.Run(Start + touches, "--prefs", Launch.Prefs(history.Split("; ")), "--cohort", "ABOVE_AVERAGE_ABOVE_PREVIOUS");

        Assert.Contains("[fxNewBest(Clone)]", plain.Screen());
        Assert.DoesNotContain("[fxAbove", plain.Screen());
        Assert.Contains("[fxNewBestRainbow(Clone)]", highScore.Screen(0));
        Assert.Contains("[fxNewBestRainbowText(Clone)]", highScore.Screen(1));
        Assert.DoesNotContain("[fxNewBestRainbow(Clone)]", highScore.Screen(1));
        Assert.Contains("[fxAboveAverage(Clone)]", above.Screen());
        Assert.Contains("[fxAbovePrevious(Clone)]", above.Screen());
    }

    [Fact]
    public void DeathShowsTheResultAndTheBestScoreOutlivesTheReload()
    {
        // Average history holds one entry, 5, at index 1.
        string prefs = Launch.Prefs("AverageScoreIndex=1", "AverageScore1=5");
        // One touch, then death: screen 0 is the end screen and screen 1 the ready screen after
        // GoMain.
        string output = Launch.Run(Start + "touch Red; wait 2.5; call GameLogic.Dead true; wait 1.5; screen; call GameStateEnd.OnGoMain; wait 1; screen", "--prefs", prefs);
        // The prefs file after the launch, in the key, tab, i, tab, value form that Launch.Prefs
        // writes.
        string saved = System.IO.File.ReadAllText(prefs);

        string end = output.Screen(0);
        Assert.Contains("[end]", end);
        Assert.Contains("textScore: \"1\"", end);
        Assert.Contains("textBest: \"BEST 1\"", end);
        Assert.Contains("newBest", end);
        Assert.Contains("textTrack: \"ROAD 1\"", end);
        Assert.Contains("[GameAnalytics] progression Complete ENDLESS_1", output);
        Assert.Contains("[GameAnalytics] design ROAD_0001", output);
        Assert.Contains("[GameAnalytics] design POINT_00000_00020", output);
        Assert.Contains("textBest: \"BEST 1\"", output.Screen(1));
        Assert.Contains("textStar: \"1\"", output.Screen(1));
        // The score 1 is stored as AverageScore2 and the index moves from 1 to 2.
        Assert.Contains("AverageScore2\ti\t1", saved);
        Assert.Contains("AverageScoreIndex\ti\t2", saved);
        Assert.Contains("PreviousScore\ti\t1", saved);
        Assert.Contains("BestScore\ti\t1", saved);
    }

    [Fact]
    public void ARewardedVideoRevivesTheRunAtItsSpeed()
    {
        // After 11 seconds the run is on road 5, and the rewarded revive resumes at follow speed
        // 22.
        string output = Launch.Run(Start + "wait 11; call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnRevive; screen", false,
            new[] { "Player/SplineFollower.followSpeed" });

        Assert.Contains("[ad] rewarded-unit shown", output);
        Assert.Contains("USEREVIVE=1", output);
        Assert.Contains("[GameAnalytics] design REVIVE_ROAD0005", output);
        Assert.Contains("state=PLAYING", output.Status());
        Assert.Contains("[probe] Player/SplineFollower.followSpeed = 22", output);
    }

    [Fact]
    public void ALifeOrTenCoinsReviveAndTooFewShowANotice()
    {
        // Reaches the end screen; later deaths reuse it without the Start prefix.
        string die = Start + "call GameLogic.Dead true; wait 1.5; ";
        // With 25 coins and approved purchases: revive by coin, die again, buy lives, revive by
        // life. Two revives are logged, and ReviveLife ends at 9, one below the 10 the purchase
        // shows.
        string rich = Launch.Run(die + "call GameStateEnd.OnReviveByCoin; screen; " + die.Replace(Start, "") +
            "call GameStateEnd.OnBuyReviveLife; call GameStateEnd.OnReviveByLife; screen; call GameInfo.get_ReviveLife", true, new string[0],
            "--prefs", Launch.Prefs("Coin=25"));
        // With 9 coins, revive by coin shows Not Enough Coin. After MsgBox.OnNo, revive by life
        // with no lives shows Not Enough Life and the state stays END.
        string poor = Launch.Run(die + "call GameStateEnd.OnReviveByCoin; screen; call MsgBox.OnNo; call GameStateEnd.OnReviveByLife; screen",
            "--prefs", Launch.Prefs("Coin=9"));

        Assert.Contains("state=PLAYING", rich.Screen(0));
        Assert.Contains("state=PLAYING", rich.Screen(1));
        Assert.Contains("USEREVIVE=2", rich);
        Assert.EndsWith("=> 9\n", rich);
        Assert.Contains("textMsg: \"Not Enough Coin\"", poor.Screen(0));
        Assert.Contains("textMsg: \"Not Enough Life\"", poor.Screen(1));
        Assert.Contains("state=END", poor.Screen(1));
    }

    [Fact]
    public void BuyingReviveLivesGivesNothingUnpaidAndTenWhenTheStoreApproves()
    {
        // Dies and opens the revive-life purchase; the buy popup is dumped by screen.
        string commands = Start + "call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnBuyReviveLife; screen";
        // Without approval the purchase is logged unpaid. The success handler and both setters
        // follow, three ArgumentException lines appear, and get_ReviveLife still returns 0.
        string unpaid = Launch.Run(commands + "; call GameStateEnd.OnBuyReviveLifeSuccess; call GameInfo.set_ReviveLife 99; call PlayerPrefs.SetInt ReviveLife 99; " +
            "call GameInfo.get_ReviveLife");
        // The same commands with approvePurchases true show the success message, 10 lives and the
        // revive-by-life option.
        string paid = Launch.Run(commands, true, new string[0]);

        Assert.Contains("[store] purchase com.evtator.colorroad.buy_revive_life: unpaid", unpaid);
        Assert.Contains("buyReviveLife", unpaid.Screen());
        Assert.DoesNotContain("Success to purchase", unpaid);
        Assert.Equal(3, Count(unpaid, "[exception] ArgumentException"));
        Assert.EndsWith("=> 0\n", unpaid);
        Assert.Contains("textMsg: \"Success to purchase!\"", paid.Screen());
        Assert.Contains("textCurrentReviveLife: \"10\"", paid.Screen());
        Assert.Contains("reviveByLife", paid.Screen());
    }

    [Fact]
    public void TryAgainGoesStraightIntoPlayAndGoMainBackToTheReadyScreen()
    {
        // 0.1 seconds after TryAgain the in-game screen is up with no ready screen, and 2.5
        // seconds later the track is back at 1. GoMain shows the ready screen with a fade and a
        // star count of 2.
        string output = Launch.Run(Start + "wait 2.5; call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnTryAgain; wait 0.1; screen; wait 2.5; screen; " +
            "call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnGoMain; wait 0.1; screen");

        Assert.Contains("[ingame]", output.Screen(0));
        Assert.DoesNotContain("[ready]", output.Screen(0));
        Assert.Contains("track=1", output.Screen(1));
        Assert.Contains("[ready]", output.Screen(2));
        Assert.Contains("[fade]", output.Screen(2));
        Assert.Contains("textStar: \"2\"", output.Screen(2));
    }

    [Fact]
    public void ForceNoAdsSkipsTheInterstitialOnce()
    {
        // ForceNoAds is set before the first run; of the two TryAgain transitions only one begins
        // an interstitial, while Main loads three times, once at boot and once per retry.
        string output = Launch.Run("call GameInfo.set_ForceNoAds true; " + Start + "call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnTryAgain; wait 1; " +
            "call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnTryAgain; wait 1");

        Assert.Equal(1, Count(output, "On DalmevanSauce.ShowInterstitial Begin"));
        Assert.Equal(3, Count(output, "[scene] Main"));
    }

    [Fact]
    public void PauseFreezesTheRunInGreyAndTryAgainResumesIt()
    {
        // A pause lasting 5 seconds shows the pause screen, plays no newRoad sound and sets
        // grayscale to 1.
        string paused = Launch.Run(Start + "wait 0.5; pause; wait 5; screen", false, new[] { "Main Camera/GrayScale.ScaleAmount" });
        // OnPause then OnTryAgain resumes the run: newRoad plays within 2 seconds and grayscale
        // returns to 0.
        string resumed = Launch.Run(Start + "wait 0.5; call GameStateInGame.OnPause; wait 5; call GameStateInGame.OnTryAgain; wait 2; screen", false,
            new[] { "Main Camera/GrayScale.ScaleAmount" });
        // A pause on the ready screen shows no pause screen.
        string ready = Launch.Run("pause; screen");

        Assert.Contains("[pause]", paused.Screen());
        Assert.DoesNotContain("newRoad", paused);
        Assert.Contains("[probe] Main Camera/GrayScale.ScaleAmount = 1", paused);
        Assert.DoesNotContain("[pause]", resumed.Screen());
        Assert.Contains("[sound] newRoad", resumed);
        Assert.Contains("[probe] Main Camera/GrayScale.ScaleAmount = 0", resumed);
        Assert.DoesNotContain("[pause]", ready.Screen());
    }
}
