using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WORD stages: each goal line gives the next letter of the word, which flies into the word bar;
/// the stage is cleared at the end of the track with the whole word.
/// </summary>
public class WordManager : ChallengeManager<WordManager>
{
    private static Dictionary<int, ChallengeInfo> table = new Dictionary<int, ChallengeInfo>
    {
        { 1, new ChallengeInfo(GameMode.WORD, 1, 0, 0, "RED") },
        { 2, new ChallengeInfo(GameMode.WORD, 2, 0, 0, "ROAD") },
        { 3, new ChallengeInfo(GameMode.WORD, 3, 0, 0, "COLOR") }
    };

    public string neededWord = string.Empty;

    private int letterCount;

    protected override GameMode Mode { get { return GameMode.WORD; } }

    protected override Dictionary<int, ChallengeInfo> Table { get { return table; } }

    public override void StartMission(int id)
    {
        neededWord = GetInfo(id).word;
        letterCount = 0;
        base.StartMission(id);
    }

    /// <summary>
    /// One goal line for each letter, on every segment after the first.
    /// </summary>
    protected override void BuildTrack()
    {
        MonoSingleton<StageManager>.Instance.GenerateChallengeMapImmediately(maps, neededWord.Length + 1);
    }

    protected override void OnSegmentReached(int index)
    {
        if (index < 1 || letterCount >= neededWord.Length)
            return;

        FxGainStar fx = Instantiate(Player.Instance.fxGainPoint);
        fx.ShowGainWord(neededWord[letterCount].ToString(), Player.Instance.transform.position, letterCount);
        letterCount++;
    }

    protected override bool IsSuccess()
    {
        return letterCount >= neededWord.Length;
    }
}
