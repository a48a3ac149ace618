/*
 * Checks a login token with the server for the stored user. callLoginVerifyAPI posts the user id
 * from clsCommon, the token given to the constructor and the API key to loginVerify. The
 * completion handler decodes the reply and passes it to LoginVerifyReturn. A failed request, a
 * null or undecodable body, or an exception thrown by that call ends in LoginVerifyFailed instead.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO
{
    public class clsLoginVerify
    {
        /// <summary>
        /// Fixed at construction, so each object verifies one token, and every call to
        /// callLoginVerifyAPI sends that same token again.
        /// </summary>
        private string LoginToken;
        private HomeFragment objController;

        public clsLoginVerify(string loginToken, HomeFragment obj)
        {
            LoginToken = loginToken;
            objController = obj;
        }

        public void callLoginVerifyAPI()
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "loginVerify");
                NameValueCollection nameValueCollection = new NameValueCollection();
                nameValueCollection["apikey"] = clsCommon.APIKEY;
                nameValueCollection["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                nameValueCollection["loginToken"] = LoginToken;

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetLoginVerifyCompletedMethod);
                webClient = null;
            }
            catch
            {
                objController.LoginVerifyFailed();
            }
        }

        private void GetLoginVerifyCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // A failed or cancelled request throws when e.Result is read, so it is reported by
                // the catch rather than by the else branch.
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    string strResult = Encoding.UTF8.GetString(resultBytes);

                    LoginVerifyResponseData myresult = JsonConvert.DeserializeObject<LoginVerifyResponseData>(strResult);
                    resultBytes = null;
                    objController.LoginVerifyReturn(myresult);
                }
                else
                {
                    objController.LoginVerifyFailed();
                }
            }
            catch
            {
                objController.LoginVerifyFailed();
            }
        }
    }

    public class LoginVerifyResponseData
    {
        /// <summary>
        /// Passed to the screen unchecked; this class does not decide success from it.
        /// </summary>
        public string status { get; set; }
        public string msg { get; set; }
    }
}
