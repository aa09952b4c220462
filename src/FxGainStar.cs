/*
 * Floating score and text popups for a Unity UI canvas: each Show method turns a world position
 * into a screen point with the main camera, puts textPoint there, and starts DOTween tweens that
 * lift and fade it. The methods don't call one another, except ShowPoint, which forwards to Show.
 * They share only the two Text fields, so a later call resets the position, alpha and text that an
 * earlier one set. Optional callbacks fire from a DOTween sequence, and the object is usually
 * destroyed on a timer.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Audio;
using System;

public class FxGainStar : MonoBehaviour
{
    /// <summary>
    /// Main popup label; every method moves it, rewrites it and fades it.
    /// </summary>
    public Text textPoint;
    /// <summary>
    /// Secondary label; only the ShowPerfect overload that takes a point sets its text and restores
    /// its alpha, while the other Perfect methods just fade it out.
    /// </summary>
    public Text textPerfect;

    public void Show(int point, Vector3 worldPos, Action callback = null, bool bDestroy = true)
    {
        gameObject.SetActive(true);

        // Screen pixels from the main camera; the label is then placed 50 px above that point
        // through its world position.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        this.textPoint.transform.localPosition = Vector3.zero;
        this.textPoint.transform.position = screenPos + new Vector3(0f, 50f, 0f);
        // Alpha is forced back to 1 because an earlier call may have left the label fully faded
        // out.
        var col = this.textPoint.color;
        col.a = 1f;
        this.textPoint.color = col;

        textPoint.text = string.Format("+{0}", point);

        // Rises 50 units over 0.5 s; the blendable variant adds to the position instead of
        // replacing it, so it can stack with other move tweens on the same transform.
        this.textPoint.transform.DOBlendableLocalMoveBy(new Vector3(0f, 50f, 0f), 0.5f);

        // Timeline: the fade starts at 0.25 s and runs for 0.25 s, so the label is invisible at
        // 0.5 s, just as the rise ends and the callback fires.
        var seq = DOTween.Sequence();
        seq.AppendInterval(0.25f);
        seq.AppendCallback(() => 
        {
            textPoint.DOFade(0f, 0.25f);
        });

        seq.AppendInterval(0.25f);
        seq.AppendCallback(() =>
        {
            if (callback != null)
                callback();
        });

        if (bDestroy)
        {
            // Destroyed 1.5 s later, well after the 0.5 s animation; passing false keeps the
            // object alive.
            Destroy(gameObject, 1.5f);
        }
    }

    /// <summary>
    /// Same as Show, with bDestroy left at its default of true.
    /// </summary>
    public void ShowPoint(int point, Vector3 worldPos, Action callback = null)
    {
        Show(point, worldPos, callback);
    }

    /// <summary>
    /// Works like Show, and textPerfect also shows the given text and fades out alongside the
    /// points.
    /// </summary>
    public void ShowPerfect(int point, string text, Vector3 worldPos, Action callback = null, bool bDestroy = true)
    {
        gameObject.SetActive(true);

        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        this.textPoint.transform.localPosition = Vector3.zero;
        this.textPoint.transform.position = screenPos + new Vector3(0f, 50f, 0f);
        var col = this.textPoint.color;
        col.a = 1f;
        this.textPoint.color = col;

        textPoint.text = string.Format("+{0}", point);

        this.textPoint.transform.DOBlendableLocalMoveBy(new Vector3(0f, 50f, 0f), 0.5f);

        textPerfect.text = text;
        col = textPerfect.color;
        col.a = 1f;
        textPerfect.color = col;

        var seq = DOTween.Sequence();
        seq.AppendInterval(0.25f);
        seq.AppendCallback(() =>
        {
            textPoint.DOFade(0f, 0.25f);
            textPerfect.DOFade(0f, 0.25f);
        });

        seq.AppendInterval(0.25f);
        seq.AppendCallback(() =>
        {
            if (callback != null)
                callback();
        });

        if (bDestroy)
        {
            Destroy(gameObject, 1.5f);
        }
    }

    /// <summary>
    /// Shows the text itself in textPoint, 100 px above the point instead of 50, and fades
    /// textPerfect without changing its text or alpha.
    /// </summary>
    public void ShowPerfect(string text, Vector3 worldPos, Action callback = null, bool bDestroy = true)
    {
        gameObject.SetActive(true);

        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        this.textPoint.transform.localPosition = Vector3.zero;
        this.textPoint.transform.position = screenPos + new Vector3(0f, 100f, 0f);
        var col = this.textPoint.color;
        col.a = 1f;
        this.textPoint.color = col;

        textPoint.text = text;

        this.textPoint.transform.DOBlendableLocalMoveBy(new Vector3(0f, 50f, 0f), 0.5f);

        var seq = DOTween.Sequence();
        seq.AppendInterval(0.25f);
        seq.AppendCallback(() =>
        {
            textPoint.DOFade(0f, 0.25f);
            textPerfect.DOFade(0f, 0.25f);
        });

        seq.AppendInterval(0.25f);
        seq.AppendCallback(() =>
        {
            if (callback != null)
                callback();
        });

        if (bDestroy)
        {
            Destroy(gameObject, 1.5f);
        }
    }

    /// <summary>
    /// Half-size label 150 px above the point; unlike the others it has no bDestroy option and
    /// always destroys itself after 1.5 s. The 0.5 scale stays on textPoint after the call.
    /// </summary>
    public void ShowPerfectSmall(string text, Vector3 worldPos, Action callback = null)
    {
        gameObject.SetActive(true);

        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        this.textPoint.transform.localPosition = Vector3.zero;
        this.textPoint.transform.localScale = Vector3.one * 0.5f;
        this.textPoint.transform.position = screenPos + new Vector3(0f, 150f, 0f);
        var col = this.textPoint.color;
        col.a = 1f;
        this.textPoint.color = col;

        textPoint.text = text;

        this.textPoint.transform.DOBlendableLocalMoveBy(new Vector3(0f, 50f, 0f), 0.5f);
        
        var seq = DOTween.Sequence();
        seq.AppendInterval(0.25f);
        seq.AppendCallback(() =>
        {
            textPoint.DOFade(0f, 0.25f);
            textPerfect.DOFade(0f, 0.25f);
        });

        seq.AppendInterval(0.25f);
        seq.AppendCallback(() =>
        {
            if (callback != null)
                callback();
        });

        Destroy(gameObject, 1.5f);
    }

    /// <summary>
    /// Pops a letter out at the world point and jumps it onto its slot in the in-game word text;
    /// index is the letter's position in neededWord.
    /// </summary>
    public void ShowGainWord(string character, Vector3 worldPos, int index, Action callback = null, bool bDestroy = true)
    {
        gameObject.SetActive(true);

        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        this.textPoint.transform.localPosition = Vector3.zero;
        this.textPoint.transform.position = screenPos + new Vector3(0f, 50f, 0f);
        // Starts at zero scale so the first tween pops it up to 1.1 before it settles at 1.
        this.textPoint.transform.localScale = Vector3.zero;
        this.textPoint.fontSize = 105;
        
        // preferredWidth is in canvas units, so it is multiplied by the canvas scaleFactor to
        // match the screen pixels used by transform.position.
        float preferredWidth = MonoSingleton<UI>.Instance.ingame.wordText.preferredWidth * MonoSingleton<UI>.Instance.ingame.canvas.scaleFactor;
        Vector3 targetPos = MonoSingleton<UI>.Instance.ingame.wordText.transform.position;
        targetPos.x -= preferredWidth * 0.5f;

        // The word is split into equal slots, one per element of neededWord, and the target is the
        // centre of a slot. Example: width 300 and 5 letters give slots of 60; from the word
        // centre go -150, then +30, then +60 per index, so index 2 lands on the centre.
        float width = preferredWidth / MonoSingleton<WordManager>.Instance.neededWord.Length;
        targetPos.x += width * 0.5f;
        targetPos.x += width * index;

        dcUtil.Log(string.Format("{0}", MonoSingleton<UI>.Instance.ingame.wordText.preferredWidth));

        textPoint.text = character;

        Sequence seq = DOTween.Sequence();
        seq.Append(this.textPoint.transform.DOScale(1.1f, 0.2f));
        seq.Append(this.textPoint.transform.DOScale(1f, 0.1f));
        // The colour tween starts from a callback, so it runs alongside the jump instead of before
        // it.
        seq.AppendCallback(() => {
            Color nextColor;
            ColorUtility.TryParseHtmlString("#4D4D4DFF", out nextColor);
            this.textPoint.DOColor(nextColor, 0.5f);
        });
        // One arc 200 units high over 0.5 s to the slot, then a 2x pulse and a 0.1 s fade; the
        // whole sequence lasts about 1.3 s.
        seq.Append(this.textPoint.transform.DOJump(targetPos, 200f, 1, 0.5f));
        seq.Append(this.textPoint.transform.DOScale(2f, 0.2f));
        seq.Append(this.textPoint.transform.DOScale(1f, 0.2f));
        seq.Append(textPoint.DOFade(0f, 0.1f));
        // Here destruction waits for the sequence to finish and then 0.5 s more, unlike the fixed
        // timers in the other methods.
        seq.AppendCallback(() =>
        {
            if (callback != null)
                callback();
            if(bDestroy)
                Destroy(gameObject, 0.5f);
        });
    }
}
