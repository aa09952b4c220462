using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TWOTRACK stages: the narrow two-track road (GameLogic gives it width 1.1) up to the final line
/// on its last segment; reaching the end clears it.
/// </summary>
public class TwoTrackManager : ChallengeManager<TwoTrackManager>
{
    private static Dictionary<int, ChallengeInfo> table = new Dictionary<int, ChallengeInfo>
    {
        { 1, new ChallengeInfo(GameMode.TWOTRACK, 1, 0, 0) },
        { 2, new ChallengeInfo(GameMode.TWOTRACK, 2, 0, 0) }
    };

    protected override GameMode Mode { get { return GameMode.TWOTRACK; } }

    protected override Dictionary<int, ChallengeInfo> Table { get { return table; } }

    /// <summary>
    /// StageManager puts the final line on the segment generated when its count equals the number
    /// of prefabs, so the track has one segment more than the prefabs.
    /// </summary>
    protected override void BuildTrack()
    {
        MonoSingleton<StageManager>.Instance.GenerateChallengeMapImmediately(maps, maps.Length + 1);
    }

    public override void SetSpeed()
    {
        Player.Instance.SetNormalSpeed();
    }

    protected override bool IsSuccess()
    {
        return true;
    }
}
