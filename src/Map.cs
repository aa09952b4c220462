using Dreamteck.Splines;
using UnityEngine;

/// <summary>
/// One road segment. Init gives it the current road's material and a pooled ball in the colour of
/// its jump platform; ReleaseTemp gives the ball back and removes its goal line or jump object.
/// </summary>
public class Map : MonoBehaviour
{
    public SplineComputer minimap;
    public int minimapId = 1;
    public GameObject goalLine;
    public Material line;
    public GameObject levelJumpPrefab;
    public float roadWidth = 2f;
    public GameObject city;

    private GameObject ball;
    private int ballColor;

    public void Init()
    {
        UpdateMaterial(false);

        Platform platform = GetComponentInChildren<Platform>();
        ballColor = platform != null ? Player.GetColorIndex(platform.tag) : 0;
        ball = MonoSingleton<ObjectManager>.Instance.PopBall(ballColor, transform);
        if (ball != null)
            ball.transform.position = GetComponent<SplineComputer>().EvaluatePosition(0.75);
    }

    public void ReleaseTemp()
    {
        if (ball != null)
        {
            MonoSingleton<ObjectManager>.Instance.PushBall(ballColor, ball);
            ball = null;
        }

        if (goalLine != null)
        {
            Destroy(goalLine);
            goalLine = null;
        }
    }

    /// <summary>
    /// Every caller passes false; the current road's first material is applied either way.
    /// </summary>
    public void UpdateMaterial(bool flag)
    {
        MeshRenderer mr = GetComponent<MeshRenderer>();
        if (mr != null)
            mr.material = MonoSingleton<RoadManager>.Instance.curRoadInfo.road1;
    }

    /// <summary>
    /// Shows this segment's minimap and hides the other minimaps beside it.
    /// </summary>
    public void SetMiniMap()
    {
        if (minimap == null || minimap.transform.parent == null)
            return;

        foreach (Transform other in minimap.transform.parent)
            other.gameObject.SetActive(other == minimap.transform);
    }
}
