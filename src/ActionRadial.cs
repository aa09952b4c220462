/*
 * Shows a countdown ring. Begin activates the object and restarts the coroutine, which drains the
 * ring each frame, then sets the display to zero and calls onEnd.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The radial revive countdown: the ring empties over duration seconds, then onEnd runs.
/// </summary>
public class ActionRadial : MonoBehaviour
{
    public Image image;
    public Text textTime;
    public float duration = 5f;

    public void Begin(Action onEnd)
    {
        gameObject.SetActive(true);
        // Drops any earlier countdown, so a second Begin starts again from duration.
        StopAllCoroutines();
        StartCoroutine(Countdown(onEnd));
    }

    IEnumerator Countdown(Action onEnd)
    {
        for (float left = duration; left > 0f; left -= Time.deltaTime)
        {
            image.fillAmount = left / duration;
            // The seconds are rounded up, so with 4.2 seconds left the text reads 5.
            textTime.text = string.Format("{0}", (int)Math.Ceiling(left));
            yield return null;
        }

        image.fillAmount = 0f;
        textTime.text = "0";
        if (onEnd != null)
            onEnd();
    }
}
