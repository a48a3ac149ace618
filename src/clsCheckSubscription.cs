/*
 * Asks the checkSubscription endpoint about the user stored under clsCommon's UserIDString,
 * sending the API key in both form and header. The home screen hears one of three outcomes. It
 * gets the subscription details when status is 1, and the not-subscribed call for any other
 * status. It gets CheckSubscriptionFailed when the request fails, the body is null or cannot be
 * decoded, or a callback throws.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO
{
    public class clsCheckSubscription
    {
        private HomeFragment objController;

        public clsCheckSubscription(HomeFragment obj)
        {
            objController = obj;
        }

        public void callCheckSubscription()
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "checkSubscription");
                NameValueCollection nameValueCollection = new NameValueCollection();
                nameValueCollection["apikey"] = clsCommon.APIKEY;
                nameValueCollection["userId"] = clsCommon.GetString(clsCommon.UserIDString);

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetCheckSubscriptionCompletedMethod);
                webClient = null;
            }
            catch
            {
                objController.CheckSubscriptionFailed();
            }
        }

        private void GetCheckSubscriptionCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result throws for a failed or cancelled request, so that case reaches
                // the catch and becomes CheckSubscriptionFailed.
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    string strResult = Encoding.UTF8.GetString(resultBytes);

                    // A JSON null body gives a null result, so the status test below throws and
                    // the catch reports a failure.
                    CheckSubscriptionResponse myresult = JsonConvert.DeserializeObject<CheckSubscriptionResponse>(strResult);
                    resultBytes = null;
                    // Any status other than 1, for example 0, goes to UserNotSubscripedAsync
                    // rather than to the failure callback.
                    if (myresult.status == 1)
                    {
                        objController.CheckSubscriptionResponseAsync(myresult);
                    }
                    else
                    {
                        objController.UserNotSubscripedAsync();
                    }
                }
                else
                {
                    objController.CheckSubscriptionFailed();
                }
            }
            catch
            {
                objController.CheckSubscriptionFailed();
            }
        }
    }

    public class CheckSubscriptionResponse
    {
        public int status { get; set; }
        public string msg { get; set; }
        public UserSubscription userSubscriptions { get; set; }
    }

    public class UserSubscription
    {
        /// <summary>
        /// Filled only when the server includes userSubscriptions in the reply; otherwise that
        /// property stays null.
        /// </summary>
        public int remainDays { get; set; }

        public string stype { get; set; }
    }
}
