// Stand-in for the Facebook SDK (Facebook.Unity.FB): initializes, but nobody is ever logged in; a login ends cancelled (on a
// later frame, as after the SDK's dialog), calls end with an error.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        IEnumerable<string> To { get; }
    }

    public interface IShareResult : IResult
    {
    }

    public static class FB
    {
        private const string NotLoggedIn = "Not logged in to Facebook";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
            {
                new GameObject("FacebookLoginDialog").AddComponent<LoginDialog>().Callback = callback;
            }
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null,
            IDictionary<string, string> formData = null)
        {
            if (callback != null)
            {
                callback(new Result(NotLoggedIn, false));
            }
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null)
            {
                callback(new Result(NotLoggedIn, false));
            }
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "",
            Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null)
            {
                callback(new Result(NotLoggedIn, false));
            }
        }

        // The SDK's login dialog: the user closes it, and the login answers cancelled, on the next frame.
        private class LoginDialog : MonoBehaviour
        {
            public FacebookDelegate<ILoginResult> Callback;

            private void Update()
            {
                Destroy(gameObject);
                Callback(new Result(null, true));
            }
        }

        // The one answer of this SDK: an error or a cancel, with no data.
        private class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
        {
            public Result(string error, bool cancelled)
            {
                Error = error;
                Cancelled = cancelled;
                RawResult = string.Empty;
                ResultDictionary = new Dictionary<string, object>();
                To = new string[0];
            }

            public string Error { get; private set; }
            public IDictionary<string, object> ResultDictionary { get; private set; }
            public string RawResult { get; private set; }
            public bool Cancelled { get; private set; }
            public IEnumerable<string> To { get; private set; }
        }
    }
}
