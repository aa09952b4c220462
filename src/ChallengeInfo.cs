/// <summary>
/// One stage of a challenge mode: its goal value (points for CLASSIC, the final goal line for
/// SPEED, the target rank for RACE), its time limit in seconds (0 for none) and, for WORD, the word.
/// </summary>
public class ChallengeInfo
{
    public GameMode mode;
    public int id;
    public int value;
    public int time;
    public string word;

    public ChallengeInfo(GameMode mode, int id, int value, int time, string word = "")
    {
        this.mode = mode;
        this.id = id;
        this.value = value;
        this.time = time;
        this.word = word;
    }

    public string GetTitle(int buttonNumber)
    {
        return string.Format("STAGE {0}", buttonNumber);
    }

    public string GetDesc()
    {
        switch (mode)
        {
            case GameMode.CLASSIC:
                if (time > 0)
                    return string.Format("Get {0} points in {1} seconds", value, time);
                return string.Format("Get {0} points", value);
            case GameMode.SPEED:
                return string.Format("Reach goal line {0} in {1} seconds", value, time);
            case GameMode.RACE:
                return string.Format("Finish {0} or better", GetThString(value));
            case GameMode.WORD:
                return string.Format("Collect the letters of {0}", word);
        }
        return "Reach the finish line";
    }

    public string GetSubTitle()
    {
        return word;
    }

    /// <summary>
    /// 1st, 2nd, 3rd, 4th ... with 11th to 13th.
    /// </summary>
    public string GetThString(int rank)
    {
        string th = "th";
        if (rank % 100 < 11 || rank % 100 > 13)
        {
            switch (rank % 10)
            {
                case 1: th = "st"; break;
                case 2: th = "nd"; break;
                case 3: th = "rd"; break;
            }
        }
        return string.Format("{0}{1}", rank, th);
    }

    public string GetTargetRankString()
    {
        return GetThString(value);
    }
}
