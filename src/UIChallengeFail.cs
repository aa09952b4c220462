/*
 * Shows the failure panel in three variants: general, race and stage mode. Each variant slides the
 * panel in from above. When the slide ends, the revive countdown starts only if
 * isAvailableRewardAds is set. Show and ShowStageMode offer revive when
 * Player.Instance.UsedContinue is false and DalmevanSauce reports a rewarded video; ShowRace never
 * offers it. ShowStageMode also flies a star from the level label to the star counter, which
 * raises the count held in the star field.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIChallengeFail : MonoBehaviour
{
    public Image panel;
    public ActionRadial reviveTimer;
    public Button btnRevive;

    public Text textFail;
    public Text textPlusSec;


    public Text textRaceRank;
    public Text textRaceRankTh;
    public Text textRaceSubject;

    public GameObject panelRevive;
    public Text textCurrentReviveLife;
    public GameObject buyReviveLife;
    public GameObject reviveByLife;

    /// <summary>
    /// Set by each Show variant; ShowRace always clears it.
    /// </summary>
    private bool isAvailableRewardAds = true;

    public GameObject panelStageMode;
    public Text textStageModeLevel;
    public Text textStageModeScore;
    public Text textStageModeBest;
    public Text textStar;
    public Image starPrefab;
    public Image imageStar;
    private int star;
    private int gainedStarCount = 0;

    public Text textCoin;
    public GameObject reviveCoin;
    public void Show()
    {
        gameObject.SetActive(true);
        panelStageMode.gameObject.SetActive(false);
        textFail.gameObject.SetActive(true);
        
        // Revive is offered only while continue is unused and a rewarded video is ready. Otherwise
        // the revive panel is hidden, and the countdown in the slide-in callback is skipped.
        if(Player.Instance.UsedContinue || !DalmevanSauce.IsRewardedVideoAvailable() )
        {
            isAvailableRewardAds = false;
            panelRevive.SetActive(false);
        }
        else
        {
            isAvailableRewardAds = true;
            panelRevive.SetActive(true);
            ShowReviveLife();
        }

        // The panel is pushed up 1136 units, tweened to local y -10 over 0.5 s, then settled at 0
        // over 0.1 s, giving a small overshoot. The callback runs only after both tweens, so the
        // countdown starts once the panel is in place.
        panel.transform.Translate(0f, 1136f, 0f, Space.Self);
        DOTween.Sequence().Append(panel.transform.DOLocalMoveY(-10f, 0.5f)).Append(panel.transform.DOLocalMoveY(0f, 0.1f)).AppendCallback(()=>{
            if(isAvailableRewardAds)
            {
                // The callback handed to reviveTimer.Begin disables btnRevive, so revive can no
                // longer be pressed once it fires.
                reviveTimer.Begin(() => {
                    btnRevive.interactable = false;
                });
            }
        });
    }

    public void ShowRace()
    {
        gameObject.SetActive(true);
        // A race never offers revive, so the countdown below does not start either.
        isAvailableRewardAds = false;
        panelRevive.gameObject.SetActive(false);
        textRaceRank.gameObject.SetActive(true);
        textRaceRankTh.gameObject.SetActive(true);
        textRaceSubject.gameObject.SetActive(true);

        textRaceRank.text = string.Format("{0}", Player.Instance.Rank );
        // The rank number comes from Player.Instance.Rank. The text beside it and the subject line
        // both come from RaceManager's current info.
        textRaceRankTh.text = MonoSingleton<RaceManager>.Instance.curInfo.GetThString( Player.Instance.Rank );
        textRaceSubject.text = MonoSingleton<RaceManager>.Instance.curInfo.GetDesc() + "!";
        textFail.color = Color.black;

        panel.transform.Translate(0f, 1136f, 0f, Space.Self);
        DOTween.Sequence().Append(panel.transform.DOLocalMoveY(-10f, 0.5f)).Append(panel.transform.DOLocalMoveY(0f, 0.1f)).AppendCallback(()=>{
            if(isAvailableRewardAds)
            {
                reviveTimer.Begin(() => {
                    btnRevive.interactable = false;
                });
            }
        });
    }

    /// <summary>
    /// The life-based revive option and its count are shown only when GameInfo.ReviveLife is above
    /// zero. At zero, both life options are hidden.
    /// </summary>
    public void ShowReviveLife()
    {
        if(MonoSingleton<GameInfo>.Instance.ReviveLife > 0)
        {
            buyReviveLife.SetActive(false);
            reviveByLife.SetActive(true);
            textCurrentReviveLife.text = string.Format("{0}", MonoSingleton<GameInfo>.Instance.ReviveLife );
        }
        else
        {
            buyReviveLife.SetActive(false);
            reviveByLife.SetActive(false);
        }
    }




    public void ShowStageMode()
    {
        gameObject.SetActive(true);
        panelStageMode.gameObject.SetActive(true);
        textFail.gameObject.SetActive(false);

        textStageModeLevel.text = string.Format("Level {0}", MonoSingleton<StageModeManager>.Instance.LastStageId );
        textStageModeScore.text = string.Format("{0}", MonoSingleton<GameInfo>.Instance.Score );
        textStageModeBest.text = string.Format("BEST : {0}", MonoSingleton<GameInfo>.Instance.BestScore );
        textStar.text = MonoSingleton<GameInfo>.Instance.Star.ToString();
        // star is a copy of GameInfo.Star used only for display. ShowIncreaseStar raises this
        // copy, not GameInfo. For example, Star 5 shows 6 once the flying star lands.
        star = MonoSingleton<GameInfo>.Instance.Star;


        if(Player.Instance.UsedContinue || !DalmevanSauce.IsRewardedVideoAvailable() )
        {
            isAvailableRewardAds = false;
            panelRevive.SetActive(false);
        }
        else
        {
            isAvailableRewardAds = true;
            panelRevive.SetActive(true);
            ShowReviveLife();
        }

        panel.transform.Translate(0f, 1136f, 0f, Space.Self);
        // The star flight starts in the same post-slide callback as the countdown, so both begin
        // once the panel has settled.
        DOTween.Sequence().Append(panel.transform.DOLocalMoveY(-10f, 0.5f)).Append(panel.transform.DOLocalMoveY(0f, 0.1f)).AppendCallback(()=>{
            ShowIncreaseStar();
            if(isAvailableRewardAds)
            {
                reviveTimer.Begin(() => {
                    btnRevive.interactable = false;
                });
            }
        });
    }

    /// <summary>
    /// Nothing happens after a continue. The loop runs once (count is 1) with a delay of i * 0.2 s,
    /// so the single star starts immediately.
    /// </summary>
    public void ShowIncreaseStar()
    {
        if(Player.Instance.UsedContinue)
            return;

        for(int i = 0, count = 1; i < count; i++)
        {
            DOTween.Sequence()
                .AppendInterval(i * 0.2f)
                .AppendCallback(()=>{
                    // The star is created under the panel at the level label's world position. It
                    // pops to 1.2 scale and back over 0.2 s, then flies to imageStar over 0.5 s.
                    Image movingStar = Instantiate(starPrefab, panel.transform);
                    movingStar.transform.SetPositionAndRotation( textStageModeLevel.transform.position, Quaternion.identity );

                    DOTween.Sequence()
                    .Append( movingStar.transform.DOScale(1.2f, 0.15f) )
                    .Append( movingStar.transform.DOScale(1f, 0.05f) )
                    .Append( movingStar.transform.DOMove(imageStar.transform.position, 0.5f) )
                    .AppendCallback(()=>{
                        // The counter and its text rise only when the star arrives. The star then
                        // fades over 0.1 s and is destroyed after the same 0.1 s.
                        star++;
                        textStar.text = string.Format("{0}", star );
                        movingStar.DOFade(0f, 0.1f);
                        Destroy(movingStar.gameObject, 0.1f);
                    });

                });
            
        }
        
        
    }

    /// <summary>
    /// Rereads GameInfo.Coin into textCoin on each call.
    /// </summary>
    public void UpdateCoin()
    {
        textCoin.text = string.Format("{0}", MonoSingleton<GameInfo>.Instance.Coin );
    }
}
