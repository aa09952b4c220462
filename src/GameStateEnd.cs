/*
 * Ends a run and decides what follows it. Begin records the result and shows the end or failure
 * screen for the current mode. Revive paths (rewarded video, a stored life, or coins) return the
 * player to the in-game state through base.End without reloading the scene. End and its callers
 * OnTryAgain and OnGoMain clear the run, may show an interstitial, and then reload the active
 * scene. Several steps share the static GameInfo.ShowBanner flag and GameInfo.Instance.ForceNoAds,
 * which are reset as they are consumed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameStateEnd : GameState
{
    public override void Begin()
    {
        // The flag keeps the banner from being requested again once it has been shown.
        if(!GameInfo.ShowBanner)
        {
            GameInfo.ShowBanner = true;
            DalmevanSauce.ShowBanner(null);
        }

        // Endless mode handles its own records, analytics and leaderboard here; every other mode
        // hands the failure to its manager's OnFail.
        switch(GameLogic.gameMode)
        {
            case GameMode.ENDLESS:

                GameInfo.Instance.UpdateBestScore();
                GameInfo.Instance.UpdateBestTrack();

                UI.Instance.end.Show();

                GameInfo.LogEventRoadScore(Player.Instance.Track);
                GameInfo.LogEventGetPoint((int)GameInfo.Instance.Score);

                GameCenter.ReportScore((int)GameInfo.Instance.Score);

                break;

            case GameMode.CLASSIC:

                ClassicManager.Instance.OnFail();

                break;

            case GameMode.SPEED:

                SpeedManager.Instance.OnFail();

                break;

            case GameMode.RACE:

                RaceManager.Instance.OnFail();

                break;

            case GameMode.WORD:
                WordManager.Instance.OnFail();
                break;
            case GameMode.TWOTRACK:

                TwoTrackManager.Instance.OnFail();

                break;

            case GameMode.STAGEMODE:

                // Stage mode updates the best score before its manager handles the failure.
                GameInfo.Instance.UpdateBestScore();
                StageModeManager.Instance.OnFail();

                break;
        }

    }

    /// <summary>
    /// Tears the run down and reloads the active scene, so any state not kept in statics or
    /// GameInfo is rebuilt by the fresh scene.
    /// </summary>
    public override void End()
    {
        if (!GameInfo.ShowBanner) {
            GameInfo.ShowBanner = true;
            DalmevanSauce.ShowBanner(null);
        }

        DalmevanSauce.OnGameFinished((int)GameInfo.Instance.Score);
        
        StageManager.Instance.Init();        
        UI.Instance.ingame.minimap.OnDestroy();

        switch (GameLogic.gameMode)
        {
            // Endless awards stars equal to the track reached, for example Track 7 adds 7; stage
            // mode awards a flat 1.
            case GameMode.ENDLESS:

                GameInfo.Instance.Star += Player.Instance.Track;
                UI.Instance.end.gameObject.SetActive(false);

                break;

            case GameMode.RACE:

                UI.Instance.challengeFail.gameObject.SetActive(false);                
                RaceManager.Instance.ClearAIList();

                break;

            case GameMode.STAGEMODE:

                GameInfo.Instance.Star += 1;
                UI.Instance.challengeFail.gameObject.SetActive(false);

                break;

            default:

                UI.Instance.challengeFail.gameObject.SetActive(false);
                                
                break;
        }

        // DOTween.Clear kills every running tween, so the delayed reload sequences below must be
        // created after this call.
        ObjectManager.Instance.HideAll();
        DOTween.Clear();

        bool showInterstitial = true;
        // ForceNoAds is a one-shot skip: it is cleared as soon as it is read, so only the next End
        // goes without an interstitial.
        if(GameInfo.Instance.ForceNoAds)
        {
            showInterstitial = false;
            GameInfo.Instance.ForceNoAds = false;
        }

        if(showInterstitial)
        {
            UI.Instance.fade.Out(0.0f);

            dcUtil.Log("On DalmevanSauce.ShowInterstitial Begin");
            // The reload waits for the interstitial callback; endless reloads at once, while other
            // modes wait a further 0.5 s.
            DalmevanSauce.ShowInterstitial ( () => {            
                dcUtil.Log("On DalmevanSauce.ShowInterstitial Complete");
                if(GameLogic.gameMode == GameMode.ENDLESS)
                {
                    dcUtil.Log("SceneManager.LoadScene - GameMode.ENDLESS");
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                }
                else
                {
                    DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
                    {
                        dcUtil.Log("SceneManager.LoadScene - GameMode.OTHER");
                        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                    });
                }
            });
        }
        else {

            UI.Instance.fade.Show();

            if(GameLogic.gameMode == GameMode.ENDLESS)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
            else
            {
                DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
                {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                });
            }
        }
    }
    

    /// <summary>
    /// nextState is left unchanged, so the retry target comes from elsewhere; bBeginImmediately is
    /// a static on GameController and still holds its value after the reload.
    /// </summary>
    public void OnTryAgain()
    {
        GameController.bBeginImmediately = true;
        End();
    }

    public void OnGoMain()
    {
        GameController.bBeginImmediately = false;
        nextState = GameController.Instance.gamestateReady;

        End();
    }

    /// <summary>
    /// A video that is not finished counts as declining to revive and goes to the main menu, as
    /// does having no video available.
    /// </summary>
    public void OnRevive()
    {
        dcUtil.Log("OnRevive");
        if(DalmevanSauce.IsRewardedVideoAvailable())
        {
            DalmevanSauce.ShowRewardedVideo((isComplete) =>
            {                
                if(isComplete)
                {
                    OnVideoComplete();
                }
                else
                {
                    OnGoMain();
                }
            });
        }
        else
        {
            OnGoMain();
        }
        
    }

    void OnVideoComplete()
    {
        Revive();
    }

    /// <summary>
    /// Calls base.End rather than this class's End, so the state moves to in-game without the
    /// teardown and scene reload.
    /// </summary>
    void Revive()
    {
        // The revive stat is counted before any mode-specific work, whichever path (video, life or
        // coin) led here.
        GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_USEREVIVE, 1);

        switch (GameLogic.gameMode)
        {
            case GameMode.ENDLESS:

                UI.Instance.end.gameObject.SetActive(false);

                GameInfo.LogEventRevive();
                GameInfo.LogEventRevive(Player.Instance.Track);

                break;

            case GameMode.CLASSIC:

                UI.Instance.challengeFail.gameObject.SetActive(false);
                ClassicManager.Instance.OnRevive();

                break;

            case GameMode.SPEED:

                UI.Instance.challengeFail.gameObject.SetActive(false);
                SpeedManager.Instance.OnRevive();

                break;

            case GameMode.RACE:

                UI.Instance.challengeFail.gameObject.SetActive(false);
                RaceManager.Instance.OnRevive();

                break;

            case GameMode.WORD:

                UI.Instance.challengeFail.gameObject.SetActive(false);
                WordManager.Instance.OnRevive();

                break;
            case GameMode.TWOTRACK:

                UI.Instance.challengeFail.gameObject.SetActive(false);
                TwoTrackManager.Instance.OnRevive();

                break;

            case GameMode.STAGEMODE:

                UI.Instance.challengeFail.gameObject.SetActive(false);
                StageModeManager.Instance.OnRevive();

                break;

        }

        Player.Instance.Revive();
        nextState = GameController.Instance.gamestateInGame;

        base.End();
    }

    

    public void OnBuyReviveLife()
    {
        DalmevanSauce.Purchase("com.evtator.colorroad.buy_revive_life");
    }

    /// <summary>
    /// Adds 10 lives and refreshes whichever revive panel the current mode uses; it does not revive
    /// by itself.
    /// </summary>
    public void OnBuyReviveLifeSuccess()
    {
        GameInfo.Instance.ReviveLife += 10;

        if (GameLogic.gameMode == GameMode.ENDLESS)
        {
            UI.Instance.end.ShowReviveLife();
        }
        else
        {
            UI.Instance.challengeFail.ShowReviveLife();
        }
        UI.Instance.noticePopup.Show("Success to purchase!", null, null);
    }

    /// <summary>
    /// A life is spent only when at least one is left; with 0 the notice is shown and the state
    /// does not change.
    /// </summary>
    public void OnReviveByLife()
    {
        if(GameInfo.Instance.ReviveLife > 0)
        {
            GameInfo.Instance.ReviveLife--;

            Revive();
        }
        else
        {
            UI.Instance.noticePopup.Show("Not Enough Life", null, null);
        }
    }

    /// <summary>
    /// Costs 10 coins: with 25 coins the player is left with 15 and revives, while with 9 only the
    /// notice is shown.
    /// </summary>
    public void OnReviveByCoin()
    {
        if (GameInfo.Instance.Coin >= 10)
        {
            GameInfo.Instance.Coin -= 10;

            Revive();
        }
        else
        {
            UI.Instance.noticePopup.Show("Not Enough Coin", null, null);
        }
    }
}
