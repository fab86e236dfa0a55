/*
 * Signs the player into Google Play Games at startup and uses that login to post scores and open a
 * leaderboard. Init starts authentication, and its callback stores the result in
 * IsLoginSuccessful; score posting checks that flag and does nothing until a successful callback
 * has arrived.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GarnoNo;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameServicesManager : MonoSingleton<GameServicesManager>
{
    public string LeaderboardIdIOS = "YOUR_GAME_CENTER_LEADERBOARD_ID";

    public string LeaderboardIdAndroid = "YOUR_GOOGLE_PLAY_LEADERBOARD_ID";
    
    private static readonly PlayGamesClientConfiguration ClientConfiguration = new PlayGamesClientConfiguration.Builder().Build();

    public bool IsLoginSuccessful { get; set; }

    private string leaderboardId
    {
        get
        {
            return LeaderboardIdAndroid;
        }
    }

    public override void Init()
    {
        AuthenticateUser();
    }

    private void AuthenticateUser()
    {
        PlayGamesPlatform.InitializeInstance(ClientConfiguration);
        PlayGamesPlatform.DebugLogEnabled = true;
        
        // Activate installs Play Games as the Social platform, so the Social.localUser and
        // Social.ReportScore calls go through it.
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate(success =>
        {
            IsLoginSuccessful = success;
        });
    }


    public void PostScoreOnLeaderBoard(int score)
    {
        // A score reported before sign-in finishes, or after a failed sign-in, is dropped, not
        // queued.
        if (IsLoginSuccessful)
        {
            Debug.Log("REPORT SCORE");
            // With a null callback the outcome of the report is not observed.
            Social.ReportScore(score, leaderboardId, null);
        }
    }

    public void ShowLeaderboard()
    {
        // Unlike posting, opening the leaderboard does not check IsLoginSuccessful first.
        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
    }
    
}
