using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SPEED stages: at a fixed high speed, reach the final goal line (on segment value) in time.
/// </summary>
public class SpeedManager : ChallengeManager<SpeedManager>
{
    /// <summary>
    /// Stage id to (the segment whose goal line is the final one, seconds).
    /// </summary>
    private static Dictionary<int, ChallengeInfo> table = new Dictionary<int, ChallengeInfo>
    {
        { 1, new ChallengeInfo(GameMode.SPEED, 1, 2, 20) },
        { 2, new ChallengeInfo(GameMode.SPEED, 2, 3, 20) },
        { 3, new ChallengeInfo(GameMode.SPEED, 3, 4, 25) },
        { 4, new ChallengeInfo(GameMode.SPEED, 4, 5, 30) },
        { 5, new ChallengeInfo(GameMode.SPEED, 5, 6, 35) },
        { 6, new ChallengeInfo(GameMode.SPEED, 6, 7, 40) },
        { 7, new ChallengeInfo(GameMode.SPEED, 7, 8, 45) },
        { 8, new ChallengeInfo(GameMode.SPEED, 8, 9, 50) },
        { 9, new ChallengeInfo(GameMode.SPEED, 9, 10, 55) },
        { 10, new ChallengeInfo(GameMode.SPEED, 10, 11, 60) },
        { 11, new ChallengeInfo(GameMode.SPEED, 11, 12, 65) },
        { 12, new ChallengeInfo(GameMode.SPEED, 12, 13, 70) },
        { 13, new ChallengeInfo(GameMode.SPEED, 13, 14, 75) },
        { 14, new ChallengeInfo(GameMode.SPEED, 14, 15, 80) },
        { 15, new ChallengeInfo(GameMode.SPEED, 15, 16, 85) }
    };

    private int goalCount;

    protected override GameMode Mode { get { return GameMode.SPEED; } }

    protected override Dictionary<int, ChallengeInfo> Table { get { return table; } }

    public override void StartMission(int id)
    {
        goalCount = 0;
        base.StartMission(id);
    }

    /// <summary>
    /// StageManager puts the final line on the segment generated when its count equals value, so
    /// the track has value + 1 segments.
    /// </summary>
    protected override void BuildTrack()
    {
        MonoSingleton<StageManager>.Instance.GenerateChallengeMapImmediately(maps, curInfo.value + 1);
    }

    /// <summary>
    /// Every segment after the first starts with a goal line; the HUD counts them as "n/value".
    /// </summary>
    protected override void OnSegmentReached(int index)
    {
        if (index < 1)
            return;

        goalCount = index;
        MonoSingleton<UI>.Instance.ingame.UpdatePoint(goalCount - 1);
        if (goalCount >= curInfo.value)
            MonoSingleton<GameLogic>.Instance.CheckSuccess();
    }

    protected override bool IsSuccess()
    {
        return goalCount >= curInfo.value;
    }

    protected override void ShowTime(float time)
    {
        UIInGame ingame = MonoSingleton<UI>.Instance.ingame;
        ingame.speedSec.text = string.Format("{0}", (int)Math.Ceiling(time));
        ingame.speedTimer.fillAmount = time / curInfo.time;
    }
}
