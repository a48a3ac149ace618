/*
 * Sends changes to a team sheet's substitute to the server and hands the reply to the calling
 * fragment. callUpdateSub builds a form from the user id, the API key, the sheet id, and the
 * substitute's name, active flag and id, then starts the POST without waiting. When it completes,
 * UpdateSubCompletedMethod disposes the client, reads the UTF-8 body as team-sheet JSON and calls
 * UpdateSubReturn. A null result or any exception, there or while starting, calls UpdateSubFailed.
 * Callbacks reach only a fragment whose exact type is ManageTeamFragment.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using AndroidX.Fragment.App;
using Android.Util;
using Newtonsoft.Json;
using CALDAVIO.Fragments;

namespace CALDAVIO.Helper {
    public class clsUpdateSub {

        private Fragment objViewController;

        public clsUpdateSub(Fragment obj)
        {
            objViewController = obj;
        }

        public void callUpdateSub(int teamSheetID, string subName, int subActive, int subId) {

            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "teamsheetUpdateSub");
                NameValueCollection parameters = new NameValueCollection();
                parameters["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                parameters["apikey"] = clsCommon.APIKEY;
                parameters["teamSheetID"] = teamSheetID.ToString();
                parameters["subName"] = subName;
                parameters["subActive"] = subActive.ToString();
                // subId names the substitute to change; like the other integers, it is sent as
                // decimal text.
                parameters["subId"] = subId.ToString();
                WebClient client = new WebClient();

                // The handler is attached before the async upload starts.
                client.UploadValuesCompleted += UpdateSubCompletedMethod;
                client.UploadValuesAsync(url, "POST", parameters);

                // Only the local reference is cleared; the upload continues and the handler
                // disposes the client.
                client = null;

            }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).UpdateSubFailed();
                }

            }

        }

        private void UpdateSubCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            try
            {
                // Result rethrows a failed or cancelled request, so that case also reports
                // UpdateSubFailed.
                var result = e.Result;

                if (result != null)
                {

                    string strResponseMessage = System.Text.Encoding.UTF8.GetString(result);


                    var responseJSON = JsonConvert.DeserializeObject<clsGetTeamSheet.GetTeamSheetResponseData>(strResponseMessage);
                    result = null;

                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {

                        (objViewController as ManageTeamFragment).UpdateSubReturn(responseJSON);
                    }
                }
                else
                {
                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {

                        (objViewController as ManageTeamFragment).UpdateSubFailed();
                    }

                }


            }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).UpdateSubFailed();
                }
            }
        }


    }
}
