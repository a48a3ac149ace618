/*
 * Shows the user's current subscription package and lets them upgrade or restore a purchase. On
 * creation it reads the stored "isPaid" and "isPremier" strings to choose which package buttons to
 * show. Upgrade buttons set clsCommon.ProType and open UpgradeFragment on the back stack. Restore
 * looks up Pro purchases first and then Premier purchases with the in-app billing plugin. For a
 * purchase less than 31 days old it sends the remaining days to clsBuySubscription, and
 * SubscriptionResponse then records the plan and restarts the main activity.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Plugin.InAppBilling;
using System.Threading.Tasks;
using Java.Lang;
using System.Linq;

namespace CALDAVIO
{
    public class UpdateFinalFragment : AndroidX.Fragment.App.Fragment
    {
        ImageView imgBack;
        TextView tv_PageTitle, tv_select_package, tv_select_package_name;
        Button btn_pro_package, btn_premier_package, btn_restore_package;
        /// <summary>
        /// Holds "pro" or "premier", set in WasProductPurchased just before the subscription call,
        /// and read by SubscriptionResponse to decide which plan to store.
        /// </summary>
        string checkSubscription;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            clsCommon.CurrentActiveFragment = this;
        }

        public override void OnResume()
        {
            // Set again on resume because UpgradeFragment replaces this value while it is shown.
            // After Back returns here, this fragment is the current one once more.
            clsCommon.CurrentActiveFragment = this;
            base.OnResume();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.update_final_fragment_layout, container, false);
            btn_pro_package = (Button)view.FindViewById(Resource.Id.btn_pro_package);
            btn_premier_package = (Button)view.FindViewById(Resource.Id.btn_premier_package);
            btn_restore_package = (Button)view.FindViewById(Resource.Id.btn_restore_package);
            imgBack = (ImageView)view.FindViewById(Resource.Id.imgBack);
            tv_PageTitle = (TextView)view.FindViewById(Resource.Id.tv_PageTitle);
            tv_select_package = (TextView)view.FindViewById(Resource.Id.tv_select_package);
            tv_select_package_name = (TextView)view.FindViewById(Resource.Id.tv_select_package_name);
            Typeface tf = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            tv_PageTitle.Typeface = tf;
            btn_pro_package.Typeface = tf;
            btn_premier_package.Typeface = tf;
            // Paid Premier users see their package name with both upgrade buttons hidden. Paid Pro
            // users see only the Premier upgrade. Unpaid users see both buttons with their default
            // visibility.
            if (clsCommon.GetString("isPaid").Equals("true"))
            {
                if (clsCommon.GetString("isPremier").Equals("true"))
                {
                    tv_select_package.Text = "Your current package is";
                    tv_select_package_name.Text = "PREMIER";
                    tv_select_package_name.Visibility = ViewStates.Visible;
                    btn_premier_package.Enabled = false;
                    btn_premier_package.SetBackgroundResource(Resource.Drawable.button_disable_background);
                    btn_premier_package.Text = "Upgrade to Premier";
                    btn_premier_package.Visibility = ViewStates.Gone;
                    btn_pro_package.Enabled = false;
                    btn_pro_package.SetBackgroundResource(Resource.Drawable.button_disable_background);
                    btn_pro_package.Text = "Upgrade to Pro";
                    btn_pro_package.Visibility = ViewStates.Gone;

                }
                else
                {
                    btn_pro_package.Enabled = false;
                    btn_pro_package.SetBackgroundResource(Resource.Drawable.button_disable_background);
                    btn_premier_package.Text = "Upgrade to Premier";
                    btn_pro_package.Visibility = ViewStates.Gone;
                    tv_select_package.Text = "Your current package is";
                    tv_select_package_name.Text = "PRO";
                    tv_select_package_name.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                btn_pro_package.Text = "Upgrade to Pro";
                btn_premier_package.Text = "Upgrade to Premier";
                tv_select_package.Text = "You are not currently subscribed to any packages";
            }
            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };
            btn_pro_package.Click += delegate
            {
                clsCommon.ProType = "pro";
                // The transaction is added to the back stack, so Back on UpgradeFragment returns
                // to this screen. UpgradeFragment reads ProType to decide what it shows.
                AndroidX.Fragment.App.FragmentTransaction fragmentTx = FragmentManager.BeginTransaction();
                fragmentTx.Replace(Resource.Id.content_frame, new UpgradeFragment());
                fragmentTx.AddToBackStack(null);
                fragmentTx.Commit();
            };
            btn_premier_package.Click += delegate
            {
                clsCommon.ProType = "premier";
                AndroidX.Fragment.App.FragmentTransaction fragmentTx = FragmentManager.BeginTransaction();
                fragmentTx.Replace(Resource.Id.content_frame, new UpgradeFragment());
                fragmentTx.AddToBackStack(null);
                fragmentTx.Commit();
            };

            btn_restore_package.Click += async delegate
            {
                // Premier is checked only when no Pro purchase is found, and the alert appears
                // only when neither is found. A user with both gets only the Pro result.
                if (await WasProductPurchased(clsCommon.SUBSCRIPTION_PLAN_PRO) == false)
                {
                    if(await WasProductPurchased(clsCommon.SUBSCRIPTION_PLAN_PREMIER) == false)
                    {
                        clsCommon.ShowAlert(Activity, "No Plan Purchased", "CALDAVIO");
                    }
                }
                    
            };

            // With no stored email, the title is replaced by "Packages".
            if (clsCommon.GetString(clsCommon.UserEmailString) == null || clsCommon.GetString(clsCommon.UserEmailString) =="")
            {
                tv_PageTitle.Text = "Packages";
            }
            return view;
        }

        public async Task<bool> WasProductPurchased(string productId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                // The finally block disconnects even when this early return is taken.
                var connected = await billing.ConnectAsync(true);
                if (!connected)
                {
                    return false;
                    //Couldn't connect
                }

                //check purchases
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

                //the user has this product!
                if (purchases != null && purchases.Any(p => p.ProductId == productId))
                {
                    // Every purchase of the product is examined, so several recent ones each
                    // trigger a subscription call.
                    IEnumerable<InAppBillingPurchase> purchase = purchases.Where(p => p.ProductId == productId);

                    for(int i=0;i<purchase.Count();i++)
                    {
                        InAppBillingPurchase purchase_obj = purchase.ElementAt(i);
                        var getDate = System.TimeZoneInfo.ConvertTime(purchase_obj.TransactionDateUtc, System.TimeZoneInfo.Local);
                        var now = System.DateTime.Now;
                        var timeSpan = now - getDate;
                        // TimeSpan.Days counts whole days and drops fractions. For example, a
                        // purchase made 12 days and 20 hours ago gives Days = 12, so "18"
                        // remaining days are sent. At exactly 30 days "0" is sent, and from 31
                        // days on no call is made.
                        if(timeSpan.Days <= 30)
                        {
                            clsBuySubscription buy = new clsBuySubscription(this);
                            if (productId == clsCommon.SUBSCRIPTION_PLAN_PREMIER)
                            {
                                checkSubscription = "premier";
                                buy.callBuySubscription("premier", (30 - timeSpan.Days).ToString());
                            }
                            else
                            {
                                checkSubscription = "pro";
                                buy.callBuySubscription("pro", (30 - timeSpan.Days).ToString());
                            }
                        }
                    }
                    

                    // True means the product exists among purchases even when none is recent
                    // enough to restore. The caller then stops looking for the other plan.
                    return true;
                }

                //Not purchased
                return false;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                return false;
            }
            catch (Java.Lang.Exception ex)
            {
                return false;
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        public void SubscriptionResponse(BuySubscriptionResponse response)
        {
            // Any value other than "pro" is stored as Premier.
            if (checkSubscription.Equals("pro"))
            {
                clsCommon.SaveString("isPremier", "false");
            }
            else
            {
                clsCommon.SaveString("isPremier", "true");
            }
            clsCommon.SaveString("isPaid", "true");
            // Starting NavigationDrawerActivity and finishing the current one rebuilds the app
            // with the newly stored package flags.
            Intent intent = new Intent(Activity, typeof(NavigationDrawerActivity));
            StartActivity(intent);
            Activity.Finish();
        }

        public void SubscriptionFailed()
        {
        }
    }
}
