/*
 * Fetches the user's saved team sheets and reports back to the fragment that asked.
 * callGetTeamSheet posts the user id and API key, as a form field and as a header, to the
 * getTeamSheets endpoint and returns at once. GetTeamSheetCompletedMethod later decodes the UTF-8
 * JSON reply into GetTeamSheetResponseData. Results go to GetTeamSheetReturn and failures to
 * GetTeamSheetFailed, on ManageTeamFragment when that is the fragment's exact type and on
 * TeamSheetFragment otherwise. The nested classes give the shape of the JSON.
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


namespace CALDAVIO.Helper
{
    public class clsGetTeamSheet
    {
        /// <summary>
        /// Fragment that receives the callbacks. It must be a ManageTeamFragment or a
        /// TeamSheetFragment.
        /// </summary>
        private Fragment objViewController;

        public clsGetTeamSheet(Fragment obj)
        {
            objViewController = obj;
        }

        public void callGetTeamSheet()
        {
            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "getTeamSheets");
                var parameters = new NameValueCollection();
                parameters["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                string user = clsCommon.GetString(clsCommon.UserIDString);
                parameters["apikey"] = clsCommon.APIKEY;

                WebClient objWC = new WebClient();
                objWC.Headers["apikey"] = clsCommon.APIKEY;
                // The handler is subscribed before the upload starts.
                objWC.UploadValuesCompleted += GetTeamSheetCompletedMethod;
                // Returns at once, so the catch below only sees errors raised while starting the
                // request.
                objWC.UploadValuesAsync(url, "POST", parameters);
                objWC = null;
            }
            catch (Exception ex)
            {
                // Compares exact types, so a subclass of ManageTeamFragment takes the
                // TeamSheetFragment branch.
                if(objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).GetTeamSheetFailed();
                }
                else
                {
                    (objViewController as TeamSheetFragment).GetTeamSheetFailed();
                }
                
            }
        }

        /// <summary>
        /// Disposes the client first. Reading e.Result throws when the request failed or was
        /// cancelled, so those cases land in the catch and call GetTeamSheetFailed.
        /// </summary>
        private void GetTeamSheetCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            try
            {
                var responsedata = e.Result;

                if (e.Result != null)
                {
                    string jsonResponse = Encoding.UTF8.GetString(responsedata);
                    // A reply of exactly "[]" means no sheets. A toast is shown, and only
                    // ManageTeamFragment gets a failure callback; TeamSheetFragment gets none.
                    if (jsonResponse.Equals("[]"))
                    {
                        Toast.MakeText(objViewController.Activity, "No saved Team Sheet Found",
                              ToastLength.Long).Show();
                        if(objViewController.GetType() == typeof(ManageTeamFragment)){
                            (objViewController as ManageTeamFragment).GetTeamSheetFailed();
                        }
                    }
                    else
                    {
                        // Malformed JSON throws here and is reported as a failure through the
                        // catch.
                        GetTeamSheetResponseData myDeserializedClass = JsonConvert.DeserializeObject<GetTeamSheetResponseData>(jsonResponse);
                        responsedata = null;
                        if (objViewController.GetType() == typeof(ManageTeamFragment))
                        {
                            (objViewController as ManageTeamFragment).GetTeamSheetReturn(myDeserializedClass);
                        }
                        else
                        {
                            (objViewController as TeamSheetFragment).GetTeamSheetReturn(myDeserializedClass);
                        }
                    }

                   
                }
                else
                {
                    if (objViewController.GetType() == typeof(ManageTeamFragment))
                    {
                        (objViewController as ManageTeamFragment).GetTeamSheetFailed();
                    }
                    else
                    {
                        (objViewController as TeamSheetFragment).GetTeamSheetFailed();
                    }
                }

            }
            catch (Exception ex)
            {
                if (objViewController.GetType() == typeof(ManageTeamFragment))
                {
                    (objViewController as ManageTeamFragment).GetTeamSheetFailed();
                }
                else
                {
                    (objViewController as TeamSheetFragment).GetTeamSheetFailed();
                }
            }
        }


        public class GetTeamSheetResponseData
        {
            public int status { get; set; }
            public List<TeamSheet> teamSheets { get; set; }
        }

        /// <summary>
        /// Reply shape that carries a single sheet instead of a list.
        /// </summary>
        public class GetTeamSheetResponseDataAfterUpdate
        {
            public int status { get; set; }
            public TeamSheet teamSheet { get; set; }
        }

        /// <summary>
        /// One sheet with its display fields, their string Active flags, and its player and
        /// substitute lists.
        /// </summary>
        public class TeamSheet
        {
            public int teamSheetID { get; set; }
            public int userId { get; set; }
            public string teamName { get; set; }
            public string teamBadge { get; set; }
            public string managerName { get; set; }
            public string managerActive { get; set; }
            public string homeAddress { get; set; }
            public string otherInfo { get; set; }
            public string teamActive { get; set; }
            public string teamBadgeActive { get; set; }
            public string homeAddressActive { get; set; }
            public string otherInfoActive { get; set; }
            public List<myPlayers> players { get; set; }
            public List<mySubs> subs { get; set; }
        }

        /// <summary>
        /// Player entry tied to its sheet by teamsheetId.
        /// </summary>
        public class myPlayers
        {
            public int playerId { get; set; }
            public int teamsheetId { get; set; }
            public string playerName { get; set; }
            public int playerActive { get; set; }
        }

        public class mySubs
        {
            public int subId { get; set; }
            public int teamsheetId { get; set; }
            public string subName { get; set; }
            public int subActive { get; set; }
        }
    }
}
