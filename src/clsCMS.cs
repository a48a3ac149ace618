/*
 * Loads one content page by id from the server for either the terms screen or the about screen,
 * and hands the result back to whichever of the two created the instance. callCMS posts the id
 * asynchronously. GetCMSCompletedMethod decodes the reply and calls CMSReturn, NoDataFound or
 * CMSFailed on that screen.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO
{
    public class clsCMS
    {
        /// <summary>
        /// At most one of these is set. Every branch tests the terms screen first and otherwise
        /// calls the about screen.
        /// </summary>
        TermsFragment objTermsViewController;
        AboutUsFragment objAboutUsViewController;

        public clsCMS(TermsFragment obj)
        {
            objTermsViewController = obj;
        }

        public clsCMS(AboutUsFragment obj)
        {
            objAboutUsViewController = obj;
        }

        /// <summary>
        /// CMS_ID is posted unchanged as the cmsId field; the reply comes back through
        /// GetCMSCompletedMethod.
        /// </summary>
        public void callCMS(string CMS_ID)
        {
            try
            {
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "getCMSByID");
                NameValueCollection nameValueCollection;
                nameValueCollection = new NameValueCollection();

                nameValueCollection["cmsId"] = CMS_ID;
                nameValueCollection["apikey"] = clsCommon.APIKEY;

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetCMSCompletedMethod);
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient = null;
            }
            catch
            {
                // Only errors while building or starting the request land here.
                if (objTermsViewController != null)
                {
                    objTermsViewController.CMSFailed();
                }
                else
                {
                    objAboutUsViewController.CMSFailed();
                }
            }
        }

        /// <summary>
        /// Disposes the client that raised the event before anything else; the reply is read from
        /// the event args, not from the client. Reading e.Result throws for a failed or cancelled
        /// request, which ends in CMSFailed.
        /// </summary>
        private void GetCMSCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            try
            {
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    string strResult = Encoding.UTF8.GetString(resultBytes);

                    // The exact text [] means no page for that id and is reported as NoDataFound.
                    if (strResult != "[]")
                    {
                        // Expects an object with a cms array, such as
                        // {"cms":[{"cmsID":"2","title":"Terms","content":"..."}]}. The list is
                        // passed whole, so the screen picks the entry.
                        CMSResponseData myresult = JsonConvert.DeserializeObject<CMSResponseData>(strResult);
                        resultBytes = null;
                        if (objTermsViewController != null)
                        {
                            objTermsViewController.CMSReturn(myresult);
                        }
                        else
                        {
                            objAboutUsViewController.CMSReturn(myresult);
                        }
                    }
                    else
                    {
                        if (objTermsViewController != null)
                        {
                            objTermsViewController.NoDataFound();
                        }
                        else
                        {
                            objAboutUsViewController.NoDataFound();
                        }
                    }
                }
                else
                {
                    if (objTermsViewController != null)
                    {
                        objTermsViewController.CMSFailed();
                    }
                    else
                    {
                        objAboutUsViewController.CMSFailed();
                    }
                }
            }
            catch (Exception)
            {
                if (objTermsViewController != null)
                {
                    objTermsViewController.CMSFailed();
                }
                else
                {
                    objAboutUsViewController.CMSFailed();
                }
            }
        }
    }

    /// <summary>
    /// Root of the reply. cms is a list even for a single id, and stays null when the key is
    /// missing.
    /// </summary>
    public class CMSResponseData
    {
        public System.Collections.Generic.List<CMSDetails> cms
        {
            get;
            set;
        }
    }

    public class CMSDetails
    {
        public string cmsID { get; set; }
        public string title { get; set; }
        public string content { get; set; }
        public string createdDate { get; set; }
    }
}
