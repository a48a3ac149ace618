/*
 * Lets the user pick which Facebook page to post as and link or unlink a Twitter account, keeping
 * each choice in stored strings through clsCommon. The spinner is fed by three parallel lists. The
 * first row is the user's own profile, added from saved strings, and the rest are pages fetched
 * asynchronously from the Graph "/me/accounts" endpoint. The nested AccountResponse callback
 * reaches back to this fragment through clsCommon.CurrentActiveFragment, fills the lists and
 * rebuilds the spinner adapter. Twitter login runs an OAuth1 flow in a separate activity, and its
 * completion handler saves the screen name and tokens.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Newtonsoft.Json;
using Android.Preferences;
using Org.Json;
using Xamarin.Facebook;
using Xamarin.Auth;
using Tweetinvi;
using System.Net.Http;
using Tweetinvi.Models;
using System.Security;
using System.Security.Cryptography.X509Certificates;


namespace CALDAVIO
{
    public class LinkedAccountFragment : AndroidX.Fragment.App.Fragment
    {
        ImageView imgBack;
        TextView tv_PageTitle, tv_twitter;
        Spinner spinner_facebook;
        Button btn_logout, btn_twitter_login;
        OAuth1Authenticator auth;
        /// <summary>
        /// name, page and accessToken are parallel: index i of each describes the same spinner row,
        /// so they are always appended together and read with the same position.
        /// </summary>
        List<string> name = new List<string>();
        List<string> page = new List<string>();
        List<string> accessToken = new List<string>();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The pages' answer (AccountResponse) finds this screen here.
            clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.linked_account_page, container, false);
            imgBack = (ImageView)view.FindViewById(Resource.Id.imgBack);
            tv_PageTitle = (TextView)view.FindViewById(Resource.Id.tv_PageTitle);
            tv_twitter = (TextView)view.FindViewById(Resource.Id.tv_twitter);
            spinner_facebook = (Spinner)view.FindViewById(Resource.Id.spinner_facebook);
            btn_logout = (Button)view.FindViewById(Resource.Id.btn_logout);
            btn_twitter_login = (Button)view.FindViewById(Resource.Id.btn_twitter_login);


            Typeface font = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            tv_PageTitle.Typeface = font;

            // Android raises ItemSelected once when the spinner first gets its adapter and
            // selection. This flag lets that first event pass without overwriting the saved page,
            // so only later choices by the user are stored.
            bool first_time = false;

            spinner_facebook.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
            {
                if (first_time)
                {
                    clsCommon.SaveString(clsCommon.FacebookString, name[e.Position]);
                    clsCommon.SaveString("page", page[e.Position]);
                    clsCommon.SaveString("access_token", accessToken[e.Position]);
                }
                first_time = true;
            };

            // Row 0 is the user's own profile, using page id "me" and an empty access token. It is
            // added only when a Facebook name is stored, and only then are the user's pages
            // requested.
            if (!string.IsNullOrEmpty(clsCommon.GetString(clsCommon.FacebookString)))
            {
                name.Add(clsCommon.GetString(clsCommon.FacebookSelectionString));
                page.Add("me");
                accessToken.Add("");
                getAccount();
            }

            if (!string.IsNullOrEmpty(clsCommon.GetString(clsCommon.TwitterString)))
            {
                tv_twitter.Text = clsCommon.GetString(clsCommon.TwitterString);
            }
            else
            {
                tv_twitter.Text = clsMessage.LINK_YOUR_TWITTER;
                tv_twitter.SetTextColor(Android.Graphics.Color.Gray);

            }
            // The label above already shows the stored screen name; here the login button is
            // hidden whenever a Twitter name is stored.
            if(clsCommon.GetString(clsCommon.TwitterString) != "")
            {
                
                btn_twitter_login.Visibility = ViewStates.Gone;
            }

            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };

            // Unlinking clears the stored name and settings and sets both tokens to "0", then
            // shows the login button again so the user can relink.
            btn_logout.Click += delegate
            {
                clsCommon.SaveString(clsCommon.TwitterString, "");
                clsCommon.SaveString(clsCommon.TwitterSettingsString, "");
                clsCommon.SetTweetAccessToken("0");
                clsCommon.SetTweetAccessTokenSecret("0");
                tv_twitter.Text = clsMessage.LINK_YOUR_TWITTER;
                btn_twitter_login.Visibility = ViewStates.Visible;
                
               
            };
            btn_twitter_login.Click += delegate
            {
                LoginTwitter();
            };

            return view;
        }

        public void LoginTwitter()
        {
            // The callback URL is the page the login web view is sent to after authorising. No
            // username lookup is given, so the handler below reads the screen name from the
            // returned account properties.
            auth = new OAuth1Authenticator(
                      consumerKey: clsCommon.TwitterConsumerKey,
                      consumerSecret: clsCommon.TwitterConsumerSecret,
                      requestTokenUrl: new Uri("https://api.twitter.com/oauth/request_token"),
                      authorizeUrl: new Uri("https://api.twitter.com/oauth/authorize"),
                      accessTokenUrl: new Uri("https://api.twitter.com/oauth/access_token"),
                      callbackUrl: new Uri("https://mobile.twitter.com/home"), 
                      getUsernameAsync:null);
            // Clearing cookies makes the login page ask for credentials again instead of reusing
            // an earlier session.
            auth.ClearCookiesBeforeLogin = true;

            auth.Completed += twitter_auth_Completed;

            // The handler is attached before the login UI starts, so the completion result is
            // always caught.
            StartActivity(auth.GetUI(Activity));

        }

        private void twitter_auth_Completed(object sender, AuthenticatorCompletedEventArgs eventArgs)
        {
            if (eventArgs.IsAuthenticated)
            {
                AccountStore store = AccountStore.Create();
                store.Save(eventArgs.Account, "Twitter");

                var something = AccountStore.Create(Activity).FindAccountsForService("Twitter");


                Dictionary<string, string>.ValueCollection vals = eventArgs.Account.Properties.Values;

                Dictionary<string, string> v = eventArgs.Account.Properties;
                // The indexer throws KeyNotFoundException if the token response lacks any of these
                // three properties.
                string tw_Token = v["oauth_token"];
                string tw_TokenSecret = v["oauth_token_secret"];

                // Saving the screen name is what the Twitter checks in OnCreateView use on the
                // next visit to treat the account as linked.
                clsCommon.SaveString(clsCommon.TwitterString, v["screen_name"]);

                clsCommon.SetTweetAccessToken(tw_Token);
                clsCommon.SetTweetAccessTokenSecret(tw_TokenSecret);
                tv_twitter.Text = clsCommon.GetString(clsCommon.TwitterString);

            }
            else
            {
                Toast.MakeText(Activity, "Twitter Login Cancelled", ToastLength.Short).Show();
            }
        }

        public void getAccount()
        {
            AccountResponse response = new AccountResponse();
            Bundle bundle = new Bundle();
            // The request uses the SDK's current access token and an empty parameter bundle.
            // AccountResponse.OnCompleted receives the result after ExecuteAsync.
            GraphRequest request = new GraphRequest(AccessToken.CurrentAccessToken, "/me/accounts", bundle, Xamarin.Facebook.HttpMethod.Get, response);

            request.ExecuteAsync();
        }

        public class AccountResponse : Java.Lang.Object, GraphRequest.ICallback
        {
            public Action<GraphResponse> HandleSuccess { get; set; }
            public void OnCompleted(GraphResponse response)
            {
                Console.WriteLine("AccountResponse received");
                int selectedPosition = 0;

                // The callback has no reference to the fragment, so it relies on OnCreate having
                // stored this fragment as the current one.
                LinkedAccountFragment linkedAccountFrag = (LinkedAccountFragment)clsCommon.CurrentActiveFragment;

                // A failed request (no valid token, no network) answers with no JSON: the pages stay as they are.
                if (response.JSONObject == null)
                {
                    return;
                }
                var data = response.JSONObject.GetJSONArray("data");
                for (int i = 0; i < data.Length(); i++)
                {
                    var jTopic = data.GetJSONObject(i);
                    linkedAccountFrag.name.Add(jTopic.GetString("name"));
                    linkedAccountFrag.page.Add(jTopic.GetString("id"));
                    linkedAccountFrag.accessToken.Add(jTopic.GetString("access_token"));
                    // Row 0 is the profile entry, so page i sits at spinner position i + 1. For
                    // example, if the stored page matches the id of data[1], position 2 is
                    // selected. If nothing matches, the profile row at 0 stays selected.
                    if (jTopic.GetString("id").Equals(clsCommon.GetString("page")))
                    {
                        selectedPosition = i + 1;
                    }

                }

                // A new adapter over the full name list replaces any earlier one, so the profile
                // row and every fetched page are shown together.
                var dataAdapter_facebook = new ArrayAdapter<String>(linkedAccountFrag.Activity, Android.Resource.Layout.SimpleSpinnerItem, linkedAccountFrag.name);
                linkedAccountFrag.spinner_facebook.Adapter = dataAdapter_facebook;
                linkedAccountFrag.spinner_facebook.SetSelection(selectedPosition);

            }
        }
    }
}
