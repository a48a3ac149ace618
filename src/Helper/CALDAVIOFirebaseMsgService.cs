/*
 * Receives Firebase Cloud Messaging events and acts on two of them. When an incoming message
 * carries both a notification title and a body, it posts a local notification that opens
 * NavigationDrawerActivity. When a new registration token arrives, it stores the token and, if
 * login details were saved earlier, posts the login request again so the server gets the new
 * token. clsPushLogin builds that request from the saved values and sends it without waiting; its
 * completion handler only decodes the reply.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.App;
using Firebase;
using Firebase.Messaging;
using Newtonsoft.Json;
using CALDAVIO.Fragments;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO.Helper
{
    /// <summary>
    /// The two IntentFilters register this service for the messaging intents, so the Firebase
    /// library routes incoming messages and token updates to the overrides below.
    /// </summary>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    public class CALDAVIOFirebaseMsgService : FirebaseMessagingService
    {
        const string TAG = "CALDAVIOFirebaseMsgService";

        // Badge number passed to SetNumber. It starts at 1 and goes up by one after each posted
        // notification. It lives only as long as this service instance, so it starts again at 1
        // whenever Android creates a new instance.
        int count = 1;

        private void SendNotification(string messageBody,string title)
        {
            string channelId = "com.soldarix.caldavio.channel";
            NotificationManagerCompat notificationManagerCompat = NotificationManagerCompat.From(this);

            // NewTask, ClearTop and ClearTask start NavigationDrawerActivity in a fresh task and
            // clear the activities that were there. The "source" extra tags the launch as coming
            // from a notification.
            Intent intent = new Intent(this, typeof(NavigationDrawerActivity));
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop | ActivityFlags.ClearTask);
            intent.PutExtra("source", "notification");
            // The request code is fixed and UpdateCurrent is set, so each new notification reuses
            // the same PendingIntent and overwrites its extras instead of creating another one.
            PendingIntent pendingIntent = PendingIntent.GetActivity(this, LandingActivity.NOTIFICATION_ID, intent, PendingIntentFlags.UpdateCurrent);

            // Notification channels exist only on Android 8.0 (API 26) and later. On older
            // versions this block is skipped.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                string channelName = "Social Sports Manager";
                string channelDescription = "Social Sports Manager";
                NotificationImportance importance = NotificationImportance.High;

                NotificationChannel channel = new NotificationChannel(channelId, channelName, importance);
                channel.Description = channelDescription;
                channel.EnableLights(true);
                channel.LightColor = Color.Red;
                channel.EnableVibration(true);
                channel.SetVibrationPattern(new long[] { 100, 200, 300, 400, 500, 400, 300, 200, 400 });
                channel.SetShowBadge(true);

                NotificationManager notificationManager =
                    GetSystemService(Context.NotificationService) as NotificationManager;
                notificationManager.CreateNotificationChannel(channel);
            }

            // SetAutoCancel removes the notification when it is tapped. SetNumber attaches the
            // running count.
            var notificationBuilder = new NotificationCompat.Builder(this, LandingActivity.CHANNEL_ID)
                    .SetAutoCancel(true)
                    .SetDefaults(NotificationCompat.DefaultAll)
                    .SetSmallIcon(Resource.Drawable.logo_caldavio)
                    .SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Drawable.app_ico))
                    .SetContentTitle(title)
                    .SetContentText(messageBody)
                    .SetDefaults(NotificationCompat.DefaultSound | NotificationCompat.DefaultLights)
                    .SetContentIntent(pendingIntent)
                    .SetNumber(count);

            // The notification id is always the same, so each new notification replaces the one
            // before it instead of stacking. The count is then the only record of how many
            // arrived.
            notificationManagerCompat.Notify(LandingActivity.NOTIFICATION_ID, notificationBuilder.Build());
            count++;
        }


        // GetNotification() is null for data-only messages, so the ?. chains give null and nothing
        // is shown. A message missing either its title or its body is also ignored.
        public override void OnMessageReceived(RemoteMessage message)
        {
            Android.Util.Log.Debug(TAG, "From: " + message.From);

            Android.Util.Log.Debug(TAG, "Notification Message Body: " + message.GetNotification()?.Body);
            string messageBody = message.GetNotification()?.Body;

            Android.Util.Log.Debug(TAG, "Notification Message Title: " + message.GetNotification()?.Title);
            string title = message.GetNotification()?.Title;

            if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(messageBody))
            {
                Android.Util.Log.Debug(TAG, "Notification Message Body: " + messageBody);
            
                SendNotification(messageBody, title);
            }
        }

        // The token must be saved before callLogin runs, because callLogin reads it back from
        // clsCommon.GetString(DEVICE_TOKEN) for both the "udid" and "token" fields. Reversing the
        // order would send the old token.
        public override void OnNewToken(string token)
        {
            clsCommon.SaveString(clsCommon.DEVICE_TOKEN, token);
            Android.Util.Log.Debug(TAG, "<<<-----*********************----->>>");
            Android.Util.Log.Debug(TAG, token);
            Android.Util.Log.Debug(TAG, "<<<-----*********************----->>>");

            // A saved UserName or loginType means a login was done before, so the login is posted
            // again with the new token. With neither saved, the token is only stored.
            if(clsCommon.GetString2("UserName") != null || clsCommon.GetString2("loginType") != null)
            {
                clsPushLogin objPushLogin = new clsPushLogin();
                objPushLogin.callLogin();
                objPushLogin = null;
            }

        }

    }

    /// <summary>
    /// Posts a login request to Base_URL + "login" using credentials and profile fields that are
    /// either passed in or read from saved strings. The server reply is handled in
    /// GetLoginCompletedMethod.
    /// </summary>
    public class clsPushLogin
    {
        string UserName, Password, loginType;
        string token, name, email, birthdate, age, gender, location, profilePic, userNameSocial, socialUserId;
        /// <summary>
        /// Sets only the username and password. Every other field stays null, so callLogin leaves
        /// it out of the request.
        /// </summary>
        public clsPushLogin(string _username, string _password)
        {
            this.UserName = _username;
            this.Password = _password;
        }
        /// <summary>
        /// Loads every field from values saved through clsCommon.GetString2. Any field that comes
        /// back null is left out of the request by the checks in callLogin.
        /// </summary>
        public clsPushLogin()
        {
            this.UserName = clsCommon.GetString2("UserName");
            this.Password = clsCommon.GetString2("Password");

            this.loginType = clsCommon.GetString2("loginType");

            this.token = clsCommon.GetString2("Token");
            this.name = clsCommon.GetString2("Name");
            this.email = clsCommon.GetString2("Email");
            this.birthdate = clsCommon.GetString2("Birthdate");
            this.age = clsCommon.GetString2("Age");
            this.gender = clsCommon.GetString2("Gender");
            this.location = clsCommon.GetString2("Location");
            this.profilePic = clsCommon.GetString2("profilePic");
            this.userNameSocial = clsCommon.GetString2("userNameSocial");
            this.socialUserId = clsCommon.GetString2("socialUserId");
        }

        /// <summary>
        /// The apikey, deviceType "1" and udid are always sent; every other field is added only
        /// when it is not null. The method returns as soon as the upload starts. Any exception
        /// while building or starting the request is caught and ignored, so the caller never sees a
        /// failure.
        /// </summary>
        public void callLogin()
        {
            try
            {
                Uri uri = new Uri(clsCommon.Base_URL + "login");
                NameValueCollection outgoingQueryString = new NameValueCollection();

                outgoingQueryString["apikey"] = clsCommon.APIKEY;
                outgoingQueryString["deviceType"] = "1";
                outgoingQueryString["udid"] = clsCommon.GetString(clsCommon.DEVICE_TOKEN);
                // The same saved device token is sent both as "udid" and, when not null, as
                // "token".
                string TokenCollect = clsCommon.GetString(clsCommon.DEVICE_TOKEN);

                if (UserName != null)
                {
                    outgoingQueryString["username"] = UserName;
                }
                if (Password != null)
                {
                    outgoingQueryString["password"] = Password;
                }

                if (loginType != null)
                    outgoingQueryString["loginType"] = loginType;

                if (TokenCollect != null)
                    outgoingQueryString["token"] = TokenCollect;

                if (name != null)
                    outgoingQueryString["name"] = name;

                if (email != null)
                    outgoingQueryString["email"] = email;

                // Setting an existing key on a NameValueCollection replaces its value, so the
                // social username wins. For example, UserName "a" and userNameSocial "b" send
                // username=b.
                if (userNameSocial != null)
                    outgoingQueryString["username"] = userNameSocial;

                if (birthdate != null)
                    outgoingQueryString["birthdate"] = birthdate;

                if (age != null)
                    outgoingQueryString["age"] = age;

                if (gender != null)
                    outgoingQueryString["gender"] = gender;

                if (location != null)
                    outgoingQueryString["location"] = location;

                if (profilePic != null)
                    outgoingQueryString["profilePicture"] = profilePic;
                if (socialUserId != null)
                    outgoingQueryString["socialUserId"] = socialUserId;

                // UploadValuesAsync posts the form as a URL-encoded body and returns at once. The
                // reply arrives in GetLoginCompletedMethod.
                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesCompleted += GetLoginCompletedMethod;
                webClient.UploadValuesAsync(uri, "POST", outgoingQueryString);
                webClient = null;
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Reading e.Result throws when the upload failed or was cancelled, so those cases end in
        /// the empty catch. A successful reply is decoded as UTF-8 and parsed as LoginResponseData.
        /// </summary>
        void GetLoginCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                byte[] responseBytes = e.Result;
                if (e.Result != null)
                {
                    string response = Encoding.UTF8.GetString(responseBytes);
                    var res = JsonConvert.DeserializeObject<LoginResponseData>(response);


                }
            }
            catch (Exception)
            {
            }
        }


    }

}
