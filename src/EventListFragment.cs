/*
 * Shows a filterable list of sports fixtures and, when one is tapped, loads its images and opens a
 * details screen. Tab handlers in OnCreateView turn a chosen period into a StartDate/EndDate
 * window, written as UTC text shifted one hour forward. callEventListAPI sends that window to
 * clsEventList, along with the search box text placed under the field chosen by the spinner.
 * EventListReturn, NoDataFound and EventListFailed take the outcome, and each clears the loader
 * and the refresh spinner. RecyItemClicked copies the tapped fixture into clsCommon fields and
 * starts GetImageBitmapFromUrl, which chains four downloads and tracks progress by which clsCommon
 * bitmap fields are still null.
 */
using System.Net;
using System.Threading.Tasks;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Fragment = AndroidX.Fragment.App.Fragment;
using System;
using System.Collections.Generic;
using System.Globalization;
using CALDAVIO.Helper;
using Android.Graphics;
using Android.Text;
using Java.Interop;
using Android.Content;
using Android.Provider;
using Xamarin.Auth;
using Tweetinvi;
using Android.Views.InputMethods;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.App;
using Java.Net;

namespace CALDAVIO
{
    /// <summary>
    /// Keeps the query window and search type in fields so that every tab, the keyboard search
    /// action, pull-to-refresh and the spinner share one callEventListAPI path. lstclsEventList
    /// must stay the list the adapter shows, because taps are resolved by position into it.
    /// </summary>
    public class EventListFragment : Fragment
    {
        RecyclerView list_Event;
        /// <summary>
        /// Fixtures currently bound to the RecyclerView. EventListReturn replaces it as a whole;
        /// RecyItemClicked indexes it by row position, and the image chain indexes it through
        /// CurrentSelectedIndex.
        /// </summary>
        List<EventDetails> lstclsEventList;
        ImageView imgBack;
        TextView tv_Nextweek, tv_Thisweek, tv_Tomorrow, tv_Today, tv_SearchBy, tv_All, tv_free_user;
        Typeface tf_normal, tf_bold;

        View viewblue1, viewblue2, viewblue3, viewblue4, viewblue5;
        RelativeLayout rl_Nextweek, rl_Thisweek, rl_Tomorrow, rl_Today, rl_SearchBy, rl_All;
        LinearLayout ll_free_user;
        /// <summary>
        /// Query window as text handed to clsEventList. OnCreateView overwrites these initial
        /// values before any handler can run a query.
        /// </summary>
        string StartDate = "1970-01-01";
        string EndDate = "2099-12-31";
        List<string> lstSearchBy = new List<string>();
        EditText tv_select;
        Spinner spinner_select;
        /// <summary>
        /// CurrentSelectedIndex remembers the tapped row across the asynchronous image downloads.
        /// SearchType is the spinner position: 0 means team, 1 means league, and any other value
        /// means sport.
        /// </summary>
        int CurrentSelectedIndex = 0, SearchType = 0;
        Helper.clsEventListRecyAdapter eventListRecyAdapter;
        SwipeRefreshLayout ptr_view;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Records this instance as the current fragment in shared state, before its view
            // exists.
            clsCommon.CurrentActiveFragment = this;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.EventList_Layout, container, false);
            spinner_select = (Spinner)view.FindViewById(Resource.Id.spinner_select);
            tv_select = (EditText)view.FindViewById(Resource.Id.tv_select);
            list_Event = (RecyclerView)view.FindViewById(Resource.Id.list_Event);
            tv_Nextweek = (TextView)view.FindViewById(Resource.Id.tv_Nextweek);
            tv_Thisweek = (TextView)view.FindViewById(Resource.Id.tv_Thisweek);
            tv_Tomorrow = (TextView)view.FindViewById(Resource.Id.tv_Tomorrow);
            tv_Today = (TextView)view.FindViewById(Resource.Id.tv_Today);
            tv_All = (TextView)view.FindViewById(Resource.Id.tv_All);
            tv_SearchBy = (TextView)view.FindViewById(Resource.Id.tv_SearchBy);
            viewblue1 = view.FindViewById(Resource.Id.viewblue1);
            viewblue2 = view.FindViewById(Resource.Id.viewblue2);
            viewblue3 = view.FindViewById(Resource.Id.viewblue3);
            viewblue4 = view.FindViewById(Resource.Id.viewblue4);
            viewblue5 = view.FindViewById(Resource.Id.viewblue5);
            rl_Nextweek = (RelativeLayout)view.FindViewById(Resource.Id.rl_Nextweek);
            rl_Thisweek = (RelativeLayout)view.FindViewById(Resource.Id.rl_Thisweek);
            rl_Tomorrow = (RelativeLayout)view.FindViewById(Resource.Id.rl_Tomorrow);
            rl_Today = (RelativeLayout)view.FindViewById(Resource.Id.rl_Today);
            rl_All = (RelativeLayout)view.FindViewById(Resource.Id.rl_All);
            rl_SearchBy = (RelativeLayout)view.FindViewById(Resource.Id.rl_SearchBy);
            ptr_view = (SwipeRefreshLayout)view.FindViewById(Resource.Id.pull_to_refresh_event);
            tv_free_user = (TextView)view.FindViewById(Resource.Id.tv_free_user);
            ll_free_user = (LinearLayout)view.FindViewById(Resource.Id.ll_free_user);

            // Pull-to-refresh goes through the network check in ptr_view_RefreshActivated rather
            // than calling the query directly.
            ptr_view.Refresh += ptr_view_RefreshActivated;
            // Only the exact stored string "true" counts as paid. Any other value shows the
            // upgrade prompt and hides the row that paid users see.
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                tv_free_user.Visibility = ViewStates.Gone;
                ll_free_user.Visibility = ViewStates.Visible;
            }
            else
            {
                tv_free_user.Visibility = ViewStates.Visible;
                ll_free_user.Visibility = ViewStates.Gone;
            }
            // Default window, matching the All tab: take now minus three hours, convert it to UTC,
            // then add one hour. Example: at 14:00 on a UTC+2 device, 11:00 local is 09:00 UTC,
            // plus one gives 10:00:00. Unlike the All handler's value, EndDate here has no time
            // part.
            StartDate = TimeZoneInfo.ConvertTime(DateTime.Now.AddHours(-3), TimeZoneInfo.Local, TimeZoneInfo.Utc).AddHours(1).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            EndDate = "2100-01-01";
            // Pressing the keyboard's search action re-queries with the current window and search
            // type. Other editor actions do nothing.
            tv_select.EditorAction += (sender, args) =>
            {
                if (args.ActionId == Android.Views.InputMethods.ImeAction.Search)
                {
                    if (clsCommon.IsNetworkAvailable(this.Activity))
                    {
                        callEventListAPI(false);
                    }
                    else
                    {
                        clsCommon.ShowAlert(this.Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
                    }
                }
            };
        
            tv_free_user.Click += (sender, e) =>
            {
                clsCommon.ShowAlertNewUpgrade(this.Activity, clsMessage.Need_to_Upgrade_new, "Upgrade");
            };
            // Tapping the row opens the spinner's dropdown, so the spinner's ItemSelected handler
            // does the actual work.
            rl_SearchBy.Click += (sender, e) =>
            {
                spinner_select.PerformClick();
            };
            // Every tab handler follows one pattern. Its own label gets the bold face and the dark
            // colour; the others get the normal face and the light colour. Only its own indicator
            // view is visible. Then it sets a new window and runs a query that shows the loader.
            // Next week uses viewblue4.
            rl_Nextweek.Click += (sender, e) =>
            {
                tv_Nextweek.Typeface = tf_bold;
                tv_Thisweek.Typeface = tf_normal;
                tv_Tomorrow.Typeface = tf_normal;
                tv_Today.Typeface = tf_normal;
                tv_All.Typeface = tf_normal;
                tv_All.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Today.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Tomorrow.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Thisweek.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Nextweek.SetTextColor(Android.Graphics.Color.Argb(255, 40, 39, 53));
                viewblue1.Visibility = ViewStates.Invisible;
                viewblue2.Visibility = ViewStates.Invisible;
                viewblue3.Visibility = ViewStates.Invisible;
                viewblue4.Visibility = ViewStates.Visible;
                viewblue5.Visibility = ViewStates.Invisible;
                // Next week starts exactly seven days from now, keeping the time of day rather
                // than midnight. It ends at 23:59:59 local on the 14th day after today, because
                // Date.AddDays(15) minus one second is the last second of day 14. Both bounds are
                // converted to UTC and shifted one hour forward, like every other bound.
                var startdate = TimeZoneInfo.ConvertTime(DateTime.Now.AddDays(7), TimeZoneInfo.Local, TimeZoneInfo.Utc).AddHours(1);
                var date15 = TimeZoneInfo.ConvertTime(DateTime.Now.Date.AddDays(15).AddSeconds(-1), TimeZoneInfo.Local, TimeZoneInfo.Utc).AddHours(1);
                StartDate = startdate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                EndDate = date15.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                callEventListAPI(false);
            };
            rl_Thisweek.Click += (sender, e) =>
            {
                tv_Nextweek.Typeface = tf_normal;
                tv_Thisweek.Typeface = tf_bold;
                tv_Tomorrow.Typeface = tf_normal;
                tv_Today.Typeface = tf_normal;
                tv_All.Typeface = tf_normal;
                tv_All.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Today.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Tomorrow.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Thisweek.SetTextColor(Android.Graphics.Color.Argb(255, 40, 39, 53));
                tv_Nextweek.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                viewblue1.Visibility = ViewStates.Invisible;
                viewblue2.Visibility = ViewStates.Invisible;
                viewblue3.Visibility = ViewStates.Visible;
                viewblue4.Visibility = ViewStates.Invisible;
                viewblue5.Visibility = ViewStates.Invisible;
                // This week starts like the default (now minus three hours, in UTC, plus one
                // hour). It ends at 23:59:59 local on the seventh day after today.
                var startdate = TimeZoneInfo.ConvertTime(DateTime.Now.AddHours(-3), TimeZoneInfo.Local, TimeZoneInfo.Utc).AddHours(1);
                var date7 = TimeZoneInfo.ConvertTime(DateTime.Now.Date.AddDays(8).AddSeconds(-1), TimeZoneInfo.Local, TimeZoneInfo.Utc).AddHours(1);
                StartDate = startdate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                EndDate = date7.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                callEventListAPI(false);
            };
            rl_Tomorrow.Click += (sender, e) =>
            {
                tv_Nextweek.Typeface = tf_normal;
                tv_Thisweek.Typeface = tf_normal;
                tv_Tomorrow.Typeface = tf_bold;
                tv_Today.Typeface = tf_normal;
                tv_All.Typeface = tf_normal;
                tv_All.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Today.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Tomorrow.SetTextColor(Android.Graphics.Color.Argb(255, 40, 39, 53));
                tv_Thisweek.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Nextweek.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                viewblue1.Visibility = ViewStates.Invisible;
                viewblue2.Visibility = ViewStates.Visible;
                viewblue3.Visibility = ViewStates.Invisible;
                viewblue4.Visibility = ViewStates.Invisible;
                viewblue5.Visibility = ViewStates.Invisible;
                // Tomorrow spans local midnight tomorrow to 23:59:59 tomorrow. Example at UTC+2:
                // local midnight is 22:00 UTC the day before, and plus one hour gives 23:00:00.
                // The end, 23:59:59 local, becomes 21:59:59 UTC and is sent as 22:59:59 on
                // tomorrow's date.
                var startDate = TimeZoneInfo.ConvertTime(DateTime.Now.Date.AddDays(1), TimeZoneInfo.Local, TimeZoneInfo.Utc).AddHours(1);
                var endDate = TimeZoneInfo.ConvertTime(DateTime.Now.Date.AddDays(2).AddSeconds(-1), TimeZoneInfo.Local, TimeZoneInfo.Utc).AddHours(1);
                StartDate = startDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                EndDate = endDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                callEventListAPI(false);
            };
            rl_Today.Click += (sender, e) =>
            {
                tv_Nextweek.Typeface = tf_normal;
                tv_Thisweek.Typeface = tf_normal;
                tv_Tomorrow.Typeface = tf_normal;
                tv_Today.Typeface = tf_bold;
                tv_All.Typeface = tf_normal;
                tv_All.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Today.SetTextColor(Android.Graphics.Color.Argb(255, 40, 39, 53));
                tv_Tomorrow.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Thisweek.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                tv_Nextweek.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                viewblue1.Visibility = ViewStates.Visible;
                viewblue2.Visibility = ViewStates.Invisible;
                viewblue3.Visibility = ViewStates.Invisible;
                viewblue4.Visibility = ViewStates.Invisible;
                viewblue5.Visibility = ViewStates.Invisible;
                // Today starts at now minus three hours (in UTC, plus one) and ends at 23:59:59
                // local today. At UTC+2 that end is 21:59:59 UTC, sent as 22:59:59.
                var startDate = TimeZoneInfo.ConvertTime(DateTime.Now.AddHours(-3), TimeZoneInfo.Local, TimeZoneInfo.Utc).AddHours(1);
                var endDate = TimeZoneInfo.ConvertTime(DateTime.Now.Date.AddDays(1).AddSeconds(-1), TimeZoneInfo.Local, TimeZoneInfo.Utc).AddHours(1);
                StartDate = startDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                EndDate = endDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                callEventListAPI(false);
            };
            rl_All.Click += (sender, e) =>
            {
                // The All tab reacts only for paid users. For anyone else the tap leaves the tab
                // styling, the window and the list unchanged.
                if (clsCommon.GetString("isPaid").Equals("true"))
                {
                    tv_Nextweek.Typeface = tf_normal;
                    tv_Thisweek.Typeface = tf_normal;
                    tv_Tomorrow.Typeface = tf_normal;
                    tv_Today.Typeface = tf_normal;
                    tv_All.Typeface = tf_bold;
                    tv_All.SetTextColor(Android.Graphics.Color.Argb(255, 40, 39, 53));
                    tv_Today.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                    tv_Tomorrow.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                    tv_Thisweek.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                    tv_Nextweek.SetTextColor(Android.Graphics.Color.Argb(255, 229, 229, 228));
                    viewblue1.Visibility = ViewStates.Invisible;
                    viewblue2.Visibility = ViewStates.Invisible;
                    viewblue3.Visibility = ViewStates.Invisible;
                    viewblue4.Visibility = ViewStates.Invisible;
                    viewblue5.Visibility = ViewStates.Visible;
                    StartDate = TimeZoneInfo.ConvertTime(DateTime.Now.AddHours(-3), TimeZoneInfo.Local, TimeZoneInfo.Utc).AddHours(1).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    // Fixed far-future end, this time with a time part, so the window stays
                    // open-ended from about two hours before now.
                    EndDate = "2100-01-01 00:00:00";
                    callEventListAPI(false);
                }
            };
            // The typefaces load after the handlers are attached. That works because the handlers
            // read tf_normal and tf_bold only when clicked, but these two lines must stay above
            // the assignments just below.
            tf_normal = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");

            tf_bold = Typeface.CreateFromAsset(Activity.Assets, "BPreplayBold.otf");

            tv_Nextweek.Typeface = tf_normal;
            tv_Thisweek.Typeface = tf_normal;
            tv_Tomorrow.Typeface = tf_normal;
            tv_Today.Typeface = tf_normal;
            tv_All.Typeface = tf_bold;

            if (lstSearchBy == null)
            {
                ptr_view.Refreshing = true;
            }

            // The divider decoration reads this same manager's orientation, so the cast must match
            // the LinearLayoutManager created here.
            RecyclerView.LayoutManager lm = new LinearLayoutManager(this.Activity);
            list_Event.SetLayoutManager(lm);

            var dividerItemDecoration = new DividerItemDecoration(list_Event.Context, ((LinearLayoutManager)lm).Orientation);
            list_Event.AddItemDecoration(dividerItemDecoration);

            lstclsEventList = new List<EventDetails>();
            // The list is cleared before it is filled, so a fragment whose view is recreated does
            // not collect duplicates. The order Team, League, Sport is what gives SearchType its
            // values 0, 1 and 2.
            lstSearchBy.Clear();
            lstSearchBy.Add("Team");
            lstSearchBy.Add("League");
            lstSearchBy.Add("Sport");
            SearchAdapter assignToAdapter = new SearchAdapter(this, lstSearchBy);

            // Choosing an entry relabels the row, stores its position as SearchType and re-queries
            // using whatever text is already in the search box.
            spinner_select.ItemSelected += (sender, e) =>
            {
                tv_SearchBy.Text = "by: " + lstSearchBy[e.Position];
                SearchType = e.Position;
                callEventListAPI(false);
            };
            spinner_select.Adapter = assignToAdapter;
            clsCommon.ResetALLImages();
            return view;
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
			base.OnViewCreated(view, savedInstanceState);
			// Unpaid users start on Today. PerformClick runs the Today handler right away, which
			// sets that window and issues a query. Paid users keep the window set in OnCreateView,
			// and this method starts no query for them.
			if (!clsCommon.GetString("isPaid").Equals("true"))
			{
				rl_Today.PerformClick();
			}
		}
		/// <summary>
		/// Takes a row position and copies that fixture's fields into clsCommon. It clears the
		/// background and badge slots, so GetImageBitmapFromUrl starts its chain at the background.
		/// Any exception, such as a bad position or an unparsable fixture_date, is shown as an
		/// alert, and then no images load.
		/// </summary>
		public void RecyItemClicked(object sender, int position)
        {
            try
            {
                tv_select.Text = "";

                clsCommon.SelectedSportsLogo = lstclsEventList[position].SportImage_bitmap;
                clsCommon.SelectedLogo = null;
                clsCommon.CustomText = "";
                clsCommon.SelectedHomebadge = null;
                clsCommon.SelectedAwaybadge = null;
                clsCommon.SelectedBackground = null;
                clsCommon.SelectedLeague = lstclsEventList[position].league_name;
                clsCommon.SelectedHomeTeam = lstclsEventList[position].homeTeam;
                clsCommon.SelectedAwayTeam = lstclsEventList[position].awayTeam;
                clsCommon.SelectedGame = lstclsEventList[position].sportName;
                clsCommon.IsFormatted = lstclsEventList[position].isFormatted;
                clsCommon.LeagueTwitter = lstclsEventList[position].leagueTwitter;
                clsCommon.HomeTwitter = lstclsEventList[position].homeTwitter;
                clsCommon.AwayTwitter = lstclsEventList[position].awayTwitter;

                // The code treats fixture_date as UTC shifted one hour forward, so AddHours(-1)
                // undoes the same +1 used when querying before converting to device time. Example:
                // 18:00:00 becomes 17:00 UTC and is shown as 19:00 at UTC+2.
                var localTime = TimeZoneInfo.ConvertTime(DateTime.ParseExact(lstclsEventList[position].fixture_date, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).AddHours(-1), TimeZoneInfo.Utc, TimeZoneInfo.Local);

                // A saved time zone id replaces the device zone; FindSystemTimeZoneById throws on
                // an unknown id, which the outer catch shows, and then no images load.
                if (!string.IsNullOrEmpty(clsCommon.GetString(clsCommon.TimezoneId)))
                {
                    localTime = TimeZoneInfo.ConvertTime(DateTime.ParseExact(lstclsEventList[position].fixture_date, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).AddHours(-1), TimeZoneInfo.Utc, TimeZoneInfo.FindSystemTimeZoneById(clsCommon.GetString(clsCommon.TimezoneId)));
                }

                // SelectedDate's "MMM" follows the current culture, so month names depend on the
                // device language. SelectedDateTime is formatted culture-invariantly.
                clsCommon.SelectedTime = localTime.ToString("HH:mm");
                clsCommon.SelectedDate = localTime.ToString("MMM dd");
                clsCommon.SelectedDateTime = localTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

                // Stored before the downloads start. The chained calls find the tapped row through
                // this index, because the position parameter is gone by then.
                CurrentSelectedIndex = position;
                clsCommon.ShowLoader(this.Activity, "Processing...");
                // isFormatted picks the first image. "1" prefers eventImg and falls back to
                // sportBackgroundImage; "0" and every other value prefer sportBackgroundImage and
                // fall back to backgroundImage. Whichever URL is chosen fills the background slot.
                if (lstclsEventList[position].isFormatted == "0")
                {
                    if (!string.IsNullOrEmpty(lstclsEventList[position].sportBackgroundImage))
                    {
                        GetImageBitmapFromUrl(lstclsEventList[position].sportBackgroundImage);
                    }
                    else
                    {
                        GetImageBitmapFromUrl(lstclsEventList[position].backgroundImage);
                    }
                }
                else if (lstclsEventList[position].isFormatted == "1")
                {
                    if (!string.IsNullOrEmpty(lstclsEventList[position].eventImg))
                    {
                        GetImageBitmapFromUrl(lstclsEventList[position].eventImg);
                    }
                    else
                    {
                        GetImageBitmapFromUrl(lstclsEventList[position].sportBackgroundImage);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(lstclsEventList[position].sportBackgroundImage))
                    {
                        GetImageBitmapFromUrl(lstclsEventList[position].sportBackgroundImage);
                    }
                    else
                    {
                        GetImageBitmapFromUrl(lstclsEventList[position].backgroundImage);
                    }
                }

            }
            catch (Exception ex)
            {
                clsCommon.ShowAlert(this.Activity, ex.Message, clsMessage.CALDAVIO_head_popup);
            }


        }
        /// <summary>
        /// When offline, this stops the spinner the swipe started, because no query will run to
        /// stop it.
        /// </summary>
        void ptr_view_RefreshActivated(object sender, EventArgs args)
        {
            if (clsCommon.IsNetworkAvailable(this.Activity))
            {
                callEventListAPI(true);
            }
            else
            {
                ptr_view.Refreshing = false;
                clsCommon.ShowAlert(this.Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }
        }
        /// <summary>
        /// One step of a four-step chain. Each call downloads url, fills the first still-null slot
        /// among SelectedBackground, SelectedHomebadge and SelectedAwaybadge, and then calls itself
        /// with the next URL: home, away, then league image. Once all three slots are filled, the
        /// next call stores its url as SelectedLeagueBackground, hides the loader and swaps in
        /// ScheduleDetailsFragment. Because it is async void, callers do not wait for it, and
        /// failures end in the outer catch.
        /// </summary>
        async void GetImageBitmapFromUrl(string url)
        {
            try
            {
                Android.Graphics.Bitmap imageBitmap = null;
                using WebClient webClient = new WebClient();

                byte[] imgBytes = null;

                try
                {
                    // A cancelled download ends the chain at this step. Any other download error
                    // is ignored and leaves imgBytes null, so the fallback image is used.
                    imgBytes = await webClient.DownloadDataTaskAsync(new Uri(url));
                }
                catch (TaskCanceledException)
                {
                    Console.WriteLine("Task Canceled!");
                    return;
                }
                catch (Exception)
                {

                }

                if (imgBytes != null)
                {
                    // DecodeByteArray gives null for bytes it cannot decode. Both undecodable and
                    // missing data therefore fall back to the bundled SoccerDefault drawable, so a
                    // slot is never filled with null.
                    imageBitmap = BitmapFactory.DecodeByteArray(imgBytes, 0, imgBytes.Length) ?? BitmapFactory.DecodeResource(Resources, Resource.Drawable.SoccerDefault);
                }
                else
                {
                    imageBitmap = BitmapFactory.DecodeResource(Resources, Resource.Drawable.SoccerDefault);
                }


                // The order of these checks is the chain order. The next URL comes from the row at
                // CurrentSelectedIndex, so lstclsEventList must still hold that row when each step
                // runs.
                if (clsCommon.SelectedBackground == null)
                {
                    clsCommon.SelectedBackground = imageBitmap;
                    GetImageBitmapFromUrl(lstclsEventList[CurrentSelectedIndex].homeTeamImage);
                }
                else if (clsCommon.SelectedHomebadge == null)
                {
                    clsCommon.SelectedHomebadge = imageBitmap;
                    GetImageBitmapFromUrl(lstclsEventList[CurrentSelectedIndex].awayTeamImage);
                }
                else if (clsCommon.SelectedAwaybadge == null)
                {
                    clsCommon.SelectedAwaybadge = imageBitmap;
                    GetImageBitmapFromUrl(lstclsEventList[CurrentSelectedIndex].leagueImage);
                }
                else
                {
                    clsCommon.HideLoader();
                    // On this last step the downloaded bitmap is not kept; only the league image
                    // URL is stored for the next screen.
                    clsCommon.SelectedLeagueBackground = url;
                    //Replace Fragment
                    try
                    {
                        // Added to the back stack so Back returns to this list. A failing
                        // transaction is ignored, and the loader has already been hidden.
                        var trans = FragmentManager.BeginTransaction();
                        var fragChild = new ScheduleDetailsFragment();
                        trans.Replace(Resource.Id.container, fragChild);
                        trans.AddToBackStack(null);
                        trans.Commit();
                    }
                    catch
                    {
                        //do nothing
                    }
                }

            }
            catch
            {
                clsCommon.HideLoader();
                clsCommon.ShowAlert(this.Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }



        }
        /// <summary>
        /// Reads StartDate, EndDate, SearchType and the search box text at the moment it is called,
        /// so callers must set the window first. The loader is skipped for pull-to-refresh because
        /// the swipe spinner already shows progress.
        /// </summary>
        void callEventListAPI(bool isPullToRefresh)
        {
            if (clsCommon.IsNetworkAvailable(this.Activity))
            {
                // Dismisses the keyboard on every online query, including those started by tabs or
                // the spinner.
                InputMethodManager inputMethodManager = Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                inputMethodManager.HideSoftInputFromWindow(tv_select.WindowToken, 0);
                if (isPullToRefresh == false)
                {
                    clsCommon.ShowLoader(this.Activity, "Processing...");
                }

                clsEventList objSearchDetails = new clsEventList(this);

                objSearchDetails.StartDate = StartDate;
                objSearchDetails.EndDate = EndDate;

                // Position 0 sends the box text as the team name, 1 as the league name, and any
                // other value as the sports name.
                if (SearchType == 0)
                {
                    objSearchDetails.SearchBySportsName = "";
                    objSearchDetails.SearchByTeamName = tv_select.Text;
                    objSearchDetails.LeagueName = "";
                }
                else if (SearchType == 1)
                {
                    objSearchDetails.SearchBySportsName = "";
                    objSearchDetails.SearchByTeamName = "";
                    objSearchDetails.LeagueName = tv_select.Text;
                }
                else
                {
                    objSearchDetails.SearchByTeamName = "";
                    objSearchDetails.SearchByTeamName = "";
                    objSearchDetails.SearchBySportsName = tv_select.Text;
                }

                try
                {
                    // If callEventList throws, the loader is hidden and no alert is shown.
                    objSearchDetails.callEventList();

                    objSearchDetails = null;
                }
                catch
                {
                    clsCommon.HideLoader();
                }

            }
            else
            {
                clsCommon.ShowAlert(this.Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }
        }
        /// <summary>
        /// Clears both progress indicators, then shows the timeout message. The list keeps its
        /// previous rows.
        /// </summary>
        public void EventListFailed()
        {
            ptr_view.Refreshing = false;
            clsCommon.HideLoader();
            clsCommon.ShowAlert(this.Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }
        /// <summary>
        /// Binds an empty adapter so the old rows disappear. lstclsEventList still holds the
        /// previous fixtures, but with no rows shown, taps cannot reach them.
        /// </summary>
        public void NoDataFound()
        {
            ptr_view.Refreshing = false;
            clsCommon.HideLoader();
            eventListRecyAdapter = new clsEventListRecyAdapter(this, new List<EventDetails>());
            list_Event.SetAdapter(eventListRecyAdapter);
            clsCommon.ShowAlert(this.Activity, clsMessage.NO_DATA, clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// A null fixtures list leaves the previous rows and lstclsEventList untouched. Otherwise
        /// the list is adopted by reference and a fresh adapter is built on it, so adapter
        /// positions and lstclsEventList indexes stay the same.
        /// </summary>
        public void EventListReturn(EventResponseData objResponseData)
        {
            clsCommon.HideLoader();
            ptr_view.Refreshing = false;
            if (objResponseData.fixtures != null)
            {
                try
                {
                    lstclsEventList = objResponseData.fixtures;

                    eventListRecyAdapter = new clsEventListRecyAdapter(this, lstclsEventList);
                    list_Event.SetAdapter(eventListRecyAdapter);
                }
                catch (Exception)
                {
                    string innerException = "";
                }
            }
        }
    }

    /// <summary>
    /// Spinner adapter over the search-by labels. It keeps the caller's list reference, so the
    /// fragment's Team, League, Sport order decides what each position means.
    /// </summary>
    public class SearchAdapter : BaseAdapter
    {
        List<string> lstSearchBy;
        Fragment context;
        public SearchAdapter(Fragment _context, List<string> values)
        {
            lstSearchBy = values;
            context = _context;
        }

        public override int Count
        {

            get
            {
                return lstSearchBy.Count;
            }
        }

        /// <summary>
        /// Returns the position itself, boxed as a Java object, rather than the label. Code that
        /// needs the text indexes the list by position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Reuses convertView when one is given; otherwise it inflates Android's built-in dropdown
        /// row. Each row gets a height of 90 pixels, centred text, and the label at that position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            LayoutInflater inflater = LayoutInflater.From(context.Activity);
            View row = convertView ?? inflater.Inflate(Android.Resource.Layout.SimpleSpinnerDropDownItem, parent, false);

            TextView label = row.FindViewById<TextView>(Android.Resource.Id.Text1);
            if (label != null)
            {
                label.SetHeight(90);
                label.Gravity = GravityFlags.Center;
                label.SetTextColor(Android.Graphics.Color.Argb(255, 25, 37, 95));
                label.Text = lstSearchBy[position];
            }
            return row;

        }

    }
}
