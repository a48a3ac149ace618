/*
 * Drives the registration screen: it checks the e-mail, username and password, sends them through
 * clsSignUp behind a loader, and takes the outcome in SignUpReturn, SignUpFailed or
 * SignUpFailedSomethingWentWrong. Each of these three methods hides the loader first. A successful
 * sign-up shows a notification dialog with the server's message, and its close button moves on to
 * LoginActivity. A rejected sign-up shows the message and leaves the form as it was.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;

namespace CALDAVIO
{
    [Activity(Label = "CALDAVIO", MainLauncher = false, Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation), ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden)]
    public class SignUpActivity : BaseActivity
    {
        #region OnCreate For Initialize All XmlFile Controls And Declared Object.
        //Declare Layout Control 
        private EditText et_password;
        private EditText et_username;
        private EditText et_emailid;
        private Button btn_signup;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.signup_activity_layout);
            Window.AddFlags(WindowManagerFlags.Fullscreen);

            //Set The Layout Controls ID With  Xml File
             et_password = (EditText)FindViewById(Resource.Id.et_password);
             et_username = (EditText)FindViewById(Resource.Id.et_username);
             et_emailid = (EditText)FindViewById(Resource.Id.et_emailid);
             btn_signup = (Button)FindViewById(Resource.Id.btn_signup);
             TextView tv_congratulations = (TextView)FindViewById(Resource.Id.tv_congratulations);
            TextView tv_login = (TextView)FindViewById(Resource.Id.tv_login);
            tv_login.PaintFlags = PaintFlags.UnderlineText;

            //If Click on Login/Signup
            tv_login.Click += delegate
            {
                // Finishing here means back from LoginActivity does not return to this screen.
                StartActivity(typeof(LoginActivity));
                Finish();
            };

            //Set Custom Type Face
            // The font is loaded once from assets and shared by all controls; a missing asset
            // throws here and stops OnCreate.
            Typeface tf = Typeface.CreateFromAsset(Assets, "BPreplay.otf");
            btn_signup.Typeface = tf;
            tv_login.Typeface = tf;
            et_emailid.Typeface = tf;
            et_username.Typeface = tf;
            et_password.Typeface = tf;
            tv_congratulations.Typeface = tf;

            //Click On Signup Button
            btn_signup.Click += delegate
            {
                // Checks stop at the first failure in this order: e-mail present, e-mail format,
                // username present, password present, password of at least 8 characters, then
                // connectivity. For example, a valid e-mail with an empty username shows
                // Enter_UserName without the password being checked.
                if (!string.IsNullOrEmpty(et_emailid.Text))
                {
                    if (clsCommon.IsValidEmail(et_emailid.Text))
                    {
                        if (!string.IsNullOrEmpty(et_username.Text))
                        {
                            if (!string.IsNullOrEmpty(et_password.Text))
                            {
                                if (et_password.Text.Length >= 8)
                                {
                                    if (ISInternetEnabled())
                                    {
                                        // The loader stays up until one of the three callbacks
                                        // below hides it. The local reference is dropped once
                                        // callSignUp returns.
                                        ShowLoader("Processing...");
                                        clsSignUp objclsSignUp = new clsSignUp(et_username.Text, et_emailid.Text, et_password.Text, this);
                                        objclsSignUp.callSignUp();
                                        objclsSignUp = null;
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

        }
        #endregion OnCreate For Initialize All XmlFile Controls.

        #region SignUpReturn 
        //After Call WebMethode SignUp Return On This Methode 
        public void SignUpReturn(SignUpResponseData objSignUpResponseData)
        {
            // Hiding the loader first covers both the success and the rejection branch.
            HideLoader();
            if (objSignUpResponseData.status == 1)
            {
                // The dialog reuses the ForgotpasswordDialog layout, with its title set to
                // "Notification" and its text set to the server's msg.
                View dialogView = LayoutInflater.Inflate(Resource.Layout.ForgotpasswordDialog, null);
                AlertDialog builder = new AlertDialog.Builder(this).Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.SetView(dialogView);
                // Touching outside does not dismiss it. Its close button dismisses it, opens
                // LoginActivity and finishes this screen.
                builder.SetCanceledOnTouchOutside(false);
                TextView tv_title = dialogView.FindViewById<TextView>(Resource.Id.txt_dia_title);
                TextView tv_content = dialogView.FindViewById<TextView>(Resource.Id.txt_dia);
                tv_title.Text = "Notification";
                tv_content.Text = objSignUpResponseData.msg;
                Button btn_close = dialogView.FindViewById<Button>(Resource.Id.btn_close);
                btn_close.Click += (b, c) =>
                {
                    builder.Dismiss();
                    StartActivity(typeof(LoginActivity));
                    Finish();
                };
                builder.Show();
            }
            else
            {
                // On any status other than 1 nothing is cleared, so the entered values stay for
                // correction.
                clsCommon.ShowAlert(this, objSignUpResponseData.msg, clsMessage.CALDAVIO_head_popup);
            }
        }
        #endregion SignUpReturn

        #region SignUpFailed If TimeOut
        //After Call WebMethode SignUp Return On This Methode 
        public void SignUpFailed()
        {
            // Timeout case, shown with TimeOut_Alert. SignUpFailedSomethingWentWrong shows
            // TimeOut_Alert2 instead.
            HideLoader();
            clsCommon.ShowAlert(this, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }
        #endregion SignUpFailed If TimeOut

        #region SignUpFailedSomethingWentWrong
        public void SignUpFailedSomethingWentWrong()
        {
            HideLoader();
            clsCommon.ShowAlert(this, clsMessage.TimeOut_Alert2, clsMessage.CALDAVIO_head_popup);
        }
        #endregion SignUpFailedSomethingWentWrong

        #region OnBackPressed
        public override void OnBackPressed()
        {
            // This matches the login screen: the task moves to the background, LandingActivity
            // starts and this screen finishes.
            MoveTaskToBack(true);
            StartActivity(typeof(LandingActivity));
            Finish();
        }
        #endregion OnBackPressed
    }
}
