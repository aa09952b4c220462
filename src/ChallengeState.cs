/// <summary>
/// A challenge stage's state (locked, current or cleared), numbered from 0.
/// </summary>
public enum ChallengeState
{
    LOCKED = 0,
    CURRENT,
    CLEAR
}
