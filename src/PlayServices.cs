using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// A thin wrapper over Google Play Games. Every report callback, and the sign-in at start,
/// ignores whether it succeeded.
/// </summary>
public class PlayServices : MonoBehaviour {
    public bool signInAtStart;

    // Use this for initialization
    void Start () {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.DebugLogEnabled = false;
        if (signInAtStart)
        {
            SignInToGooglePlay();
        }
    }

    /// <summary>
    /// Sign-in is asynchronous, so authenticated is not yet true when this returns; signedIn, if
    /// given, gets the result once it has finished.
    /// </summary>
    public static void SignInToGooglePlay(System.Action<bool> signedIn = null)
    {
        if (!Social.localUser.authenticated)
            Social.localUser.Authenticate((bool success) => { if (signedIn != null) signedIn(success); });
    }

    public void ShowLeaderboard(string leaderBoardID)
    {
        Debug.Log("Attempting to show leaderboard");
        // Sign-in is asynchronous, so a user not yet signed in is shown the leaderboard once it has
        // finished.
        if (!Social.localUser.authenticated)
        {
            SignInToGooglePlay((bool success) => { if (success) ShowLeaderboard(leaderBoardID); else Debug.Log("Failed to show leaderboards: Google Play authentication failed"); });
            return;
        }

        if (Social.localUser.authenticated)
        {
            Debug.Log("Showing leaderboard");
            // An empty id opens the list of all leaderboards instead of a single board.
            if (leaderBoardID != string.Empty)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderBoardID);
            }
            else
            {
                Social.ShowLeaderboardUI();
            }

        }
        else
        {
            Debug.Log("Failed to show leaderboards: Google Play authentication failed");
        }
    }
    public void ShowAchievements()
    {
        Debug.Log("Attempting to show achievements");
        if (!Social.localUser.authenticated)
        {
            SignInToGooglePlay((bool success) => { if (success) ShowAchievements(); else Debug.Log("Failed to show achievements: Google Play authentication failed"); });
            return;
        }

        if (Social.localUser.authenticated)
        {
            Debug.Log("Showing achievements");
            Social.ShowAchievementsUI();
        }
        else
        {
            Debug.Log("Failed to show achievements: Google Play authentication failed");
        }
    }

    public static void UnlockAchievement(string id)
    {
        // Progress 100 unlocks the achievement outright.
        Social.ReportProgress(id, 100.0f, (bool success) => { });
    }

    /// <summary>
    /// The steps are added to the current total on the server, so calling this twice counts twice.
    /// </summary>
    public static void IncrementAchievement(string id, int steps)
    {
        PlayGamesPlatform.Instance.IncrementAchievement(id, steps, (bool success) => {   });
    }

    public static void AddScoreToLeaderboard(string leaderboardId, long score)
    {
        Social.ReportScore(score, leaderboardId, (bool success) => { });
    }
}
