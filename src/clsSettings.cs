/*
 * Posts a new email address for the signed-in user and reports the reply to the settings screen.
 * callUpdateEmail sends the address with the stored user id, and GetUpdateEmailCompletedMethod
 * parses the reply into SettingsResponseData.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
namespace CALDAVIO
{
    public class clsUpdateEmail
    {
        SettingsFragment objSettingsViewController;

        public clsUpdateEmail(SettingsFragment obj)
        {
            objSettingsViewController = obj;
        }
        /// <summary>
        /// Email is sent as given, with no local check.
        /// </summary>
        public void callUpdateEmail(string Email)
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "updateUserEmail");
                NameValueCollection nameValueCollection;
                nameValueCollection = new NameValueCollection();

                nameValueCollection["email"] = Email;
                // The user id is read from stored settings at call time, so it must already be
                // saved under clsCommon.UserIDString.
                nameValueCollection["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                nameValueCollection["apikey"] = clsCommon.APIKEY;

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetUpdateEmailCompletedMethod);
                webClient = null;
            }
            catch
            {
                objSettingsViewController.SettingsFailed();
            }
        }        

        private void GetUpdateEmailCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // e.Result throws on a failed transfer. That, a parse error, or an exception from
                // SettingsReturn all end in SettingsFailed.
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    string strResult = Encoding.UTF8.GetString(resultBytes);

                    SettingsResponseData myresult = JsonConvert.DeserializeObject<SettingsResponseData>(strResult);
                    resultBytes = null;
                    objSettingsViewController.SettingsReturn(myresult);
                }
                else
                {
                    objSettingsViewController.SettingsFailed();
                }
            }
            catch (Exception)
            {                
                objSettingsViewController.SettingsFailed();
            }
        }
    }

    /// <summary>
    /// Unlike the other reply types in these files, status is a string here, so a numeric status is
    /// kept as text.
    /// </summary>
    public class SettingsResponseData
    {
        public string status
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
