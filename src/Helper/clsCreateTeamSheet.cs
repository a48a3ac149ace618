/*
 * Creates a team sheet on the server from the given team, badge, manager, home address and other
 * details, and reports the result to the calling fragment. callCreateTeamSheet sends each detail
 * with its paired Active string, plus the user id and API key, as an asynchronous form POST and
 * returns at once. CreateTeamSheetCompletedMethod disposes the client, decodes the UTF-8 reply as
 * team-sheet JSON and passes it to CreateTeamSheetReturn. A start-up exception, a null result or
 * any exception while reading or parsing calls CreateTeamSheetFailed. Both callbacks reach only a
 * fragment whose exact type is ManageTeamFragment.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using Android.Nfc;
using AndroidX.Fragment.App;
using Android.Util;
using Newtonsoft.Json;
using CALDAVIO.Fragments;

namespace CALDAVIO.Helper {
    public class clsCreateTeamSheet {

        private Fragment objViewController;

        public clsCreateTeamSheet(Fragment obj)
        {
            objViewController = obj;
        }

        public void callCreateTeamSheet(string teamName , string teamActive, string teamBadge, string teamBadgeActive
            ,string managerName, string managerActive, string homeAddress, string homeAddressActive, string otherInfo, string otherInfoActive) {

            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "createTeamSheet");
                NameValueCollection parameters = new NameValueCollection();
                string userId = clsCommon.GetString(clsCommon.UserIDString);
                parameters["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                parameters["apikey"] = clsCommon.APIKEY;
                parameters["teamName"] = teamName;
                parameters["teamBadge"] = teamBadge;
                parameters["managerName"] = managerName;
                // The Active values are strings passed through exactly as given; nothing here
                // converts or checks them.
                parameters["managerActive"] = managerActive;
                parameters["homeAddress"] = homeAddress;
                parameters["otherInfo"] = otherInfo;

                parameters["teamActive"] = teamActive;
                parameters["teamBadgeActive"] = teamBadgeActive;
                parameters["homeAddressActive"] = homeAddressActive;
                parameters["otherInfoActive"] = otherInfoActive;
              
                WebClient client = new WebClient();

                // The handler is attached before the upload starts. Completion comes back through
                // the event.
                client.UploadValuesCompleted += CreateTeamSheetCompletedMethod;
                client.UploadValuesAsync(url, "POST", parameters);

                // Dropping the local reference does not stop the upload; the handler later
                // disposes the client via sender.
                client = null;

            }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).CreateTeamSheetFailed();
                }

            }

        }


        private void CreateTeamSheetCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();


            try
            {
                // Result rethrows a failed or cancelled request, so that case also ends in
                // CreateTeamSheetFailed.
                var result = e.Result;
                if(result!= null)
                {
                   
                    string strResponseMessage = System.Text.Encoding.UTF8.GetString(result);


                    var responseJSON = JsonConvert.DeserializeObject<clsGetTeamSheet.GetTeamSheetResponseData>(strResponseMessage);
                    result = null;

                    // The parsed reply is passed on whatever its content; this class does not
                    // inspect it.
                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {

                        (objViewController as ManageTeamFragment).CreateTeamSheetReturn(responseJSON);
                    }
                }else
                {
                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {

                        (objViewController as ManageTeamFragment).CreateTeamSheetFailed();
                    }

                }
              

              }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).CreateTeamSheetFailed();
                }
            }
        }



    }
}
