/*
 * Looks up teams for the team selection screen in two ways: all teams of the selected league, or
 * teams matching a typed name within the selected sport and league. Both requests post offset 0
 * and limit 1000 asynchronously and parse the reply into TeamResponseData. A league listing goes
 * to TeamListReturn and a name search goes to AllTeamListReturn. Both share the same empty and
 * failure handling: the exact reply [] gives NoDataFound, and any failure gives TeamListFailed.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO
{
    public class clsTeam
    {
        /// <summary>
        /// The single screen that every result and failure is reported to.
        /// </summary>
        SelectTeamFragment objViewController;

        public clsTeam(SelectTeamFragment obj)
        {
            objViewController = obj;
        }
        /// <summary>
        /// Lists the teams of the league stored in clsCommon.SelectedLeagueID. That value is read
        /// when the call is made, so the league must be chosen first.
        /// </summary>
        public void callTeamList()
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "getTeamByLeagueId");
                NameValueCollection nameValueCollection;
                nameValueCollection = new NameValueCollection();

                nameValueCollection["offset"] = "0";
                // Asks for up to 1000 teams from row 0; no further pages are requested.
                nameValueCollection["limit"] = "1000";
                nameValueCollection["name"] = "";
                nameValueCollection["leagueId"] = clsCommon.SelectedLeagueID;
                nameValueCollection["apikey"] = clsCommon.APIKEY;

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetTeamListCompletedMethod);
                webClient = null;
            }
            catch
            {
                objViewController.TeamListFailed();
            }
        }

        /// <summary>
        /// Searches teams by name. teamName is posted as given together with the stored sport and
        /// league ids, and results come back through GetAllTeamListCompletedMethod.
        /// </summary>
        public void callAllTeamList(string teamName)
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "getTeamByLeagueName");
                NameValueCollection nameValueCollection;
                nameValueCollection = new NameValueCollection();

                nameValueCollection["offset"] = "0";
                nameValueCollection["limit"] = "1000";
                nameValueCollection["teamName"] = teamName;
                nameValueCollection["sportsId"] = clsCommon.SelectedGameID;
                nameValueCollection["leagueId"] = clsCommon.SelectedLeagueID;
                nameValueCollection["apikey"] = clsCommon.APIKEY;

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetAllTeamListCompletedMethod);
                webClient = null;
            }
            catch
            {
                objViewController.TeamListFailed();
            }
        }

        /// <summary>
        /// Handles the name search reply. It differs from GetTeamListCompletedMethod only in
        /// calling AllTeamListReturn on success.
        /// </summary>
        private void GetAllTeamListCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // e.Result throws on a failed or cancelled transfer, so those cases reach the
                // catch and call TeamListFailed.
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    string strResult = Encoding.UTF8.GetString(resultBytes);

                    // Only the exact text [] is treated as no teams. An object with an empty teams
                    // array is passed on as an empty list.
                    if (strResult != "[]")
                    {
                        // Expected shape: {"teams":[{"teamsId":"4","leagueId":"2","name":"Example
                        // FC"}]} gives one Team with those strings set. A missing teams key leaves
                        // the list null.
                        TeamResponseData myresult = JsonConvert.DeserializeObject<TeamResponseData>(strResult);
                        resultBytes = null;
                        objViewController.AllTeamListReturn(myresult);
                    }
                    else
                    {
                        objViewController.NoDataFound();
                    }
                }
                else
                {
                    objViewController.TeamListFailed();
                }
            }
            catch (Exception)
            {
                objViewController.TeamListFailed();
            }
        }

        /// <summary>
        /// Handles the league listing reply with the same steps, calling TeamListReturn on success.
        /// </summary>
        private void GetTeamListCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    string strResult = Encoding.UTF8.GetString(resultBytes);

                    if (strResult != "[]")
                    {
                        TeamResponseData myresult = JsonConvert.DeserializeObject<TeamResponseData>(strResult);
                        resultBytes = null;
                        objViewController.TeamListReturn(myresult);
                    }
                    else
                    {
                        objViewController.NoDataFound();
                    }
                }
                else
                {
                    objViewController.TeamListFailed();
                }
            }
            catch (Exception)
            {
                objViewController.TeamListFailed();
            }
        }                 
    }

    public class TeamResponseData
    {
        public List<Team> teams
        {
            get;
            set;
        }
    }

    /// <summary>
    /// All fields are strings as sent; image and twitter_handle are passed through untouched.
    /// </summary>
    public class Team
    {
        public string teamsId { get; set; }
        public string leagueId { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public string twitter_handle { get; set; }
    }
}
