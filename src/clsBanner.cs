/*
 * Fetches the list of home-screen background images from the server and hands it to the home
 * screen. callHomebgs posts the API key to the getHomebgs endpoint, both as a form field and as a
 * header. The completion handler decodes the UTF-8 JSON body into HomebgResponseData and passes it
 * to HomebgsReturn. A failed request, a null body, undecodable JSON or an exception thrown by that
 * call each end in HomebgsFailed.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO
{
    public class clsBanner
    {
        private HomeFragment objController;

        public clsBanner(HomeFragment obj)
        {
            objController = obj;
        }

        public void callHomebgs()
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "getHomebgs");
                NameValueCollection nameValueCollection = new NameValueCollection();
                nameValueCollection["apikey"] = clsCommon.APIKEY;

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetHomebgsCompletedMethod);
                webClient = null;
            }
            catch
            {
                // Only errors thrown while the request is being set up arrive here; errors of the
                // request itself come through the completion handler.
                objController.HomebgsFailed();
            }
        }

        private void GetHomebgsCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result throws when the request failed or was cancelled, so network and
                // HTTP errors jump to the catch below and become HomebgsFailed.
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    string strResult = Encoding.UTF8.GetString(resultBytes);

                    // A body that does not parse as JSON of this shape throws and is reported as a
                    // failure; a JSON null gives a null result, which is passed on unchanged.
                    HomebgResponseData myresult = JsonConvert.DeserializeObject<HomebgResponseData>(strResult);
                    resultBytes = null;
                    objController.HomebgsReturn(myresult);
                }
                else
                {
                    objController.HomebgsFailed();
                }
            }
            catch
            {
                objController.HomebgsFailed();
            }
        }
    }

    public class HomebgResponseData
    {
        /// <summary>
        /// Null when the reply has no Homebgs field; clsHomeBannerAdapter counts a null list as
        /// zero pages.
        /// </summary>
        public List<Homebg> Homebgs { get; set; }
    }

    public class Homebg
    {
        public string id { get; set; }
        public string image { get; set; }
    }
}
