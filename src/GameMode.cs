/// <summary>
/// Stored as int in PlayerPrefs (LastChallengeMode), so the order of the values must not change.
/// </summary>
public enum GameMode
{
    ENDLESS = 0,
    CLASSIC,
    SPEED,
    RACE,
    WORD,
    TWOTRACK,
    STAGEMODE
}
