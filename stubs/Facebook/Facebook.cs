// Stand-in for Facebook.Unity (sign-in service): Init calls back, log-in gives a stand-in user, FB.API keeps what was posted.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    public class FBPost
    {
        public string Query;
        public Dictionary<string, object> Fields;
    }

    public static class FB
    {
        public static bool IsInitialized { get; set; }
        public static bool IsLoggedIn { get; set; }
        public static readonly List<FBPost> Posted = new List<FBPost>();
        // Set by a test: the next answer is cancelled ("cancelled") or an error with this text.
        public static string NextFailure;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Result r = Answer(IsInitialized ? null : "FB is not initialized");
            if (r.Error == null && !r.Cancelled)
            {
                IsLoggedIn = true;
                r.RawResult = "{\"user_id\":\"1000001\",\"name\":\"Stand-in User\",\"permissions\":[\""
                    + string.Join("\",\"", permissions ?? new string[0]) + "\"]}";
            }
            if (callback != null)
                callback(r);
        }

        /// <summary>
        /// Unlike the real SDK, no Graph API request is sent. A successful call only records the
        /// query and form fields in Posted.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null)
        {
            Result r = Answer(IsLoggedIn ? null : "User is not logged in");
            if (r.Error == null && !r.Cancelled)
            {
                Posted.Add(new FBPost { Query = query, Fields = formData == null ? null : new Dictionary<string, object>(formData.fields) });
                r.RawResult = "{\"id\":\"" + Posted.Count + "\",\"post\":\"" + query + "\"}";
            }
            if (callback != null)
                callback(r);
        }

        static Result Answer(string error)
        {
            string f = NextFailure;
            NextFailure = null;
            if (error != null)
                return new Result { Error = error, RawResult = "{\"error\":\"" + error + "\"}" };
            if (f == "cancelled")
                return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
            if (f != null)
                return new Result { Error = f, RawResult = "{\"error\":\"" + f + "\"}" };
            return new Result();
        }
    }
}
