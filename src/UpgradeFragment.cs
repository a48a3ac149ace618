/*
 * Describes the Pro or Premier plan chosen on the previous screen and starts its purchase.
 * clsCommon.ProType decides the title, price text and which feature rows are visible. The upgrade
 * button needs a stored email and user id and then calls the purchase method of the hosting
 * NavigationDrawerActivity. BuySubscriptionResponse receives the billing result, records the plan
 * type and calls clsBuySubscription with a number of days. SubscriptionResponse or
 * SubscriptionFailed then ends the loader and reports the outcome.
 */
using System;
using System.Text;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Plugin.InAppBilling;
using Java.Lang;
using System.Linq;

namespace CALDAVIO
{
    public class UpgradeFragment : AndroidX.Fragment.App.Fragment
    {
        Button btnUpgradeNow;
        ImageView imgBack, iv_remove_branding_info, iv_remove_advt_info, iv_create_profile_info, iv_custom_Background_info;
        TextView tv_PageTitle, tv_upgrade_and_unlock;
        LinearLayout ll2, ll3, ll4, ll5;
        /// <summary>
        /// Set only in BuySubscriptionResponse, so SubscriptionResponse relies on that method
        /// having run first for this fragment.
        /// </summary>
        string type;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            clsCommon.CurrentActiveFragment = this;
        }

        public override void OnResume()
        {
            // Resuming makes this fragment the current one again, after other screens have
            // replaced the shared value while this one was paused.
            clsCommon.CurrentActiveFragment = this;
            base.OnResume();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.upgrade_fragment, container, false);
            btnUpgradeNow = (Button)view.FindViewById(Resource.Id.btnUpgradeNow);
            ll2 = (LinearLayout)view.FindViewById(Resource.Id.ll2);
            ll3 = (LinearLayout)view.FindViewById(Resource.Id.ll3);
            ll4 = (LinearLayout)view.FindViewById(Resource.Id.ll4);
            ll5 = (LinearLayout)view.FindViewById(Resource.Id.ll5);
            iv_remove_branding_info = (ImageView)view.FindViewById(Resource.Id.iv_remove_branding_info);
            iv_remove_advt_info = (ImageView)view.FindViewById(Resource.Id.iv_remove_advt_info);
            iv_create_profile_info = (ImageView)view.FindViewById(Resource.Id.iv_create_profile_info);
            iv_custom_Background_info = (ImageView)view.FindViewById(Resource.Id.iv_custom_Background_info);
            tv_upgrade_and_unlock = (TextView)view.FindViewById(Resource.Id.tv_upgrade_and_unlock);
            // Each info icon opens an alert with a fixed message and title; the async handlers
            // await nothing.
            iv_remove_branding_info.Click += async delegate
            {
                clsCommon.ShowAlertInfo(Activity,clsMessage.Create_profile_info,"Create Profile");
            };
            iv_remove_advt_info.Click += async delegate
            {
                clsCommon.ShowAlertInfo(Activity, clsMessage.Save_Your_Team, "Save Your Team Sheet");
            };
            iv_create_profile_info.Click += async delegate
            {
                clsCommon.ShowAlertInfo(Activity, clsMessage.Remove_adverts_info, "Remove Adverts from Images");
            };
            iv_custom_Background_info.Click += async delegate
            {
                clsCommon.ShowAlertInfo(Activity, clsMessage.Remove_caldavio_branding_info, "Remove CALDAVIO Branding");
            };
            btnUpgradeNow.Click += async delegate
            {
                // An empty or missing email means no login, so the user is asked to log in before
                // any purchase starts.
                if (clsCommon.GetString(clsCommon.UserEmailString) == null || clsCommon.GetString(clsCommon.UserEmailString) == "")
                {
                    clsCommon.ShowAlertLogin(Activity, clsMessage.Need_To_Login_Upgrade, clsMessage.CALDAVIO_head_popup);
                }
                else
                {
                    try
                    {
                        // Any ProType other than "pro" leads to the Premier purchase.
                        if (clsCommon.ProType.Equals("pro"))
                        {
                            // The plan id is passed twice as the method's two arguments. A missing
                            // user id shows a different login prompt.
                            if (!string.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
                                await ((NavigationDrawerActivity)Activity).PurchasePro(clsCommon.SUBSCRIPTION_PLAN_PRO, clsCommon.SUBSCRIPTION_PLAN_PRO);
                            else
                                clsCommon.ShowAlertLogin(Activity, clsMessage.Need_To_Login, clsMessage.CALDAVIO_head_popup);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
                                await ((NavigationDrawerActivity)Activity).PurchasePremier(clsCommon.SUBSCRIPTION_PLAN_PREMIER, clsCommon.SUBSCRIPTION_PLAN_PREMIER);
                            else
                                clsCommon.ShowAlertLogin(Activity, clsMessage.Need_To_Login, clsMessage.CALDAVIO_head_popup);
                        }
                    }
                    catch { }
                }
            };
            imgBack = (ImageView)view.FindViewById(Resource.Id.imgBack);
           
            tv_PageTitle = (TextView)view.FindViewById(Resource.Id.tv_PageTitle);
            Typeface tf = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            btnUpgradeNow.Typeface = tf;
            tv_PageTitle.Typeface = tf;

            // Pro shows rows ll2 to ll4 and hides ll5, while Premier shows all four rows. The
            // title and price text follow the same choice.
            if (clsCommon.ProType.Equals("pro"))
            {
                tv_PageTitle.Text = "Pro Version";
                tv_upgrade_and_unlock.Text = "Upgrade to Pro for £9.99 per month";
                ll2.Visibility = ll3.Visibility = ll4.Visibility = ViewStates.Visible;
                ll5.Visibility = ViewStates.Gone;
            }
            else
            {
                tv_PageTitle.Text = "Premier Version";
                tv_upgrade_and_unlock.Text = "Upgrade to Premier for £19.99 per month";
                ll2.Visibility = ll3.Visibility = ll4.Visibility = ll5.Visibility = ViewStates.Visible;
            }
            // With no stored email, the title set above is replaced by "Upgrade".
            if (clsCommon.GetString(clsCommon.UserEmailString) == null || clsCommon.GetString(clsCommon.UserEmailString) =="")
            {
                tv_PageTitle.Text = "Upgrade";
            }

            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };


            return view;
        }

        public void SubscriptionResponse(BuySubscriptionResponse response)
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, "Successfully purchased", clsMessage.CALDAVIO_head_popup);
            clsCommon.SaveString("isPaid", "true");
            // Any type other than "premier" is stored as Pro.
            if (type.Equals("premier"))
                clsCommon.SaveString("isPremier", "true");
            else
                clsCommon.SaveString("isPremier", "false");
            // Clearing this flag marks the purchase as having gone through before the main
            // activity is restarted.
            clsCommon.IsPurchesedFailed = false;
            Intent intent = new Intent(Activity, typeof(NavigationDrawerActivity));
            StartActivity(intent);
            Activity.Finish();
        }

        public void SubscriptionFailed()
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, "Purchase failed.", clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// Completed and pending payments are both sent on as a full 30-day subscription. Restored
        /// purchases send only the days left. Any other state does nothing, leaving no loader
        /// shown.
        /// </summary>
        public void BuySubscriptionResponse(InAppBillingPurchase purchase,string type)
        {
            if (purchase.State == Plugin.InAppBilling.PurchaseState.Purchased)
            {
                // The type is saved before the subscription call because SubscriptionResponse
                // reads it later to store the plan.
                this.type = type;
                clsBuySubscription buy = new clsBuySubscription(this);
                if (type.Equals("premier"))
                {
                    clsCommon.ShowLoader(Activity, "Processing...");
                    buy.callBuySubscription("premier", "30");
                }
                else
                {
                    clsCommon.ShowLoader(Activity, "Processing...");
                    buy.callBuySubscription("pro", "30");
                }
            }
            else if (purchase.State == Plugin.InAppBilling.PurchaseState.PaymentPending)
            {
                this.type = type;
                clsBuySubscription buy = new clsBuySubscription(this);
                if (type.Equals("premier"))
                {
                    clsCommon.ShowLoader(Activity, "Processing...");
                    buy.callBuySubscription("premier", "30");
                }
                else
                {
                    clsCommon.ShowLoader(Activity, "Processing...");
                    buy.callBuySubscription("pro", "30");
                }
            }
            else if (purchase.State == Plugin.InAppBilling.PurchaseState.Restored)
            {
                var now = System.DateTime.Now;
                var todayLocal = System.TimeZoneInfo.ConvertTime(now, System.TimeZoneInfo.Local);
                var deferDateLocal = System.TimeZoneInfo.ConvertTime(purchase.TransactionDateUtc, System.TimeZoneInfo.Local);
                var timeSpan = todayLocal.Subtract(deferDateLocal);
                // TimeSpan.Days counts whole days. For example, a purchase restored 5 days and 10
                // hours after the transaction gives 30 - 5 = 25. A purchase older than 30 days
                // gives a negative number, which is still sent.
                var newTimeSpan = 30 - timeSpan.Days;

                clsBuySubscription buy = new clsBuySubscription(this);
                // In the restored case the plan comes from the product id rather than the type
                // argument, and any product other than Premier counts as Pro.
                if (purchase.ProductId.Equals(clsCommon.SUBSCRIPTION_PLAN_PREMIER))
                {
                    this.type = "premier";
                    clsCommon.ShowLoader(Activity, "Processing...");
                    buy.callBuySubscription("premier", newTimeSpan.ToString());
                }
                else
                {
                    this.type = "pro";
                    clsCommon.ShowLoader(Activity, "Processing...");
                    buy.callBuySubscription("pro", newTimeSpan.ToString());
                }
            }


        }
    }
}
