// Stand-in for UnityEngine.Social on Unity's local platform: the local user signs in; progress and scores stay in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null)
                    callback(true);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();
        /// <summary>
        /// Not part of Unity's Social API: reported progress and scores are kept here so they can
        /// be read back.
        /// </summary>
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        public static readonly List<KeyValuePair<string, long>> Scores = new List<KeyValuePair<string, long>>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Achievements[achievementID] = progress;
            if (callback != null)
                callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores.Add(new KeyValuePair<string, long>(board, score));
            if (callback != null)
                callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Achievements: " + (Achievements.Count == 0 ? "none"
                : string.Join(", ", Achievements.Select(a => a.Key + " " + a.Value + "%"))));
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards: " + (Scores.Count == 0 ? "none"
                : string.Join(", ", Scores.GroupBy(s => s.Key).Select(g => g.Key + " "
                    + string.Join(" ", g.Select(s => s.Value).OrderByDescending(v => v))))));
        }
    }
}
