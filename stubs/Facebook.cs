// Stand-in for the Facebook SDK and the Graph API server. Its dialogs ask the player on standard
// input; the Graph API keeps no data but the apprequests file that FB_APPREQUESTS names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod { GET, POST, DELETE }

    public interface ILoginResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IShareResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    class Result : ILoginResult, IShareResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }

        public static Result Failed(string error) =>
            new Result { Error = error, RawResult = JsonSerializer.Serialize(new { error }) };
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class Utilities
    {
        public static string ToCommaSeparateList(IEnumerable<string> list) => string.Join(",", list);
    }

    public static class FB
    {
        static Action<bool> hideUnity;
        static long lastId;

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        internal static void Reset()
        {
            AccessToken.CurrentAccessToken = null;
            hideUnity = null;
        }

        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            hideUnity = onHideUnity;
            Loop.Later(0, onInitComplete);
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) =>
            LogIn(permissions, callback);

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) =>
            LogIn(permissions, callback);

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        /// <summary>The login dialog: the answer is the user id; an empty one cancels.</summary>
        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Loop.Later(0, () =>
            {
                string userId = Dialog("Facebook login for " + string.Join(",", permissions) + ": user id? (empty cancels)");
                if (string.IsNullOrEmpty(userId))
                {
                    callback(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
                    return;
                }
                IEnumerable<string> granted = IsLoggedIn ? AccessToken.CurrentAccessToken.Permissions : new string[0];
                AccessToken token = new AccessToken
                {
                    UserId = userId,
                    TokenString = Guid.NewGuid().ToString("N"),
                    Permissions = granted.Union(permissions).ToList()
                };
                AccessToken.CurrentAccessToken = token;
                callback(new Result
                {
                    RawResult = JsonSerializer.Serialize(new { user_id = token.UserId, access_token = token.TokenString, granted_permissions = token.Permissions })
                });
            });
        }

        /// <summary>The share dialog: an empty answer cancels with an error, any other posts.</summary>
        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Loop.Later(0, () =>
            {
                string answer = Dialog($"Facebook share {contentURL} \"{contentTitle}\" \"{contentDescription}\": post? (empty cancels)");
                // A cancelled share here sets Error and leaves Cancelled false, unlike the
                // Facebook SDK, whose cancelled share result sets Cancelled.
                callback(string.IsNullOrEmpty(answer) ? Result.Failed("share cancelled") : new Result { RawResult = NewPost() });
            });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null) =>
            Graph(query, method, callback, formData == null ? null : formData.Select(p => $"{p.Key}={p.Value}"));

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) =>
            Graph(query, method, callback, formData == null ? null : formData.fields);

        static void Graph(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IEnumerable<string> posted)
        {
            Loop.Later(0, () =>
            {
                string path = "/" + query.Split('?')[0].TrimStart('/');
                Result result;
                if (!IsLoggedIn)
                    result = Result.Failed("not logged in");
                else if (method == HttpMethod.POST && path == "/me/feed" && !AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
                    result = Result.Failed("/me/feed needs publish_actions");
                else if (method == HttpMethod.POST)
                {
                    Console.WriteLine($"Facebook POST {path}: {string.Join(", ", posted ?? new string[0])}");
                    result = new Result { RawResult = NewPost() };
                }
                else if (path == "/me/apprequests")
                {
                    string file = Environment.GetEnvironmentVariable("FB_APPREQUESTS");
                    result = new Result { RawResult = string.IsNullOrEmpty(file) ? "{\"data\":[]}" : File.ReadAllText(file) };
                }
                else
                    result = Result.Failed("no such path here: " + path);
                callback(result);
            });
        }

        static string NewPost() => "{\"id\":\"" + ++lastId + "\"}";

        static string Dialog(string question)
        {
            if (hideUnity != null)
                hideUnity(false);
            Console.WriteLine(question);
            string answer = Console.In.ReadLine();
            if (hideUnity != null)
                hideUnity(true);
            return answer == null ? null : answer.Trim();
        }
    }
}
