/*
 * Shows a confirmation for buying hearts, with the revive-life count from GameInfo and the
 * callback wired as the yes action.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupBuyHeart : MsgBox
{
    public Text heart;

    public void Show(System.Action callback)
    {
        if (heart != null)
        {
            heart.text = string.Format("{0}", MonoSingleton<GameInfo>.Instance.ReviveLife);
        }

        onYes = callback;

        Show();
    }
}
