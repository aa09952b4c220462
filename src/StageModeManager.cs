using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Dreamteck.Splines;
using UnityEngine;

/// <summary>
/// STAGEMODE: levels played one after another, each a fixed track up to an end segment with the
/// final line, a little faster each level. A cleared level shows the tap-to-start panel when the
/// next one begins.
/// </summary>
public class StageModeManager : ChallengeManager<StageModeManager>
{
    public static bool bClearLastGame = false;

    private static Dictionary<int, ChallengeInfo> table = Enumerable.Range(1, 20).ToDictionary(i => i, i => new ChallengeInfo(GameMode.STAGEMODE, i, 0, 0));

    public SplineComputer endMap;
    public float speedUpPerLevel = 1f;

    protected override GameMode Mode { get { return GameMode.STAGEMODE; } }

    protected override Dictionary<int, ChallengeInfo> Table { get { return table; } }

    /// <summary>
    /// The level reached, kept across launches.
    /// </summary>
    public int LastStageId
    {
        get { return PlayerPrefs.GetInt("STAGEMODE_LASTSTAGE", 1); }
        set { PlayerPrefs.SetInt("STAGEMODE_LASTSTAGE", value); }
    }

    public override int GetClearCount()
    {
        return LastStageId - 1;
    }

    /// <summary>
    /// Starts the current level from the ready screen: its track, then the run.
    /// </summary>
    public void StartStage()
    {
        StartMission(Math.Min(LastStageId, GetTableCount()));
        MonoSingleton<UI>.Instance.ready.gameObject.SetActive(false);
        GameController.Instance.gamestateReady.End();
    }

    protected override void BuildTrack()
    {
        StageManager stage = MonoSingleton<StageManager>.Instance;
        stage.GenerateChallengeMapImmediately(maps, maps.Length);
        stage.GenerateStageEndImmediately(endMap);
    }

    /// <summary>
    /// After a cleared level the ball waits for the tap-to-start panel.
    /// </summary>
    public override void SetSpeed()
    {
        if (bClearLastGame)
            Player.Instance.spline.follow = false;
        else
            Player.Instance.SetSpeed(speed + speedUpPerLevel * (curStageId - 1));
    }

    public void OnTapToStart()
    {
        bClearLastGame = false;
        MonoSingleton<UI>.Instance.ingame.panelTapToStart.SetActive(false);
        Player.Instance.tail.SetActive(true);
        SetSpeed();
    }

    protected override void OnSegmentReached(int index)
    {
        MonoSingleton<UI>.Instance.ingame.stageModeProgress.fillAmount = (index + 1f) / (maps.Length + 1f);
    }

    protected override bool IsSuccess()
    {
        return true;
    }

    protected override void Clear()
    {
        LastStageId = curStageId + 1;
        bClearLastGame = true;

        Complete();
        DOTween.Sequence().AppendInterval(1.5f).AppendCallback(OnGoMain);
    }

    public void OnDead()
    {
        bClearLastGame = false;
    }

    public override void OnFail()
    {
        MonoSingleton<UI>.Instance.challengeFail.ShowStageMode();
        GameInfo.LogEventChallengeFail(Mode.ToString(), curStageId);
    }

    public override void OnGoMain()
    {
        GameController.Instance.gamestateEnd.OnGoMain();
    }
}
