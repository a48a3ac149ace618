/*
 * Asks the server about a social login id and reports the answer to the LandingActivity.
 * CallCheckSocialUserId posts the id, the login type and the API key without waiting. The
 * completion handler decodes the UTF-8 reply into CheckSocialUserIdResponseData and calls
 * CheckSocialUserIdReturn. A null result calls CheckSocialUserIdFailed, while an exception while
 * reading or parsing calls CheckSocialUserIdNotFound.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using Android.Util;
using Newtonsoft.Json;

namespace CALDAVIO.Helper {
    public class clsCheckSocialUserId {

        string socialUserId;
        string socialLoginType;
        LandingActivity objLanding;

        public static string SOCIALUSERIDNOTFOUND = "SocialUserId not available";

        public clsCheckSocialUserId(string _socialUserId, string _socialLoginType, LandingActivity _objLanding)
        {
            socialUserId = _socialUserId;
            socialLoginType = _socialLoginType;
            objLanding = _objLanding;
        }

        public void CallCheckSocialUserId()
        {
            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "checkSocialUserId");
                NameValueCollection parameters = new NameValueCollection();
                // Null values are left out of the form rather than sent.
                if (socialUserId != null)
                {
                    parameters["SocialUserId"] = socialUserId;
                }
                if (socialLoginType != null)
                {
                    parameters["SocialLoginType"] = socialLoginType;
                }


                parameters["apikey"] = clsCommon.APIKEY;
                
                WebClient client = new WebClient();
                // The API key goes both as a request header and as a form field.
                client.Headers["apikey"] = clsCommon.APIKEY;
                client.UploadValuesAsync(url, "POST", parameters);
                client.UploadValuesCompleted += GetCheckSocialUserIdCompletedMethod;

                client = null;

            }
            catch (Exception ex)
            {
                // A failure to start the request is only logged; the activity gets no callback.
                Log.Debug("CALDAVIO Error", ex.StackTrace);

            }

        }

        private void GetCheckSocialUserIdCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {

            try
            {
                // Reading Result rethrows a request error, so network failures and unparsable
                // replies both end in CheckSocialUserIdNotFound.
                var result = e.Result;

                if (result != null)
                {

                    string strResponseMessage = System.Text.Encoding.UTF8.GetString(result);

                    var responseJSON = JsonConvert.DeserializeObject<CheckSocialUserIdResponseData>(strResponseMessage);
                    result = null;

                    objLanding.CheckSocialUserIdReturn(responseJSON);
                }
                else
                {
                    objLanding.CheckSocialUserIdFailed();
                }
            }
            catch (Exception ex)
            {
                objLanding.CheckSocialUserIdNotFound();
            }
        }
    }

    public class CheckSocialUserIdResponseData
    {
        public int status { get; set; }
        public string msg { get; set; }
    }

}
