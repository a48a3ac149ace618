/*
 * Adds a player to a team sheet on the server and hands the outcome back to the fragment that
 * asked. callAddPlayer posts a form with the user id, the API key, the sheet id, the name and the
 * active flag, then returns at once. AddPlayerCompletedMethod later disposes the WebClient,
 * decodes the UTF-8 body as team-sheet JSON and passes it to AddPlayerReturn. A start-up
 * exception, a null result or a failure while reading or parsing the reply all end in
 * AddPlayerFailed. Only a fragment whose exact type is ManageTeamFragment gets either callback.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using AndroidX.Fragment.App;
using Android.Util;
using Newtonsoft.Json;
using CALDAVIO.Fragments;

namespace CALDAVIO.Helper {
    public class clsAddPlayer {

        private Fragment objViewController;

        public clsAddPlayer(Fragment obj)
        {
            objViewController = obj;
        }

        public void callAddPlayer(int teamSheetID, string playerName, int playerActive) {

            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "teamsheetAddPlayer");
                NameValueCollection parameters = new NameValueCollection();
                parameters["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                parameters["apikey"] = clsCommon.APIKEY;
                parameters["teamSheetID"] = teamSheetID.ToString();
                parameters["playerName"] = playerName;
                // Numbers go as decimal text, so a playerActive of 1 is sent as "1".
                parameters["playerActive"] = playerActive.ToString();
                WebClient client = new WebClient();

                // The completed handler is attached before the upload starts, so a quick
                // completion still reaches it.
                client.UploadValuesCompleted += AddPlayerCompletedMethod;
                client.UploadValuesAsync(url, "POST", parameters);

                // This clears only the local variable; the upload keeps running and the handler
                // disposes the client through sender.
                client = null;

            }
            catch (Exception ex) {
                Console.WriteLine(ex.ToString());
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).AddPlayerFailed();
                }
            }

        }

        private void AddPlayerCompletedMethod(object sender, UploadValuesCompletedEventArgs e) {
            ((WebClient)sender).Dispose();
            try
            {
                // Result throws when the request failed or was cancelled, so those cases also
                // reach the catch and report failure.
                var result = e.Result;

                if (result != null)
                {

                    string strResponseMessage = System.Text.Encoding.UTF8.GetString(result);


                    var responseJSON = JsonConvert.DeserializeObject<clsGetTeamSheet.GetTeamSheetResponseData>(strResponseMessage);
                    result = null;

                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {

                        (objViewController as ManageTeamFragment).AddPlayerReturn(responseJSON);
                    }
                }
                else
                {
                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {

                        (objViewController as ManageTeamFragment).AddPlayerFailed();
                    }

                }


            }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).AddPlayerFailed();
                }
            }
        }


    }
}
