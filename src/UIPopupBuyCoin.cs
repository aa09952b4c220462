/*
 * Shows a coin purchase confirmation, with the amount if a label exists and the callback wired as
 * the yes action.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupBuyCoin : MsgBox
{
    public Text textCoin;
    
    public void Show(int coin, System.Action callback)
    {
        if (textCoin != null)
        {
            textCoin.text = string.Format("{0}", coin);
        }

        onYes = callback;

        Show();
    }
}
