/*
 * Requests fixtures within a date range for EventListFragment. Callers set the public filter
 * fields and then call callEventList, which posts them as form values and returns at once.
 * GetEventListCompletedMethod parses the reply and calls EventListReturn, NoDataFound or
 * EventListFailed.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace CALDAVIO
{
    public class clsEventList
    {
        private EventListFragment objViewController;
        /// <summary>
        /// Filters are sent unchanged, and an empty string is posted as an empty value. StartDate
        /// and EndDate get times appended, so they should hold only the date part.
        /// </summary>
        public string StartDate = "", EndDate = "", LeagueName="", SearchByTeamName = "", SearchBySportsName = "";
        public clsEventList(EventListFragment obj)
        {
            objViewController = obj;
        }
        public void callEventList()
        {
            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "getFixturesWithinSpecifiedDate");
                NameValueCollection parameters = new NameValueCollection();
                parameters["offset"] = "0";
                parameters["limit"] = "1000";
                // Example: with StartDate and EndDate set to the same day, the request covers
                // 00:00:00 to 23:59:59 of that day, so both end days are included whole.
                parameters["startDate"] = StartDate + " 00:00:00";
                parameters["endDate"] = EndDate + " 23:59:59";
                parameters["leagueName"] = LeagueName;
                parameters["searchByTeamName"] = SearchByTeamName;
                parameters["sportName"] = SearchBySportsName;
                parameters["apikey"] = clsCommon.APIKEY;
                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(url, "POST", parameters);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetEventListCompletedMethod);
                webClient = null;
            }
            catch
            {
                objViewController.EventListFailed();
            }
        }

        /// <summary>
        /// A failed or cancelled upload makes e.Result throw and ends in the catch. An exact []
        /// reply means no data. Any throw, including one from EventListReturn, is reported as
        /// EventListFailed.
        /// </summary>
        private void GetEventListCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                byte[] responsebytes = e.Result;
                if (e.Result != null)
                {
                    string strResponse = Encoding.UTF8.GetString(responsebytes);
                    if (strResponse != "[]")
                    {
                        EventResponseData EventResponseData = JsonConvert.DeserializeObject<EventResponseData>(strResponse);
                        responsebytes = null;
                        objViewController.EventListReturn(EventResponseData);
                    }
                    else
                    {
                        objViewController.NoDataFound();
                    }
                }
                else
                {
                    objViewController.EventListFailed();
                }
            }
            catch
            {
                objViewController.EventListFailed();
            }
        }

    }
}
