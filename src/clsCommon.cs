/*
 * Keeps the app's shared state and helpers in one static class. Match selections, chosen images,
 * teamsheet and result text, lock-screen flags and key names sit in static fields that any screen
 * reads and writes. Preference helpers all use one private shared-preferences file, and the
 * upgrade popup and the colour background read flags from it. Image helpers load files at reduced
 * size, crop to a circle, scale, and convert bitmaps to and from Base64, while date helpers
 * reorder date strings by splitting them. Dialog helpers show alerts, one shared loader that
 * ShowLoader creates and HideLoader clears, and a team search picker that writes the chosen home
 * or away team into these fields.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using CALDAVIO.Helper;
using Android.Text;
using System.Linq;
using Date = Java.Util.Date;
using System.Text.RegularExpressions;
using Android.Views;
using Android.Util;
using Java.Nio;

using System.IO;
using Android.Media.Session;
using Android.Telephony;

using Android.Locations;
using AndroidX.RecyclerView.Widget;

namespace CALDAVIO
{
    /// <summary>
    /// Every member is static, so each field is one value shared by every activity and fragment for
    /// the life of the process; a screen that writes a selection changes it for all later readers
    /// until ResetAllData, ResetALLImages or another write replaces it.
    /// </summary>
    public static class clsCommon
    {

        #region "Global Variables"
        /// <summary>
        /// Billing Configs
        /// </summary>
        public static bool IsPurchesedFailed = true;
        /// <summary>
        /// Tags for which piece of text an input box is collecting; the active tag is kept in
        /// CurrentInputBoxFor.
        /// </summary>
        public enum InputBoxFor
        {
            HomeTeamName,
            AwayTeamName,
            CustomText,
            CustomLabel,
            Caption,
            TimeOrResult,
            TwitterHandle,
            PlayerName,
            VsName
        }

        /// <summary>
        /// Tags for which image a capture is for; the active tag is kept in CurrentImageCaptureFor.
        /// </summary>
        public enum ImageCaptureFor
        {
            Background,
            HomeTeam,
            AwayTeam,
            Logo,
            League
        }
        /// <summary>
        /// Both start on the first member of their enum and keep whatever a screen last set, since
        /// neither reset method touches them.
        /// </summary>
        public static InputBoxFor CurrentInputBoxFor = InputBoxFor.HomeTeamName;
        public static ImageCaptureFor CurrentImageCaptureFor = ImageCaptureFor.Background;

        public static string TWITTER = "twitter";
        public static string FACEBOOK = "facebook";
        public static string INSTAGRAM = "instragram";
        public static string MORE = "more";

        /// <summary>
        /// Codes passed as the type argument of ShowListSearchOptionDialog: 12 sends a pick into
        /// the away-team fields, 13 into the home-team fields, and any other value only updates the
        /// TextView.
        /// </summary>
        public static int SELECT_AWAY_TEAM = 12;
        public static int SELECT_HOME_TEAM = 13;
        public static int SUB_TYPE = 42;
        public static int PLAYER_TYPE = 40;

        public static string TEAM_NAME_ACTIVE = "tb_team_name";
        public static string TEAM_BADGE_ACTIVE = "tb_team_badge";

        public static string DEVICE_TOKEN = "FirebaseToken";
        /// <summary>
        /// PREFS_NAME names the one private file that every preference helper below opens; changing
        /// this string leaves values saved under the old file name unreachable.
        /// </summary>
        public static string PREFS_NAME = "CALDAVIO_PrefsFile";
        public static bool isBackgroundReq = false ;
        public static string Base_URL = "https://api.matchgraphics.example/v3/";
        public static string Base_URL_ForAdsImg = "https://api.matchgraphics.example";
        public static string Twitter_API_URL = "https://api.twitter.com/";
        public static string APIKEY = "YOUR_API_KEY";
        /// <summary>
        /// When strings like these are used as preference keys, lookups match the exact text, so
        /// editing one leaves values saved under the old text unread.
        /// </summary>
        public static string FacebookSettingsString = "FacebookSettings";
        public static string TwitterSettingsString = "TwitterSettings";
        public static string InstagramSettingsString = "InstagramSettings";
        public static string RememberSettingsString = "RememberSettings";
        public static string TwitterString = "twitter";
        public static string FacebookString = "fbname";
        public static string FacebookSelectionString = "fb_profile";
        public static int FB_REQUEST = 0xface;
        public static string UserIDString = "UserID";
        public static string UserNameString = "UserName";
        public static string UserEmailString = "UserEmail";
        public static string SHOW_USER_WARNING = "user_share_warning";
        public static string CaldavioBranding = "UserBranding";
        public static string CaldavioAdverts = "UserAdverts";
        public static string TwitterHandle = "UserTwitterHandle";
        /// <summary>
        /// DEFAULT_COLOR is the preference key SetCustomDrawableBackground reads for a user colour;
        /// SET_DEFAULT_COLOR is the hex value it parses when that key holds nothing.
        /// </summary>
        public static string DEFAULT_BACKGROUND = "DefaultBackground";
        public static string DEFAULT_COLOR = "DefaultColor";
        public static string SET_DEFAULT_COLOR = "#f1bf42";

        public static string SQUAD_ON_KEY = "Squad_on_key";

        public static string TwitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
        public static string TwitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";

        public static string HOCKEY_APP_ID = "YOUR_HOCKEYAPP_APP_ID";

        public static string FullName = "Social Sports Manager";

        /// <summary>
        /// Current match setup kept as plain strings, with empty as the cleared state; ResetAllData
        /// puts these back to empty except SelectedDateTime, which it leaves alone.
        /// </summary>
        public static string SelectedGame = "";
        public static string SelectedCountry = "";
        public static string SelectedLeague = "";

        public static string SelectedGameID = "";
        public static string SelectedCountryID = "";
        public static string SelectedLeagueID = "";

        public static string SelectedHomeTeam = "";
        public static string SelectedAwayTeam = "";
        public static string SelectedDate = "";

        public static string SelectedTime = "";
        public static string SelectedDateTime = "";
        public static string CustomText = "";

        public static int SHARE_FB = 94, SHARE_TWITTER = 96, SHARE_INSTA = 97, SHARE_MORE = 98;
        public static Android.Net.Uri mImageCaptureUri;
        public static ProgressDialog progressDialog = null;
        public static string CurrentImagePath;
        public static string SUBSCRIPTION_PLAN_PRO = "com.soldarix.caldavio.pro";
        public static string SUBSCRIPTION_PLAN_PREMIER = "com.soldarix.caldavio.premier";
        public static string ProType = "";

        /// <summary>
        /// Teamsheet content shared between screens; these reference fields start as null, not
        /// empty, so a reader must check before use.
        /// </summary>
        public static List<NameListModel> TeamsheetPlayerList;
        public static List<NameListModel> TeamsheetSubList;
        public static string TeamsheetTeamName;
        public static string TeamsheetManager;
        public static string TeamsheetVS;
        public static string TeamsheetDate;
        public static string TeamsheetTime;
        public static string TeamsheetLocation;
        public static string TeamsheetCustomText;
        /// <summary>
        /// Only ResetALLImages clears this logo; ResetAllData does not.
        /// </summary>
        public static Bitmap TeamsheetTeamLogo;

        public static string IsFormatted;
        public static string LeagueTwitter;
        public static string HomeTwitter;
        public static string AwayTwitter;
        public static List<NameListModel> subList;
        public static List<NameListModel> playersList;

        /// <summary>
        /// Player-of-the-match and result fields start as empty strings, with result_logo as null,
        /// and neither reset method in this class clears them.
        /// </summary>
        public static string pom_custom_text = "";
        public static string pom_player_name = "";
        public static string pom_vs = "";
        public static string pom_date = "";
        public static string pom_ko = "";


        public static string result_custom_text = "";
        public static string result_home_team = "";
        public static string result_home_team_scores = "";
        public static string result_away_team = "";
        public static string result_away_team_scores = "";
        public static string result_score = "";
        public static string result_date = "";
        public static Bitmap result_logo = null;


        #endregion
        /// <summary>
        /// Auto-properties here start at 0, false or null until a caller assigns them.
        /// </summary>
        public static int intTimeZoneOffSet
        {
            get;set;
        }
        public static string TimezoneId = "timezoneId";
        public static string Device_Token = "device_token";

        public static string DeviceId_String = "device_id";
        public static string username = "username";
        public static string password = "password";
        public static string DataBasePath = "";
        public static string Facebook_Url = "https://www.facebook.com/matchgraphics/";
        public static string Twitter_Url="https://twitter.com/matchgraphics";

        public static string Instagram_Url="https://www.instagram.com/matchgraphics/?hl=en";
        public static string Contact_Email="admin@matchgraphics.example";
        public static string WebAddress = "https://www.matchgraphics.example";
        
        public static bool isValidSession { get; set; }
        public static string TimezoneDisplayName = "timezoneDisplayName";

        public static Android.Locations.Location userMostCurrentLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Starts null until a caller assigns a list.
        /// </summary>
        public static List<AdvtPosition> adminAds;
        /// <summary>
        /// Lock-screen state kept as plain properties; all of them start as 0 or false.
        /// </summary>
        public static int intSecondsSinceLastUserInteraction
        {
            get;
            set;
        }

        public static bool showLockScreen
        {
            get;
            set;
        }

        public static bool isLockScreenFullCredentialCheck
        {
            get;
            set;
        }

        public static bool isLockScreenShowingPin
        {
            get;
            set;
        }
        /// <summary>
        /// Images chosen for the current graphic. Both reset methods clear background, both badges,
        /// logo and sports logo; only ResetAllData clears SelectedLeagueBackground, and neither
        /// clears SelectedBadgePOTM, SelectedLogoCenter or SelectedLogoBottom.
        /// </summary>
        public  static Bitmap SelectedBackground;
        public static string SelectedLeagueBackground;
        public  static Bitmap SelectedHomebadge;
        public static Bitmap SelectedAwaybadge;

        public static Bitmap SelectedLogo;
        /// <summary>
        /// for lms app center game selected   badge
        /// </summary>
        public static Bitmap SelectedBadgePOTM;
        public static Bitmap SelectedLogoCenter;
        public static Bitmap SelectedLogoBottom;

        public static Bitmap SelectedSportsLogo;

        /// <summary>
        /// Holds a fragment reference set by callers; starts null.
        /// </summary>
        public static AndroidX.Fragment.App.Fragment CurrentActiveFragment;

        //For Image Capture
        public static Android.Net.Uri getImageUri(string path)
        {

            // Wraps a filesystem path as a file URI so it can be opened through the
            // ContentResolver, as getBitmap does.
            return Android.Net.Uri.FromFile(new Java.IO.File(path));

        }

        public static Bitmap getBitmap(string path, Context context)
        {
            // Decodes an image file at reduced size: a first pass reads only the dimensions, a
            // second decodes with a power-of-two sample size. Any Java exception along the way
            // returns null.
            Android.Net.Uri uri = getImageUri(path);
            Stream @is = null;
            try
            {
                int IMAGE_MAX_SIZE = 512;
                @is = context.ContentResolver.OpenInputStream(uri);
                BitmapFactory.Options option = new BitmapFactory.Options();
                // Bounds-only decode: no pixels are allocated, only OutWidth and OutHeight are
                // filled in.
                option.InJustDecodeBounds = true;
                BitmapFactory.DecodeStream(@is, null, option);
                // The first pass consumes the stream, so it is closed and a fresh stream is opened
                // for the real decode.
                @is.Close();
                int scale = 1;
                // Sample size is 2 raised to the rounded log base 2 of the largest side over 512.
                // For 2000x1500: 512/2000 = 0.256, log(0.256)/log(0.5) is about 1.97, rounding
                // gives 2, so scale is 4 and the result is about 500x375. For 600x400 the exponent
                // is about 0.23, rounding gives 0, so scale stays 1 and the full 600x400 is
                // decoded; because of the rounding, a result can land above 512.
                if (option.OutHeight > IMAGE_MAX_SIZE || option.OutWidth > IMAGE_MAX_SIZE)
                {
                    scale = (int)Java.Lang.Math.Pow(2, (int)Java.Lang.Math.Round((Java.Lang.Math.Log((double)IMAGE_MAX_SIZE / (double)Java.Lang.Math.Max(option.OutHeight, option.OutWidth)) / Java.Lang.Math.Log(0.5))));
                }


                BitmapFactory.Options options = new BitmapFactory.Options();
                // InSampleSize keeps one pixel out of scale in each direction, so the decoded
                // bitmap is about width/scale by height/scale.
                options.InSampleSize = scale;
                @is = context.ContentResolver.OpenInputStream(uri);
                Bitmap bitmap = BitmapFactory.DecodeStream(@is, null, options);
                @is.Close();
                return bitmap;
            }
            catch (Java.Lang.Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Clears only image fields, including TeamsheetTeamLogo, and leaves the selection strings
        /// alone; ResetAllData covers a different set.
        /// </summary>
        public static void ResetALLImages()
        {
            SelectedBackground = null;
            SelectedHomebadge = null;
            SelectedAwaybadge = null;
            SelectedLogo = null;
            SelectedSportsLogo = null;

            TeamsheetTeamLogo = null;

        }
        #region "Preference Saving"
        //FOR PRIVATE APP PREFERENCES  
        public static string GetString(string key)
        {
            // Every preference helper opens the same private file, so all keys share one namespace
            // and ClearSession wipes all of them at once.
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);

            // A missing key comes back as an empty string, so a caller can call Equals on the
            // result without a null check.
            return pref.GetString(key, string.Empty);
        }
        public static string GetString2(string key)
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);

            // Same lookup, but a missing key gives null, which lets a caller tell a missing key
            // apart from a stored empty string.
            return pref.GetString(key, null);
        }
        public static bool GetBool(string key)
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);

            // A missing key reads as false.
            return pref.GetBoolean(key, false);
        }
        public static void SaveString(string key, string value)
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            editor.PutString(key, value);
            // Commit writes synchronously; its success result is discarded, so a failed write goes
            // unnoticed here.
            editor.Commit();
        }
        public static void RemoveData(string key)
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            // After removal, GetString on this key returns empty and GetString2 returns null.
            editor.Remove(key);
            editor.Commit();
        }
        public static void ClearSession()
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            // Removes every key in the file, including the tokens, the post-check flags and the
            // upgrade flags read by UpgradeAlertShow.
            editor.Clear();
            editor.Commit();
        }

        //FOR PRIVATE APP PREFERENCES  
        public static void SetFacebookPostCheck(string value)
        {
            // Each network's post-check flag is stored under its own fixed key and read back with
            // "0" as the default, so a never-set flag reads as "0".
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            editor.PutString("fbkey", value);
            editor.Commit();
        }
        public static string GetFacebookPostCheck()
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            return pref.GetString("fbkey", "0");
           
        }

        public static void SetTwitterPostCheck(string value)
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            editor.PutString("tweetkey", value);
            editor.Commit();
        }
        public static string GetTwitterPostCheck()
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            return pref.GetString("tweetkey", "0");
        }

        public static void SetInstaPostCheck(string value)
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            editor.PutString("instakey", value);
            editor.Commit();
        }
        public static string GetInstaPostCheck()
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            return pref.GetString("instakey", "0");
        }

        public static void SetTweetAccessToken(string value)
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            // The access token and its secret are stored as strings in the same file; a missing
            // one reads as "0", not as empty.
            editor.PutString("tweetertoken", value);
            editor.Commit();
        }
        public static string GetTweetAccessToken()
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            return pref.GetString("tweetertoken", "0");
        }

        public static void SetTweetAccessTokenSecret(string value)
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            editor.PutString("tweetertokensecret", value);
            editor.Commit();
        }
        public static string GetTweetAccessTokenSecret()
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            return pref.GetString("tweetertokensecret", "0");
        }

        public static void SetPostText(string value)
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            editor.PutString("postText", value);
            editor.Commit();
        }
        public static string GetPostText()
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            // Missing post text falls back to "My Post" rather than empty.
            return pref.GetString("postText", "My Post");
        }

        public static void SetPostBitmap(string value)
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            // Stores a string under the key "bitmap"; BitMapToString or BitmapToBase64 can turn an
            // image into such a string.
            editor.PutString("bitmap", value);
            editor.Commit();
        }
        public static string GetPostBitmap()
        {
            ISharedPreferences pref = Application.Context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
            return pref.GetString("bitmap", "0");
        }

        #endregion Preference End
        public static bool IsValidEmail(string inputEmail)
        {
            // Accepts a bracketed IP-style domain or dotted names ending in a part of two or more
            // letters or of 1 to 3 digits. Passing null throws.
            string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                  @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                  @".)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$";
            // A new Regex is built on each call; the pattern is anchored with ^ and $, so the
            // whole input must match, not just a part.
            Regex re = new Regex(strRegex);
            if (re.IsMatch(inputEmail))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static string CurrentDateTime_MMDDYYYY_HHMM()
        {
            // Builds MM-DD-YYYY HH:mm from local time, padding month, day, hour and minute to two
            // digits; the hour runs from 0 to 23.
            return DateTime.Now.Month.ToString().PadLeft(2, '0') + "-" + DateTime.Now.Day.ToString().PadLeft(2, '0') + "-" + DateTime.Now.Year.ToString() + " " + DateTime.Now.Hour.ToString().PadLeft(2, '0') + ":" + DateTime.Now.Minute.ToString().PadLeft(2, '0');

        }

        public static string ConvertDateTime_MMDDYYYY_HHMM(string datetime)
        {
            try
            {
                // Reorders YYYY-MM-DD hh:mm:ss into MM/DD/YYYY hh:mm by splitting on the space,
                // then on - and :, so seconds are dropped. Input with too few parts throws inside
                // the try and yields an empty string.
                return datetime.Split(' ')[0].Split('-')[1] + "/" + datetime.Split(' ')[0].Split('-')[2] + "/" + datetime.Split(' ')[0].Split('-')[0] + " " + datetime.Split(' ')[1].Split(':')[0] + ":" + datetime.Split(' ')[1].Split(':')[1];
            }
            catch
            {
                return "";
            }

        }

        public static string ConvertdateTime_YYYYMMDD_to_DDMMYYYY(string date)
        {
            var str = "";
            var date_time = date.Split(' ');
            // Turns YYYY-MM-DD into DD/MM/YYYY and appends the time part unchanged. There is no
            // try block, so input without a space, or with fewer than three date parts, throws to
            // the caller.
            str = date_time[0].Split('-')[2] + "/" + date_time[0].Split('-')[1] + "/" + date_time[0].Split('-')[0] + " " + date_time[1];
            return str;
        }
        public static string ConvertdateTime_MMDDYYYY(DateTime date)
        {
            var str = "";

            // Produces MM/DD/YYYY HH:mm:ss from the passed value; the year is not padded, so year
            // 5 prints as 5.
            return date.Month.ToString().PadLeft(2, '0') + "/" + date.Day.ToString().PadLeft(2, '0') + "/" + date.Year.ToString() + " " + date.Hour.ToString().PadLeft(2, '0') + ":" + date.Minute.ToString().PadLeft(2, '0') + ":" + date.Second.ToString().PadLeft(2, '0');
        }

        public static bool IsNetworkAvailable(Activity activity)
        {
            var available = false;

            try
            {
                // Asks the connectivity service for the active network; no active network gives
                // null and a result of false. A SecurityException, which Android raises when the
                // app lacks permission to read network state, is swallowed and also gives false.
                var connectivityManager = (ConnectivityManager)activity.GetSystemService(Context.ConnectivityService);
                var networkInfo = connectivityManager.ActiveNetworkInfo;
                if (null != networkInfo && networkInfo.IsConnected)
                {
                    available = true;
                }
            }
            catch (Java.Lang.SecurityException se) { }

            return available;
        }

        public static bool isAppInstalled(string packageName)
        {
            bool found = false;
            try
            {
                // GetPackageInfo throws NameNotFoundException when the package is not installed;
                // that is the only case mapped to false, and other exceptions propagate.
                Application.Context.PackageManager.GetPackageInfo(packageName, PackageInfoFlags.Activities);
                return true;
            }
            catch (PackageManager.NameNotFoundException e)
            {
                return false;
            }
        }


        #region "Alters and Loader"
        //For Showing the ProgressBar
        public static void ShowLoader(Activity activity, string Message = "Processing...")
        {
            try
            {
                // Reuses the held dialog if one exists, even when it was built for a different
                // activity; only after HideLoader nulls the field is a new one built for the
                // passed activity.
                if (progressDialog == null)
                {
                    progressDialog = new ProgressDialog(activity);
                }
                // Any failure in showing is swallowed by the empty catch, so the caller gets no
                // sign that no loader appeared.
                progressDialog.Show();
                progressDialog.SetMessage(Message);
                progressDialog.SetCancelable(false);

            }
            catch
            {
            }
        }

        public static void HideLoader()
        {
            try
            {
                // Cancel, Dismiss and Dispose run in order, then the field is cleared so
                // ShowLoader starts fresh. With no loader held, the first call throws on the null
                // field and the empty catch swallows it, so a second call does nothing.
                progressDialog.Cancel();
                progressDialog.Dismiss();
                progressDialog.Dispose();
                progressDialog = null;
            }
            catch
            {
            }
        }



        public static void ShowAlert(Activity activity, string textmessage, string texttitle)
        {

            // Inflates custom_alert and wires its OK button to dismiss. RequestFeature comes
            // before the view is set and the dialog shown, because Android accepts window features
            // only before content is added.
            View view = activity.LayoutInflater.Inflate(Resource.Layout.custom_alert, null);
            AlertDialog builder = new AlertDialog.Builder(activity).Create();

            builder.Window.RequestFeature(WindowFeatures.NoTitle);
            builder.Window.SetTitleColor(Color.Red);
            builder.SetView(view);
            // Touching outside does not close it; the OK button or the back key does.
            builder.SetCanceledOnTouchOutside(false);
            TextView textTitle = view.FindViewById<TextView>(Resource.Id.textTitle);
            TextView textMessage = view.FindViewById<TextView>(Resource.Id.textMessage);
            textTitle.Text = texttitle;

            textMessage.Text = textmessage;
            Button buttonYes = view.FindViewById<Button>(Resource.Id.buttonOk);
            buttonYes.Click += (sender, e) =>
            {
                builder.Dismiss();
            };
            builder.Show();
        }

        public static void ShowAlertInfo(Activity activity, string textmessage, string texttitle)
        {

            View view = activity.LayoutInflater.Inflate(Resource.Layout.custom_alert_info, null);
            AlertDialog builder = new AlertDialog.Builder(activity).Create();

            builder.Window.RequestFeature(WindowFeatures.NoTitle);
            // Same flow as ShowAlert with the custom_alert_info layout, a drawable window
            // background, and a close image in place of a button.
            builder.Window.SetBackgroundDrawable(activity.GetDrawable(Resource.Drawable.edittext_rect_white_one));
            builder.Window.SetTitleColor(Color.Red);
            builder.SetView(view);
            builder.SetCanceledOnTouchOutside(false);
            TextView textTitle = view.FindViewById<TextView>(Resource.Id.textTitle);
            TextView textMessage = view.FindViewById<TextView>(Resource.Id.textMessage);
            textTitle.Text = texttitle;

            textMessage.Text = textmessage;
            ImageView buttonYes = view.FindViewById<ImageView>(Resource.Id.iv_close);
            buttonYes.Click += (sender, e) =>
            {
                builder.Dismiss();
            };
            builder.Show();
        }

        public static void ShowListSearchOptionDialog(AndroidX.Fragment.App.Fragment fragment, List<string> nameList, List<string> nameListAll, string hintText, TextView textView, int type)
        {



            // Builds a searchable team picker. The fragment must be a SelectTeamFragment: the code
            // casts it repeatedly and reads its lstTeam and allListTeam lists, so any other
            // fragment throws InvalidCastException.
            View view = fragment.Activity.LayoutInflater.Inflate(Resource.Layout.caldavio_list_search_view, null);
            AlertDialog builder = new AlertDialog.Builder(fragment.Activity).Create();

            builder.Window.RequestFeature(WindowFeatures.NoTitle);
            builder.SetView(view);
            // Unlike the other alerts, touching outside cancels this one and leaves the selection
            // unchanged.
            builder.SetCanceledOnTouchOutside(true);
            EditText etSearchText = view.FindViewById<EditText>(Resource.Id.searchEditText);

            RecyclerView recyclerView = view.FindViewById<RecyclerView>(Resource.Id.rcv_caldavio_list);
            AndroidX.RecyclerView.Widget.LinearLayoutManager llm = new AndroidX.RecyclerView.Widget.LinearLayoutManager(fragment.Activity);
            recyclerView.SetLayoutManager(llm);
            AndroidX.RecyclerView.Widget.DividerItemDecoration dividerItemDecoration = new AndroidX.RecyclerView.Widget.DividerItemDecoration(fragment.Context, llm.Orientation);
            recyclerView.AddItemDecoration(dividerItemDecoration);


            // The adapter starts on the fragment's current lstTeam. Click positions index
            // adapter._items, so the picked name is matched back to lstTeam by text, not by
            // position.
            ShowListSearchOptionAdapter adapter = new ShowListSearchOptionAdapter(fragment, ((SelectTeamFragment)fragment).lstTeam);

            // Captured by both handlers: it becomes true once a search of three or more characters
            // swaps in the full list, and stays true for the rest of this dialog.
            bool isAll = false;
            adapter.ItemClick += delegate (object sender, int position)
            {
                // For every type the picked name goes into the TextView first; only the two team
                // codes also update shared state.
                textView.Text = adapter._items[position].name;
                if (type == clsCommon.SELECT_AWAY_TEAM) {
                    clsCommon.SelectedAwayTeam = adapter._items[position].name;
                    
                    // Scans lstTeam for the same name and stores its index and object; with
                    // duplicate names the loop keeps going, so the last match wins.
                    for (int i = 0; i < ((SelectTeamFragment)fragment).lstTeam.Count; i++)
                    {
                        if (((SelectTeamFragment)fragment).lstTeam[i].name == adapter._items[position].name)
                        {
                            ((SelectTeamFragment)fragment).AwayTeamSelectedIndex = i;
                            if (isAll)
                            {
                                ((SelectTeamFragment)fragment).AwayTeamObj = ((SelectTeamFragment)fragment).allListTeam[i];
                            }
                            else
                            {
                                ((SelectTeamFragment)fragment).AwayTeamObj = ((SelectTeamFragment)fragment).lstTeam[i];
                            }
                        }
                    }
                }
                else if(type == clsCommon.SELECT_HOME_TEAM)
                {
                    // Mirror of the away branch, writing the home-team name, index and object.
                    clsCommon.SelectedHomeTeam = adapter._items[position].name;
                    
                    for (int i = 0; i < ((SelectTeamFragment)fragment).lstTeam.Count; i++)
                    {
                        if (((SelectTeamFragment)fragment).lstTeam[i].name == adapter._items[position].name)
                        {
                            ((SelectTeamFragment)fragment).HomeTeamSelectedIndex = i;
                            if (isAll)
                            {
                                ((SelectTeamFragment)fragment).HomeTeamObj = ((SelectTeamFragment)fragment).allListTeam[i];
                            }
                            else
                            {
                                ((SelectTeamFragment)fragment).HomeTeamObj = ((SelectTeamFragment)fragment).lstTeam[i];
                            }
                        }
                    }
                }
                
                
                // Any pick closes the picker.
                builder.Dismiss();
            };

            recyclerView.SetAdapter(adapter);

            etSearchText.AfterTextChanged += (s, e) =>
            {
                // Three or more characters, when a full list exists, switch the dialog to the full
                // list: the fragment's lstTeam is replaced by allListTeam, and that replacement
                // stays on the fragment after the dialog closes. Shorter text only filters
                // whatever the adapter already holds.
                if (e.Editable.Length() > 2 && nameListAll.Count > 0)
                {

                    isAll = true;
                    nameList = nameListAll;
                    ((SelectTeamFragment)fragment).lstTeam = ((SelectTeamFragment)fragment).allListTeam;
                    adapter.setSearchData(((SelectTeamFragment)fragment).allListTeam);
                    adapter.NotifyDataSetChanged();
                    // Filtering runs after the data swap and refresh, so the query applies to the
                    // full list.
                    adapter.Filter.InvokeFilter(e.Editable);
                }
                else
                {
                    adapter.Filter.InvokeFilter(e.Editable);
                }
            };

            builder.Show();
        }

        /// <summary>
        /// For generic dialogs
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="textmessage"></param>
        /// <param name="texttitle"></param>
        public static void ShowAlertLogin(Activity activity, string textmessage, string texttitle)
        {

            // Two-button alert: OK only dismisses, while Close dismisses, starts LandingActivity
            // as a new task and finishes the current activity. Any error on that path is
            // swallowed.
            View view = activity.LayoutInflater.Inflate(Resource.Layout.custom_alert_login, null);
            AlertDialog builder = new AlertDialog.Builder(activity).Create();

            builder.Window.RequestFeature(WindowFeatures.NoTitle);
            builder.Window.SetTitleColor(Color.Red);
            builder.SetView(view);
            builder.SetCanceledOnTouchOutside(false);
            TextView textTitle = view.FindViewById<TextView>(Resource.Id.textTitle);
            TextView textMessage = view.FindViewById<TextView>(Resource.Id.textMessage);
            textTitle.Text = texttitle;

            textMessage.Text = textmessage;
            Button buttonYes = view.FindViewById<Button>(Resource.Id.buttonOk);
            buttonYes.Click += (sender, e) =>
            {
                builder.Dismiss();
            };

            Button buttonNo = view.FindViewById<Button>(Resource.Id.buttonClose);
            buttonNo.Click += (sender, e) =>
            {
                try
                {
                    builder.Dismiss();
                    Intent intent = new Intent(activity, typeof(LandingActivity));
                    // SetFlags replaces any flags already on the intent with NewTask alone.
                    intent.SetFlags(ActivityFlags.NewTask);
                    activity.StartActivity(intent);
                    activity.Finish();
                }
                catch{}
            };

            builder.Show();
        }
        public static void ShowAlertUpgrade(Activity activity, string textmessage, string texttitle)
        {

            // Reuses the login alert layout, but here Close swaps UpdateFinalFragment into
            // frameLayout and adds it to the back stack, so Back returns to the previous screen.
            // The activity must be an AppCompatActivity with a frameLayout container; otherwise
            // the as-cast gives null and the thrown exception is swallowed.
            View view = activity.LayoutInflater.Inflate(Resource.Layout.custom_alert_login, null);
            AlertDialog builder = new AlertDialog.Builder(activity).Create();

            builder.Window.RequestFeature(WindowFeatures.NoTitle);
            builder.Window.SetTitleColor(Color.Red);
            builder.SetView(view);
            builder.SetCanceledOnTouchOutside(false);
            TextView textTitle = view.FindViewById<TextView>(Resource.Id.textTitle);
            TextView textMessage = view.FindViewById<TextView>(Resource.Id.textMessage);
            textTitle.Text = texttitle;

            textMessage.Text = textmessage;
            Button buttonYes = view.FindViewById<Button>(Resource.Id.buttonOk);
            buttonYes.Click += (sender, e) =>
            {
                builder.Dismiss();
            };

            Button buttonNo = view.FindViewById<Button>(Resource.Id.buttonClose);
            buttonNo.Click += (sender, e) =>
            {
                try
                {
                    builder.Dismiss();
                    var ft = (activity as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager.BeginTransaction();
                    ft.Replace(Resource.Id.frameLayout, new UpdateFinalFragment());
                    ft.AddToBackStack(null);
                    ft.Commit();
                }
                catch { }
            };

            builder.Show();
        }
        public static void ShowAlertNewUpgrade(Activity activity, string textmessage, string texttitle)
        {

            // Behaves like ShowAlertUpgrade with the custom_new_features layout, which must define
            // the same view IDs; FindViewById returns null for a missing ID and the setup then
            // throws.
            View view = activity.LayoutInflater.Inflate(Resource.Layout.custom_new_features, null);
            AlertDialog builder = new AlertDialog.Builder(activity).Create();

            builder.Window.RequestFeature(WindowFeatures.NoTitle);
            builder.Window.SetTitleColor(Color.Red);
            builder.SetView(view);
            builder.SetCanceledOnTouchOutside(false);
            TextView textTitle = view.FindViewById<TextView>(Resource.Id.textTitle);
            TextView textMessage = view.FindViewById<TextView>(Resource.Id.textMessage);
            textTitle.Text = texttitle;

            textMessage.Text = textmessage;
            Button buttonYes = view.FindViewById<Button>(Resource.Id.buttonOk);
            buttonYes.Click += (sender, e) =>
            {
                builder.Dismiss();
            };

            Button buttonNo = view.FindViewById<Button>(Resource.Id.buttonClose);
            buttonNo.Click += (sender, e) =>
            {
                try
                {
                    builder.Dismiss();
                    var ft = (activity as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager.BeginTransaction();
                    ft.Replace(Resource.Id.frameLayout, new UpdateFinalFragment());
                    ft.AddToBackStack(null);
                    ft.Commit();
                }
                catch { }
            };

            builder.Show();
        }

        public static void ShowKeyboard(View pView, Activity activity)
        {
            // Focus is requested first so the input method has a target view; then the keyboard is
            // requested in two ways, both with forced flags.
            pView.RequestFocus();
            Android.Views.InputMethods.InputMethodManager imm = activity.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            imm.ShowSoftInput(pView, Android.Views.InputMethods.ShowFlags.Forced);
            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
        }

        public static void HideKeyboard(View pView, Activity activity)
        {
            Android.Views.InputMethods.InputMethodManager imm = activity.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            // Hides by the view's window token, so any view attached to the current window works;
            // flags 0 adds no extra conditions.
            imm.HideSoftInputFromWindow(pView.WindowToken, 0);
        }

        #endregion




        public static void ResetAllData()
        {
            // Clears the match selection strings and the main images; SelectedDateTime, the
            // teamsheet fields, the result fields and the player-of-the-match fields are left as
            // they are.
            SelectedGame = "";
            SelectedCountry = "";
            SelectedLeague = "";

            SelectedGameID = "";
            SelectedCountryID = "";
            SelectedLeagueID = "";

            SelectedHomeTeam = "";
            SelectedAwayTeam = "";
            SelectedDate = "";
            SelectedTime = "";
            CustomText = "";

            SelectedBackground = null;
            SelectedHomebadge = null;
            SelectedAwaybadge = null;
            SelectedLogo = null;
            SelectedSportsLogo = null;
            SelectedLeagueBackground = null;
        }
        /// <summary>
        ///     Builds a path in the camera folder to save a cropped image to
        /// </summary>
        /// <returns></returns>
        public static string SavedImagePath()
        {
            try
            {

                // Returns a path under the public DCIM folder of the form
                // Camera/yyyyMMddHHmmss.jpg. Only the DCIM root is created here, and two calls
                // within the same second return the same path. On any exception it logs the
                // message and returns an empty string.
                string root = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath;
                if (!Directory.Exists(root))
                {
                    Directory.CreateDirectory(root);
                }
                string fileName = "Camera/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
                return System.IO.Path.Combine(root, fileName);

            }
            catch (Exception ex)
            {
                Log.Debug("SaveToGalary", ex.Message);
                return "";
            }
        }

        public static Bitmap StringToBitMap(string encodedString)
        {
            try
            {
                // Decodes a Base64 string back into a bitmap; invalid Base64 throws inside the try
                // and returns null instead of reaching the caller.
                byte[] encodeByte = Base64.Decode(encodedString, Base64Flags.Default);
                return BitmapFactory.DecodeByteArray(encodeByte, 0, encodeByte.Length);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public static string BitMapToString(Bitmap bitmap)
        {
            MemoryStream mStream = new MemoryStream();
            var jEncoder = new Java.IO.ByteArrayOutputStream();
            // Encodes as JPEG at quality 100, which is still lossy and drops transparency;
            // BitmapToBase64 uses PNG instead. A null bitmap throws here.
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, mStream);
            byte[] myByteArray = mStream.ToArray();
            
            return Base64.EncodeToString(myByteArray, Base64Flags.Default);
        }

        public static void DelayClick(ImageView obj)
        {
            // Only sets Clickable back to true after 2000 ms; any blocking in between depends on
            // the caller having set it false first. new Handler() binds to the calling thread's
            // looper, so this must run on a looper thread such as the UI thread.
            Handler handler = new Handler();
            Action action = () =>
            {
                obj.Clickable = true;
            };
            handler.PostDelayed(action, 2000);
        }

        public static void DelayClick(Button obj)
        {
            // Same 2000 ms re-enable for a Button.
            Handler handler = new Handler();
            Action action = () =>
            {
                obj.Clickable = true;
            };
            handler.PostDelayed(action, 2000);
        }

        public static void DelayClick(RelativeLayout obj)
        {
            // Same 2000 ms re-enable for a RelativeLayout.
            Handler handler = new Handler();
            Action action = () =>
            {
                obj.Clickable = true;
            };
            handler.PostDelayed(action, 2000);
        }

        public static void DelayClick(LinearLayout obj)
        {
            // Same 2000 ms re-enable for a LinearLayout.
            Handler handler = new Handler();
            Action action = () =>
            {
                obj.Clickable = true;
            };
            handler.PostDelayed(action, 2000);
        }

        public static Bitmap Base64ToBitmap(string base64String)
        {

            // Unlike StringToBitMap, nothing is caught: invalid Base64 throws to the caller, and
            // bytes that are not an image give null from DecodeByteArray.
            byte[] encodeByte = Base64.Decode(base64String, Base64Flags.Default);
            return BitmapFactory.DecodeByteArray(encodeByte, 0, encodeByte.Length);
        }
        public static string BitmapToBase64(Bitmap bitmap)
        {
            // PNG is lossless at any quality and keeps alpha; a null bitmap yields an empty string
            // rather than throwing.
            if (bitmap != null)
            {
                MemoryStream mStream = new MemoryStream();
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, mStream);
                byte[] myByteArray = mStream.ToArray();
                return Base64.EncodeToString(myByteArray, Base64Flags.Default);
            }
            return "";
        }

        public static Bitmap getRoundedShape(Bitmap scaleBitmapImage)
        {
            try
            {

                // The starting values of 100 are always replaced: the target becomes a square
                // whose side is the shorter image side.
                int targetWidth = 100;
                int targetHeight = 100;
                if (scaleBitmapImage.Width < scaleBitmapImage.Height)
                {
                    targetWidth = scaleBitmapImage.Width;
                    targetHeight = scaleBitmapImage.Width;
                }
                else
                {
                    targetWidth = scaleBitmapImage.Height;
                    targetHeight = scaleBitmapImage.Height;
                }

                Bitmap targetBitmap = Bitmap.CreateBitmap(targetWidth, targetHeight, Bitmap.Config.Argb8888);

                Canvas canvas = new Canvas(targetBitmap);
                Android.Graphics.Path path = new Android.Graphics.Path();
                // The clip circle is centred at (side-1)/2 with radius side/2, so a 100 px square
                // gets its centre at 49.5 and a radius of 50.
                path.AddCircle(((float)targetWidth - 1) / 2,
                    ((float)targetHeight - 1) / 2,
                    (Math.Min(((float)targetWidth),
                    ((float)targetHeight)) / 2),
                    Android.Graphics.Path.Direction.Ccw);

                canvas.ClipPath(path);
                // The whole source is drawn into the square, so a non-square image is squeezed
                // rather than cropped: 200x100 becomes 100x100 with the width halved.
                canvas.DrawBitmap(scaleBitmapImage,
                    new Rect(0, 0, scaleBitmapImage.Width,
                    scaleBitmapImage.Height),
                    new Rect(0, 0, targetWidth, targetHeight), null);

                return targetBitmap;
            }
            catch
            {
                // Any failure, including a null input, returns null.
                return null;
            }
        }


        public static Bitmap ImageCompressor(Stream bitmapBytes)
        {
            // The whole stream is decoded at full size before any scaling, so the full bitmap is
            // in memory at this point.
            Bitmap bitmap = BitmapFactory.DecodeStream(bitmapBytes);
            int actualHeight = bitmap.Height;
            int actualWidth = bitmap.Width;

            float imgRatio = 1;


            // Only images with both sides over 512 are scaled down. The ratio is taken from the
            // shorter side, so the shorter side ends at 512 and the longer side stays above it.
            // For 2048x1024, the ratio is 1024/512 = 2 and the result is 1024x512. Other images
            // keep ratio 1, and an unchanged-size copy is still made.
            if (actualHeight > 512 && actualWidth > 512)
            {
                if (actualWidth > actualHeight)
                    imgRatio = actualHeight / (float)512;
                else
                    imgRatio = actualWidth / (float)512;

            }


            // For 1000x700 the ratio is 700/512, about 1.367, so the height becomes 512 and the
            // width becomes 1000/1.367, about 731.4, which rounds to 731.
            int height = Java.Lang.Math.Round((float)actualHeight / imgRatio);
            int width = Java.Lang.Math.Round((float)actualWidth / imgRatio);

            // false turns off filtering, so pixels are sampled without smoothing.
            Bitmap scaledBitmap = Bitmap.CreateScaledBitmap(bitmap, width, height, false);
            bitmap = null;


            return scaledBitmap;
        }


        public static void AskForRating(Context context)
        {
            // Button roles differ from their labels: the positive button is labelled Cancel and
            // does nothing, and the negative one, Rate it, opens the store page.
            AlertDialog.Builder alert = new AlertDialog.Builder(context);
            alert.SetTitle("Write Review");
            alert.SetIcon(Resource.Drawable.icon);
            alert.SetMessage("Thanks for using Social Sports Manager, If you are enjoying the app please take a minute to rate us.");
            alert.SetPositiveButton("Cancel", (senderAlert, e) => { });
            alert.SetNegativeButton("Rate it", (senderAlert, e) =>
            {
                var appPackageName = context.ApplicationContext.PackageName;

                // Tries the market: scheme first, which needs a store app to handle it;
                // ActivityNotFoundException falls back to the web listing for the same package
                // name.
                try
                {
                    context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + appPackageName)));
                }
                catch (ActivityNotFoundException anfe)
                {
                    context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + appPackageName)));
                }
            });
            alert.Show();

        }

        public static void AnotherDeviceLogin(Activity context)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(context);
            alert.SetTitle("Social Sports Manager");
            alert.SetIcon(Resource.Drawable.icon);
            alert.SetMessage("You are login into another device with same credentials.");
            alert.SetPositiveButton("Ok", (senderAlert, e) =>
            {
                Intent intent = new Intent(context, typeof(LoginActivity));
                // NewTask together with ClearTask empties the task's back stack, so LoginActivity
                // becomes the only screen; Finish then closes the passed activity too.
                intent.AddFlags(ActivityFlags.NewTask);
                intent.AddFlags(ActivityFlags.ClearTask);
                context.StartActivity(intent);
                context.Finish();
            });
            alert.Show();
        }

        public static void FollowUs(Context context)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetTitle("Follow");
            builder.SetIcon(Resource.Drawable.icon);
            builder.SetMessage("Please follow us on twitter to keep informed of new features and updates!");
            builder.SetPositiveButton("Follow", (c, ev) =>
            {
                try
                {
                    // Both buttons save IsFollowShow as yes, and here the save comes before the
                    // link is opened, so the choice is recorded even if no app can open it.
                    clsCommon.SaveString("IsFollowShow", "yes");
                    context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(clsCommon.Twitter_Url)));
                }
                catch (System.Exception except)
                {

                }
            });

            builder.SetNegativeButton("Cancel", (c, ev) => {
                clsCommon.SaveString("IsFollowShow", "yes");
            });
            builder.Show();
        }
        public static void UpgradeAlertShow(Context context)
        {
            // GetString returns empty for missing keys, so with neither key set the popup shows;
            // either flag set to exactly "true" suppresses it.
            if (!clsCommon.GetString("isPaid").Equals("true") && !clsCommon.GetString("DontShowAnyMoreForUpgrade").Equals("true"))
            {
                UpgradePopup(context);
            }
        }

        public static void UpgradePopup(Context context)
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(context);

                // Not now has an empty handler; pressing the button still closes the dialog.
                builder.SetNegativeButton("Not now", (s,ev)=>
                {

                });

                // Stores the flag UpgradeAlertShow checks, so the popup stays hidden until
                // ClearSession or RemoveData removes that key.
                builder.SetNeutralButton("Dont show this message again", (s, ev) =>
                {
                    clsCommon.SaveString("DontShowAnyMoreForUpgrade", "true");
                });
                builder.SetPositiveButton("Upgrade", (s, ev) =>
                {
                    try
                    {
                        // Needs an AppCompatActivity context with a frameLayout container; with
                        // any other context the as-cast gives null, the call throws, and the empty
                        // catch hides it.
                        var ft = (context as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager.BeginTransaction();
                        ft.Replace(Resource.Id.frameLayout, new UpdateFinalFragment());
                        ft.AddToBackStack(null);
                        ft.Commit();
                    }
                    catch
                    {

                    }
                });

                AlertDialog alert = builder.Create();
                alert.SetTitle("Upgrade");
                alert.SetMessage("Upgrade to Remove and Replace adverts");
                // With SetCancelable(false), Back and outside taps do not close it, so one of the
                // three buttons must be pressed.
                alert.SetCancelable(false);
                alert.Show();
            }
            catch
            {

            }
        }

        public static void SetCustomDrawableBackground(View view)
        {
            Color color;

            // Uses the stored colour when its key is non-empty, otherwise the default. The stored
            // value goes straight to ParseColor, so a malformed string throws here.
            if (!clsCommon.GetString(clsCommon.DEFAULT_COLOR).Equals(string.Empty))
            {
                color = Color.ParseColor(clsCommon.GetString(clsCommon.DEFAULT_COLOR));
            }
            else
            {
                color = Color.ParseColor(clsCommon.SET_DEFAULT_COLOR);
            }
            Color sColor = Color.ParseColor("#000000");
            
           
                GradientDrawable shape = new GradientDrawable();
                shape.SetShape(ShapeType.Rectangle);
                // The eight radii are four x/y pairs, one pair per corner, all 8 pixels; the
                // 1-pixel black stroke outlines the rounded rectangle.
                shape.SetCornerRadii(new float[] { 8, 8, 8, 8, 8, 8, 8, 8 });
                shape.SetColor(color);
                shape.SetStroke(1, sColor);

            // Assigning the new drawable replaces any background the view had.
            view.Background = shape;

        }


        public static string GetTeamNameFromFile(string team)
        {
            // Drops the last four characters, which fits a dot plus a three-letter extension, then
            // keeps the text after the last underscore: a_b_Team.png gives Team, and Team.png also
            // gives Team. A name shorter than four characters throws.
            team = team.Remove(team.Length - 4);
            string[] _tempTeams = team.Split("_");
            if (_tempTeams.Length > 1)
                return _tempTeams[_tempTeams.Length - 1];
            else
                return _tempTeams[0];
        }

        public static string GetTeamNameFromFile2(string _team)
        {
            // Strips any folder part first by keeping the text after the last slash, then applies
            // the same rule as GetTeamNameFromFile: dir/x_Team.png gives Team.
            string[] _tempTeams2 = _team.Split("/");

            string _team2 = _tempTeams2[_tempTeams2.Length - 1];

            _team2 = _team2.Remove(_team2.Length - 4);
            string[] _tempTeams = _team2.Split("_");
            if (_tempTeams.Length > 1)
                return _tempTeams[_tempTeams.Length - 1];
            else
                return _tempTeams[0];
        }
    }
}
