using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup base: a message with a yes and a no action. An open popup is registered with GameInfo, so
/// the back key (GameInfo.ClosePopup) closes the newest one first.
/// </summary>
public class MsgBox : MonoBehaviour
{
    public Text textMsg;
    public Action onYes;
    private Action onNo;

    public void Show()
    {
        gameObject.SetActive(true);
        if (!MonoSingleton<GameInfo>.Instance.popupList.Contains(this))
            MonoSingleton<GameInfo>.Instance.AddPopup(this);
    }

    public void Show(string msg, Action onYes, Action onNo)
    {
        if (textMsg != null)
            textMsg.text = msg;
        this.onYes = onYes;
        this.onNo = onNo;
        Show();
    }

    public void SetCallback(Action callback)
    {
        onYes = callback;
    }

    public void OnYes()
    {
        Close();
        if (onYes != null)
            onYes();
    }

    public void OnNo()
    {
        Close();
        if (onNo != null)
            onNo();
    }

    void Close()
    {
        MonoSingleton<GameInfo>.Instance.popupList.Remove(this);
        gameObject.SetActive(false);
    }
}
