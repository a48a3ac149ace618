/*
 * Shows a searchable grid of countries for the sport held in clsCommon.SelectedGame. Tapping a
 * country stores it in clsCommon and replaces this screen with SelectLeagueFragment. The list is
 * requested through clsCountry, which is handed this fragment, at three points: when the view is
 * first created, when Search is pressed in the text box and on pull-to-refresh. Each time, the
 * trimmed text box content is the query. The public methods at the bottom end a request: each
 * stops the refresh indicator and hides the loader, then fills the grid, empties it or shows an
 * alert. Views are looked up in OnCreateView, so those methods need it to have run first.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using PullToRefresharp.Android.Views;
using CALDAVIO.Helper;
using Xamarin.Essentials;

namespace CALDAVIO
{
    public class SelectCountryFragment : AndroidX.Fragment.App.Fragment
    {
        ImageView imgBack;
        /// <summary>
        /// Rows behind the grid. Item clicks index into it by position, so it has to be the same
        /// list the current adapter was built from. It only changes when a response carries a
        /// non-null country list.
        /// </summary>
        List<CountryDetails> lstCountry;
        GridView grid_country;
        TextView tv_PageTitle, tv_chhose_the_coun;
        EditText tv_select;
        /// <summary>
        /// Set only when the grid implements the pull-to-refresh interface; otherwise it stays
        /// null.
        /// </summary>
        IPullToRefresharpView ptr_view;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set again in OnResume, so the shared reference follows whichever of these screens is
            // in front.
            clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.select_country_fragment, container, false);

            grid_country = (GridView)rootView.FindViewById(Resource.Id.gridCountry);
            imgBack = (ImageView)rootView.FindViewById(Resource.Id.imgBack);
            tv_PageTitle = (TextView)rootView.FindViewById(Resource.Id.tv_PageTitle);
            tv_chhose_the_coun = (TextView)rootView.FindViewById(Resource.Id.tv_chhose_the_coun);
            tv_select = (EditText)rootView.FindViewById(Resource.Id.tv_select);
            Typeface typeface = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");

            tv_PageTitle.Typeface = typeface;
            tv_chhose_the_coun.Typeface = typeface;

            // The title is the chosen sport followed by a colon and a space, e.g. "Tennis: ".
            tv_PageTitle.Text = clsCommon.SelectedGame+": ";

            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };

            lstCountry = new List<CountryDetails>();

            grid_country.FastScrollEnabled = true;
            if (grid_country is IPullToRefresharpView)
            {
                ptr_view = grid_country as IPullToRefresharpView;

                ptr_view.RefreshActivated += ptr_view_RefreshActivated;
            }

            // Initial load. Without a connection nothing is requested, and the grid stays empty
            // until a search or refresh succeeds.
            if (clsCommon.IsNetworkAvailable(Activity))
            {
                var imm = this.Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                imm.HideSoftInputFromWindow(tv_select.WindowToken, 0);

                clsCommon.ShowLoader(Activity, "Processing...");

                clsCountry objBL = new clsCountry(this);
                // TrimStart().TrimEnd() strips both ends, so "  spa " is sent as "spa"; on first
                // load the box is normally empty.
                objBL.callCountryList(tv_select.Text.TrimStart().TrimEnd());
                objBL = null;
            }
            else
            {
                clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }

            // GridView column width is given in pixels.
            grid_country.SetColumnWidth(250);
            grid_country.ItemClick +=
                    delegate (object sender, AdapterView.ItemClickEventArgs e)
                    {
                        // The choice goes into shared static state before navigating, which is how
                        // SelectLeagueFragment gets the country for its title.
                        clsCommon.SelectedCountry = lstCountry[e.Position].Country;
                        clsCommon.SelectedCountryID = lstCountry[e.Position].CountryId;

                        // A failing transaction is swallowed; the country stays stored in
                        // clsCommon either way.
                        try
                        {
                            AndroidX.Fragment.App.FragmentTransaction ft = FragmentManager.BeginTransaction();
                            ft.Replace(Resource.Id.home_container, new SelectLeagueFragment());
                            // Kept on the back stack, so the device back button or imgBack returns
                            // to this grid.
                            ft.AddToBackStack(null);
                            ft.Commit();
                        }
                        catch
                        {

                        }
                    };

            tv_select.EditorAction += (sender, args) =>
            {
                // Only the keyboard's Search action starts a request; other editor actions are
                // ignored.
                if (args.ActionId == Android.Views.InputMethods.ImeAction.Search)
                {
                    if (clsCommon.IsNetworkAvailable(Activity))
                    {
                        var imm = this.Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                        imm.HideSoftInputFromWindow(tv_select.WindowToken, 0);

                        clsCommon.ShowLoader(Activity, "Processing...");

                        clsCountry objBL = new clsCountry(this);
                        objBL.callCountryList(tv_select.Text.TrimStart().TrimEnd());
                        objBL = null;
                    }
                    else
                    {
                        clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
                    }
                }
            };

            CALDAVIO.Helper.clsLog clsLog = new CALDAVIO.Helper.clsLog();
            // Picks one of four log event names. Paid users count as premier or pro by the
            // "isPaid" and "isPremier" stored strings. Unpaid users with a non-empty stored user
            // id count as free, and everyone else as guest.
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                if (clsCommon.GetString("isPremier").Equals("true"))
                {
                    clsLog.callLogAsync("select_country_premier_android", Activity);
                    clsLog = null;
                }
                else
                {
                    clsLog.callLogAsync("select_country_pro_android", Activity);
                    clsLog = null;
                }
            }
            else if (clsCommon.GetString(clsCommon.UserIDString) != null && clsCommon.GetString(clsCommon.UserIDString) != "")
            {
                clsLog.callLogAsync("select_country_free_android", Activity);
                clsLog = null;
            }
            else
            {
                clsLog.callLogAsync("select_country_guest_android", Activity);
                clsLog = null;
            }

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            // The box is cleared on every resume, so a later refresh starts from an empty query,
            // even after coming back from the league screen.
            tv_select.Text = "";
            clsCommon.CurrentActiveFragment = this;
        }



        /// <summary>
        /// Pull-to-refresh reload. No loader is shown because the pull indicator already signals
        /// progress.
        /// </summary>
        void ptr_view_RefreshActivated(object sender, EventArgs args)
        {
            try
            {
                if (clsCommon.IsNetworkAvailable(Activity))
                {
                    clsCountry objBL = new clsCountry(this);
                    objBL.callCountryList(tv_select.Text.TrimStart().TrimEnd());
                    objBL = null;
                }
                else
                {
                    // No request is made, so nothing else will stop the indicator; it is stopped
                    // here before the alert.
                    ptr_view.OnRefreshCompleted();
                    clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
                }
            }
            catch
            {
            }
        }

        public void CountryListFailed()
        {
            ptr_view.OnRefreshCompleted();
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }

        public void NoDataFound()
        {
            ptr_view.OnRefreshCompleted();
            clsCommon.HideLoader();
            // An empty adapter clears any countries shown by an earlier load.
            grid_country.Adapter = new clsSelectCountryAdapter(this, new List<CountryDetails>());
            clsCommon.ShowAlert(Activity, clsMessage.NO_DATA, clsMessage.CALDAVIO_head_popup);
        }

        public void CountryListReturn(CountryResponseData objResponseData)
        {
            try
            {
                ptr_view.OnRefreshCompleted();
                clsCommon.HideLoader();

                // A null country list leaves both the grid and lstCountry as they were; an empty
                // list replaces both with nothing.
                if (objResponseData.countries != null)
                {
                    lstCountry = objResponseData.countries;
                    grid_country.Adapter = new clsSelectCountryAdapter(this, lstCountry);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
