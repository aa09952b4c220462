/*
 * Plays challenge-map stages and race, word, speed, two-track and stage-mode runs through
 * Launch.Run scripts, then checks the logged screen snapshots, probes, events and call results.
 * Played builds a prefs file with the tutorial already seen plus per-test values such as
 * LastChallengeStage or clear counts. Stage turns a stage number into the open-map, tap and
 * confirm steps. The four-argument Run form takes a flag, a list of path/Component.member probes
 * that come back as [probe] lines, and the extra arguments. ChallengeInfo is also called directly
 * for its rank strings.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The challenge map, starting a stage, and each challenge mode played to a clear
/// and to a failure.
/// </summary>
public class ChallengeTests
{
    /// <summary>
    /// Dismisses the challenge ready screen; the list run below shows state=PLAYING in the snapshot
    /// taken after it.
    /// </summary>
    const string Tap = "call UIChallengeReady.OnTapToStart; ";
    /// <summary>
    /// Three red touches 0.6 seconds apart; stage 1 asks for 3 points, and in the tests below these
    /// touches clear it.
    /// </summary>
    const string Touch3 = "touch Red; wait 0.6; touch Red; wait 0.6; touch Red; ";

    /// <summary>
    /// A new prefs file on which the tutorial was already seen, plus the given values.
    /// </summary>
    static string[] Played(params string[] values)
    {
        // SHOW_TUTORIAL=1 goes first, so a caller's values follow it; with no values the file
        // holds only that entry.
        return new[] { "--prefs", Launch.Prefs(new[] { "SHOW_TUTORIAL=1" }.Concat(values).ToArray()) };
    }

    /// <summary>
    /// Opens the map, taps the stage button and confirms its popup.
    /// </summary>
    static string Stage(int button)
    {
        // The stage number is also the suffix of the button tapped, so Stage(33) taps stage33.
        return string.Format("call UIReady.OnChallenge; wait 0.5; tap stage{0}; call UIPopupChallengeStart.OnYes; ", button);
    }

    [Fact]
    public void TheMapShowsCountsStatesAndCloudsThenSlidesOut()
    {
        // The script takes two snapshots, before and after OnExit, read as Screen(0) and
        // Screen(1). The probes report the first two buttons' states and whether touch blocking
        // has been switched off.
        string output = Launch.Run("call UIReady.OnChallenge; wait 0.5; screen; call UIChallengeMap.OnExit; wait 0.5; screen", false,
            new[] { "stage1/UIChallengeMapButton.state", "stage2/UIChallengeMapButton.state", "blockTouch/GameObject.activeSelf" }, Played());

        Assert.Contains("curCount: \"0\"", output.Screen(0));
        Assert.Contains("maxCount: \"33\"", output.Screen(0));
        Assert.Contains("clouds0", output.Screen(0));
        Assert.DoesNotContain("[challengeMap]", output.Screen(1));
        Assert.Contains("[probe] stage1/UIChallengeMapButton.state = CURRENT", output);
        Assert.Contains("[probe] stage2/UIChallengeMapButton.state = LOCKED", output);
        Assert.Contains("[probe] blockTouch/GameObject.activeSelf = False", output);
    }

    [Fact]
    public void AClearPlaysItsEffectThenOpensTheNextStageAndResetAsksFirst()
    {
        // The first snapshot comes 3 seconds after the last touch, while the clear still blocks
        // touch. The further 4 seconds let it finish before the map is read again.
        string play = "call GameLogic.LoadCurrentMission; call GameLogic.StartCurrentMission; " + Tap + Touch3 + "wait 3; screen; wait 4; ";
        string cleared = Launch.Run(play + "screen", false,
            new[] { "stage2/UIChallengeMapButton.state", "clearFx(Clone)/GameObject.activeSelf" }, Played());
        // OnResetChallenge only opens the confirm box, and the snapshot is taken there. The reset
        // takes effect only after MsgBox.OnYes, when stage 2 must be LOCKED again.
        string reset = Launch.Run(play + "call UIChallengeMap.OnResetChallenge; screen; call MsgBox.OnYes; wait 0.5", false,
            new[] { "stage2/UIChallengeMapButton.state" }, Played());

        Assert.Contains("[challengeMap]", cleared.Screen(0));
        Assert.Contains("[blockTouch]", cleared.Screen(0));
        Assert.Contains("[sound] winning2", cleared);
        Assert.Contains("curCount: \"1\"", cleared.Screen(1));
        Assert.DoesNotContain("[blockTouch]", cleared.Screen(1));
        Assert.Contains("[probe] stage2/UIChallengeMapButton.state = CURRENT", cleared);
        Assert.Contains("[probe] clearFx(Clone)/GameObject.activeSelf = True", cleared);
        Assert.Contains("textMsg: \"Do you want to reset progresseion?\"", reset.Screen());
        Assert.Contains("[probe] stage2/UIChallengeMapButton.state = LOCKED", reset);
    }

    [Fact]
    public void TheMapsRaceButtonStartsARaceAtOnceAndTheRaceMapCohortShowsTheRaceBuiltBehindIt()
    {
        string[] cohort = { "--cohort", "ADD_RACE_IN_CHALLENGE" };
        // Without the cohort flag, OnRace starts a race straight away. The other three runs add
        // ADD_RACE_IN_CHALLENGE and check the race map, leaving it by OnMain, and an ordinary
        // stage.
        string output = Launch.Run("call UIReady.OnChallenge; call UIChallengeMap.OnRace; wait 1; screen", Played());
        string race = Launch.Run("call UIReady.OnChallenge; wait 0.5; screen; call UIChallengeMap.OnRace; screen", Played().Concat(cohort).ToArray());
        string main = Launch.Run("call UIReady.OnChallenge; wait 0.5; call UIChallengeMap.OnMain; wait 1.5; screen", Played().Concat(cohort).ToArray());
        string stage = Launch.Run(Stage(1) + "wait 0.5; screen", Played().Concat(cohort).ToArray());

        Assert.Contains("RACE_001_BEGIN", output);
        Assert.Contains("state=PLAYING mode=RACE", output.Status());
        Assert.DoesNotContain("[challengeMap]", output.Screen());
        Assert.Contains("[challengeMap_Race]", race.Screen(0));
        // Counts textNumber fields in the race map snapshot by splitting and subtracting one; 38
        // are expected.
        Assert.Equal(35 + 3, race.Screen(0).Split("textNumber: ").Length - 1);
        Assert.Contains("state=READY mode=RACE", race.Screen(0));
        Assert.Contains("textDesc: \"Finish 3rd or better\"", race.Screen(1));
        Assert.DoesNotContain("[challengeMap_Race]", race.Screen(1));
        Assert.Contains("[ready]", main.Screen());
        Assert.Contains("mode=ENDLESS", main.Screen());
        Assert.Contains("textDesc: \"Get 3 points\"", stage.Screen());
        Assert.Contains("mode=CLASSIC", stage.Screen());
        Assert.DoesNotContain("[challengeMap_Race]", stage.Screen());
    }

    [Fact]
    public void BothStartPopupsAndTheReadyScreenLeadIntoTheStage()
    {
        // The list run opens the popup directly for classic stage 2. The word run taps stage4
        // first, which must open no popup when LastChallengeStage is 3, then stage1 and stage3.
        // The noInfo run checks that both STAGEMODE popup paths confirm without an exception.
        string list = Launch.Run("call UIPopupChallengeStart.Show CLASSIC 2 2; screen; call UIPopupChallengeStart.OnYes; screen; " + Tap + "wait 0.5; screen", Played());
        string word = Launch.Run("call UIReady.OnChallenge; wait 0.5; tap stage4; screen; tap stage1; screen; tap stage3; screen", Played("LastChallengeStage=3"));
        string noInfo = Launch.Run("call UIPopupChallengeStart.Show STAGEMODE 1 1; call UIPopupChallengeStart.OnYes; " +
            "call UIPopupChallengeStart.ShowChallengeMap STAGEMODE 1 1; call UIPopupChallengeStart.OnYes; screen", Played());

        Assert.Contains("title: \"STAGE 2\"", list.Screen(0));
        Assert.Contains("msg: \"Get 4 points in 30 seconds\"", list.Screen(0));
        Assert.Contains("[challengeReady]", list.Screen(1));
        Assert.Contains("textDesc: \"Get 4 points in 30 seconds\"", list.Screen(1));
        Assert.DoesNotContain("[ready]", list.Screen(1));
        Assert.Contains("challengeTargetPoint: \"/4\"", list.Screen(2));
        Assert.Contains("state=PLAYING mode=CLASSIC", list.Screen(2));
        Assert.DoesNotContain("[challengeMapStartPopup]", word.Screen(0));
        Assert.Contains("title: \"STAGE 1\"", word.Screen(1));
        Assert.Contains("msg: \"Get 3 points\"", word.Screen(1));
        Assert.Contains("title: \"STAGE 3\"", word.Screen(2));
        Assert.Contains("wordSubTitle: \"RED\"", word.Screen(2));
        Assert.Contains("stepBtn", word.Screen(2));
        Assert.DoesNotContain("[exception]", noInfo);
        Assert.Contains("[challengeReady]", noInfo.Screen());
    }

    [Fact]
    public void TheTryChallengesPopupSuggestsOnlyAModeWithANewStage()
    {
        string fresh = Launch.Run("call UIPopupTryChallenges.ShowPopup; screen; call UIPopupTryChallenges.OnYes; screen", Played());
        string seen = Launch.Run("call UIChallengeMap.Show; call UIChallengeMap.OnExit; wait 0.5; call UIPopupTryChallenges.ShowPopup; screen", Played());

        Assert.Contains("textMsg: \"Try Classic mode!\"", fresh.Screen(0));
        Assert.Contains("textMode: \"CLASSIC\"", fresh.Screen(1));
        Assert.DoesNotContain("[popupTryChallenges]", seen.Screen());
    }

    [Fact]
    public void TheFifteenthClassicClearUnlocksTheLastClassicRoad()
    {
        // Seventeen red touches, matching the Get 17 points goal asserted below.
        string touches = string.Concat(Enumerable.Repeat("touch Red; wait 0.6; ", 17));
        // With CLASSIC_CLEAR=14 this clear is the fifteenth. GetUnlockedCount is called before and
        // after the stage, so it must go from 5 to 6, and EndsWith ties the 6 to the last call.
        string output = Launch.Run("call RoadManager.GetUnlockedCount; " + Stage(33) + "screen; " + Tap + touches + "wait 3; call RoadManager.GetUnlockedCount",
            Played("CLASSIC_CLEAR=14", "LastChallengeStage=33"));

        Assert.Contains("textDesc: \"Get 17 points in 51 seconds\"", output.Screen());
        Assert.Contains("CLEARCLASSIC=1", output);
        Assert.Contains("[GameAnalytics] progression Complete CHALLENGE_33", output);
        Assert.Contains("GetUnlockedCount\n=> 5\n", output);
        Assert.EndsWith("GetUnlockedCount\n=> 6\n", output);
    }

    [Fact]
    public void AFailedClassicStageShowsTheFailScreenWithItsReviveAndComesBackToItsPopup()
    {
        // The first death is followed by a revive, the second is not. The second fail screen must
        // drop textTime and show the 7 coins from prefs, and OnTapToContinue must return to the
        // stage 4 popup.
        string output = Launch.Run(Stage(4) + Tap + "call GameLogic.Dead true; wait 2.5; screen; call GameStateEnd.OnRevive; screen; " +
            "call GameLogic.Dead true; wait 1.5; call UIChallengeFail.UpdateCoin; screen; call GameLogic.OnTapToContinue; wait 1.5; screen", Played("Coin=7", "LastChallengeStage=4"));
        // After a revive on stage 1 the three touches still clear it, and the final snapshot shows
        // no start popup.
        string revived = Launch.Run(Stage(1) + Tap + "call GameLogic.Dead true; wait 1.5; call GameStateEnd.OnRevive; " + Touch3 + "wait 7; screen", Played());

        Assert.Contains("CLASSIC_002_FAIL", output);
        Assert.Contains("[challengeFail]", output.Screen(0));
        Assert.Contains("textTime", output.Screen(0));
        Assert.Contains("CLASSIC_002_REVIVE", output);
        Assert.Contains("state=PLAYING mode=CLASSIC", output.Screen(1));
        Assert.DoesNotContain("textTime", output.Screen(2));
        Assert.Contains("textCoin: \"7\"", output.Screen(2));
        Assert.Contains("title: \"STAGE 4\"", output.Screen(3));
        Assert.Contains("msg: \"Get 4 points in 30 seconds\"", output.Screen(3));
        Assert.Contains("[sound] winning2", revived);
        Assert.Contains("curCount: \"1\"", revived.Screen());
        Assert.DoesNotContain("[challengeMapStartPopup]", revived.Screen());
    }

    [Fact]
    public void RunningOutOfTimeFailsTheStage()
    {
        // At 19.5 seconds after the tap the clock reads 1 and play goes on; by 21.5 seconds the
        // stage has failed with the death sound.
        string output = Launch.Run(Stage(11) + Tap + "wait 19.5; screen; wait 2; screen", Played("LastChallengeStage=11"));

        Assert.Contains("challengeSec: \"1\"", output.Screen(0));
        Assert.Contains("state=PLAYING", output.Screen(0));
        Assert.Contains("[sound] death", output);
        Assert.Contains("CLASSIC_004_FAIL", output);
    }

    [Fact]
    public void TheFifteenthSpeedStageCountsGoalLinesToItsFinalLineAndUnlocksItsSkin()
    {
        string[] prefs = Played("SPEED_CLEAR=14", "LastChallengeStage=35");
        // This run only loads stage 35 and probes where its GoalLine4 clone sits. The second run
        // plays the stage and reads HasNewUnlockSkin before and after.
        string built = Launch.Run(Stage(35), false, new[] { "GoalLine4(Clone)/Transform.position" }, prefs);
        string output = Launch.Run("call SkinManager.HasNewUnlockSkin; " + Stage(35) + Tap + "wait 0.5; screen; wait 2.5; screen; wait 20; call GameInfo.GetAchieveGameStat 7; " +
            "call SkinManager.HasNewUnlockSkin", prefs);

        Assert.Contains("speedTargetPoint: \"/16\"", output.Screen(0));
        Assert.Contains("speedSec: \"85\"", output.Screen(0));
        Assert.Contains("speedPoint: \"1\"", output.Screen(1));
        Assert.Contains("CLEARSPEED=1", output);
        Assert.Contains("HasNewUnlockSkin\n=> 2\n", output);
        // Matching the whole sequence ties the 15 from stat 7 and the skin count of 3 to the calls
        // made after the run, against 2 at the start.
        Assert.Contains("GetAchieveGameStat 7\n=> 15\n> call SkinManager.HasNewUnlockSkin\n=> 3\n", output);
        Assert.Contains("[probe] GoalLine4(Clone)/Transform.position = (0, 0, 680)", built);
    }

    [Fact]
    public void EveryRaceLevelIsWonByRollingToTheFinishAndCountsAndAFailedRaceIsLeftByItsTap()
    {
        // RaceLevel=3 and RACE_CLEAR=2 make the first race level 3 and the second level 4. Across
        // them stat 8 goes from 3 to 4, RaceLevel ends at 5 and RacePlayCount at 2.
        string cleared = Launch.Run("call UIReady.OnRace false; wait 0.5; " + Tap + "wait 1; screen; touch Red AI1; wait 11; screen; call GameInfo.GetAchieveGameStat 8; " +
            "call GameLogic.OnTapToContinue; wait 1; screen; " + Tap + "wait 12; call GameInfo.GetAchieveGameStat 8; call GameInfo.get_RaceLevel; call GameInfo.get_RacePlayCount",
            Played("RaceLevel=3", "RACE_CLEAR=2"));
        // This run uses default prefs, so the tutorial appears and is closed, and the race is
        // level 1. Tapping after the fail screen must lead to the ready screen, not the challenge
        // fail screen.
        string failed = Launch.Run("call UIReady.OnRace false; wait 0.5; " + Tap + "wait 2; call UITutorial.OnClose; wait 1; screen; call GameLogic.Dead true; wait 1.5; screen; " +
            "call GameLogic.OnTapToContinue; wait 1.5; screen");

        Assert.Contains("racePoint: \"1\"", cleared.Screen(0));
        Assert.Contains("raceTargetRank: \"1st\"", cleared.Screen(0));
        Assert.Contains("RACE_003_COMPLETE", cleared);
        Assert.Contains("TAP TO START", cleared.Screen(1));
        Assert.Contains("GetAchieveGameStat 8\n=> 3\n", cleared);
        Assert.Contains("textDesc: \"Finish 1st or better\"", cleared.Screen(2));
        Assert.Contains("RACE_004_BEGIN", cleared);
        Assert.Contains("RACE_004_COMPLETE", cleared);
        Assert.Contains("GetAchieveGameStat 8\n=> 4\n> call GameInfo.get_RaceLevel\n=> 5\n> call GameInfo.get_RacePlayCount\n=> 2", cleared);
        // The jump box trigger must be logged between the touch on AI1 and the wait that follows
        // it.
        Assert.Contains("JumpBox.OnTriggerEnter\n> wait 11", cleared);
        Assert.Contains("racePoint: \"1\"", failed.Screen(0));
        Assert.Contains("textRaceRankTh: \"1st\"", failed.Screen(1));
        Assert.Contains("textRaceSubject: \"Finish 3rd or better!\"", failed.Screen(1));
        Assert.Contains("RACE_001_FAIL", failed);
        Assert.Contains("[ready]", failed.Screen(2));
        Assert.DoesNotContain("[challengeFail]", failed.Screen(2));
    }

    [Fact]
    public void TheNewRacePanelMarksTheRankAndTheAiProgress()
    {
        // The CHANGE_UI_SKIN cohort brings in the new race panel. The probes check which rank
        // marker is active and that an AI progress marker has a sorting order of 102.
        string output = Launch.Run("call UIReady.OnRace false; wait 0.5; " + Tap + "wait 3; screen", false,
            new[] { "raceNumber2/GameObject.activeSelf", "raceNumber1/GameObject.activeSelf", "raceNewAIProgress3/Canvas.sortingOrder" },
            Played().Concat(new[] { "--cohort", "CHANGE_UI_SKIN" }).ToArray());

        Assert.Contains("panelRaceModeNew", output.Screen());
        Assert.Contains("[probe] raceNumber1/GameObject.activeSelf = True", output);
        Assert.Contains("[probe] raceNumber2/GameObject.activeSelf = False", output);
        Assert.Contains("[probe] raceNewAIProgress3/Canvas.sortingOrder = 102", output);
    }

    [Fact]
    public void OrdinalsFollowEnglish()
    {
        // Built with 3 as its third argument, which GetTargetRankString is expected to give as
        // 3rd.
        ChallengeInfo info = new ChallengeInfo(GameMode.RACE, 1, 3, 0);

        // 11, 12 and 13 take th even though they end in 1, 2 and 3, while 21, 22 and 101 take st,
        // nd and st.
        Assert.Equal("1st 2nd 3rd 4th 11th 12th 13th 21st 22nd 101st", string.Join(" ", new[] { 1, 2, 3, 4, 11, 12, 13, 21, 22, 101 }.Select(info.GetThString)));
        Assert.Equal("3rd", info.GetTargetRankString());
    }

    [Fact]
    public void AWordStageFliesEachLetterIntoTheWordBar()
    {
        // Screen(0) is taken before the tap, and the later snapshots at 0.5, 4.5, 6.5 and 8.5
        // seconds after it. They show the word, then textPoint holding R, E and D in turn, and the
        // last 3-second wait lets the stage complete.
        string output = Launch.Run(Stage(3) + "screen; " + Tap + "wait 0.5; screen; wait 4; screen; wait 2; screen; wait 2; screen; wait 3", Played("LastChallengeStage=3"));

        Assert.Contains("textSubTitle: \"RED\"", output.Screen(0));
        Assert.Contains("wordText: \"RED\"", output.Screen(1));
        Assert.Contains("textPoint: \"R\"", output.Screen(2));
        Assert.Contains("textPoint: \"E\"", output.Screen(3));
        Assert.Contains("textPoint: \"D\"", output.Screen(4));
        Assert.Contains("WORD_001_COMPLETE", output);
    }

    [Fact]
    public void ATwoTrackStageIsNarrowAndEndsAtTheFinalLineOnItsLastSegment()
    {
        // This run stops after loading stage 5 and reads the road width, expected to be 1.1. The
        // probes report which segment the GoalLine4 clone hangs under and where the third segment
        // sits.
        string built = Launch.Run(Stage(5) + "call GameLogic.GetRoadWidth", false,
            new[] { "GoalLine4(Clone)/Transform.parent", "TwoTrackManager_3(Clone)/Transform.position" }, Played("LastChallengeStage=5"));
        string played = Launch.Run(Stage(5) + Tap + "wait 9; screen; wait 3", Played("LastChallengeStage=5"));

        Assert.Contains("=> 1.1", built);
        // The third segment's name must be the line logged right before the begin event.
        Assert.Contains("TwoTrackManager_3(Clone)\nTWOTRACK_001_BEGIN", built);
        Assert.Contains("[probe] GoalLine4(Clone)/Transform.parent = TwoTrackManager_1(Clone)", built);
        Assert.Contains("[probe] TwoTrackManager_3(Clone)/Transform.position = (0, 0, 120)", built);
        Assert.Contains("state=PLAYING", played.Screen());
        Assert.Contains("TWOTRACK_001_COMPLETE", played);
    }

    [Fact]
    public void StageModeClearsALevelThenFailsTheNextWithAFlyingStar()
    {
        // Stage 1 is cleared by one touch and a 12-second wait. Stage 2 then waits for
        // OnTapToStart, and the death after two touches must show score, best and stars of 2,
        // which the main screen keeps after OnGoMain.
        string output = Launch.Run("call StageModeManager.StartStage; wait 0.5; screen; touch Red; wait 12; call StageModeManager.StartStage; wait 0.5; screen; " +
            "call StageModeManager.OnTapToStart; wait 1; touch Red; wait 0.6; touch Red; call GameLogic.Dead true; wait 3; screen; call GameStateEnd.OnGoMain; wait 1; screen",
            Played());

        Assert.Contains("textStageModeFrom: \"1\"", output.Screen(0));
        Assert.Contains("STAGEMODE_001_COMPLETE", output);
        Assert.Contains("textStageModeFrom: \"2\"", output.Screen(1));
        Assert.Contains("TAP TO START", output.Screen(1));
        Assert.Contains("textStageModeLevel: \"Level 2\"", output.Screen(2));
        Assert.Contains("textStageModeScore: \"2\"", output.Screen(2));
        Assert.Contains("textStageModeBest: \"BEST : 2\"", output.Screen(2));
        Assert.Contains("textStar: \"2\"", output.Screen(2));
        Assert.Contains("textStar: \"2\"", output.Screen(3));
        Assert.Contains("textBest: \"BEST 2\"", output.Screen(3));
    }

    [Fact]
    public void AClearOpensANewStageOfTheNextModeUntilTheMapShowsIt()
    {
        // After the classic clear, SpeedManager must report a new stage while ClassicManager does
        // not. Three seconds later SpeedManager must report none again.
        string output = Launch.Run("call UIChallengeMap.Show; call UIChallengeMap.OnExit; wait 0.5; call SpeedManager.HasNewStage; " + Stage(1) + Tap + Touch3 +
            "wait 0.2; call SpeedManager.HasNewStage; call ClassicManager.HasNewStage; wait 3; call SpeedManager.HasNewStage", Played());

        // Only the text before the first touch is checked here; it holds the HasNewStage result
        // from before any play, which must be False.
        Assert.Contains("=> False\n", output.Split("> touch")[0]);
        Assert.Contains("> call SpeedManager.HasNewStage\n=> True\n> call ClassicManager.HasNewStage\n=> False", output);
        Assert.EndsWith("=> False\n", output);
    }
}
