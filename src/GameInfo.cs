/*
 * Keeps the player's saved progress and settings, compares the current run's score with the best,
 * previous and average scores, and sends analytics events. Most counters and switches are read and
 * written straight through PlayerPrefs on every access. Score, BestScore and the new-best flags
 * live in memory; BestScore and BestTrack are loaded in Start and saved only when beaten. Start
 * must run before popups are pushed or AverageScore is used, since it creates the popup list and
 * computes the average. The static Log helpers build event names and send each one through
 * LogEvent.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using GameAnalyticsSDK;

public class GameInfo : MonoSingleton<GameInfo>
{
    public static bool ShowBanner = true;

    public bool dontLoadMap;
    // game stat
    public const string STAT_REACHPOINT = "REACHPOINT";
    /// <summary>
    /// Keys for counters kept by IncreaseGameStat and read by GetAchieveGameStat; each holds one
    /// int, except STAT_PLAYDAYSTIMESTAMP, which holds a date string.
    /// </summary>
    public const string STAT_PLAYGAMES = "PLAYGAMES";
    public const string STAT_CLEARCLASSIC = "CLEARCLASSIC";
    public const string STAT_PLAYDAYS = "PLAYDAYS";
    public const string STAT_PLAYDAYSTIMESTAMP = "PLAYDAYS_TIMESTAMP";
    public const string STAT_USEREVIVE = "USEREVIVE";
    public const string STAT_UNLOCKSKIN = "UNLOCKSKIN";
    public const string STAT_CLEARSPEED = "CLEARSPEED";

    /// <summary>
    /// Each saved property reads or writes PlayerPrefs under a key equal to its name, with no
    /// cached copy; the GetInt default is what a fresh install sees, e.g. RaceLevel starts at 1 and
    /// sound and vibration start on.
    /// </summary>
    public int Star
    {
        get { return PlayerPrefs.GetInt("Star", 0); }
        set { PlayerPrefs.SetInt("Star", value); }
    }

    public int ReviveLife
    {
        get { return PlayerPrefs.GetInt("ReviveLife", 0); }
        set { PlayerPrefs.SetInt("ReviveLife", value); }
    }

    public int Coin
    {
        get { return PlayerPrefs.GetInt("Coin", 0); }
        set { PlayerPrefs.SetInt("Coin", value); }
    }

    public static int PlayCount { get; set; }
    public static int TryChallengeCounter { get; set; }

    /// <summary>
    /// Run values kept only in memory; Score is a float and is truncated wherever it is compared or
    /// saved, so 12.9 counts as 12.
    /// </summary>
    public float Score { get; set; }
    public int BestScore { get; set; }
    public bool NewBest { get; set; }
    public int BestTrack { get; set; }
    public bool NewBestTrack { get; set; }

    public int PreviousScore
    { 
        get { return PlayerPrefs.GetInt("PreviousScore", 0); }
        set { PlayerPrefs.SetInt("PreviousScore", value); }
    }

    public int AverageScoreIndex
    {
        get { return PlayerPrefs.GetInt("AverageScoreIndex", 0); }
        set { PlayerPrefs.SetInt("AverageScoreIndex", value); }
    }

    /// <summary>
    /// Set only by CalcAverageScore and left at 0 until at least two runs are stored, which turns
    /// off the above-average message.
    /// </summary>
    public int AverageScore { get; set; }

    public int RaceLevel
    {
        get { return PlayerPrefs.GetInt("RaceLevel", 1); }
        set { PlayerPrefs.SetInt("RaceLevel", value); }
    }

    public int RacePlayCount
    {
        get { return PlayerPrefs.GetInt("RacePlayCount", 0); }
        set { PlayerPrefs.SetInt("RacePlayCount", value); }
    }
    
    public bool UseVibrate
    {
        get { return PlayerPrefs.GetInt("UseVibrate", 1) == 1; }
        set { PlayerPrefs.SetInt("UseVibrate", value ? 1 : 0); }
    }
    public bool UseSound
    {
        get { return PlayerPrefs.GetInt("UseSound", 1) == 1; }
        set { PlayerPrefs.SetInt("UseSound", value ? 1 : 0); }
    }

    public bool PurchaseNoAds
    {
        get { return PlayerPrefs.GetInt("PurchaseNoAds", 0) == 1; }
        set { PlayerPrefs.SetInt("PurchaseNoAds", value ? 1 : 0); }
    }

    public bool ForceAds { get; set; }
    public bool ForceNoAds { get; set; }

    public GameMode LastChallengeMode
    {
        get { return (GameMode)PlayerPrefs.GetInt("LastChallengeMode", (int)GameMode.CLASSIC); }
        set { PlayerPrefs.SetInt("LastChallengeMode", (int)value); }
    }

    /// <summary>
    /// The setter clamps to the number of challenge map buttons, so with 30 buttons assigning 35
    /// stores 30; the UI singleton and its challenge map must exist whenever this is set.
    /// </summary>
    public int LastChallengeStage
    {
        get { return PlayerPrefs.GetInt("LastChallengeStage", 1); }
        set { 
            if(value > MonoSingleton<UI>.Instance.challengeMap.buttons.Length){
                PlayerPrefs.SetInt("LastChallengeStage", MonoSingleton<UI>.Instance.challengeMap.buttons.Length);
                return;
            }
            PlayerPrefs.SetInt("LastChallengeStage", value);  
        }
    }

    public int LastPlayedChallengeStage { get; set; }

    public bool IsGdprApplicable { get; set; }

    public ArrayList popupList;

    public static bool IsShowWheelOfFortune { get; set; }

    public static bool bUseCoin { get; set; }

    public bool UseChallengeMap
    {
        get { return true; }
    }

    /// <summary>
    /// IsGdprApplicable stays false until the request's callback reports a value.
    /// </summary>
    void Start()
    {
        BestScore = PlayerPrefs.GetInt("BestScore", 0);
        NewBest = false;
        BestTrack = PlayerPrefs.GetInt("BestTrack", 0);
        NewBestTrack = false;
        popupList = new ArrayList();
        ForceAds = false;
        ForceNoAds = false;
        IsGdprApplicable = false;

        DalmevanSauce.RequestGdprApplicability((bool bApplicable) => { IsGdprApplicable = bApplicable; });
        // Computed once here; scores pushed later in the session leave AverageScore unchanged
        // until CalcAverageScore runs again.
        CalcAverageScore();
        // Four cohort names turn on coin mode and set up TailManager's coin price table; any other
        // cohort leaves coin mode off.
        if (DalmevanSauce.GetPlayerCohort() == "ADD_COLLECTABLE COINS(MOVEMENT)" ||
            DalmevanSauce.GetPlayerCohort() == "ADD_COLLECTABLE COINS(STOP)" ||
            DalmevanSauce.GetPlayerCohort() == "REDO_IAP_SHOP" ||
            DalmevanSauce.GetPlayerCohort() == "ADD_WHEEL_OF_FORTUNE" )
        {
            GameInfo.bUseCoin = true;
            MonoSingleton<TailManager>.Instance.InitTablePriceForCoinMode();
        } else
        {
            GameInfo.bUseCoin = false;
        }
    }

    /// <summary>
    /// The best is replaced only when the truncated score is strictly higher, so a tie leaves
    /// NewBest as it was; the score is always added to the average history and saved as the
    /// previous score.
    /// </summary>
    public void UpdateBestScore()
    {
        if ((int)Score > BestScore)
        {
            BestScore = (int)Score;
            PlayerPrefs.SetInt("BestScore", BestScore);
            NewBest = true;
        }
        PushAverageScore((int)Score);
        PreviousScore = (int)Score;
    }

    /// <summary>
    /// In endless mode, schedules progress messages with DOTween sequences, each 0.5 s after the
    /// one before. The best-score checks are exclusive: beating the best shows new-best, otherwise
    /// passing 90% of it shows the rainbow one. Example: best 100, average 80, previous 90 and
    /// score 95 give rainbow at 0 s, above-average at 0.5 s and above-previous at 1 s. A zero
    /// reference skips its check, and every call that still meets a condition schedules its message
    /// again.
    /// </summary>
    public void IncreaseScore(float score)
    {
        Score += score;

        if (GameLogic.gameMode == GameMode.ENDLESS)
        {
            float delay = 0;
            if (BestScore > 0 && Score > BestScore)
            {
                Sequence seq = DOTween.Sequence();
                seq.AppendInterval(delay);
                seq.AppendCallback(() => 
                { 
                    MonoSingleton<UI>.Instance.ingame.ShowNewBest(); 
                });
                delay += 0.5f;
            }
            else if (BestScore > 0 && Score > BestScore * 0.9f)
            {
                Sequence seq = DOTween.Sequence();
                seq.AppendInterval(delay);
                seq.AppendCallback(() =>
                {
                    MonoSingleton<UI>.Instance.ingame.ShowNewBestRainbow();
                });
                delay += 0.5f;
            }
            if (AverageScore > 0 && Score > AverageScore)
            {
                Sequence seq = DOTween.Sequence();
                seq.AppendInterval(delay);
                seq.AppendCallback(() => 
                { 
                    MonoSingleton<UI>.Instance.ingame.ShowAboveAverage(); 
                });
                delay += 0.5f;
            }
            if (PreviousScore > 0 && Score > PreviousScore)
            {
                Sequence seq = DOTween.Sequence();
                seq.AppendInterval(delay);
                seq.AppendCallback(() => 
                { 
                    MonoSingleton<UI>.Instance.ingame.ShowAbovePrevious(); 
                });
                delay += 0.5f;
            }

            MonoSingleton<UI>.Instance.ready.CheckNewSkinIngame();
        }
    }

    public void UpdateBestTrack()
    {
        int track = Player.Instance.Track;
        if (track > BestTrack)
        {
            BestTrack = track;
            PlayerPrefs.SetInt("BestTrack", BestTrack);
            NewBestTrack = true;
        }
    }

    /// <summary>
    /// Integer mean of keys AverageScore1 through AverageScoreN, e.g. 10, 20 and 35 give 65 / 3 =
    /// 21.
    /// </summary>
    public void CalcAverageScore()
    {
        if (AverageScoreIndex < 2)
            return;

        int sum = 0;
        for (int i = 0; i < AverageScoreIndex; ++i)
        {
            sum += PlayerPrefs.GetInt(string.Format("AverageScore{0}", i + 1), 0);
        }
        AverageScore = sum / AverageScoreIndex;
    }

    /// <summary>
    /// Keys are one-based: with the index at 3 the score goes to AverageScore4 and the index
    /// becomes 4. Every pushed score is kept.
    /// </summary>
    public void PushAverageScore(int score)
    {
        PlayerPrefs.SetInt(string.Format("AverageScore{0}", AverageScoreIndex + 1), score);
        ++AverageScoreIndex;
    }

    public void UpdateLastChallengeStage(int stageId)
    {
        // Only raises the stage; a higher value still passes through the setter's clamp.
        if (LastChallengeStage < stageId)
        {
            LastChallengeStage = stageId;
        }
    }

    /// <summary>
    /// Every helper below ends here, except the design events in LogEventUseSkin and the
    /// progression events, which go to GameAnalytics directly.
    /// </summary>
    public static void LogEvent(string name)
    {
        dcUtil.Log(name);
        GameAnalytics.NewDesignEvent(name);
    }
    
    /// <summary>
    /// Below 300, the first pair of neighbouring key points enclosing the value wins, so 60 logs
    /// POINT_00040_00060, and values under 20 keep the default band 0 to 20. From 300 up the band
    /// is the enclosing hundred: 345 logs POINT_00300_00400.
    /// </summary>
    public static void LogEventGetPoint(int point)
    {
        int[] keyPoint = new int[]{ 20, 40, 60, 80, 100, 120, 150, 200, 250, 300 };
        int start = 0;
        int end = keyPoint[0];

        if (point < 300)
        {
            for(int i = 0; i < keyPoint.Length - 1;++i)
            {
                if(keyPoint[i] <= point && keyPoint[i+1] >= point)
                {
                    start = keyPoint[i];
                    end = keyPoint[i + 1];
                    break;
                }
            }
            if (point > keyPoint[keyPoint.Length - 1])
            {
                start = keyPoint[keyPoint.Length - 1];
                end = 0;
            }
        }
        else
        {
            start = point / 100 * 100;
            end = start + 100;
        }
        LogEvent(string.Format("POINT_{0:D5}_{1:D5}", start, end));
    }
    
    public static void LogEventRoadScore(int score)
    {
        LogEvent(string.Format("ROAD_{0:D4}", score));
        // Also marks an endless progression as complete, e.g. score 12 gives ROAD_0012 and
        // ENDLESS_12.
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, string.Format("ENDLESS_{0}", score));
    }
    
    public static void LogEventRevive(int track)
    {
        LogEvent(string.Format("REVIVE_ROAD{0:D4}", track));
    }

    public static void LogEventRevive()
    {
        LogEvent(string.Format("REVIVE"));
    }

    public static void LogEventChallengeBegin(string modeName, int stageId)
    {
        LogEvent(string.Format("{0}_{1:D3}_BEGIN", modeName, stageId));
        // The progression name uses StageManager.challengeLastStage, which
        // GameLogic.LoadCurrentMission copies from LastChallengeStage, so it can name a different
        // stage than stageId.
        dcUtil.Log(string.Format("CHALLENGE_{0}", MonoSingleton<StageManager>.Instance.challengeLastStage));
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, string.Format("CHALLENGE_{0}", MonoSingleton<StageManager>.Instance.challengeLastStage));
    }

    public static void LogEventChallengeComplete(string modeName, int stageId)
    {
        LogEvent(string.Format("{0}_{1:D3}_COMPLETE", modeName, stageId));
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, string.Format("CHALLENGE_{0}", MonoSingleton<StageManager>.Instance.challengeLastStage));
    }
        
    public static void LogEventChallengeFail(string modeName, int stageId)
    {
        LogEvent(string.Format("{0}_{1:D3}_FAIL", modeName, stageId));
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, string.Format("CHALLENGE_{0}", MonoSingleton<StageManager>.Instance.challengeLastStage));
    }
        
    public static void LogEventChallengeRevive(string modeName, int stageId)
    {
        LogEvent(string.Format("{0}_{1:D3}_REVIVE", modeName, stageId));
    }

    public static void LogEventRaceSkip(int stageId)
    {
        LogEvent(string.Format("RACE_SKIP_{0:D3}", stageId));
    }
    
    /// <summary>
    /// One cohort gets an event made from the current skin's two-digit number and name, also sent
    /// to dcUtil; everyone else gets USE_SKIN with the skin id, sent only to GameAnalytics.
    /// </summary>
    public static void LogEventUseSkin()
    {
        /// New Skins cohort
        if(DalmevanSauce.GetPlayerCohort() == "NEW_SKINS(V3.7)")
        {
            string analyticsName = string.Format("SET_NEWSKINS_{0:D2}_{1}",
                MonoSingleton<SkinManager>.Instance.curSkinInfo.skinNumber,
                MonoSingleton<SkinManager>.Instance.curSkinInfo.skinName);
            dcUtil.Log(analyticsName);
            GameAnalytics.NewDesignEvent(analyticsName);
        } else
        {
            GameAnalytics.NewDesignEvent(string.Format("USE_SKIN_{0}", MonoSingleton<SkinManager>.Instance.skinId));
        }
    }

    public void AddPopup(MsgBox popup)
    {
        popupList.Add(popup);
    }

    /// <summary>
    /// Works as a stack with AddPopup: the newest popup is removed before its OnNo runs, so closing
    /// acts like pressing No and a later call reaches the popup beneath. Returns false when none is
    /// open.
    /// </summary>
    public bool ClosePopup()
    {
        if (popupList.Count == 0)
            return false;

        MsgBox popup = popupList[popupList.Count - 1] as MsgBox;
        popupList.RemoveAt(popupList.Count - 1);
        popup.OnNo();

        return true;
    }

    /// <summary>
    /// A counter that is absent starts from 0; a negative point lowers it.
    /// </summary>
    public void IncreaseGameStat(string name, int point = 1)
    {
        int val = PlayerPrefs.GetInt(name, 0);
        val += point;
        PlayerPrefs.SetInt(name, val);
        dcUtil.Log(string.Format("{0}={1}", name, val));
    }

    /// <summary>
    /// Compares today's local date text with the stored one, so the play-day count grows only on
    /// the first call of each calendar day; a missing stored date never matches, so the first ever
    /// call counts.
    /// </summary>
    public void IncreaseGameStatPlayDay()
    {
        string previousDay = PlayerPrefs.GetString(STAT_PLAYDAYSTIMESTAMP, string.Empty);
        string currentDay = System.DateTime.Now.ToString("MM/dd/yyyy");
        if (previousDay.CompareTo(currentDay) == 0)
            return;

        IncreaseGameStat(STAT_PLAYDAYS);
        PlayerPrefs.SetString(STAT_PLAYDAYSTIMESTAMP, currentDay);
        dcUtil.Log(currentDay);
    }

    public bool IsAchievedGameStat(string name, int count)
    {
        int val = PlayerPrefs.GetInt(name, 0);
        return val >= count;
    }

    public int GetAchieveGameStat(string name)
    {
        int val = PlayerPrefs.GetInt(name, 0);
        return val;
    }

    /// <summary>
    /// Type 1 takes the larger of the saved best and the running score, so a record counts mid-run
    /// before it is saved. Types 2, 4, 5, 6 and 9 read stored counters, types 3, 7 and 8 ask mode
    /// managers for cleared stages, and any other type returns 0.
    /// </summary>
    public int GetAchieveGameStat(int type)
    {
        int ret = 0;
        switch (type)
        {
            case 1:
                ret = BestScore;
                if (ret < Score)
                    ret = (int)Score;
                break;
            case 2:
                ret = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(GameInfo.STAT_PLAYGAMES);
                break;
            case 3:
                ret = MonoSingleton<ClassicManager>.Instance.GetClearCount();
                break;
            case 4:
                ret = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(GameInfo.STAT_PLAYDAYS);
                break;
            case 5:
                ret = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(GameInfo.STAT_USEREVIVE);
                break;
            case 6:
                ret = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(GameInfo.STAT_UNLOCKSKIN);
                break;
            case 7:
                ret = MonoSingleton<SpeedManager>.Instance.GetClearCount();
                break;
            case 8:
                ret = MonoSingleton<RaceManager>.Instance.GetClearCount();
                break;
            case 9:
                ret = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(GameInfo.STAT_PLAYDAYS);
                break;
        }
        return ret;
    }
}
