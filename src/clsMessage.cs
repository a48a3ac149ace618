/*
 * Holds the user-facing text of the app as public static string fields in one static class, so
 * that other code can show a message by naming its field instead of repeating the literal.
 * Messages cover login and sign-up validation, connectivity and timeout alerts, confirmations,
 * upgrade prompts and descriptions of paid features. The fields are neither const nor readonly, so
 * each read returns the current value and an assignment anywhere changes the text everywhere it is
 * shown. No field depends on another, so there is no order of use.
 */
using Android.App;
using SQLite;
using System.Linq;

namespace CALDAVIO
{
   /// <summary>
   /// Static, so it cannot be instantiated; every field is read directly as clsMessage.FieldName.
   /// </summary>
   public static class clsMessage
    {
        public static string Processing = "Processing...";
        public static string Enter_FullName = "Please enter your full name";
        public static string Enter_UserName = "Please enter your user name";
        public static string Enter_Password = "Please enter your password";
        public static string Enter_Email = "Please enter your email address";
        /// <summary>
        /// The text names a minimum of eight characters, so any length check that shows this
        /// message has to use the same number for the two to agree.
        /// </summary>
        public static string Password_Length = "Password length should be minimum 8 characters";
        public static string Enter_CompanyName = "Please enter your company name";
        public static string Enter_PhoneNumber = "Please enter your valid phone number";
        public static string Enter_Confirm_Password = "Please enter confirm password";
        public static string Password_Confirm_Password_Same = "Password and confirm password should be same";
        public static string Invalid_username_or_password = "Invalid username or password";
        public static string Internet_Not_Available = "Please check device Internet and try again !!!";
        /// <summary>
        /// Unlike the plain alert before it, this text is a yes/no question, so it fits a
        /// confirmation dialog where the answer decides whether an upload continues over mobile
        /// data.
        /// </summary>
        public static string WIFI_Not_Available = "WIFI is not available, would you like to continue this upload using the mobile data option?";
        /// <summary>
        /// This and TimeOut_Alert2 are two separate texts for problems with a server response: one
        /// generic and one about the response format.
        /// </summary>
        public static string TimeOut_Alert = "we are experiencing some issues";
        public static string TimeOut_Alert2 = "The response may not be in correct format";
        public static string Enter_Valid_Email = "Please enter valid email id";
        public static string Logout_Confirmation = "Are you sure you want to logout?";
        public static string NO_DATA = "No data found";
        /// <summary>
        /// Need_To_Login_Upgrade and Need_To_Login differ only in the space after the line break
        /// and the casing of the login wording. The \n escape puts the question on its own line
        /// when the text is displayed.
        /// </summary>
        public static string Need_To_Login_Upgrade = "To use this feature you need to login. \n Would you like to login now?";
        public static string Need_To_Login = "To use this feature you need to login. \nWould you like to Log In now?";
        public static string Need_To_Login_Timezone = "To adjust your Time Zone please  login. Would you like to log in now?";
        public static string Enter_Text = "Please enter some text";
        public static string HomeTeam_AwayTeam_Should_Different = "Home Team and Away Team should be different";
        public static string Enter_HomeTeam_Name = "Please enter Home Team name";
        public static string Enter_AwayTeam_Name = "Please enter Away Team name";
        public static string Select_HomeTeam = "Please select Home Team";
        public static string Select_AwayTeam = "Please select Away Team";
        public static string Enter_Date = "Please enter sport's date";
        public static string Enter_Time = "Please enter sport's time";
        public static string Select_Home_badge = "Please select Home Team badge";
        public static string Select_Away_badge = "Please select Away Team badge";
        public static string Successfully_Save_Image_Gallery = "Image Saved to your Gallery";
        public static string Schedule_Success = "Your post has been scheduled successfully";
        public static string Setting_Save_Success = "Successfully saved your settings.";
        public static string Generic_Failed = "Failed To Save.";
        public static string Subscription_Success = "Your subscription successfully completed.";
        public static string Hashtag_Clipboard_Copy = "Caption Copied to Clipboard";
        public static string Need_to_Upgrade = "To use this feature you need to upgrade your profile. You want to upgrade now?";
        /// <summary>
        /// Need_to_Upgrade asks a yes/no question. This text and the premium variant instead point
        /// the user to an Upgrade choice, so they suit a dialog that offers that option.
        /// </summary>
        public static string Need_to_Upgrade_new = "You must upgrade your profile to use this feature.\nSelect Upgrade to view packages.";
        public static string Need_to_Upgrade_Premium = "You must upgrade your profile to premium to use this feature.\nSelect Upgrade to view packages.";
		public static string TOO_LARGE_PICTURE = "Picture is too large please choose a smaller image";
		public static string UNABLE_TO_SAVE = "Unable to save picture";
		public static string UNABLE_TO_CAPTURE = "Unable to capture picture";
		public static string LINK_YOUR_TWITTER = "Click here to link your twitter account";
		public static string Custom_background_info = "Ability to upload your own personalised backgrounds to the images created in the Calendar and Template Features.";
		/// <summary>
		/// Each \n\n pair leaves a blank line, so the text displays as six separate paragraphs,
		/// with the last line in brackets qualifying the twitter feature.
		/// </summary>
		public static string Create_profile_info = "Automatically adds your logo or picture to each image you share.\n\nAutomatically adds your personalised text to each image you share.\n\nAutomatically adds your personalised caption to each post you share.\n\nAutomatically adds the fixture details as # hash tags to your caption.\n\nAutomatically adds teams & leagues twitter @names to the caption.\n(If the twitter names are in the database)";
		/// <summary>
		/// The text is identical to Save_Your_Team further down, so editing one leaves the other
		/// unchanged.
		/// </summary>
		public static string Save_your_team_info = "Ability to save your Team Players names in the Team Sheet Feature, allowing you to select which names will automatically be added to the team sheet.";
		public static string Remove_caldavio_branding_info = "Ability to turn off the Social Sports Manager branding from the images you share.";
		public static string Remove_adverts_info = "Gives you the ability to remove adverts that are placed on the images you share.";
		/// <summary>
		/// The same app name is also written as literal text inside Remove_caldavio_branding_info
		/// and CALDAVIO_share_notice, so a rename means editing all three strings.
		/// </summary>
		public static string CALDAVIO_head_popup = "Social Sports Manager";
		public static string CALDAVIO_email_reset = "Please check your email inbox for password reset link.";
		public static string CALDAVIO_share_notice = "I take full responsibility for any image uploaded and published. Social Sports Manager will not be held responsible for any copyright infringements or offence which may occur.";
		public static string Fav_Need_to_Upgrade = "If you want to manage your favourite leagues then you have to login first. Do you want to login now?";
		public static string Save_Your_Team = "Ability to save your Team Players names in the Team Sheet Feature, allowing you to select which names will automatically be added to the team sheet.";
        /// <summary>
        /// A 15:2 ratio means the width is 7.5 times the height: for example, a banner 1500 pixels
        /// wide should be 200 pixels high. The centre slot asks for a 1:1 image instead.
        /// </summary>
        public static string Adv_image_size_alert_message = "Please make sure you are uploading 15:2 ratio advertisement image size for Bottom and Top Advertisement . For Center advertisement Please upload a square image";

    }
}
