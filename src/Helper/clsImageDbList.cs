/*
 * Posts a search term to the server's getImageDBList endpoint and hands the parsed JSON result
 * back to a SearchImageDialogFragment. callImageList starts the upload without waiting for it.
 * GetImageListCompletedMethod later calls ImageListReturn on success, or ImageListFailed on a
 * missing result, an empty body or any exception. ImageDBListResponseData and ImageDB are the JSON
 * shapes, marked Preserve so the linker keeps their members for deserialization.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Android.Runtime;
using Newtonsoft.Json;
using CALDAVIO.Fragments;

namespace CALDAVIO.Helper
{
    class clsImageDbList
    {
        SearchImageDialogFragment objFragment;
        public clsImageDbList() { }

        public clsImageDbList(SearchImageDialogFragment obj)
        {
            objFragment = obj;
        }

        public void callImageList(string term)
        {
            var postData = new Uri(clsCommon.Base_URL + "getImageDBList");
            NameValueCollection nvc = new NameValueCollection();
            // Asks for the first page of at most 200 matches.
            nvc["offset"] = "0";
            nvc["limit"] = "200";
            nvc["term"] = term;
            // The API key is sent twice, once as a form field and once as a request header.
            nvc["apikey"] = clsCommon.APIKEY;

            WebClient webClient = new WebClient();
            webClient.Headers["apikey"] = clsCommon.APIKEY;
            webClient.UploadValuesAsync(postData, "POST", nvc);
            webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetImageListCompletedMethod);
            webClient = null;
        }

        private void GetImageListCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // Reading Result throws when the upload failed or was cancelled. That sends
                // control to the catch and then to ImageListFailed.
                byte[] responseBytes = e.Result;
                if (e.Result != null)
                {
                    string responseJson = Encoding.UTF8.GetString(responseBytes);
                    ImageDBListResponseData postReceived = JsonConvert.DeserializeObject<ImageDBListResponseData>(responseJson);
                    responseBytes = null;

                    // Deserialization has already run, so an empty body gives a null object here;
                    // it is reported as a failure instead of being passed on.
                    if (responseJson.Equals(""))
                    {
                        objFragment.ImageListFailed();
                    }
                    else
                        objFragment.ImageListReturn(postReceived);
                }
                else
                    objFragment.ImageListFailed();
            }
            catch (Exception ex)
            {
                objFragment.ImageListFailed();
            }
        }
    }

    [Android.Runtime.Preserve(AllMembers = true)]
    public class ImageDBListResponseData
    {
        public List<ImageDB> imageDB { get; set; }
        /// <summary>
        /// Counts and URLs arrive as strings and are kept unparsed.
        /// </summary>
        public string totalRecords { get; set; }
        public string baseURL { get; set; }
    }

    [Android.Runtime.Preserve(AllMembers = true)]
    public class ImageDB
    {
        public string imageId { get; set; }
        public string imageDirectory { get; set; }
        public string imageFileName { get; set; }
        public string keywords { get; set; }
    }



}
