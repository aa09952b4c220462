using DG.Tweening;
using UnityEngine;

/// <summary>
/// A praise word that rises from where it appears and removes itself after two seconds.
/// </summary>
public class AniDownToUp : MonoBehaviour
{
    public float distance = 100f;

    void Start()
    {
        transform.DOLocalMoveY(transform.localPosition.y + distance, 1.0f);
        Destroy(gameObject, 2.0f);
    }
}
