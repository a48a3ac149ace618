/*
 * Android start screen offering skip, sign-up, email login and Facebook or Twitter sign-in, and it
 * also creates the notification channel used for cloud messages. A social sign-in fills the
 * profile fields (fullnameVal through tokenVal) either from the Facebook Graph "me" response or
 * from an OAuth 1.0a signed call to Twitter's verify_credentials, then runs a social-id check. If
 * the check does not report the id as not found, clsLogin runs at once; otherwise a user-name
 * dialog, a user-name check and a profile dialog collect the missing data before clsLogin runs.
 * LoginReturn stores the user data and opens the navigation drawer. Location updates between
 * OnResume and OnPause reverse-geocode the device into an address the profile dialog can insert.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Org.Json;
using Xamarin.Facebook.Login.Widget;
using Android.Gms.Common;
using Android.Content;
using System;
using System.IO;
using System.Diagnostics;
using System.Threading.Tasks;
using Android.Content.Res;
using System.Threading;
using System.Collections.Generic;
using Android.Locations;
using System.Net;
using System.Text;
using System.Linq;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Util;
using Java.Security;
using Android.Widget;
using Xamarin.Auth;
using CALDAVIO.Helper;
using Newtonsoft.Json;
using Android.Graphics.Drawables;
using Uri = System.Uri;
using System.Security.Cryptography;

namespace CALDAVIO
{
	[Activity(Label = "CALDAVIO", MainLauncher = true, Icon = "@drawable/icon", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, Theme = "@android:style/Theme.NoTitleBar",ScreenOrientation = ScreenOrientation.Portrait,WindowSoftInputMode = SoftInput.StateHidden)]
	public class LandingActivity : BaseActivity, Xamarin.Facebook.IFacebookCallback, GraphRequest.IGraphJSONObjectCallback, ILocationListener
	{
		Button btn_sign_up;
		TextView textview1, textview2;
		RelativeLayout iv_login_with_twitter, iv_login_with_facebook;
		LoginButton BtnFBLogin;
		static readonly string TAG = "MainActivity";
		/// <summary>
		/// Identifier of the channel built in CreateNotificationChannel; it is internal static so
		/// any code in the assembly can refer to the same channel.
		/// </summary>
		internal static readonly string CHANNEL_ID = "com.soldarix.caldavio.channel";
		internal static readonly int NOTIFICATION_ID = 100;
		/// <summary>
		/// Created in OnCreate and registered with LoginManager; it only sees Facebook results
		/// because OnActivityResult forwards every request code other than 13 to it.
		/// </summary>
		ICallbackManager callbackManager;
		/// <summary>
		/// Set either from the current token in OnFacebookButtonClick or from the login result in
		/// OnSuccess. It must be set before GetFacebookUserData runs, and OnCompleted copies its
		/// Token into tokenVal.
		/// </summary>
		AccessToken fbAccessToken;
		OAuth1Authenticator auth;
		/// <summary>
		/// Holds the user-name dialog so the profile dialog's save handler can dismiss it later.
		/// </summary>
		AlertDialog setAdditionalBuilder;
		LocationManager _locMgr;
		/// <summary>
		/// Device address from reverse geocoding. It is kept apart from locationVal, the profile
		/// value sent to login, and reaches the profile only when the user taps the location icon.
		/// </summary>
		string locationValue;
		/// <summary>
		/// This field and the ones after it through tokenVal hold one social user's profile across
		/// the async steps. The sign-in callbacks write them, the dialogs overwrite them with user
		/// input, and each clsLogin call reads them all.
		/// </summary>
		string fullnameVal;
		string emailaddressVal;
		string birthDateVal;
		string ageVal;
		string userGenderVal;
		string locationVal;
		string profilePicVal;
		string userNameVal;
		string socialLoginIdVal;
		string typeOfLoginVal;
		string tokenVal;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			IsPlayServicesAvailable();

			CreateNotificationChannel();


			// The SDK is initialized and the login callback registered before SetContentView
			// inflates the layout containing the Facebook LoginButton.
			FacebookSdk.SdkInitialize(this.ApplicationContext);
			callbackManager = CallbackManagerFactory.Create();
			LoginManager.Instance.RegisterCallback(callbackManager, this);
			SetContentView(Resource.Layout.LandingLayout);

			Window.AddFlags(WindowManagerFlags.Fullscreen);
			btn_sign_up = (Button)FindViewById(Resource.Id.btn_sign_up);
			textview1 = (TextView)FindViewById(Resource.Id.textview1);
			textview2 = (TextView)FindViewById(Resource.Id.textview2);
			iv_login_with_twitter = (RelativeLayout)FindViewById(Resource.Id.iv_login_with_twitter);
			iv_login_with_facebook = (RelativeLayout)FindViewById(Resource.Id.iv_login_with_facebook);
			BtnFBLogin = FindViewById<LoginButton>(Resource.Id.btn_facebook_login);

			TextView txtSkip = (TextView)FindViewById(Resource.Id.btnSkip);
			txtSkip.PaintFlags = Android.Graphics.PaintFlags.UnderlineText;
			// Each of these navigation handlers calls Finish, so pressing back from the next
			// screen does not return here.
			txtSkip.Click += (object sender, EventArgs e) =>
			{
				StartActivity(typeof(NavigationDrawerActivity));
				Finish();
			};

			btn_sign_up.Click += (object sender, System.EventArgs e) =>
			{
				StartActivity(typeof(SignUpActivity));
				Finish();
			};

			FindViewById(Resource.Id.btn_login).Click += (object sender, System.EventArgs e) =>
			{
				StartActivity(typeof(LoginActivity));
				Finish();
			};

			iv_login_with_twitter.Click += (object sender, System.EventArgs e) =>
			{
				LoginTwitterAsync();
			};

			iv_login_with_facebook.Click += (object sender, System.EventArgs e) =>
			{
				// PerformClick runs the LoginButton's own handlers, including
				// OnFacebookButtonClick, so the custom row starts the same flow as the widget.
				BtnFBLogin.PerformClick();
			};

			// The widget asks for profile and email only; OnFacebookButtonClick also requests the
			// birthday permission when it starts a login itself.
			BtnFBLogin.SetReadPermissions(new System.Collections.Generic.List<string>() { "public_profile", "email" });
			BtnFBLogin.Click += OnFacebookButtonClick;

			Typeface tf = Typeface.CreateFromAsset(Assets, "BPreplay.otf");
			txtSkip.Typeface = tf;

			Typeface tfItalics = Typeface.CreateFromAsset(Assets, "BPreplayItalics.otf");
			textview1.Typeface = tfItalics;
			textview2.Typeface = tfItalics;


			// Logs a Base64 SHA digest of each signing certificate of the package. Lookup failures
			// are swallowed, so startup continues without the log line.
			try
			{

				PackageInfo info = PackageManager.GetPackageInfo("com.soldarix.caldavio", PackageInfoFlags.Signatures);
				foreach (Android.Content.PM.Signature signature in info.Signatures)
				{
					MessageDigest md = MessageDigest.GetInstance("SHA");
					md.Update(signature.ToByteArray());
					Log.Debug("KeyHash:", Base64.EncodeToString(md.Digest(), Base64Flags.Default));

					string key = Base64.EncodeToString(md.Digest(), Base64Flags.Default);
				}
			}
			catch (Android.Content.PM.PackageManager.NameNotFoundException e)
			{
			}
			catch (NoSuchAlgorithmException e)
			{
			}


			// Only fetched here; updates are requested in OnResume once permission is known.
			_locMgr = this.GetSystemService(Context.LocationService) as LocationManager;

		}

		/// <summary>
		/// Returns true only on success. For an error the user cannot resolve it also calls Finish.
		/// OnCreate ignores the return value.
		/// </summary>
		public bool IsPlayServicesAvailable()
		{
			int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
			if (resultCode != ConnectionResult.Success)
			{
				if (!GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
				{
					Finish();
				}
				return false;
			}
			else
			{
				return true;
			}
		}

		void CreateNotificationChannel()
		{
			if (Build.VERSION.SdkInt < BuildVersionCodes.O)
			{
				// Notification channels are new in API 26 (and not a part of the
				// support library). There is no need to create a notification 
				// channel on older versions of Android.
				return;
			}
			// High importance is fixed when the channel is created. Calling this again on every
			// launch re-registers the same id.
			var channel = new NotificationChannel(CHANNEL_ID,
					"Social Sports Manager",
					NotificationImportance.High)
			{
				Description = "Firebase Cloud Messages appear in this channel"
			};

			var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
			notificationManager.CreateNotificationChannel(channel);
		}

		protected override void OnResume()
		{
			base.OnResume();
			// With permission, updates arrive every 2000 ms or every 1 metre of movement. Without
			// it, a permission request goes out with code 13, the same code OnActivityResult
			// checks.
			if (CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted)
			{
				try
				{
					Criteria criteria = new Criteria();
					criteria.Accuracy = Accuracy.Coarse;
					criteria.PowerRequirement = Power.Medium;
					// The true argument limits the choice to enabled providers. If none fits, the
					// result is null and the failing request is caught below.
					String locationProvider = _locMgr.GetBestProvider(criteria, true);

					_locMgr.RequestLocationUpdates(locationProvider, 2000, 1, this);
				}
				catch (Exception ex)
				{
				}
			}
			else
				RequestPermissions(new[] { Android.Manifest.Permission.AccessCoarseLocation }, 13);
		}

		protected override void OnPause()
		{
			base.OnPause();
			try
			{

				// Pairs with the request in OnResume so no updates arrive while the screen is
				// paused. A failure here is ignored.
				_locMgr.RemoveUpdates(this);
			}
			catch
			{

			}
		}

		public void OnLocationChanged(Android.Locations.Location location)
		{
			try
			{
				new Thread(() =>
				{
					// Geocoder.GetFromLocation blocks on a network lookup, so it runs on its own
					// thread. The field is then written back on the UI thread.
					// A failed lookup (no network) leaves the location unset.
					IList<Address> addresses;
					try
					{
						Geocoder gc = new Geocoder(this);
						addresses = gc.GetFromLocation(location.Latitude, location.Longitude, 5);
					}
					catch
					{
						return;
					}
					RunOnUiThread(() => addresses?.ToList().ForEach(addr =>
					{
						// The null check keeps the first address line of the first result. Later
						// fixes and the remaining up to four addresses never replace it.
						if (this.locationValue == null)
						{
							this.locationValue = addr.GetAddressLine(0);
						}

					})
					);

				}).Start();
			}
			catch
			{

			}
		}

		public void OnProviderDisabled(string provider)
		{
		}

		public void OnProviderEnabled(string provider)
		{
		}

		public void OnStatusChanged(string provider, [Android.Runtime.GeneratedEnum] Availability status, Bundle extras)
		{
		}

		private async void OnFacebookButtonClick(object sender, EventArgs e)
		{
			// With a live token the login UI is skipped and the Graph request runs directly;
			// otherwise the callback registered in OnCreate receives the login result.
			var accessToken = AccessToken.CurrentAccessToken?.Token;
			if (accessToken == null)
			{
				LoginManager.Instance.LogInWithReadPermissions(this, new string[] { "public_profile", "email", "user_birthday"});
			}
			else
			{
				fbAccessToken = AccessToken.CurrentAccessToken;
				GetFacebookUserData();
			}
		}




		public void OnCancel()
		{
		}

		public void OnError(FacebookException p0)
		{
			// Shows the exception text itself to the user.
			Toast.MakeText(this, p0.ToString(), ToastLength.Long).Show();
		}

		public void OnSuccess(Java.Lang.Object p0)
		{
			// The Java object is cast to LoginResult, whose token is kept for the Graph request
			// that follows.
			var result = p0 as LoginResult;
			fbAccessToken = result.AccessToken;
			GetFacebookUserData();
		}


		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{

			base.OnActivityResult(requestCode, resultCode, data);
			// Request code 13 is handled here and returns without reaching the Facebook callback
			// manager. If permission is now granted, location updates start with the same settings
			// as OnResume; otherwise a toast explains why the address is missing.
			if (requestCode == 13)
			{
				if (CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted)
				{
					Criteria criteria = new Criteria();
					criteria.Accuracy = Accuracy.Coarse;
					criteria.PowerRequirement = Power.Medium;
					String locationProvider = _locMgr.GetBestProvider(criteria, true);

					_locMgr.RequestLocationUpdates(locationProvider, 2000, 1, this);
				}
				else
					Toast.MakeText(this, "Need location permission for address", ToastLength.Long).Show();
				return;
			}
			callbackManager.OnActivityResult(requestCode, (int)resultCode, data);

		}

		void GetFacebookUserData()
		{
			// Passing this makes OnCompleted the callback. Only the listed fields are requested,
			// and the picture comes back nested as picture.data.url.
			GraphRequest request = GraphRequest.NewMeRequest(fbAccessToken, this);
			Bundle parameters = new Bundle();
			parameters.PutString("fields", "id,name,email,picture,birthday");
			request.Parameters = parameters;
			request.ExecuteAsync();
		}

		/// <summary>
		/// Runs when the Graph "me" request finishes. The fields read here are id, name, email and
		/// picture.
		/// </summary>
		public void OnCompleted(JSONObject data, GraphResponse response)
		{
			var fbEmail = data.GetString("email");
			var fbName = data.GetString("name");
			var fbImageUrl = data.GetJSONObject("picture").GetJSONObject("data").GetString("url");
			var fbId = data.GetString("id");

			if (ISInternetEnabled())
			{
				// Birth date, age, gender, location and user name are reset to null so the profile
				// dialog shows those fields empty and editable.
				typeOfLoginVal = "facebook";
				tokenVal = fbAccessToken.Token;
				fullnameVal = fbName;
				emailaddressVal = fbEmail;
				birthDateVal = null;
				ageVal = null;
				userGenderVal = null;
				locationVal = null;
				profilePicVal = fbImageUrl;
				userNameVal = null;
				socialLoginIdVal = fbId;

				clsCommon.ShowLoader(this, "Checking Social User...");
				// The check object receives this activity; its outcome is handled by
				// CheckSocialUserIdReturn, CheckSocialUserIdFailed or CheckSocialUserIdNotFound.
				clsCheckSocialUserId objCheckSocialUserId = new CALDAVIO.Helper.clsCheckSocialUserId(socialLoginIdVal, typeOfLoginVal, this);
				objCheckSocialUserId.CallCheckSocialUserId();
				objCheckSocialUserId = null;
			}
			else
			{
				clsCommon.ShowAlert(this, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
			}
			// The raw Graph response is logged whether or not the network check passed.
			Android.Util.Log.Debug("FB Response** ", data.ToString());
		}

		public void LoginFailed()
		{
			HideLoader();
			clsCommon.ShowAlert(this, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
		}

		public void LoginFailedNotFound()
		{
			HideLoader();
			clsCommon.ShowAlert(this, "User Not Found", clsMessage.CALDAVIO_head_popup);
		}

		public void LoginReturn(LoginResponseData objLoginResponseData)
		{
			clsCommon.HideLoader();
			// Only status 1 counts as success. Any other status shows the server's msg and leaves
			// the user on this screen.
			if (objLoginResponseData.status == 1)
			{
				// The user id, email, name and login token go through clsCommon.SaveString;
				// LoginVerifyToken is written under a literal key rather than a clsCommon
				// constant.
				clsCommon.SaveString(clsCommon.UserIDString, objLoginResponseData.user.userId);
				clsCommon.SaveString(clsCommon.UserEmailString, objLoginResponseData.user.email);
				clsCommon.SaveString(clsCommon.UserNameString, objLoginResponseData.user.username);
				// Branding, adverts and the handle live in the default preferences, where the screens read them.
				PreferenceManager.GetDefaultSharedPreferences(this).Edit().PutString(clsCommon.CaldavioBranding, objLoginResponseData.user.caldavioBranding).PutString(clsCommon.CaldavioAdverts, objLoginResponseData.user.adverts).PutString(clsCommon.TwitterHandle, objLoginResponseData.user.twinterHandle).Commit();
				clsCommon.SaveString("LoginVerifyToken", objLoginResponseData.user.loginToken);

				StartActivity(typeof(NavigationDrawerActivity));
				Finish();
			}
			else
			{
				clsCommon.ShowAlert(this, objLoginResponseData.msg, clsMessage.CALDAVIO_head_popup);
			}


		}


		/// <summary>
		/// Awaits the account from AuthHelper.OAuth1 and passes it on. Exceptions, including an
		/// authenticator error set on the task, are only written to the console.
		/// </summary>
		public async Task LoginTwitterAsync()
		{

			try
			{
				Account account = await AuthHelper.OAuth1(
					clsCommon.TwitterConsumerKey, clsCommon.TwitterConsumerSecret,
					new Uri("https://api.twitter.com/oauth/request_token"),
					new Uri("https://api.twitter.com/oauth/authorize"),
					new Uri("https://api.twitter.com/oauth/access_token"),
					new Uri("https://mobile.twitter.com/home"), this);
				twitter_auth_Completed_Modify(account);
			}
			catch (System.Exception ex)
			{
				Console.WriteLine("LoginTwitter -> " + ex.Message);
			}
		}

		/// <summary>
		/// Reads oauth_token, oauth_token_secret and screen_name from the account properties,
		/// stores them through clsCommon, then fetches the profile. If the account is null or a key
		/// is missing, the exception is caught and logged.
		/// </summary>
		void twitter_auth_Completed_Modify(Account account)
		{
			try
			{
				var b = account.Properties.Values;
				var user = account.Properties;
				var authToken = user["oauth_token"];
				var authTokenSecret = user["oauth_token_secret"];

				clsCommon.SaveString(clsCommon.TwitterString, user["screen_name"]);
				clsCommon.SetTweetAccessToken(authToken);
				clsCommon.SetTweetAccessTokenSecret(authTokenSecret);

				TwitterUserDetails(authToken, authTokenSecret, clsCommon.TwitterConsumerKey, clsCommon.TwitterConsumerSecret);

			}
			catch (AggregateException ex)
			{
				Console.WriteLine("ModifiedMethod -> " + ex.Message);
			}
			catch (System.Exception ex)
			{
				Console.WriteLine("ModifiedMethod" + ex.Message);
			}
		}

		void twitter_auth_error(object sender, AuthenticatorErrorEventArgs e)
		{
			try
			{
				Console.WriteLine("twitter_auth_error -> " + e.Message);
			}
			catch (System.Exception ex)
			{
				Console.WriteLine("twitter_auth_error->catch -> " + ex.Message);
			}
		}

		bool isTwitAuthenticate = false;
		/// <summary>
		/// The isTwitAuthenticate flag lets only the first authenticated completion through. Later
		/// calls return early, and an unauthenticated completion shows a cancellation toast without
		/// setting the flag.
		/// </summary>
		void twitter_auth_Completed(object sender, Xamarin.Auth.AuthenticatorCompletedEventArgs eventArgs)
		{
			try
			{
				
				Console.WriteLine("Tester1" + eventArgs.IsAuthenticated.ToString());

				if (isTwitAuthenticate)
				{
					return;
				}

				if (eventArgs.IsAuthenticated == true)
				{

					isTwitAuthenticate = eventArgs.IsAuthenticated;

					var b = eventArgs.Account.Properties.Values;
					var user = eventArgs.Account.Properties;
					var authToken = user["oauth_token"];
					var authTokenSecret = user["oauth_token_secret"];

					clsCommon.SaveString(clsCommon.TwitterString, user["screen_name"]);

					clsCommon.SetTweetAccessToken(authToken);
					clsCommon.SetTweetAccessTokenSecret(authTokenSecret);

					TwitterUserDetails(authToken, authTokenSecret, clsCommon.TwitterConsumerKey, clsCommon.TwitterConsumerSecret);
				}
				else
				{
					Toast.MakeText(this, "Twitter Login Cancelled", ToastLength.Short).Show();
				}

				Console.WriteLine("Tester2" + eventArgs.IsAuthenticated.ToString());

			}
			catch (System.Exception ex)
			{
				Console.WriteLine("Tester3" + ex.Message);
			}
		}

		/// <summary>
		/// On a WebException it returns the error response, if one exists, so a caller can still
		/// read the status and body.
		/// </summary>
		public HttpWebResponse GetHttpResponse(HttpWebRequest request)
		{
			try
			{
				return (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				return (HttpWebResponse)ex.Response;
			}
		}

		/// <summary>
		/// Json.NET maps verify_credentials JSON onto these properties by matching names; fields
		/// not in the JSON stay null.
		/// </summary>
		public class TwitterDto
		{
			public string id { get; set; }
			public string name { get; set; }
			public string email { get; set; }
			public string screen_name { get; set; }
			public string profile_image_url { get; set; }
		}




		/// <summary>
		/// Builds an OAuth 1.0a HMAC-SHA1 Authorization header by hand, calls verify_credentials
		/// with include_email=true, and feeds the result into the same social-id check as Facebook.
		/// It blocks on GetResponse, and any failure is only logged.
		/// </summary>
		public void TwitterUserDetails(string oauth_token, string oauth_token_secret, string oauth_consumer_key, string oauth_consumer_secret)
		{
			try
			{
				var oauth_version = "1.0";
				var oauth_signature_method = "HMAC-SHA1";

				// The nonce is the Base64 of the tick count's decimal digits, so it changes with
				// every call.
				var oauth_nonce = Convert.ToBase64String(new System.Text.ASCIIEncoding().GetBytes(DateTime.Now.Ticks.ToString()));
				var timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
				// Whole seconds since the Unix epoch, rounded by Convert.ToInt64; 1700000000.6
				// seconds gives "1700000001".
				var oauth_timestamp = Convert.ToInt64(timeSpan.TotalSeconds).ToString();

				var resource_url = clsCommon.Twitter_API_URL + "1.1/account/verify_credentials.json";
				var parameters = @"include_email=true";
				// The parameter names are already in sorted order, which signing requires.
				// include_email sorts before every oauth_ name, so it goes first in the base
				// string.
				var signature_parameters = @"oauth_consumer_key={0}&oauth_nonce={1}&oauth_signature_method={2}&oauth_timestamp={3}&oauth_token={4}&oauth_version={5}";
				var signature_base_string = string.Format(signature_parameters, oauth_consumer_key, oauth_nonce, oauth_signature_method, oauth_timestamp, oauth_token, oauth_version);

				// Base string form is method & encoded URL & encoded parameters. The query string
				// is encoded on its own and joined with "%26", the encoded "&", so the result
				// matches one encoding of the whole sorted parameter list.
				signature_base_string = "GET&" + Uri.EscapeDataString(resource_url) + "&" + Uri.EscapeDataString(parameters) + "%26" + Uri.EscapeDataString(signature_base_string);
				// The signing key is the encoded consumer secret and encoded token secret joined
				// by "&"; both parts are required for the signature to verify.
				var composite_key = Uri.EscapeDataString(oauth_consumer_secret) + "&" + Uri.EscapeDataString(oauth_token_secret);

				var oauth_signature = string.Empty;
				using (var hasher = new HMACSHA1(System.Text.Encoding.ASCII.GetBytes(composite_key)))
				{
					oauth_signature = Convert.ToBase64String(hasher.ComputeHash(System.Text.Encoding.ASCII.GetBytes(signature_base_string)));
				}

				var header_format = "OAuth oauth_consumer_key=\"{0}\", oauth_nonce=\"{1}\", oauth_signature=\"{2}\", oauth_signature_method=\"{3}\", oauth_timestamp=\"{4}\", oauth_token=\"{5}\", oauth_version=\"{6}\"";

				var authHeader = string.Format
					(
						header_format, Uri.EscapeDataString(oauth_consumer_key), Uri.EscapeDataString(oauth_nonce),
						Uri.EscapeDataString(oauth_signature), Uri.EscapeDataString(oauth_signature_method),
						Uri.EscapeDataString(oauth_timestamp), Uri.EscapeDataString(oauth_token),
						Uri.EscapeDataString(oauth_version)
					);


				LandingActivity.TwitterDto twitterUser;

				ServicePointManager.Expect100Continue = true;
				// The query is added only after signing, because the base string needs the bare
				// resource URL.
				resource_url += "?include_email=true";

				var post = (HttpWebRequest)HttpWebRequest.Create(resource_url);
				post.Headers.Add("Authorization", authHeader);
				post.Method = "GET";

				var wrsp = post.GetResponse();
				var data = new StreamReader(wrsp.GetResponseStream()).ReadToEnd();
				twitterUser = JsonConvert.DeserializeObject<TwitterDto>(data);
				if (twitterUser != null)
				{
					// A Handler built without a looper posts to the calling thread's looper. The
					// profile fields are written and the check started 3000 ms later from that
					// queue.
					Android.OS.Handler mainHandler = new Android.OS.Handler();
					mainHandler.PostDelayed(() =>
					{
						typeOfLoginVal = "twitter";
						tokenVal = oauth_token;
						fullnameVal = twitterUser.name;
						emailaddressVal = twitterUser.email;
						birthDateVal = null;
						ageVal = null;
						userGenderVal = null;
						locationVal = null;
						profilePicVal = twitterUser.profile_image_url;
						userNameVal = null;
						socialLoginIdVal = twitterUser.id;

						clsCommon.ShowLoader(this, "Checking Social User...");
						// Same social-id check as the Facebook path; typeOfLoginVal tells the
						// backend which provider the id belongs to.
						clsCheckSocialUserId objCheckSocialUserId = new CALDAVIO.Helper.clsCheckSocialUserId(socialLoginIdVal, typeOfLoginVal, this);
						objCheckSocialUserId.CallCheckSocialUserId();
						objCheckSocialUserId = null;


					}, 3000);
				}


			}
			catch (AggregateException ex)
			{
				Console.WriteLine("twitter_auth_Completed22 -> " + ex.Message);
			}
			catch (System.Exception ex)
			{
				Console.WriteLine("twitter_auth_Completed -> " + ex.Message);
			}
		}

		void setUserNameDataDialog()
		{
			try
			{
				var layout = LayoutInflater.Inflate(Resource.Layout.TwitterUserName, null);
				// Kept in the field so the profile dialog's save handler can close this dialog
				// too.
				setAdditionalBuilder = new AlertDialog.Builder(this).Create();
				setAdditionalBuilder.Window.RequestFeature(WindowFeatures.NoTitle);
				setAdditionalBuilder.Window.SetTitleColor(Color.Red);
				setAdditionalBuilder.SetView(layout);
				setAdditionalBuilder.SetCanceledOnTouchOutside(false);

				TextView PopUpQuestions = layout.FindViewById<TextView>(Resource.Id.PopUpQuestions);
				PopUpQuestions.Text = "Please enter your team name, your business name or your own name";

				EditText et_userName = layout.FindViewById<EditText>(Resource.Id.et_userName);
				et_userName.Hint = "User Name";

				TextView txtHeadText = layout.FindViewById<TextView>(Resource.Id.tr_txtHeadText);
				txtHeadText.Text = Helper.clsMessage.CALDAVIO_head_popup;

				ImageButton btnClose = layout.FindViewById<ImageButton>(Resource.Id.btnClose);
				btnClose.Click += (sender, e) =>
				{
					clsCommon.HideKeyboard(et_userName, this);
					setAdditionalBuilder.Dismiss();
				};

				Button ok = layout.FindViewById<Button>(Resource.Id.btn_SaveValue);
				ok.Click += (sender, e) =>
				{
					// An empty name shows the Enter_Text alert and leaves the dialog open.
					// Otherwise the name is stored in userNameVal before the check, and
					// CheckUserNameReturn opens the profile dialog if the name is accepted.
					if (!string.IsNullOrEmpty(et_userName.Text))
					{
						userNameVal = et_userName.Text;

						clsCheckUserName objCheckUserName = new CALDAVIO.Helper.clsCheckUserName(et_userName.Text, this);
						clsCommon.ShowLoader(this, "Checking User Name...");
						objCheckUserName.CallCheckUserName();
						objCheckUserName = null;
					}
					else
					{
						Helper.clsCommon.ShowAlert(this, clsMessage.Enter_Text, clsMessage.CALDAVIO_head_popup);
					}

				};
				clsCommon.ShowKeyboard(et_userName, this);
				setAdditionalBuilder.Show();
			}
			catch (System.Exception ex)
			{
				Console.WriteLine("setUserNameDataDiaog->" + ex.Message);
			}
		}

		/// <summary>
		/// Shows the profile form, pre-filling and locking every field the social profile already
		/// supplied. On save, it validates the entries, copies them into the profile fields and
		/// runs clsLogin.
		/// </summary>
		void setAdditionalDataDialog()
		{
			try
			{

				var layout = LayoutInflater.Inflate(Resource.Layout.TwitterAdditionalData, null);
				var builder = new AlertDialog.Builder(this).Create();
				builder.Window.RequestFeature(WindowFeatures.NoTitle);
				builder.Window.SetTitleColor(Color.Red);
				builder.SetView(layout);
				builder.SetCanceledOnTouchOutside(false);

				var et_fullname = layout.FindViewById<EditText>(Resource.Id.et_fullname);
				var et_emailaddress = layout.FindViewById<EditText>(Resource.Id.et_emailaddress);
				var et_userName = layout.FindViewById<EditText>(Resource.Id.et_userName);
				var et_birthDate = layout.FindViewById<EditText>(Resource.Id.et_birthDate);
				var et_gender = layout.FindViewById<Spinner>(Resource.Id.et_gender);
				var et_location = layout.FindViewById<EditText>(Resource.Id.et_location);
				var ivGetLocation = layout.FindViewById<ImageView>(Resource.Id.ivGetLocation);
				ImageButton btnClose = layout.FindViewById<ImageButton>(Resource.Id.btnClose);
				TextView txtHeadText = (TextView)layout.FindViewById(Resource.Id.tr_txtHeadText);
				var btnSave = layout.FindViewById<Button>(Resource.Id.btn_SaveValue);


				// The dialog is shown before the adapter and field values are set; the setup below
				// changes views that are already visible.
				builder.Show();
				var adapter = ArrayAdapter.CreateFromResource(this, Resource.Array.spinnerGenderValue, Android.Resource.Layout.SimpleSpinnerItem);
				adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
				et_gender.Adapter = adapter;


				// Each non-empty profile value is shown and its field disabled, so social data
				// cannot be edited. Null or empty values leave the field open.
				if (fullnameVal != null && !fullnameVal.Equals(""))
				{
					et_fullname.Text = fullnameVal;
					et_fullname.Enabled = false;
				}
				if (emailaddressVal != null && !emailaddressVal.Equals(""))
				{
					et_emailaddress.Text = emailaddressVal;
					et_emailaddress.Enabled = false;
				}
				if (birthDateVal != null && !birthDateVal.Equals(""))
				{
					et_birthDate.Text = birthDateVal;
					et_birthDate.Enabled = false;
				}
				if (userGenderVal != null && !userGenderVal.Equals(""))
				{
					// The case-insensitive text picks the spinner position: "male" is 0, "female"
					// is 1, and any other value is 2.
					if (userGenderVal.ToLower().Equals("male"))
					{
						et_gender.SetSelection(0);
						et_gender.Enabled = false;
					}
					else if (userGenderVal.ToLower().Equals("female"))
					{
						et_gender.SetSelection(1);
						et_gender.Enabled = false;
					}
					else
					{
						et_gender.SetSelection(2);
						et_gender.Enabled = false;
					}
				}
				if (locationVal != null && !locationVal.Equals(""))
				{
					et_location.Text = locationVal;
					et_location.Enabled = false;
				}
				if (userNameVal != null && !userNameVal.Equals(""))
				{
					et_userName.Text = userNameVal;
					et_userName.Enabled = false;
				}


				txtHeadText.Text = "Additional Data Required";


				ivGetLocation.Click += (sender, e) =>
				{
				};


				// The location field is always disabled, so it can hold only a pre-filled value or
				// the address the icon copies from locationValue.
				et_location.Enabled = false;
				ivGetLocation.Click += (sender, e) =>
				{
					et_location.Text = locationValue;
				};


				DatePickerDialog objDatePickerDialog = null;

				et_birthDate.Touch += (sender, e) =>
				{
					// The check stops repeated touch events from stacking pickers while one is
					// already showing.
					if (objDatePickerDialog == null || objDatePickerDialog.IsShowing == false)
					{
						objDatePickerDialog = new DatePickerDialog(this,
							(s, e1) =>
							{
								string formatted = e1.Date.ToString("dddd d");
								var dayFormatted = e1.Date.ToString(" MMMM");
								int day = int.Parse(e1.Date.ToString("dd"));
								string[] ordinals = new string[] { "th", "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th", "st" };
								// The chosen date is written as MM/dd/yyyy both to
								// clsCommon.SelectedDate and to the field.
								var sb_date = clsCommon.SelectedDate = e1.Date.ToString("MM/dd/yyyy");
								et_birthDate.Text = sb_date;
							}, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day);
						objDatePickerDialog.Show();
					}
				};



				btnClose.Click += (sender, e) =>
				{
					clsCommon.HideKeyboard(et_fullname, this);
					clsCommon.HideKeyboard(et_emailaddress, this);
					builder.Dismiss();
				};

				btnSave.Click += (sender, e) =>
				{
					// All five text fields must be non-empty before the email format is checked;
					// gender always has a spinner value.
					if (!string.IsNullOrEmpty(et_emailaddress.Text) && !string.IsNullOrEmpty(et_fullname.Text)
					&& !string.IsNullOrEmpty(et_birthDate.Text) && !string.IsNullOrEmpty(et_location.Text)
					&& !string.IsNullOrEmpty(et_userName.Text))
					{
						clsCommon.HideKeyboard(et_emailaddress, this);
						clsCommon.HideKeyboard(et_fullname, this);
						bool emailCheck = clsCommon.IsValidEmail(et_emailaddress.Text);
						if (emailCheck == true)
						{
							string value = "";
							// Spinner position 0 maps to "Male" and 1 to "Female"; any other
							// position maps to "Other", mirroring the pre-selection above.
							if (et_gender.SelectedItemPosition == 0)
							{
								value = "Male";
							}
							else if (et_gender.SelectedItemPosition == 1)
							{
								value = "Female";
							}
							else { value = "Other"; }

							if (ageVal == null || ageVal.Equals(""))
							{
								DateTime dtDob;
								try
								{
									// The dash form is tried first; when it fails, the catch
									// retries with the slash form the date picker writes. If both
									// fail, the exception reaches the outer catch and the save
									// stops.
									dtDob = DateTime.ParseExact(et_birthDate.Text, "MM-dd-yyyy", System.Globalization.CultureInfo.InvariantCulture);
								}
								catch
								{
									dtDob = DateTime.ParseExact(et_birthDate.Text, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
								}
								var today = DateTime.Today;
								// Age in whole years: a year less until this year's birthday. For
								// example, a birth date of 12/31/2000 gives 23 on 01/01/2024. It is
								// computed only when the social profile supplied no age.
								int age = today.Year - dtDob.Year;
								if (dtDob.Date > today.AddYears(-age)) age--;
								ageVal = age.ToString();
							}


							fullnameVal = et_fullname.Text;
							emailaddressVal = et_emailaddress.Text;
							birthDateVal = et_birthDate.Text;
							userGenderVal = value;
							locationVal = et_location.Text;
							userNameVal = et_userName.Text;



							// setAdditionalBuilder holds the user-name dialog, which is still open
							// underneath. Both it and this profile dialog ("builder") close here.
							setAdditionalBuilder.Dismiss();
							builder.Dismiss();



							// All profile fields are read at construction, so they must be
							// assigned before this line; the result is handled by LoginReturn,
							// LoginFailed or LoginFailedNotFound.
							clsLogin objLogin = new clsLogin(typeOfLoginVal, tokenVal, fullnameVal, emailaddressVal, birthDateVal, ageVal,
								userGenderVal, locationVal, profilePicVal, userNameVal, socialLoginIdVal, this);
							clsCommon.ShowLoader(this, "Loading...");
							objLogin.callLogin();
							objLogin = null;
						}
						else
						{
							clsCommon.ShowAlert(this, "Invalid Email", clsMessage.CALDAVIO_head_popup);
						}
					}
					else
					{
						Helper.clsCommon.ShowAlert(this, clsMessage.Enter_Text, clsMessage.CALDAVIO_head_popup);
					}


				};

			}
			catch (System.Exception e)
			{
				Log.Debug("Popup error", e.Message);
			}
		}






		/// <summary>
		/// A flag of 1 accepts the name and opens the profile dialog on top of the user-name
		/// dialog. Any other flag shows the server message, leaving the user-name dialog open for
		/// another try.
		/// </summary>
		public void CheckUserNameReturn(CheckUserNameResponseData obj)
		{
			clsCommon.HideLoader();
			if (obj.aFlag == 1)
			{
				setAdditionalDataDialog();
			}
			else
			{
				clsCommon.ShowAlert(this, obj.msg, "CALDAVIO");
			}
		}

		public void CheckUserNameFailed()
		{
			clsCommon.HideLoader();
			clsCommon.ShowAlert(this, clsMessage.TimeOut_Alert, "CALDAVIO");
		}

		/// <summary>
		/// Shows the same timeout alert as CheckUserNameFailed.
		/// </summary>
		public void CheckUserNameFailedNotFound()
		{
			clsCommon.HideLoader();
			clsCommon.ShowAlert(this, clsMessage.TimeOut_Alert, "CALDAVIO");
		}


		/// <summary>
		/// A msg other than SOCIALUSERIDNOTFOUND goes straight to login, with email and user name
		/// sent as empty strings. The not-found message starts the user-name then profile dialogs
		/// instead. A null msg throws and is only logged.
		/// </summary>
		public void CheckSocialUserIdReturn(CheckSocialUserIdResponseData obj)
		{
			try
			{

				clsCommon.HideLoader();
				if (!obj.msg.Equals(clsCheckSocialUserId.SOCIALUSERIDNOTFOUND))
				{
					emailaddressVal = "";
					userNameVal = "";

					clsLogin objLogin = new clsLogin(typeOfLoginVal, tokenVal, fullnameVal, emailaddressVal, birthDateVal, ageVal,
								userGenderVal, locationVal, profilePicVal, userNameVal, socialLoginIdVal, this);
					clsCommon.ShowLoader(this, "Loading...");
					objLogin.callLogin();
					objLogin = null;
				}
				else {

					setUserNameDataDialog();
				}

			}
			catch (Exception e)
			{
				Console.WriteLine("CheckSocialUserIdReturn->" + e.Message);
			}

		}

		public void CheckSocialUserIdFailed()
		{
			clsCommon.HideLoader();
			clsCommon.ShowAlert(this, clsMessage.TimeOut_Alert, "CALDAVIO");
		}

		/// <summary>
		/// Shows the same timeout alert as a failed check, not a not-found message.
		/// </summary>
		public void CheckSocialUserIdNotFound()
		{
			clsCommon.HideLoader();
			clsCommon.ShowAlert(this, clsMessage.TimeOut_Alert, "CALDAVIO");
		}



		/// <summary>
		/// Turns the event-based OAuth1Authenticator into an awaitable Task, so LoginTwitterAsync
		/// can await the account.
		/// </summary>
		static class AuthHelper
		{
			public static Task<Account> OAuth1(string consumerKey, string consumerSecret,
					Uri requestTokenUrl, Uri authorizeUrl, Uri accessTokenUrl, Uri callbackUrl, Android.Content.Context context)
			{
				var tcs = new TaskCompletionSource<Account>();
				var auth = new OAuth1Authenticator(consumerKey, consumerSecret, requestTokenUrl, authorizeUrl, accessTokenUrl, callbackUrl);
				// An unauthenticated completion yields a null account instead of a fault. TrySet
				// means only the first of Completed or Error decides the task.
				auth.Completed += (sender, e) => tcs.TrySetResult(e.IsAuthenticated ? e.Account : null);
				// When the error carries no exception, one is built from its message so the
				// awaiting code still sees a failure.
				auth.Error += (sender, e) => tcs.TrySetException(e.Exception ?? new Exception(e.Message));

				var intent = auth.GetUI(context);

				// The returned task stays pending until the authenticator shown by this intent
				// raises Completed or Error.
				context.StartActivity(intent);

				return tcs.Task;
			}
		}
	}
}
