/*
 * Sends the purchase to the buySubscription endpoint with the stored user id, the API key in both
 * form and header, and the caller's stype and days. The answer goes back to whichever of three
 * screens built the object. Both the success path and Failed pick that screen by testing the
 * fields in a fixed order (home, upgrade, final), and the last branch is taken when neither of the
 * first two is set.
 */
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO
{
    /// <summary>
    /// Records a store purchase with the server: the plan ("pro" or "premier") and the days it
    /// runs from now; checkSubscription answers with it from then on. The screen that asked is told
    /// through SubscriptionResponse or SubscriptionFailed.
    /// </summary>
    public class clsBuySubscription
    {
        /// <summary>
        /// Each constructor fills one of these three fields and leaves the other two null.
        /// </summary>
        private HomeFragment objHomeFragment;
        private UpgradeFragment objUpgradeFragment;
        private UpdateFinalFragment objUpdateFinalFragment;

        public clsBuySubscription(HomeFragment obj)
        {
            objHomeFragment = obj;
        }

        public clsBuySubscription(UpgradeFragment obj)
        {
            objUpgradeFragment = obj;
        }

        public clsBuySubscription(UpdateFinalFragment obj)
        {
            objUpdateFinalFragment = obj;
        }

        public void callBuySubscription(string stype, string days)
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "buySubscription");
                NameValueCollection nameValueCollection = new NameValueCollection();
                nameValueCollection["apikey"] = clsCommon.APIKEY;
                // userId is the value clsCommon keeps under UserIDString; stype and days are sent
                // exactly as the caller passes them.
                nameValueCollection["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                nameValueCollection["stype"] = stype;
                nameValueCollection["days"] = days;

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetBuySubscriptionCompletedMethod);
                webClient = null;
            }
            catch
            {
                Failed();
            }
        }

        private void GetBuySubscriptionCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // A failed request throws on e.Result. A null body throws while decoding, and a
                // JSON null body throws on myresult.status. All of these reach Failed through the
                // catch.
                BuySubscriptionResponse myresult = JsonConvert.DeserializeObject<BuySubscriptionResponse>(Encoding.UTF8.GetString(e.Result));
                // Any status other than 1 counts as a failure, and the msg text is not passed on
                // in that case.
                if (myresult.status != 1)
                    Failed();
                else if (objHomeFragment != null)
                    objHomeFragment.SubscriptionResponse(myresult);
                else if (objUpgradeFragment != null)
                    objUpgradeFragment.SubscriptionResponse(myresult);
                else
                    objUpdateFinalFragment.SubscriptionResponse(myresult);
            }
            catch
            {
                Failed();
            }
        }

        /// <summary>
        /// Reports to the same screen the success path would use, chosen by testing the fields in
        /// the same order.
        /// </summary>
        void Failed()
        {
            if (objHomeFragment != null)
                objHomeFragment.SubscriptionFailed();
            else if (objUpgradeFragment != null)
                objUpgradeFragment.SubscriptionFailed();
            else
                objUpdateFinalFragment.SubscriptionFailed();
        }
    }

    public class BuySubscriptionResponse
    {
        /// <summary>
        /// 1 means the purchase was recorded; the handler treats every other value as a failure.
        /// </summary>
        public int status { get; set; }
        public string msg { get; set; }
    }
}
