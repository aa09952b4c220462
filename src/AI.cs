using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;

/// <summary>
/// A race opponent. It rides its own follower over the race track, one segment after another, at
/// its own speed and in a skin of the player's AI skin group; it jumps and changes colour but
/// never scores.
/// </summary>
public class AI : Player
{
    private List<SplineComputer> track = new List<SplineComputer>();
    private int segment;

    protected override void Awake()
    {
        scoreType = ScoreType.NONE;
        spline.follow = false;
        spline.onEndReached += OnSegmentEnd;
    }

    public void Setup(List<SplineComputer> raceTrack, float speed, int skinId)
    {
        track = raceTrack;
        segment = 0;
        spline.computer = track[0];
        spline.followSpeed = speed;
        spline.Restart();

        SkinInfo skin = MonoSingleton<SkinManager>.Instance.GetSkinInfo(skinId);
        MeshRenderer mr = sphere.GetComponent<MeshRenderer>();
        if (skin != null && mr != null)
            mr.material = skin.mat1;
    }

    void OnSegmentEnd()
    {
        if (segment + 1 >= track.Count)
            return;

        segment++;
        spline.computer = track[segment];
        spline.Restart();
    }

    /// <summary>
    /// Segments passed after the origin, with the fraction of the current one: 2.5 is halfway
    /// through the third. The finish line is at GetStageListLength().
    /// </summary>
    public float GetCurrentRaceProgress()
    {
        return segment - 1 + (float)spline.percent;
    }
}
