using DG.Tweening;
using UnityEngine;

/// <summary>
/// A ball that sweeps left and right across the road: from its offset to the mirrored offset and
/// back, for as long as it lives.
/// </summary>
public class BallLR : MonoBehaviour
{
    public GameObject ball;
    public float widthPosition;
    public float MoveWidth = 1f;
    public float moveTime = 1f;

    public virtual void Start()
    {
        SetMove();
    }

    protected void SetMove()
    {
        if (ball == null)
            return;

        // A ball in the middle sweeps out to MoveWidth instead.
        float x = ball.transform.localPosition.x;
        ball.transform.DOLocalMoveX(x != 0f ? -x : MoveWidth, moveTime).SetLoops(-1, LoopType.Yoyo);
    }
}
