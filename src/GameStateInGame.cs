/*
 * Runs active play. The first time it is entered on a device, it shows the tutorial instead of
 * starting, and a PlayerPrefs key records that this has happened. Later entries start play. End
 * hands control to the end state. Pause handling freezes Time.timeScale only while a live player
 * is mid-run in an unfinished mode, and the menu actions set it back to 1.
 */
using UnityEngine;

public class GameStateInGame : GameState {

    /// <summary>
    /// Together with the PlayerPrefs key, this makes a second Begin on the same instance skip the
    /// tutorial and start play.
    /// </summary>
    bool bShowTutorial = false;

    public override void Begin()
    {
        if (!bShowTutorial && PlayerPrefs.GetInt("SHOW_TUTORIAL", 0) == 0)
        {
            UI.Instance.tutorial.Show();
            bShowTutorial = true;
            PlayerPrefs.SetInt("SHOW_TUTORIAL", 1);
        }
        else
        {
            UI.Instance.ingame.Show();
            GameController.Instance.SetGameState(GameController.State.PLAYING);

            GameLogic.Instance.SetSpeed();

            Player.Instance.StartShowWind();

            Player.Instance.tail.SetActive(true);
        }        
    }

    public override void End()
    {
        // The controller is marked END before the transition, so IsPlaying is false from here on
        // and pause requests are ignored.
        GameController.Instance.SetGameState(GameController.State.END);
        UI.Instance.ingame.gameObject.SetActive(false);

        Player.Instance.StopShowWind();

        nextState = GameController.Instance.gamestateEnd;
        base.End();
    }
    
    /// <summary>
    /// Acts only when pausing, not resuming, and only while playing with a live player; non-endless
    /// modes also require that their manager has not completed. Resuming does not restore timeScale
    /// here.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        switch(GameLogic.gameMode)
        {
            case GameMode.ENDLESS:

                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && pauseStatus)
                {
                    Time.timeScale = 0;
                    UI.Instance.pause.Show();
                }
                break;

            case GameMode.CLASSIC:

                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !ClassicManager.Instance.bComplete && pauseStatus)
                {
                    Time.timeScale = 0;
                    UI.Instance.pause.Show();
                }
                break;

            case GameMode.SPEED:

                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !SpeedManager.Instance.bComplete && pauseStatus)
                {
                    Time.timeScale = 0;
                    UI.Instance.pause.Show();
                }
                break;

            case GameMode.RACE:

                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !RaceManager.Instance.bComplete && pauseStatus)
                {
                    Time.timeScale = 0;
                    UI.Instance.pause.Show();
                }
                break;

            case GameMode.WORD:

                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !WordManager.Instance.bComplete && pauseStatus)
                {
                    Time.timeScale = 0;
                    UI.Instance.pause.Show();
                }
                break;

            case GameMode.TWOTRACK:

                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !TwoTrackManager.Instance.bComplete && pauseStatus)
                {
                    Time.timeScale = 0;
                    UI.Instance.pause.Show();
                }
                break;

            case GameMode.STAGEMODE:

                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !StageModeManager.Instance.bComplete && pauseStatus)
                {
                    Time.timeScale = 0;
                    UI.Instance.pause.Show();
                }
                break;

            default:
                break;

        }

    }

	/// <summary>
	/// Delegates to the end state's OnGoMain, which targets the ready state and reloads the scene,
	/// and then sets timeScale back to 1 because a pause may have left it at 0.
	/// </summary>
	public void OnGoMain()
	{
        UI.Instance.fade.Show();
        GameController.Instance.gamestateEnd.OnGoMain();
        GameController.Instance.SetGameState(GameController.State.END);

        Time.timeScale = 1;
    }

    /// <summary>
    /// Only closes the pause panel and resumes: it unfreezes time and clears the grayscale effect.
    /// Camera.main must carry a GrayScale component.
    /// </summary>
    public void OnTryAgain()
    {
        UI.Instance.pause.gameObject.SetActive(false);

        Time.timeScale = 1.0f;

        Camera.main.GetComponent<GrayScale>().ScaleAmount = 0.0f;
    }

    /// <summary>
    /// A manual pause runs the same checks as a system pause.
    /// </summary>
    public void OnPause()
    {
        OnApplicationPause(true);
    }
}
