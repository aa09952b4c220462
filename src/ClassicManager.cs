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
        { 4, new ChallengeInfo(GameMode.CLASSIC, 4, 6, 20) },
        { 5, new ChallengeInfo(GameMode.CLASSIC, 5, 7, 21) },
        { 6, new ChallengeInfo(GameMode.CLASSIC, 6, 8, 24) },
        { 7, new ChallengeInfo(GameMode.CLASSIC, 7, 9, 27) },
        { 8, new ChallengeInfo(GameMode.CLASSIC, 8, 10, 30) },
        { 9, new ChallengeInfo(GameMode.CLASSIC, 9, 11, 33) },
        { 10, new ChallengeInfo(GameMode.CLASSIC, 10, 12, 36) },
        { 11, new ChallengeInfo(GameMode.CLASSIC, 11, 13, 39) },
        { 12, new ChallengeInfo(GameMode.CLASSIC, 12, 14, 42) },
        { 13, new ChallengeInfo(GameMode.CLASSIC, 13, 15, 45) },
        { 14, new ChallengeInfo(GameMode.CLASSIC, 14, 16, 48) },
        { 15, new ChallengeInfo(GameMode.CLASSIC, 15, 17, 51) }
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
