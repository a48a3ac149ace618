using System;
using System.Globalization;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CALDAVIO.Activities;

namespace CALDAVIO
{
    /// <summary>
    /// The post screen for a captured graphic (or a picture from the gallery): the caption built
    /// from the profile's caption, hashtags and Twitter handles, a place, the networks to post to,
    /// then "Share now", "More" (the system share sheet) or "Schedule".
    /// </summary>
    public class PreparePostFragment : AndroidX.Fragment.App.Fragment
    {
        public Bitmap CaptureImage { get; set; }

        ImageView iv_post_image;
        EditText et_caption, et_place;
        CheckBox cb_facebook, cb_twitter, cb_instagram;
        // The relative schedule options count back from the fixture only for a fixture's graphic.
        bool captureFromCamera;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            captureFromCamera = !(clsCommon.CurrentActiveFragment is TemplateReadyFragment || clsCommon.CurrentActiveFragment is ScheduleDetailsFragment)
                || !DateTime.TryParseExact(clsCommon.SelectedDateTime, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
            clsCommon.CurrentActiveFragment = this;
        }

        public override void OnResume()
        {
            base.OnResume();
            clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.prepare_post, container, false);
            iv_post_image = view.FindViewById<ImageView>(Resource.Id.iv_post_image);
            et_caption = view.FindViewById<EditText>(Resource.Id.et_caption);
            et_place = view.FindViewById<EditText>(Resource.Id.et_place);
            cb_facebook = view.FindViewById<CheckBox>(Resource.Id.cb_facebook);
            cb_twitter = view.FindViewById<CheckBox>(Resource.Id.cb_twitter);
            cb_instagram = view.FindViewById<CheckBox>(Resource.Id.cb_instagram);
            view.FindViewById<TextView>(Resource.Id.tv_share_notice).Text = clsMessage.CALDAVIO_share_notice;
            iv_post_image.SetImageBitmap(CaptureImage);
            et_caption.Text = Caption();

            view.FindViewById<ImageView>(Resource.Id.imgBack).Click += delegate { Activity.OnBackPressed(); };
            view.FindViewById<Button>(Resource.Id.btn_photo_library).Click += delegate { Fragments.ChooseBackgroundFragment.OpenGallery(Activity); };
            view.FindViewById<Button>(Resource.Id.btn_share_now).Click += delegate
            {
                if (!SaveChoices())
                    return;
                string image = clsCommon.BitmapToBase64(CaptureImage);
                if (cb_facebook.Checked) Post(Activity, "f", et_caption.Text, image);
                if (cb_twitter.Checked) Post(Activity, "t", et_caption.Text, image);
                if (cb_instagram.Checked) Post(Activity, "i", et_caption.Text, image);
            };
            view.FindViewById<Button>(Resource.Id.btn_more).Click += delegate
            {
                Post(Activity, "m", et_caption.Text, clsCommon.BitmapToBase64(CaptureImage));
            };
            view.FindViewById<Button>(Resource.Id.btn_schedule).Click += delegate
            {
                if (!SaveChoices())
                    return;
                var schedule = new SchedulePostFragment { Arguments = new Bundle() };
                schedule.Arguments.PutBoolean("captureFromCamera", captureFromCamera);
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Id, schedule);
                transaction.AddToBackStack(null);
                transaction.Commit();
            };
            return view;
        }

        /// <summary>
        /// A picture from the gallery or camera takes the graphic's place; a cancelled pick (null)
        /// changes nothing.
        /// </summary>
        public void UpdateUI(Bitmap bitmap)
        {
            if (bitmap == null)
                return;
            CaptureImage = bitmap;
            iv_post_image.SetImageBitmap(bitmap);
            captureFromCamera = true;
        }

        /// <summary>
        /// Stores the networks, text, image and place that SchedulePostFragment and AlarmReceiver
        /// read; false (with a toast) when no network is checked.
        /// </summary>
        bool SaveChoices()
        {
            if (!cb_facebook.Checked && !cb_twitter.Checked && !cb_instagram.Checked)
            {
                Toast.MakeText(Activity, "Please choose at least one option", ToastLength.Long).Show();
                return false;
            }
            clsCommon.SetFacebookPostCheck(cb_facebook.Checked ? "1" : "0");
            clsCommon.SetTwitterPostCheck(cb_twitter.Checked ? "1" : "0");
            clsCommon.SetInstaPostCheck(cb_instagram.Checked ? "1" : "0");
            clsCommon.SaveString("scheduletext", et_caption.Text);
            clsCommon.SaveString("scheduleFile", clsCommon.BitmapToBase64(CaptureImage));
            clsCommon.SaveString("tag_id", "");
            clsCommon.SaveString("location_id", et_place.Text.Trim());
            return true;
        }

        /// <summary>
        /// The profile's caption, hashtags (#Home, #Away, #League, #Sport, #Country) and Twitter
        /// handles (@Home, @Away, @League), each where the profile turns it on, filled from the
        /// chosen fixture; a token with nothing to fill is dropped.
        /// </summary>
        string Caption()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity.ApplicationContext);
            string caption = prefs.GetBoolean("profile_caption", false) ? prefs.GetString("profile_caption_tv", "") : "";
            if (prefs.GetBoolean("profile_hashtags", false))
                caption += " " + Fill(prefs.GetString("profile_hashtags_tv", ""), "#", ("Home", clsCommon.SelectedHomeTeam), ("Away", clsCommon.SelectedAwayTeam),
                    ("League", clsCommon.SelectedLeague), ("Sport", clsCommon.SelectedGame), ("Country", clsCommon.SelectedCountry));
            if (prefs.GetBoolean("twitter_handle", false))
                caption += " " + Fill(prefs.GetString("twitter_hashtag", ""), "@", ("Home", clsCommon.HomeTwitter), ("Away", clsCommon.AwayTwitter),
                    ("League", clsCommon.LeagueTwitter), ("Sport", ""), ("Country", ""));
            return string.Join(" ", caption.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }

        static string Fill(string format, string mark, params (string Token, string Value)[] values)
        {
            foreach (var (token, value) in values)
                format = format.Replace(mark + token, string.IsNullOrWhiteSpace(value) ? "" : mark + value.Replace(" ", "").TrimStart('@', '#'));
            return format;
        }

        /// <summary>
        /// Posts a text and an image (Base64, as stored) to one network: "f" Facebook and "i"
        /// Instagram through their post screens, "t" Twitter's app, anything else the system share
        /// sheet. Also used when a scheduled post's alarm comes.
        /// </summary>
        public static void Post(Context context, string type, string text, string image)
        {
            if (type == "f" || type == "i")
            {
                clsCommon.SaveString(type == "f" ? "facebookPostText" : "instaPostText", text);
                clsCommon.SaveString(type == "f" ? "facebookPostFile" : "instaPostFile", image);
                Intent intent = new Intent(context, type == "f" ? typeof(FacebookPostActivity) : typeof(InstaPostActivity));
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
                return;
            }
            if (type == "t" && !clsCommon.isAppInstalled("com.twitter.android"))
            {
                Toast.MakeText(context, "Twitter App not Installed", ToastLength.Long).Show();
                return;
            }
            Intent share = new Intent(Intent.ActionSend);
            share.SetType("image/*");
            share.PutExtra(Intent.ExtraText, text);
            string path = MediaStore.Images.Media.InsertImage(context.ContentResolver, clsCommon.StringToBitMap(image), "CALDAVIO", "CALDAVIO");
            if (path != null)
                share.PutExtra(Intent.ExtraStream, Android.Net.Uri.Parse(path));
            share.AddFlags(ActivityFlags.NewTask);
            if (type == "t")
                share.SetPackage("com.twitter.android");
            context.StartActivity(type == "t" ? share : Intent.CreateChooser(share, "Share"));
        }
    }
}
