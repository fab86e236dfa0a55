// Stand-in for Google Play Games (no Play services here): Activate makes it Social.Active; the leaderboard UI prints the Social stand-in's best scores.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesLocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            StandInGameService.Authenticate(callback);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        static PlayGamesPlatform()
        {
            Engine.OnReset += () =>
            {
                instance = null;
                DebugLogEnabled = false;
            };
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        /// <summary>
        /// The configuration is ignored in this stub, which only makes a fresh instance; Play Games
        /// applies the configuration it is given.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            if (DebugLogEnabled)
                Debug.Log("play-games: activated");
            return Instance;
        }

        public ILocalUser localUser => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            StandInGameService.ReportScore(score, board, callback);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            StandInGameService.ShowLeaderboardUI(leaderboardId);
        }
    }
}
