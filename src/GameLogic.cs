/*
 * Routes each game event to the manager singleton for the current mode, chosen by the static
 * gameMode, and runs endless mode itself. gameMode must be set before these methods run, since
 * nearly all of them switch on it. Modes are not covered evenly: a mode without a case does
 * nothing, and lookups return null or 0 for it, e.g. STAGEMODE has no GetInfo or StartMission case
 * and ENDLESS has no table or clear counts. The challenge totals add only the classic, speed and
 * word managers.
 */
using UnityEngine;
using Dreamteck.Splines;

public class GameLogic : MonoSingleton<GameLogic>
{
    /// <summary>
    /// Shared by every switch here and read by GameInfo.IncreaseScore to limit its messages to
    /// endless runs.
    /// </summary>
    public static GameMode gameMode;

    /// <summary>
    /// ENDLESS attaches its own end handler; the other modes pass the end of the spline to their
    /// manager.
    /// </summary>
    public void SetOnEndReached()
    {
        switch (gameMode)
        {
            case GameMode.ENDLESS:
                OnEndReachedOnEndless();
                break;
            case GameMode.CLASSIC:
                MonoSingleton<ClassicManager>.Instance.OnEndReached();
                break;
            case GameMode.SPEED:
                MonoSingleton<SpeedManager>.Instance.OnEndReached();
                break;
            case GameMode.RACE:
                MonoSingleton<RaceManager>.Instance.OnEndReached();
                break;
            case GameMode.WORD:
                MonoSingleton<WordManager>.Instance.OnEndReached();
                break;
            case GameMode.TWOTRACK:
                MonoSingleton<TwoTrackManager>.Instance.OnEndReached();
                break;
            case GameMode.STAGEMODE:
                MonoSingleton<StageModeManager>.Instance.OnEndReached();
                break;
        }
    }

    /// <summary>
    /// SPEED, RACE and WORD clear the player's pending speed-up sequence before their manager sets
    /// the speed; the other modes call their manager directly.
    /// </summary>
    public void SetSpeed()
    {
        switch (gameMode)
        {
            case GameMode.ENDLESS:
                SetSpeedOnEndless();
                break;
            case GameMode.CLASSIC:
                MonoSingleton<ClassicManager>.Instance.SetSpeed();
                break;
            case GameMode.SPEED:
                Player.Instance.ClearSpeedUpSeq();
                MonoSingleton<SpeedManager>.Instance.SetSpeed();
                break;
            case GameMode.RACE:
                Player.Instance.ClearSpeedUpSeq();
                MonoSingleton<RaceManager>.Instance.SetSpeed();
                break;
            case GameMode.WORD:
                Player.Instance.ClearSpeedUpSeq();
                MonoSingleton<WordManager>.Instance.SetSpeed();
                break;
            case GameMode.TWOTRACK:
                MonoSingleton<TwoTrackManager>.Instance.SetSpeed();
                break;
            case GameMode.STAGEMODE:
                MonoSingleton<StageModeManager>.Instance.SetSpeed();
                break;
        }
    }

    /// <summary>
    /// Every mode kills the player with the same splash flag; CLASSIC, SPEED, WORD and TWOTRACK
    /// then save their current stage in UIChallenge.prevStageId, while RACE and STAGEMODE pass the
    /// death to their manager.
    /// </summary>
    public void Dead(bool bShowPlayerSplash)
    {
        switch (gameMode)
        {
            case GameMode.ENDLESS:
                Player.Instance.Dead(bShowPlayerSplash);
                break;
            case GameMode.CLASSIC:
                Player.Instance.Dead(bShowPlayerSplash);
                UIChallenge.prevStageId = MonoSingleton<ClassicManager>.Instance.curStageId;
                break;
            case GameMode.SPEED:
                Player.Instance.Dead(bShowPlayerSplash);
                UIChallenge.prevStageId = MonoSingleton<SpeedManager>.Instance.curStageId;
                break;
            case GameMode.RACE:
                Player.Instance.Dead(bShowPlayerSplash);
                MonoSingleton<RaceManager>.Instance.OnDead();
                break;
            case GameMode.WORD:
                Player.Instance.Dead(bShowPlayerSplash);
                UIChallenge.prevStageId = MonoSingleton<WordManager>.Instance.curStageId;
                break;
            case GameMode.TWOTRACK:
                Player.Instance.Dead(bShowPlayerSplash);
                UIChallenge.prevStageId = MonoSingleton<TwoTrackManager>.Instance.curStageId;
                break;
            case GameMode.STAGEMODE:
                Player.Instance.Dead(bShowPlayerSplash);
                MonoSingleton<StageModeManager>.Instance.OnDead();
                break;
        }
    }

    /// <summary>
    /// ENDLESS has no case, so nothing is checked for it.
    /// </summary>
    public void CheckSuccess()
    {
        switch (gameMode)
        {
            case GameMode.CLASSIC:
                MonoSingleton<ClassicManager>.Instance.CheckSuccess();
                break;
            case GameMode.SPEED:
                MonoSingleton<SpeedManager>.Instance.CheckSuccess();
                break;
            case GameMode.RACE:
                MonoSingleton<RaceManager>.Instance.CheckSuccess();
                break;
            case GameMode.WORD:
                MonoSingleton<WordManager>.Instance.CheckSuccess();
                break;
            case GameMode.TWOTRACK:
                MonoSingleton<TwoTrackManager>.Instance.CheckSuccess();
                break;
            case GameMode.STAGEMODE:
                MonoSingleton<StageModeManager>.Instance.CheckSuccess();
                break;
        }
    }

    /// <summary>
    /// Each call adds another handler, so calling it twice runs the block twice per end. When the
    /// end is reached, one map piece is generated, the follower gets the next map, restarts, levels
    /// up and shows the track number. The new computer is assigned before Restart so the restart
    /// begins on the new map. The mini map is set only if that map has a Map component.
    /// </summary>
    public void OnEndReachedOnEndless()
    {
        Player.Instance.spline.onEndReached += () =>
        {
            {
                dcUtil.Log("spline.onEndReached");
                MonoSingleton<StageManager>.Instance.Generate(1);
                Player.Instance.spline.computer = MonoSingleton<StageManager>.Instance.GetNextMap();
                Player.Instance.spline.Restart();
                Player.Instance.LevelUp();
                MonoSingleton<UI>.Instance.ingame.ShowTrack();
                var map = Player.Instance.spline.computer.GetComponent<Map>();
                if (map)
                    map.SetMiniMap();
            }
        };


    }

    /// <summary>
    /// A fresh run starts at normal speed; after a continue the player keeps its current speed.
    /// </summary>
    public void SetSpeedOnEndless()
    {
        if (!Player.Instance.UsedContinue)
        {
            Player.Instance.SetNormalSpeed();
        }
        else
        {
            Player.Instance.SetCurrentSpeed();
        }
    }

    /// <summary>
    /// Returns null for ENDLESS, STAGEMODE and any other mode without a case.
    /// </summary>
    public ChallengeInfo GetInfo(GameMode mode, int id)
    {
        switch (mode)
        {
            case GameMode.CLASSIC:
                return MonoSingleton<ClassicManager>.Instance.GetInfo(id);
            case GameMode.SPEED:
                return MonoSingleton<SpeedManager>.Instance.GetInfo(id);
            case GameMode.RACE:
                return MonoSingleton<RaceManager>.Instance.GetInfo(id);
            case GameMode.WORD:
                return MonoSingleton<WordManager>.Instance.GetInfo(id);
            case GameMode.TWOTRACK:
                return MonoSingleton<TwoTrackManager>.Instance.GetInfo(id);
        }
        return null;
    }

    /// <summary>
    /// ENDLESS and STAGEMODE have no case, so nothing starts for them here.
    /// </summary>
    public void StartMission(GameMode mode, int id)
    {
        switch (mode)
        {
            case GameMode.CLASSIC:
                MonoSingleton<ClassicManager>.Instance.StartMission(id);
                break;
            case GameMode.SPEED:
                MonoSingleton<SpeedManager>.Instance.StartMission(id);
                break;
            case GameMode.RACE:
                MonoSingleton<RaceManager>.Instance.StartMission(id);
                break;
            case GameMode.WORD:
                MonoSingleton<WordManager>.Instance.StartMission(id);
                break;
            case GameMode.TWOTRACK:
                MonoSingleton<TwoTrackManager>.Instance.StartMission(id);
                break;
        }
    }

    /// <summary>
    /// After starting the selected stage, copies LastChallengeStage into
    /// StageManager.challengeLastStage, which GameInfo's challenge progression events report.
    /// </summary>
    public void LoadCurrentMission()
    {
        var stageButton = MonoSingleton<UI>.Instance.challengeMap.GetCurrentStageButton();
        var mode = stageButton.mode;
        var id = stageButton.stageNumber;
        MonoSingleton<GameLogic>.Instance.StartMission(mode, id);
        MonoSingleton<StageManager>.Instance.challengeLastStage = MonoSingleton<GameInfo>.Instance.LastChallengeStage;
    }

    /// <summary>
    /// Only shows the pre-stage screen: hides the ready panel and shows the description, with word
    /// mode also showing its subtitle; it does not start the mission.
    /// </summary>
    public void StartCurrentMission()
    {
        var stageButton = MonoSingleton<UI>.Instance.challengeMap.GetCurrentStageButton();
        var mode = stageButton.mode;
        var id = stageButton.stageNumber;
        var info = MonoSingleton<GameLogic>.Instance.GetInfo(mode, id);
        MonoSingleton<UI>.Instance.ready.gameObject.SetActive(false);
        if (mode != GameMode.WORD)
        {
            MonoSingleton<UI>.Instance.challengeReady.Show(info.GetDesc());
        }
        else
        {
            MonoSingleton<UI>.Instance.challengeReady.ShowWordInfo(info.GetSubTitle(), info.GetDesc());
        }
    }

    /// <summary>
    /// Only CLASSIC, SPEED, RACE and WORD react; other modes do nothing.
    /// </summary>
    public void OnStart()
    {
        switch (gameMode)
        {
            case GameMode.CLASSIC:
                MonoSingleton<ClassicManager>.Instance.OnStart();
                break;
            case GameMode.SPEED:
                MonoSingleton<SpeedManager>.Instance.OnStart();
                break;
            case GameMode.RACE:
                MonoSingleton<RaceManager>.Instance.OnStart();
                break;
            case GameMode.WORD:
                MonoSingleton<WordManager>.Instance.OnStart();
                break;
        }
    }

    /// <summary>
    /// Endless ignores the tap, race has its own handler, and every other mode goes back through
    /// OnGoMain.
    /// </summary>
    public void OnTapToContinue()
    {
        dcUtil.Log("GameLogic.OnTapToContinue");
        switch(gameMode)
        {
            case GameMode.ENDLESS:
                break;
            case GameMode.RACE:
                MonoSingleton<RaceManager>.Instance.OnTapToContinue();
                break;
            default:
                OnGoMain();
                break;
        }
    }

    /// <summary>
    /// ENDLESS has no case, so nothing happens for it here.
    /// </summary>
    public void OnGoMain()
    {
        switch (gameMode)
        {
            case GameMode.CLASSIC:
                MonoSingleton<ClassicManager>.Instance.OnGoMain();
                break;
            case GameMode.SPEED:
                MonoSingleton<SpeedManager>.Instance.OnGoMain();
                break;
            case GameMode.RACE:
                MonoSingleton<RaceManager>.Instance.OnGoMain();
                break;
            case GameMode.WORD:
                MonoSingleton<WordManager>.Instance.OnGoMain();
                break;
            case GameMode.TWOTRACK:
                MonoSingleton<TwoTrackManager>.Instance.OnGoMain();
                break;
            case GameMode.STAGEMODE:
                MonoSingleton<StageModeManager>.Instance.OnGoMain();
                break;
        }
    }

    public int GetTableCount(GameMode mode)
    {
        switch (mode)
        {
            case GameMode.CLASSIC:
                return MonoSingleton<ClassicManager>.Instance.GetTableCount();
            case GameMode.SPEED:
                return MonoSingleton<SpeedManager>.Instance.GetTableCount();
            case GameMode.RACE:
                return MonoSingleton<RaceManager>.Instance.GetTableCount();
            case GameMode.WORD:
                return MonoSingleton<WordManager>.Instance.GetTableCount();
            case GameMode.TWOTRACK:
                return MonoSingleton<TwoTrackManager>.Instance.GetTableCount();
            case GameMode.STAGEMODE:
                return MonoSingleton<StageModeManager>.Instance.GetTableCount();            
        }
        return 0;
    }

    public int GetClearCount(GameMode mode)
    {
        switch (mode)
        {
            case GameMode.CLASSIC:
                return MonoSingleton<ClassicManager>.Instance.GetClearCount();
            case GameMode.SPEED:
                return MonoSingleton<SpeedManager>.Instance.GetClearCount();
            case GameMode.RACE:
                return MonoSingleton<RaceManager>.Instance.GetClearCount();
            case GameMode.WORD:
                return MonoSingleton<WordManager>.Instance.GetClearCount();
            case GameMode.TWOTRACK:
                return MonoSingleton<TwoTrackManager>.Instance.GetClearCount();
            case GameMode.STAGEMODE:
                return MonoSingleton<StageModeManager>.Instance.GetClearCount();
        }
        return 0;
    }

    /// <summary>
    /// Race, two-track and stage-mode tables are left out, e.g. classic 30, speed 20 and word 10
    /// give 60 whatever the others hold.
    /// </summary>
    public int GetChallengeTableCount()
    {
        return 0 + MonoSingleton<ClassicManager>.Instance.GetTableCount() + MonoSingleton<SpeedManager>.Instance.GetTableCount() + MonoSingleton<WordManager>.Instance.GetTableCount();
    }

    public int GetChallengeClearCount()
    {
        return 0 + MonoSingleton<ClassicManager>.Instance.GetClearCount() + MonoSingleton<SpeedManager>.Instance.GetClearCount() + MonoSingleton<WordManager>.Instance.GetClearCount();
    }

    /// <summary>
    /// Stops at the first manager reporting a new stage, so later managers are not asked.
    /// </summary>
    public bool HasNewChallenge()
    {
        return MonoSingleton<ClassicManager>.Instance.HasNewStage() || MonoSingleton<SpeedManager>.Instance.HasNewStage() || MonoSingleton<WordManager>.Instance.HasNewStage();
    }

    /// <summary>
    /// Race and two-track use fixed widths of 3.5 and 1.1; other modes take the player's width.
    /// </summary>
    public float GetRoadWidth()
    {
        switch (gameMode)
        {
            case GameMode.RACE:
                return 3.5f;
            case GameMode.TWOTRACK:
                return 1.1f;
        }
        return Player.GetRoadWidth();
    }
}
