/*
 * Asks the server to remove a sub from a team sheet and reports the result to the calling
 * fragment. A parsed reply goes to DeleteSubReturn. A null result or any exception goes to
 * DeleteSubFailed. The fragment is called back only when its exact type is ManageTeamFragment.
 */
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using CALDAVIO.Fragments;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO.Helper
{
    public class clsDeleteSub
    {
        Fragment objViewController;

        public clsDeleteSub(Fragment obj)
        {
            objViewController = obj;
        }

        /// <summary>
        /// Posts the team-sheet id and the sub id, the latter under the key "subID", and returns
        /// once the upload has started.
        /// </summary>
        public void callDeleteSub(int teamSheetID, int subId)
        {
            try
            {
                Uri uri = new Uri(clsCommon.Base_URL + "teamsheetDeleteSub");

                NameValueCollection outgoingQueryString = new NameValueCollection();

                outgoingQueryString["apikey"] = clsCommon.APIKEY;
                outgoingQueryString["teamSheetID"] = teamSheetID.ToString();
                outgoingQueryString["subID"] = subId.ToString();

                WebClient webClient = new WebClient();
                webClient.UploadValuesCompleted += DeletePlayerCompletedMethod;
                webClient.UploadValuesAsync(uri, "POST", outgoingQueryString);
                webClient = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());

                // Failure while building or starting the request is reported to the fragment
                // straight away.
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).DeleteSubFailed();
                }
            }

        }
        /// <summary>
        /// Handles the sub reply despite its name. The WebClient is disposed first. Reading
        /// e.Result throws when the request failed, which ends in the catch and DeleteSubFailed.
        /// The reply is parsed as clsGetTeamSheet.GetTeamSheetResponseData.
        /// </summary>
        void DeletePlayerCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            try
            {
                byte[] responseBytes = e.Result;

                if (e.Result != null)
                {
                    string response = Encoding.UTF8.GetString(responseBytes);

                    var res = JsonConvert.DeserializeObject<clsGetTeamSheet.GetTeamSheetResponseData>(response);

                    responseBytes = null;

                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {
                        (objViewController as ManageTeamFragment).DeleteSubReturn(res);
                    }
                }
                else
                {
                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {
                        (objViewController as ManageTeamFragment).DeleteSubFailed();
                    }
                }
            }
            catch (Exception)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).DeleteSubFailed();
                }
            }
        }
    }
}
