/*
 * Checks a user name with the server and reports the outcome to the LandingActivity.
 * CallCheckUserName posts the name and the API key and returns at once. The completion handler
 * decodes the UTF-8 reply into CheckUserNameResponseData for CheckUserNameReturn. A null result
 * calls CheckUserNameFailed, and an exception while reading or parsing calls
 * CheckUserNameFailedNotFound.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using Android.Util;
using Newtonsoft.Json;

namespace CALDAVIO.Helper
{
    public class clsCheckUserName
    {

        string userName;
        LandingActivity objLanding;

        public clsCheckUserName(string _userName, LandingActivity _objLanding)
        {
            userName = _userName;
            objLanding = _objLanding;
        }

        public void CallCheckUserName()
        {
            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "verifyUserName");
                NameValueCollection parameters = new NameValueCollection();
                // A null name is left out of the form.
                if (userName != null)
                {
                    parameters["userName"] = userName;
                }

                parameters["apikey"] = clsCommon.APIKEY;
                
                WebClient client = new WebClient();
                // The API key is sent as a header as well as a form field.
                client.Headers["apikey"] = clsCommon.APIKEY;
                client.UploadValuesAsync(url, "POST", parameters);
                client.UploadValuesCompleted += GetCheckUserNameCompletedMethod;

                client = null;

            }
            catch (Exception ex)
            {
                // Start-up failures are only logged; no activity callback follows.
                Log.Debug("CALDAVIO Error", ex.StackTrace);

            }

        }

        private void GetCheckUserNameCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // Result rethrows a request error or cancellation, which lands in the catch.
                var result = e.Result;

                if (result != null)
                {

                    string strResponseMessage = System.Text.Encoding.UTF8.GetString(result);

                    var responseJSON = JsonConvert.DeserializeObject<CheckUserNameResponseData>(strResponseMessage);
                    result = null;

                    objLanding.CheckUserNameReturn(responseJSON);
                }else
                { 
                    objLanding.CheckUserNameFailed(); 
                }
            }
            catch (Exception ex)
            {
                
                objLanding.CheckUserNameFailedNotFound();
            }
        }
    }

    public class CheckUserNameResponseData
    {
        public int status { get; set; }
        public string msg { get; set; }
        public int aFlag { get; set; }
    }
}
