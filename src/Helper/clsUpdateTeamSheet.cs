/*
 * Saves edits to an existing team sheet on the server and reports the result to the calling
 * fragment. callUpdateTeamSheet posts the team, badge, manager, home address and other details,
 * each with its paired Active string. It also sends the sheet id, the user id and the API key, and
 * returns at once. UpdateTeamSheetCompletedMethod disposes the client, parses the UTF-8 reply and
 * calls UpdateTeamSheetReturn. A start-up exception, a null result or any exception while reading
 * or parsing calls UpdateTeamSheetFailed; both callbacks reach only a fragment whose exact type is
 * ManageTeamFragment.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using AndroidX.Fragment.App;
using Android.Util;
using Newtonsoft.Json;
using CALDAVIO.Fragments;

namespace CALDAVIO.Helper {
    public class clsUpdateTeamSheet {

        private Fragment objViewController;

        public clsUpdateTeamSheet(Fragment obj)
        {
            objViewController = obj;
        }

        public void callUpdateTeamSheet(string teamName, string teamActive, string teamBadge, string teamBadgeActive
            , string managerName, string managerActive, string homeAddress, string homeAddressActive, string otherInfo, string otherInfoActive, int teamSheetID) {

            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "updateTeamSheet");
                NameValueCollection parameters = new NameValueCollection();
                string userId = clsCommon.GetString(clsCommon.UserIDString);
                parameters["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                parameters["apikey"] = clsCommon.APIKEY;
                parameters["teamName"] = teamName;
                parameters["teamBadge"] = teamBadge;
                parameters["managerName"] = managerName;
                parameters["managerActive"] = managerActive;
                parameters["homeAddress"] = homeAddress;
                parameters["otherInfo"] = otherInfo;
                // The sheet id selects the sheet to change and is sent as decimal text, so 7
                // becomes "7".
                parameters["teamSheetID"] = teamSheetID.ToString();
              
                // Active values are strings passed through unchanged; nothing here converts or
                // checks them.
                parameters["teamActive"] = teamActive;
                parameters["teamBadgeActive"] = teamBadgeActive;
                parameters["homeAddressActive"] = homeAddressActive;
                parameters["otherInfoActive"] = otherInfoActive;
              
                WebClient client = new WebClient();

                // The handler is subscribed before the upload starts. The result arrives only
                // through the event.
                client.UploadValuesCompleted += UpdateTeamSheetCompletedMethod;
                client.UploadValuesAsync(url, "POST", parameters);

                // The upload keeps running after the local is cleared; the handler disposes the
                // client via sender.
                client = null;

            }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).UpdateTeamSheetFailed();
                }
               
            }

        }


        private void UpdateTeamSheetCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            
                
            try
            {
                // Result rethrows a failed or cancelled request, which the catch reports as
                // UpdateTeamSheetFailed.
                var result = e.Result;
                if(result!= null)
                {
                  
                    string strResponseMessage = System.Text.Encoding.UTF8.GetString(result);


                    // The reply is read into GetTeamSheetResponseDataAfterUpdate, not the
                    // GetTeamSheetResponseData type used when creating a sheet.
                    var responseJSON = JsonConvert.DeserializeObject<clsGetTeamSheet.GetTeamSheetResponseDataAfterUpdate>(strResponseMessage);
                    result = null;

                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {

                        (objViewController as ManageTeamFragment).UpdateTeamSheetReturn(responseJSON);
                    }
                }else
                {
                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {

                        (objViewController as ManageTeamFragment).UpdateTeamSheetFailed();
                    }

                }
                

              }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).UpdateTeamSheetFailed();
                }
            }
        }



    }
}
