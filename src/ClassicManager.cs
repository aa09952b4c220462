using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CLASSIC stages: reach the points before the time runs out (or before the track ends when there
/// is no time limit).
/// </summary>
public class ClassicManager : ChallengeManager<ClassicManager>
{
    /// <summary>
    /// Stage id to (points to reach, seconds; 0 for no limit).
    /// </summary>
    private static Dictionary<int, ChallengeInfo> table = new Dictionary<int, ChallengeInfo>
    {
        { 1, new ChallengeInfo(GameMode.CLASSIC, 1, 3, 0) },
        { 2, new ChallengeInfo(GameMode.CLASSIC, 2, 4, 30) },
        { 3, new ChallengeInfo(GameMode.CLASSIC, 3, 5, 25) },
        { 4, new ChallengeInfo(GameMode.CLASSIC, 4, 6, 20) }
    };

    protected override GameMode Mode { get { return GameMode.CLASSIC; } }

    protected override Dictionary<int, ChallengeInfo> Table { get { return table; } }

    protected override bool IsSuccess()
    {
        return (int)MonoSingleton<GameInfo>.Instance.Score >= curInfo.value;
    }

    /// <summary>
    /// One jump platform on each segment: the track has two segments for every point to reach.
    /// </summary>
    protected override void BuildTrack()
    {
        MonoSingleton<StageManager>.Instance.GenerateChallengeMapImmediately(maps, curInfo.value * 2);
    }

    public override void SetSpeed()
    {
        Player.Instance.SetNormalSpeed();
    }

    /// <summary>
    /// The stage is cleared as soon as the score reaches its points.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (GameLogic.gameMode == GameMode.CLASSIC && !bComplete && Player.Instance.IsLive && IsSuccess())
            MonoSingleton<GameLogic>.Instance.CheckSuccess();
    }

    protected override void ShowTime(float time)
    {
        UIInGame ingame = MonoSingleton<UI>.Instance.ingame;
        ingame.challengeSec.text = string.Format("{0}", (int)Math.Ceiling(time));
        ingame.challengeTimer.fillAmount = time / curInfo.time;
    }
}
