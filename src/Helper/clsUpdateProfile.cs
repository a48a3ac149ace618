/*
 * Sends the user's profile settings to the updateUserProfile endpoint and hands the reply to the
 * fragment that asked. callUpdateProfile reads the Twitter handle, advert option and branding
 * option from the default shared preferences, adds the user id and API key, and starts an
 * asynchronous POST. GetUpdateProfileCompletedMethod decodes the UTF-8 reply into
 * UpdateProfileResponseData and passes it to UpdateProfileReturn. A null result or any exception
 * calls UpdateProfileFailed. Only ManageProfileFragment and SettingsFragment get callbacks,
 * matched by exact type.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using CALDAVIO.Fragments;

namespace CALDAVIO.Helper
{
    public class clsUpdateProfile
    {
        private Fragment objViewController;

        public clsUpdateProfile(Fragment obj)
        {
            objViewController = obj;
        }

        public void callUpdateProfile()
        {
            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "updateUserProfile");
                var parameters = new NameValueCollection();
                parameters["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                var prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                // Values never saved default to an empty handle, and to "1" for the advert and
                // branding options.
                parameters["twitter_handle"] = prefs.GetString(clsCommon.TwitterHandle, "");
                parameters["advt_option"] = prefs.GetString(clsCommon.CaldavioAdverts, "1");
                parameters["caldavio_branding"] = prefs.GetString(clsCommon.CaldavioBranding, "1");
                parameters["apikey"] = clsCommon.APIKEY;

                WebClient objWC = new WebClient();
                objWC.Headers["apikey"] = clsCommon.APIKEY;
                // Returns at once; the reply comes to GetUpdateProfileCompletedMethod.
                objWC.UploadValuesAsync(url, "POST", parameters);
                objWC.UploadValuesCompleted += GetUpdateProfileCompletedMethod;
                objWC = null;
            }
            catch (Exception ex)
            {
                // Errors raised while starting the request are reported here. Other fragment types
                // get nothing.
                if(objViewController.GetType() == typeof(ManageProfileFragment))
                {
                    (objViewController as ManageProfileFragment).UpdateProfileFailed();
                }
                else if (objViewController.GetType() == typeof(SettingsFragment))
                {
                    (objViewController as SettingsFragment).UpdateProfileFailed();
                }
            }
        }

        /// <summary>
        /// Disposes the client first. Reading e.Result throws when the request failed or was
        /// cancelled, so those cases go to the catch.
        /// </summary>
        private void GetUpdateProfileCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            try
            {
                var responsedata = e.Result;

                if (e.Result != null)
                {
                    string jsonResponse = Encoding.UTF8.GetString(responsedata);
                    // The reply is deserialized whatever it holds, since there is no empty-array
                    // case here. Malformed JSON goes to the catch.
                    UpdateProfileResponseData myDeserializedClass = JsonConvert.DeserializeObject<UpdateProfileResponseData>(jsonResponse);
                    responsedata = null;
                    if (objViewController.GetType() == typeof(ManageProfileFragment))
                    {
                        (objViewController as ManageProfileFragment).UpdateProfileReturn(myDeserializedClass);
                    }
                    else if (objViewController.GetType() == typeof(SettingsFragment))
                    {
                        (objViewController as SettingsFragment).UpdateProfileReturn(myDeserializedClass);
                    }

                }
                else
                {
                    if (objViewController.GetType() == typeof(ManageProfileFragment))
                    {
                        (objViewController as ManageProfileFragment).UpdateProfileFailed();
                    }
                    else if (objViewController.GetType() == typeof(SettingsFragment))
                    {
                        (objViewController as SettingsFragment).UpdateProfileFailed();
                    }
                }


            }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageProfileFragment))
                {
                    (objViewController as ManageProfileFragment).UpdateProfileFailed();
                }
                else if (objViewController.GetType() == typeof(SettingsFragment))
                {
                    (objViewController as SettingsFragment).UpdateProfileFailed();
                }
            }
        }
    }

    /// <summary>
    /// Reply shape: a status code and a message.
    /// </summary>
    public class UpdateProfileResponseData
    {

        public int status { get; set; }
        public string msg { get; set; }
    }
}
