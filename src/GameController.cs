/*
 * Scene-start controller: a singleton that sets global options, builds the stage and picks the
 * game state to begin with, guided by static flags that survive scene loads. It keeps its own
 * State value apart from the GameState components it fetches from the same object, and other code
 * changes that value through SetGameState. FindPlayer maps a sphere object back to the human
 * Player or to an AI racer.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class GameController : MonoSingleton<GameController>
{

    public enum State
    {
        READY = 0,
        PLAYING,
        END
    }

    /// <summary>
    /// Kept apart from curGameState; only Start's ready branch and SetGameState change it here.
    /// </summary>
    State state = State.READY;


    [HideInInspector]
    public GameState gamestateReady;
    [HideInInspector]
    public GameStateInGame gamestateInGame;
    [HideInInspector]
    public GameStateEnd gamestateEnd;

    GameState curGameState;
    /// <summary>
    /// Set only after the UI dev-mode check, so it stays false when Start takes that early return.
    /// </summary>
    public static bool bInited = false;

    /// <summary>
    /// Static, so a value set before a scene reload is still seen when Start runs again.
    /// </summary>
    public static bool bBeginImmediately = false;
    public static bool bBeginRaceImmediately = false;
    public static bool bShowChallenge = false;

    public static float fElapsedTimeAfterLaunch = 0f;
    public static float fCoolTimeForAds = 0f;


    private Sequence seqBanner;

    public bool IsReady()
    {
        return state == State.READY;
    }

    public bool IsPlaying()
    {
        return state == State.PLAYING;
    }

    public bool IsEnd()
    {
        return state == State.END;
    }

    public void SetGameState(State s)
    {
        this.state = s;
    }

    // Use this for initialization
    void Start()
    {
        // UI dev mode only shows the ready screen and returns before any stage, time scale or
        // state setup.
        if (StageManager.Instance.devMode == DEVMODE.UI)
        {
            UI.Instance.ready.gameObject.SetActive(true);
            UI.Instance.ready.Show();
            return;
        }
        
        bInited = true;
        Time.timeScale = 1f;
        SetDragThreshold();

        // dontLoadMap skips both hiding the objects and generating the stage, so the scene's
        // existing map is left as it is.
        if (!MonoSingleton <GameInfo>.Instance.dontLoadMap)
            ObjectManager.Instance.HideAll();
        if (GameInfo.PlayCount > 0)
            GameInfo.Instance.IncreaseGameStatPlayDay();

        UpdateGuideArrow();

        dcUtil.Log("GameController::Start");

        GameLogic.gameMode = GameMode.ENDLESS;

        if (!MonoSingleton<GameInfo>.Instance.dontLoadMap)
        {
            StageManager.Instance.Init();
            StageManager.Instance.Generate(1);
            StageManager.Instance.ChangeOriginSize();
        }
        
        // create game state
        gamestateReady = GetComponent<GameStateReady>();
        // Each state is fetched from this object's components, so they need to be attached
        // alongside the controller.
        gamestateInGame = GetComponent<GameStateInGame>();
        gamestateEnd = GetComponent<GameStateEnd>();


        // bBeginImmediately takes priority over the race flag and stays set after use.
        if (bBeginImmediately)
        {
            curGameState = gamestateInGame;
            GameLogic.Instance.SetOnEndReached();
            gamestateInGame.Begin();
        }
        else if (bBeginRaceImmediately)
        {
            // Cleared first so the race start happens once; this branch leaves curGameState and
            // state unchanged.
            bBeginRaceImmediately = false;

            UI.Instance.ready.OnRace(false);
        }
        else
        {
            curGameState = gamestateReady;
            curGameState.Begin();
            state = State.READY;
        }
    }



    void SetDragThreshold()
    {
        GameObject evtSysObj = GameObject.Find("EventSystem");
        if (evtSysObj)
        {
            UnityEngine.EventSystems.EventSystem eventSystem = evtSysObj.GetComponent<UnityEngine.EventSystems.EventSystem>();
            if (eventSystem != null)
            {
                // 0.4 cm at 320 dpi gives 0.4 * 320 / 2.54, about 50 px, so the drag threshold
                // stays the same physical distance on any screen density.
                float centimetersPerInch = 2.54f;

                float dragthreshold = 0.4f; // cm
                // Truncated to whole pixels; if Screen.dpi reports 0, the threshold is 0.
                eventSystem.pixelDragThreshold = (int)(dragthreshold * Screen.dpi / centimetersPerInch); // pixcel
            }
        }
    }

    void UpdateGuideArrow()
    {
        // Counts launches: a stored 3 becomes 4, after which the check fails and the count stays
        // at 4.
        int iShowNum = PlayerPrefs.GetInt("ShowGuideArrow", 0);
        if (iShowNum <= 3)
            PlayerPrefs.SetInt("ShowGuideArrow", iShowNum + 1); // 0 ~ 3까지, 유저가 1~4회. 3회 이상에선 더 이상 안나옴.
    }

    /// <summary>
    /// Checks the human player's sphere first, then each AI in the race list, and returns null if
    /// obj belongs to none of them.
    /// </summary>
    public Player FindPlayer(GameObject obj)
    {
        if (Player.Instance.sphere == obj)
            return Player.Instance;

        foreach (AI ai in MonoSingleton<RaceManager>.Instance.aiList)
        {
            if (ai.sphere == obj)
                return ai;
        }

        return null;
    }
}
