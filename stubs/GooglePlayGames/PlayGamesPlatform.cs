// Stand-in for the Google Play Games plug-in: activating it makes it the active social
// platform; the local user signs in (unless a test says the sign-in fails), and the scores,
// achievements and leaderboard views asked for are recorded and written as lines of output.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        /// <summary>Whether the next sign-in succeeds; a test may turn it off.</summary>
        public static bool SignInSucceeds = true;

        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        /// <summary>Scores reported, as (leaderboard, score).</summary>
        public readonly List<(string Board, long Score)> Scores = new List<(string, long)>();

        /// <summary>Achievement ids unlocked.</summary>
        public readonly List<string> Achievements = new List<string>();

        public static PlayGamesPlatform Activate()
        {
            Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;

        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = SignInSucceeds;
            EngineHost.Log($"playgames: sign-in {(authenticated ? "succeeded" : "failed")}");
            callback?.Invoke(authenticated);
        }

        public bool IsAuthenticated() => authenticated;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated)
            {
                Scores.Add((board, score));
                EngineHost.Log($"playgames: score {score} to {board}");
            }
            callback?.Invoke(authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated && progress >= 100 && !Achievements.Contains(achievementID))
            {
                Achievements.Add(achievementID);
                EngineHost.Log($"playgames: achievement {achievementID} unlocked");
            }
            callback?.Invoke(authenticated);
        }

        public void ShowLeaderboardUI(string leaderboardId) => EngineHost.Log($"playgames: leaderboard {leaderboardId} shown");
    }
}
