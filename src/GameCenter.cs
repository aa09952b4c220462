/*
 * Thin static wrappers over Unity's Social API for sign-in and the leaderboard; each one
 * authenticates the local user first when needed.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenter : MonoBehaviour
{
    /// <summary>
    /// Reports the authentication result to callback, or true at once if the user is already signed
    /// in; a null callback is allowed.
    /// </summary>
    public static void GameCenterLogin(Action<bool> callback)
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) => {

                if (success)
                {
                    if (callback != null)
                    {
                        callback(success);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(success);
                    }
                }
            });
        }
        else { if (callback != null) { callback(true); } }
    }

    public static void ReportScore(int score)
    {
    }

    public static void ShowLeaderboard()
    {
        // If sign-in fails, the leaderboard is simply not shown and the caller is not told.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) => {

                if (success)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }
        else
            Social.ShowLeaderboardUI();
    }
}
