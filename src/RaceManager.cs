using System;
using System.Collections.Generic;
using System.Linq;
using Dreamteck.Splines;
using UnityEngine;

/// <summary>
/// RACE: the player against AI racers over GetStageListLength() segments to the finish line.
/// Ranks follow how far each racer has come; finishing at the target rank or better clears the
/// race level.
/// </summary>
public class RaceManager : ChallengeManager<RaceManager>
{
    /// <summary>
    /// Race level to (target rank).
    /// </summary>
    private static Dictionary<int, ChallengeInfo> table = new Dictionary<int, ChallengeInfo>
    {
        { 1, new ChallengeInfo(GameMode.RACE, 1, 3, 0) },
        { 2, new ChallengeInfo(GameMode.RACE, 2, 2, 0) },
        { 3, new ChallengeInfo(GameMode.RACE, 3, 1, 0) }
    };

    public AI aiPrefab;
    /// <summary>
    /// Each AI's speed as a share of the race speed; one AI per entry. None is faster than the
    /// race speed, so a ball that rolls to the finish without dying wins every level.
    /// </summary>
    public float[] aiSpeedRates = { 0.9f, 0.95f, 0.98f };
    public List<AI> aiList = new List<AI>();
    public bool bAutoStart;

    private List<SplineComputer> track = new List<SplineComputer>();

    protected override GameMode Mode { get { return GameMode.RACE; } }

    protected override Dictionary<int, ChallengeInfo> Table { get { return table; } }

    public int GetStageListLength()
    {
        return maps.Length;
    }

    public override void StartMission(int id)
    {
        ClearAIList();
        base.StartMission(id);
    }

    /// <summary>
    /// Levels past the last one replay the last one, and still count as their own level.
    /// </summary>
    public override ChallengeInfo GetInfo(int id)
    {
        return base.GetInfo(Math.Min(id, GetTableCount()));
    }

    /// <summary>
    /// The finish line goes on the segment after the race's GetStageListLength() segments.
    /// </summary>
    protected override void BuildTrack()
    {
        MonoSingleton<StageManager>.Instance.GenerateChallengeMap(maps, GetStageListLength() + 1, OnTrackCreated);
    }

    void OnTrackCreated()
    {
        StageManager stage = MonoSingleton<StageManager>.Instance;
        track.Clear();
        for (int i = 0; stage.IsExistNextMap(i); i++)
            track.Add(stage.GetNextMap(i));

        List<int> skins = SkinManager.aiSkinList[MonoSingleton<SkinManager>.Instance.skinId];
        for (int i = 0; i < aiSpeedRates.Length; i++)
        {
            AI ai = Instantiate(aiPrefab);
            ai.name = string.Format("AI{0}", i + 1);
            ai.Setup(track, speed * aiSpeedRates[i], skins[(i + 1) % skins.Count]);
            aiList.Add(ai);
        }
        MonoSingleton<UI>.Instance.ingame.InitRaceNewAIProgress(aiList.Count);
        MonoSingleton<UI>.Instance.challengeMap_Race.bLoadedRaceMap = true;

        if (GameController.Instance.IsPlaying())
            StartAIs();
        if (bAutoStart)
        {
            bAutoStart = false;
            MonoSingleton<UI>.Instance.challengeReady.OnTapToStart();
        }
    }

    public override void OnStart()
    {
        MonoSingleton<GameInfo>.Instance.RacePlayCount++;
    }

    /// <summary>
    /// The AIs roll off when the player's ball does (after the tutorial, or a revive).
    /// </summary>
    public override void SetSpeed()
    {
        base.SetSpeed();
        StartAIs();
    }

    void StartAIs()
    {
        foreach (AI ai in aiList)
            ai.spline.follow = true;
    }

    /// <summary>
    /// The player's progress counted like GetCurrentRaceProgress.
    /// </summary>
    float GetProgress(Player racer)
    {
        AI ai = racer as AI;
        return ai != null ? ai.GetCurrentRaceProgress() : passedCount - 1 + (float)racer.spline.percent;
    }

    /// <summary>
    /// The racer furthest along is 1st; on a tie the player goes first.
    /// </summary>
    public void UpdateRank()
    {
        List<Player> racers = new List<Player> { Player.Instance };
        racers.AddRange(aiList);
        racers = racers.OrderByDescending(GetProgress).ToList();
        for (int i = 0; i < racers.Count; i++)
            racers[i].Rank = i + 1;
    }

    protected override void Update()
    {
        if (GameLogic.gameMode != GameMode.RACE || aiList.Count == 0 || bComplete)
            return;

        UpdateRank();
        UIInGame ingame = MonoSingleton<UI>.Instance.ingame;
        ingame.racePoint.text = string.Format("{0}", Player.Instance.Rank);
        ingame.raceTh.text = curInfo.GetThString(Player.Instance.Rank);
        ingame.UpdateRankNew();
        ingame.UpdateRaceNewAIProgress();

        float percentage = Math.Max(0f, Math.Min(1f, GetProgress(Player.Instance) / GetStageListLength()));
        MovePosition(ingame.raceCurrentPos, ingame.raceCurrentPosFrom, ingame.raceCurrentPosTo, percentage);
        MovePosition(ingame.raceCurrentPosNew, ingame.raceCurrentPosFromNew, ingame.raceCurrentPosToNew, percentage);
    }

    static void MovePosition(UnityEngine.UI.Image marker, UnityEngine.UI.Image from, UnityEngine.UI.Image to, float percentage)
    {
        Vector3 start = from.rectTransform.localPosition;
        marker.rectTransform.localPosition = start + (to.rectTransform.localPosition - start) * percentage;
    }

    /// <summary>
    /// Crossing the finish line decides the race.
    /// </summary>
    protected override void OnSegmentReached(int index)
    {
        if (index == GetStageListLength())
            MonoSingleton<GameLogic>.Instance.CheckSuccess();
    }

    protected override bool IsSuccess()
    {
        UpdateRank();
        return Player.Instance.Rank <= curInfo.value;
    }

    /// <summary>
    /// Opens the next race level and waits for the tap to continue.
    /// </summary>
    protected override void Clear()
    {
        PlayerPrefs.SetInt(string.Format("{0}_CLEAR", Mode), Math.Max(GetClearCount(), curStageId));
        if (curStageId == MonoSingleton<GameInfo>.Instance.RaceLevel)
            MonoSingleton<GameInfo>.Instance.RaceLevel = curStageId + 1;

        Complete();
        MonoSingleton<UI>.Instance.ingame.panelTapToStart.SetActive(true);
    }

    /// <summary>
    /// After a cleared race the main scene reloads straight into the next race; after a failed one
    /// it goes main.
    /// </summary>
    public void OnTapToContinue()
    {
        GameController.bBeginRaceImmediately = bComplete;
        GameController.Instance.gamestateEnd.OnGoMain();
    }

    public void OnDead()
    {
        foreach (AI ai in aiList)
            ai.spline.follow = false;
    }

    public override void OnFail()
    {
        MonoSingleton<UI>.Instance.challengeFail.ShowRace();
        GameInfo.LogEventChallengeFail(Mode.ToString(), curStageId);
    }

    public override void OnGoMain()
    {
        GameController.Instance.gamestateEnd.OnGoMain();
    }

    public void ClearAIList()
    {
        foreach (AI ai in aiList)
        {
            if (ai != null)
                Destroy(ai.gameObject);
        }
        aiList.Clear();
    }

    /// <summary>
    /// Shows the race that is already built, waiting for its tap.
    /// </summary>
    public void ShowCreatedRes()
    {
        MonoSingleton<UI>.Instance.challengeReady.Show(curInfo.GetDesc());
    }
}
