/*
 * Asks the player to try the first mode in the challenge list that has a stage not yet played, and
 * opens that mode's challenge screen on confirm. The list is walked in order, and each entry's
 * mode chooses which manager is asked about new stages. The first hit stops the loop. If nothing
 * is found, the popup is not shown.
 */
using UnityEngine;


public class UIPopupTryChallenges : MsgBox
{
    public void ShowPopup()
    {
        var gameMode = GameMode.CLASSIC;
        var findUnplayedChallenge = false;
        // These defaults are only read when a match overwrites them, because the method returns
        // early when nothing is found.
        var message = "Try Speed mode!";

        for (int i = 0; i < MonoSingleton<UI>.Instance.challenge.challengeList.Length; ++i)
        {
            switch (MonoSingleton<UI>.Instance.challenge.challengeList[i].mode)
            {
                case GameMode.CLASSIC:
                    if (MonoSingleton<ClassicManager>.Instance.HasNewStage())
                    {
                        findUnplayedChallenge = true;
                        gameMode = GameMode.CLASSIC;
                        message = "Try Classic mode!";
                    }
                    break;
                case GameMode.SPEED:
                    if (MonoSingleton<SpeedManager>.Instance.HasNewStage())
                    {
                        findUnplayedChallenge = true;
                        gameMode = GameMode.SPEED;
                        message = "Try Speed mode!";
                    }
                    break;
                case GameMode.WORD:
                    if (MonoSingleton<WordManager>.Instance.HasNewStage())
                    {
                        findUnplayedChallenge = true;
                        gameMode = GameMode.WORD;
                        message = "Try Word mode!";
                    }
                    break;
            }

            // Because the loop stops at the first hit, list order decides which mode is suggested.
            if (findUnplayedChallenge)
                break;
        }

        if (findUnplayedChallenge == false)
            return;

        // The lambda captures the chosen mode and opens its challenge screen when it runs.
        Show(message, () => MonoSingleton<UI>.Instance.challenge.Show(gameMode), null);
    }
}
