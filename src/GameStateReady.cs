/*
 * Shows the pre-run ready screen and starts a run when it ends. The static bShowFade makes the
 * first Begin after launch skip the fade-in; later Begins fade in over 0.5 s, because the end
 * state leaves the screen faded before it reloads the scene. End records the start of the game and
 * sets the next state to in-game. For the CHANGE_UI_SKIN cohort in endless mode, End first plays a
 * 1.5 s camera animation and finishes the transition in a tween callback.
 */
using UnityEngine;
using DG.Tweening;

public class GameStateReady : GameState {

    /// <summary>
    /// Being static, this keeps its value across the scene reloads done by the end state, unlike
    /// instance fields.
    /// </summary>
    public static bool bShowFade = false;

    bool bChallengeLoaded = false;

    public override void Begin()
    {
        if (!bShowFade)
        {
            bShowFade = true;
        }
        else
        {
            UI.Instance.fade.In(0.5f);
        }

        UI.Instance.ready.gameObject.SetActive(true);
        UI.Instance.ready.Show();

        DalmevanSauce.ShowCrossPromo();
    }

    public override void End()
    {
        MonoSingleton<SoundFx>.Instance.PlayGameBgMusic();

        // In this branch, base.End runs only when the second callback fires. Until then the ready
        // UI is hidden but the state has not yet changed.
        if(DalmevanSauce.GetPlayerCohort() == "CHANGE_UI_SKIN" && GameLogic.gameMode == GameMode.ENDLESS)
        {
            DOTween.Sequence().
                AppendCallback(() => {

                    
                    Player.Instance.ShowCameraAnimation();
                    UI.Instance.ready.gameObject.SetActive(false);

                })
                .AppendInterval(1.5f)
                .AppendCallback(() => {

                    Player.Instance.StopCameraAnimation();

                    Player.Instance.PlaySkinAnimation();

                    nextState = GameController.Instance.gamestateInGame;

                    DalmevanSauce.OnGameStarted();
                    GameInfo.PlayCount++;
                    GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_PLAYGAMES, 1);

                    GameLogic.Instance.SetOnEndReached();                    

                    switch(GameLogic.gameMode)
                    {
                        case GameMode.ENDLESS:                            
                            // Only endless runs count toward TryChallengeCounter; the classic and
                            // stage cases do nothing.
                            GameInfo.TryChallengeCounter++;
                            break;

                        case GameMode.CLASSIC:                                                       
                            break;

                        case GameMode.STAGEMODE:                            
                            break;
                    }

                    base.End();
                });

        }
        else
        {
            UI.Instance.ready.gameObject.SetActive(false);

            // nextState must be set before base.End, which presumably moves to whatever it holds.
            nextState = GameController.Instance.gamestateInGame;

            Player.Instance.PlaySkinAnimation();

            DalmevanSauce.OnGameStarted();
            GameInfo.PlayCount++;
            GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_PLAYGAMES, 1);

            GameLogic.Instance.SetOnEndReached();            
            
            switch(GameLogic.gameMode)
            {
                case GameMode.ENDLESS:                    
                    GameInfo.TryChallengeCounter++;                    
                    break;

                case GameMode.CLASSIC:
                    break;

                case GameMode.STAGEMODE:                    
                    break;
            }
            
            base.End();
        }
    }


}
