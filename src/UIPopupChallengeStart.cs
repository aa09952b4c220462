/*
 * Fills a challenge start popup from the mission info and opens it. Its confirm callback starts
 * the mission, closes the challenge screen and the ready panel, and opens the challenge-ready
 * view. WORD missions use a separate panel with a subtitle, and the other modes use the plain
 * message text. ShowChallengeMap does the same for the challenge map and also switches the race
 * and step icons and buttons by mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupChallengeStart : MsgBox
{
    public Text title;
    public Text msg;
    
    public GameObject wordPanel;
    public Text wordSubTitle;
    public Text wordMsg;

    public GameObject raceIcon;
    public GameObject stepIcon;

    public GameObject stepBtn;
    public GameObject raceBtn;

    public void Show(GameMode mode, int id, int buttonNumber)
    {
        // When GameLogic has no info for this mode and id, the texts keep their earlier contents,
        // but the popup still opens and can still start the mission.
        var info = MonoSingleton<GameLogic>.Instance.GetInfo(mode, id);

        if (info != null)
        {
            if (mode != GameMode.WORD)
            {
                wordPanel.SetActive(false);
                msg.gameObject.SetActive(true);

                title.text = info.GetTitle(buttonNumber);
                msg.text = info.GetDesc();
            }
            else
            {
                wordPanel.SetActive(true);
                msg.gameObject.SetActive(false);

                title.text = info.GetTitle(buttonNumber);
                wordMsg.text = info.GetDesc();
                wordSubTitle.text = info.GetSubTitle();
            }
        }

        Show();

        // The callback captures mode, id and info; the null-conditional calls pass null
        // descriptions to the ready view when no info was found.
        SetCallback(() =>
        {
            MonoSingleton<GameLogic>.Instance.StartMission(mode, id);

            // Closes the challenge list and the ready panel before the ready view for the chosen
            // mission opens.
            MonoSingleton<UI>.Instance.challenge.OnExit();
            MonoSingleton<UI>.Instance.ready.gameObject.SetActive(false);
            
            if (mode != GameMode.WORD)
            {
                MonoSingleton<UI>.Instance.challengeReady.Show(info?.GetDesc());
            }
            else
            {
                MonoSingleton<UI>.Instance.challengeReady.ShowWordInfo(info?.GetSubTitle(), info?.GetDesc());
            }
        });
    }

    /// <summary>
    /// 챌린지 새 맵 UI 에서 사용 
    /// </summary>
    public void ShowChallengeMap(GameMode mode, int id, int buttonNumber)
    {
        // If no info is found, the labels, icons and buttons all keep their earlier state.
        var info = MonoSingleton<GameLogic>.Instance.GetInfo(mode, id);

        if (info != null)
        {
            // CLASSIC and SPEED show the race icon and button; WORD shows its own panel with the
            // step icon and button; any other mode shows the plain message with the step icon and
            // button.
            switch (mode)
            {
                case GameMode.CLASSIC:
                case GameMode.SPEED:
                    {
                        wordPanel.SetActive(false);
                        msg.gameObject.SetActive(true);

                        title.text = info.GetTitle(buttonNumber);
                        msg.text = info.GetDesc();
                        
                        stepIcon.SetActive(false);
                        stepBtn.SetActive(false);
                        raceIcon.SetActive(true);
                        raceBtn.SetActive(true);
                    }
                    break;

                case GameMode.WORD:
                    {
                        wordPanel.SetActive(true);
                        msg.gameObject.SetActive(false);

                        title.text = info.GetTitle(buttonNumber);
                        wordMsg.text = info.GetDesc();
                        wordSubTitle.text = info.GetSubTitle();

                        stepIcon.SetActive(true);
                        stepBtn.SetActive(true);
                        raceIcon.SetActive(false);
                        raceBtn.SetActive(false);
                    }
                    break;

                default:
                    {
                        wordPanel.SetActive(false);
                        msg.gameObject.SetActive(true);

                        title.text = info.GetTitle(buttonNumber);
                        msg.text = info.GetDesc();

                        stepIcon.SetActive(true);
                        stepBtn.SetActive(true);
                        raceIcon.SetActive(false);
                        raceBtn.SetActive(false);
                    }
                    break;
            }
        }

        Show();

        SetCallback(() =>
        {
            // Players in the "CHANGE_UI_SKIN" cohort get a normal camera before the mission
            // starts.
            if (DalmevanSauce.GetPlayerCohort() == "CHANGE_UI_SKIN")
            {
                Player.Instance.SetCameraAsNormal();
            }

            MonoSingleton<GameLogic>.Instance.StartMission(mode, id);

            // Players in the "ADD_RACE_IN_CHALLENGE" cohort leave the race version of the
            // challenge map; everyone else leaves the regular challenge map.
            if (DalmevanSauce.GetPlayerCohort() == "ADD_RACE_IN_CHALLENGE")
            {
                MonoSingleton<UI>.Instance.challengeMap_Race.OnExit();
            }
            else
            {
                MonoSingleton<UI>.Instance.challengeMap.OnExit();
            }

            MonoSingleton<UI>.Instance.ready.gameObject.SetActive(false);

            if (mode != GameMode.WORD)
            {
                MonoSingleton<UI>.Instance.challengeReady.Show(info?.GetDesc());
            }
            else
            {
                MonoSingleton<UI>.Instance.challengeReady.ShowWordInfo(info?.GetSubTitle(), info?.GetDesc());
            }
        });
    }
}
