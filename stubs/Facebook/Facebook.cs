/*
 * Stand-in for the Facebook SDK: a plain sign-in whose token the host gives (FB.StandInToken; null means
 * the player cancels), the app-link calls (FB.StandInAppLink), and the SDK example base class MenuBase.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IAccessTokenRefreshResult : IResult { AccessToken AccessToken { get; } }
    public interface IAppLinkResult : IResult { string Url { get; } }

    internal class Result : ILoginResult, IAccessTokenRefreshResult, IAppLinkResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public string Url { get; set; }
        public string RawResult
        {
            get
            {
                if (Error != null) return "{\"error\":\"" + Error + "\"}";
                if (Cancelled) return "{\"cancelled\":true}";
                if (Url != null) return "{\"url\":\"" + Url + "\"}";
                return AccessToken == null ? "{}" : "{\"access_token\":\"" + AccessToken.TokenString + "\",\"user_id\":\"" + AccessToken.UserId + "\"}";
            }
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class Constants
    {
        /// <summary>
        /// Always true in this stub; the Facebook SDK gives true only when running on a mobile
        /// platform.
        /// </summary>
        public static bool IsMobile { get { return true; } }
    }

    public static class FB
    {
        public static string StandInToken;
        public static string StandInAppLink;
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// Here Init marks the SDK initialized and calls onInitComplete at once. It never calls
        /// onHideUnity, which the SDK calls when its own UI hides or shows the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }
        /// <summary>
        /// Empty in this stub; the SDK logs an app activation event here.
        /// </summary>
        public static void ActivateApp() { }
        /// <summary>
        /// No login dialog is shown and the permissions are ignored. The token is FB.StandInToken
        /// with a fixed user id "1", and a null StandInToken gives a cancelled result with no
        /// token.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = StandInToken == null ? null : new AccessToken { TokenString = StandInToken, UserId = "1" };
            if (callback != null) callback(new Result { AccessToken = AccessToken.CurrentAccessToken, Cancelled = StandInToken == null });
        }
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) { callback(new Result { Url = StandInAppLink ?? "" }); }

        public static class Mobile
        {
            // the token of the player signed in to Facebook on the device (the scenario's); none is an error
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                if (StandInToken != null) AccessToken.CurrentAccessToken = new AccessToken { TokenString = StandInToken, UserId = "1" };
                var t = AccessToken.CurrentAccessToken;
                callback(t == null ? new Result { Error = "no access token" } : new Result { AccessToken = t });
            }
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) { callback(new Result { Url = StandInAppLink ?? "" }); }
        }
    }
}

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        protected abstract void GetGui();
        protected void OnGUI() { GetGui(); }
        protected bool Button(string label) { return Engine.clicks.Contains(label); }
        protected void HandleResult(IResult result)
        {
            Debug.Log(result == null ? "Result: null" : "Result: " + result.RawResult);
        }
    }
}
