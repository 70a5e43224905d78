// Stands in for the Facebook SDK for Unity (FB, FBResult, FacebookDelegate, Facebook.MiniJSON).
// Nothing is sent to Facebook here. Signing in answers with the user id and access token that the
// start command gives in the environment variables GAME_SDK_USER_ID and GAME_SDK_TOKEN, and as not
// signed in without them; posting a story (logged: its name and caption) and sending requests answer with
// an error. Answers come a frame after the call, as the SDK's do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate(FBResult result);

    public class FBResult
    {
        public string Text { get; private set; }
        public string Error { get; private set; }

        public FBResult(string text, string error = null)
        {
            Text = text;
            Error = error;
        }
    }

    public static class FB
    {
        public static string AppId { get { return string.Empty; } }
        public static string UserId { get; private set; }
        public static string AccessToken { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            FBAnswers.Answer(() =>
            {
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        public static void ActivateApp()
        {
        }

        public static void Login(string scope, FacebookDelegate callback)
        {
            string userId = Environment.GetEnvironmentVariable("GAME_SDK_USER_ID");
            string token = Environment.GetEnvironmentVariable("GAME_SDK_TOKEN");
            FBResult result;
            if (!string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(token))
            {
                UserId = userId;
                AccessToken = token;
                IsLoggedIn = true;
                result = new FBResult("{\"is_logged_in\":true}");
            }
            else
            {
                result = new FBResult("{\"is_logged_in\":false}", "not signed in: no user id and token given");
            }
            Answer(callback, result);
        }

        public static void Logout()
        {
            UserId = null;
            AccessToken = null;
            IsLoggedIn = false;
        }

        public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
            string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties,
            FacebookDelegate callback)
        {
            Debug.Log("[Facebook] story not posted: " + linkName + " / " + linkCaption);
            Answer(callback, new FBResult("{\"error\":\"unavailable\"}", "posting is not available here"));
        }

        public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients,
            string data, string title, FacebookDelegate callback)
        {
            Answer(callback, new FBResult("{\"error\":\"unavailable\"}", "requests are not available here"));
        }

        private static void Answer(FacebookDelegate callback, FBResult result)
        {
            FBAnswers.Answer(() =>
            {
                if (callback != null)
                {
                    callback(result);
                }
            });
        }
    }

    /// <summary>The SDK's object that delivers its answers, a frame after each call.</summary>
    public class FBAnswers : MonoBehaviour
    {
        private static FBAnswers instance;
        private readonly List<Action> answers = new List<Action>();

        internal static void Answer(Action answer)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("UnityFacebookSDKPlugin");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<FBAnswers>();
            }
            instance.answers.Add(answer);
        }

        private void Update()
        {
            List<Action> due = new List<Action>(answers);
            answers.Clear();
            foreach (Action answer in due)
            {
                answer();
            }
        }
    }
}
