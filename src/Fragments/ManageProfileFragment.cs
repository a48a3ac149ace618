/*
 * A settings screen for a user profile. It covers feature toggles, free text, hashtag choices,
 * three logo slots, and a default background and colour. OnCreateView loads every value from
 * shared preferences and the GetString store into the views, then wires the click handlers. Most
 * edits change only the views or fields until the paid-only save button writes them back and
 * starts clsUpdateProfile. Logos follow their own path: gallery, UpdateUI, an optional crop
 * dialog, then SaveBitmapAndSave, which writes a cache file, stores its path and uploads it at
 * once. The static CurrentImageCaptureFor carries the target slot across that round trip.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Views;
using Android.Widget;
using MonoDroidToolkit;
using CALDAVIO.Helper;
using static CALDAVIO.Helper.clsCommon;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace CALDAVIO.Fragments
{
    /// <summary>
    /// Starts the background and colour dialogs with itself as target fragment, so their picks
    /// return through OnActivityResult here. Gallery picks go to the activity instead, so this
    /// fragment receives them through UpdateUI.
    /// </summary>
    public class ManageProfileFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// These text views are the working copies of the text settings. The save handler reads
        /// their Text, so whatever a dialog writes into them is what gets persisted.
        /// </summary>
        TextView tv_PageTitle, tv_edit_logo_head, tv_edit_center_logo_head, tv_edit_bottom_logo_head, tv_custom_txt, tv_caption_edit, tv_hashtags, tv_twitter, tv_twitter_handle;
        ImageView imgBack, iv_edit_logo_preview, iv_edit_logo_center_preview, iv_edit_logo_bottom_preview, iv_edit_logo, iv_edit_center_logo, iv_edit_bottom_logo, iv_edit_custom_txt, iv_caption_edit, iv_hashtags, iv_twitter, iv_edit_logo_info, iv_edit_logo_center_info, iv_edit_logo_bottom_info, iv_custom_txt_info, iv_caption_edit_info, iv_hashtags_info, iv_twitter_info,
            iv_default_back, iv_default_back_preview, iv_default_color, iv_default_color_preview, iv_default_back_info, iv_default_color_info;
        ImageView  iv_twitter_handle, iv_twitter_handle_txt;
        ToggleButton tb_hashtags, tb_caption_edit, tb_edit_custom_txt, tb_edit_logo, tb_edit_center_logo, tb_edit_bottom_logo, tb_twitter, tb_twitter_handle, tb_default_back, tb_default_color;
        Button btn_profile_save;
        /// <summary>
        /// These only seed the toggle buttons on load. The save handler reads each toggle's Checked
        /// state and never these fields, so changing them after OnCreateView has no effect on what
        /// is saved.
        /// </summary>
        bool hashtags = false, caption = false, custom_txt = false, edit_logo = false, edit_center_logo = false, edit_bottom_logo = false, twitter = false, twitter_handle = false;
        /// <summary>
        /// default_back_handle is read with a default of true, so the background toggle starts
        /// checked when its key has never been written. Every other toggle defaults to false.
        /// </summary>
        bool default_back_handle, default_color_handle;
        /// <summary>
        /// Loaded from the preference key "twitter_handle". The handle text shown in
        /// tv_twitter_handle comes from the key "twitter_hashtag". The save handler keeps the same
        /// pairing.
        /// </summary>
        bool twitter_hashtag;

        /// <summary>
        /// Logo file paths, one per slot. An empty string means no logo yet, and the preview click
        /// handlers then do nothing. SaveBitmapAndSave replaces them with cache-directory paths and
        /// stores each one straight away.
        /// </summary>
        private String topLogoImage, centerLogoImage, bottomLogoImage;
        /// <summary>
        /// Null until a background exists. It is set either by decoding the stored
        /// DEFAULT_BACKGROUND string on load or from the ChooseBackgroundFragment result. Saving
        /// with the background toggle on encodes it back through BitMapToString only when it is
        /// non-null.
        /// </summary>
        private Android.Graphics.Bitmap background;
        /// <summary>
        /// Colour string handed to Color.ParseColor. It comes from the stored DEFAULT_COLOR value
        /// or from the colour dialog's "color" extra. It stays null when neither has supplied one.
        /// </summary>
        private string user_default_color;

        // CALDAVIO-1: Added shared preference
        ISharedPreferences prefs;

        /// <summary>
        /// Names which of the three logo slots a picked or re-cropped image belongs to. UpdateUI
        /// uses it to choose between the crop dialog and a direct save. SaveBitmapAndSave uses it
        /// to choose the preview, file name, preference key and position code.
        /// </summary>
        public enum ImageCaptureFor
        {
            TopLogo,
            CenterLogo,
            BottomLogo
        }

         /// <summary>
         /// Must be set before OpenGallery or a crop preview is opened, because the bitmap arrives
         /// later with no slot attached. Being static, the value is shared by every instance and
         /// outlives this one.
         /// </summary>
         public static ManageProfileFragment.ImageCaptureFor CurrentImageCaptureFor;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
             // Records this instance in clsCommon.CurrentActiveFragment on every resume, so that
             // value follows whichever fragment resumed last.
             clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            View view = inflater.Inflate(Resource.Layout.manage_profile_layout, container, false);

            // CALDAVIO-1: Added shared preference
            prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Activity.ApplicationContext);

            imgBack = view.FindViewById<ImageView>(Resource.Id.iv_back);
            iv_edit_logo_preview = view.FindViewById<ImageView>(Resource.Id.iv_edit_logo_preview);
            iv_edit_logo_center_preview = view.FindViewById<ImageView>(Resource.Id.iv_edit_logo_center_preview);
            iv_edit_logo_bottom_preview = view.FindViewById<ImageView>(Resource.Id.iv_edit_logo_bottom_preview);
            iv_edit_logo = view.FindViewById<ImageView>(Resource.Id.iv_edit_logo);
            iv_edit_center_logo = view.FindViewById<ImageView>(Resource.Id.iv_edit_center_logo);
            iv_edit_bottom_logo = view.FindViewById<ImageView>(Resource.Id.iv_edit_bottom_logo);
            iv_edit_custom_txt = view.FindViewById<ImageView>(Resource.Id.iv_edit_custom_txt);
            iv_caption_edit = view.FindViewById<ImageView>(Resource.Id.iv_caption_edit);
            iv_hashtags = view.FindViewById<ImageView>(Resource.Id.iv_hashtags);
            iv_twitter = view.FindViewById<ImageView>(Resource.Id.iv_twitter);

            iv_twitter_handle_txt = view.FindViewById<ImageView>(Resource.Id.iv_twitter_handle_txt);
            iv_twitter_handle = view.FindViewById<ImageView>(Resource.Id.iv_twitter_handle);

            tb_hashtags = view.FindViewById<ToggleButton>(Resource.Id.tb_hashtags);
            tb_caption_edit = view.FindViewById<ToggleButton>(Resource.Id.tb_caption_edit);
            tb_edit_custom_txt = view.FindViewById<ToggleButton>(Resource.Id.tb_edit_custom_txt);
            tb_edit_logo = view.FindViewById<ToggleButton>(Resource.Id.tb_edit_logo);
            tb_edit_center_logo = view.FindViewById<ToggleButton>(Resource.Id.tb_edit_center_logo);
            tb_edit_bottom_logo = view.FindViewById<ToggleButton>(Resource.Id.tb_edit_bottom_logo);
            tb_twitter = view.FindViewById<ToggleButton>(Resource.Id.tb_twitter);

            tb_default_back = view.FindViewById<ToggleButton>(Resource.Id.tb_default_back);
            tb_default_color = view.FindViewById<ToggleButton>(Resource.Id.tb_default_color);

            iv_edit_logo_info = view.FindViewById<ImageView>(Resource.Id.iv_edit_logo_info);
            iv_edit_logo_center_info = view.FindViewById<ImageView>(Resource.Id.iv_edit_logo_center_info);
            iv_edit_logo_bottom_info = view.FindViewById<ImageView>(Resource.Id.iv_edit_logo_bottom_info);
            iv_custom_txt_info = view.FindViewById<ImageView>(Resource.Id.iv_custom_txt_info);
            iv_caption_edit_info = view.FindViewById<ImageView>(Resource.Id.iv_caption_edit_info);
            iv_hashtags_info = view.FindViewById<ImageView>(Resource.Id.iv_hashtags_info);
            iv_twitter_info = view.FindViewById<ImageView>(Resource.Id.iv_twitter_info);

            iv_default_back = view.FindViewById<ImageView>(Resource.Id.iv_default_back);
            iv_default_back_preview = view.FindViewById<ImageView>(Resource.Id.iv_default_back_preview);
            iv_default_color = view.FindViewById<ImageView>(Resource.Id.iv_default_color);
            iv_default_color_preview = view.FindViewById<ImageView>(Resource.Id.iv_default_color_preview);
            iv_default_back_info = view.FindViewById<ImageView>(Resource.Id.iv_default_back_info);
            iv_default_color_info = view.FindViewById<ImageView>(Resource.Id.iv_default_color_info);

            // The typeface is loaded once from the asset file. It is then applied to the page
            // title, the section headings and the save button.
            Android.Graphics.Typeface face = Android.Graphics.Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            tv_PageTitle = view.FindViewById<TextView>(Resource.Id.tv_PageTitle);
            tv_edit_logo_head = view.FindViewById<TextView>(Resource.Id.tv_edit_logo_head);
            tv_edit_center_logo_head = view.FindViewById<TextView>(Resource.Id.tv_edit_center_logo_head);
            tv_edit_bottom_logo_head = view.FindViewById<TextView>(Resource.Id.tv_edit_bottom_logo_head);
            tv_custom_txt = view.FindViewById<TextView>(Resource.Id.tv_custom_txt);
            tv_caption_edit = view.FindViewById<TextView>(Resource.Id.tv_caption_edit);
            tv_hashtags = view.FindViewById<TextView>(Resource.Id.tv_hashtags);
            tv_twitter = view.FindViewById<TextView>(Resource.Id.tv_twitter);
            tv_twitter_handle = view.FindViewById<TextView>(Resource.Id.tv_twitter_handle);
            tb_twitter_handle = view.FindViewById<ToggleButton>(Resource.Id.tb_twitter_handle);

            tv_PageTitle.Typeface = face;
            tv_edit_logo_head.Typeface = face;
            tv_edit_center_logo_head.Typeface = face;
            tv_edit_bottom_logo_head.Typeface = face;
            tv_custom_txt.Typeface = face;
            tv_caption_edit.Typeface = face;
            tv_hashtags.Typeface = face;
            tv_twitter.Typeface = face;
            btn_profile_save = view.FindViewById<Button>(Resource.Id.btn_profile_save);
            btn_profile_save.Typeface = face;

            ISharedPreferencesEditor editor = prefs.Edit();

            // Sharedpreference checking for toggle button and text view
            hashtags = prefs.GetBoolean("profile_hashtags", false);
            caption = prefs.GetBoolean("profile_caption", false);
            custom_txt = prefs.GetBoolean("profile_custom_txt", false);
            edit_logo = prefs.GetBoolean("profile_edit_logo", false);
            edit_center_logo = prefs.GetBoolean("profile_edit_center_logo", false);
            edit_bottom_logo = prefs.GetBoolean("profile_edit_bottom_logo", false);
            twitter = prefs.GetBoolean("profile_twitter", false);
            default_back_handle = prefs.GetBoolean("default_background_handle", true);
            default_color_handle = prefs.GetBoolean("default_color_handle", false);

            // Note the crossed keys: the toggle state is read from "twitter_handle" and the handle
            // text from "twitter_hashtag".
            twitter_hashtag = prefs.GetBoolean("twitter_handle", false);
            tv_twitter_handle.Text = prefs.GetString("twitter_hashtag", "");


            // An empty stored value means no background has been saved. Otherwise the string is
            // decoded with StringToBitMap into background. A later save with the toggle still on
            // then writes the same bitmap back.
            if (!GetString(DEFAULT_BACKGROUND).Equals(string.Empty))
            {
                background = StringToBitMap(GetString(DEFAULT_BACKGROUND));
                iv_default_back_preview.SetImageBitmap(background);

            }
            // The preview shows the stored colour when there is one, else SET_DEFAULT_COLOR. In
            // the fallback case user_default_color is left unset.
            if (!GetString(DEFAULT_COLOR).Equals(string.Empty))
            {
                user_default_color = GetString(DEFAULT_COLOR);
                Android.Graphics.Color newColor = Android.Graphics.Color.ParseColor(user_default_color);
                iv_default_color_preview.SetBackgroundColor(newColor);

            }
            else
            {
                Android.Graphics.Color newColor = Android.Graphics.Color.ParseColor(SET_DEFAULT_COLOR);
                iv_default_color_preview.SetBackgroundColor(newColor);

            }


            // The toggles start from the stored values read above.
            tb_hashtags.Checked = hashtags;
            tb_caption_edit.Checked = caption;
            tb_edit_custom_txt.Checked = custom_txt;
            tb_edit_logo.Checked = edit_logo;
            tb_edit_center_logo.Checked = edit_center_logo;
            tb_edit_bottom_logo.Checked = edit_bottom_logo;
            tb_twitter.Checked = twitter;
            tb_default_back.Checked = default_back_handle;
            tb_default_color.Checked = default_color_handle;


            tb_twitter_handle.Checked = twitter_hashtag;

            // Each text setting defaults to empty when its key is absent.
            tv_custom_txt.Text = prefs.GetString("profile_custom_txt_tv", "");
            tv_caption_edit.Text = prefs.GetString("profile_caption_tv", "");
            tv_hashtags.Text = prefs.GetString("profile_hashtags_tv", "");

            // The stored value is a file path, parsed as a URI for the preview. Empty strings come
            // through unchanged from the default.
            topLogoImage = prefs.GetString("profile_logo_top", "");
            iv_edit_logo_preview.SetImageURI(Android.Net.Uri.Parse(topLogoImage));


            centerLogoImage = prefs.GetString("profile_logo_center", "");
            iv_edit_logo_center_preview.SetImageURI(Android.Net.Uri.Parse(centerLogoImage));


            bottomLogoImage = prefs.GetString("profile_logo_bottom", "");
            iv_edit_logo_bottom_preview.SetImageURI(Android.Net.Uri.Parse(bottomLogoImage));

            // The slot is set before opening the crop dialog because confirming the crop saves and
            // uploads the result for CurrentImageCaptureFor. Tapping an empty slot does nothing.
            iv_edit_logo_preview.Click += delegate
            {
                if (!string.IsNullOrEmpty(topLogoImage))
                {
                    CurrentImageCaptureFor = ImageCaptureFor.TopLogo;
                    showImagePreview(topLogoImage, "Top Logo Image Preview");
                }
            };

            // The center logo uses a view-only dialog whose buttons both just close it, so it is
            // never re-cropped from here.
            iv_edit_logo_center_preview.Click += delegate
            {
                if (!string.IsNullOrEmpty(centerLogoImage))
                {
                    CurrentImageCaptureFor = ImageCaptureFor.CenterLogo;
                    showImagePreviewForCenterLogo(centerLogoImage, "Center Logo Image Preview");
                }
            };

            iv_edit_logo_bottom_preview.Click += delegate
            {
                if (!string.IsNullOrEmpty(bottomLogoImage))
                {
                    CurrentImageCaptureFor = ImageCaptureFor.BottomLogo;
                    showImagePreview(bottomLogoImage, "Bottom Logo Image Preview");
                }
            };

            // Reads the constant key TwitterHandle, the same key the save handler writes
            // tv_twitter.Text to.
            tv_twitter.Text = prefs.GetString(TwitterHandle, "");

            // A ToggleButton flips Checked before its click listeners run, so Checked here is the
            // new state. Only the preview changes here; the stored colour is written by the save
            // handler.
            tb_default_color.Click += (o, e) =>
            {
                if(tb_default_color.Checked)
                {
                    // Turning the toggle on reloads user_default_color from the store. This
                    // replaces any colour picked in the dialog but not yet saved.
                    if (!GetString(DEFAULT_COLOR).Equals(string.Empty))
                    {
                        user_default_color = GetString(DEFAULT_COLOR);
                        Android.Graphics.Color newColor = Android.Graphics.Color.ParseColor(user_default_color);
                        iv_default_color_preview.SetBackgroundColor(newColor);


                    }
                    else
                    {
                        Android.Graphics.Color newColor = Android.Graphics.Color.ParseColor(SET_DEFAULT_COLOR);
                        iv_default_color_preview.SetBackgroundColor(newColor);
                    }
                }
                else
                {
                        // With the toggle off the preview shows SET_DEFAULT_COLOR. A save in this
                        // state writes an empty DEFAULT_COLOR.
                        Android.Graphics.Color newColor = Android.Graphics.Color.ParseColor(SET_DEFAULT_COLOR);
                        iv_default_color_preview.SetBackgroundColor(newColor);
                }
                
            };


            // Request code 13 routes the dialog's result to the first branch of OnActivityResult.
            // That branch expects an "image" byte-array extra.
            iv_default_back.Click += delegate
            {
                AndroidX.Fragment.App.FragmentTransaction fragTransaction = FragmentManager.BeginTransaction();

                var dialogFragment = new ChooseBackgroundFragment();
                dialogFragment.SetTargetFragment(this, 13);
                dialogFragment.Show(fragTransaction, "Dialog Fragment");
            };

            iv_twitter_handle_txt.Click += delegate
            {
                
                // The current handle text seeds the checkboxes, so reopening the dialog shows the
                // last choice.
                ShowTwitterHashTag(tv_twitter_handle.Text);
            };
            // Request code 14 lands in the else branch of OnActivityResult, which handles every
            // code other than 13 by reading a "color" extra.
            iv_default_color.Click += delegate
            {
                AndroidX.Fragment.App.FragmentTransaction fragTransaction = FragmentManager.BeginTransaction();

                var dialogFragment = new SearchColorDialogFragment();
                dialogFragment.SetTargetFragment(this, 14);
                dialogFragment.Show(fragTransaction, "SearchColorDialogFragment");
            };
            // Each info icon shows a fixed message and title through ShowAlertInfo and changes no
            // state.
            iv_edit_logo_info.Click += delegate
            {
                ShowAlertInfo(Activity, "Automatically adds your top logo or picture to each image you share.", "Top Logo / Image");
            };
            iv_edit_logo_center_info.Click += delegate
            {
                ShowAlertInfo(Activity, "Automatically adds your center logo or picture to each image you share.", "Center Logo / Image");
            };

            iv_edit_logo_bottom_info.Click += delegate
            {
                ShowAlertInfo(Activity, "Automatically adds your bottom logo or picture to each image you share.", "Bottom Logo / Image");
            };

            iv_custom_txt_info.Click += delegate
            {
                ShowAlertInfo(Activity, "Automatically adds your personalised text to each image you share.", "Custom Text");
            };

            iv_caption_edit_info.Click += delegate
            {
                ShowAlertInfo(Activity, "Automatically adds your personalised caption to each post you share.", "Caption");
            };

            iv_hashtags_info.Click += delegate
            {
                ShowAlertInfo(Activity, "Automatically adds the fixture details as #hashtags to your caption", "#Hashtags");
            };
            iv_twitter_info.Click += delegate
            {
                ShowAlertInfo(Activity, "Automatically adds teams & leagues twitter @names to the caption. (If the twitter names are in the database)", "@Twitter");
            };

            iv_twitter_handle.Click += delegate
            {
                // Shows the same message and title as iv_twitter_info.
                ShowAlertInfo(Activity, "Automatically adds teams & leagues twitter @names to the caption. (If the twitter names are in the database)", "@Twitter");
            };
            iv_default_back_info.Click += delegate
            {
                ShowAlertInfo(Activity, "Automatically adds your background to each image you share.", "Background");
            };
            iv_default_color_info.Click += delegate
            {
                ShowAlertInfo(Activity, "Automatically adds your info boxes background to each image you share.", "Info boxes background");
            };

            // Only this handler persists toggles, text and the default background and colour.
            // Until it runs those edits exist only in the views and fields.
            btn_profile_save.Click += delegate
            {
                try
                {
                    // Nothing is saved unless the stored "isPaid" value is exactly "true". Any
                    // other value shows the upgrade alert instead.
                    if (GetString("isPaid").Equals("true"))
                    {
                        // shared preference for toggle buttons
                        saveTBSharedPreference("profile_hashtags", tb_hashtags.Checked);
                        saveTBSharedPreference("profile_caption", tb_caption_edit.Checked);
                        saveTBSharedPreference("profile_custom_txt", tb_edit_custom_txt.Checked);
                        saveTBSharedPreference("profile_edit_logo", tb_edit_logo.Checked); // Top Logo Image
                        saveTBSharedPreference("profile_edit_center_logo", tb_edit_center_logo.Checked);
                        saveTBSharedPreference("profile_edit_bottom_logo", tb_edit_bottom_logo.Checked);
                        saveTBSharedPreference("profile_twitter", tb_twitter.Checked);
                        saveTBSharedPreference("twitter_handle", tb_twitter_handle.Checked);
                        saveTBSharedPreference("default_background_handle", tb_default_back.Checked);
                        saveTBSharedPreference("default_color_handle", tb_default_color.Checked);

                        // shared preference for text views
                        saveTVSharedPreference("profile_hashtags_tv", tv_hashtags.Text);
                        saveTVSharedPreference("profile_caption_tv", tv_caption_edit.Text);
                        saveTVSharedPreference("profile_custom_txt_tv", tv_custom_txt.Text);
                        // SaveBitmapAndSave has already stored these paths when a logo was set.
                        // Writing them again here keeps the same values.
                        saveTVSharedPreference("profile_logo_top", topLogoImage);
                        saveTVSharedPreference("profile_logo_center", centerLogoImage);
                        saveTVSharedPreference("profile_logo_bottom", bottomLogoImage);
                        saveTVSharedPreference(TwitterHandle, tv_twitter.Text);
                        saveTVSharedPreference("twitter_hashtag", tv_twitter_handle.Text);
                        // With the toggle on but no background yet, nothing is written and any
                        // older stored background stays. With the toggle off an empty string is
                        // stored, which the load code reads as no background.
                        if(tb_default_back.Checked)
                        {
                            if (background != null)
                            {
                                SaveString(DEFAULT_BACKGROUND, BitMapToString(background));
                            }
                                
                        }   else
                        {
                            SaveString(DEFAULT_BACKGROUND, string.Empty);
                        }
                        // Mirrors the background rule. Toggle on stores user_default_color; toggle
                        // off stores an empty string, which makes the next load fall back to
                        // SET_DEFAULT_COLOR.
                        if (tb_default_color.Checked)
                        {
                            SaveString(DEFAULT_COLOR, user_default_color);
                        }
                        else
                        {
                            SaveString(DEFAULT_COLOR, string.Empty);
                        }

                        // The request is started with this fragment passed in. UpdateProfileReturn
                        // and UpdateProfileFailed below each hide the loader that ShowLoader
                        // opens.
                        clsUpdateProfile util = new clsUpdateProfile(this);
                        util.callUpdateProfile();

                        util = null;

                        ShowLoader(Activity, "Saving Settings...");
                    }
                    else
                    {
                        ShowAlertUpgrade(Activity, clsMessage.Need_to_Upgrade, clsMessage.CALDAVIO_head_popup);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged. Preferences written before the exception stay
                    // written, and no loader is shown.
                    Android.Util.Log.Debug("*****", ex.StackTrace);
                }
            };
            iv_edit_logo.Click += delegate
            {
                // The slot is set even when OpenGallery then shows the upgrade alert instead of
                // the picker.
                CurrentImageCaptureFor = ImageCaptureFor.TopLogo;
                OpenGallery();
            };

            iv_edit_center_logo.Click += delegate
            {
                CurrentImageCaptureFor = ImageCaptureFor.CenterLogo;
                OpenGallery();
            };

            iv_edit_bottom_logo.Click += delegate
            {
                CurrentImageCaptureFor = ImageCaptureFor.BottomLogo;
                OpenGallery();
            };

            iv_edit_custom_txt.Click += delegate
            {
                // CurrentInputBoxFor must be set before the dialog opens, because its confirm
                // button decides which text view receives the text.
                clsCommon.CurrentInputBoxFor = clsCommon.InputBoxFor.CustomLabel;
                ShowInputBoxAlert("Custom Text", true);
            };

            iv_caption_edit.Click += delegate
            {
                clsCommon.CurrentInputBoxFor = clsCommon.InputBoxFor.Caption;
                ShowInputBoxAlert("Caption", true);
            };

            iv_hashtags.Click += delegate
            {
                // The dialog's checkboxes are seeded from the current hashtag text.
                ShowHashTag(tv_hashtags.Text);
            };
            iv_twitter.Click += delegate
            {      
                // This input goes to tv_twitter, which is saved under the TwitterHandle key.
                clsCommon.CurrentInputBoxFor = clsCommon.InputBoxFor.TwitterHandle;
                ShowInputBoxAlert("Twitter Handle", true);
            };

            imgBack.Click += delegate
            {
                // CALDAVIO-5: Changes done to link edit profile back key
                Activity.OnBackPressed();
            };
            return view;
        }

        /// <summary>
        /// Shows the image size notice, then opens the gallery for the slot named by "top",
        /// "center" or "bottom". Any other string leaves CurrentImageCaptureFor at its previous
        /// value.
        /// </summary>
        private void EditLogo(string imageEditFor)
        {
            View view = Activity.LayoutInflater.Inflate(Resource.Layout.alert_background_image_info, null);


            AlertDialog builder = new AlertDialog.Builder(Activity).Create();
            builder.Window.RequestFeature(WindowFeatures.NoTitle);
            builder.Window.SetTitleColor(Android.Graphics.Color.Red);
            builder.SetView(view);
            builder.SetCanceledOnTouchOutside(false);

            TextView txt_message = view.FindViewById<TextView>(Resource.Id.txt_message);
            TextView txt_head = view.FindViewById<TextView>(Resource.Id.txt_head);
            txt_head.Text = clsMessage.CALDAVIO_head_popup;
            txt_message.Text = clsMessage.Adv_image_size_alert_message;

            Button btn_upgrade = view.FindViewById<Button>(Resource.Id.btn_upgrade);

            // The notice is dismissed before the slot is set and the gallery opens.
            btn_upgrade.Click += delegate
            {
                builder.Dismiss();
                if(imageEditFor == "top")
                {
                    CurrentImageCaptureFor = ImageCaptureFor.TopLogo;
                }
                else if (imageEditFor == "center")
                {
                    CurrentImageCaptureFor = ImageCaptureFor.CenterLogo;
                }
                else if (imageEditFor == "bottom")
                {
                    CurrentImageCaptureFor = ImageCaptureFor.BottomLogo;
                }
                OpenGallery();

            };

            builder.Show();
        }

        /// <summary>
        /// Writes one boolean with its own editor and Apply, so each key is applied separately.
        /// </summary>
        private void saveTBSharedPreference(string key, bool value)
        {
            // CALDAVIO-1: Added shared preference
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(key, value);
            editor.Apply();
        }

        /// <summary>
        /// Writes one string with its own editor and Apply. The logo path saves in
        /// SaveBitmapAndSave use this too.
        /// </summary>
        private void saveTVSharedPreference(string key, string value)
        {
            // CALDAVIO-1: Added shared preference
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutString(key, value);
            editor.Apply();
        }

        /// <summary>
        /// View-only preview. Both buttons just dismiss, and no state or file changes.
        /// </summary>
        private void showImagePreviewForCenterLogo(string imagePath, string title)
        {
            try
            {
                View view = Activity.LayoutInflater.Inflate(Resource.Layout.alert_preview_image, null);

                AlertDialog builder = new AlertDialog.Builder(Activity).Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.Window.SetTitleColor(Android.Graphics.Color.Red);
                builder.SetView(view);
                builder.SetCanceledOnTouchOutside(false);

                ImageView iv_image_preview = view.FindViewById<ImageView>(Resource.Id.iv_image_preview);

                // The stored file path is parsed as a URI so SetImageURI can load it.
                iv_image_preview.SetImageURI(Android.Net.Uri.Parse(imagePath));
                iv_image_preview.Visibility = ViewStates.Visible;

                TextView txt_head = view.FindViewById<TextView>(Resource.Id.txt_head);
                txt_head.Text = title;

                ImageButton btn_edit = view.FindViewById<ImageButton>(Resource.Id.btn_edit);
                btn_edit.Click += delegate
                {
                    builder.Dismiss();
                };

                Button btn_upgrade = view.FindViewById<Button>(Resource.Id.btn_upgrade);

                btn_upgrade.Click += delegate
                {
                    builder.Dismiss();
                };

                builder.Show();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Crop preview for a logo already saved on disk. Confirming re-captures the visible crop
        /// area and saves and uploads it again for the slot in CurrentImageCaptureFor, which the
        /// preview click handlers set just before calling this.
        /// </summary>
        private void showImagePreview(string imagePath, string title)
        {
            try
            {
                View view = Activity.LayoutInflater.Inflate(Resource.Layout.alert_preview_image_122, null);

                AlertDialog builder = new AlertDialog.Builder(Activity).Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.Window.SetTitleColor(Android.Graphics.Color.Red);
                builder.SetView(view);
                builder.SetCanceledOnTouchOutside(false);
                LinearLayout ll_for_image_crop = view.FindViewById<LinearLayout>(Resource.Id.ll_for_image_crop);

                var image = view.FindViewById<ScaleImageView>(Resource.Id.iv_image_preview);
                // BitmapFactory.DecodeFile returns null when the file is missing or unreadable,
                // and the view then shows no image.
                image.SetImageBitmap(BitmapFactory.DecodeFile(imagePath));
                image.Visibility = ViewStates.Visible;

                TextView txt_head = view.FindViewById<TextView>(Resource.Id.txt_head);
                txt_head.Text = title;

                ImageButton btn_edit = view.FindViewById<ImageButton>(Resource.Id.btn_edit);
                btn_edit.Click += delegate
                {
                    builder.Dismiss();
                };

                Button btn_upgrade = view.FindViewById<Button>(Resource.Id.btn_upgrade);

                btn_upgrade.Click += delegate
                {
                    // The saved logo is the rendered crop area of the layout, not the original
                    // file. The copy is taken before DestroyDrawingCache releases the cache
                    // bitmap. Rgb565 stores 16 bits per pixel with no alpha channel.
                    ll_for_image_crop.BuildDrawingCache(true);
                    Android.Graphics.Bitmap viewCapture = ll_for_image_crop.GetDrawingCache(true).Copy(Android.Graphics.Bitmap.Config.Rgb565, false);
                    ll_for_image_crop.DestroyDrawingCache();

                    SaveBitmapAndSave(viewCapture);

                    builder.Dismiss();
                };

                builder.Show();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Overload used by UpdateUI for a freshly picked bitmap. Only "top" sets the heading; any
        /// other value leaves the layout's own heading text.
        /// </summary>
        private void showImagePreview(Android.Graphics.Bitmap imageBitmap, string imageFor)
        {
            try
            {
                View view = Activity.LayoutInflater.Inflate(Resource.Layout.alert_preview_image_122, null);

                AlertDialog builder = new AlertDialog.Builder(Activity).Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.Window.SetTitleColor(Android.Graphics.Color.Red);
                builder.SetView(view);
                builder.SetCanceledOnTouchOutside(false);
                LinearLayout ll_for_image_crop = view.FindViewById<LinearLayout>(Resource.Id.ll_for_image_crop);

                var image = view.FindViewById<ScaleImageView>(Resource.Id.iv_image_preview);
                image.SetImageBitmap(imageBitmap);
                image.Visibility = ViewStates.Visible;

                TextView txt_head = view.FindViewById<TextView>(Resource.Id.txt_head);
                if (imageFor == "top")
                {
                    txt_head.Text = "Top Logo Image Preview";
                }
                ImageButton btn_edit = view.FindViewById<ImageButton>(Resource.Id.btn_edit);
                btn_edit.Click += delegate
                {
                    builder.Dismiss();
                };

                Button btn_upgrade = view.FindViewById<Button>(Resource.Id.btn_upgrade);

                btn_upgrade.Click += delegate
                {
                    // Same capture as the file-based preview. The slot comes from
                    // CurrentImageCaptureFor, not from imageFor.
                    ll_for_image_crop.BuildDrawingCache(true);
                    Android.Graphics.Bitmap viewCapture = ll_for_image_crop.GetDrawingCache(true).Copy(Android.Graphics.Bitmap.Config.Rgb565,false);
                    ll_for_image_crop.DestroyDrawingCache();

                    SaveBitmapAndSave(viewCapture);
                    
                    builder.Dismiss();
                };

                builder.Show();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Single text input dialog shared by custom text, caption and handle. Which field receives
        /// the text is decided by clsCommon.CurrentInputBoxFor, which the caller must set first.
        /// </summary>
        private void ShowInputBoxAlert(string hintText, bool isBlank)
        {
            try
            {


                View view = Activity.LayoutInflater.Inflate(Resource.Layout.alert_selected_item, null);

                AlertDialog builder = new AlertDialog.Builder(Activity).Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.Window.SetTitleColor(Android.Graphics.Color.Red);
                builder.SetView(view);
                builder.SetCanceledOnTouchOutside(false);

                EditText txt_edit_box = view.FindViewById<EditText>(Resource.Id.et_typeMessage);

                txt_edit_box.Hint = hintText;
                TextView txt_head = view.FindViewById<TextView>(Resource.Id.txt_head);
                txt_head.Text = clsMessage.CALDAVIO_head_popup;

                ImageButton btn_edit = view.FindViewById<ImageButton>(Resource.Id.btn_edit);
                btn_edit.Click += delegate
                {
                    clsCommon.HideKeyboard(txt_edit_box, Activity);
                    builder.Dismiss();
                };

                Button btn_upgrade = view.FindViewById<Button>(Resource.Id.btn_upgrade);

                btn_upgrade.Click += delegate
                {
                    // Every caller here passes isBlank as true, so an empty entry is accepted and
                    // clears the target field. With false, an empty entry shows the Enter_Text
                    // alert and keeps the dialog open.
                    if (!String.IsNullOrEmpty(txt_edit_box.Text) || isBlank)
                    {
                        clsCommon.HideKeyboard(txt_edit_box, Activity);
                        builder.Dismiss();
                        // Caption and TwitterHandle have their own targets. Every other
                        // CurrentInputBoxFor value writes to tv_custom_txt.
                        if (CurrentInputBoxFor == InputBoxFor.Caption)
                        {
                            tv_caption_edit.Text = txt_edit_box.Text;
                        }
                        else if(CurrentInputBoxFor == InputBoxFor.TwitterHandle) 
                        {
                            tv_twitter.Text = txt_edit_box.Text;
                        }
                        else
                        {
                            tv_custom_txt.Text = txt_edit_box.Text;
                        }
                    }
                    else
                        clsCommon.ShowAlert(Activity, clsMessage.Enter_Text, clsMessage.CALDAVIO_head_popup);
                };
                // The keyboard is requested for the edit box before the dialog is shown.
                clsCommon.ShowKeyboard(txt_edit_box, Activity);
                builder.Show();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Gated on the same "isPaid" value as the save button. The pick starts through Activity
        /// with request code 6, so the result goes to the activity's OnActivityResult, not this
        /// fragment's.
        /// </summary>
        private void OpenGallery()
        {
            if (GetString("isPaid").Equals("true"))
            {

                // ActionPick on the external images collection, narrowed to image types and
                // wrapped in a chooser.
                Intent intent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);


                intent.SetType("image/*");
                Activity.StartActivityForResult(Intent.CreateChooser(intent, "Select photo"), 6);
            }
            else
            {
                ShowAlertUpgrade(Activity, clsMessage.Need_to_Upgrade, clsMessage.CALDAVIO_head_popup);
            }
        }

        #region Override Methods

        /// <summary>
        /// Entry point for a picked bitmap. Null is ignored. Top and bottom go through the crop
        /// dialog before saving, while center is saved as given. The slot must already be in
        /// CurrentImageCaptureFor.
        /// </summary>
        public void UpdateUI(Android.Graphics.Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return;
            }

            if (ImageCaptureFor.TopLogo == CurrentImageCaptureFor)
            {
                showImagePreview(bitmap, "top");
            }
            else if (ImageCaptureFor.CenterLogo == CurrentImageCaptureFor)
            {
                SaveBitmapAndSave(bitmap);
            }
            else if (ImageCaptureFor.BottomLogo == CurrentImageCaptureFor)
            {
                showImagePreview(bitmap, "bottom");
            }
        }

        /// <summary>
        /// Shows the bitmap in the slot's preview and writes it to a per-slot file in the cache
        /// directory. It stores that path in the field and preferences right away, then uploads the
        /// image. All of this happens without the save button.
        /// </summary>
        private async void SaveBitmapAndSave(Bitmap bmp)
        {
            if(bmp!=null)
            {
                // "topLogo.png" is also the fallback name, so if CurrentImageCaptureFor held no
                // known value the image would land in the top logo file. The enum has only three
                // members, so each branch below sets its own name.
                string imageFileName = "topLogo.png";
                 // The preview is updated before the file is written, so it shows the new image
                 // even if writing fails.
                 if (ImageCaptureFor.TopLogo == CurrentImageCaptureFor)
                {
                    iv_edit_logo_preview.SetImageBitmap(bmp);
                    imageFileName = "topLogo.png";
                }   else if (ImageCaptureFor.CenterLogo == CurrentImageCaptureFor)
                {
                    iv_edit_logo_center_preview.SetImageBitmap(bmp);
                    imageFileName = "centerLogo.png";
                }   else if (ImageCaptureFor.BottomLogo == CurrentImageCaptureFor)
                {
                    iv_edit_logo_bottom_preview.SetImageBitmap(bmp);
                    imageFileName = "bottomLogo.png";
                }

                var cachePath = Context.CacheDir.AbsolutePath;

                // Each slot has a fixed file name and FileMode.Create overwrites it. For example,
                // a center logo always lands at the cache directory path joined with
                // "centerLogo.png".
                var finalPath = System.IO.Path.Combine(cachePath, imageFileName);

                var stream = new FileStream(finalPath, FileMode.Create);
                // PNG is lossless, so the quality argument of 100 has no effect on the output.
                bmp.Compress(Bitmap.CompressFormat.Png, 100, stream);

                stream.Close();

                // Position codes sent with the upload: "1" for top, "2" for center, "3" for
                // bottom. The initial value is the top code.
                string adPosition = "1";
                if (ImageCaptureFor.TopLogo == CurrentImageCaptureFor)
                {
                    topLogoImage = finalPath;
                    saveTVSharedPreference("profile_logo_top", topLogoImage);
                    adPosition = "1";
                }
                else if (ImageCaptureFor.CenterLogo == CurrentImageCaptureFor)
                {
                    centerLogoImage = finalPath;
                    saveTVSharedPreference("profile_logo_center", centerLogoImage);
                    adPosition = "2";
                }
                else if (ImageCaptureFor.BottomLogo == CurrentImageCaptureFor)
                {
                    bottomLogoImage = finalPath;
                    saveTVSharedPreference("profile_logo_bottom", bottomLogoImage);
                    adPosition = "3";
                }

                var ms = new MemoryStream();
                // A second PNG encoding in memory supplies the upload bytes. The quality argument
                // of 0 is ignored for PNG, so the bytes match the saved file's image.
                bmp.Compress(Bitmap.CompressFormat.Png, 0, ms);
                byte[] imageArr = ms.ToArray();

                // The upload receives the position code, the PNG bytes and the same file name used
                // on disk.
                clsUpdateUserAdPosition util = new clsUpdateUserAdPosition(this,adPosition,imageArr, imageFileName);
                util.callUpdateUserAdPosition();
            }
        }

        /// <summary>
        /// Checkbox dialog for the hashtag tokens. It reads the current text, lets the user toggle
        /// five tokens, and on confirm rebuilds tv_hashtags from the checked boxes.
        /// </summary>
        private void ShowHashTag( string hashtagText)
        {

            try
            {
                View view = Activity.LayoutInflater.Inflate(Resource.Layout.layout_hashtgas_list, null);


                AlertDialog builder = new AlertDialog.Builder(Activity).Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.Window.SetTitleColor(Android.Graphics.Color.Red);
                builder.SetView(view);
                builder.SetCanceledOnTouchOutside(false);

                LinearLayout ll_hashtag_home_team = view.FindViewById<LinearLayout>(Resource.Id.ll_hashtag_home_team);
                LinearLayout ll_hashtag_away_team = view.FindViewById<LinearLayout>(Resource.Id.ll_hashtag_away_team);
                LinearLayout ll_hashtag_league = view.FindViewById<LinearLayout>(Resource.Id.ll_hashtag_league);
                LinearLayout ll_hashtag_sports = view.FindViewById<LinearLayout>(Resource.Id.ll_hashtag_sports);
                LinearLayout ll_hashtag_country = view.FindViewById<LinearLayout>(Resource.Id.ll_hashtag_country);

                CheckBox cb_hashtag_hometeam = view.FindViewById<CheckBox>(Resource.Id.cb_hashtag_hometeam);
                CheckBox cb_hashtag_awayteam = view.FindViewById<CheckBox>(Resource.Id.cb_hashtag_awayteam);
                CheckBox cb_hashtag_league = view.FindViewById<CheckBox>(Resource.Id.cb_hashtag_league);
                CheckBox cb_hashtag_sports = view.FindViewById<CheckBox>(Resource.Id.cb_hashtag_sports);
                CheckBox cb_hashtag_country = view.FindViewById<CheckBox>(Resource.Id.cb_hashtag_country);

                // Each box is checked when its token appears anywhere in the text. For example,
                // "#Home #League" checks the home and league boxes only.
                if (hashtagText.Contains("#Home"))
                {
                    cb_hashtag_hometeam.Checked = true;
                }
                else
                {
                    cb_hashtag_hometeam.Checked = false;
                }
                if (hashtagText.Contains("#Away"))
                {
                    cb_hashtag_awayteam.Checked = true;
                }
                else
                {
                    cb_hashtag_awayteam.Checked = false;
                }
                if (hashtagText.Contains("#League"))
                {
                    cb_hashtag_league.Checked = true;
                }
                else
                {
                    cb_hashtag_league.Checked = false;
                }
                if (hashtagText.Contains("#Sport"))
                {
                    cb_hashtag_sports.Checked = true;
                }
                else
                {
                    cb_hashtag_sports.Checked = false;
                }
                if (hashtagText.Contains("#Country"))
                {
                    cb_hashtag_country.Checked = true;
                }
                else
                {
                    cb_hashtag_country.Checked = false;
                }

                // Tapping a whole row flips its checkbox, so the row acts as a larger touch
                // target.
                ll_hashtag_home_team.Click += delegate
                {
                    cb_hashtag_hometeam.Checked = cb_hashtag_hometeam.Checked ? false : true;

                };

                ll_hashtag_away_team.Click += delegate
                {
                    cb_hashtag_awayteam.Checked = cb_hashtag_awayteam.Checked ? false : true;

                };

                ll_hashtag_league.Click += delegate
                {
                    cb_hashtag_league.Checked = cb_hashtag_league.Checked ? false : true;

                };

                ll_hashtag_sports.Click += delegate
                {
                    cb_hashtag_sports.Checked = cb_hashtag_sports.Checked ? false : true;

                };

                ll_hashtag_country.Click += delegate
                {
                    cb_hashtag_country.Checked = cb_hashtag_country.Checked ? false : true;

                };


                TextView txt_head = view.FindViewById<TextView>(Resource.Id.txt_head);
                txt_head.Text = clsMessage.CALDAVIO_head_popup;



                // Cancel leaves tv_hashtags unchanged.
                ImageButton btn_edit = view.FindViewById<ImageButton>(Resource.Id.btn_edit);
                btn_edit.Click += delegate
                {
                    builder.Dismiss();
                };

                Button btn_upgrade = view.FindViewById<Button>(Resource.Id.btn_upgrade);

                btn_upgrade.Click += delegate
                {
                    // Tokens are appended in fixed order with a leading space. Away and country
                    // alone give " #Away #Country", home alone gives "#Home", and none checked
                    // gives an empty string. The Contains check reads all of these back correctly.
                    string hashtagTextFormat = "";
                    if (cb_hashtag_hometeam.Checked)
                    {
                        hashtagTextFormat = "#Home";
                    }
                    if (cb_hashtag_awayteam.Checked)
                    {
                        hashtagTextFormat = hashtagTextFormat + " #Away";
                    }
                    if (cb_hashtag_league.Checked)
                    {
                        hashtagTextFormat = hashtagTextFormat + " #League";
                    }
                    if (cb_hashtag_sports.Checked)
                    {
                        hashtagTextFormat = hashtagTextFormat + " #Sport";
                    }
                    if (cb_hashtag_country.Checked)
                    {
                        hashtagTextFormat = hashtagTextFormat + " #Country";
                    }

                    tv_hashtags.Text = hashtagTextFormat; 
                    builder.Dismiss();
                };

                builder.Show();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Same dialog as ShowHashTag but with "@" tokens. On confirm it writes tv_twitter_handle
        /// instead of tv_hashtags.
        /// </summary>
        private void ShowTwitterHashTag(string hashtagText)
        {

            try
            {
                View view = Activity.LayoutInflater.Inflate(Resource.Layout.layout_hashtgas_list, null);


                AlertDialog builder = new AlertDialog.Builder(Activity).Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.Window.SetTitleColor(Android.Graphics.Color.Red);
                builder.SetView(view);
                builder.SetCanceledOnTouchOutside(false);

                LinearLayout ll_hashtag_home_team = view.FindViewById<LinearLayout>(Resource.Id.ll_hashtag_home_team);
                LinearLayout ll_hashtag_away_team = view.FindViewById<LinearLayout>(Resource.Id.ll_hashtag_away_team);
                LinearLayout ll_hashtag_league = view.FindViewById<LinearLayout>(Resource.Id.ll_hashtag_league);
                LinearLayout ll_hashtag_sports = view.FindViewById<LinearLayout>(Resource.Id.ll_hashtag_sports);
                LinearLayout ll_hashtag_country = view.FindViewById<LinearLayout>(Resource.Id.ll_hashtag_country);

                CheckBox cb_hashtag_hometeam = view.FindViewById<CheckBox>(Resource.Id.cb_hashtag_hometeam);
                CheckBox cb_hashtag_awayteam = view.FindViewById<CheckBox>(Resource.Id.cb_hashtag_awayteam);
                CheckBox cb_hashtag_league = view.FindViewById<CheckBox>(Resource.Id.cb_hashtag_league);
                CheckBox cb_hashtag_sports = view.FindViewById<CheckBox>(Resource.Id.cb_hashtag_sports);
                CheckBox cb_hashtag_country = view.FindViewById<CheckBox>(Resource.Id.cb_hashtag_country);

                // Each box is checked when its "@" token appears in the handle text. For example,
                // "@Away @Sport" checks away and sport.
                if (hashtagText.Contains("@Home"))
                {
                    cb_hashtag_hometeam.Checked = true;
                }
                else
                {
                    cb_hashtag_hometeam.Checked = false;
                }
                if (hashtagText.Contains("@Away"))
                {
                    cb_hashtag_awayteam.Checked = true;
                }
                else
                {
                    cb_hashtag_awayteam.Checked = false;
                }
                if (hashtagText.Contains("@League"))
                {
                    cb_hashtag_league.Checked = true;
                }
                else
                {
                    cb_hashtag_league.Checked = false;
                }
                if (hashtagText.Contains("@Sport"))
                {
                    cb_hashtag_sports.Checked = true;
                }
                else
                {
                    cb_hashtag_sports.Checked = false;
                }
                if (hashtagText.Contains("@Country"))
                {
                    cb_hashtag_country.Checked = true;
                }
                else
                {
                    cb_hashtag_country.Checked = false;
                }

                ll_hashtag_home_team.Click += delegate
                {
                    cb_hashtag_hometeam.Checked = cb_hashtag_hometeam.Checked ? false : true;

                };

                ll_hashtag_away_team.Click += delegate
                {
                    cb_hashtag_awayteam.Checked = cb_hashtag_awayteam.Checked ? false : true;

                };

                ll_hashtag_league.Click += delegate
                {
                    cb_hashtag_league.Checked = cb_hashtag_league.Checked ? false : true;

                };

                ll_hashtag_sports.Click += delegate
                {
                    cb_hashtag_sports.Checked = cb_hashtag_sports.Checked ? false : true;

                };

                ll_hashtag_country.Click += delegate
                {
                    cb_hashtag_country.Checked = cb_hashtag_country.Checked ? false : true;

                };


                TextView txt_head = view.FindViewById<TextView>(Resource.Id.txt_head);
                txt_head.Text = clsMessage.CALDAVIO_head_popup;



                ImageButton btn_edit = view.FindViewById<ImageButton>(Resource.Id.btn_edit);
                btn_edit.Click += delegate
                {
                    builder.Dismiss();
                };

                Button btn_upgrade = view.FindViewById<Button>(Resource.Id.btn_upgrade);

                btn_upgrade.Click += delegate
                {
                    // Same fixed-order build as the hashtag dialog. For example, league and
                    // country give " @League @Country".
                    string hashtagTextFormat = "";
                    if (cb_hashtag_hometeam.Checked)
                    {
                        hashtagTextFormat = "@Home";
                    }
                    if (cb_hashtag_awayteam.Checked)
                    {
                        hashtagTextFormat = hashtagTextFormat + " @Away";
                    }
                    if (cb_hashtag_league.Checked)
                    {
                        hashtagTextFormat = hashtagTextFormat + " @League";
                    }
                    if (cb_hashtag_sports.Checked)
                    {
                        hashtagTextFormat = hashtagTextFormat + " @Sport";
                    }
                    if (cb_hashtag_country.Checked)
                    {
                        hashtagTextFormat = hashtagTextFormat + " @Country";
                    }

                    tv_twitter_handle.Text = hashtagTextFormat;
                    builder.Dismiss();
                };

                builder.Show();
            }
            catch
            {

            }
        }

        #endregion

        /// <summary>
        /// Closes the loader opened by the save handler and shows the generic failure alert.
        /// </summary>
        public void UpdateProfileFailed()
        {
            HideLoader();
            ShowAlert(Activity, clsMessage.Generic_Failed, clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// Closes the loader and shows the success alert. The response object is not read.
        /// </summary>
        public void UpdateProfileReturn(UpdateProfileResponseData obj)
        {
            HideLoader();
            ShowAlert(Activity, clsMessage.Setting_Save_Success, clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// Request code 13 carries a background image from ChooseBackgroundFragment. Every other
        /// code is treated as a colour result, whatever its resultCode.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            Android.Util.Log.Debug("TestFragment", "Got result");
            if (requestCode == 13)
            {
                // A background pick that is not Ok is ignored, and the previous background stays.
                if (resultCode == (int)Android.App.Result.Ok)
                {
                    try
                    {
                        // Decodes the "image" extra into background and shows it. It is written to
                        // the store only when the save button runs with the background toggle on.
                        byte[] imageArr = data.GetByteArrayExtra("image");
                        background = BitmapFactory.DecodeByteArray(imageArr, 0, imageArr.Length);

                        iv_default_back_preview.SetImageBitmap(background);
                    }
                    catch (Java.Lang.Exception e)
                    {
                        // Java exceptions during decoding are shown as a toast and leave the
                        // preview as it was.
                        Toast.MakeText(Activity, e.Message, ToastLength.Long).Show();
                    }

                }
            }   else
            {
                // The "color" extra replaces user_default_color and the preview. The save handler
                // stores it only while the colour toggle is checked.
                user_default_color = data.GetStringExtra("color");
                Android.Graphics.Color newColor = Android.Graphics.Color.ParseColor(user_default_color);
                iv_default_color_preview.SetBackgroundColor(newColor);
            }
           
        }
    }
    
}
