// Stand-in for the Facebook login page and the Twitter authorization page (Xamarin.Auth's web page): the device's
// sign-in screen. The user types the profile (name, e-mail, user id or screen name) and taps Allow or Cancel; the
// page answers as the real one does: Facebook with an activity result for LoginManager.LoginRequestCode (access
// token, user id and the Graph "me" profile), Twitter through the waiting Authenticator (OnSucceeded / OnCancelled).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Android.StandIn
{
    internal sealed class SignInActivity : Activity
    {
        internal const string KindExtra = "android.standin.signin";
        internal const string Facebook = "facebook";
        internal const string Twitter = "twitter";

        EditText name, email, user;
        bool answered;

        bool IsTwitter => Intent.GetStringExtra(KindExtra) == Twitter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var page = new LinearLayout(this);
            var title = new TextView(this)
            {
                Id = DeviceIds.Get("signin_title"),
                Text = IsTwitter ? "Twitter: authorize CALDAVIO to use your account?" : "Facebook: log in to CALDAVIO?",
            };
            name = new EditText(this) { Id = DeviceIds.Get("signin_name"), Hint = "Name" };
            email = new EditText(this) { Id = DeviceIds.Get("signin_email"), Hint = "E-mail" };
            user = new EditText(this) { Id = DeviceIds.Get("signin_user"), Hint = IsTwitter ? "Screen name" : "User id" };
            var allow = new Button(this) { Id = DeviceIds.Get("signin_allow"), Text = "Allow" };
            var cancel = new Button(this) { Id = DeviceIds.Get("signin_cancel"), Text = "Cancel" };
            allow.Click += (s, e) => Allow();
            cancel.Click += (s, e) => Cancel();
            foreach (var v in new Android.Views.View[] { title, name, email, user, allow, cancel }) page.AddView(v);
            SetContentView(page);
        }

        public override void OnBackPressed() => Cancel();

        void Allow()
        {
            if (answered) return;
            answered = true;
            // A blank user id becomes a random number, so each such sign-in is a new account;
            // Facebook would give the account's own fixed id.
            string id = string.IsNullOrWhiteSpace(user.Text) ? Math.Abs(Guid.NewGuid().GetHashCode()).ToString() : user.Text.Trim();
            string token = Guid.NewGuid().ToString("N");
            if (IsTwitter)
            {
                // The Twitter user id is derived from the screen name, so the same name gives the
                // same id on every sign-in, whereas Twitter assigns it per account.
                string userId = BitConverter.ToUInt32(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(id)), 0).ToString();
                // The access token carries the profile, for the verify_credentials stand-in to answer with.
                string profileToken = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(System.Text.Json.JsonSerializer.Serialize(
                    new Dictionary<string, string> { ["id"] = userId, ["screen_name"] = id, ["name"] = name.Text, ["email"] = email.Text })));
                var properties = new Dictionary<string, string>
                {
                    ["oauth_token"] = profileToken + "." + token,
                    ["oauth_token_secret"] = Guid.NewGuid().ToString("N"),
                    ["screen_name"] = id,
                    ["user_id"] = userId,
                    ["name"] = name.Text,
                    ["email"] = email.Text,
                };
                Finish();
                Xamarin.Auth.Authenticator.FromIntent(Intent)?.OnSucceeded(id, properties);
                return;
            }
            var profile = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["id"] = id,
                ["name"] = name.Text,
                ["email"] = email.Text,
                ["picture"] = new Dictionary<string, object> { ["data"] = new Dictionary<string, object> { ["url"] = "https://graph.facebook.com/" + id + "/picture?type=large" } },
            });
            var data = new Intent();
            data.PutExtra("access_token", token);
            data.PutExtra("user_id", id);
            data.PutExtra("profile", profile);
            SetResult(Result.Ok, data);
            Finish();
        }

        void Cancel()
        {
            if (answered) return;
            answered = true;
            SetResult(Result.Canceled);
            Finish();
            if (IsTwitter) Xamarin.Auth.Authenticator.FromIntent(Intent)?.OnCancelled();
        }
    }
}
