/*
 * Replaces any inherited ball with a new prefab instance, shifted sideways by widthPosition times
 * MoveWidth, then starts its movement with SetMove.
 */
using UnityEngine;

public class ObstacleLR : BallLR
{
    public GameObject prefab;

    public override void Start()
    {
        if (ball != null)
        {
            Destroy(ball);
        }

        ball = Instantiate(prefab, this.transform);

        ball.transform.Translate(widthPosition * MoveWidth, 0.0f, 0.0f);

        SetMove();
    }
}
