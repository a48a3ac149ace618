/*
 * Builds the drawer menu rows and drives the settings screen, where the user's sign-in and plan
 * state decide what is shown and which toggles can change. clsMenuAdapter chooses its row labels
 * in the constructor and draws them as simple text rows. SettingsFragment reads the default shared
 * preferences in OnCreate, then OnCreateView finds its views, fills them from stored values and
 * wires every handler. Toggle changes go through saveTVSharedPreference, which stores the value
 * and starts a profile update whose result comes back through UpdateProfileReturn or
 * UpdateProfileFailed. The time zone picker rebuilds a deduplicated, sorted offset list on each
 * tap and shows it in a dialog.
 */
using System;
using System.Collections.Generic;
using System.Text;		
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using Plugin.InAppBilling;
using CALDAVIO.Helper;
using Object = Java.Lang.Object;
using TimeZone = Java.Util.TimeZone;

namespace CALDAVIO
{
    /// <summary>
    /// Holds a fixed list of menu labels chosen at construction; the list never changes afterwards,
    /// so Count and GetView always agree.
    /// </summary>
    public class clsMenuAdapter : BaseAdapter
    {
        private Activity context;
        private List<string> values = new List<string>();
        /// <summary>
        /// Lists nine rows, starting with the generic upgrade entry.
        /// </summary>
        public clsMenuAdapter(Activity _context)
        {
            context = _context;
            values.Add("UPGRADE NOW");
            values.Add("MANAGE PROFILE");
            values.Add("MANAGE TEAM");
            values.Add("SETTINGS");
            values.Add("PUSH NOTIFICATIONS");
            values.Add("CONTACT US");
            values.Add("TERMS & CONDITIONS");
            values.Add("PRIVACY POLICY");
            values.Add("WRITE REVIEW");
        }
        /// <summary>
        /// Lists nine rows: only the exact value "free" gets the pro offer, and any other value,
        /// null included, gets the premium offer. Positions match the first constructor.
        /// </summary>
        public clsMenuAdapter(Activity _context,string paid)
        {
            context = _context;
            if (paid == "free")
            {
                values.Add("GET PRO VERSION");
            }
            else
            {
                values.Add("GET PREMIUM VERSION");
            }
            values.Add("MANAGE PROFILE");
            values.Add("MANAGE TEAM");
            values.Add("SETTINGS");
            values.Add("PUSH NOTIFICATIONS");
            values.Add("CONTACT US");
            values.Add("TERMS & CONDITIONS");
            values.Add("PRIVACY POLICY");
            values.Add("WRITE REVIEW");
        }
        /// <summary>
        /// Lists eight rows with no upgrade entry, so every row sits one position higher than in
        /// the other constructors. Code that maps a clicked position to an action must allow for
        /// this shift. The paid and premier arguments only select this overload; their values are
        /// not read.
        /// </summary>
        public clsMenuAdapter(Activity _context, string paid, string premier)
        {
            context = _context;
            values.Add("MANAGE PROFILE");
            values.Add("MANAGE TEAM");
            values.Add("SETTINGS");
            values.Add("PUSH NOTIFICATIONS");
            values.Add("CONTACT US");
            values.Add("TERMS & CONDITIONS");
            values.Add("PRIVACY POLICY");
            values.Add("WRITE REVIEW");
        }

        public override int Count
        {
            get { return values.Count; }
        }

        /// <summary>
        /// Returns the position itself, boxed as a Java object, not the label text.
        /// </summary>
        public override Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
                view = context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);
            // Text and style are set on every call, because a recycled view may still show the
            // label and look of another row.
            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = values[position];
            view.FindViewById<TextView>(Android.Resource.Id.Text1).SetTextSize(ComplexUnitType.Sp, 16);
            view.FindViewById<TextView>(Android.Resource.Id.Text1).SetTextColor(Color.Argb(255, 105, 18, 61));
            view.FindViewById<TextView>(Android.Resource.Id.Text1).SetTypeface(Typeface.SansSerif, TypefaceStyle.Normal);
            return view;
        }
    }

    public class SettingsFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// All view fields are assigned in OnCreateView, so handlers and the response callbacks
        /// below depend on the view having been created first.
        /// </summary>
        private ImageView imgBack, iv_email, iv_language,iv_timezone;
        Button btn_Logout, btn_sign_up, btn_login,btn_upgrade;
        ToggleButton enable_alert, enable_adverts, enable_branding;
        TextView tv_PageTitle, tv_email, tv_username, tv_language,tv_timezone,tv_subscription;
        LinearLayout ll_guest_user_login;
        /// <summary>
        /// Rebuilt on each time zone tap, and read by the picker dialog's item click through the
        /// same list instance.
        /// </summary>
        private List<clsTimezone> lstTimeZoneInfo = new List<clsTimezone>();
        ISharedPreferences prefs;

        /// <summary>
        /// Registers this fragment as the current one in clsCommon and loads prefs, which
        /// OnCreateView needs because the lifecycle runs OnCreate first.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            clsCommon.CurrentActiveFragment = this;
            prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Activity.ApplicationContext);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Layout_Settings, container, false);
            imgBack = (ImageView)view.FindViewById(Resource.Id.imgBack);
            iv_email = (ImageView)view.FindViewById(Resource.Id.iv_email);
            iv_language = (ImageView)view.FindViewById(Resource.Id.iv_language);
            iv_timezone=(ImageView)view.FindViewById(Resource.Id.iv_timezone);
            btn_Logout = (Button)view.FindViewById(Resource.Id.btn_Logout);
            tv_PageTitle = (TextView)view.FindViewById(Resource.Id.tv_PageTitle);
            tv_email = (TextView)view.FindViewById(Resource.Id.tv_email);
            tv_username = (TextView)view.FindViewById(Resource.Id.tv_username);
            tv_language = (TextView)view.FindViewById(Resource.Id.tv_language);
            tv_timezone= (TextView)view.FindViewById(Resource.Id.tv_timezone);
            tv_subscription=(TextView)view.FindViewById(Resource.Id.tv_subscription);
            ll_guest_user_login = (LinearLayout)view.FindViewById(Resource.Id.ll_guest_user_login);
            btn_sign_up = (Button)view.FindViewById(Resource.Id.btn_sign_up);
            btn_login = (Button)view.FindViewById(Resource.Id.btn_login);
            btn_upgrade = (Button)view.FindViewById(Resource.Id.btn_upgrade);

            enable_alert = (ToggleButton)view.FindViewById(Resource.Id.enable_alert);
            enable_adverts = (ToggleButton)view.FindViewById(Resource.Id.enable_adverts);
            enable_branding = (ToggleButton)view.FindViewById(Resource.Id.enable_branding);

           

            // A missing key counts as "1", so adverts and branding show as enabled until a "0" is
            // saved. Both toggles get their starting state here, before the CheckedChange handlers
            // are attached, so this does not trigger a save or a prompt.
            string adv =prefs.GetString(clsCommon.CaldavioAdverts, "1");
            if (adv.Equals("1"))
            {
                enable_adverts.Checked = true;
            }
            else
            {
                enable_adverts.Checked = false;
            }

            string branding = prefs.GetString(clsCommon.CaldavioBranding, "1");
            if (branding.Equals("1"))
            {
                enable_branding.Checked = true;
            }
            else
            {
                enable_branding.Checked = false;
            }

            // A stored branding value changes only for a signed-in premier user. Anyone else can
            // switch the toggle on without a save, but switching it off snaps it back on and shows
            // the upgrade or login prompt.
            enable_branding.CheckedChange += ((sender, e) => {

                if (!String.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
                {
                    if (clsCommon.GetString("isPremier").Equals("true"))
                    {
                        if (e.IsChecked)
                        {
                            saveTVSharedPreference(clsCommon.CaldavioBranding, "1");
                        }
                        else
                        {
                            saveTVSharedPreference(clsCommon.CaldavioBranding, "0");
                        }
                    }
                    else if (!e.IsChecked)
                    {
                        // Forcing Checked raises CheckedChange again, with IsChecked true, and it
                        // runs through this same handler, which then leaves it alone.
                        enable_branding.Checked = true;
                        clsCommon.ShowAlertNewUpgrade(Activity,clsMessage.Need_to_Upgrade_Premium,"Upgrade");
                    }
                }
                else if (!e.IsChecked)
                {
                    enable_branding.Checked = true;
                    clsCommon.ShowAlertLogin(Activity, clsMessage.Need_To_Login, clsMessage.CALDAVIO_head_popup);
                }
            });

            // Follows the same pattern as branding but is gated on isPaid, so any paid plan, pro
            // or premier, may turn adverts off.
            enable_adverts.CheckedChange += ((sender, e) => {
                if (!String.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
                {
                    if (clsCommon.GetString("isPaid").Equals("true"))
                    {
                        if (e.IsChecked)
                        {
                            saveTVSharedPreference(clsCommon.CaldavioAdverts, "1");
                        }
                        else
                        {
                            saveTVSharedPreference(clsCommon.CaldavioAdverts, "0");
                        }
                    }
                    else if (!e.IsChecked)
                    {
                        enable_adverts.Checked = true;
                        clsCommon.ShowAlertNewUpgrade(Activity, clsMessage.Need_to_Upgrade_new, "Upgrade");
                    }
                }
                else if (!e.IsChecked)
                {
                    enable_adverts.Checked = true;
                    clsCommon.ShowAlertLogin(Activity, clsMessage.Need_To_Login, clsMessage.CALDAVIO_head_popup);
                }
            });

            // Loads the font from the app's assets on every view creation and applies it to the
            // title and the logout button only.
            Typeface BPreplayFont = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            btn_Logout.Typeface = BPreplayFont;
            tv_PageTitle.Typeface = BPreplayFont;

            // The user ID decides guest or signed-in layout. A guest sees the sign-up and login
            // block and the upgrade button instead of logout.
            if (string.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
            {
                tv_email.Text = "Guest User";
                tv_username.Text = "Guest User";
                btn_Logout.Visibility = ViewStates.Gone;
                ll_guest_user_login.Visibility = ViewStates.Visible;
                btn_upgrade.Visibility = ViewStates.Visible;
            }
            else
            {
                tv_email.Text = clsCommon.GetString(clsCommon.UserEmailString);
                tv_username.Text = clsCommon.GetString(clsCommon.UserNameString);
                btn_Logout.Visibility = ViewStates.Visible;
                ll_guest_user_login.Visibility = ViewStates.Gone;
            }

            // Runs after the guest block and overrides btn_upgrade visibility whenever isPaid is
            // "true". Premier is only checked inside the paid branch, so a premier flag without
            // isPaid still shows "Free".
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                btn_upgrade.Visibility = ViewStates.Gone;
                if (clsCommon.GetString("isPremier").Equals("true"))
                {
                    tv_subscription.Text = "Premier";
                }
                else
                {
                    tv_subscription.Text = "Pro";
                }
            }
            else
            {
                tv_subscription.Text = "Free";
                btn_upgrade.Visibility = ViewStates.Visible;
            }

            #region--Click Events--
            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };

            // Only guests get a response here, a login prompt. A signed-in user's tap does
            // nothing.
            iv_language.Click += ((sender,e) => {
                if (String.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
                {
                    clsCommon.ShowAlertLogin(Activity, clsMessage.Need_To_Login, clsMessage.CALDAVIO_head_popup);
                }
            });

           // The saved label is shown only when it is not empty; otherwise the layout's own text
           // stays.
           if (clsCommon.GetString(clsCommon.TimezoneDisplayName)!=null && clsCommon.GetString(clsCommon.TimezoneDisplayName)!="")
            {
                tv_timezone.Text=clsCommon.GetString(clsCommon.TimezoneDisplayName);
            }

            // Guests get a login prompt. Signed-in users get a fresh list built from the system
            // time zones, with one entry per distinct base offset. The first zone met for each
            // offset supplies the stored Id.
            iv_timezone.Click += delegate
            {
                if (string.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString))) {
                    clsCommon.ShowAlertLogin(Activity, clsMessage.Need_To_Login_Timezone, clsMessage.CALDAVIO_head_popup);
                }
                else
                {
                    lstTimeZoneInfo.Clear();
                    List<string> temp = new List<string>();
                    foreach (TimeZoneInfo timeZoneInfo in TimeZoneInfo.GetSystemTimeZones())
                    {
                        clsTimezone _timezone = new clsTimezone();
                        // Example: a base offset of 5 h 30 min is 19,800,000 ms, and GmtValue
                        // turns it into "(GMT+5:30)".
                        _timezone.GMT = GmtValue(timeZoneInfo.BaseUtcOffset.TotalMilliseconds);
                        if (!temp.Contains(_timezone.GMT))
                        {
                            _timezone.DisplayName = _timezone.GMT;
                            _timezone.Id = timeZoneInfo.Id;
                            // Takes the text between "GMT" and ")" and swaps ':' for '.', so
                            // "(GMT+5:30)" becomes "+5.30" and parses to 5.3f. Minutes are read as
                            // decimal digits, not as fractions of an hour, yet the order still
                            // holds: "+5:30" gives 5.3 and "+5:45" gives 5.45.
                            int sPosition = _timezone.GMT.IndexOf("GMT") + "GMT".Length;
                            int ePosition = _timezone.GMT.LastIndexOf(")");
                            string timezone = _timezone.GMT.Substring(sPosition,ePosition-sPosition);
                            timezone = timezone.Replace(':', '.');
                            _timezone.TimeZone = float.Parse(timezone, CultureInfo.InvariantCulture);
                            lstTimeZoneInfo.Add(_timezone);
                            temp.Add(_timezone.GMT);
                        }
                    }

                    // Selection sort on the parsed TimeZone value, ascending. Each pass finds the
                    // smallest remaining offset and swaps it into slot i, so the list runs from
                    // the most negative offset to the most positive before the dialog shows it.
                    int tmlng = lstTimeZoneInfo.Count;
                    for (int i = 0; i < tmlng - 1; i++)
                    {
                        int min = i;
                        for (int j = i + 1; j < tmlng; j++)
                        {
                            int sP=lstTimeZoneInfo[j].DisplayName.IndexOf("GMT") + "GMT".Length;
                            int eP=lstTimeZoneInfo[j].DisplayName.LastIndexOf(":");
                            int jInt = Java.Lang.Integer.ParseInt(lstTimeZoneInfo[j].DisplayName.Substring(sP, eP-sP));
                            int sP1 = lstTimeZoneInfo[min].DisplayName.IndexOf("GMT") + "GMT".Length;
                            int eP1 = lstTimeZoneInfo[min].DisplayName.LastIndexOf(":");
                            int minInt = Java.Lang.Integer.ParseInt(lstTimeZoneInfo[min].DisplayName.Substring(sP1, eP1-sP1));
                            // Only this comparison decides the order; the integers parsed just
                            // above do not take part in it.
                            if (lstTimeZoneInfo[j].TimeZone < lstTimeZoneInfo[min].TimeZone)
                                min = j;
                        }
                        clsTimezone objtimezone = new clsTimezone();
                        objtimezone = lstTimeZoneInfo[min];
                        lstTimeZoneInfo[min] = lstTimeZoneInfo[i];
                        lstTimeZoneInfo[i] = objtimezone;
                    }
                    getAllTimezone();
                }
            };
          
            iv_email.Visibility = ViewStates.Invisible;

            btn_upgrade.Click+= ((sender,e) => {
                // Adding the transaction to the back stack makes the back button return to this
                // settings screen from the upgrade screen.
                var trans = FragmentManager.BeginTransaction();
                UpdateFinalFragment fragment = new UpdateFinalFragment();
                trans.Replace(Resource.Id.content_frame, fragment);
                trans.AddToBackStack(null);
                trans.Commit();
            });

            btn_sign_up.Click += ((sender, e) => {
                Intent mainIntent = new Intent(Activity, typeof(SignUpActivity));
                // Both sign-up and login start their activity and finish the current one, so going
                // back does not return here.
                mainIntent.SetFlags(ActivityFlags.NewTask);
                Activity.StartActivity(mainIntent);
                Activity.Finish();
            });

            btn_login.Click += ((sender, e) => {
                Intent mainIntent = new Intent(Activity, typeof(LoginActivity));
                mainIntent.SetFlags(ActivityFlags.NewTask);
                Activity.StartActivity(mainIntent);
                Activity.Finish();
            });

            btn_Logout.Click += ((sender, e) => {
                // The confirmation dialog cannot be closed by touching outside it, so the user
                // must press cancel or yes.
                View viewL = Activity.LayoutInflater.Inflate(Resource.Layout.Layout_Confirmation_Popup, null); ;
                AlertDialog builder = new AlertDialog.Builder(Activity).Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.SetView(viewL);
                builder.SetCanceledOnTouchOutside(false);

                TextView tv_header = viewL.FindViewById<TextView>(Resource.Id.tv_header);
                TextView tv_message = viewL.FindViewById<TextView>(Resource.Id.tv_message);
                tv_header.Text = "Confirmation";
                tv_message.Text = clsMessage.Logout_Confirmation;
                Button btn_cancel = viewL.FindViewById<Button>(Resource.Id.btn_cancel);
                btn_cancel.Click += delegate
                {
                    builder.Dismiss();
                };

                Button btn_yes = viewL.FindViewById<Button>(Resource.Id.btn_yes);
                // Removes the user, plan and Twitter keys through clsCommon, resets both tweet
                // tokens to "0", clears the session, then wipes every default shared preference.
                // The wipe also drops the adverts and branding values, so they read as "1" again
                // next time. It then opens login and finishes this activity.
                btn_yes.Click += delegate
                {
                    builder.Dismiss();
                    clsCommon.RemoveData(clsCommon.UserIDString);
                    clsCommon.RemoveData(clsCommon.UserEmailString);
                    clsCommon.RemoveData(clsCommon.UserNameString);
                    clsCommon.RemoveData("isPaid");
                    clsCommon.RemoveData("isPremier");
                    clsCommon.RemoveData(clsCommon.TwitterString);
                    clsCommon.RemoveData(clsCommon.TwitterSettingsString);
                    clsCommon.SetTweetAccessToken("0");
                    clsCommon.SetTweetAccessTokenSecret("0");

                    clsCommon.ClearSession();
                    var editor = prefs.Edit();
                    editor.Clear();
                    editor.Apply();
                    Activity.StartActivity(typeof(LoginActivity));
                    Activity.Finish();
                };
                builder.Show();
            });

            // Guests cannot switch alerts off: the toggle is forced back on after the prompt. For
            // signed-in users nothing is stored here.
            enable_alert.CheckedChange += ((sender, e) => {
                if (String.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)) && !e.IsChecked)
                {
                    clsCommon.ShowAlertLogin(Activity, clsMessage.Need_To_Login, clsMessage.CALDAVIO_head_popup);
                    enable_alert.Checked = true;
                }
            });

            #endregion

            return view;
        }

        /// <summary>
        /// Called when the settings request fails; it hides the loader and shows the timeout alert.
        /// </summary>
        public void SettingsFailed()
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// On status "1", the pending text held in clsCommon.CustomText is saved as the user's
        /// email, shown, and then reset to empty. Any other status shows the server's message.
        /// </summary>
        public void SettingsReturn(SettingsResponseData objSettingsResponseData)
        {
            clsCommon.HideLoader();
            if (objSettingsResponseData.status == "1")
            {
                clsCommon.HideLoader();
                clsCommon.SaveString(clsCommon.UserEmailString, clsCommon.CustomText);
                tv_email.Text = clsCommon.GetString(clsCommon.UserEmailString);
                clsCommon.CustomText = "";
            }
            else
            {
                clsCommon.ShowAlert(Activity, objSettingsResponseData.msg, clsMessage.CALDAVIO_head_popup);
            }
        }

        /// <summary>
        /// Shows the picker over lstTimeZoneInfo as it stands, already deduplicated and sorted.
        /// e.Position indexes that same list, so positions match as long as it is not rebuilt while
        /// the dialog is open.
        /// </summary>
        private void getAllTimezone()
        {
            View viewL = Activity.LayoutInflater.Inflate(Resource.Layout.Layout_Timezone_view, null);
            AndroidX.AppCompat.App.AlertDialog builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity).Create();
            builder.Window.RequestFeature(WindowFeatures.NoTitle);
            builder.SetView(viewL);
            builder.SetCanceledOnTouchOutside(false);
            clsTimezoneAdapter timezoneListViewAdapter = new clsTimezoneAdapter(this, lstTimeZoneInfo);
            ListView listView = viewL.FindViewById<ListView>(Resource.Id.lvtimezone);
            listView.ItemClick += (sender, e) => {
                tv_timezone.Text = lstTimeZoneInfo[e.Position].DisplayName;
                System.Console.WriteLine("timeid=" + lstTimeZoneInfo[e.Position].Id);
                // Saves both the zone Id and the "(GMT±h:mm)" label; the label is what
                // OnCreateView shows on the next visit.
                clsCommon.SaveString(clsCommon.TimezoneId,lstTimeZoneInfo[e.Position].Id);
                clsCommon.SaveString(clsCommon.TimezoneDisplayName, lstTimeZoneInfo[e.Position].DisplayName);
                builder.Dismiss();
            };
            listView.Adapter = timezoneListViewAdapter;
            ImageView imgtimezone = viewL.FindViewById<ImageView>(Resource.Id.imgBack);
            imgtimezone.Click += delegate
            {
                builder.Dismiss();
            };

            builder.Show();
        }

        /// <summary>
        /// Builds a label from an offset in milliseconds; hours are truncated toward zero and the
        /// minutes remainder is made positive. Example: -10,800,000 ms gives hours -3 and minutes
        /// 0, so the result is "(GMT-3:00)". An offset of 0 gives "(GMT0:00)", because the '+' is
        /// added only for hours above zero.
        /// </summary>
        private string GmtValue(double millis)
        {
            long hours = Java.Util.Concurrent.TimeUnit.Milliseconds.ToHours((long)millis);
            long minutes = Java.Util.Concurrent.TimeUnit.Milliseconds.ToMinutes((long)millis) -
                Java.Util.Concurrent.TimeUnit.Hours.ToMinutes(hours);
            minutes = Java.Lang.Math.Abs(minutes);
            string result = "";
            // A zero remainder is written as "00" so whole-hour labels read as h:00; other minutes
            // are written as their plain number.
            if (minutes == 0)
                result = "00";
            else
                result = String.Format("{0}", minutes);
            if (hours > 0)
                return "(GMT+" + hours.ToString() + ":" + result + ")";
            else
                return "(GMT" + hours.ToString() + ":" + result + ")";
        }

        public void UpdateProfileFailed()
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.Generic_Failed, clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// Called after a profile update started by saveTVSharedPreference succeeds; it closes that
        /// loader and confirms the save.
        /// </summary>
        public void UpdateProfileReturn(UpdateProfileResponseData obj)
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.Setting_Save_Success, clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// Stores the value with Apply, which writes asynchronously, then starts the server update.
        /// The loader shown last is closed by UpdateProfileReturn or UpdateProfileFailed.
        /// </summary>
        private void saveTVSharedPreference(string key, string value)
        {
            var edit = prefs.Edit();
            edit.PutString(key, value);
            edit.Apply();

            clsUpdateProfile m_clsUpdateProfile = new clsUpdateProfile(this);
            m_clsUpdateProfile.callUpdateProfile();
            m_clsUpdateProfile = null;
            clsCommon.ShowLoader(Activity, "Saving Settings...");
        }
    }
}
