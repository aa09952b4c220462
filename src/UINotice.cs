/*
 * Shows a sliding banner with an image and message. It starts 100 units above its rest point,
 * waits for the delay, slides in over 0.3 s, holds for 1.5 s, slides back, and then deactivates.
 * Clicking the banner runs the callback stored by the latest Show.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UINotice : MonoBehaviour
{
    public RectTransform panel;
    public Image imgSkin;
    public Text text;

    /// <summary>
    /// Replaced on every Show, so a click only runs the latest notice's callback.
    /// </summary>
    System.Action callback;
    Sequence seq;

    public void Show(Sprite img, string msg, float delay, System.Action cb)
    {
        gameObject.SetActive(true);

        imgSkin.sprite = img;
        text.text = msg;
        callback = cb;

        panel.localPosition = new Vector3(0, 100, 0);

        // An earlier notice still running is stopped, so it cannot hide this one.
        seq?.Kill();
        seq = DOTween.Sequence();

        seq.AppendInterval(delay);
        seq.Append(panel.DOLocalMoveY(0f, 0.3f));
        seq.AppendInterval(1.5f);
        seq.Append(panel.DOLocalMoveY(100f, 0.3f));
        seq.AppendCallback(() => { gameObject.SetActive(false); });
    }

    public void OnClickBanner()
    {
        // A null callback makes the click do nothing.
        if (callback != null)
        {
            callback();
        }
    }
}
