// Stand-in for Unity's Social API (no game service here): sign-in succeeds on a later frame; ReportScore keeps the best score per leaderboard.
using System;
using System.Collections.Generic;
using GooglePlayGames;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's ILocalUser also carries the user's id, name and authenticated state; this stub keeps
    /// only Authenticate.
    /// </summary>
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    internal static class StandInGameService
    {
        internal static bool SignedIn;
        internal static readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();

        static StandInGameService()
        {
            Engine.OnReset += () =>
            {
                SignedIn = false;
                BestScores.Clear();
            };
        }

        /// <summary>
        /// There is no prompt and no failure path in this stub: the callback only ever gets true,
        /// while a real game service can refuse sign-in.
        /// </summary>
        internal static void Authenticate(Action<bool> callback)
        {
            SdkCallbackPump.Later(() =>
            {
                SignedIn = true;
                Debug.Log("social: signed in");
                if (callback != null)
                    callback(true);
            });
        }

        internal static void ReportScore(long score, string board, Action<bool> callback)
        {
            var ok = SignedIn && !string.IsNullOrEmpty(board);
            if (ok)
            {
                long best;
                if (!BestScores.TryGetValue(board, out best) || score > best)
                    BestScores[board] = score;
                Debug.Log("social: score " + score + " on " + board + ", best " + BestScores[board]);
            }
            else
            {
                Debug.Log("social: score " + score + " not posted (" + (SignedIn ? "no leaderboard" : "not signed in") + ")");
            }

            if (callback != null)
                SdkCallbackPump.Later(() => callback(ok));
        }

        internal static void ShowLeaderboardUI(string board)
        {
            long best;
            Debug.Log(BestScores.TryGetValue(board, out best)
                ? "social: leaderboard " + board + " best " + best
                : "social: leaderboard " + board + " no score");
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private static ISocialPlatform active;

        static Social()
        {
            Engine.OnReset += () => active = null;
        }

        public static ISocialPlatform Active
        {
            get { return active ?? (active = PlayGamesPlatform.Instance); }
            set { active = value; }
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}
