/*
 * Loads the user's push notification list from the getPNList endpoint and passes the outcome to a
 * PushNotificationFragment. callGetNotification posts the user id and API key and returns at once,
 * and GetPushNotificationCompletedMethod decodes the reply. An empty JSON array shows a toast and
 * calls UpdateNotificationNoResult. Other JSON is deserialized into PushNotificationsResponseData
 * for UpdateNotificationReturn. A null result or any exception calls UpdateNotificationFailed, and
 * a fragment of any other type gets no callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Android.Widget;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using CALDAVIO.Fragments;
using CALDAVIO.Helper;

namespace CALDAVIO.Helper
{
    public class clsPushNotification
    {
        private Fragment objViewController;

        public clsPushNotification(Fragment obj)
        {
            objViewController = obj;
        }

        public void callGetNotification()
        {
            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "getPNList");
                var parameters = new NameValueCollection();
                parameters["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                parameters["apikey"] = clsCommon.APIKEY;

                WebClient objWC = new WebClient();
                objWC.Headers["apikey"] = clsCommon.APIKEY;
                objWC.UploadValuesCompleted += GetPushNotificationCompletedMethod;
                // The request is asynchronous; the reply arrives in
                // GetPushNotificationCompletedMethod.
                objWC.UploadValuesAsync(url, "POST", parameters);
                objWC = null;
            }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(PushNotificationFragment))
                {
                    (objViewController as PushNotificationFragment).UpdateNotificationFailed();
                }
            }
        }

        /// <summary>
        /// Reading e.Result throws when the request failed or was cancelled, which sends those
        /// cases to the catch.
        /// </summary>
        private void GetPushNotificationCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                var responsedata = e.Result;

                if (e.Result != null)
                {
                    string jsonResponse = Encoding.UTF8.GetString(responsedata);

              
                    // Only the exact text "[]" counts as empty. An array with whitespace inside
                    // goes to the deserializer.
                    if (jsonResponse.Equals("[]"))
                    {
                        Toast.MakeText(objViewController.Activity, "No Notification Found",
                              ToastLength.Long).Show();
                        if (objViewController.GetType() == typeof(PushNotificationFragment))
                        {
                            (objViewController as PushNotificationFragment).UpdateNotificationNoResult();
                        }
                    }
                    else
                    {
                        PushNotificationsResponseData myDeserializedClass = JsonConvert.DeserializeObject<PushNotificationsResponseData>(jsonResponse);
                        responsedata = null;
                        if (objViewController.GetType() == typeof(PushNotificationFragment))
                        {
                            (objViewController as PushNotificationFragment).UpdateNotificationReturn(myDeserializedClass);
                        }
                    }
                   
                }
                else
                {
                    if (objViewController.GetType() == typeof(PushNotificationFragment))
                    {
                        (objViewController as PushNotificationFragment).UpdateNotificationFailed();
                    }
                }


            }
            catch (Exception)
            {
                if (objViewController.GetType() == typeof(PushNotificationFragment))
                {
                    (objViewController as PushNotificationFragment).UpdateNotificationFailed();
                }
            }
        }
    }

    /// <summary>
    /// Reply shape: a status, a message and the notification list.
    /// </summary>
    public class PushNotificationsResponseData{
        public int status { get; set; }
        public string msg { get; set; }
        public List<PushNotifications> pushNotifications { get; set; }
    }

    public class PushNotifications
    {
        public int id { get; set; }
        public int userId { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        /// <summary>
        /// Server time string, which the notification adapter parses as "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public string pushDateTime { get; set; }
    }

}
