/*
 * Fills in the daily hidden-skin popup so that the slots up to the current day show their skins,
 * then opens it. Each slot takes the hidden-skin index at the same position in SkinManager's
 * hidden list and looks up its info; slots with no info are left as they are. Earlier days get
 * their icon at full opacity, while the current day's icon starts invisible and is revealed with a
 * spark and a fade. Every reached day has its label recolored with one shared colour, and the base
 * Show call then opens the box.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupDailyHiddenSkin : MsgBox
{
    public Image[] skin;
    public Text[] day;

    public void Show(int currentDay)
    {
        Color matchingColor;
        ColorUtility.TryParseHtmlString("#FB1BA7FF", out matchingColor);

        for (int i = 0; i < skin.Length; ++i)
        {
            var skinIndex = MonoSingleton<SkinManager>.Instance.GetHiddenList()[i];
            dcUtil.Log(skinIndex);
            var info = MonoSingleton<SkinManager>.Instance.GetSkinInfo(skinIndex);

            if (info == null)
                continue;

            // currentDay counts from 1 and i from 0. For example, with currentDay 3, slots 0 and 1
            // become opaque, slot 2 is animated, and slots from 3 on are not touched.
            if (i + 1 == currentDay)
            {
                var currentImageTransform = skin[i].transform.Find("Image");
                if (currentImageTransform != null)
                {
                    var color = currentImageTransform.GetComponent<Image>().color;
                    color.a = 0f;
                    currentImageTransform.GetComponent<Image>().color = color;
                    currentImageTransform.GetComponent<Image>().sprite = info.icon;
                    
                    // The timeline is a half-second wait, then a spark parented to the icon that
                    // is destroyed after one second, then a half-second fade in from the zero
                    // alpha set above.
                    DOTween.Sequence()
                        .AppendInterval(0.5f)
                        .AppendCallback(() =>
                        {
                            Destroy(Instantiate(Player.Instance.fxSpark, currentImageTransform.transform), 1.0f);
                        })
                        .Append(currentImageTransform.GetComponent<Image>().DOFade(1.0f, 0.5f));
                }
                day[i].color = matchingColor;
            }
            else if (i < currentDay)
            {
                var currentImageTransform = skin[i].transform.Find("Image");
                if (currentImageTransform != null)
                {
                    currentImageTransform.GetComponent<Image>().sprite = info.icon;

                    var color = currentImageTransform.GetComponent<Image>().color;
                    color.a = 1f;
                    currentImageTransform.GetComponent<Image>().color = color;
                }
                day[i].color = matchingColor;
            }
        }

        Show();
    }
}
