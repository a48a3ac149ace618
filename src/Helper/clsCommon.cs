/*
 * Gives code in CALDAVIO.Helper the names it uses from CALDAVIO.clsCommon: every property and
 * method here forwards to the member of the same name there and keeps no state of its own. Reads
 * and writes through either class therefore see the same values.
 */
using Android.App;
using Android.Graphics;
using Android.Views;

namespace CALDAVIO.Helper
{
    public static class clsCommon
    {
        /// <summary>
        /// A copy of CALDAVIO.clsCommon.InputBoxFor. Its members map across by number, not by name.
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
        /// The cast goes by underlying value. HomeTeamName (0) maps to member 0 of the other enum
        /// and VsName (8) to member 8, so reordering or inserting in either enum silently changes
        /// the mapping.
        /// </summary>
        public static InputBoxFor CurrentInputBoxFor
        {
            get => (InputBoxFor)CALDAVIO.clsCommon.CurrentInputBoxFor;
            set => CALDAVIO.clsCommon.CurrentInputBoxFor = (CALDAVIO.clsCommon.InputBoxFor)value;
        }

        /// <summary>
        /// Each setter writes straight through. Setting Base_URL here changes it for every caller
        /// of CALDAVIO.clsCommon.
        /// </summary>
        public static string APIKEY { get => CALDAVIO.clsCommon.APIKEY; set => CALDAVIO.clsCommon.APIKEY = value; }
        public static string Base_URL { get => CALDAVIO.clsCommon.Base_URL; set => CALDAVIO.clsCommon.Base_URL = value; }
        public static string DEVICE_TOKEN { get => CALDAVIO.clsCommon.DEVICE_TOKEN; set => CALDAVIO.clsCommon.DEVICE_TOKEN = value; }
        public static string UserIDString { get => CALDAVIO.clsCommon.UserIDString; set => CALDAVIO.clsCommon.UserIDString = value; }
        public static string CaldavioBranding { get => CALDAVIO.clsCommon.CaldavioBranding; set => CALDAVIO.clsCommon.CaldavioBranding = value; }
        public static string CaldavioAdverts { get => CALDAVIO.clsCommon.CaldavioAdverts; set => CALDAVIO.clsCommon.CaldavioAdverts = value; }
        public static string TwitterHandle { get => CALDAVIO.clsCommon.TwitterHandle; set => CALDAVIO.clsCommon.TwitterHandle = value; }
        public static string DEFAULT_BACKGROUND { get => CALDAVIO.clsCommon.DEFAULT_BACKGROUND; set => CALDAVIO.clsCommon.DEFAULT_BACKGROUND = value; }
        public static string DEFAULT_COLOR { get => CALDAVIO.clsCommon.DEFAULT_COLOR; set => CALDAVIO.clsCommon.DEFAULT_COLOR = value; }
        public static string SET_DEFAULT_COLOR { get => CALDAVIO.clsCommon.SET_DEFAULT_COLOR; set => CALDAVIO.clsCommon.SET_DEFAULT_COLOR = value; }
        public static string SQUAD_ON_KEY { get => CALDAVIO.clsCommon.SQUAD_ON_KEY; set => CALDAVIO.clsCommon.SQUAD_ON_KEY = value; }
        public static string TimezoneId { get => CALDAVIO.clsCommon.TimezoneId; set => CALDAVIO.clsCommon.TimezoneId = value; }

        /// <summary>
        /// Callers pass a key, for example the value of UserIDString, and get back the stored
        /// value.
        /// </summary>
        public static string GetString(string key)
        {
            return CALDAVIO.clsCommon.GetString(key);
        }

        /// <summary>
        /// A separate forwarder to CALDAVIO.clsCommon.GetString2, which may differ from GetString.
        /// </summary>
        public static string GetString2(string key)
        {
            return CALDAVIO.clsCommon.GetString2(key);
        }

        public static void SaveString(string key, string value)
        {
            CALDAVIO.clsCommon.SaveString(key, value);
        }

        /// <summary>
        /// This and BitMapToString convert in the two directions between a Bitmap and its string
        /// form.
        /// </summary>
        public static Bitmap StringToBitMap(string encodedString)
        {
            return CALDAVIO.clsCommon.StringToBitMap(encodedString);
        }

        public static string BitMapToString(Bitmap bitmap)
        {
            return CALDAVIO.clsCommon.BitMapToString(bitmap);
        }

        /// <summary>
        /// Each ShowLoader call should be matched by a HideLoader call on every outcome, as the
        /// image search dialog does on both success and failure.
        /// </summary>
        public static void ShowLoader(Activity activity, string Message = "Processing...")
        {
            CALDAVIO.clsCommon.ShowLoader(activity, Message);
        }

        public static void HideLoader()
        {
            CALDAVIO.clsCommon.HideLoader();
        }

        /// <summary>
        /// All three alert forwarders take the message before the title.
        /// </summary>
        public static void ShowAlert(Activity activity, string textmessage, string texttitle)
        {
            CALDAVIO.clsCommon.ShowAlert(activity, textmessage, texttitle);
        }

        public static void ShowAlertInfo(Activity activity, string textmessage, string texttitle)
        {
            CALDAVIO.clsCommon.ShowAlertInfo(activity, textmessage, texttitle);
        }

        public static void ShowAlertUpgrade(Activity activity, string textmessage, string texttitle)
        {
            CALDAVIO.clsCommon.ShowAlertUpgrade(activity, textmessage, texttitle);
        }

        /// <summary>
        /// Both keyboard forwarders take the view first and the activity second.
        /// </summary>
        public static void ShowKeyboard(View pView, Activity activity)
        {
            CALDAVIO.clsCommon.ShowKeyboard(pView, activity);
        }

        public static void HideKeyboard(View pView, Activity activity)
        {
            CALDAVIO.clsCommon.HideKeyboard(pView, activity);
        }
    }
}
