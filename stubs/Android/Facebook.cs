// Stand-in for the Facebook Android SDK (Xamarin.Facebook.*): FacebookSdk, AccessToken, CallbackManager,
// LoginManager, GraphRequest, LoginButton. There is no Facebook here: LogInWithReadPermissions opens the device's
// sign-in screen, which answers the activity with request code LoginRequestCode (result Ok
// with extras "access_token", "user_id", "profile" (the Graph "me" JSON), or Canceled); the activity's
// CallbackManager.OnActivityResult then calls the registered IFacebookCallback, as the real SDK does.
// Graph requests answer from the signed-in user's profile.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Org.Json;

namespace Xamarin.Facebook
{
    /// <summary>
    /// Nothing here talks to a server. A login result registered through
    /// LoginManager.RegisterCallback builds the static AccessToken.CurrentAccessToken, and that
    /// token's Profile and Pages are later what GraphRequest answers from.
    /// </summary>
    public class FacebookSdk : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing in this stub, whereas the real call initialises the SDK for the app.
        /// </summary>
        public static void SdkInitialize(Context applicationContext) { }
    }

    public class FacebookException : Java.Lang.RuntimeException
    {
        public FacebookException(string message) : base(message) { }
    }

    public class AccessToken : Java.Lang.Object
    {
        /// <summary>
        /// userId is dropped here, so the token carries no user ID, unlike the real AccessToken,
        /// which keeps it.
        /// </summary>
        public AccessToken(string accessToken, string userId) { Token = accessToken; }

        public static AccessToken CurrentAccessToken { get; set; }

        public string Token { get; }

        // The signed-in user's Graph "me" object and the pages they manage ("/me/accounts" entries).
        internal JSONObject Profile { get; set; }
        internal JSONArray Pages { get; set; }
    }

    public interface IFacebookCallback : IJavaObject
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public interface ICallbackManager : IJavaObject
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public class CallbackManagerFactory : Java.Lang.Object
    {
        public static ICallbackManager Create() => new CallbackManagerImpl();
    }

    internal sealed class CallbackManagerImpl : Java.Lang.Object, ICallbackManager
    {
        readonly Dictionary<int, Func<int, Intent, bool>> callbacks = new Dictionary<int, Func<int, Intent, bool>>();

        internal void Register(int requestCode, Func<int, Intent, bool> callback) => callbacks[requestCode] = callback;

        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            return callbacks.TryGetValue(requestCode, out var callback) && callback(resultCode, data);
        }
    }

    public class HttpMethod : Java.Lang.Object
    {
        readonly string name;
        HttpMethod(string name) { this.name = name; }

        public static HttpMethod Get { get; } = new HttpMethod("GET");

        public override string ToString() => name;
    }

    public class GraphResponse : Java.Lang.Object
    {
        internal GraphResponse(JSONObject json) { JSONObject = json; }

        public JSONObject JSONObject { get; }
    }

    public class GraphRequestAsyncTask : Java.Lang.Object
    {
        internal GraphRequestAsyncTask() { }
    }

    public class GraphRequest : Java.Lang.Object
    {
        readonly ICallback callback;
        readonly IGraphJSONObjectCallback meCallback;

        /// <summary>
        /// Here parameters and httpMethod are ignored and Parameters stays null, whereas the real
        /// request keeps both.
        /// </summary>
        public GraphRequest(AccessToken accessToken, string graphPath, Bundle parameters, HttpMethod httpMethod, ICallback callback)
        {
            AccessToken = accessToken;
            GraphPath = graphPath;
            this.callback = callback;
        }

        GraphRequest(AccessToken accessToken, IGraphJSONObjectCallback callback)
            : this(accessToken, "me", null, null, null)
        {
            meCallback = callback;
        }

        public static GraphRequest NewMeRequest(AccessToken accessToken, IGraphJSONObjectCallback callback) =>
            new GraphRequest(accessToken, callback);

        public AccessToken AccessToken { get; set; }
        public string GraphPath { get; set; }
        public Bundle Parameters { get; set; }

        // Runs later on the main loop (the device's SynchronizationContext), as the SDK's callback does. Without a
        // signed-in profile the response has no JSON (the SDK's error response).
        public GraphRequestAsyncTask ExecuteAsync()
        {
            var task = new GraphRequestAsyncTask();
            var context = SynchronizationContext.Current;
            if (context != null) context.Post(_ => Complete(), null);
            else Complete();
            return task;
        }

        void Complete()
        {
            var response = Answer();
            if (meCallback != null) meCallback.OnCompleted(response.JSONObject, response);
            callback?.OnCompleted(response);
        }

        GraphResponse Answer()
        {
            if (AccessToken == null || AccessToken.Profile == null) return new GraphResponse(null);
            string path = (GraphPath ?? "").Trim('/');
            if (path == "me") return new GraphResponse(AccessToken.Profile);
            // Only "me" and "me/accounts" carry data; the stored pages are wrapped as {"data":
            // [...]}, and any other path gets an empty object instead of a Graph answer.
            if (path == "me/accounts") return new GraphResponse(new JSONObject("{\"data\":" + (AccessToken.Pages?.ToString() ?? "[]") + "}"));
            return new GraphResponse(new JSONObject());
        }

        public interface ICallback : IJavaObject
        {
            void OnCompleted(GraphResponse response);
        }

        public interface IGraphJSONObjectCallback : IJavaObject
        {
            void OnCompleted(JSONObject obj, GraphResponse response);
        }
    }

    public class FacebookButtonBase : Button
    {
        public FacebookButtonBase(Context context) : base(context) { }
        public FacebookButtonBase(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        public LoginResult(AccessToken accessToken, ICollection<string> recentlyGrantedPermissions) { AccessToken = accessToken; }

        public AccessToken AccessToken { get; }
    }

    public class LoginManager : Java.Lang.Object
    {
        // CallbackManagerImpl.RequestCodeOffset.Login in the real SDK.
        public const int LoginRequestCode = 64206;

        LoginManager() { }

        public static LoginManager Instance { get; } = new LoginManager();

        // Set by the device: opens its sign-in screen for the activity's login.
        internal static Action<Android.App.Activity> LoginScreen;

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            var impl = callbackManager as CallbackManagerImpl
                ?? throw new FacebookException("Unexpected CallbackManager, please use the provided Factory.");
            impl.Register(LoginRequestCode, (resultCode, data) => OnLoginResult(resultCode, data, callback));
        }

        /// <summary>
        /// Permissions are ignored, and nothing happens while LoginScreen is unset, whereas the
        /// real call starts the Facebook login flow.
        /// </summary>
        public void LogInWithReadPermissions(Android.App.Activity activity, ICollection<string> permissions) => LoginScreen?.Invoke(activity);

        // A new device has nobody signed in.
        internal void Reset() => AccessToken.CurrentAccessToken = null;

        bool OnLoginResult(int resultCode, Intent data, IFacebookCallback callback)
        {
            if (callback == null) return true;
            if (resultCode == (int)Result.Ok && data != null && data.GetStringExtra("access_token") != null)
            {
                var token = new AccessToken(data.GetStringExtra("access_token"), data.GetStringExtra("user_id"));
                string profile = data.GetStringExtra("profile");
                if (profile != null) token.Profile = new JSONObject(profile);
                string pages = data.GetStringExtra("pages");
                if (pages != null) token.Pages = new JSONArray(pages);
                AccessToken.CurrentAccessToken = token;
                callback.OnSuccess(new LoginResult(token, null));
            }
            else if (resultCode == (int)Result.Canceled)
                callback.OnCancel();
            else
                callback.OnError(new FacebookException("Login failed"));
            return true;
        }
    }
}

namespace Xamarin.Facebook.Login.Widget
{
    // A plain button here: the app's own Click handler starts the login through LoginManager.
    public class LoginButton : FacebookButtonBase
    {
        public LoginButton(Context context) : base(context) { }
        public LoginButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Permissions are dropped in this stub; the real button requests them when it logs in.
        /// </summary>
        public void SetReadPermissions(IList<string> permissions) { }
    }
}
