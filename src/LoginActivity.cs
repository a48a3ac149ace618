/*
 * Drives the sign-in screen: it checks the username and password, passes them to clsLogin behind a
 * loader, and takes the outcome in LoginReturn, LoginFailed or LoginFailedNotFound. On success
 * LoginReturn stores the user's details and up to three advert image names. GetImageBitmapFromUrl
 * then downloads each named image one at a time. SaveBitmapAndSave writes each image into the
 * cache directory and records its path in the default shared preferences before
 * NavigationDrawerActivity opens. A forgot-password dialog follows the same loader-and-callback
 * pattern with clsForgotPassword and the two ForgotPassword methods. The prefs field set in
 * OnCreate must exist before any image is saved.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using System;
using System.IO;
using System.Net;

namespace CALDAVIO
{
    /// <summary>
    /// Portrait is fixed and size and orientation changes are listed as handled, so those changes
    /// do not recreate the activity and reset its fields.
    /// </summary>
    [Activity(Label = "CALDAVIO", MainLauncher = false, Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation), ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden)]
    public class LoginActivity : BaseActivity
    {
        #region OnCreate For Initialize All XmlFile Controls And Declared Object.
        //Declare Layout Control 
        private EditText et_password;
        private EditText et_username;
        private TextView tv_forget_password;
        private TextView tv_not_registered;
        private Button btn_login;

        /// <summary>
        /// Image names for the three advert slots, where empty means nothing is left to fetch. They
        /// stay non-null because LoginReturn copies only non-null values, and the all-empty test in
        /// GetImageBitmapFromUrl compares against "" and depends on that.
        /// </summary>
        private string adPos1 = "";
        private string adPos2 = "";
        private string adPos3 = "";

        /// <summary>
        /// Default shared preferences, assigned in OnCreate. saveTVSharedPreference writes through
        /// this field, so it must be set before any advert image is saved.
        /// </summary>
        private ISharedPreferences prefs;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.login_activity);

            prefs = PreferenceManager.GetDefaultSharedPreferences(this);

            Window.AddFlags(WindowManagerFlags.Fullscreen);

            //Set The Layout Controls ID With  Xml File
            et_password = (EditText)FindViewById(Resource.Id.et_password);
            et_username = (EditText)FindViewById(Resource.Id.et_username);
            tv_forget_password = (TextView)FindViewById(Resource.Id.tv_forget_password);
            tv_not_registered = (TextView)FindViewById(Resource.Id.tv_not_registered);
             TextView tv_signup = (TextView)FindViewById(Resource.Id.tv_signup);
            tv_signup.PaintFlags = PaintFlags.UnderlineText;

            //If Click on Login/Signup
            tv_signup.Click += delegate
            {
                // Finish removes the login screen so back from LandingActivity does not return
                // here.
                StartActivity(typeof(LandingActivity));
                Finish();
            };

            TextView tv_credits = (TextView)FindViewById(Resource.Id.tv_credits);
            tv_credits.PaintFlags = PaintFlags.UnderlineText;
            tv_credits.Click += delegate
            {
                // Opens NavigationDrawerActivity directly and finishes, with no credential check
                // on this path.
                StartActivity(typeof(NavigationDrawerActivity));
                Finish();
            };

            //If Click on Forget Password
            tv_forget_password.Click += delegate
            {
                // A new dialog and view are built on each click, so the handlers attached below
                // are never added twice to the same view.
                View dialogView = LayoutInflater.Inflate(Resource.Layout.forgetpassworddialog, null);
                AlertDialog builder = new AlertDialog.Builder(this).Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.Window.SetTitleColor(Android.Graphics.Color.Red);
                builder.SetView(dialogView);
                builder.SetCanceledOnTouchOutside(false);
                EditText et_emailid = dialogView.FindViewById<EditText>(Resource.Id.et_emailid);

                ImageButton btn_close = dialogView.FindViewById<ImageButton>(Resource.Id.btn_close);
                btn_close.Click += (b, c) =>
                {
                    // The keyboard is hidden from the e-mail field first so it does not stay open
                    // after the dialog is gone.
                    clsCommon.HideKeyboard(et_emailid, this);
                    builder.Dismiss();
                };

                Button btn_submit = dialogView.FindViewById<Button>(Resource.Id.btn_verify);
                btn_submit.Click += (b, c) =>
                {
                    // Empty input is caught before the format check so each case gets its own
                    // alert. The dialog stays open on either alert so the address can be
                    // corrected.
                    if (!string.IsNullOrEmpty(et_emailid.Text))
                    {
                        if (clsCommon.IsValidEmail(et_emailid.Text))
                        {
                            // The dialog closes before the request starts. The loader shown next
                            // is hidden only in ForgotPasswordReturn or ForgotPasswordFailed.
                            builder.Dismiss();
                            ShowLoader("Processing...");
                            clsForgotPassword objClsForgotPassword = new clsForgotPassword(et_emailid.Text, this);
                            objClsForgotPassword.callForgotPassword();
                            objClsForgotPassword = null;
                        }
                        else
                        {
                            clsCommon.ShowAlert(this, clsMessage.Enter_Valid_Email, clsMessage.CALDAVIO_head_popup);
                        }
                    }
                    else
                    {
                        clsCommon.ShowAlert(this, clsMessage.Enter_Email, clsMessage.CALDAVIO_head_popup);
                    }
                };

                builder.Show();
            };

            btn_login = (Button)FindViewById(Resource.Id.btn_login);

            //Set Custom Type Face 
            Typeface tf = Typeface.CreateFromAsset(Assets, "BPreplay.otf");
            btn_login.Typeface = tf;
            et_password.Typeface = tf;
            et_username.Typeface = tf;
            tv_signup.Typeface = tf;
            tv_forget_password.Typeface = tf;
            tv_not_registered.Typeface = tf;

            //Click On Login Butoon
            btn_login.Click += delegate
            {
                // Checks run in a fixed order and stop at the first failure: username present,
                // password present, password of at least 8 characters, then connectivity. For
                // example, a 7-character password gets Password_Length even with no internet,
                // while 8 characters passes on to the network check.
                if (!string.IsNullOrEmpty(et_username.Text))
                {
                    if (!string.IsNullOrEmpty(et_password.Text))
                    {
                        if (et_password.Text.Length >= 8)
                        {
                            if (ISInternetEnabled())
                            {
                            // The upgrade flag is reset to "false" only on attempts that pass
                            // every check, before the request is made.
                            clsCommon.SaveString("DontShowAnyMoreForUpgrade", "false");

                                // The loader stays up until LoginReturn, LoginFailed or
                                // LoginFailedNotFound hides it.
                                ShowLoader("Processing...");
                                clsLogin objclsLogin = new clsLogin(et_username.Text, et_password.Text, this);
                                objclsLogin.callLogin();
                                objclsLogin = null;
                            }
                            else
                            {
                                clsCommon.ShowAlert(this, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
                            }
                        }
                        else
                        {
                            clsCommon.ShowAlert(this, clsMessage.Password_Length, clsMessage.CALDAVIO_head_popup);
                        }
                    }
                    else
                    {
                        clsCommon.ShowAlert(this, clsMessage.Enter_Password, clsMessage.CALDAVIO_head_popup);
                    }
                }
                else
                {
                    clsCommon.ShowAlert(this, clsMessage.Enter_UserName, clsMessage.CALDAVIO_head_popup);
                }
            };

        }
        #endregion OnCreate For Initialize All XmlFile Controls.

        #region LoginReturn
        //After Call WebMethode Login Return On This Methode 
        public void LoginReturn(LoginResponseData objLoginResponseData)
        {
            // The loader is hidden first on every outcome. On success GetImageBitmapFromUrl shows
            // it again while images download.
            HideLoader();
            // A status of 1 means success. Any other value shows the server's msg and leaves the
            // user on this screen.
            if (objLoginResponseData.status == 1)
            {
                clsCommon.SaveString(clsCommon.UserIDString, objLoginResponseData.user.userId);
                clsCommon.SaveString(clsCommon.UserEmailString, objLoginResponseData.user.email);
                clsCommon.SaveString(clsCommon.UserNameString, objLoginResponseData.user.username);
                // Branding, adverts and the handle live in the default preferences, where the screens read them.
                PreferenceManager.GetDefaultSharedPreferences(this).Edit().PutString(clsCommon.CaldavioBranding, objLoginResponseData.user.caldavioBranding).PutString(clsCommon.CaldavioAdverts, objLoginResponseData.user.adverts).PutString(clsCommon.TwitterHandle, objLoginResponseData.user.twinterHandle).Commit();
                clsCommon.SaveString("LoginVerifyToken", objLoginResponseData.user.loginToken);

                // Only non-null positions are copied, so a missing slot keeps the empty string
                // that GetImageBitmapFromUrl treats as done.
                if (objLoginResponseData.user.adPosition1 != null)
                {
                    adPos1 = objLoginResponseData.user.adPosition1;
                }
                if (objLoginResponseData.user.adPosition2 != null)
                {
                    adPos2 = objLoginResponseData.user.adPosition2;
                }
                if (objLoginResponseData.user.adPosition3 != null)
                {
                    adPos3 = objLoginResponseData.user.adPosition3;
                }
                
                // Navigation happens inside GetImageBitmapFromUrl, after every image is fetched or
                // on the first error, not here.
                GetImageBitmapFromUrl();
            }
            else
            {
                clsCommon.ShowAlert(this, objLoginResponseData.msg, clsMessage.CALDAVIO_head_popup);
            }
        }
        #endregion LoginReturn

        #region SaveBitmap
        /// <summary>
        /// Writes a decoded advert bitmap to the cache directory and stores its path. Slot "1" maps
        /// to topLogo.png and profile_logo_top, "2" to centerLogo.png and profile_logo_center, and
        /// "3" to bottomLogo.png and profile_logo_bottom. A null bitmap writes nothing and leaves
        /// any earlier file and preference as they were. Any other pos writes topLogo.png but
        /// stores no preference. The method has no await, so it runs to completion before its
        /// caller goes on.
        /// </summary>
        private async void SaveBitmapAndSave(Bitmap bmp, string pos)
        {
            if (bmp != null)
            {
                string theFile = "topLogo.png";
                if (pos == "1")
                {
                    theFile = "topLogo.png";
                }
                else if (pos == "2")
                {
                    theFile = "centerLogo.png";
                }
                else if (pos == "3")
                {
                    theFile = "bottomLogo.png";
                }

                // FileMode.Create overwrites the same file name each time, so each slot keeps only
                // its latest image.
                string filePath = System.IO.Path.Combine(CacheDir.AbsolutePath, theFile);
                using FileStream outStream = new FileStream(filePath, FileMode.Create);
                // PNG is lossless, so the quality argument does not degrade the image.
                bmp.Compress(Bitmap.CompressFormat.Png, 100, outStream);
                // The stream is closed before the path is stored, so anyone reading the preference
                // finds a complete file.
                outStream.Close();
                if (pos == "1")
                {
                    saveTVSharedPreference("profile_logo_top", filePath);
                }
                else if (pos == "2")
                {
                    saveTVSharedPreference("profile_logo_center", filePath);
                }
                else if (pos == "3")
                {
                    saveTVSharedPreference("profile_logo_bottom", filePath);
                }
            }
        }

        #endregion SaveBitmap

        /// <summary>
        /// Stores one string in the default preferences. Apply writes to disk in the background,
        /// unlike the Commit used in LoginReturn.
        /// </summary>
        private void saveTVSharedPreference(string key, string value)
        {
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutString(key, value);
            editor.Apply();
        }

        #region GetBitmap
        /// <summary>
        /// Fetches the advert images one slot at a time by recursion. Each call downloads the first
        /// non-empty slot in the order 1, 2, 3, saves it, clears that slot and calls itself again.
        /// Once all three slots are empty, a call opens NavigationDrawerActivity. For example,
        /// slots "a.png", "", "c.png" download a.png, then c.png, and a third call finds every slot
        /// empty and navigates. The recursive call is not awaited, so each level finishes on its
        /// own.
        /// </summary>
        private async void GetImageBitmapFromUrl()
        {
            // This is the exit case of the recursion. It is also the only path taken when the
            // login returned no advert names.
            if (adPos1 == "" && adPos2 == "" && adPos3 == "")
            {
                HideLoader();
                StartActivity(typeof(NavigationDrawerActivity));
                Finish();
                return;
            }
            try
            {
                Bitmap imageBitmap = null;

                WebClient wc = new WebClient();

                Byte[] fileBytes = null;

                try
                {
                    if (!string.IsNullOrEmpty(adPos1))
                    {
                        ShowLoader("Processing...");
                        // The URL is Base_URL_ForAdsImg with the slot value appended directly, so
                        // the value must be a path relative to that base.
                        fileBytes = await wc.DownloadDataTaskAsync(new Uri(clsCommon.Base_URL_ForAdsImg + adPos1));
                        imageBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(fileBytes, 0, fileBytes.Length);
                        SaveBitmapAndSave(imageBitmap, "1");
                        // Clearing the slot before recursing moves the next call on to the next
                        // slot. Without it the same image would be downloaded again and again.
                        adPos1 = "";
                        GetImageBitmapFromUrl();
                    }
                    else if (!string.IsNullOrEmpty(adPos2))
                    {
                        ShowLoader("Processing...");
                        fileBytes = await wc.DownloadDataTaskAsync(new Uri(clsCommon.Base_URL_ForAdsImg + adPos2));

                        imageBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(fileBytes, 0, fileBytes.Length);
                        SaveBitmapAndSave(imageBitmap, "2");
                        adPos2 = "";
                        GetImageBitmapFromUrl();
                    }
                    else if (!string.IsNullOrEmpty(adPos3))
                    {
                        ShowLoader("Processing...");
                        fileBytes = await wc.DownloadDataTaskAsync(new Uri(clsCommon.Base_URL_ForAdsImg + adPos3));
                        imageBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(fileBytes, 0, fileBytes.Length);
                        SaveBitmapAndSave(imageBitmap, "3");
                        adPos3 = "";
                        GetImageBitmapFromUrl();
                    }
                }
                catch
                {
                    // An exception while downloading, decoding or saving skips the remaining slots
                    // and still opens NavigationDrawerActivity, so an advert error never stops a
                    // login.
                    HideLoader();
                    StartActivity(typeof(NavigationDrawerActivity));
                    Finish();
                }
            }
            catch
            {
                // Catches anything thrown outside the inner block, such as creating the WebClient,
                // and falls back the same way.
                HideLoader();
                StartActivity(typeof(NavigationDrawerActivity));
                Finish();
            }
        }
        #endregion GetBitmap

        #region OnBackPressed
        public override void OnBackPressed()
        {
            // Back sends the task to the background, starts LandingActivity and finishes this
            // screen, so returning to the app shows the landing screen.
            MoveTaskToBack(true);
            StartActivity(typeof(LandingActivity));
            Finish();
        }
        #endregion OnBackPressed

        #region LoginFailed
        //After Call WebMethode Login Not Respond On This Methode 
        public void LoginFailed()
        {
            // Shows TimeOut_Alert2, while LoginFailedNotFound below shows a fixed "User Not Found"
            // text.
            HideLoader();
            clsCommon.ShowAlert(this, clsMessage.TimeOut_Alert2, clsMessage.CALDAVIO_head_popup);
        }
        #endregion LoginFailed

        #region LoginFailedNotFound
        public void LoginFailedNotFound()
        {
            HideLoader();
            clsCommon.ShowAlert(this, "User Not Found", clsMessage.CALDAVIO_head_popup);
        }
        #endregion LoginFailedNotFound

        #region ForgotPasswordReturn
        //After Call WebMethode Forgotpassword Return On This Methode 
        public void ForgotPasswordReturn(ForgotPasswordResponseData objResponseData)
        {
            HideLoader();
            // Status 1 shows a fixed reset-e-mail message rather than the server's msg. Any other
            // status shows msg.
            if (objResponseData.status == 1)
            {
                clsCommon.ShowAlert(this, clsMessage.CALDAVIO_email_reset, clsMessage.CALDAVIO_head_popup);
            }
            else
            {
                clsCommon.ShowAlert(this, objResponseData.msg, clsMessage.CALDAVIO_head_popup);
            }
        }
        #endregion ForgotPasswordReturn

        #region ForgotPasswordFailed
        //After Call WebMethode Forgotpasswod If TimeOut 
        public void ForgotPasswordFailed()
        {
            // Uses TimeOut_Alert, not the TimeOut_Alert2 shown by LoginFailed.
            HideLoader();
            clsCommon.ShowAlert(this, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }
        #endregion ForgotPasswordFailed

    }



}
