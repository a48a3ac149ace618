/*
 * Asks the server to send a password reset link for an email address and reports the reply to the
 * login screen. The constructor stores the address and screen, callForgotPassword posts it, and
 * the completion handler parses the reply into ForgotPasswordResponseData.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO
{
    public class clsForgotPassword
    {
        private string Email;
        private LoginActivity objController;
        public clsForgotPassword(string _email, LoginActivity _obj)
        {
            Email = _email;
            objController = _obj;
        }

        public void callForgotPassword()
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "SendForgatePasswordLink");
                NameValueCollection nameValueCollection;
                nameValueCollection = new NameValueCollection();

                // The address is posted as entered; nothing here checks its format.
                nameValueCollection["email"] = Email;
                nameValueCollection["apikey"] = clsCommon.APIKEY;

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetForgotPasswordCompletedMethod);
                webClient = null;
            }
            catch
            {
                objController.ForgotPasswordFailed();
            }
        }

        private void GetForgotPasswordCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // e.Result throws on a failed transfer, so those cases reach the catch and call
                // ForgotPasswordFailed.
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    string strResult = Encoding.UTF8.GetString(resultBytes);

                    // There is no [] check here. A bare array reply cannot be read into this
                    // object type, so it throws and is reported as ForgotPasswordFailed.
                    ForgotPasswordResponseData myresult = JsonConvert.DeserializeObject<ForgotPasswordResponseData>(strResult);
                    resultBytes = null;
                    objController.ForgotPasswordReturn(myresult);
                }
                else
                {
                    objController.ForgotPasswordFailed();
                }
            }
            catch
            {
                objController.ForgotPasswordFailed();
            }
        }
    }

    /// <summary>
    /// status is read as an integer. A quoted number such as "1" still converts, but non-numeric
    /// text makes parsing throw.
    /// </summary>
    public class ForgotPasswordResponseData
    {
        public int status
        {
            get;
            set;
        }
        public string msg
        {
            get;
            set;
        }
    }
}
