// Stand-in for Prime31's Play Games plugin and Google's Play Games service: sign-in asks for the
// account on standard input; best scores and unlocked achievements are kept while the program runs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;

        internal static void Authenticated(string account, bool succeeded)
        {
            Action<string> handlers = succeeded ? authenticationSucceededEvent : authenticationFailedEvent;
            if (handlers != null)
                handlers(account);
        }

        internal static void Reset()
        {
            authenticationSucceededEvent = null;
            authenticationFailedEvent = null;
        }
    }

    public static class PlayGameServices
    {
        static string player;
        static readonly Dictionary<(string player, string board), long> scores = new Dictionary<(string, string), long>();
        static readonly HashSet<(string player, string id)> achievements = new HashSet<(string, string)>();

        internal static void Reset()
        {
            player = null;
            scores.Clear();
            achievements.Clear();
            GPGManager.Reset();
        }

        /// <summary>
        /// Only prints the client id and ignores the three flags, where Prime31's plugin uses them
        /// to set up the Play Games client.
        /// </summary>
        public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews) =>
            Console.WriteLine("Play Games init " + clientId);

        public static bool isSignedIn() => player != null;

        public static void authenticate()
        {
            Loop.Later(0, () =>
            {
                Console.WriteLine("Play Games sign-in: account? (empty fails)");
                string account = (Console.In.ReadLine() ?? string.Empty).Trim();
                if (account.Length == 0)
                {
                    GPGManager.Authenticated("sign-in failed", false);
                    return;
                }
                player = account;
                GPGManager.Authenticated(account, true);
            });
        }

        public static void signOut()
        {
            Console.WriteLine("Play Games signed out " + player);
            player = null;
        }

        public static void showLeaderboards()
        {
            // Prints only boards that already hold a score, where the plugin opens Play Games' own
            // list of the game's leaderboards.
            foreach (string board in scores.Keys.Select(k => k.board).Distinct())
                showLeaderboard(board);
        }

        public static void showLeaderboard(string leaderboardId) =>
            Console.WriteLine($"Leaderboard {leaderboardId}: " +
                string.Join(", ", scores.Where(s => s.Key.board == leaderboardId).OrderByDescending(s => s.Value).Select(s => $"{s.Key.player} {s.Value}")));

        public static void submitScore(string leaderboardId, long score, string scoreTag)
        {
            if (Refused("score " + score))
                return;
            scores.TryGetValue((player, leaderboardId), out long best);
            scores[(player, leaderboardId)] = Math.Max(best, score);
            Console.WriteLine($"Play Games score {score} submitted to {leaderboardId}");
        }

        public static void showAchievements() =>
            Console.WriteLine("Achievements: " + string.Join(", ", achievements.Where(a => a.player == player).Select(a => a.id)));

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
            if (Refused("achievement " + achievementId))
                return;
            achievements.Add((player, achievementId));
            Console.WriteLine("Play Games achievement unlocked " + achievementId);
        }

        /// <summary>
        /// Both snapshot calls only print, where the plugin shows the saved-games screen and loads
        /// the named snapshot.
        /// </summary>
        public static void showSnapshotList(int maxSavedGamesToShow, string title, bool allowAddButton, bool allowDelete) =>
            Console.WriteLine(title + ": no snapshot is saved");

        public static void loadSnapshot(string name) => Console.WriteLine("Play Games snapshot " + name + ": none saved");

        static bool Refused(string what)
        {
            if (player == null)
                Console.WriteLine("Play Games refused " + what + ": not signed in");
            return player == null;
        }
    }
}
