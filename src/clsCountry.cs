/*
 * Posts a country search for the selected sport as form values and reports the outcome to
 * SelectCountryFragment. callCountryList starts the upload and returns at once.
 * GetCountryListCompletedMethod runs when it completes and chooses between CountryListReturn,
 * NoDataFound and CountryListFailed.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace CALDAVIO
{
    public class clsCountry
    {
        private SelectCountryFragment objViewController;
        public clsCountry(SelectCountryFragment obj)
        {
            objViewController = obj;
        }
        /// <summary>
        /// Sends offset 0 and limit 1000, so only the first 1000 matches are asked for. The API key
        /// goes in both the header and the form. Errors while setting up the request, such as a
        /// malformed Base_URL, go straight to CountryListFailed.
        /// </summary>
        public void callCountryList(string name)
        {
            try
            {
                Uri url = new Uri(clsCommon.Base_URL + "searchCountriesByNameAgainstSportId");
                NameValueCollection parameters = new NameValueCollection();
                parameters["countryName"] = name;
                parameters["sportId"] = clsCommon.SelectedGameID;
                parameters["offset"] = "0";
                parameters["limit"] = "1000";
                parameters["apikey"] = clsCommon.APIKEY;
                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(url, "POST", parameters);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetCountryListCompletedMethod);
                webClient = null;
            }
            catch
            {
                objViewController.CountryListFailed();
            }
        }

        /// <summary>
        /// e.Result throws when the upload failed or was cancelled, so those cases land in the
        /// catch. Only the exact text [] counts as no data. A throw from deserialization, or from
        /// CountryListReturn itself, is reported as CountryListFailed.
        /// </summary>
        private void GetCountryListCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                byte[] responsebytes = e.Result;
                if (e.Result != null)
                {
                    string strResponse = Encoding.UTF8.GetString(responsebytes);
                    if (strResponse != "[]")
                    {
                        CountryResponseData countryResponseData = JsonConvert.DeserializeObject<CountryResponseData>(strResponse);
                        responsebytes = null;
                        objViewController.CountryListReturn(countryResponseData);
                    }
                    else
                    {
                        objViewController.NoDataFound();
                    }
                }
                else
                {
                    objViewController.CountryListFailed();
                }
            }
            catch
            {
                objViewController.CountryListFailed();
            }
        }

    }
}
