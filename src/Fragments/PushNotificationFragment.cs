/*
 * Lists push notifications in a RecyclerView, fetched through a clsPushNotification request that
 * is given this fragment. The first load starts in OnCreateView with a loader. A swipe-down
 * refresh repeats the call with only the swipe spinner showing. The three public Update methods
 * end a request: each clears both indicators, then either rebuilds the adapter or shows an alert.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.ViewPager.Widget;
using CALDAVIO.Helper;
using static Android.Views.ViewGroup;

namespace CALDAVIO.Fragments
{
    public class PushNotificationFragment : AndroidX.Fragment.App.Fragment
    {
        RecyclerView list_Event;
        /// <summary>
        /// Holds the list last shown; a response replaces it rather than adding to it.
        /// </summary>
        private List<PushNotifications> lstclsNotificationList;

        SwipeRefreshLayout ptr_view;

        clsPushNotificationAdapter notificationListRecyAdapter;
        ImageView imgBack;
        TextView tv_PageTitle;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

             View view = inflater.Inflate(Resource.Layout.fragment_push_notification, container, false);

            ptr_view = (SwipeRefreshLayout)view.FindViewById(Resource.Id.ptr_view);
            imgBack = (ImageView)view.FindViewById(Resource.Id.imgBack);
            tv_PageTitle = (TextView)view.FindViewById(Resource.Id.tv_PageTitle);
            Typeface tf = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            tv_PageTitle.Typeface = tf;

            list_Event = (RecyclerView)view.FindViewById(Resource.Id.list_Event);
            ptr_view.Refresh += ptr_view_RefreshActivated;
            ptr_view.Refreshing = false;

            // The first load passes isPullToRefresh false, so the loader shows instead of the
            // swipe spinner.
            callNotificationListAPI(false);

            var layoutManager = new LinearLayoutManager(Activity);
            list_Event.SetLayoutManager(layoutManager);

            DividerItemDecoration dividerItemDecoration = new DividerItemDecoration(list_Event.Context, layoutManager.Orientation);
            list_Event.AddItemDecoration(dividerItemDecoration);

            lstclsNotificationList = new List<PushNotifications>();

            imgBack.Click += delegate
            {
                // Rather than popping back, finishes this activity and starts
                // NavigationDrawerActivity with ClearTop, which removes the activities above an
                // existing instance of it in the task.
                Intent intent = new Intent(this.Activity, typeof(NavigationDrawerActivity));
                intent.AddFlags(ActivityFlags.ClearTop);
                Activity.Finish();
                StartActivity(intent);
            };

            return view;
        }

        public void UpdateNotificationFailed()
        {
            // Both indicators are cleared because which one is visible depends on how the request
            // began: the loader for the first load, the spinner for a swipe.
            ptr_view.Refreshing = false;
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }

        public void UpdateNotificationNoResult()
        {
            // Does the same teardown as the failure path, but the alert reports no data and the
            // list is left as it was.
            ptr_view.Refreshing = false;
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.NO_DATA, clsMessage.CALDAVIO_head_popup);
        }

        public void UpdateNotificationReturn(PushNotificationsResponseData responseData)
        {
            clsCommon.HideLoader();
            ptr_view.Refreshing = false;
            // A null list leaves the current adapter in place and shows no alert, unlike the
            // no-result path.
            if (responseData.pushNotifications != null)
            {
                try
                {
                    lstclsNotificationList = responseData.pushNotifications;
                    // Each response builds a new adapter over its list and swaps it in.
                    notificationListRecyAdapter = new clsPushNotificationAdapter(this, lstclsNotificationList);
                    list_Event.SetAdapter(notificationListRecyAdapter);
                }
                catch (Exception e)
                {
                }
            }
        }

        void ptr_view_RefreshActivated(object sender, EventArgs args)
        {
            // Checked here as well as inside callNotificationListAPI, because only this branch
            // clears the spinner the swipe already started; the inner offline branch only alerts.
            if (clsCommon.IsNetworkAvailable(Activity))
            {
                callNotificationListAPI(true);                
            }
            else
            {
                ptr_view.Refreshing = false;
                clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }
        }

        void callNotificationListAPI(bool isPullToRefresh)
        {
            if (clsCommon.IsNetworkAvailable(Activity))
            {
                // A swipe already shows the refresh spinner, so the loader is added only for the
                // first load.
                if (isPullToRefresh == false)
                {
                    clsCommon.ShowLoader(Activity, "Processing...");
                }
                clsPushNotification objPushNotification = new clsPushNotification(this);
                try
                {
                    objPushNotification.callGetNotification();
                    objPushNotification = null;
                }
                catch (System.Exception Ex)
                {
                    // If the call throws synchronously, no callback will stop the loader, the
                    // spinner or tell the user, so the failure callback is called here.
                    UpdateNotificationFailed();
                }
            }
            else
            {
                clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }
        }
    }
}
