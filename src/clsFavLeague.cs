/*
 * Posts the user id, league id and isFav flag to updateFavLeague, with the API key in both form
 * and header. The league screen then gets UpdateUserFavReturn with the decoded reply. It gets
 * UpdateUserFavFailed instead when the request fails, the body is null or not valid JSON, or the
 * return call throws.
 */
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO
{
    /// <summary>
    /// Marks ("1") or unmarks ("0") a league as the signed-in user's favourite and reports back to the
    /// league screen, which then reloads its list.
    /// </summary>
    public class clsFavLeague
    {
        private SelectLeagueFragment objController;

        public clsFavLeague(SelectLeagueFragment obj)
        {
            objController = obj;
        }

        public void callFavLeague(string leagueId, string isFav)
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "updateFavLeague");
                NameValueCollection nameValueCollection = new NameValueCollection();
                nameValueCollection["apikey"] = clsCommon.APIKEY;
                nameValueCollection["userId"] = clsCommon.GetString(clsCommon.UserIDString);
                nameValueCollection["leagueId"] = leagueId;
                // isFav is sent as the caller gives it; nothing here limits it to "1" or "0".
                nameValueCollection["isFav"] = isFav;

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetFavLeagueCompletedMethod);
                webClient = null;
            }
            catch
            {
                objController.UpdateUserFavFailed();
            }
        }

        private void GetFavLeagueCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result throws for a failed or cancelled request, so that case reaches
                // the catch rather than the else branch.
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    UpdateUserFavResponseData myresult = JsonConvert.DeserializeObject<UpdateUserFavResponseData>(Encoding.UTF8.GetString(resultBytes));
                    resultBytes = null;
                    // A JSON null body reaches the screen as a null result, since nothing here
                    // checks it.
                    objController.UpdateUserFavReturn(myresult);
                }
                else
                {
                    objController.UpdateUserFavFailed();
                }
            }
            catch
            {
                objController.UpdateUserFavFailed();
            }
        }
    }

    public class UpdateUserFavResponseData
    {
        /// <summary>
        /// A string here, unlike the int status of the subscription replies, and it is passed to
        /// the screen without being checked in this class.
        /// </summary>
        public string status { get; set; }
        public string msg { get; set; }
    }
}
