using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen black cover that fades the screen in and out.
/// </summary>
public class UIFade : MonoBehaviour
{
    public Image image;

    /// <summary>
    /// From black to clear over duration, then hidden.
    /// </summary>
    public void In(float duration)
    {
        Show();
        DOTween.Sequence().Append(image.DOFade(0f, duration)).AppendCallback(() => { gameObject.SetActive(false); });
    }

    /// <summary>
    /// From clear to black over duration; it stays black.
    /// </summary>
    public void Out(float duration)
    {
        gameObject.SetActive(true);
        SetAlpha(0f);
        image.DOFade(1f, duration);
    }

    /// <summary>
    /// Black at once, as a cover before a reload.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        SetAlpha(1f);
    }

    void SetAlpha(float alpha)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }
}
