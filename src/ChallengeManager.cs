using System;
using System.Collections.Generic;
using DG.Tweening;
using Dreamteck.Splines;
using UnityEngine;

/// <summary>
/// What the challenge modes share: the stage table, the clear count and the new-stage mark kept in
/// PlayerPrefs, building the stage's track, its clock, moving the player from segment to segment,
/// and clear and fail. Each mode's manager gives its table, its track length and its goal.
/// </summary>
public abstract class ChallengeManager<T> : MonoSingleton<T> where T : MonoBehaviour
{
    public SplineComputer[] maps;
    public float speed = 20f;
    public float reviveTime = 10f;

    public int curStageId;
    public ChallengeInfo curInfo;
    public bool bComplete;

    protected int passedCount;
    protected float remainTime;
    private bool bTimerOn;

    protected abstract GameMode Mode { get; }

    protected abstract Dictionary<int, ChallengeInfo> Table { get; }

    /// <summary>
    /// The mode's goal, checked when the stage's end (or its goal) is reached.
    /// </summary>
    protected abstract bool IsSuccess();

    public virtual ChallengeInfo GetInfo(int id)
    {
        return Table.ContainsKey(id) ? Table[id] : null;
    }

    public int GetTableCount()
    {
        return Table.Count;
    }

    public virtual int GetClearCount()
    {
        return PlayerPrefs.GetInt(string.Format("{0}_CLEAR", Mode), 0);
    }

    /// <summary>
    /// A stage of this mode that the challenge map has opened and the player has not seen yet.
    /// </summary>
    public bool HasNewStage()
    {
        return GetOpenedStage() > PlayerPrefs.GetInt(string.Format("{0}_SHOWED", Mode), 0);
    }

    public void SetShowedStage()
    {
        PlayerPrefs.SetInt(string.Format("{0}_SHOWED", Mode), GetOpenedStage());
    }

    /// <summary>
    /// The highest stage of this mode among the map's buttons up to the current map stage.
    /// </summary>
    int GetOpenedStage()
    {
        int opened = 0;
        UIChallengeMapButton[] buttons = MonoSingleton<UI>.Instance.challengeMap.buttons;
        for (int i = 0; i < buttons.Length && i < MonoSingleton<GameInfo>.Instance.LastChallengeStage; i++)
        {
            if (buttons[i].mode == Mode)
                opened = Math.Max(opened, buttons[i].stageNumber);
        }
        return opened;
    }

    /// <summary>
    /// The challenge map stage (1-based) that plays this mode's stage id.
    /// </summary>
    int GetMapStage(int id)
    {
        UIChallengeMapButton[] buttons = MonoSingleton<UI>.Instance.challengeMap.buttons;
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].mode == Mode && buttons[i].stageNumber == id)
                return i + 1;
        }
        return MonoSingleton<GameInfo>.Instance.LastChallengeStage;
    }

    public virtual void StartMission(int id)
    {
        GameLogic.gameMode = Mode;
        curStageId = id;
        curInfo = GetInfo(id);
        bComplete = false;
        bTimerOn = false;
        passedCount = 0;
        remainTime = curInfo.time;

        MonoSingleton<StageManager>.Instance.challengeLastStage = GetMapStage(id);
        MonoSingleton<StageManager>.Instance.Init();
        BuildTrack();

        GameInfo.LogEventChallengeBegin(Mode.ToString(), id);
    }

    /// <summary>
    /// The stage's segments after the origin; modes with a final line on the last one add one.
    /// </summary>
    protected virtual void BuildTrack()
    {
        MonoSingleton<StageManager>.Instance.GenerateChallengeMapImmediately(maps, maps.Length);
    }

    /// <summary>
    /// Starts the stage's clock; a time of 0 means no limit.
    /// </summary>
    public virtual void OnStart()
    {
        bTimerOn = curInfo.time > 0;
    }

    public virtual void SetSpeed()
    {
        Player.Instance.SetSpeed(speed);
    }

    /// <summary>
    /// At each segment's end the player moves on to the next one; the last one's end decides the
    /// stage.
    /// </summary>
    public void OnEndReached()
    {
        Player.Instance.spline.onEndReached += () =>
        {
            StageManager stage = MonoSingleton<StageManager>.Instance;
            if (!stage.IsExistNextMap(1))
            {
                MonoSingleton<GameLogic>.Instance.CheckSuccess();
                return;
            }

            Player.Instance.spline.computer = stage.GetNextMap();
            Player.Instance.spline.Restart();
            passedCount++;
            OnSegmentReached(passedCount - 1);
        };
    }

    /// <summary>
    /// The player has just entered generated segment index (0 is the first after the origin).
    /// </summary>
    protected virtual void OnSegmentReached(int index)
    {
    }

    protected virtual void Update()
    {
        if (GameLogic.gameMode != Mode || bComplete || !bTimerOn || !GameController.Instance.IsPlaying() || !Player.Instance.IsLive)
            return;

        // Running out of time fails the stage.
        remainTime -= Time.deltaTime;
        if (remainTime <= 0f)
        {
            remainTime = 0f;
            MonoSingleton<GameLogic>.Instance.Dead(false);
        }
        ShowTime(remainTime);
    }

    protected virtual void ShowTime(float time)
    {
    }

    public void CheckSuccess()
    {
        if (bComplete || !Player.Instance.IsLive)
            return;

        if (IsSuccess())
            Clear();
        else
            MonoSingleton<GameLogic>.Instance.Dead(false);
    }

    /// <summary>
    /// Saves the clear; clearing the map's current stage also opens the next one and plays its
    /// clear effect on the map. Then the player goes back to the challenge map.
    /// </summary>
    protected virtual void Clear()
    {
        PlayerPrefs.SetInt(string.Format("{0}_CLEAR", Mode), Math.Max(GetClearCount(), curStageId));
        UIChallengeMapButton current = MonoSingleton<UI>.Instance.challengeMap.GetCurrentStageButton();
        if (current != null && current.mode == Mode && current.stageNumber == curStageId)
        {
            MonoSingleton<StageManager>.Instance.bChallengeClear = true;
            MonoSingleton<GameInfo>.Instance.UpdateLastChallengeStage(MonoSingleton<GameInfo>.Instance.LastChallengeStage + 1);
        }
        if (Mode == GameMode.CLASSIC)
            MonoSingleton<GameInfo>.Instance.IncreaseGameStat(GameInfo.STAT_CLEARCLASSIC);
        else if (Mode == GameMode.SPEED)
            MonoSingleton<GameInfo>.Instance.IncreaseGameStat(GameInfo.STAT_CLEARSPEED);

        Complete();
        DOTween.Sequence().AppendInterval(1.5f).AppendCallback(OnGoMain);
    }

    /// <summary>
    /// The stage is over: the ball stops, the complete event is logged and the praise and winning
    /// sound play.
    /// </summary>
    protected void Complete()
    {
        bComplete = true;
        Player.Instance.spline.follow = false;
        GameInfo.LogEventChallengeComplete(Mode.ToString(), curStageId);

        MonoSingleton<UI>.Instance.ingame.ShowChallengeGreat(Player.Instance.transform.position);
        MonoSingleton<SoundFx>.Instance.PlayChallengeWinning1();
    }

    public virtual void OnFail()
    {
        MonoSingleton<UI>.Instance.challengeFail.Show();
        GameInfo.LogEventChallengeFail(Mode.ToString(), curStageId);
    }

    /// <summary>
    /// A stage that ran out of time gets reviveTime more seconds; one that failed at the end of its
    /// last segment replays that segment. Revived, it is no longer the failed stage that the map
    /// reopens.
    /// </summary>
    public virtual void OnRevive()
    {
        GameInfo.LogEventChallengeRevive(Mode.ToString(), curStageId);
        UIChallenge.prevStageId = 0;
        if (bTimerOn && remainTime <= 0f)
            remainTime = reviveTime;
        if (Player.Instance.spline.percent >= 1.0)
            Player.Instance.spline.Restart();
    }

    /// <summary>
    /// Back through the end state; the reloaded main scene opens the challenge map.
    /// </summary>
    public virtual void OnGoMain()
    {
        GameController.bShowChallenge = true;
        GameController.Instance.gamestateEnd.OnGoMain();
    }
}
