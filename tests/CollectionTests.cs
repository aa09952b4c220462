/*
 * Each test launches the game through Launch.Run with typed commands, optional probes and a prefs
 * file or cohort, then reads the printed log: analytics lines, `=> ` return values, `screen` dumps
 * picked out by Screen, and `[probe]` values read after all commands have run. Return values are
 * collected by splitting on "\n=> " and keeping the text up to the next newline, so the order of
 * the calls fixes the order of the expected values, and calls that return nothing add no entry. A
 * prefs file passed to two launches lets the second see what the first saved.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Skins, roads, city colour, popups, HUD effects, sounds, stats, analytics and the
/// leaderboard.
/// </summary>
public class CollectionTests
{
    /// <summary>
    /// Prefix that leaves the ready screen and closes the tutorial; EndlessTests shows this reaches
    /// state=PLAYING, so later commands act on a running game.
    /// </summary>
    const string Start = "call GameStateReady.End; call UITutorial.OnClose; ";

    [Fact]
    public void SettingASkinSavesItAndTheNextSceneIsBuiltInIt()
    {
        // One prefs file is shared by both launches, so the second launch starts from the skin the
        // first one saved.
        string prefs = Launch.Prefs();
        // SetSkin 3 and then UISkin.OnExit rebuild the Main scene, and SetSkin 99 is tried half a
        // second later. Probes run after every command, and a name with no object prints "(none)",
        // so Skin3(Clone) must exist and Skin1(Clone) must be absent.
        string output = Launch.Run("call SkinManager.SetSkin 3; call UISkin.OnExit; wait 0.5; call SkinManager.SetSkin 99", false,
            new[] { "Skin3(Clone)/SkinInfo.skinNumber", "Skin1(Clone)/SkinInfo.skinNumber" }, "--prefs", prefs);
        // A fresh launch with no commands, probing which skin the saved prefs build.
        string next = Launch.Run("", false, new[] { "Skin3(Clone)/SkinInfo.skinNumber" }, "--prefs", prefs);

        Assert.Contains("[GameAnalytics] design USE_SKIN_3", output);
        // Split length minus one counts occurrences: the boot load plus the rebuild after OnExit
        // gives 2.
        Assert.Equal(2, output.Split("[scene] Main").Length - 1);
        Assert.Contains("[probe] Skin3(Clone)/SkinInfo.skinNumber = 3", output);
        Assert.Contains("[probe] Skin1(Clone)/SkinInfo.skinNumber = (none)", output);
        // Skin 99 is refused: no analytics event names it.
        Assert.DoesNotContain("USE_SKIN_99", output);
        Assert.Contains("[probe] Skin3(Clone)/SkinInfo.skinNumber = 3", next);
    }

    [Fact]
    public void SkinsUnlockByTheirMissionAndANewUnlockStaysNewUntilConfirmed()
    {
        // PLAYGAMES=30 is enough progress for several skin missions, which sets what the calls
        // below report.
        string output = Launch.Run("call SkinManager.GetUnlockedCount; call SkinManager.HasNewUnlockSkin; call SkinManager.GetNewUnlockSkinId; " +
            "call SkinManager.ConfirmNewUnlockSkin; call SkinManager.HasNewUnlockSkin; call SkinManager.GetUnlockedCount", "--prefs", Launch.Prefs("PLAYGAMES=30"));
        // A default launch in the NEW_SKINS(V3.7) cohort, where setting skin 33 logs an event
        // named for that cohort.
        string newSkins = Launch.Run("call SkinManager.GetMaxCount; call SkinManager.GetUnlockedCount; call SkinManager.SetSkin 33", "--cohort", "NEW_SKINS(V3.7)");

        // ConfirmNewUnlockSkin prints no return line, so the five values belong to the other five
        // calls: 4 unlocked, 2 pending new unlocks, new skin id 7, 0 pending after confirming, and
        // still 4 unlocked.
        Assert.Equal(new[] { "4", "2", "7", "0", "4" }, output.Split("\n=> ").Skip(1).Select(l => l.Split('\n')[0]));
        // Both the maximum and the unlocked count are 36 in this cohort.
        Assert.Contains("=> 36\n> call SkinManager.GetUnlockedCount\n=> 36", newSkins);
        Assert.Contains("[GameAnalytics] design SET_NEWSKINS_33_SKIN33", newSkins);
    }

    [Fact]
    public void SkinTableRulesDescribeAndMeasureTheMission()
    {
        // PlayerPrefs is set directly in the test process, without Launch; the results change with
        // this value, so the table reads it when asked.
        UnityEngine.PlayerPrefs.SetInt("PLAYGAMES", 15);
        // The expected strings show this table measures PLAYGAMES against a target of 20.
        SkinTable games = new SkinTable(7, 2, 20) { unlockname = "TEST_UNLOCKED_{0}" };
        // 15 of 20 games gives "15/20" and a rate of 15 / 20 = 0.75, neither unlocked nor newly
        // unlocked.
        string before = string.Join("|", games.GetDesc(), games.GetAchieveString(), games.GetAchieveRate(), games.IsUnlocked(), games.IsNewUnlocked("TEST_NEW_{0}"));
        UnityEngine.PlayerPrefs.SetInt("PLAYGAMES", 30);
        // At 30 games the rate is 1 rather than 30 / 20 = 1.5, and the table now counts as both
        // unlocked and newly unlocked.
        string after = string.Join("|", games.GetAchieveRate(), games.IsUnlocked(), games.IsNewUnlocked("TEST_NEW_{0}"));
        // Confirming clears the new flag, which the later assert checks.
        games.ConfirmUnlock("TEST_NEW_{0}");

        Assert.Equal("Play 20 games|15/20|0.75|False|False", before);
        Assert.Equal("1|True|True", after);
        Assert.False(games.IsNewUnlocked("TEST_NEW_{0}"));
        // A table built as (1, 0, 0) does not report a new unlock.
        Assert.False(new SkinTable(1, 0, 0).IsNewUnlocked("TEST_NEW_{0}"));
        // A table built as (1, 12, 3) has an empty description.
        Assert.Equal("", new SkinTable(1, 12, 3).GetDesc());
    }

    [Fact]
    public void TheDailyPopupRevealsTodaysHiddenSkinAndTheDailyUnlockOpensItsSkinAndClearsItsBadge()
    {
        // With PLAYDAYS=2 two new unlocks are pending, and UnlockHiddenSkin 1 brings that down to
        // one. The day-2 popup shows the icons of Skin25 and Skin26 but not Skin27, with the spark
        // effect parented under an Image.
        string output = Launch.Run("call SkinManager.HasNewUnlockSkin; call SkinManager.UnlockHiddenSkin 1; call SkinManager.HasNewUnlockSkin; " +
            "call UIPopupDailyHiddenSkin.Show 2; wait 0.6; screen; call SkinManager.GetUnlockedCount; call SkinManager.UnlockHiddenSkin 3; call SkinManager.GetUnlockedCount",
            false, new[] { "fxSpark(Clone)/Transform.parent" }, "--prefs", Launch.Prefs("PLAYDAYS=2"));

        Assert.Contains("HasNewUnlockSkin\n=> 2\n> call SkinManager.UnlockHiddenSkin 1\n> call SkinManager.HasNewUnlockSkin\n=> 1", output);
        Assert.Contains("Image: [Skin25.icon]", output.Screen());
        Assert.Contains("Image: [Skin26.icon]", output.Screen());
        Assert.DoesNotContain("Skin27.icon", output.Screen());
        Assert.Contains("[probe] fxSpark(Clone)/Transform.parent = Image", output);
        // Unlocking hidden skin 3 raises the unlocked count from 4 to 5.
        Assert.Contains("GetUnlockedCount\n=> 4\n> call SkinManager.UnlockHiddenSkin 3\n> call SkinManager.GetUnlockedCount\n=> 5", output);
    }

    [Fact]
    public void ARoadAppliesItsMaterialToTheTrackAndTheNextRoadWrapsAround()
    {
        // ROADID=15 is saved, but SetSkin 2 puts Road2's road1 material on OriginNormal and
        // SetNextRoad then leaves roadId at 3. GetInfo returns empty text for both 16 and 0.
        string output = Launch.Run("call RoadManager.SetSkin 2; call RoadManager.GetInfo 16; call RoadManager.GetInfo 0; call RoadManager.SetNextRoad", false,
            new[] { "OriginNormal/MeshRenderer.material", "RoadManager/RoadManager.roadId" }, "--prefs", Launch.Prefs("ROADID=15"));
        // Starting from road 15 alone, SetNextRoad wraps around to road 1.
        string wrapped = Launch.Run("call RoadManager.SetNextRoad", false, new[] { "RoadManager/RoadManager.roadId" }, "--prefs", Launch.Prefs("ROADID=15"));

        Assert.Contains("[probe] OriginNormal/MeshRenderer.material = Road2.road1", output);
        Assert.Contains("[probe] RoadManager/RoadManager.roadId = 3", output);
        Assert.Contains("GetInfo 16\n=> \n> call RoadManager.GetInfo 0\n=> \n", output);
        Assert.Contains("[probe] RoadManager/RoadManager.roadId = 1", wrapped);
    }

    [Fact]
    public void TheCityTakesTheNamedColourAndIgnoresOtherNames()
    {
        // Yellow puts city_mat3 of Skin1 on the city.
        string yellow = Launch.Run("call StageManager.ChangeCityColor Yellow", false, new[] { "city/MeshRenderer.material" });
        // Blue is set last, so the probe shows its city_mat4.
        string blue = Launch.Run("call StageManager.ChangeCityColor Purple; call StageManager.ChangeCityColor Blue", false, new[] { "city/MeshRenderer.material" });

        Assert.Contains("[probe] city/MeshRenderer.material = Skin1.city_mat3", yellow);
        Assert.Contains("[probe] city/MeshRenderer.material = Skin1.city_mat4", blue);
    }

    [Fact]
    public void PopupsConfirmCancelAndTheBackKeyClosesTheNewestFirst()
    {
        // Purchases are approved here. The run dies and a revive life is bought through
        // MsgBox.OnYes, then a coin popup and a heart popup open together for screen 0. One
        // ClosePopup must shut the heart popup while the coin popup stays for screen 1. A notice
        // reading hello is on screen 2, and screen 3, taken 1.2 seconds later, shows neither the
        // notice nor a message popup.
        string output = Launch.Run("call GameStateReady.End; call UITutorial.OnClose; call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnBuyReviveLife; call MsgBox.OnYes; " +
            "call UIPopupBuyCoin.Show 5 null; call UIPopupBuyHeart.Show null; screen; call GameInfo.ClosePopup; screen; " +
            "call UIPopupBuyCoin.OnYes; call GameInfo.ClosePopup; call UIChallengeMap.OnResetChallenge; call MsgBox.OnNo; " +
            "call UINotice.Show null hello 0 null; call UINotice.OnClickBanner; wait 1; screen; wait 1.2; screen", true, new string[0]);

        Assert.Contains("textCoin: \"5\"", output.Screen(0));
        Assert.Contains("heart: \"10\"", output.Screen(0));
        Assert.DoesNotContain("[popupBuyHeart]", output.Screen(1));
        Assert.Contains("[popupBuyCoin]", output.Screen(1));
        // At least one ClosePopup returns False, reached after the coin popup's OnYes.
        Assert.Contains("ClosePopup\n=> False", output);
        Assert.Contains("text: \"hello\"", output.Screen(2));
        Assert.DoesNotContain("[notice]", output.Screen(3));
        Assert.DoesNotContain("[msgPopup]", output.Screen(3));
    }

    [Fact]
    public void TheHudShowsEachEffect()
    {
        // Screen 0 is dumped right after every effect call, and the last two screens follow the
        // 1-second and then 1.5-second waits.
        string output = Launch.Run(Start + "call UIInGame.ShowGreat; call UIInGame.ShowAwesome; call UIInGame.ShowMiss; call UIInGame.ShowLap false; " +
            "call UIInGame.ShowPerfect 3 0,0,0; call UIInGame.ShowChallengeGreat 0,0,0; call UIInGame.ShowPerfectSmall 0,0,0; call UIInGame.ShowReviveTimer 3; " +
            "call UIInGame.UpdatePoint 7; screen; call UIInGame.ShowLap true; call UIInGame.HideReviveTimer; wait 1; screen; wait 1.5; screen");

        string effects = output.Screen(0);
        foreach (string fx in new[] { "[fxGreat(Clone)]", "[fxAwesome(Clone)]", "[fxMiss(Clone)]", "Text: \"0 LAP\"", "Text: \"GREAT\"", "textReviveTimer: \"3\"", "textPoint: \"7\"" })
            Assert.Contains(fx, effects);
        // Exactly two fxGood instances are on screen 0.
        Assert.Equal(2, effects.Split("[fxGood(Clone)]").Length - 1);
        Assert.Contains("[fxGainPoint(Clone)]", effects);
        // ShowLap true changes the lap text to FINAL LAP, and HideReviveTimer removes the timer
        // within the second.
        Assert.Contains("Text: \"FINAL LAP\"", output.Screen(1));
        Assert.DoesNotContain("textReviveTimer", output.Screen(1));
        // After 2.5 seconds fxMiss is still shown while fxAwesome has gone.
        Assert.Contains("[fxMiss(Clone)]", output.Screen(2));
        Assert.DoesNotContain("[fxAwesome(Clone)]", output.Screen(2));
    }

    [Fact]
    public void AGainStarShowsItsPointOrWordAndFades()
    {
        // ShowPerfect 3 WOW shows "+3" and the word WOW, ShowPoint 2 later shows "+2", and 1.6
        // seconds after that the added FxGainStar object itself is gone.
        string output = Launch.Run("add FxGainStar; call FxGainStar.ShowPerfect 3 WOW 0,0,0 null false; screen; wait 0.6; call FxGainStar.ShowPoint 2 0,0,0; screen; wait 1.6; screen");

        Assert.Contains("[added] textPoint pos=(320, 12.13, 15) rot=(0, 0, 0) scale=(1, 1, 1) text=\"+3\"", output.Screen(0));
        Assert.Contains("text=\"WOW\"", output.Screen(0));
        Assert.Contains("text=\"+2\"", output.Screen(1));
        Assert.DoesNotContain("[added] FxGainStar", output.Screen(2));
    }

    [Fact]
    public void BallSoundsRiseByColourUntilAJumpAndAreSilentWithSoundOff()
    {
        // Four ball sounds, a jump, and one more ball sound, then a stripe, click and win sound.
        string calls = "call SoundFx.PlayBallFx; call SoundFx.PlayBallFx; call SoundFx.PlayBallFx; call SoundFx.PlayBallFx; call SoundFx.PlayJump; " +
            "call SoundFx.PlayBallFx; call SoundFx.PlayBallStripe; call SoundFx.PlayClick; call SoundFx.PlayChallengeWinning1";
        string output = Launch.Run(calls);
        // UseSound=0 in prefs silences every call.
        string silent = Launch.Run(calls, "--prefs", Launch.Prefs("UseSound=0"));

        // Ball sounds climb ballRed0, 1, 2 and stay at 2; after the jump plays jumpRed, the next
        // ball sound starts again at ballRed0.
        Assert.Equal("ballRed0 ballRed1 ballRed2 ballRed2 jumpRed ballRed0 ballRedStripe click winning1",
            string.Join(" ", output.Split("[sound] ").Skip(1).Select(l => l.Split('\n')[0])));
        Assert.DoesNotContain("[sound]", silent);
    }

    [Fact]
    public void StatsCountPlayDaysOnceADayAndFeedTheAchievementTypes()
    {
        // Two Red touches make GetAchieveGameStat 1 return 2. The run then dies, revives, dies,
        // returns to main, starts a second game and dies again.
        string output = Launch.Run(Start + "touch Red; wait 0.6; touch Red; call GameInfo.GetAchieveGameStat 1; call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnRevive; " +
            "call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnGoMain; wait 0.5; call GameStateReady.End; call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnGoMain; wait 0.5; " +
            "call GameInfo.IsAchievedGameStat PLAYGAMES 2; call GameInfo.IsAchievedGameStat PLAYGAMES 3; " +
            "call GameInfo.GetAchieveGameStat 2; call GameInfo.GetAchieveGameStat 4; call GameInfo.GetAchieveGameStat 5; call GameInfo.GetAchieveGameStat 9; call GameInfo.GetAchieveGameStat 10");

        Assert.Contains("GetAchieveGameStat 1\n=> 2", output);
        // PLAYDAYS is written only once, as 1, across the whole session.
        Assert.Equal(1, output.Split("PLAYDAYS=1").Length - 1);
        Assert.DoesNotContain("PLAYDAYS=2", output);
        // Skip(2) drops the preamble and the first value. Two games were started, so PLAYGAMES 2
        // is achieved and 3 is not, followed by stat types 2, 4, 5, 9 and 10.
        Assert.Equal(new[] { "True", "False", "2", "1", "1", "1", "0" }, output.Split("\n=> ").Skip(2).Select(l => l.Split('\n')[0]));
    }

    [Fact]
    public void EveryLoggedEventReachesAnalyticsAndPointsFallInBuckets()
    {
        // Buckets traced: 5 falls in 0–20, 40 in 20–40, 45 in 40–60, 299 in 250–300 and 345 in
        // 300–400. A race skip of 3 becomes 003 and a revive on road 4 becomes ROAD0004.
        string output = Launch.Run("call GameInfo.LogEventGetPoint 5; call GameInfo.LogEventGetPoint 40; call GameInfo.LogEventGetPoint 45; call GameInfo.LogEventGetPoint 299; " +
            "call GameInfo.LogEventGetPoint 345; call GameInfo.LogEventRaceSkip 3; call GameInfo.LogEventRevive 4; call GameInfo.LogEventChallengeRevive CLASSIC 2");

        foreach (string name in new[] { "POINT_00000_00020", "POINT_00020_00040", "POINT_00040_00060", "POINT_00250_00300", "POINT_00300_00400", "RACE_SKIP_003", "REVIVE_ROAD0004", "CLASSIC_002_REVIVE" })
            Assert.Contains("[GameAnalytics] design " + name, output);
    }

    [Fact]
    public void TheLeaderboardSignsInOnceAndShows()
    {
        // One sign-in call and two leaderboard calls.
        string output = Launch.Run("call GameCenter.GameCenterLogin null; call GameCenter.ShowLeaderboard; call GameCenter.ShowLeaderboard");

        // Two ShowLeaderboard calls still log only one sign-in.
        Assert.Equal(1, output.Split("[social] local user signed in").Length - 1);
        Assert.Equal(2, output.Split("[social] leaderboard shown").Length - 1);
    }
}
