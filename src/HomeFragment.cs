/*
 * Builds the home dashboard, which has nine tiles, a banner pager that advances on a timer, and a
 * chain of network calls started from OnCreateView. Each tile opens its screen in realtabcontent
 * on the back stack, and most first reset template data held in clsCommon statics and pick a
 * starting background. The two advert handlers both go on to CallBannerAds. The banner handlers
 * then run CheckSubcription for a logged-in user, and HomebgsReturn also runs a login check.
 * Subscription state moves from server replies and Play purchases into the saved "isPaid" and
 * "isPremier" strings, and a confirmed change restarts NavigationDrawerActivity.
 */
using System;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Android.Content;
using Google.Android.Material.Tabs;
using CALDAVIO.Fragments;
using Android.Graphics;
using System.Collections.Generic;
using CALDAVIO.Helper;
using System.Linq;

namespace CALDAVIO
{
    public class HomeFragment : Fragment
    {
        public ViewPager viewPager;
        public TabLayout indicator;
        /// <summary>
        /// Banner items from the latest HomebgsReturn. It stays null until then, and SliderChange
        /// treats null like being on the last page.
        /// </summary>
        public List<Homebg> banner;

        /// <summary>
        /// Created in OnCreateView on the UI thread and used to post SliderChange repeatedly.
        /// </summary>
        Handler handler;

        LinearLayout ll_my_schedule;

        RelativeLayout rl_calendar, rl_template, rl_result, rl_player_of_match, rl_team_sheet, rl_create, rl_news_flash, rl_graphics_kit, rl_upgrade;

        TextView tv_calendar, tv_template, tv_result, tv_player_of_match, tv_team_sheet, tv_create;

        ImageView iv_home_banner_default_img;

        /// <summary>
        /// Plan name, "pro" or "premier", set by WasProductPurchased just before it posts a
        /// purchase to the server. SubscriptionResponse reads it back to choose the saved
        /// "isPremier" value.
        /// </summary>
        string checkSubscription;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The full-screen flag is set on the hosting activity's window, so it affects the
            // whole activity, not only this fragment.
            Activity.Window.AddFlags(WindowManagerFlags.Fullscreen);
            System.GC.Collect();
        }
        public override void OnResume()
        {
            base.OnResume();
            clsCommon.CurrentActiveFragment = this;
            // Only while no screen is stacked over Home: the activity's return from the camera or
            // gallery resumes Home too, and must not wipe the open template's selections.
            if (FragmentManager.Fragments.LastOrDefault() == this)
                clsCommon.ResetAllData();
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.activity_home_screen, container, false);

            rl_calendar = view.FindViewById<RelativeLayout>(Resource.Id.rl_calendar);
            rl_template = view.FindViewById<RelativeLayout>(Resource.Id.rl_template);
            rl_result = view.FindViewById<RelativeLayout>(Resource.Id.rl_result);
            rl_player_of_match = view.FindViewById<RelativeLayout>(Resource.Id.rl_player_of_match);
            rl_team_sheet = view.FindViewById<RelativeLayout>(Resource.Id.rl_team_sheet);
            rl_create = view.FindViewById<RelativeLayout>(Resource.Id.rl_create);
            rl_news_flash = view.FindViewById<RelativeLayout>(Resource.Id.rl_news_flash);
            rl_graphics_kit = view.FindViewById<RelativeLayout>(Resource.Id.rl_graphics_kit);
            rl_upgrade = view.FindViewById<RelativeLayout>(Resource.Id.rl_upgrade);

            tv_calendar = view.FindViewById<TextView>(Resource.Id.tv_calendar);
            tv_template = view.FindViewById<TextView>(Resource.Id.tv_template);
            tv_result = view.FindViewById<TextView>(Resource.Id.tv_result);
            tv_player_of_match = view.FindViewById<TextView>(Resource.Id.tv_player_of_match);
            tv_team_sheet = view.FindViewById<TextView>(Resource.Id.tv_team_sheet);
            tv_create = view.FindViewById<TextView>(Resource.Id.tv_create);

            viewPager = view.FindViewById<ViewPager>(Resource.Id.viewPager);
            indicator = view.FindViewById<TabLayout>(Resource.Id.indicator);
            iv_home_banner_default_img = view.FindViewById<ImageView>(Resource.Id.iv_home_banner_default_img);

            // One typeface object is shared by all six tile labels.
            Typeface tf = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");

            tv_calendar.Typeface = tf;
            tv_template.Typeface = tf;
            tv_result.Typeface = tf;
            tv_player_of_match.Typeface = tf;
            tv_team_sheet.Typeface = tf;
            tv_create.Typeface = tf;

            // The follow-us prompt appears on every view creation until the saved "IsFollowShow"
            // value is exactly "yes".
            if (!clsCommon.GetString("IsFollowShow").Equals("yes"))
            {
                clsCommon.FollowUs(Context);
            }
            // Clears the saved "string_url_data" value each time Home builds its view.
            clsCommon.SaveString("string_url_data", null);

            // Tiles that use a background take the saved default background, decoded from its
            // stored string. When that string is empty they fall back to the blue_background
            // drawable. The result is stored in clsCommon.SelectedBackground before the next
            // screen is created.
            rl_news_flash.Click += delegate
            {
                if (!clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND).Equals(string.Empty))
                {
                    clsCommon.SelectedBackground = clsCommon.StringToBitMap(clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND));
                }
                else
                {
                    clsCommon.SelectedBackground = BitmapFactory.DecodeResource(Activity.Resources, Resource.Drawable.blue_background);
                }

                // Replace plus AddToBackStack(null) lets Back return to Home; every tile below
                // uses the same pattern.
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.realtabcontent, new NewsFlashFragment());
                transaction.AddToBackStack(null);
                transaction.Commit();
            };


            rl_graphics_kit.Click += delegate
            {
                if (!clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND).Equals(string.Empty))
                {
                    clsCommon.SelectedBackground = clsCommon.StringToBitMap(clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND));
                }
                else
                {
                    clsCommon.SelectedBackground = BitmapFactory.DecodeResource(Activity.Resources, Resource.Drawable.blue_background);
                }

                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.realtabcontent, new GraphicsKitFragment());
                transaction.AddToBackStack(null);
                transaction.Commit();
            };

            rl_upgrade.Click += delegate
            {
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.realtabcontent, new ClubShopsFragment());
                transaction.AddToBackStack(null);
                transaction.Commit();
            };

            rl_create.Click += delegate
            {
                if (!clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND).Equals(string.Empty))
                {
                    clsCommon.SelectedBackground = clsCommon.StringToBitMap(clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND));
                }
                else
                {
                    clsCommon.SelectedBackground = BitmapFactory.DecodeResource(Activity.Resources, Resource.Drawable.blue_background);
                }

                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.realtabcontent, new CreateTemplateFragment());
                transaction.AddToBackStack(null);
                transaction.Commit();
            };

            rl_result.Click += delegate
            {
                // Clears the previous result. Each text field that holds text becomes an empty
                // string, while a null field stays null because IsNullOrEmpty skips it. For
                // example, a result_score of "3-1" becomes "", and a null result_date is left
                // null.
                clsCommon.result_logo = null;
                if (!string.IsNullOrEmpty(clsCommon.result_custom_text))
                {
                    if (clsCommon.result_custom_text.Count() > 0)
                    {
                        clsCommon.result_custom_text = "";
                    }
                }
                if (!string.IsNullOrEmpty(clsCommon.result_home_team))
                {
                    if (clsCommon.result_home_team.Count() > 0)
                    {
                        clsCommon.result_home_team = "";
                    }
                }
                if (!string.IsNullOrEmpty(clsCommon.result_home_team_scores))
                {
                    if (clsCommon.result_home_team_scores.Count() > 0)
                    {
                        clsCommon.result_home_team_scores = "";
                    }
                }
                if (!string.IsNullOrEmpty(clsCommon.result_away_team))
                {
                    if (clsCommon.result_away_team.Count() > 0)
                    {
                        clsCommon.result_away_team = "";
                    }
                }
                if (!string.IsNullOrEmpty(clsCommon.result_away_team_scores))
                {
                    if (clsCommon.result_away_team_scores.Count() > 0)
                    {
                        clsCommon.result_away_team_scores = "";
                    }
                }
                if (!string.IsNullOrEmpty(clsCommon.result_score))
                {
                    if (clsCommon.result_score.Count() > 0)
                    {
                        clsCommon.result_score = "";
                    }
                }
                if (!string.IsNullOrEmpty(clsCommon.result_date))
                {
                    if (clsCommon.result_date.Count() > 0)
                    {
                        clsCommon.result_date = "";
                    }
                }

                if (!clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND).Equals(string.Empty))
                {
                    clsCommon.SelectedBackground = clsCommon.StringToBitMap(clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND));
                }
                else
                {
                    clsCommon.SelectedBackground = BitmapFactory.DecodeResource(Activity.Resources, Resource.Drawable.blue_background);
                }

                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.realtabcontent, new ResultFragment());
                transaction.AddToBackStack(null);
                transaction.Commit();
            };

            rl_template.Click += delegate
            {
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.realtabcontent, new SelectSportsFragment());
                transaction.AddToBackStack(null);
                transaction.Commit();
            };

            rl_calendar.Click += delegate
            {
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.realtabcontent, new EventListFragment());
                transaction.AddToBackStack(null);
                transaction.Commit();
            };

            rl_player_of_match.Click += delegate
            {
                // Player-of-the-match text fields are reset to empty strings and the logo to null,
                // so the new screen starts blank.
                clsCommon.pom_custom_text = "";
                clsCommon.pom_date = "";
                clsCommon.pom_ko = "";
                clsCommon.pom_player_name = "";
                clsCommon.pom_vs = "";
                clsCommon.SelectedLogo = null;

                if (!clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND).Equals(string.Empty))
                {
                    clsCommon.SelectedBackground = clsCommon.StringToBitMap(clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND));
                }
                else
                {
                    clsCommon.SelectedBackground = BitmapFactory.DecodeResource(Activity.Resources, Resource.Drawable.blue_background);
                }

                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.realtabcontent, new PlayerOfTheMatchFragment());
                transaction.AddToBackStack(null);
                transaction.Commit();
            };

            rl_team_sheet.Click += delegate
            {
                // Team-sheet lists, texts and logo are all set to null, not to empty strings,
                // before the team sheet opens.
                clsCommon.TeamsheetPlayerList = null;
                clsCommon.TeamsheetSubList = null;
                clsCommon.TeamsheetTeamName = null;
                clsCommon.TeamsheetManager = null;
                clsCommon.TeamsheetVS = null;
                clsCommon.TeamsheetDate = null;
                clsCommon.TeamsheetTime = null;
                clsCommon.TeamsheetLocation = null;
                clsCommon.TeamsheetCustomText = null;
                clsCommon.TeamsheetTeamLogo = null;

                if (!clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND).Equals(string.Empty))
                {
                    clsCommon.SelectedBackground = clsCommon.StringToBitMap(clsCommon.GetString(clsCommon.DEFAULT_BACKGROUND));
                }
                else
                {
                    clsCommon.SelectedBackground = BitmapFactory.DecodeResource(Activity.Resources, Resource.Drawable.blue_background);
                }

                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.realtabcontent, new TeamSheetFragment());
                transaction.AddToBackStack(null);
                transaction.Commit();
            };


            // Starts the request chain. Both advert handlers below lead to CallBannerAds, so
            // banners load after the advert call whether it succeeds or fails. With no network
            // nothing is requested, and the pager's placeholder image stays visible.
            if (clsCommon.IsNetworkAvailable(Activity))
            {
                clsAdvBanner obj = new clsAdvBanner(this);
                obj.callAdvBanner();
                obj = null;
            }
            else
            {
                clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }

            handler = new Handler();
            // The first slide change happens after 4 seconds; SliderChange then reschedules itself
            // every 10 seconds.
            handler.PostDelayed(SliderChange, 4000);

            clsCommon.ResetALLImages();

            return view;
        }

        /// <summary>
        /// Shows the loader and requests the home banners through clsBanner. The loader is hidden
        /// in HomebgsReturn or HomebgsFailed when no user ID is saved. Otherwise it is hidden by
        /// the subscription handlers that follow CheckSubcription.
        /// </summary>
        private void CallBannerAds()
        {
            if(clsCommon.IsNetworkAvailable(Activity))
            {
                clsCommon.ShowLoader(Activity, "Processing...");
                clsBanner obj = new clsBanner(this);
                obj.callHomebgs();
                obj = null;
            }
            else
            {
                clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }
        }

        /// <summary>
        /// Banners are requested before the reply is inspected. Advert positions replace
        /// clsCommon.adminAds only when the reply carries them; otherwise the earlier value is
        /// kept.
        /// </summary>
        public void AdvBannerReturn(AdvObject obj)
        {
            CallBannerAds();

            if(obj.advtPositions != null)
            {
                clsCommon.adminAds = obj.advtPositions;
            }
        }

        /// <summary>
        /// A failed advert call still moves on to the banner request, so the rest of the chain
        /// runs.
        /// </summary>
        public void AdvBannerFailed()
        {
            CallBannerAds();
        }

        /// <summary>
        /// Asks the activity about Play purchases of both plans, awaiting each in turn. In either
        /// outcome it then shows the loader and asks the server through clsCheckSubscription. The
        /// handlers below each hide that loader. The returned value is always false.
        /// </summary>
        async System.Threading.Tasks.Task<bool> CheckSubcription()
        {
            bool isPro = await (Activity as NavigationDrawerActivity).WasItemsPurchased(clsCommon.SUBSCRIPTION_PLAN_PRO);
            bool isPremium = await (Activity as NavigationDrawerActivity).WasItemsPurchased(clsCommon.SUBSCRIPTION_PLAN_PREMIER);

            if (isPro || isPremium)
            {
                clsCommon.ShowLoader(Activity, "Processing...");
                clsCheckSubscription obj = new clsCheckSubscription(this);
                obj.callCheckSubscription();
                obj = null;
            }
            else
            {
                clsCommon.ShowLoader(Activity, "Processing...");
                clsCheckSubscription obj = new clsCheckSubscription(this);
                obj.callCheckSubscription();
                obj = null;
            }
            return false;
        }

        /// <summary>
        /// A positive remainDays marks the user as paid, with "isPremier" false only when stype is
        /// "pro", and refreshes the drawer menu names. Zero or fewer days saves "isPaid" as false,
        /// then checks Play for the pro plan and after that the premier plan. Either check may post
        /// a recent purchase to the server.
        /// </summary>
        public async void CheckSubscriptionResponseAsync(CheckSubscriptionResponse response)
        {
            clsCommon.HideLoader();
            if (response.userSubscriptions.remainDays > 0)
            {
                if (response.userSubscriptions.stype.Equals("pro"))
                {
                    clsCommon.SaveString("isPremier", "false");
                }
                else
                {
                    clsCommon.SaveString("isPremier", "true");
                }

                clsCommon.SaveString("isPaid", "true");

                NavigationDrawerActivity navigationActivity = (NavigationDrawerActivity)Activity;
                navigationActivity.RefreshMenuNames();
            }
            else
            {
                clsCommon.SaveString("isPaid", "false");
                await WasProductPurchased(clsCommon.SUBSCRIPTION_PLAN_PRO);
                await WasProductPurchased(clsCommon.SUBSCRIPTION_PLAN_PREMIER);
            }
        }

        public void CheckSubscriptionFailed()
        {
            clsCommon.HideLoader();
        }

        /// <summary>
        /// A user saved as paid is downgraded: both flags become "false", a fresh
        /// NavigationDrawerActivity is started and the current one finishes. A user not saved as
        /// paid instead has Play purchases of both plans checked.
        /// </summary>
        public async void UserNotSubscripedAsync()
        {
            clsCommon.HideLoader();
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                clsCommon.SaveString("isPaid", "false");
                clsCommon.SaveString("isPremier", "false");
                Intent intent = new Intent(Activity, typeof(NavigationDrawerActivity));
                StartActivity(intent);
                Activity.Finish();
            }
            else
            {
                await WasProductPurchased(clsCommon.SUBSCRIPTION_PLAN_PRO);
                await WasProductPurchased(clsCommon.SUBSCRIPTION_PLAN_PREMIER);
            }
        }

        /// <summary>
        /// Hides the placeholder image and binds the banner list to the pager. Passing true lets
        /// the tab indicator follow later adapter changes. CheckSubcription starts without being
        /// awaited. For a logged-in user, a login check using the saved "LoginVerifyToken" also
        /// runs.
        /// </summary>
        internal void HomebgsReturn(HomebgResponseData objHomebgResponseData)
        {
            iv_home_banner_default_img.Visibility = ViewStates.Gone;
            banner = objHomebgResponseData.Homebgs;
            viewPager.Adapter = new clsHomeBannerAdapter(this, banner);

            indicator.SetupWithViewPager(viewPager, true);
            if(!string.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
            {
                CheckSubcription();
            }
            else
            {
                clsCommon.HideLoader();
            }


            if (!string.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
            {
                clsLoginVerify obj = new clsLoginVerify(clsCommon.GetString("LoginVerifyToken"), this);
                obj.callLoginVerifyAPI();
                obj = null;
            }
        }

        /// <summary>
        /// Shows the timeout alert, then continues as HomebgsReturn does for the subscription
        /// check, but without the login check. The placeholder image stays visible.
        /// </summary>
        internal void HomebgsFailed()
        {
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
            if (!string.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
            {
                CheckSubcription();
            }
            else
            {
                clsCommon.HideLoader();
            }
        }

        /// <summary>
        /// A status of "0" triggers clsCommon.AnotherDeviceLogin; any other status leaves the
        /// session in place.
        /// </summary>
        internal void LoginVerifyReturn(LoginVerifyResponseData data)
        {
            if (data.status.Equals("0"))
            {
                clsCommon.AnotherDeviceLogin(Activity);
            }
        }

        internal void LoginVerifyFailed()
        {

        }

        /// <summary>
        /// Moves to the next banner and wraps to the first after the last one, or when no banners
        /// are loaded; with 3 banners the pages go 0, 1, 2, 0. Exceptions are swallowed. Because
        /// the reschedule comes after the page change inside the try, a throw ends the slide cycle.
        /// </summary>
        void SliderChange()
        {
            try
            {

                if (banner != null && viewPager.CurrentItem < banner.Count - 1)
                {
                    viewPager.CurrentItem++;
                }
                else
                {
                    viewPager.CurrentItem = 0;
                }
                handler.PostDelayed(SliderChange, 10000);
            }
            catch { }
        }

        /// <summary>
        /// Connects to Play billing and lists in-app purchases. For every purchase of productId
        /// made within 30 whole days, it records the plan in checkSubscription and posts it to the
        /// server with the days left. For example, a purchase 12 days old sends "18", and one 30
        /// days and 20 hours old sends "0". Returns true whenever any purchase of the product
        /// exists, including older ones. Returns false when billing is not connected, nothing
        /// matches or billing throws. The finally block disconnects in every case.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> WasProductPurchased(string productId)
        {

            var billing = Plugin.InAppBilling.CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(true);
                if (!connected)
                {
                    return false;
                }

                var purchases = await billing.GetPurchasesAsync(Plugin.InAppBilling.ItemType.InAppPurchase);

                if (purchases != null && purchases.Any(p => p.ProductId == productId))
                {
                    var recentPurchases = purchases.Where(p => p.ProductId == productId);
                    for (int i = 0; i < recentPurchases.Count(); i++)
                    {
                        var checkRecentPurchase = recentPurchases.ElementAt(i);
                        // The purchase time is converted to local time before being subtracted
                        // from local now. Days counts whole days only, dropping any remainder.
                        DateTime convertedTime = TimeZoneInfo.ConvertTime(checkRecentPurchase.TransactionDateUtc, TimeZoneInfo.Local);
                        DateTime now = DateTime.Now;
                        TimeSpan difference = now - convertedTime;
                        if (difference.Days <= 30)
                        {
                            clsBuySubscription obj = new clsBuySubscription(this);
                            if (productId == clsCommon.SUBSCRIPTION_PLAN_PREMIER)
                            {
                                checkSubscription = "premier";
                                obj.callBuySubscription("premier", (30 - difference.Days).ToString());
                            }
                            else
                            {
                                checkSubscription = "pro";
                                obj.callBuySubscription("pro", (30 - difference.Days).ToString());
                            }
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Plugin.InAppBilling.InAppBillingPurchaseException)
            {
                return false;
            }
            catch (Java.Lang.Exception)
            {
                return false;
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Saves the plan recorded in checkSubscription: "isPremier" is false only for "pro", and
        /// "isPaid" becomes "true". It then starts a fresh NavigationDrawerActivity and finishes
        /// the current one.
        /// </summary>
        public void SubscriptionResponse(BuySubscriptionResponse response)
        {
            if (checkSubscription.Equals("pro"))
            {
                clsCommon.SaveString("isPremier", "false");
            }
            else
            {
                clsCommon.SaveString("isPremier", "true");
            }

            clsCommon.SaveString("isPaid", "true");

            Intent intent = new Intent(Activity, typeof(NavigationDrawerActivity));
            StartActivity(intent);
            Activity.Finish();
        }

        public void SubscriptionFailed()
        {

        }


    }
}
