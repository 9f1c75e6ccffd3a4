// Stand-in for the Facebook SDK (Facebook.Unity): initializes at once and signs the local user in with a token that names that user.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult
    {
        string Error { get; }
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }

        internal static AccessToken LogIn(string user) => CurrentAccessToken = new AccessToken { TokenString = "local-facebook-token:" + user, UserId = user };
    }

    public static class FB
    {
        private class LoginResult : ILoginResult
        {
            public string Error => null;
            public AccessToken AccessToken { get; set; }
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        // App events go nowhere here.
        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Permissions are ignored and the callback runs at once with a successful login,
            // whereas the SDK shows a login dialog and can report an error or a cancel.
            callback?.Invoke(new LoginResult { AccessToken = AccessToken.LogIn(Environment.UserName) });
        }
    }
}
