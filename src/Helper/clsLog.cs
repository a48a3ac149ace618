/*
 * Posts a named event, with the API key and the stored user ID, as a form to Base_URL plus
 * "addLog", without waiting for any reply.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using Android.Content;

namespace CALDAVIO.Helper
{
    public class clsLog
    {
        public void callLogAsync(string eventName, Context context)
        {
            try
            {
                // This is plain concatenation, so no separator is added.
                Uri url = new Uri(clsCommon.Base_URL + "addLog");
                var parameters = new NameValueCollection();
                parameters["apikey"] = clsCommon.APIKEY;
                parameters["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                parameters["eventName"] = eventName;

                WebClient objWC = new WebClient();
                objWC.Headers["apikey"] = clsCommon.APIKEY;
                // Returns at once and the response is never read. The catch only sees errors
                // raised before the request is sent.
                objWC.UploadValuesAsync(url, "POST", parameters);
                objWC = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
