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
        { 3, new ChallengeInfo(GameMode.SPEED, 3, 4, 25) }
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
