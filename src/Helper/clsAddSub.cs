/*
 * Posts a new substitute for a team sheet to the server and reports back to the calling fragment.
 * callAddSub fills the form with the user id, the API key, the sheet id, and the substitute's name
 * and active flag, then starts an asynchronous upload and returns. AddSubCompletedMethod disposes
 * the client, parses the UTF-8 reply as team-sheet JSON and gives it to AddSubReturn. A null
 * result or any exception, there or while starting, leads to AddSubFailed instead. The callbacks
 * are made only when the fragment's exact type is ManageTeamFragment.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using AndroidX.Fragment.App;
using Android.Util;
using Newtonsoft.Json;
using CALDAVIO.Fragments;

namespace CALDAVIO.Helper {
    public class clsAddSub {

        private Fragment objViewController;

        public clsAddSub(Fragment obj)
        {
            objViewController = obj;
        }

        public void callAddSub(int teamSheetID, string subName, int subActive) {

            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "teamsheetAddSub");
                NameValueCollection parameters = new NameValueCollection();
                parameters["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                parameters["apikey"] = clsCommon.APIKEY;
                parameters["teamSheetID"] = teamSheetID.ToString();
                parameters["subName"] = subName;
                parameters["subActive"] = subActive.ToString();
              
                WebClient client = new WebClient();

                // The handler is subscribed before the upload starts. Completion is delivered
                // asynchronously.
                client.UploadValuesCompleted += AddSubCompletedMethod;
                client.UploadValuesAsync(url, "POST", parameters);

                // Only the local reference is dropped; the pending upload and its handler are
                // unaffected.
                client = null;

            }
            catch (Exception ex)
            {
                // The type check is exact, so a subclass of ManageTeamFragment would get no
                // callback.
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).AddSubFailed();
                }
            }

        }

        private void AddSubCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            try
            {
                // Reading Result rethrows a request error or cancellation, which the catch turns
                // into AddSubFailed.
                var result = e.Result;

                if (result != null)
                {

                    string strResponseMessage = System.Text.Encoding.UTF8.GetString(result);


                    var responseJSON = JsonConvert.DeserializeObject<clsGetTeamSheet.GetTeamSheetResponseData>(strResponseMessage);
                    result = null;

                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {
                        (objViewController as ManageTeamFragment).AddSubReturn(responseJSON);
                    }
                }
                else
                {
                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {

                        (objViewController as ManageTeamFragment).AddSubFailed();
                    }

                }


            }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).AddSubFailed();
                }
            }
        }


    }
}
