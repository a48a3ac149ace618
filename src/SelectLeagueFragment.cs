/*
 * Shows a searchable list of leagues for the country held in clsCommon. A signed-in user can
 * toggle a league as a favourite, and tapping a league stores it in clsCommon and moves to
 * SelectTeamFragment. Lists are loaded through clsLeague with the trimmed search text and the user
 * id read in OnCreate. A load runs on first view creation, on the Search key, on pull-to-refresh
 * and after a favourite change reports back. Favourite changes go through clsFavLeague, and a
 * reported change triggers a full reload, so the favourite state shown comes from the next list
 * response. The list result methods stop the refresh indicator and hide the loader before filling,
 * emptying or alerting.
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
    public class SelectLeagueFragment : AndroidX.Fragment.App.Fragment
    {
        ImageView imgBack;
        /// <summary>
        /// Both item clicks and OnFavClick index this by position, so it has to match the list the
        /// current adapter was built from.
        /// </summary>
        List<League> lstclsLeague;
        ListView grid_league;
        TextView tv_PageTitle, tv_chhose_the_coun;
        EditText tv_select;
        IPullToRefresharpView ptr_view;
        /// <summary>
        /// Read once in OnCreate and reused for every list request this fragment makes.
        /// </summary>
        String userId;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            userId = clsCommon.GetString(clsCommon.UserIDString);

            clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.select_league_fragment, container, false);

            tv_select = (EditText)rootView.FindViewById(Resource.Id.tv_select);
            grid_league = (ListView)rootView.FindViewById(Resource.Id.gridLeague);
            imgBack = (ImageView)rootView.FindViewById(Resource.Id.imgBack);
            tv_PageTitle = (TextView)rootView.FindViewById(Resource.Id.tv_PageTitle);
            tv_chhose_the_coun = (TextView)rootView.FindViewById(Resource.Id.tv_chhose_the_coun);

            // Combines the two earlier choices, e.g. "Tennis: Spain".
            tv_PageTitle.Text = clsCommon.SelectedGame +": "+ clsCommon.SelectedCountry;

            Typeface typeface = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");

            tv_PageTitle.Typeface = typeface;
            tv_chhose_the_coun.Typeface = typeface;

            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };

            lstclsLeague = new List<League>();

            grid_league.FastScrollEnabled = false;
            if (grid_league is IPullToRefresharpView)
            {
                // Set only when the list implements the pull-to-refresh interface; otherwise it
                // stays null.
                ptr_view = grid_league as IPullToRefresharpView;

                ptr_view.RefreshActivated += ptr_view_RefreshActivated;
            }

            grid_league.ItemClick +=
                    delegate (object sender, AdapterView.ItemClickEventArgs e)
                    {
                        // Name, id and image of the tapped league go into shared static state
                        // before the next screen is created.
                        clsCommon.SelectedLeague = lstclsLeague[e.Position].name;
                        clsCommon.SelectedLeagueID = lstclsLeague[e.Position].leagueId;
                        clsCommon.SelectedLeagueBackground = lstclsLeague[e.Position].image;

                        try
                        {
                            AndroidX.Fragment.App.FragmentTransaction ft = FragmentManager.BeginTransaction();
                            ft.Replace(Resource.Id.home_container, new SelectTeamFragment());
                            ft.AddToBackStack(null);
                            ft.Commit();
                        }
                        catch
                        {

                        }
                    };

            // The first load runs after ItemClick is wired. Without a connection nothing is
            // requested, and this alert is titled with clsCommon.FullName.
            if (clsCommon.IsNetworkAvailable(Activity))
            {
                var imm = this.Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                imm.HideSoftInputFromWindow(tv_select.WindowToken, 0);

                clsCommon.ShowLoader(Activity, "Processing...");

                clsLeague objBL = new clsLeague(this);
                // The search text is trimmed at both ends, so "  premier " is sent as "premier".
                // It goes together with userId, which is whatever GetString returned in OnCreate.
                objBL.callLeagueList(tv_select.Text.TrimStart().TrimEnd(), userId);
                objBL = null;
            }
            else
            {
                clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsCommon.FullName);
            }

            tv_select.EditorAction += (sender, args) =>
            {
                if (args.ActionId == Android.Views.InputMethods.ImeAction.Search)
                {
                    if (clsCommon.IsNetworkAvailable(Activity))
                    {
                        var imm = this.Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                        imm.HideSoftInputFromWindow(tv_select.WindowToken, 0);

                        clsCommon.ShowLoader(Activity, "Processing...");

                        clsLeague objBL = new clsLeague(this);
                        objBL.callLeagueList(tv_select.Text.TrimStart().TrimEnd(), userId);
                        objBL = null;
                    }
                    else
                    {
                        clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
                    }
                }
            };

            CALDAVIO.Helper.clsLog clsLog = new CALDAVIO.Helper.clsLog();
            // Same four-way choice as the other screens: premier or pro for paid users, free for
            // unpaid users with a non-empty user id, guest otherwise.
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                if (clsCommon.GetString("isPremier").Equals("true"))
                {
                    clsLog.callLogAsync("select_league_premier_android", Activity);
                    clsLog = null;
                }
                else
                {
                    clsLog.callLogAsync("select_league_pro_android", Activity);
                    clsLog = null;
                }
            }
            else if (clsCommon.GetString(clsCommon.UserIDString) != null && clsCommon.GetString(clsCommon.UserIDString) != "")
            {
                clsLog.callLogAsync("select_league_free_android", Activity);
                clsLog = null;
            }
            else
            {
                clsLog.callLogAsync("select_league_guest_android", Activity);
                clsLog = null;
            }

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            // The box is cleared on each resume, so the next refresh or favourite reload uses an
            // empty query.
            tv_select.Text = "";
            clsCommon.CurrentActiveFragment = this;
        }

        /// <summary>
        /// Pull-to-refresh reload; the pull indicator stands in for the loader, and any exception
        /// is swallowed.
        /// </summary>
        void ptr_view_RefreshActivated(object sender, EventArgs args)
        {
            try
            {
                if (clsCommon.IsNetworkAvailable(Activity))
                {
                    clsLeague objBL = new clsLeague(this);
                    objBL.callLeagueList(tv_select.Text.TrimStart().TrimEnd(), userId);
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

        public void LeagueListFailed()
        {
            ptr_view.OnRefreshCompleted();
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }

        public void NoDataFound()
        {
            ptr_view.OnRefreshCompleted();
            clsCommon.HideLoader();
            // An empty adapter clears leagues shown by an earlier load.
            grid_league.Adapter = new clsSelectLeagueAdapter(this, new List<League>(), this);
            clsCommon.ShowAlert(Activity, clsMessage.NO_DATA, clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// A null league list leaves the list and lstclsLeague as they were. Exceptions are only
        /// written to the console.
        /// </summary>
        public virtual void LeagueListReturn(LeagueResponseData objResponseData)
        {
            try
            {
                ptr_view.OnRefreshCompleted();
                clsCommon.HideLoader();

                if (objResponseData.leagues != null)
                {
                    lstclsLeague = objResponseData.leagues;
                    grid_league.Adapter = new clsSelectLeagueAdapter(this, lstclsLeague, this);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Any non-null response leads to a full reload with the current search text and userId;
        /// isFav values are never flipped locally. The loader from the toggle is hidden first, and
        /// the reload shows a new one.
        /// </summary>
        public void UpdateUserFavReturn(UpdateUserFavResponseData objResponseData)
        {
            try
            {
                clsCommon.HideLoader();
                if (objResponseData != null)
                {
                    if (clsCommon.IsNetworkAvailable(Activity))
                    {
                        var imm = this.Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                        imm.HideSoftInputFromWindow(tv_select.WindowToken, 0);

                        clsCommon.ShowLoader(Activity, "Processing...");

                        clsLeague objBL = new clsLeague(this);
                        objBL.callLeagueList(tv_select.Text.TrimStart().TrimEnd(), userId);
                        objBL = null;
                    }
                    else
                    {
                        // Offline, the reload is skipped, so the list keeps its isFav values from
                        // before the toggle.
                        clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsCommon.FullName);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The list is left as it was, and the alert is titled with clsCommon.FullName.
        /// </summary>
        public void UpdateUserFavFailed()
        {
            try
            {
                clsCommon.HideLoader();
                clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsCommon.FullName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes a row position into lstclsLeague and sends the opposite of that league's isFav.
        /// For example, isFav 1 sends "0", while isFav 0 or any other value sends "1". With no
        /// non-empty stored user id, a login prompt is shown and nothing is sent.
        /// </summary>
        public void OnFavClick(int position)
        {
            if (clsCommon.GetString(clsCommon.UserIDString) != null && clsCommon.GetString(clsCommon.UserIDString) != "")
            {
                clsCommon.ShowLoader(Activity, "Processing...");
                clsFavLeague objBL = new clsFavLeague(this);

                if (lstclsLeague[position].isFav == 1)
                {
                    objBL.callFavLeague(lstclsLeague[position].leagueId, "0");
                    objBL = null;
                }
                else
                {
                    objBL.callFavLeague(lstclsLeague[position].leagueId, "1");
                    objBL = null;
                }
            }
            else
            {
                clsCommon.ShowAlertLogin(Activity, clsMessage.Need_To_Login, clsMessage.CALDAVIO_head_popup);
            }
        }
    }
}
