// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in is not rebuilt; the account its login dialog would sign in is set by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public static class AppEventName
    {
        public const string AchievementUnlocked = "fb_mobile_achievement_unlocked";
    }

    public static class AppEventParameterName
    {
        public const string Description = "fb_description";
    }

    public interface IResult
    {
        string RawResult { get; }
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult { }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    class Result : IGraphResult, ILoginResult, IAppLinkResult
    {
        public string RawResult { get; set; }
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public string Url { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        // Settings: the app id, and the link the app was opened with (empty: none).
        public static string AppId = "";
        public static string DeepLink = "";
        // The account that the login dialog signs in: its Graph fields ("id", "name", ...) and its token; none: the player cancels.
        public static Dictionary<string, string> Account;
        public static string AccountToken = "";

        static Dictionary<string, string> user;

        public static bool IsLoggedIn => user != null;

        internal static void Reset()
        {
            AppId = DeepLink = AccountToken = "";
            Account = user = null;
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Calls onInitComplete at once and never calls onHideUnity, which the SDK calls when its
        /// dialogs hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) => onInitComplete();

        /// <summary>
        /// The permissions are ignored and no dialog appears: the host-set Account is signed in, or
        /// the result is cancelled when none is set.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var result = new Result { Cancelled = Account == null };
            if (Account != null)
            {
                user = Account;
                result.AccessToken = AccessToken.CurrentAccessToken = new AccessToken { TokenString = AccountToken, UserId = user["id"] };
                result.RawResult = JsonSerializer.Serialize(new { access_token = AccountToken, user_id = user["id"] });
            }
            callback(result);
        }

        // The Graph API for the signed-in account: "me?fields=a,b" answers those fields, "id" always included.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // The HTTP method is ignored and only paths starting with "me" are answered; the real
            // Graph API serves other paths as well.
            var result = new Result();
            if (user == null || !query.StartsWith("me")) result.Error = "An active access token must be used to query information about the current user.";
            else
            {
                var asked = query.Contains("fields=") ? query.Substring(query.IndexOf("fields=") + 7).Split(',') : new string[0];
                result.RawResult = JsonSerializer.Serialize(user.Where(f => f.Key == "id" || asked.Contains(f.Key)).ToDictionary(f => f.Key, f => f.Value));
            }
            callback(result);
        }

        /// <summary>
        /// Printed only; the SDK sends the event to Facebook.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Console.WriteLine("FB.LogAppEvent: " + logEvent + " " + valueToSum + " " + string.Join(", ", (parameters ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)));

        public static void GetDeepLink(FacebookDelegate<IAppLinkResult> callback) =>
            callback(new Result { Url = DeepLink, RawResult = JsonSerializer.Serialize(new { url = DeepLink }) });
    }
}
