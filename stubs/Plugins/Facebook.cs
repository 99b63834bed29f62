// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a sign-in service, not rebuilt.
// Init succeeds (its callback is called), nobody is ever logged in: a login answers "cancelled",
// a Graph API call or an app invite answers an error; app events are dropped.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    public static class FB
    {
        class Result : IGraphResult, ILoginResult, IAppInviteResult
        {
            public string Error { get; set; }

            public string RawResult { get; set; }

            public bool Cancelled { get; set; }
        }

        const string NotAvailable = "Facebook is not available: nobody is logged in";

        static bool isInitialized;

        public static bool IsInitialized
        {
            get { return isInitialized; }
        }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        // No Facebook app is configured here.
        public static string AppId
        {
            get { return string.Empty; }
        }

        public static string ClientToken
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Only onInitComplete is used here: onHideUnity is never called and authResponse is
        /// ignored, while the real SDK calls onHideUnity whenever a Facebook dialog hides or shows
        /// the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            isInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
            {
                Result result = new Result();
                result.Cancelled = true;
                result.RawResult = "{\"cancelled\":true}";
                callback(result);
            }
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null)
            {
                Result result = new Result();
                result.Error = NotAvailable;
                result.RawResult = string.Empty;
                callback(result);
            }
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                if (callback != null)
                {
                    Result result = new Result();
                    result.Error = NotAvailable;
                    result.RawResult = string.Empty;
                    callback(result);
                }
            }
        }
    }
}
