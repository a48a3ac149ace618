/*
 * Shows the final match-day graphic assembled from the selections held in clsCommon (background,
 * team badges and names, league logo, uploaded logo, date, time and custom text), then lets the
 * user save it to the gallery or pass it on to PreparePostFragment. OnCreateView binds the views,
 * decides what is visible from the premier and paid flags and saved preferences, and wires the
 * buttons. Capture snapshots ll_background into a bitmap, and both the save path and the post path
 * use that bitmap. AdvBannerReturn and AdvBannerFailed are called from outside: they fill the two
 * advert slots and, when isRedirect is set, perform the pending move to PreparePostFragment.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Google.Android.Material.Snackbar;
using CALDAVIO.Helper;

namespace CALDAVIO
{
    public class CreateTemplateFinalFragment : AndroidX.Fragment.App.Fragment
    {

        ImageView imgBack, iv_teamA, iv_teamB, iv_UploadLogo, iv_team_vs, caldavio_logo, iv_caldavio_logo_2, iv_caldavio_advert_2, iv_caldavio_advert_1, iv_League;
        Button btn_post, btn_save;
        LinearLayout ll_background, ll_customtext, ll_date, ll_team_parent;
        RelativeLayout ll_UploadLogo, ll_teamA, ll_teamB;
        FrameLayout rlpost_content;

        TextView tv_custom_text, tv_teamA, tv_teamB, tv_time, tv_date;
        /// <summary>
        /// Tap targets for the two advert images; both stay null until AdvBannerReturn sees a row
        /// for that position, and taps are ignored while they are null.
        /// </summary>
        String caldavio_advert_1, caldavio_advert_2;
        ISharedPreferences prefs;

        /// <summary>
        /// Set by outside code to ask that the next AdvBannerReturn or AdvBannerFailed call open
        /// PreparePostFragment; each of those methods clears the flag once it uses it.
        /// </summary>
        public bool isRedirect = false;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.frgShare, container, false);
            btn_post = (Button)view.FindViewById(Resource.Id.btn_post);
            btn_save = (Button)view.FindViewById(Resource.Id.btn_save);
            ll_background = (LinearLayout)view.FindViewById(Resource.Id.ll_background);
            ll_customtext = (LinearLayout)view.FindViewById(Resource.Id.ll_customtext);
            ll_UploadLogo = view.FindViewById<RelativeLayout>(Resource.Id.ll_UploadLogo);
            rlpost_content = view.FindViewById<FrameLayout>(Resource.Id.rlpost_content);
            iv_teamA = view.FindViewById<ImageView>(Resource.Id.iv_teamA);
            iv_teamB = view.FindViewById<ImageView>(Resource.Id.iv_teamB);
            iv_UploadLogo = view.FindViewById<ImageView>(Resource.Id.iv_UploadLogo);
            imgBack = view.FindViewById<ImageView>(Resource.Id.imgBack);

            tv_custom_text = view.FindViewById<TextView>(Resource.Id.tv_custom_text);
            tv_teamA = view.FindViewById<TextView>(Resource.Id.tv_teamA);
            tv_teamB = view.FindViewById<TextView>(Resource.Id.tv_teamB);
            tv_time = view.FindViewById<TextView>(Resource.Id.tv_time);
            tv_date = view.FindViewById<TextView>(Resource.Id.tv_date);
            iv_team_vs = view.FindViewById<ImageView>(Resource.Id.iv_team_vs);
            caldavio_logo = view.FindViewById<ImageView>(Resource.Id.caldavio_logo);
            iv_caldavio_logo_2 = view.FindViewById<ImageView>(Resource.Id.iv_caldavio_logo_2);
            iv_caldavio_advert_2 = view.FindViewById<ImageView>(Resource.Id.iv_caldavio_advert_2);
            iv_caldavio_advert_1 = view.FindViewById<ImageView>(Resource.Id.iv_caldavio_advert_1);
            iv_League = view.FindViewById<ImageView>(Resource.Id.iv_League);
            ll_date = view.FindViewById<LinearLayout>(Resource.Id.ll_date);
            ll_team_parent = view.FindViewById<LinearLayout>(Resource.Id.ll_team_parent);
            ll_teamA = view.FindViewById<RelativeLayout>(Resource.Id.ll_teamA);
            ll_teamB = view.FindViewById<RelativeLayout>(Resource.Id.ll_teamB);

            // Default shared preferences hold the user's branding and advert toggles, which are
            // read below.
            prefs = PreferenceManager.GetDefaultSharedPreferences(Activity.ApplicationContext);

            Typeface tf1 = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            btn_post.Typeface = tf1;
            btn_save.Typeface = tf1;

            Typeface tf2 = Typeface.CreateFromAsset(Activity.Assets, "BebasNeue Regular.otf");

            tv_custom_text.Typeface = tf2;
            tv_teamA.Typeface = tf2;
            tv_teamB.Typeface = tf2;
            tv_time.Typeface = tf2;
            tv_date.Typeface = tf2;

            // Only premier users can hide the logos. The branding preference defaults to "1",
            // meaning shown, so with no saved value both logos are visible. Non-premier users
            // always get the main logo and never the second one.
            if (clsCommon.GetString("isPremier").Equals("true"))
            {
                string strBranding = prefs.GetString(clsCommon.CaldavioBranding, "1");
                if (!strBranding.Equals("1"))
                {
                    caldavio_logo.Visibility = ViewStates.Invisible;
                    iv_caldavio_logo_2.Visibility = ViewStates.Invisible;
                }
                else
                {
                    caldavio_logo.Visibility = ViewStates.Visible;
                    iv_caldavio_logo_2.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                caldavio_logo.Visibility = ViewStates.Visible;
                iv_caldavio_logo_2.Visibility = ViewStates.Invisible;
            }

            // Adverts can only be hidden by paid users whose advert preference is anything other
            // than "1". Unpaid users always see both advert slots.
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                string strAdverts = prefs.GetString(clsCommon.CaldavioAdverts, "1");
                if (!strAdverts.Equals("1"))
                {
                    iv_caldavio_advert_1.Visibility = ViewStates.Invisible;
                    iv_caldavio_advert_2.Visibility = ViewStates.Invisible;
                }
                else
                {
                    iv_caldavio_advert_1.Visibility = ViewStates.Visible;
                    iv_caldavio_advert_2.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                iv_caldavio_advert_1.Visibility = ViewStates.Visible;
                iv_caldavio_advert_2.Visibility = ViewStates.Visible;
            }

            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };

            btn_save.Click += delegate
            {
                // API 23 is where runtime permissions begin, so storage access must be requested
                // before saving. Older versions save straight away because the permission is
                // granted at install time.
                if ((int)Build.VERSION.SdkInt >= 23)
                {
                    GetGalleryPermissionAsync();
                }
                else
                {
                    SaveToGallery();
                }
            };


            btn_post.Click += delegate
            {

                try
                {
                    // The snapshot is taken before the transaction replaces this fragment, while
                    // ll_background is still laid out. AddToBackStack lets Back return to this
                    // screen. Any exception, including a failed capture, shows the capture error
                    // alert instead of navigating.
                    AndroidX.Fragment.App.FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
                    PreparePostFragment preparePostFragment = new PreparePostFragment();
                    preparePostFragment.CaptureImage = Capture();
                    fragmentTransaction.Replace(Resource.Id.container, preparePostFragment);
                    fragmentTransaction.AddToBackStack(null);
                    fragmentTransaction.Commit();
                }
                catch
                {
                    clsCommon.ShowAlert(Activity, clsMessage.UNABLE_TO_CAPTURE, clsCommon.FullName);
                }
            };


            // ll_background is the view that Capture turns into the image, so everything placed
            // inside it ends up in the saved or posted graphic.
            ll_background.SetBackgroundDrawable(new BitmapDrawable(clsCommon.SelectedBackground));

            if (clsCommon.SelectedHomebadge != null)
            {
                iv_teamA.SetImageBitmap(clsCommon.SelectedHomebadge);
                // A green border overlay is added only when a badge bitmap exists, so empty slots
                // have no frame.
                iv_teamA.Foreground = ContextCompat.GetDrawable(Activity, Resource.Drawable.cus_border_green);
            }

            if (clsCommon.SelectedAwaybadge != null)
            {
                iv_teamB.SetImageBitmap(clsCommon.SelectedAwaybadge);
                iv_teamB.Foreground = ContextCompat.GetDrawable(Activity, Resource.Drawable.cus_border_green);
            }

            if (clsCommon.SelectedSportsLogo != null)
            {
                iv_League.SetImageDrawable(new BitmapDrawable(clsCommon.SelectedSportsLogo));
            }

            if (clsCommon.SelectedLogo != null)
            {
                iv_UploadLogo.SetImageDrawable(new BitmapDrawable(clsCommon.SelectedLogo));
                // The container is made fully opaque when a logo exists; without a logo it is
                // hidden below.
                ll_UploadLogo.Alpha = 1f;
            }
            else
            {
                ll_UploadLogo.Visibility = ViewStates.Invisible;
            }

            // Each filled-in text field gives its container the custom background. ll_team_parent
            // holds time and both team names, so it gets the background if any one of those three
            // is non-empty, and may receive it more than once.
            if (!string.IsNullOrEmpty(clsCommon.SelectedDate))
            {
                clsCommon.SetCustomDrawableBackground(ll_date);
            }
            if (!string.IsNullOrEmpty(clsCommon.SelectedTime))
            {
                clsCommon.SetCustomDrawableBackground(ll_team_parent);
            }
            if (!string.IsNullOrEmpty(clsCommon.SelectedHomeTeam))
            {
                clsCommon.SetCustomDrawableBackground(ll_team_parent);
            }
            if (!string.IsNullOrEmpty(clsCommon.SelectedAwayTeam))
            {
                clsCommon.SetCustomDrawableBackground(ll_team_parent);
            }

            tv_date.Text = clsCommon.SelectedDate;
            tv_time.Text = clsCommon.SelectedTime;
            tv_teamA.Text = clsCommon.SelectedHomeTeam;
            tv_teamB.Text = clsCommon.SelectedAwayTeam;

            // Custom text shows at 70% opacity so the background stays partly visible behind it.
            // Invisible, unlike Gone, keeps the layout space, so the other elements do not move.
            if (!string.IsNullOrEmpty(clsCommon.CustomText))
            {
                tv_custom_text.Text = clsCommon.CustomText;
                ll_customtext.Visibility = ViewStates.Visible;
                ll_customtext.Alpha = 0.7f;
            }
            else
            {
                ll_customtext.Visibility = ViewStates.Invisible;
            }

            // Only an exact empty string hides the date row here. The team row is hidden only when
            // time, home team and away team are all empty strings.
            if (clsCommon.SelectedDate == "")
            {
                ll_date.Visibility = ViewStates.Invisible;
            }

            if (clsCommon.SelectedTime == "" && clsCommon.SelectedHomeTeam == "" && clsCommon.SelectedAwayTeam == "")
            {
                ll_team_parent.Visibility = ViewStates.Invisible;
            }

            if (clsCommon.SelectedHomebadge == null)
            {
                ll_teamA.Visibility = ViewStates.Invisible;
            }

            if (clsCommon.SelectedAwaybadge == null)
            {
                ll_teamB.Visibility = ViewStates.Invisible;
            }

            // The "vs" marker is kept whenever at least one badge is present and hidden only when
            // both are missing.
            if (clsCommon.SelectedAwaybadge == null && clsCommon.SelectedHomebadge == null)
            {
                iv_team_vs.Visibility = ViewStates.Invisible;
            }

            // The advert links are only assigned later by AdvBannerReturn, so each handler checks
            // the field when it is tapped, not when it is attached.
            iv_caldavio_advert_1.Click += delegate
            {
                if (caldavio_advert_1 != null)
                {
                    openLink(caldavio_advert_1);
                }
            };

            iv_caldavio_advert_2.Click += delegate
            {
                if (caldavio_advert_2 != null)
                {
                    openLink(caldavio_advert_2);
                }
            };

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        /// <summary>
        /// Renders ll_background through its drawing cache and copies it as RGB_565, which has no
        /// alpha channel and uses half the memory of ARGB_8888. The copy is needed because
        /// DestroyDrawingCache releases the cached bitmap right after. If the cache comes back
        /// null, the Copy call throws; every caller wraps Capture in a try/catch and shows an alert
        /// instead.
        /// </summary>
        public Bitmap Capture()
        {
            ll_background.BuildDrawingCache(true);

            Bitmap bitmap = ll_background.GetDrawingCache(true).Copy(Bitmap.Config.Rgb565, false);
            ll_background.DestroyDrawingCache();
            return bitmap;

        }

        private void SaveToGallery()
        {
            // Picks one analytics event from the account type. Paid and premier logs "premier",
            // paid alone logs "pro", unpaid with a non-empty stored user ID logs "free", and
            // anything else logs "guest". The event is sent before the capture, so it is recorded
            // even when the save fails.
            clsLog Log = new clsLog();
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                if (clsCommon.GetString("isPremier").Equals("true"))
                {
                    Log.callLogAsync("save_gallery_premier_android", Activity);
                    Log = null;
                }
                else
                {
                    Log.callLogAsync("save_gallery_pro_android", Activity);
                    Log = null;
                }

            }
            else
            {
                if (clsCommon.GetString(clsCommon.UserIDString) != null && clsCommon.GetString(clsCommon.UserIDString) != "")
                {
                    Log.callLogAsync("save_gallery_free_android", Activity);
                    Log = null;
                }
                else
                {
                    Log.callLogAsync("save_gallery_guest_android", Activity);
                    Log = null;
                }
            }

            try
            {
                Bitmap bitmap = Capture();
                // The image title and description are both the current local time as 14 digits,
                // year down to seconds. A failure in either the capture or the MediaStore insert
                // shows the UNABLE_TO_SAVE alert.
                MediaStore.Images.Media.InsertImage(Activity.ContentResolver, bitmap, DateTime.Now.ToString("yyyyMMddHHmmss"), DateTime.Now.ToString("yyyyMMddHHmmss"));
                clsCommon.ShowAlert(Activity, clsMessage.Successfully_Save_Image_Gallery, clsCommon.FullName);
            }
            catch
            {
                clsCommon.ShowAlert(Activity, clsMessage.UNABLE_TO_SAVE, clsCommon.FullName);
            }

        }


        /// <summary>
        /// Saves straight away if write access is already granted. Otherwise it asks for the
        /// permission with request code 102, showing an indefinite Snackbar first when Android says
        /// a rationale is due. The save then continues in OnRequestPermissionsResult.
        /// </summary>
        async System.Threading.Tasks.Task GetGalleryPermissionAsync()
        {
            string[] PERMISSIONS = {
                Android.Manifest.Permission.WriteExternalStorage
            };

            if (Activity.CheckSelfPermission(PERMISSIONS[0]) == Permission.Granted)
            {
                SaveToGallery();
            }
            else
            {
                if (ShouldShowRequestPermissionRationale(PERMISSIONS[0]))
                {
                    Snackbar.Make(View, "Extrenal storage write access require for capture image.", Snackbar.LengthIndefinite)                            .SetAction("OK", new System.Action<View>(delegate (View obj)
                    {
                        RequestPermissions(PERMISSIONS, 102);
                    })).Show();
                }
                else
                {
                    RequestPermissions(new string[] { Android.Manifest.Permission.WriteExternalStorage }, 102);
                }
            }

        }

        /// <summary>
        /// Handles only request code 102 from GetGalleryPermissionAsync. It checks the permission
        /// again instead of reading grantResults, and saves only if it is now granted; a denial
        /// does nothing and shows nothing.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (requestCode == 102)
            {
                string[] PERMISSIONS = {
                    Android.Manifest.Permission.WriteExternalStorage
                };

                if (Activity.CheckSelfPermission(PERMISSIONS[0]) == Permission.Granted)
                {
                    SaveToGallery();
                }
            }
        }

        /// <summary>
        /// Rows are matched by the string positions "1" and "2"; any other position is skipped. If
        /// several rows share a position, the last one's link is kept and its image request goes
        /// into the same view. A null advtPositions list leaves both slots unchanged but still
        /// allows the pending redirect below.
        /// </summary>
        public void AdvBannerReturn(AdvObject obj)
        {
            if (obj.advtPositions != null)
            {
                foreach (AdvtPosition row in obj.advtPositions)
                {
                    if (row.position == "1")
                    {
                        // If the banner image fails to load, the caldavio_banner drawable is
                        // shown, but caldavio_advert_1 still takes this row's link, so tapping
                        // opens turl regardless of which image is showing.
                        Glide.With(Activity).Load(row.image).Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.All)).Apply(RequestOptions.SkipMemoryCacheOf(false)).Error(Resource.Drawable.caldavio_banner).Placeholder(Resource.Drawable.horizontal_banner).Into(iv_caldavio_advert_1);
                        // Each image is cached on disk and in memory. The horizontal_banner
                        // drawable shows while the image loads.
                        caldavio_advert_1 = row.turl;
                    }
                    else if (row.position == "2")
                    {
                        Glide.With(Activity).Load(row.image).Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.All)).Apply(RequestOptions.SkipMemoryCacheOf(false)).Error(Resource.Drawable.caldavio_banner).Placeholder(Resource.Drawable.horizontal_banner).Into(iv_caldavio_advert_2);
                        caldavio_advert_2 = row.turl;
                    }
                }
            }

            // isRedirect is cleared before navigating so that a second banner callback cannot push
            // PreparePostFragment twice.
            if (isRedirect == true)
            {
                isRedirect = false;
                try
                {
                    AndroidX.Fragment.App.FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
                    PreparePostFragment preparePostFragment = new PreparePostFragment();
                    preparePostFragment.CaptureImage = Capture();
                    fragmentTransaction.Replace(Resource.Id.container, preparePostFragment);
                    fragmentTransaction.AddToBackStack(null);
                    fragmentTransaction.Commit();
                }
                catch
                {
                    clsCommon.ShowAlert(Activity, clsMessage.UNABLE_TO_CAPTURE, clsCommon.FullName);
                }
            }

        }

        /// <summary>
        /// Failure counterpart of AdvBannerReturn: the advert slots keep their current images and
        /// links, but a pending redirect still goes ahead, so a failed advert fetch does not block
        /// posting.
        /// </summary>
        public void AdvBannerFailed()
        {
            if (isRedirect == true)
            {
                isRedirect = false;
                try
                {
                    AndroidX.Fragment.App.FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
                    PreparePostFragment preparePostFragment = new PreparePostFragment();
                    preparePostFragment.CaptureImage = Capture();
                    fragmentTransaction.Replace(Resource.Id.container, preparePostFragment);
                    fragmentTransaction.AddToBackStack(null);
                    fragmentTransaction.Commit();
                }
                catch
                {
                    clsCommon.ShowAlert(Activity, clsMessage.UNABLE_TO_CAPTURE, clsCommon.FullName);
                }
            }
        }


        private void openLink(string url)
        {
            try
            {
                if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                {
                    url = "http://" + url;
                }

                Android.Net.Uri uri = Android.Net.Uri.Parse(url); // missing 'http://' will cause crashed  
                Intent intent = new Intent(Intent.ActionView, uri);

                Activity.StartActivity(intent);
            }
            catch
            {

            }
        }




    }
}
