/*
 * Shows a searchable grid of sports. A tap stores the sport in clsCommon and downloads that
 * sport's background image. Only after the download does it move to SelectCountryFragment, with
 * the bitmap kept in clsCommon.SelectedBackground. The list is loaded through clsSport with the
 * trimmed search text on first view creation, on the Search key and on pull-to-refresh. The public
 * result methods stop the refresh indicator and hide the loader before filling, emptying or
 * alerting. Caught exceptions in the refresh handler, the image download and the list result are
 * shown to the user as an alert with the exception message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Webkit;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using PullToRefresharp.Android.Views;
using CALDAVIO.Helper;
using Xamarin.Essentials;

namespace CALDAVIO
{
    public class SelectSportsFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Item clicks index this by position, so it has to match the list the current adapter was
        /// built from. It is replaced only when a response carries a non-null sport list.
        /// </summary>
        List<Sport> lstclsSport;
        ImageView imgBack;
        GridView grid_sports;
        TextView tv_PageTitle;
        EditText tv_select;
        /// <summary>
        /// Set only when the grid implements the pull-to-refresh interface; otherwise it stays
        /// null.
        /// </summary>
        IPullToRefresharpView ptr_view;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.select_sports_fragment, container, false);

            tv_select = (EditText)rootView.FindViewById(Resource.Id.tv_select);
            grid_sports = (GridView)rootView.FindViewById(Resource.Id.gridSports);
            tv_PageTitle = (TextView)rootView.FindViewById(Resource.Id.tv_PageTitle);

            imgBack = (ImageView)rootView.FindViewById(Resource.Id.imgBack);

            Typeface typeface = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");

            tv_PageTitle.Typeface = typeface;

            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };

            lstclsSport = new List<Sport>();

            grid_sports.FastScrollEnabled = true;
            if (grid_sports is IPullToRefresharpView)
            {
                ptr_view = grid_sports as IPullToRefresharpView;

                ptr_view.RefreshActivated += ptr_view_RefreshActivated;
            }

            // Initial load. Without a connection nothing is requested, and the grid stays empty
            // until a search or refresh succeeds.
            if (clsCommon.IsNetworkAvailable(Activity))
            {
                var imm = this.Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                imm.HideSoftInputFromWindow(tv_select.WindowToken, 0);

                clsCommon.ShowLoader(Activity, "Processing...");

                clsSport objBL = new clsSport(this);
                objBL.callSportList(tv_select.Text.TrimStart().TrimEnd());
                objBL = null;
            }
            else
            {
                clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }

            grid_sports.ItemClick +=
                delegate (object sender, AdapterView.ItemClickEventArgs e)
                {
                    // Name and id go into shared static state; SelectCountryFragment builds its
                    // title from SelectedGame.
                    clsCommon.SelectedGame = lstclsSport[e.Position].name;
                    clsCommon.SelectedGameID = lstclsSport[e.Position].sportsId;

                    // The loader stays up during the image download; GetImageBitmapFromUrl hides
                    // it just before navigating.
                    clsCommon.ShowLoader(Activity, "Processing...");

                    // Navigation happens inside this async method once the download ends, so a
                    // slow image delays the screen change without blocking the UI thread.
                    GetImageBitmapFromUrl(lstclsSport[e.Position].backgroundimage);
                };

            tv_select.EditorAction += (sender, args) =>
            {
                if (args.ActionId == Android.Views.InputMethods.ImeAction.Search)
                {
                    if (clsCommon.IsNetworkAvailable(Activity))
                    {
                        var imm = this.Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                        imm.HideSoftInputFromWindow(tv_select.WindowToken, 0);

                        clsCommon.ShowLoader(Activity, "Processing...");

                        clsSport objBL = new clsSport(this);
                        objBL.callSportList(tv_select.Text.TrimStart().TrimEnd());
                        objBL = null;
                    }
                    else
                    {
                        clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
                    }
                }
            };

            CALDAVIO.Helper.clsLog clsLog = new CALDAVIO.Helper.clsLog();
            // Picks premier or pro for paid users, free for unpaid users with a non-empty user id,
            // and guest otherwise.
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                if (clsCommon.GetString("isPremier").Equals("true"))
                {
                    clsLog.callLogAsync("select_sports_premier_android",Activity);
                    clsLog = null;
                }
                else
                {
                    clsLog.callLogAsync("select_sports_pro_android", Activity);
                    clsLog = null;
                }
            }
            else if (clsCommon.GetString(clsCommon.UserIDString) != null && clsCommon.GetString(clsCommon.UserIDString) != "")
            {
                clsLog.callLogAsync("select_sports_free_android", Activity);
                clsLog = null;
            }
            else
            {
                clsLog.callLogAsync("select_sports_guest_android", Activity);
                clsLog = null;
            }

            return rootView;
        }

        void ptr_view_RefreshActivated(object sender, EventArgs args)
        {
            try
            {
                if (clsCommon.IsNetworkAvailable(Activity))
                {
                    clsSport objBL = new clsSport(this);
                    objBL.callSportList(tv_select.Text.TrimStart().TrimEnd());
                    objBL = null;
                }
                else
                {
                    ptr_view.OnRefreshCompleted();
                    clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
                }
            }
            catch (Exception ex)
            {
                // A refresh error is shown to the user with its message instead of being
                // swallowed.
                clsCommon.ShowAlert(Activity, ex.Message, clsMessage.CALDAVIO_head_popup);
            }
        }

        /// <summary>
        /// Being async void, this cannot be awaited by the click handler, so all failures are
        /// handled here. The outer catch turns anything the inner one misses, such as a failing
        /// fragment transaction, into an alert.
        /// </summary>
        private async void GetImageBitmapFromUrl(string url)
        {
            try
            {
                byte[] imageBytes = null;
                using var webClient = new WebClient();
                Bitmap imageBitmap;
                // The inner catch covers every download failure, including a null or malformed
                // url, because the Uri is built inside it. It falls back to the bundled
                // placeholder, so navigation still happens.
                try
                {
                    imageBytes = await webClient.DownloadDataTaskAsync(new Uri(url));
                    // DecodeByteArray returns null for bytes that are not a decodable image, and
                    // ?? then swaps in the placeholder.
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length) ?? BitmapFactory.DecodeResource(Resources, Resource.Drawable.sportsplaceholder);
                }
                catch
                {
                    System.Console.WriteLine("Task Canceled!");
                    imageBitmap = BitmapFactory.DecodeResource(Resources, Resource.Drawable.sportsplaceholder);
                }
                // The background is stored before the transaction, so the next screen finds
                // SelectedBackground already set.
                clsCommon.HideLoader();
                clsCommon.SelectedBackground = imageBitmap;

                AndroidX.Fragment.App.FragmentTransaction ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.home_container, new SelectCountryFragment());
                ft.AddToBackStack(null);
                ft.Commit();
            }
            catch (Exception ex)
            {
                clsCommon.ShowAlert(Activity, ex.Message, clsMessage.CALDAVIO_head_popup);
            }
        }

        /// <summary>
        /// Follows the same steps as GetImageBitmapFromUrl, except that only cancellation is
        /// handled inline, by returning with nothing stored and no navigation. Any other download
        /// error, including a null url, goes to the outer catch and shows an alert.
        /// </summary>
        private async void GetSportsBitmapFromUrl(string url)
        {
            try
            {
                byte[] imageBytes = null;
                using var webClient = new WebClient();
                Bitmap imageBitmap;
                try
                {
                    imageBytes = await webClient.DownloadDataTaskAsync(new Uri(url));
                }
                catch(System.Threading.Tasks.TaskCanceledException)
                {
                    System.Console.WriteLine("Task Canceled!");
                    return;
                }

                // Decoding sits outside the inner try. Undecodable bytes fall back to the
                // placeholder, while other decode errors reach the outer catch.
                imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length) ?? BitmapFactory.DecodeResource(Resources, Resource.Drawable.sportsplaceholder);
                clsCommon.HideLoader();
                clsCommon.SelectedBackground = imageBitmap;

                AndroidX.Fragment.App.FragmentTransaction ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.home_container, new SelectCountryFragment());
                ft.AddToBackStack(null);
                ft.Commit();
            }
            catch (Exception ex)
            {
                clsCommon.ShowAlert(Activity, ex.Message, clsMessage.CALDAVIO_head_popup);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // The box is cleared on each resume, so coming back from the country screen starts
            // with an empty query.
            tv_select.Text = "";
            clsCommon.CurrentActiveFragment = this;
        }

        public void SportListFailed()
        {
            ptr_view.OnRefreshCompleted();
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }

        public void NoDataFound()
        {
            ptr_view.OnRefreshCompleted();
            clsCommon.HideLoader();
            // An empty adapter clears sports shown by an earlier load.
            grid_sports.Adapter = new clsSelectSportsAdapter(this, new List<Sport>());
            clsCommon.ShowAlert(Activity, clsMessage.NO_DATA, clsMessage.CALDAVIO_head_popup);
        }

        public void SportListReturn(SportResponseData objResponseData)
        {
            try
            {
                ptr_view.OnRefreshCompleted();
                clsCommon.HideLoader();

                // A null sport list leaves the grid and lstclsSport as they were; an empty list
                // replaces both with nothing.
                if (objResponseData.sportlist != null)
                {
                    lstclsSport = objResponseData.sportlist;
                    grid_sports.Adapter = new clsSelectSportsAdapter(this, lstclsSport);
                }
            }
            catch (Exception ex)
            {
                clsCommon.ShowAlert(Activity, ex.Message, clsMessage.CALDAVIO_head_popup);
            }
        }
    }
}
