/*
 * Builds a match flyer on screen and turns it into a bitmap for preview or sharing. The flyer
 * content is held in shared Selected... values rather than in this class: background, badges, team
 * names, date, time or result, custom text and league logo. OnCreateView binds the views, wires
 * each tappable area to a text dialog, date picker or image picker, and redraws anything already
 * chosen. Pickers send their results back through ShowInputBoxAlert, OnActivityResult and
 * UpdateUI, keyed by CurrentInputBoxFor and CurrentImageCaptureFor. Create and Share run
 * GeneratePicture to hide empty parts, then Capture ll_background and pass the bitmap to the next
 * fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Google.Android.Material.Snackbar;
using Java.IO;
using Java.Lang;
using ME.Grantland.Widget;
using Newtonsoft.Json;
using CALDAVIO;
using CALDAVIO.Fragments;
using CALDAVIO.Helper;
using static Android.Widget.AdapterView;
using static CALDAVIO.clsCommon;

namespace CALDAVIO
{
    /// <summary>
    /// Holds only view references and a few local fields; the flyer content lives in shared values.
    /// That content therefore survives the view being destroyed and rebuilt when another fragment
    /// replaces this one and is later popped off the back stack.
    /// </summary>
    public class CreateTemplateFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// View references only; every one is assigned in OnCreateView and is replaced each time
        /// the view is recreated.
        /// </summary>
        ImageView imgBack,iv_teamB,iv_teamA,iv_time,iv_date,iv_teamNameA,iv_teamNameB,iv_custom_text,iv_League,iv_selected_background,iv_back_background,iv_frd_background,iv_VS, iv_advt, iv_caldavio_logo,iv_UploadLogo,iv_centerLogo, iv_bottomLogo,iv_brandingLogo;
        Button btn_Create, btn_share;

        LinearLayout ll_customtext, ll_background, ll_teamA_inner, ll_teamB_inner, ll_UploadLogo_Inner, ll_date, ll_time, ll_teamNameA, ll_teamNameB,ll_team_parent,ll_UploadLogo;
        RelativeLayout ll_teamA, ll_teamB;

        TextView tv_custom_text, tv_time, tv_away_badge, tv_home_badge, tv_date, tv_upload_logo, tv_date_sub, tv_teamA_sub, tv_teamB_sub, tv_custom_text_sub;
        /// <summary>
        /// Autofit views shrink their text to fit their box. The _hint views show the placeholders,
        /// and the _final views take over the team names when GeneratePicture prepares the picture.
        /// </summary>
        AutofitTextView tv_teamA, tv_teamB, tv_teamA_hint, tv_teamB_hint, tv_teamA_final,tv_teamB_final;
        private AndroidX.RecyclerView.Widget.RecyclerView lv_background_list;
        RelativeLayout rl_League;

        LinearLayoutManager mLayoutManager;
        
        View vv_line2,vv_line1;

        /// <summary>
        /// Default shared preferences. They supply the profile custom text, the profile logo file
        /// paths and the CaldavioAdverts and CaldavioBranding switches.
        /// </summary>
        ISharedPreferences prefs;
        /// <summary>
        /// Target link of the most recent position "1" entry handled by AdvBannerReturn.
        /// </summary>
        string caldavio_advert_1;

        /// <summary>
        /// Created in BackgroundListReturn; until that runs, mAdapter, lstBackground and
        /// mLayoutManager are all null.
        /// </summary>
        private clsScheduleDetailsBackgroundAdapter mAdapter;
        private List<FlyerBackground> lstBackground;
        /// <summary>
        /// Registers this fragment as the current active one and runs the upgrade check before any
        /// view exists.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            clsCommon.CurrentActiveFragment = this;
            clsCommon.UpgradeAlertShow(Context);
        }

        /// <summary>
        /// Registration is repeated on every resume, not only in OnCreate, so the shared reference
        /// points back here when a fragment pushed on top of this one is popped.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            clsCommon.CurrentActiveFragment = this;
        }
        /// <summary>
        /// ISO form yyyy-MM-dd of the last picked date. The text shown on the flyer and kept in
        /// SelectedDate is the long form built in OnDateSet.
        /// </summary>
        string dateSelected = "";

        /// <summary>
        /// True when the current image came from the Image Search dialog. UpdateUI reads it to give
        /// a badge a plain transparent foreground; camera and gallery photos get the transparentbg
        /// drawable instead.
        /// </summary>
        private bool IsImageSearch;

        /// <summary>
        /// Runs every time the view is recreated, including after a back-stack pop from
        /// PreviewFragment or PreparePostFragment. The freshly inflated layout drops any visibility
        /// changes GeneratePicture made, and the blocks below redraw the flyer from the shared
        /// values.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.frg_create_template, container, false);

            prefs = PreferenceManager.GetDefaultSharedPreferences(Activity.ApplicationContext);

            imgBack = (ImageView)view.FindViewById(Resource.Id.imgBack);


            iv_time = (ImageView)view.FindViewById(Resource.Id.iv_time);
            iv_date = (ImageView)view.FindViewById(Resource.Id.iv_date);
            iv_teamNameA = (ImageView)view.FindViewById(Resource.Id.iv_teamNameA);
            iv_teamNameB = (ImageView)view.FindViewById(Resource.Id.iv_teamNameB);
            iv_custom_text = (ImageView)view.FindViewById(Resource.Id.iv_custom_text);
            iv_UploadLogo = (ImageView)view.FindViewById(Resource.Id.iv_UploadLogo);
            iv_bottomLogo = (ImageView)view.FindViewById(Resource.Id.iv_bottomLogo);
            iv_centerLogo = (ImageView)view.FindViewById(Resource.Id.iv_centerLogo);
            iv_brandingLogo = (ImageView)view.FindViewById(Resource.Id.iv_brandingLogo);
            iv_teamB = (ImageView)view.FindViewById(Resource.Id.iv_teamB);
            iv_teamA = (ImageView)view.FindViewById(Resource.Id.iv_teamA);

            tv_custom_text = (TextView)view.FindViewById(Resource.Id.tv_custom_text);
            tv_teamA = (AutofitTextView)view.FindViewById(Resource.Id.tv_teamA);
            tv_teamB = (AutofitTextView)view.FindViewById(Resource.Id.tv_teamB);

            tv_teamA_hint = (AutofitTextView)view.FindViewById(Resource.Id.tv_teamA_hint);
            tv_teamB_hint = (AutofitTextView)view.FindViewById(Resource.Id.tv_teamB_hint);
            tv_teamA_final = (AutofitTextView)view.FindViewById(Resource.Id.tv_teamA_final);
            tv_teamB_final = (AutofitTextView)view.FindViewById(Resource.Id.tv_teamB_final);
            tv_time = (TextView)view.FindViewById(Resource.Id.tv_time);
            tv_away_badge = (TextView)view.FindViewById(Resource.Id.tv_away_badge);
            tv_home_badge = (TextView)view.FindViewById(Resource.Id.tv_home_badge);
            tv_date = (TextView)view.FindViewById(Resource.Id.tv_date);
            iv_League = (ImageView)view.FindViewById(Resource.Id.iv_League);
            rl_League = (RelativeLayout)view.FindViewById(Resource.Id.rl_League);
            vv_line1 = view.FindViewById(Resource.Id.vv_line1);
            vv_line2 = view.FindViewById(Resource.Id.vv_line2);

            ll_team_parent = view.FindViewById<LinearLayout>(Resource.Id.ll_team_parent);
            // Two fonts are loaded from the app assets. BPreplay is used for the badge labels and
            // the two buttons, and BebasNeue for every text that ends up on the flyer.
            Typeface tfType = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");

            tv_away_badge.Typeface = tfType;
            tv_home_badge.Typeface = tfType;

            Typeface tfType2 = Typeface.CreateFromAsset(Activity.Assets, "BebasNeue Regular.otf");

            tv_custom_text.Typeface = tfType2;
            tv_teamA.Typeface = tfType2;
            tv_teamA_hint.Typeface = tfType2;
            tv_teamB_hint.Typeface = tfType2;
            tv_teamA_final.Typeface = tfType2;
            tv_teamB_final.Typeface = tfType2;
            tv_teamB.Typeface = tfType2;
            tv_time.Typeface = tfType2;
            tv_date.Typeface = tfType2;

            // Sets the smallest size the autofit team names may shrink to, converting 2 dp to
            // pixels. On a display with density 3.0 that gives 6 px, and the int cast drops any
            // fraction.
            tv_teamA.SetMinTextSize((int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 2, this.Context.Resources.DisplayMetrics));
            tv_teamB.SetMinTextSize((int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 2, this.Context.Resources.DisplayMetrics));

            // When the profile has custom text switched on, it seeds the shared CustomText in
            // upper case. The CustomText block further down then shows it, even on a first visit.
            if (prefs.GetBoolean("profile_custom_txt", false))
            {

                clsCommon.CustomText = prefs.GetString("profile_custom_txt_tv", "").ToUpper();
                tv_custom_text.Text = prefs.GetString("profile_custom_txt_tv", "").ToUpper();
                iv_custom_text.Visibility = ViewStates.Gone;
            }

            ll_customtext = (LinearLayout)view.FindViewById(Resource.Id.ll_customtext);
            ll_background = (LinearLayout)view.FindViewById(Resource.Id.ll_background);
            ll_teamA_inner = (LinearLayout)view.FindViewById(Resource.Id.ll_teamA_inner);
            ll_teamB_inner = (LinearLayout)view.FindViewById(Resource.Id.ll_teamB_inner);
            ll_UploadLogo_Inner = (LinearLayout)view.FindViewById(Resource.Id.ll_UploadLogo_Inner);
            ll_date = (LinearLayout)view.FindViewById(Resource.Id.ll_date);
            ll_time = (LinearLayout)view.FindViewById(Resource.Id.ll_time);
            ll_teamNameA = (LinearLayout)view.FindViewById(Resource.Id.ll_teamNameA);
            ll_teamNameB = (LinearLayout)view.FindViewById(Resource.Id.ll_teamNameB);
            ll_teamA = (RelativeLayout)view.FindViewById(Resource.Id.ll_teamA);
            ll_teamB = (RelativeLayout)view.FindViewById(Resource.Id.ll_teamB);
            ll_UploadLogo = (LinearLayout)view.FindViewById(Resource.Id.ll_UploadLogo);

            tv_date_sub = (TextView)view.FindViewById(Resource.Id.tv_date_sub);
            tv_teamA_sub = (TextView)view.FindViewById(Resource.Id.tv_teamA_sub);
            tv_teamB_sub = (TextView)view.FindViewById(Resource.Id.tv_teamB_sub);
            tv_custom_text_sub = (TextView)view.FindViewById(Resource.Id.tv_custom_text_sub);

            iv_VS = (ImageView)view.FindViewById(Resource.Id.iv_VS);
            iv_advt = (ImageView)view.FindViewById(Resource.Id.iv_advt);
            iv_caldavio_logo = (ImageView)view.FindViewById(Resource.Id.iv_caldavio_logo);
            btn_Create = (Button)view.FindViewById(Resource.Id.btn_Create);
            btn_share = (Button)view.FindViewById(Resource.Id.btn_share);

            iv_selected_background = (ImageView)view.FindViewById(Resource.Id.iv_selected_background);
            iv_back_background = (ImageView)view.FindViewById(Resource.Id.iv_back_background);
            iv_frd_background = (ImageView)view.FindViewById(Resource.Id.iv_frd_background);
            lv_background_list = (AndroidX.RecyclerView.Widget.RecyclerView)view.FindViewById(Resource.Id.lv_background_list);

            // Each tappable area stores the field its dialog or picker will fill in
            // CurrentInputBoxFor or CurrentImageCaptureFor before opening it. ShowInputBoxAlert,
            // UpdateUI and OnActivityResult read that shared value instead of taking a parameter,
            // so the order matters.
            ll_customtext.Click += delegate
            {
                // Clickable is cleared before DelayClick is called. The date area further down
                // only calls DelayClick and leaves Clickable alone.
                ll_customtext.Clickable = false;
                DelayClick(ll_customtext);
                CurrentInputBoxFor = InputBoxFor.CustomText;
                ShowInputBoxAlert("Custom Text");
            };
            ll_teamNameA.Click += delegate
            {
                ll_teamNameA.Clickable = false;
                DelayClick(ll_teamNameA);
                CurrentInputBoxFor = InputBoxFor.HomeTeamName;
                ShowInputBoxAlert("Home Team Name");
            };

            // The league logo is offered Image Search like the badges. UpdateUI is where iv_League
            // becomes clickable again once a league image arrives.
            iv_League.Click += delegate
            {
                iv_League.Clickable = false;
                DelayClick(iv_League);
                CurrentImageCaptureFor = ImageCaptureFor.League;
                SelectOptionForImage(true);
            };

            ll_teamNameB.Click += delegate
            {
                ll_teamNameB.Clickable = false;
                DelayClick(ll_teamNameB);
                CurrentInputBoxFor = InputBoxFor.AwayTeamName;
                ShowInputBoxAlert("Away Team Name");
            };

            ll_date.Click += delegate
            {
                DelayClick(ll_date);
                // DatePickerDialog takes a zero-based month, hence Month - 1, and opens on today's
                // date. The picked date is handled by OnDateSet.
                DatePickerDialog datePickerDialog = new DatePickerDialog(Activity, OnDateSet, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day);
                datePickerDialog.Show();
            };

            ll_time.Click += delegate
            {
                ll_time.Clickable = false;
                DelayClick(ll_time);
                CurrentInputBoxFor = InputBoxFor.TimeOrResult;
                ShowInputBoxAlert("Time or Result");
            };

            ll_teamA.Click += delegate
            {
                ll_teamA.Clickable = false;
                DelayClick(ll_teamA);
                CurrentImageCaptureFor = ImageCaptureFor.HomeTeam;
                SelectOptionForImage(true);
            };

            ll_teamB.Click += delegate
            {
                ll_teamB.Clickable = false;
                DelayClick(ll_teamB);
                CurrentImageCaptureFor = ImageCaptureFor.AwayTeam;
                SelectOptionForImage(true);
            };

            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };


            btn_Create.Typeface = tfType;

            // Preview and share differ in timing. GetPictureAndPreview captures after a 500 ms
            // delay, while GetPictureAndShare captures immediately.
            btn_Create.Click += delegate
            { 
                GetPictureAndPreview();
            };

            btn_share.Typeface = tfType;
            btn_share.Click += delegate
            {
                GetPictureAndShare();
            };

            // Restores previously chosen content into the new view. The league logo is stored
            // unrounded, so it is rounded again here just for display.
            if (SelectedSportsLogo != null)
                iv_League.SetImageBitmap(getRoundedShape(SelectedSportsLogo));

            if (SelectedBackground != null)
            {
                ll_background.Background = new BitmapDrawable(Activity.Resources, SelectedBackground);
            }

            // A badge bitmap replaces the placeholder. The hint layout is hidden with Invisible so
            // the frame keeps its space, and the frame background is made transparent.
            if (SelectedHomebadge != null)
            {
                iv_teamA.SetImageBitmap(SelectedHomebadge);
                iv_teamA.Foreground = ContextCompat.GetDrawable(Activity, Resource.Drawable.transparentbg);

                ll_teamA_inner.Visibility = ViewStates.Invisible;
                ll_teamA.Background = ContextCompat.GetDrawable(Activity, Resource.Color.transparant);
            }

            if (SelectedAwaybadge != null)
            {
                iv_teamB.SetImageBitmap(SelectedAwaybadge);
                iv_teamB.Foreground = ContextCompat.GetDrawable(Activity, Resource.Drawable.transparentbg);

                ll_teamB_inner.Visibility = ViewStates.Invisible;
                ll_teamB.Background = ContextCompat.GetDrawable(Activity, Resource.Color.transparant);
            }


            // Date and time only need their icon hidden and text set, because SelectedDate already
            // holds the display form built by OnDateSet.
            if (!string.IsNullOrEmpty(SelectedDate))
            {
                iv_date.Visibility = ViewStates.Gone;
                tv_date_sub.Visibility = ViewStates.Gone;
                tv_date.Text = SelectedDate;

                clsCommon.SetCustomDrawableBackground(ll_date);
            }

            if (!string.IsNullOrEmpty(SelectedTime))
            {
                iv_time.Visibility = ViewStates.Gone;
                tv_time.Text = SelectedTime;
                clsCommon.SetCustomDrawableBackground(ll_team_parent);
            }

            // A stored team name turns the autofit text on and hides the hint. It also stretches
            // the text to full height so autofit sizes the name against the whole box.
            if (!string.IsNullOrEmpty(SelectedHomeTeam))
            {
                tv_teamA.Invalidate();

                tv_teamA.Visibility = ViewStates.Visible;
                tv_teamA_hint.Visibility = ViewStates.Gone;
                var textContainerLayout = (LinearLayout.LayoutParams)tv_teamA.LayoutParameters;
                textContainerLayout.Height = LinearLayout.LayoutParams.MatchParent;
                tv_teamA.LayoutParameters = textContainerLayout;

                tv_teamA.Text = SelectedHomeTeam;
                iv_teamNameA.Visibility = ViewStates.Gone;
                tv_teamA_sub.Visibility = ViewStates.Gone;

                clsCommon.SetCustomDrawableBackground(ll_team_parent);
            }

            if (!string.IsNullOrEmpty(SelectedAwayTeam))
            {
                tv_teamB.Invalidate();

                tv_teamB.Visibility = ViewStates.Visible;
                tv_teamB_hint.Visibility = ViewStates.Gone;
                var textContainerLayout = (LinearLayout.LayoutParams)tv_teamB.LayoutParameters;
                textContainerLayout.Height = LinearLayout.LayoutParams.MatchParent;
                tv_teamB.LayoutParameters = textContainerLayout;

                tv_teamB.Text = SelectedAwayTeam;
                iv_teamNameB.Visibility = ViewStates.Gone;
                tv_teamB_sub.Visibility = ViewStates.Gone;

                clsCommon.SetCustomDrawableBackground(ll_team_parent);
            }

            if (!string.IsNullOrEmpty(clsCommon.CustomText))
            {
                iv_custom_text.Visibility = ViewStates.Gone;
                tv_custom_text_sub.Visibility = ViewStates.Gone;
                tv_custom_text.Visibility = ViewStates.Visible;
                tv_custom_text.Text = clsCommon.CustomText;
            }

            // Logs the user's tier when the flyer screen is created. Paid premier users log
            // create_premier_android and other paid users create_pro_android. Unpaid users with a
            // non-empty user ID log create_free_android, and everyone else logs
            // create_guest_android.
            clsLog log = new clsLog();
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                if (clsCommon.GetString("isPremier").Equals("true"))
                {
                    log.callLogAsync("create_premier_android", this.Activity);
                    log = null;
                }
                else
                {
                    log.callLogAsync("create_pro_android", this.Activity);
                    log = null;
                }
            }
            else
            {
                if (clsCommon.GetString(clsCommon.UserIDString) != null && clsCommon.GetString(clsCommon.UserIDString) != "")
                {
                    log.callLogAsync("create_free_android", this.Activity);
                    log = null;
                }
                else
                {
                    log.callLogAsync("create_guest_android", this.Activity);
                    log = null;
                }
            }


            // Tapping the background preview opens the image picker without Image Search; it
            // offers Show all backgrounds in that slot instead.
            iv_selected_background.Click += delegate
            {
                // Backgrounds are locked while IsFormatted is "1"; the same check guards picking
                // from the background list in BackgroundListReturn.
                if (IsFormatted == "1")
                {
                    ShowAlert(Activity, "This feature is not available for special events", "CALDAVIO");
                    return;
                }
                CurrentImageCaptureFor = ImageCaptureFor.Background;
                SelectOptionForImage(false);
            };


            // The loader shown here is hidden again by NoDataFound, BackgroundListReturn or
            // BackgroundListFailed. With no network the strip stays empty and mLayoutManager stays
            // null.
            if (IsNetworkAvailable(Activity))
            {
                ShowLoader(Activity, "Processing...");
                clsBackground objBackground = new clsBackground(this);
                objBackground.callBackgroundList();
                objBackground = null;
            }
            else
            {
                ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }


            // Custom profile logos replace the admin ads only for paid users whose CaldavioAdverts
            // preference is not "1"; the default "1" means admin ads show whenever the preference
            // was never saved.
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                string advert = prefs.GetString(CaldavioAdverts, "1");
                if (!advert.Equals("1"))
                {
                    if (prefs.GetBoolean("profile_edit_logo", false))
                    {
                        // The profile logo file paths come from preferences. Each decoded bitmap
                        // is also kept in SelectedLogo, SelectedLogoBottom or SelectedLogoCenter.
                        SelectedLogo = BitmapFactory.DecodeFile(prefs.GetString("profile_logo_top", ""));
                        iv_UploadLogo.SetImageBitmap(SelectedLogo);
                        iv_UploadLogo.SetScaleType(ImageView.ScaleType.FitCenter);
                        iv_UploadLogo.Visibility = ViewStates.Visible;
                    }

                    if (prefs.GetBoolean("profile_edit_bottom_logo", false))
                    {
                        SelectedLogoBottom = BitmapFactory.DecodeFile(prefs.GetString("profile_logo_bottom", ""));
                        iv_bottomLogo.SetImageBitmap(SelectedLogoBottom);
                        iv_bottomLogo.SetScaleType(ImageView.ScaleType.FitCenter);
                        iv_bottomLogo.Visibility = ViewStates.Visible;
                    }

                    if (prefs.GetBoolean("profile_edit_center_logo", false))
                    {
                        SelectedLogoCenter = BitmapFactory.DecodeFile(prefs.GetString("profile_logo_center", ""));
                        iv_centerLogo.SetImageBitmap(SelectedLogoCenter);
                        iv_centerLogo.SetScaleType(ImageView.ScaleType.FitCenter);
                        iv_centerLogo.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    ShowAdminAds();
                }
            }
            else
            {
                ShowAdminAds();
            }


            // Branding is hidden only for premier users who changed CaldavioBranding away from its
            // default "1"; everyone else gets the branding image.
            if (clsCommon.GetString("isPremier").Equals("true"))
            {
                string branding = prefs.GetString(CaldavioBranding, "1");
                if (!branding.Equals("1"))
                {
                    iv_brandingLogo.Visibility = ViewStates.Invisible;
                }
                else
                {
                    ShowBrandingImage();
                }
            }
            else
            {
                ShowBrandingImage();
            }

            // The forward arrow scrolls to one item past the last visible one, and the back arrow
            // to one before the first visible one. Both need mLayoutManager, which is null until
            // BackgroundListReturn builds it; any exception thrown here is swallowed.
            iv_frd_background.Click += delegate
            {
                try
                {
                    lv_background_list.GetLayoutManager().ScrollToPosition(mLayoutManager.FindLastVisibleItemPosition() + 1);
                }
                catch
                {

                }
            };

            iv_back_background.Click += delegate
            {
                try
                {
                    lv_background_list.GetLayoutManager().ScrollToPosition(mLayoutManager.FindFirstVisibleItemPosition() - 1);
                }
                catch
                {

                }
            };

            return view;
        }

        /// <summary>
        /// Uses the first admin ad with position "4" as the branding image. It is loaded through
        /// Glide with full disk caching. When no such ad exists, iv_brandingLogo keeps the
        /// visibility the layout gives it.
        /// </summary>
        private void ShowBrandingImage()
        {
            var brandingAds = clsCommon.adminAds.Where(c => c.position == "4").ToList();
            if (brandingAds.Count > 0)
            {
                Glide.With(Activity).Load(brandingAds[0].image)
                .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.All))
                .Apply(RequestOptions.SkipMemoryCacheOf(false)).Into(iv_brandingLogo);
                iv_brandingLogo.SetScaleType(ImageView.ScaleType.FitCenter);
                iv_brandingLogo.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Fills the three logo slots from the shared admin ads, taking the first entry for each
        /// position. Position "1" goes to the top logo, "2" to the centre and "3" to the bottom. A
        /// tap on a filled slot opens that entry's turl through openLink, but only when the turl is
        /// not empty.
        /// </summary>
        private void ShowAdminAds()
        {
            var adminTopAds = clsCommon.adminAds.Where(c => c.position == "1").ToList();
            if (adminTopAds.Count > 0)
            {
                Glide.With(Activity).Load(adminTopAds[0].image)
                .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.All))
                .Apply(RequestOptions.SkipMemoryCacheOf(false)).Into(iv_UploadLogo);
                iv_UploadLogo.SetScaleType(ImageView.ScaleType.FitCenter);
                iv_UploadLogo.Visibility = ViewStates.Visible;
                iv_UploadLogo.Click += delegate
                {
                    if (!string.IsNullOrEmpty(adminTopAds[0].turl))
                    {
                        openLink(adminTopAds[0].turl);
                    }
                };
            }

            var adminBottomAds = clsCommon.adminAds.Where(c => c.position == "3").ToList();
            if (adminBottomAds.Count > 0)
            {
                Glide.With(Activity).Load(adminBottomAds[0].image)
                .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.All))
                .Apply(RequestOptions.SkipMemoryCacheOf(false)).Into(iv_bottomLogo);
                iv_bottomLogo.SetScaleType(ImageView.ScaleType.FitCenter);
                iv_bottomLogo.Visibility = ViewStates.Visible;
                iv_bottomLogo.Click += delegate
                {
                    if (!string.IsNullOrEmpty(adminBottomAds[0].turl))
                    {
                        openLink(adminBottomAds[0].turl);
                    }
                };
            }

            var adminCenterAds = clsCommon.adminAds.Where(c => c.position == "2").ToList();
            if (adminCenterAds.Count > 0)
            {
                Glide.With(Activity).Load(adminCenterAds[0].image)
                .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.All))
                .Apply(RequestOptions.SkipMemoryCacheOf(false)).Into(iv_centerLogo);
                iv_centerLogo.SetScaleType(ImageView.ScaleType.FitCenter);
                iv_centerLogo.Visibility = ViewStates.Visible;
                iv_centerLogo.Click += delegate
                {
                    if (!string.IsNullOrEmpty(adminCenterAds[0].turl))
                    {
                        openLink(adminCenterAds[0].turl);
                    }
                };
            }
        }

        /// <summary>
        /// Runs GeneratePicture and captures straight away, with no pause for layout. It then
        /// replaces the frameLayout content with PreparePostFragment on the back stack. Any failure
        /// in the capture or the transaction shows the UNABLE_TO_CAPTURE alert.
        /// </summary>
        public void GetPictureAndShare()
        {
            GeneratePicture();
            try
            {
                var transaction = FragmentManager.BeginTransaction();
                var fragment = new PreparePostFragment();
                fragment.CaptureImage = Capture();
                transaction.Replace(Resource.Id.frameLayout, fragment);
                transaction.AddToBackStack(null);
                transaction.Commit();
            }
            catch
            {
                ShowAlert(Activity, clsMessage.UNABLE_TO_CAPTURE, clsCommon.FullName);
            }

        }


        /// <summary>
        /// GeneratePicture changes visibility at once. The capture and the switch to
        /// PreviewFragment run 500 ms later through a Handler on the UI thread, which gives a
        /// layout pass time to collapse Gone views before Capture reads the drawing cache.
        /// </summary>
        public void GetPictureAndPreview()
        {
            GeneratePicture();
            
            var handler = new Handler();
            Action action = () =>
            {
                try
                {

                    var transaction = FragmentManager.BeginTransaction();
                    var fragment = new CALDAVIO.Fragments.PreviewFragment();
                    fragment.CaptureImage = Capture();
                    transaction.Replace(Resource.Id.frameLayout, fragment);
                    transaction.AddToBackStack(null);
                    transaction.Commit();
                }
                catch
                {
                    ShowAlert(Activity, clsMessage.UNABLE_TO_CAPTURE, clsCommon.FullName);
                }
            };
            handler.PostDelayed(action, 500);
        }


        /// <summary>
        /// Hides every part of the flyer left empty so that placeholders and hints stay out of the
        /// captured image. Parts hidden with Invisible keep their space, so league, custom text,
        /// date and badges stay in place. Gone collapses the time and team name areas. Nothing here
        /// restores visibility; the next OnCreateView inflates a fresh layout.
        /// </summary>
        public void GeneratePicture()
        {
            if (SelectedSportsLogo == null)
            {
                rl_League.Visibility = ViewStates.Invisible;
            }
            if (string.IsNullOrEmpty(CustomText))
            {
                ll_customtext.Visibility = ViewStates.Invisible;
            }

            if (string.IsNullOrEmpty(SelectedDate))
            {
                ll_date.Visibility = ViewStates.Invisible;
            }

            if (string.IsNullOrEmpty(SelectedTime))
            {
                ll_time.Visibility = ViewStates.Gone;
            }


            // A set team name moves to the _final autofit view for the picture, replacing the
            // editable view and its sub label.
            if (string.IsNullOrEmpty(SelectedAwayTeam))
            {
                ll_teamNameB.Visibility = ViewStates.Gone;
            }
            else
            {
                tv_teamB_final.Text = SelectedAwayTeam;
                tv_teamB_final.Visibility = ViewStates.Visible;
                tv_teamB.Visibility = ViewStates.Gone;
                tv_teamB_sub.Visibility = ViewStates.Gone;
            }
            if (string.IsNullOrEmpty(SelectedHomeTeam))
            {
                ll_teamNameA.Visibility = ViewStates.Gone;
            }
            else
            {
                tv_teamA_sub.Visibility = ViewStates.Gone;
                tv_teamA_final.Text = SelectedHomeTeam;
                tv_teamA_final.Visibility = ViewStates.Visible;
                tv_teamA.Visibility = ViewStates.Gone;
            }
            // Uses == "" rather than IsNullOrEmpty, so the row is hidden only when all three
            // values are empty strings. A null in any of them leaves the row visible.
            if (SelectedTime == "" && SelectedHomeTeam == "" && SelectedAwayTeam == "")
            {
                ll_team_parent.Visibility = ViewStates.Invisible;
            }

            if (SelectedHomebadge == null)
            {
                ll_teamA.Visibility = ViewStates.Invisible;
            }

            if (SelectedAwaybadge == null)
            {
                ll_teamB.Visibility = ViewStates.Invisible;
            }

            // The VS mark disappears only when both badges are missing; with a single badge it
            // stays.
            if (SelectedAwaybadge == null && SelectedHomebadge == null)
            {
                iv_VS.Visibility = ViewStates.Invisible;
            }
        }
        /// <summary>
        /// Runs synchronously on the UI thread; it captures whatever ll_background
        /// currently draws, so visibility changes made by GeneratePicture must already be applied.
        /// </summary>
        public Bitmap Capture()
        {
            // The cached bitmap belongs to the view, so it is copied before DestroyDrawingCache
            // releases it. Rgb565 stores 2 bytes per pixel instead of 4 and has no alpha channel,
            // so any transparent area of the layout comes out opaque in the capture.
            ll_background.BuildDrawingCache(true);
            Bitmap capture = ll_background.GetDrawingCache(true).Copy(Bitmap.Config.Rgb565, false);
            ll_background.DestroyDrawingCache();
            return capture;
        }


        /// <summary>
        /// Only position "1" fills the advert banner; its link is kept in caldavio_advert_1 and a later
        /// position "1" entry overwrites an earlier one.
        /// </summary>
        public void AdvBannerReturn(AdvObject obj)
        {
            // A null position list is ignored. A Glide failure for one entry is swallowed, so
            // later entries are still processed.
            if (obj.advtPositions != null)
            {
                foreach (AdvtPosition objAdvtPosition in obj.advtPositions)
                {
                    if (objAdvtPosition.position == "1")
                    {
                        try
                        {
                            Glide.With(Activity).Load(objAdvtPosition.image)
                                .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.All))
                                .Apply(RequestOptions.SkipMemoryCacheOf(false)).Into(iv_advt);
                            caldavio_advert_1 = objAdvtPosition.turl;
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }



        public void AdvBannerFailed()
        {

        }


        void openLink(string url)
        {
            try
            {
                if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                    url = "http://" + url;

                var uri = Android.Net.Uri.Parse(url);
                var intent = new Intent(Intent.ActionView, uri);
                this.Activity.StartActivity(intent);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Hides the loader started in OnCreateView and tells the user that no data came back.
        /// </summary>
        internal void NoDataFound()
        {
            try
            {
                HideLoader();
                ShowAlert(Activity, clsMessage.NO_DATA, clsCommon.FullName);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds the horizontal background strip from the response. It creates a
        /// LinearLayoutManager, kept in mLayoutManager for the scroll arrows, and an adapter over
        /// lstBackground. A null FlyerBackground leaves the strip empty. Any exception after the
        /// loader is hidden is swallowed.
        /// </summary>
        internal void BackgroundListReturn(FlyerResponseData objResponseData)
        {
            try
            {
                HideLoader();
                if (objResponseData.FlyerBackground != null)
                {
                    lstBackground = objResponseData.FlyerBackground;
                    mLayoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false);
                    mAdapter = new clsScheduleDetailsBackgroundAdapter(this,lstBackground);
                    lv_background_list.SetLayoutManager(mLayoutManager);
                    lv_background_list.SetAdapter(mAdapter);
                    // The index e points into lstBackground, the same list the adapter was built
                    // from. IsFormatted "1" blocks picking here, just as on the background
                    // preview.
                    mAdapter.ItemClick += delegate (object sender, int e)
                    {
                        if(IsFormatted == "1")
                        {
                            ShowAlert(Activity, "This feature is not available for special events", "CALDAVIO");
                            return;
                        }
                        GetImageBitmapFromUrl(lstBackground[e].backgroundImage);
                    };
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handled as a timeout: the loader is hidden and TimeOut_Alert is shown.
        /// </summary>
        internal void BackgroundListFailed()
        {
            try
            {
                HideLoader();
                ShowAlert(Activity, clsMessage.TimeOut_Alert, clsCommon.FullName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Downloads one background image and applies it to both ll_background and
        /// SelectedBackground. If the download fails, or the bytes are not an image and
        /// DecodeByteArray returns null, the bundled default_background is used, so every tap
        /// changes the background. Being async void, callers cannot await it. The outer catch
        /// applies the default again if anything else throws.
        /// </summary>
        private async void GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            try
            {
                WebClient webClient = new System.Net.WebClient();
                byte[] bytes = null;
                try
                {
                    bytes = await webClient.DownloadDataTaskAsync(new System.Uri(url));
                    imageBitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length) ?? BitmapFactory.DecodeResource(Resources, Resource.Drawable.default_background);
                }
                catch
                {
                    imageBitmap = BitmapFactory.DecodeResource(Resources, Resource.Drawable.default_background);
                }

                ll_background.Background = new BitmapDrawable(Activity.Resources, imageBitmap);
                SelectedBackground = imageBitmap;


            }
            catch (System.Exception ex)
            {
                imageBitmap = BitmapFactory.DecodeResource(Resources, Resource.Drawable.default_background);
                SelectedBackground = imageBitmap;
                ll_background.Background = new BitmapDrawable(Activity.Resources, imageBitmap);
            }
        }


        /// <summary>
        /// Builds the long display date from three parts. "dddd d" gives the weekday and unpadded
        /// day, DateSuffix supplies the suffix by day of month, and " MMMM" adds a space and the
        /// month name. In an English culture, 1 March 2023 gives "Wednesday 1" + "st" + " March",
        /// which is "Wednesday 1st March".
        /// </summary>
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            dateSelected = e.Date.ToString("yyyy-MM-dd");

            iv_date.Visibility = ViewStates.Gone;
            tv_date_sub.Visibility = ViewStates.Gone;

            var day = e.Date.ToString("dddd d");
            var month = e.Date.ToString(" MMMM");

            // Day of month from 1 to 31, used as the index into DateSuffix, so index 0 is never
            // read.
            int date = Int32.Parse(e.Date.ToString("dd"));

            var DateSuffix = new string[] { "th", "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th", "st" };

            var completeDate = day+ DateSuffix[date] + month;
            SelectedDate = completeDate;
            tv_date.Text = completeDate;

            clsCommon.SetCustomDrawableBackground(ll_date);
        }
        /// <summary>
        /// Formats a picked time as a two-digit hour and minute, so 9:05 becomes "09:05". The same
        /// string is written to SelectedTime.
        /// </summary>
        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            iv_time.Visibility = ViewStates.Gone;

            var completeTime = SelectedTime = e.HourOfDay.ToString().PadLeft(2, '0') + ":" + e.Minute.ToString().PadLeft(2, '0');
            tv_time.Text = completeTime;
        }

        /// <summary>
        /// Asks where an image should come from, with three buttons. Take photo is the negative
        /// button and Use photo library the neutral one. The positive button depends on isDBSearch:
        /// badges and league pass true and get Image Search, while the background passes false and
        /// gets Show all backgrounds. Both dialog fragments target this fragment with request code
        /// 13, and the dialog cannot be cancelled.
        /// </summary>
        private void SelectOptionForImage(bool isDBSearch)
        {
            try
            {
                var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                builder.SetNegativeButton("Take photo", (s, ev) =>
                {
                    IsImageSearch = false;
                    // From API 23 on, runtime permissions must be granted before the camera opens;
                    // older versions open it directly.
                    if ((int)Build.VERSION.SdkInt >= 23)
                    {
                        GetCameraPermissionAsync();
                        return;
                    }

                    OpenCamera();
                });

                builder.SetNeutralButton("Use photo library", (s, ev) =>
                {
                    IsImageSearch = false;
                    OpenGallery();
                });

                if (isDBSearch)
                {
                    builder.SetPositiveButton("Image Search", (s, ev) =>
                    {
                        IsImageSearch = true;
                        var transaction = FragmentManager.BeginTransaction();
                        SearchImageDialogFragment searchImageDialog = new SearchImageDialogFragment();
                        searchImageDialog.SetTargetFragment(this, 13);
                        searchImageDialog.Show(transaction, "Dialog Fragment");
                    });
                }
                else
                {
                    // This path leaves IsImageSearch at its previous value. Only the badge
                    // branches of UpdateUI read that flag.
                    builder.SetPositiveButton("Show all backgrounds", (s, ev) =>
                    {
                        var transaction = FragmentManager.BeginTransaction();
                        ChooseBackgroundFragment chooseBackgroundDialog = new ChooseBackgroundFragment();
                        chooseBackgroundDialog.SetTargetFragment(this, 13);
                        chooseBackgroundDialog.Show(transaction, "Dialog Fragment");
                    });
                }

                AndroidX.AppCompat.App.AlertDialog dialog = builder.Create();
                dialog.SetTitle("");
                dialog.SetMessage("Select a option");
                dialog.SetCancelable(false);
                dialog.Show();
            }catch
            {

            }

            
        }


        /// <summary>
        /// Opens the camera only when both camera and external storage write permission are
        /// granted. Otherwise it requests both under code 103. A Snackbar with an OK action comes
        /// first only when the system wants a rationale for both permissions; if only one needs it,
        /// the request goes out without the Snackbar.
        /// </summary>
        async System.Threading.Tasks.Task GetCameraPermissionAsync()
        {
            string[] PERMISSIONS = { Manifest.Permission.Camera, Manifest.Permission.WriteExternalStorage };
            if (Activity.CheckSelfPermission(PERMISSIONS[0]) == Permission.Granted
                    && Activity.CheckSelfPermission(PERMISSIONS[1]) == Permission.Granted)
            {
                OpenCamera();
            }
            else
            {
                if (ShouldShowRequestPermissionRationale(PERMISSIONS[0]) && ShouldShowRequestPermissionRationale(PERMISSIONS[1]))
                {
                    Snackbar.Make(View, "Camera and Extrenal storage access require for capture image.", Snackbar.LengthIndefinite)
                            .SetAction("OK", v => RequestPermissions(PERMISSIONS, 103))
                            .Show();
                }
                else
                {
                    RequestPermissions(PERMISSIONS, 103);
                }
            }
        }

        /// <summary>
        /// For code 103 it checks the actual permission state again rather than reading
        /// grantResults. The camera opens only when both permissions are now granted; a denial does
        /// nothing.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            switch (requestCode)
            {
                case 103:
                    {
                        string[] PERMISSIONS = { Manifest.Permission.Camera, Manifest.Permission.WriteExternalStorage };
                        if (Activity.CheckSelfPermission(PERMISSIONS[0]) == Permission.Granted
                    && Activity.CheckSelfPermission(PERMISSIONS[1]) == Permission.Granted)
                        {
                            OpenCamera();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Starts the camera app, telling it to write to a new GUID-named JPEG in the external
        /// cache directory, shared through FileProvider. The authority string must match the
        /// provider the app declares. The file path and content URI are kept in clsCommon for
        /// whoever reads the photo. The result goes to the activity under request code 5, not to
        /// this fragment.
        /// </summary>
        private void OpenCamera()
        {
            try
            {
                Intent intent = new Intent(MediaStore.ActionImageCapture);
                File file = new File(Activity.ExternalCacheDir, $"myPhoto_{Guid.NewGuid()}.jpg");
                clsCommon.CurrentImagePath = file.AbsolutePath;
                clsCommon.mImageCaptureUri = AndroidX.Core.Content.FileProvider.GetUriForFile(Activity, "com.soldarix.caldavio.provider", file);
                intent.PutExtra(MediaStore.ExtraOutput, clsCommon.mImageCaptureUri);
                try
                {
                    Activity.StartActivityForResult(intent, 5);
                }
                catch (ActivityNotFoundException ex)
                {
                    ex.PrintStackTrace();
                }
            }
            catch (System.Exception e)
            {
                Android.Util.Log.Debug("OpenCamera", e.Message);
            }
        }

        /// <summary>
        /// Lets the user pick an image through a chooser. The result goes to the activity under
        /// request code 6, not to this fragment's OnActivityResult.
        /// </summary>
        private void OpenGallery()
        {
            try
            {
                var imageIntent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
                imageIntent.SetType("image/*");
                Activity.StartActivityForResult(
                    Intent.CreateChooser(imageIntent, "Select photo"), 6);
            }
            catch 
            {

            }
        }


        /// <summary>
        /// Routes a picked bitmap to the slot named by CurrentImageCaptureFor. Badges are stored as
        /// circular copies, while logo, league and background keep the original bitmap; the league
        /// is rounded only for display. A null bitmap is ignored.
        /// </summary>
        public void UpdateUI(Bitmap bitmap)
        {
            try
            {
                if (bitmap != null)
                {
                    if (CurrentImageCaptureFor == ImageCaptureFor.HomeTeam)
                    {
                        try
                        {
                            SelectedHomebadge = getRoundedShape(bitmap);
                            iv_teamA.SetImageBitmap(SelectedHomebadge);
                            // Search results get a fully transparent foreground; camera and
                            // gallery photos get the transparentbg drawable over the badge.
                            if (!IsImageSearch)
                                iv_teamA.Foreground = ContextCompat.GetDrawable(Activity, Resource.Drawable.transparentbg);
                            else
                                iv_teamA.Foreground = ContextCompat.GetDrawable(Activity, Resource.Color.transparant);


                            // The placeholder is hidden with Invisible rather than Gone, so the
                            // badge frame keeps its layout space.
                            ll_teamA_inner.Visibility = ViewStates.Invisible;
                            ll_teamA.Background = ContextCompat.GetDrawable(Activity, Resource.Color.transparant);
                        }
                        catch
                        {
                        ShowAlert(Activity, clsMessage.TOO_LARGE_PICTURE, clsMessage.CALDAVIO_head_popup);
                        }
                    }

                    if (CurrentImageCaptureFor == ImageCaptureFor.AwayTeam)
                    {
                        try
                        {
                            SelectedAwaybadge = getRoundedShape(bitmap);
                            iv_teamB.SetImageBitmap(SelectedAwaybadge);
                            if (!IsImageSearch)
                                iv_teamB.Foreground = ContextCompat.GetDrawable(Activity, Resource.Drawable.transparentbg);
                            else
                                iv_teamB.Foreground = ContextCompat.GetDrawable(Activity, Resource.Color.transparant);
                            ll_teamB_inner.Visibility = ViewStates.Invisible;
                            ll_teamB.Background = ContextCompat.GetDrawable(Activity, Resource.Color.transparant);

                        }
                        catch
                        {
                        ShowAlert(Activity, clsMessage.TOO_LARGE_PICTURE, clsMessage.CALDAVIO_head_popup);
                        }
                    }
                    // A logo is stored unrounded. Its container is made fully opaque with a
                    // transparent background so the image shows as picked.
                    if (CurrentImageCaptureFor == ImageCaptureFor.Logo)
                    {
                        try
                        {
                            SelectedLogo = bitmap;
                            ll_UploadLogo.Alpha = 1.0f;
                            ll_UploadLogo.Background = ContextCompat.GetDrawable(Context, Resource.Color.transparant);
                            iv_UploadLogo.SetImageBitmap(SelectedLogo);
                            iv_UploadLogo.Visibility = ViewStates.Visible;
                        }
                        catch
                        {
                        ShowAlert(Activity, clsMessage.TOO_LARGE_PICTURE, clsMessage.CALDAVIO_head_popup);
                        }
                    }
                    if (CurrentImageCaptureFor == ImageCaptureFor.League)
                    {
                        try
                        {

                            // iv_League is the only picker target whose Clickable flag is set back
                            // to true in this method.
                            iv_League.Clickable = true;
                            SelectedSportsLogo = bitmap;
                            iv_League.SetImageBitmap(getRoundedShape(SelectedSportsLogo));
                        }
                        catch
                        {
                        ShowAlert(Activity, clsMessage.TOO_LARGE_PICTURE, clsMessage.CALDAVIO_head_popup);
                        }
                    }
                    if (CurrentImageCaptureFor == ImageCaptureFor.Background)
                    {
                        try
                        {
                            if (bitmap != null)
                            {
                                SelectedBackground = bitmap;
                                ll_background.Background = new BitmapDrawable(Activity.Resources, bitmap);
                            }
                        }
                        catch
                        {
                        ShowAlert(Activity, clsMessage.TOO_LARGE_PICTURE, clsMessage.CALDAVIO_head_popup);
                        }
                    }
                }
            }
            catch
            {
                // The outer catch covers anything thrown outside the per-slot tries and shows the
                // same too-large-picture alert.
                ShowAlert(Activity, clsMessage.TOO_LARGE_PICTURE, clsMessage.CALDAVIO_head_popup);
            }
        }

        /// <summary>
        /// Returns a new square ARGB_8888 bitmap whose side is the shorter side of the source.
        /// Everything outside the inscribed circle is left transparent. For example, a 300 x 200
        /// source gives a 200 x 200 output with the circle centred at (99.5, 99.5) and radius 100.
        /// The initial value of 100 is always overwritten.
        /// </summary>
        public Bitmap getRoundedShape(Bitmap scaleBitmapImage)
        {
            // Get the dimensions of the original bitmap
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

            // Create a bitmap backed Canvas to draw the arc into
            var output = Bitmap.CreateBitmap(targetWidth, targetHeight, Bitmap.Config.Argb8888);

            var canvas = new Canvas(output);

            // Create a path in the shape of a circle
            var path = new Path();
            // Float division keeps the half-pixel centre. The radius can use either side because
            // the output is square.
            path.AddCircle((targetWidth - 1) / 2f, (targetHeight - 1) / 2f, System.Math.Min(targetWidth, targetHeight) / 2f, Path.Direction.Ccw);

            // Set the path as the clipping path for the Canvas
            canvas.ClipPath(path);

            // Draw the original bitmap into the clipped Canvas
            // The whole source rectangle is stretched into the square, so a non-square source is
            // squashed rather than cropped before the circular clip is applied.
            canvas.DrawBitmap(scaleBitmapImage,
                new Rect(0, 0, scaleBitmapImage.Width, scaleBitmapImage.Height),
                new Rect(0, 0, targetWidth, targetHeight), null);
            return output;
        }

        /// <summary>
        /// Shows one shared text dialog; hintText is only its placeholder, and CurrentInputBoxFor
        /// decides which field it fills. OK with text stores the upper-cased text in the matching
        /// shared value and shows it. OK with an empty box clears that value and brings the
        /// placeholder back. The close button discards the input and changes nothing.
        /// </summary>
        private void ShowInputBoxAlert(string hintText)
        {
            try
            {
                AndroidX.AppCompat.App.AlertDialog builder = null;
                var view = Activity.LayoutInflater.Inflate(Resource.Layout.AlertInputBox, null);
                builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity).Create();
                builder.Window.RequestFeature(WindowFeatures.NoTitle);
                builder.Window.SetTitleColor(Android.Graphics.Color.Red);

                builder.SetView(view);
                builder.SetCanceledOnTouchOutside(false);

                EditText editText = view.FindViewById<EditText>(Resource.Id.txt_AlertInputBox);
                editText.Hint = hintText;

                TextView tv_cap_title1 = view.FindViewById<TextView>(Resource.Id.tv_cap_title1);
                tv_cap_title1.Text = clsMessage.CALDAVIO_head_popup;

                ImageButton ibtn_Close = view.FindViewById<ImageButton>(Resource.Id.ibtn_Close);
                ibtn_Close.Click += (s, e) =>
                {
                    HideKeyboard(editText, Activity);
                    builder.Dismiss();
                };
                Android.Widget.Button btn_Ok_InputBox = view.FindViewById<Android.Widget.Button>(Resource.Id.btn_Ok_InputBox);
                btn_Ok_InputBox.Click += (s, e) =>
                {
                    if (!string.IsNullOrEmpty(editText.Text))
                    {
                        HideKeyboard(editText, Activity);
                        builder.Dismiss();

                        if (CurrentInputBoxFor == InputBoxFor.HomeTeamName)
                        {

                            tv_teamA.Invalidate();

                            tv_teamA.Visibility = ViewStates.Visible;
                            tv_teamA_hint.Visibility = ViewStates.Gone;
                            // Unlike the restore in OnCreateView, this also sets the width to
                            // MatchParent.
                            var textContainerLayout = (LinearLayout.LayoutParams)tv_teamA.LayoutParameters;
                            textContainerLayout.Height = LinearLayout.LayoutParams.MatchParent;
                            textContainerLayout.Width = LinearLayout.LayoutParams.MatchParent;
                            tv_teamA.LayoutParameters = textContainerLayout;

                            // Stored in upper case, and the same upper-cased text goes to the
                            // on-screen view.
                            SelectedHomeTeam = editText.Text.ToUpper();
                            tv_teamA.Text = editText.Text.ToUpper();
                            iv_teamNameA.Visibility = ViewStates.Gone;
                            tv_teamA_sub.Visibility = ViewStates.Gone;

                            SetCustomDrawableBackground(ll_team_parent);
                        }
                        else if (CurrentInputBoxFor == InputBoxFor.AwayTeamName)
                        {
                            tv_teamB.Invalidate();

                            tv_teamB.Visibility = ViewStates.Visible;
                            tv_teamB_hint.Visibility = ViewStates.Gone;
                            var textContainerLayout = (LinearLayout.LayoutParams)tv_teamB.LayoutParameters;
                            textContainerLayout.Height = LinearLayout.LayoutParams.MatchParent;
                            textContainerLayout.Width = LinearLayout.LayoutParams.MatchParent;
                            tv_teamB.LayoutParameters = textContainerLayout;

                            SelectedAwayTeam = editText.Text.ToUpper();
                            tv_teamB.Text = editText.Text.ToUpper();
                            iv_teamNameB.Visibility = ViewStates.Gone;
                            tv_teamB_sub.Visibility = ViewStates.Gone;
                            SetCustomDrawableBackground(ll_team_parent);
                        }
                        else if (CurrentInputBoxFor == InputBoxFor.CustomText)
                        {
                            iv_custom_text.Visibility = ViewStates.Gone;
                            tv_custom_text_sub.Visibility = ViewStates.Gone;
                            tv_custom_text.Visibility = ViewStates.Visible;
                            CustomText = editText.Text.ToUpper();
                            tv_custom_text.Text = editText.Text.ToUpper();
                            // Semi-transparent white behind the custom text: alpha 0xb3 is 179 of
                            // 255, about 70 percent.
                            ll_customtext.SetBackgroundColor(Color.ParseColor("#b3ffffff"));
                        }
                        else if (CurrentInputBoxFor == InputBoxFor.TimeOrResult)
                        {
                            iv_time.Visibility = ViewStates.Gone;
                            tv_time.Text = editText.Text.ToUpper();
                            SelectedTime = editText.Text.ToUpper();
                            SetCustomDrawableBackground(ll_team_parent);
                        }

                    }
                    else
                    {
                        HideKeyboard(editText, Activity);

                        // Empty input clears the field. The shared value becomes "", which makes
                        // GeneratePicture hide it, and the placeholder text and icons come back.
                        if (CurrentInputBoxFor == InputBoxFor.CustomText)
                        {
                            builder.Dismiss();
                            CustomText = "";
                            tv_custom_text.Text = "ADD TEXT HERE";
                            iv_custom_text.Visibility = ViewStates.Visible;
                            tv_custom_text_sub.Visibility = ViewStates.Visible;
                            // GetDimension already returns pixels, so it is passed as a Px size.
                            tv_custom_text.SetTextSize(ComplexUnitType.Px,   Resources.GetDimension(Resource.Dimension.textCustomSizeHint));

                            tv_custom_text.Invalidate();
                        }

                        else if (CurrentInputBoxFor == InputBoxFor.HomeTeamName)
                        {
                            builder.Dismiss();
                            tv_teamA.Invalidate();

                            tv_teamA.Visibility = ViewStates.Gone;
                            tv_teamA_hint.Visibility = ViewStates.Visible;
                            var textContainerLayout = (LinearLayout.LayoutParams)tv_teamA.LayoutParameters;
                            // While the hint is showing, the name view returns to WrapContent
                            // height.
                            textContainerLayout.Height = LinearLayout.LayoutParams.WrapContent;
                            textContainerLayout.Width = LinearLayout.LayoutParams.MatchParent;
                            tv_teamA.LayoutParameters = textContainerLayout;

                            SelectedHomeTeam = "";
                            tv_teamA.Text = "Home Badge";
                            iv_teamNameA.Visibility = ViewStates.Visible;
                            tv_teamA_sub.Visibility = ViewStates.Visible;
                        }
                        else if (CurrentInputBoxFor == InputBoxFor.AwayTeamName)
                        {
                            builder.Dismiss();
                            tv_teamB.Invalidate();

                            tv_teamB.Visibility = ViewStates.Gone;
                            tv_teamB_hint.Visibility = ViewStates.Visible;
                            var textContainerLayout = (LinearLayout.LayoutParams)tv_teamB.LayoutParameters;
                            textContainerLayout.Height = LinearLayout.LayoutParams.WrapContent;
                            textContainerLayout.Width = LinearLayout.LayoutParams.MatchParent;
                            tv_teamB.LayoutParameters = textContainerLayout;
                            SelectedAwayTeam = "";
                            tv_teamB.Text = "Away Badge";
                            iv_teamNameB.Visibility = ViewStates.Visible;
                            tv_teamB_sub.Visibility = ViewStates.Visible;
                        }
                        else if (CurrentInputBoxFor == InputBoxFor.TimeOrResult)
                        {
                            builder.Dismiss();
                            iv_time.Visibility = ViewStates.Visible;
                            tv_time.Text = "TIME OR RESULT";
                            SelectedTime = "";
                        }
                        else
                        {
                            // Only reached when CurrentInputBoxFor matches none of the four cases,
                            // in which case the dialog stays open.
                            ShowAlert(Activity, clsMessage.Enter_Text, clsMessage.CALDAVIO_head_popup);
                        }
                    }
                };

                // The keyboard is requested for the edit box before the dialog is shown.
                ShowKeyboard(editText, Activity);
                builder.Show();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Handles only request code 13 with an OK result, the code used by the Image Search and
        /// Show all backgrounds dialogs. The image arrives as encoded bytes in the "image" extra
        /// and passes through UpdateUI, which files it under CurrentImageCaptureFor. For a badge, a
        /// non-empty name from GetTeamNameFromFile(link) also fills that team's name as if it had
        /// been typed. Only Java.Lang.Exception is caught, and it is shown as a toast.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            Android.Util.Log.Debug("TestFragment", "Got result");
            if (requestCode == 13 && resultCode == (int)Result.Ok)
            {
                try
                {
                    byte[] bytes = data.GetByteArrayExtra("image");
                    UpdateUI(BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length));

                    string link = data.GetStringExtra("link");
                    if (CurrentImageCaptureFor == ImageCaptureFor.HomeTeam)
                    {
                        // The name is used only when the lookup returns a non-empty string.
                        // Otherwise any name already entered stays as it is.
                        if (clsCommon.GetTeamNameFromFile(link).Length > 0)
                        {
                            SelectedHomeTeam = clsCommon.GetTeamNameFromFile(link);

                            tv_teamA.Invalidate();

                            tv_teamA.Visibility = ViewStates.Visible;
                            tv_teamA_hint.Visibility = ViewStates.Gone;
                            var textContainerLayout = (LinearLayout.LayoutParams)tv_teamA.LayoutParameters;
                            textContainerLayout.Height = LinearLayout.LayoutParams.MatchParent;
                            textContainerLayout.Width = LinearLayout.LayoutParams.MatchParent;
                            tv_teamA.LayoutParameters = textContainerLayout;

                            tv_teamA.Text = SelectedHomeTeam;
                            iv_teamNameA.Visibility = ViewStates.Gone;
                            tv_teamA_sub.Visibility = ViewStates.Gone;

                            SetCustomDrawableBackground(ll_team_parent);
                        }
                    }
                    else if (CurrentImageCaptureFor == ImageCaptureFor.AwayTeam)
                    {
                        if (clsCommon.GetTeamNameFromFile(link).Length > 0)
                        {
                            SelectedAwayTeam = clsCommon.GetTeamNameFromFile(link);
                            tv_teamB.Invalidate();

                            tv_teamB.Visibility = ViewStates.Visible;
                            tv_teamB_hint.Visibility = ViewStates.Gone;
                            var textContainerLayout = (LinearLayout.LayoutParams)tv_teamB.LayoutParameters;
                            textContainerLayout.Height = LinearLayout.LayoutParams.MatchParent;
                            textContainerLayout.Width = LinearLayout.LayoutParams.MatchParent;
                            tv_teamB.LayoutParameters = textContainerLayout;

                            tv_teamB.Text = SelectedAwayTeam;
                            iv_teamNameB.Visibility = ViewStates.Gone;
                            tv_teamB_sub.Visibility = ViewStates.Gone;

                            SetCustomDrawableBackground(ll_team_parent);
                        }
                    }
                }
                catch (Java.Lang.Exception e)
                {
                    Android.Widget.Toast.MakeText(Activity, e.Message, ToastLength.Long).Show();
                }
            }
        }
    }
}
