/// <summary>
/// One entry of the challenge list: the mode it opens.
/// </summary>
[System.Serializable]
public class UIChallengeListItem
{
    public GameMode mode;
}
