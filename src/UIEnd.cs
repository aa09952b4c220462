using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The endless result screen: score, best, new best and the road reached, with the revive offer.
/// </summary>
public class UIEnd : MonoBehaviour
{
    public Text textScore;
    public Text textBest;
    public GameObject newBest;
    public Text textTrack;
    public GameObject panelRevive;
    public Text textCurrentReviveLife;
    public GameObject buyReviveLife;
    public GameObject reviveByLife;

    public void Show()
    {
        gameObject.SetActive(true);

        textScore.text = string.Format("{0}", (int)MonoSingleton<GameInfo>.Instance.Score);
        textBest.text = string.Format("BEST {0}", MonoSingleton<GameInfo>.Instance.BestScore);
        newBest.SetActive(MonoSingleton<GameInfo>.Instance.NewBest);
        textTrack.text = string.Format("ROAD {0}", Player.Instance.Track);

        // Revive is offered at most once per run and only while a rewarded video is ready.
        bool bRevive = !Player.Instance.UsedContinue && DalmevanSauce.IsRewardedVideoAvailable();
        panelRevive.SetActive(bRevive);
        if (bRevive)
            ShowReviveLife();
    }

    /// <summary>
    /// With lives left the revive-by-life button shows the count; without, the buy button shows.
    /// </summary>
    public void ShowReviveLife()
    {
        int life = MonoSingleton<GameInfo>.Instance.ReviveLife;
        reviveByLife.SetActive(life > 0);
        buyReviveLife.SetActive(life == 0);
        textCurrentReviveLife.text = string.Format("{0}", life);
    }
}
