/*
 * Updates an existing player on a team sheet and reports the result to the fragment that asked.
 * callUpdatePlayer posts a form with the user id, the API key, the sheet id, and the player's
 * name, active flag and id, then returns without waiting. UpdatePlayerCompletedMethod disposes the
 * client, parses the UTF-8 reply as team-sheet JSON and calls UpdatePlayerReturn. A start-up
 * exception, a null result or any exception in the handler calls UpdatePlayerFailed. Either
 * callback goes only to a fragment whose exact type is ManageTeamFragment.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using AndroidX.Fragment.App;
using Android.Util;
using Newtonsoft.Json;
using CALDAVIO.Fragments;

namespace CALDAVIO.Helper {
    public class clsUpdatePlayer {

        private Fragment objViewController;

        public clsUpdatePlayer(Fragment obj)
        {
            objViewController = obj;
        }

        public void callUpdatePlayer(int teamSheetID, string playerName, int playerActive, int playerId) {

            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "teamsheetUpdatePlayer");
                NameValueCollection parameters = new NameValueCollection();
                parameters["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                parameters["apikey"] = clsCommon.APIKEY;
                parameters["teamSheetID"] = teamSheetID.ToString();
                parameters["playerName"] = playerName;
                parameters["playerActive"] = playerActive.ToString();
                // Integers are sent as decimal text, for example a playerId of 42 as "42".
                parameters["playerId"] = playerId.ToString();
                WebClient client = new WebClient();

                // The handler is attached before the upload starts. Delivery is through the
                // completion event.
                client.UploadValuesCompleted += UpdatePlayerCompletedMethod;
                client.UploadValuesAsync(url, "POST", parameters);

                // Clearing the local does not cancel the upload; the client is disposed in the
                // handler through sender.
                client = null;

            }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).UpdatePlayerFailed();
                }

            }

        }

        private void UpdatePlayerCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            try
            {
                // Result rethrows request errors and cancellation, sending them to the catch and
                // so to UpdatePlayerFailed.
                var result = e.Result;

                if (result != null)
                {

                    string strResponseMessage = System.Text.Encoding.UTF8.GetString(result);


                    var responseJSON = JsonConvert.DeserializeObject<clsGetTeamSheet.GetTeamSheetResponseData>(strResponseMessage);
                    result = null;

                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {

                        (objViewController as ManageTeamFragment).UpdatePlayerReturn(responseJSON);
                    }
                }
                else
                {
                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {

                        (objViewController as ManageTeamFragment).UpdatePlayerFailed();
                    }

                }


            }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).UpdatePlayerFailed();
                }
            }
        }


    }
}
