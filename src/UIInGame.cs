/*
 * Drives the in-game HUD: it shows the score, mode panels, timers, race markers and short pop-up
 * effects during a run. Awake first binds textPoint to the minimap's score label. Show then turns
 * on the panel for GameLogic.gameMode and, for several modes, rebinds textPoint to that panel's
 * score Text, so UpdatePoint and ShowPointAnimation must run after Show to reach the right label.
 * Most effect methods instantiate a prefab, move its first child 100 units down, and destroy the
 * copy after 2 seconds. Private flags make some effects appear at most once, since nothing in this
 * class clears them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIInGame : MonoBehaviour
{
    public Canvas canvas;
    public Text textPoint;
    public Image imageRing;
    
    public GameObject fxGreat;
    public GameObject fxAwesome;
    public GameObject fxNewBest;
    public GameObject fxNewBestRainbow;
    public GameObject fxNewBestRainbowText;
    /// <summary>
    /// Holds the persistent rainbow effect from ShowNewBestRainbow until ShowNewBest schedules it
    /// for destruction; while it is non-null, ShowNewBestRainbow creates no second one.
    /// </summary>
    private GameObject objRainbow;
    public GameObject fxMiss;
    public FxGainStar fxPerfect;
    public AniDownToUp fxGood;
    public GameObject fxLap;

    private bool bShowNewBest;
    
    public GameObject fxAboveAverage;
    public GameObject fxAbovePrevious;
    
    private bool bShowAboveAverage;
    private bool bShowAbovePrevious;

    // challange
    public Text textReviveTimer;

    public Text challengePoint;
    public Text challengeTargetPoint;
    public Text challengeSec;
    public Image challengeTimer;

    // speed
    public GameObject panelSpeedMode;
    public Text speedPoint;
    public Text speedTargetPoint;
    public Text speedSec;
    public Image speedTimer;

    // race
    public GameObject panelRaceMode;
    public Text racePoint;
    public Text raceTh;
    public Text raceTargetRank;
    public Image raceCurrentPos;
    public Image raceCurrentPosFrom;
    public Image raceCurrentPosTo;

    // race new
    public GameObject panelRaceModeNew;
    public Image[] raceNumbers;
    public Image raceCurrentPosNew;
    public Image raceCurrentPosFromNew;
    public Image raceCurrentPosToNew;
    public Image[] raceNewAIProgress;

    // word
    public GameObject panelWordMode;
    public Text wordText;

    // stage mode
    public GameObject panelStageMode;
    public Text textStageModePoint;
    public Text textStageModeBest;
    public Image stageModeProgress;
    public Text textStageModeFrom;
    public Text textStageModeTo;

    public GameObject panelTapToStart;
    public MiniMap minimap;
    public MiniMap minimap_test;

    void Awake()
    {
        // minimap_test replaces whatever was assigned to minimap, and the score label is taken
        // from it, so ENDLESS, WORD and the new race skin keep writing to the minimap's label.
        minimap = minimap_test;

        textPoint = minimap.textPoint;

    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Each branch sets up the view for one mode; TWOTRACK changes nothing, and ENDLESS only
        // reveals the existing label.
        switch (GameLogic.gameMode)
        {
            case GameMode.ENDLESS:
                textPoint.gameObject.SetActive(true);
                break;
            case GameMode.CLASSIC:
                challengePoint.gameObject.SetActive(true);
                challengeTargetPoint.gameObject.SetActive(true);
                // The target is shown with a leading slash, so a target of 30 renders "/30" next
                // to the current score.
                challengeTargetPoint.text = string.Format("/{0}", MonoSingleton<ClassicManager>.Instance.curInfo.value);

                // The countdown text and timer image appear only for a positive time limit; a
                // limit of 0 leaves them hidden.
                if (MonoSingleton<ClassicManager>.Instance.curInfo.time > 0)
                {
                    challengeSec.gameObject.SetActive(true);
                    challengeSec.text = string.Format("{0}", MonoSingleton<ClassicManager>.Instance.curInfo.time);
                    challengeTimer.gameObject.SetActive(true);
                }

                textPoint = challengePoint;
                break;
            case GameMode.SPEED:
                panelSpeedMode.SetActive(true);

                speedTargetPoint.text = string.Format("/{0}", MonoSingleton<SpeedManager>.Instance.curInfo.value);

                if (MonoSingleton<SpeedManager>.Instance.curInfo.time > 0)
                {
                    speedSec.text = string.Format("{0}", MonoSingleton<SpeedManager>.Instance.curInfo.time);
                }

                textPoint = speedPoint;

                break;
            case GameMode.RACE:
                // Players in the "CHANGE_UI_SKIN" cohort get the new race panel and keep the
                // minimap label as textPoint; everyone else gets the old panel with its own score
                // label.
                if (DalmevanSauce.GetPlayerCohort() == "CHANGE_UI_SKIN")
                {
                    panelRaceModeNew.SetActive(true);
                }
                else
                {
                    panelRaceMode.SetActive(true);

                    raceTargetRank.text = MonoSingleton<RaceManager>.Instance.curInfo.GetTargetRankString();

                    textPoint = racePoint;
                }
                break;
            case GameMode.WORD:
                panelWordMode.SetActive(true);

                wordText.text = MonoSingleton<WordManager>.Instance.curInfo.GetSubTitle();

                break;
            case GameMode.STAGEMODE:
                panelStageMode.SetActive(true);

                textPoint = textStageModePoint;

                // In stage mode the label is filled right away, and the progress bar starts empty
                // between the current stage id and the next, e.g. stage 4 shows "4" and "5".
                textPoint.text = MonoSingleton<GameInfo>.Instance.Score.ToString();
                textStageModeBest.text = string.Format("Best : {0}", MonoSingleton<GameInfo>.Instance.BestScore);
                stageModeProgress.fillAmount = 0;
                textStageModeFrom.text = MonoSingleton<StageModeManager>.Instance.curStageId.ToString();
                textStageModeTo.text = (MonoSingleton<StageModeManager>.Instance.curStageId + 1).ToString();

                // STAGE MODE CLEAR
                if(StageModeManager.bClearLastGame)
                {
                    panelTapToStart.SetActive(true);
                    Player.Instance.tail.SetActive(false);
                }
                break;
            case GameMode.TWOTRACK:
                break;
        }
    }

    public void UpdatePoint(int point)
    {
        // In SPEED mode the shown value is one higher than the one passed in, so a point of 4 is
        // displayed as "5".
        if (GameLogic.gameMode == GameMode.SPEED)
        {
            textPoint.text = string.Format("{0}", point + 1);
        }
        else
        {
            textPoint.text = string.Format("{0}", point);
        }
    }

    public void ShowPointAnimation()
    {
        // Scales the label up to 1.5 in 0.1 s and back to 1 in another 0.1 s, a 0.2 s pulse.
        DOTween.Sequence()
            .Append(textPoint.rectTransform.DOScale(1.5f, 0.1f))
            .Append(textPoint.rectTransform.DOScale(1f, 0.1f));
    }

    public void ShowGreat()
    {
        var fx = Instantiate(fxGreat);
        Destroy(fx, 2.0f);
    }

    public void ShowAwesome()
    {
        var fx = Instantiate(fxAwesome);
        Destroy(fx, 2.0f);
    }

    public void ShowNewBest()
    {
        // Runs once per instance; later calls return at once, and the flag also stops any later
        // rainbow from starting.
        if (bShowNewBest)
            return;
        bShowNewBest = true;

        // The "HIGH_SCORE" cohort gets the rainbow text and has the lingering rainbow removed 0.8
        // s later; other players get the plain new-best effect.
        if (DalmevanSauce.GetPlayerCohort() == "HIGH_SCORE")
        {
            GameObject fx = Instantiate(fxNewBestRainbowText);
            Transform child = fx.transform.GetChild(0);
            if (child != null)
            {
                child.transform.localPosition += new Vector3(0, -100, 0);
            }
            Destroy(fx, 2.0f);

            if (objRainbow != null)
            {
                Destroy(objRainbow, 0.8f);
            }
        }
        else
        {
            GameObject fx = Instantiate(fxNewBest);
            Transform child = fx.transform.GetChild(0);
            if (child != null)
            {
                child.transform.localPosition += new Vector3(0, -100, 0);
            }
            Destroy(fx, 2.0f);
        }
    }

    public void ShowNewBestRainbow()
    {
        // The rainbow can only start before the new-best effect has been shown and only while none
        // exists; it is not destroyed here.
        if (bShowNewBest)
            return;
        
        if (objRainbow != null)
            return;

        if (DalmevanSauce.GetPlayerCohort() == "HIGH_SCORE")
        {
            objRainbow = Instantiate(fxNewBestRainbow);
            Transform child = objRainbow.transform.GetChild(0);
            if (child != null)
            {
                child.transform.localPosition += new Vector3(0, -100, 0);
            }
        }
    }

    public void ShowAboveAverage()
    {
        // Only players in the "ABOVE_AVERAGE_ABOVE_PREVIOUS" cohort see this effect, and only
        // once.
        if (DalmevanSauce.GetPlayerCohort() != "ABOVE_AVERAGE_ABOVE_PREVIOUS")
            return;

        if (bShowAboveAverage)
            return;
        bShowAboveAverage = true;

        GameObject fx = Instantiate(fxAboveAverage);
        Transform child = fx.transform.GetChild(0);
        if (child != null)
        {
            child.transform.localPosition += new Vector3(0, -100, 0);
        }
        Destroy(fx, 2.0f);
    }

    public void ShowAbovePrevious()
    {
        // Uses the same cohort gate and once-only rule as ShowAboveAverage, with its own flag.
        if (DalmevanSauce.GetPlayerCohort() != "ABOVE_AVERAGE_ABOVE_PREVIOUS")
            return;

        if (bShowAbovePrevious)
            return;
        bShowAbovePrevious = true;

        GameObject fx = Instantiate(fxAbovePrevious);
        Transform child = fx.transform.GetChild(0);
        if (child != null)
        {
            child.transform.localPosition += new Vector3(0, -100, 0);
        }
        Destroy(fx, 2.0f);
    }

    public void ShowMiss()
    {
        Instantiate(fxMiss);
    }
    
    public void ShowTrack()
    {
        // Reuses the "great" prefab as a banner that reads "ROAD" followed by the player's track
        // number, and plays the new-road sound.
        var fx = Instantiate(fxGreat);
        var text = fx.transform.GetChild(0).GetComponent<Text>();

        text.text = string.Format("ROAD {0}", Player.Instance.Track);

        if (text != null)
        {
            text.transform.localPosition += new Vector3(0, -100, 0);
        }

        Destroy(fx, 2.0f);

        dcUtil.PlaySound(MonoSingleton<SoundFx>.Instance.newRoad);
    }

    public void ShowLap(bool isFinal)
    {
        var fx = Instantiate(fxLap);
        var text = fx.transform.GetChild(0).GetComponent<Text>();

        if (isFinal == false)
        {
            // A non-final lap shows the player's track number as the lap count, e.g. track 2 shows
            // "2 LAP".
            text.text = string.Format("{0} LAP", Player.Instance.Track);
        }
        else
        {
            text.text = "FINAL LAP";
        }

        Destroy(fx, 2.0f);
    }

    public void ShowPerfect(int combo, Vector3 pos)
    {
        string[] randomWord = new string[] { "GOOD", "GREAT", "AWESOME", "MARVELOUS", "TERRIFIC", "WONDERFUL", "INCREDIBLE", "AMAZING" };
        // Random.Range with integer bounds excludes the upper bound, so the index is 0 to 7 and
        // any of the eight words can be picked.
        string word = randomWord[Random.Range(0, randomWord.Length)];

        var fx = Instantiate(fxGood);
        if (fx)
        {
            var text = fx.transform.GetChild(0).GetComponent<Text>();
            text.text = word;
        }
    }

    public void ShowPerfectSmall(Vector3 pos)
    {
        string[] randomWord = new string[] { "GOOD", "GREAT", "AWESOME", "MARVELOUS", "TERRIFIC", "WONDERFUL", "INCREDIBLE", "AMAZING" };
        string word = randomWord[Random.Range(0, randomWord.Length)];

        // Uses the player's gain-point prefab; its text is halved in scale, and
        // FxGainStar.ShowPerfectSmall receives the word and position.
        FxGainStar fx = Instantiate(Player.Instance.fxGainPoint);
        if (fx)
        {
            var text = fx.transform.GetChild(0).GetComponent<Text>();
            text.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            fx.ShowPerfectSmall(word, pos, null);
        }
    }

    public void ShowChallengeGreat(Vector3 worldPos)
    {
        string word = "GREAT";

        var fx = Instantiate(fxGood);
        if (fx)
        {
            var text = fx.transform.GetChild(0).GetComponent<Text>();
            text.text = word;

            // Converts the world position to screen coordinates and places the effect 50 units
            // above that point.
            var pos = Camera.main.WorldToScreenPoint(worldPos);
            fx.transform.position = pos + new Vector3(0, 50f, 0);
        }
    }

    public void ShowReviveTimer(int time)
    {
        this.textReviveTimer.gameObject.SetActive(true);
        this.textReviveTimer.text = string.Format("{0}", time);
    }

    public void HideReviveTimer()
    {
        this.textReviveTimer.gameObject.SetActive(false);
    }

    public void UpdateRankNew()
    {
        // With no rank images configured there is nothing to update.
        if (this.raceNumbers.Length == 0)
            return;
        
        for (int i = 0; i < this.raceNumbers.Length; i++)
            this.raceNumbers[i].gameObject.SetActive(false);

        // Rank is treated as 1-based: rank 1 shows image 0, so Rank must lie between 1 and the
        // number of rank images.
        this.raceNumbers[Player.Instance.Rank - 1].gameObject.SetActive(true);
    }

    public void InitRaceNewAIProgress(int count)
    {
        if(this.raceNewAIProgress.Length < 1)
            return;

        // The first count markers are shown and the rest hidden, e.g. count 3 with 5 markers shows
        // 0 to 2 and hides 3 and 4.
        for (int i = 0; i < this.raceNewAIProgress.Length; i++)
        {
            if (i < count)
                this.raceNewAIProgress[i].gameObject.SetActive(true);
            else
                this.raceNewAIProgress[i].gameObject.SetActive(false);
        }
    }

    public void UpdateRaceNewAIProgress()
    {
        if (this.raceNewAIProgress.Length < 1)
            return;

        // Each AI indexes a marker by its list position, so there must be at least as many markers
        // as AIs.
        for (int i = 0; i < MonoSingleton<RaceManager>.Instance.aiList.Count; i++)
        {
            // Progress is divided by the stage list length and clamped to 0..1, so overshooting or
            // negative progress pins the marker at an end.
            float percentage = MonoSingleton<RaceManager>.Instance.aiList[i].GetCurrentRaceProgress() / MonoSingleton<RaceManager>.Instance.GetStageListLength();
            if (percentage < 0)
                percentage = 0;
            if (percentage > 1)
                percentage = 1;

            // Only x is interpolated; y and z stay at the start point. With From x -200, To x 200
            // and progress 0.5, the marker lands at x 0.
            Vector3 pos = this.raceCurrentPosToNew.rectTransform.localPosition - this.raceCurrentPosFromNew.rectTransform.localPosition;
            pos.x *= percentage;

            this.raceNewAIProgress[i].rectTransform.localPosition = this.raceCurrentPosFromNew.rectTransform.localPosition + pos;
            // Better ranks draw on top: with 3 AIs, rank 1 gets order 103 and rank 4 gets 100.
            this.raceNewAIProgress[i].GetComponent<Canvas>().sortingOrder = 100 + (MonoSingleton<RaceManager>.Instance.aiList.Count + 1) - MonoSingleton<RaceManager>.Instance.aiList[i].Rank;
        }

        // The player's marker is fixed at 110, which is above every AI marker while there are
        // fewer than ten AIs.
        this.raceCurrentPosNew.GetComponent<Canvas>().sortingOrder = 110;
    }
}
