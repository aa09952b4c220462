/*
 * Builds and animates the challenge stage map. Show fills the counters, hides or reveals clouds,
 * and sets each button's state from GameInfo.LastChallengeStage and StageManager.bChallengeClear.
 * It then scrolls to the current stage, slides the panel in, and in a final callback either plays
 * the stage-clear effect or releases the touch block. nextStage, lastClearStage and usedClearFx
 * carry state from Show into its delayed callbacks and into OnExit, which slides the panel out,
 * destroys the effect and deactivates the map.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIChallengeMap : MonoBehaviour
{
    public ScrollRect scrollRect;
    public GameObject content;
    
    
    public Text curCount;
    public Text maxCount;

    public GameObject clearFx;
    GameObject usedClearFx;

    public UIChallengeMapButton[] buttons;
    public UIChallengeMapButton[] raceButtons;

    UIChallengeMapButton nextStage;
    UIChallengeMapButton lastClearStage;

    public GameObject[] clouds;

    public GameObject btnReset;

    public Text textCoin;

    public bool bLoadedRaceMap;

    public void Show(bool bAnimate = true)
    {

        dcUtil.Log("UIChallengeMap.Show");
        
        gameObject.SetActive(true);

        // Scrolling stays off while the buttons and position are set up. It is switched back on
        // just before the scroll position is set, and again when the slide-in ends.
        scrollRect.enabled = false;

        if(curCount != null)
        {
            curCount.text = string.Format("{0}", MonoSingleton<GameLogic>.Instance.GetChallengeClearCount() );
        }

        if( maxCount != null )
        {
            maxCount.text = string.Format("{0}", MonoSingleton<GameLogic>.Instance.GetChallengeTableCount() );
        }
        
        if(textCoin != null)
        {
            textCoin.text = MonoSingleton<GameInfo>.Instance.Coin.ToString();
        }

        SetShowedNewStage();
        SetCloud();

        // Touch stays blocked from here until the final callback. After a clear, it stays blocked
        // until the clear-effect sequence has finished.
        MonoSingleton<UI>.Instance.blockTouch.gameObject.SetActive(true);

        UIChallengeMapButton scrollTargetStage = null;
 
        // With L = LastChallengeStage, index L-1 is the current stage, lower indices are CLEAR and
        // higher ones LOCKED. For example, L = 5 with no clear gives buttons 1–4 CLEAR, 5 CURRENT
        // and 6 onward LOCKED.
        for(int i = 0; i < buttons.Length; i++)
        {
            UIChallengeMapButton it = buttons[i];
            it.buttonNumber = i + 1;
            
            // Index L-2 is visited one iteration before L-1, so lastClearStage is already set,
            // marked CLEAR and initialised when the branch below turns it CURRENT and initialises
            // it again.
            if( MonoSingleton<StageManager>.Instance.bChallengeClear && MonoSingleton<GameInfo>.Instance.LastChallengeStage - 2 == i )
            {
                lastClearStage = it;
            }

            if(MonoSingleton<GameInfo>.Instance.LastChallengeStage - 1 < i)
            {
                it.state = ChallengeState.LOCKED;
            }
            else if(MonoSingleton<GameInfo>.Instance.LastChallengeStage - 1 == i)
            {
                // After a clear, the newly reached stage stays LOCKED as nextStage until its
                // effect plays. The just-cleared stage becomes current and is the scroll target.
                if(MonoSingleton<StageManager>.Instance.bChallengeClear)
                {
                    it.state = ChallengeState.LOCKED;
                    nextStage = it;
                    scrollTargetStage = lastClearStage;

                    if(lastClearStage != null)
                    {
                        lastClearStage.state = ChallengeState.CURRENT;
                        lastClearStage.Init();
                    }
                }
                else
                {
                    it.state = ChallengeState.CURRENT;
                    scrollTargetStage = it;
                }

            }
            else
            {
                it.state = ChallengeState.CLEAR;
            }

            it.Init();
        }

        if(raceButtons != null)
        {
            for( int i = 0; i < raceButtons.Length; i++)
            {
                raceButtons[i].Init();
            }
        }

        RectTransform rectT = GetComponent<RectTransform>();

        if(rectT)
        {
            dcUtil.Log("4");
            Transform panel = rectT .GetChild(0);

            if(scrollTargetStage != null)
            {
                // targetOffset reduces to the button's y minus half the viewport height, and
                // contentHeight is the scrollable range. With content 3000 and viewport 1000,
                // contentHeight is 2000. A button at y -500 gives an offset of -1000 and perc 0.5;
                // one at y 0 gives 1.25, clamped to 1 (top); one at y -1500 gives 0 (bottom).
                float targetOffset = scrollTargetStage.transform.localPosition.y + scrollRect.viewport.rect.height * 0.5f - scrollRect.viewport.rect.height;
                float contentHeight = scrollRect.content.rect.height - scrollRect.viewport.rect.height;
                float perc = (contentHeight + targetOffset) / contentHeight;
                
                if(perc < 0)
                    perc = 0.0f;
                else if(perc > 1)
                    perc = 1.0f;

                dcUtil.Log(targetOffset.ToString());
                dcUtil.Log(contentHeight.ToString());
                dcUtil.Log(perc.ToString());
                scrollRect.enabled = true;
                scrollRect.verticalNormalizedPosition = perc;
            }
            
            // With animation, the panel starts 640 units left and slides to x 0 over 0.2 s.
            // Without animation, the sequence holds only the callback.
            if(bAnimate)
                panel.localPosition = new Vector3(-640.0f, 0.0f, 0.0f);

            Sequence seq = DOTween.Sequence();
            
            if(bAnimate)
                seq.Append( panel.DOLocalMoveX(0f, 0.2f) );
            
            seq.AppendCallback(() => {
                scrollRect.enabled = true;

                if(MonoSingleton<StageManager>.Instance.bChallengeClear)
                {
                    // The effect is placed under the same parent as the cleared stage's button, at
                    // that button's local position, so it overlays the button.
                    usedClearFx = Instantiate(clearFx, lastClearStage.transform.parent);
                    if(usedClearFx != null)
                    {
                        usedClearFx.SetActive(true);

                        usedClearFx.transform.localPosition = lastClearStage.transform.localPosition;
                        if(nextStage != null)
                        {
                            // After 0.4 s the first win sound plays. After another 1.7 s the next
                            // stage's effect and the second sound play. After 1.5 s more (3.6 s in
                            // all), touch is released and new items are checked.
                            DOTween.Sequence()
                                .AppendInterval(0.4f)
                                .AppendCallback(()=>{
                                    MonoSingleton<SoundFx>.Instance.PlayChallengeWinning1();
                                })
                                .AppendInterval(0.4f)
                                .AppendInterval(1.3f)
                                .AppendCallback(()=>{
                                    nextStage.ShowCurrentStageFx();
                                    MonoSingleton<SoundFx>.Instance.PlayChallengeWinning2();
                                })
                                .AppendInterval(1.5f)
                                .AppendCallback(()=>{
                                    MonoSingleton<UI>.Instance.blockTouch.gameObject.SetActive(false);
                                    MonoSingleton<UI>.Instance.ready.CheckNewItem();
                                });
                        }
                    }

                    // Clearing the flag means the effect plays once; the next Show lays out the
                    // map without it.
                    MonoSingleton<StageManager>.Instance.bChallengeClear = false;
                }
                else
                {
                    MonoSingleton<UI>.Instance.blockTouch.gameObject.SetActive(false);
                    MonoSingleton<UI>.Instance.ready.CheckNewItem();
                }

                // A positive prevStageId reopens the start popup for the button at
                // challengeLastStage, then resets prevStageId to 0 so the popup appears only once.
                if( UIChallenge.prevStageId > 0)
                {
                    UIChallengeMapButton bt = GetPrevStageButton();
                    MonoSingleton<UI>.Instance.challengeMapStartPopup.ShowChallengeMap( bt.mode, bt.stageNumber, bt.buttonNumber);
                    UIChallenge.prevStageId = 0;
                }
             });
        }
    }

    /// <summary>
    /// Indexes buttons by StageManager.challengeLastStage - 1, so stage 3 maps to buttons[2].
    /// Returns null when that index is at or past the end of the array.
    /// </summary>
    public UIChallengeMapButton GetPrevStageButton()
    {
        if(buttons.Length <= MonoSingleton<StageManager>.Instance.challengeLastStage - 1)
            return null;

        return buttons[MonoSingleton<StageManager>.Instance.challengeLastStage - 1];
    }

    /// <summary>
    /// Same lookup as GetPrevStageButton, but keyed on GameInfo.LastChallengeStage.
    /// </summary>
    public UIChallengeMapButton GetCurrentStageButton()
    {
        if(buttons.Length <= MonoSingleton<GameInfo>.Instance.LastChallengeStage - 1)
            return null;

        return buttons[MonoSingleton<GameInfo>.Instance.LastChallengeStage - 1];
    }


    /// <summary>
    /// The ready screen's challenge button is refreshed before the map slides 640 units left over
    /// 0.2 s, with positions snapped to whole values.
    /// </summary>
    public void OnExit()
    {
        MonoSingleton<UI>.Instance.ready.UpdateChallengeButton();
        RectTransform rectT = GetComponent<RectTransform>();

        if(rectT)
        {
            Transform panel = rectT.GetChild(0);
            
            Sequence seq = DOTween.Sequence();
            seq.Append( panel.DOLocalMoveX(-640.0f, 0.2f, true) );
            seq.AppendCallback(() => {

                if(usedClearFx != null)
                {
                    Destroy(usedClearFx);
                }

                // The panel is moved back to centre before hiding, so a later Show(false) finds it
                // in place.
                panel.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

                gameObject.SetActive(false);
            });
        }
    }


    /// <summary>
    /// With the race map loaded, control returns to the main screen through the game state;
    /// otherwise the map simply closes.
    /// </summary>
    public void OnMain()
    {
        if(bLoadedRaceMap)
        {
            MonoSingleton<GameController>.Instance.gamestateInGame.OnGoMain();
        }
        else
        {
            OnExit();
        }
    }


    void SetShowedNewStage()
    {
        MonoSingleton<ClassicManager>.Instance.SetShowedStage();
        MonoSingleton<SpeedManager>.Instance.SetShowedStage();
        MonoSingleton<WordManager>.Instance.SetShowedStage();
    }

    void SetCloud()
    {
        for(int i = 0; i < clouds.Length; i++)
        {
            clouds[i].SetActive(false);
        }

        // Stages come in groups of nine, and cloud i is shown when i is at least the group index.
        // For example, L = 20 gives group 2, so clouds 0 and 1 are hidden and the rest shown; L
        // from 1 to 9 shows every cloud.
        int challengeStageGroup = (MonoSingleton<GameInfo>.Instance.LastChallengeStage-1) / 9;

        for(int i = 0; i < clouds.Length; i++)
        {
            if( challengeStageGroup < (i+1) )
            {
                clouds[i].SetActive(true);
            }
        }

    }

    public void OnResetChallenge()
	{
        // Only on confirmation is progress set back to stage 1 and the map rebuilt with animation;
        // cancel passes no action.
        MonoSingleton<UI>.Instance.msgPopup.Show("Do you want to reset progresseion?", () =>
		{
            MonoSingleton<GameInfo>.Instance.LastChallengeStage = 1;

            MonoSingleton<UI>.Instance.challengeMap.Show();
		}, null);
    }

    /// <summary>
    /// Without a loaded race map, the race is started from the ready screen with auto start. With
    /// one, the challenge ready screen is shown and RaceManager's created resources are displayed.
    /// </summary>
    public void OnRace()
	{
        gameObject.SetActive(false);
        Player.Instance.SetCameraAsNormal();

        if(!bLoadedRaceMap)
        {
            MonoSingleton<UI>.Instance.ready.OnRace(bAutoStart: true);
        }
        else
        {
            gameObject.SetActive(false);
            MonoSingleton<UI>.Instance.challengeReady.gameObject.SetActive(true);
            MonoSingleton<RaceManager>.Instance.ShowCreatedRes();
        }
	}
}
