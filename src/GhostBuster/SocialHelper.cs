/*
 * Wraps Unity's Social API: string IDs for two achievements and one leaderboard, and calls that
 * show the platform's screens or report progress and scores. Each callback only logs its success
 * flag, so callers never learn whether a report went through. Initialize authenticates the local
 * user, which the other calls rely on.
 */
using UnityEngine;

namespace GhostBuster {

    public static class Achievements {
        public const string GHOST_KILLER = "ghost_killer";
        public const string MASTER_KILLER = "master_killer";
    }

    public static class Leaderboards {
        public const string HIGH_SCORES = "high_scores";
    }

    /// <summary>
    /// Achievements and leaderboards through the platform's social service; the local user signs
    /// in on Initialize.
    /// </summary>
    public static class SocialHelper {

        public static void Initialize() {
            Social.localUser.Authenticate((success) => {
                Debug.Log("Social authenticated: " + success);
            });
        }

        public static void ShowAchievements() {
            Social.ShowAchievementsUI();
        }

        public static void ShowLeaderboards() {
            Social.ShowLeaderboardUI();
        }

        /// <summary>
        /// The progress value is passed on unchanged; Unity's ReportProgress reads it as a
        /// percentage, where 100 means complete.
        /// </summary>
        public static void SubmitAchievement(string id, double progress) {
            Social.ReportProgress(id, progress, (success) => {
                Debug.Log("Achievement " + id + " reported: " + success);
            });
        }

        public static void SubmitScore(long score, string board) {
            Social.ReportScore(score, board, (success) => {
                Debug.Log("Score " + score + " reported: " + success);
            });
        }

        /// <summary>
        /// This does not call a platform reset: it reports progress 0 for each of the two known
        /// IDs, one request apiece.
        /// </summary>
        public static void ResetAchievements() {
            SubmitAchievement(Achievements.GHOST_KILLER, 0);
            SubmitAchievement(Achievements.MASTER_KILLER, 0);
        }
    }
}
