/*
 * Fetches leagues for the selected country and sport, optionally filtered by name and user, and
 * reports the outcome to SelectLeagueFragment. callLeagueList posts the form and returns at once,
 * and GetLeagueListCompletedMethod chooses between LeagueListReturn, NoDataFound and
 * LeagueListFailed.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace CALDAVIO
{
    public class clsLeague
    {
        private SelectLeagueFragment objViewController;
        public clsLeague(SelectLeagueFragment obj)
        {
            objViewController = obj;
        }
        /// <summary>
        /// A userId of "0" is sent as an empty value; any other value is sent as given. A null
        /// userId throws at Equals and is reported as LeagueListFailed.
        /// </summary>
        public void callLeagueList(string name, string userId)
        {
            try
            {
                string userIdSent = "";
                if (!userId.Equals("0")) {
                    userIdSent = userId;
                }
                Uri url = new Uri(clsCommon.Base_URL + "getLeagueBySportIdAndCountryId");
                NameValueCollection parameters = new NameValueCollection();
                parameters["name"] = name;
                // Country and sport come from static clsCommon selections, so both must be set
                // before this call.
                parameters["CountryId"] = clsCommon.SelectedCountryID;
                parameters["sportsId"] = clsCommon.SelectedGameID;
                parameters["userId"] = userIdSent;
                parameters["offset"] = "0";
                parameters["limit"] = "1000";
                parameters["apikey"] = clsCommon.APIKEY;
                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(url, "POST", parameters);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetLeagueListCompletedMethod);
                webClient = null;
            }
            catch
            {
                objViewController.LeagueListFailed();
            }
        }

        /// <summary>
        /// e.Result throws for a failed or cancelled upload, which lands in the catch. An exact []
        /// reply means NoDataFound. Anything else is deserialized, and a throw there or inside
        /// LeagueListReturn is reported as LeagueListFailed.
        /// </summary>
        private void GetLeagueListCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                byte[] responsebytes = e.Result;
                if (e.Result != null)
                {
                    string strResponse = Encoding.UTF8.GetString(responsebytes);
                    if (strResponse != "[]")
                    {
                        LeagueResponseData LeagueResponseData = JsonConvert.DeserializeObject<LeagueResponseData>(strResponse);
                        responsebytes = null;
                        objViewController.LeagueListReturn(LeagueResponseData);
                    }
                    else
                    {
                        objViewController.NoDataFound();
                    }
                }
                else
                {
                    objViewController.LeagueListFailed();
                }
            }
            catch
            {
                objViewController.LeagueListFailed();
            }
        }
    }
}
