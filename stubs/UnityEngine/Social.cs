// Stand-in for Unity's Social API (UnityEngine.Social), a sign-in and game service that is not
// rebuilt: nobody is signed in unless a test sets localUser.authenticated; reports and the calls
// that would open the platform's screens are recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated;
    }

    public static class Social
    {
        public static LocalUser localUser { get; private set; } = new LocalUser();
        public static readonly List<(string id, double progress)> progressReports = new List<(string, double)>();
        public static readonly List<(long score, string board)> scoreReports = new List<(long, string)>();
        public static int leaderboardsShown, achievementsShown;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            progressReports.Add((achievementID, progress));
            callback?.Invoke(localUser.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scoreReports.Add((score, board));
            callback?.Invoke(localUser.authenticated);
        }

        public static void ShowLeaderboardUI() => leaderboardsShown++;
        public static void ShowAchievementsUI() => achievementsShown++;

        internal static void Reset()
        {
            localUser = new LocalUser();
            progressReports.Clear();
            scoreReports.Clear();
            leaderboardsShown = achievementsShown = 0;
        }
    }
}
