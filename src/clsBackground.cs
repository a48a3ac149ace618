/*
 * Fetches the list of flyer background images from the server for whichever of thirteen screens
 * created the instance, and reports the outcome back to that screen. Each constructor stores one
 * screen reference. callBackgroundList posts an asynchronous form request, and
 * GetBackgroundListCompletedMethod later decodes the reply and calls BackgroundListReturn,
 * NoDataFound or BackgroundListFailed on the stored screen. FlyerResponseData and FlyerBackground
 * are the JSON shapes the reply is parsed into. The screen reference is the only state shared
 * between the two steps, so a constructor must have run before either.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.IO;
using Newtonsoft.Json;
using CALDAVIO.Fragments;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CALDAVIO
{
    /// <summary>
    /// Holds one screen reference per instance and routes every request outcome back to it. Each
    /// outcome goes through an if/else chain that checks the fields in a fixed order. There are
    /// five such chains, so a new screen type needs a new field, a new constructor and a new branch
    /// in all five.
    /// </summary>
    public class clsBackground
    {
        /// <summary>
        /// At most one of these thirteen fields is set on an instance, by the constructor that was
        /// called; the rest stay null, which is what the dispatch chains test. objViewController
        /// holds the SelectBackgroundFragment.
        /// </summary>
        SelectBackgroundFragment objViewController;
        ScheduleDetailsFragment objScheduleDetailsFragment;
        TemplateReadyFragment objTemplateReadyFragment;
        TeamSheetSelectBackgroundFragment objTeamSheetSelectBackgroundFragment;
        PlayerOfTheMatchSelectBackgroundFragment objPlayerOfTheMatchSelectBackgroundFragment;
        ResultSelectBackgroundFragment objResultSelectBackgroundFragment;
        NewsFlashFragment objNewsFlashFragment;
        ResultFragment objResultFragment;
        PlayerOfTheMatchFragment objPlayerOfTheMatchFragment;
        CreateTemplateFragment objCreateTemplateFragment;
        ChooseBackgroundFragment objChooseBackgroundFragment;
        TeamSheetFragment objTeamSheetFragment;        
        GraphicsKitNewFragment objGraphicsKitNewFragment;
        /// <summary>
        /// Each constructor stores its argument in the matching field and does no other work, so no
        /// request is made until callBackgroundList is called.
        /// </summary>
        public clsBackground(GraphicsKitNewFragment obj)
        {
            objGraphicsKitNewFragment = obj;
        }
        public clsBackground(TeamSheetFragment obj)
        {
            objTeamSheetFragment = obj;
        }
        public clsBackground(ChooseBackgroundFragment obj)
        {
            objChooseBackgroundFragment = obj;
        }
        public clsBackground(CreateTemplateFragment obj)
        {
            objCreateTemplateFragment = obj;
        }
        public clsBackground(PlayerOfTheMatchFragment obj)
        {
            objPlayerOfTheMatchFragment = obj;
        }
        public clsBackground(ResultFragment obj)
        {
            objResultFragment = obj;
        }
        public clsBackground(ResultSelectBackgroundFragment obj)
        {
            objResultSelectBackgroundFragment = obj;
        }
        public clsBackground(NewsFlashFragment obj)
        {
            objNewsFlashFragment = obj;
        }
        public clsBackground(PlayerOfTheMatchSelectBackgroundFragment obj)
        {
            objPlayerOfTheMatchSelectBackgroundFragment = obj;
        }
        public clsBackground(TeamSheetSelectBackgroundFragment obj)
        {
            objTeamSheetSelectBackgroundFragment = obj;
        }
        public clsBackground(SelectBackgroundFragment obj)
        {
            objViewController = obj;
        }

        public clsBackground(ScheduleDetailsFragment obj)
        {
            objScheduleDetailsFragment = obj;
        }

        /// <summary>
        /// This screen has no check of its own in the dispatch chains; it is reached by the final
        /// else, after the twelve other fields are found null.
        /// </summary>
        public clsBackground(TemplateReadyFragment obj)
        {
            objTemplateReadyFragment = obj;
        }
        /// <summary>
        /// Starts the background list request and returns at once; the outcome arrives later
        /// through GetBackgroundListCompletedMethod. Only failures raised while building or
        /// starting the request reach the catch below; errors during the transfer surface in the
        /// completion handler instead.
        /// </summary>
        public void callBackgroundList()
        {
            try
            {
                // The endpoint name is appended directly to clsCommon.Base_URL with no separator,
                // so the base address has to end with the path separator for the request to reach
                // getFlyerBackgroundList.
                System.Uri uri = new System.Uri(clsCommon.Base_URL + "getFlyerBackgroundList");
                NameValueCollection nameValueCollection;
                nameValueCollection = new NameValueCollection();

                // Asks for rows starting at 0 with a limit of 1000. No later page is requested by
                // this class, so if the server honours these limits, backgrounds past the first
                // 1000 are not fetched.
                nameValueCollection["offset"] = "0";
                nameValueCollection["limit"] = "1000";
                // The key is sent twice, as this form field and as the apikey header below.
                nameValueCollection["apikey"] = clsCommon.APIKEY;

                WebClient webClient = new WebClient();
                webClient.Headers["apikey"] = clsCommon.APIKEY;
                // Attaching the handler before UploadValuesAsync means the completion is delivered
                // to GetBackgroundListCompletedMethod.
                webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetBackgroundListCompletedMethod);
                // Sends the fields form-encoded in the POST body without blocking; the response
                // bytes come back in the event's Result.
                webClient.UploadValuesAsync(uri, "POST", nameValueCollection);
                webClient = null;
            }
            catch
            {
                // Failure is reported to the first non-null screen field, in the fixed order used
                // by every chain in this class.
                if (objViewController != null)
                {
                    objViewController.BackgroundListFailed();
                }
                else if (objScheduleDetailsFragment != null)
                {
                    objScheduleDetailsFragment.BackgroundListFailed();
                }
                else if (objTeamSheetSelectBackgroundFragment != null)
                {
                    objTeamSheetSelectBackgroundFragment.BackgroundListFailed();
                }
                else if (objPlayerOfTheMatchSelectBackgroundFragment != null)
                {
                    objPlayerOfTheMatchSelectBackgroundFragment.BackgroundListFailed();
                }
                else if (objResultSelectBackgroundFragment != null)
                {
                    objResultSelectBackgroundFragment.BackgroundListFailed();
                }
                else if (objNewsFlashFragment != null)
                {
                    objNewsFlashFragment.BackgroundListFailed();
                }
                else if (objResultFragment != null)
                {
                    objResultFragment.BackgroundListFailed();
                }
                else if (objPlayerOfTheMatchFragment != null)
                {
                    objPlayerOfTheMatchFragment.BackgroundListFailed();
                }
                else if (objCreateTemplateFragment != null)
                {
                    objCreateTemplateFragment.BackgroundListFailed();
                }
                else if (objChooseBackgroundFragment != null)
                {
                    objChooseBackgroundFragment.BackgroundListFailed();
                }
                else if (objTeamSheetFragment != null)
                {
                    objTeamSheetFragment.BackgroundListFailed();
                }
                else if (objGraphicsKitNewFragment != null)
                {
                    objGraphicsKitNewFragment.BackgroundListFailed();
                }
                else
                {
                    objTemplateReadyFragment.BackgroundListFailed();
                }
            }
        }

        /// <summary>
        /// Runs when the POST finishes and maps the reply to one of three screen calls: a parsed
        /// list, NoDataFound for an empty array, or BackgroundListFailed for a null reply, a
        /// transfer error or any exception. Because the whole body sits in one try, an exception
        /// thrown inside a screen's BackgroundListReturn or NoDataFound is also caught and reported
        /// as BackgroundListFailed to the same screen.
        /// </summary>
        private void GetBackgroundListCompletedMethod(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result throws when the request failed or was cancelled, as async
                // completion args do. Transfer errors therefore jump straight to the final catch
                // rather than reaching the null check.
                byte[] resultBytes = e.Result;
                if (e.Result != null)
                {
                    // The body is decoded as UTF-8 before any comparison, so the empty-array test
                    // below works on text.
                    string strResult = Encoding.UTF8.GetString(resultBytes);

                    // Only the exact two-character text [] counts as an empty list. A reply such
                    // as [ ] or one with trailing whitespace goes on to JSON parsing instead. An
                    // object with an empty FlyerBackground array reaches BackgroundListReturn as
                    // an empty list.
                    if (strResult != "[]")
                    {
                        // The reply is expected as an object holding a FlyerBackground array. For
                        // example,
                        // {"FlyerBackground":[{"flyerBackgroundId":"7","backgroundImage":"a.png"}]}
                        // yields one FlyerBackground entry with those two strings set. Malformed
                        // JSON throws and ends in BackgroundListFailed.
                        FlyerResponseData myresult = JsonConvert.DeserializeObject<FlyerResponseData>(strResult);
                        resultBytes = null;
                        // Success goes to the first non-null screen, in the same order as the
                        // failure chains.
                        if (objViewController != null)
                        {
                            objViewController.BackgroundListReturn(myresult);
                        }
                        else if (objScheduleDetailsFragment != null)
                        {
                            objScheduleDetailsFragment.BackgroundListReturn(myresult);
                        }
                        else if (objTeamSheetSelectBackgroundFragment != null)
                        {
                            objTeamSheetSelectBackgroundFragment.BackgroundListReturn(myresult);
                        }
                        else if (objPlayerOfTheMatchSelectBackgroundFragment != null)
                        {
                            objPlayerOfTheMatchSelectBackgroundFragment.BackgroundListReturn(myresult);
                        }
                        else if (objResultSelectBackgroundFragment != null)
                        {
                            objResultSelectBackgroundFragment.BackgroundListReturn(myresult);
                        }
                        else if (objNewsFlashFragment != null)
                        {
                            objNewsFlashFragment.BackgroundListReturn(myresult);
                        }
                        else if (objResultFragment != null)
                        {
                            objResultFragment.BackgroundListReturn(myresult);
                        }
                        else if (objPlayerOfTheMatchFragment != null)
                        {
                            objPlayerOfTheMatchFragment.BackgroundListReturn(myresult);
                        }
                        else if (objCreateTemplateFragment != null)
                        {
                            objCreateTemplateFragment.BackgroundListReturn(myresult);
                        }
                        else if (objChooseBackgroundFragment != null)
                        {
                            objChooseBackgroundFragment.BackgroundListReturn(myresult);
                        }
                        else if (objTeamSheetFragment != null)
                        {
                            objTeamSheetFragment.BackgroundListReturn(myresult);
                        }
                        else if (objGraphicsKitNewFragment != null)
                        {
                            objGraphicsKitNewFragment.BackgroundListReturn(myresult);
                        }
                        else
                        {
                            objTemplateReadyFragment.BackgroundListReturn(myresult);
                        }
                    }
                    else
                    {
                        // An empty-array reply is reported as NoDataFound, not as a failure.
                        if (objViewController != null)
                        {
                            objViewController.NoDataFound();
                        }
                        else if (objScheduleDetailsFragment != null)
                        {
                            objScheduleDetailsFragment.NoDataFound();
                        }
                        else if (objTeamSheetSelectBackgroundFragment != null)
                        {
                            objTeamSheetSelectBackgroundFragment.NoDataFound();
                        }
                        else if (objPlayerOfTheMatchSelectBackgroundFragment != null)
                        {
                            objPlayerOfTheMatchSelectBackgroundFragment.NoDataFound();
                        }
                        else if (objResultSelectBackgroundFragment != null)
                        {
                            objResultSelectBackgroundFragment.NoDataFound();
                        }
                        else if (objNewsFlashFragment != null)
                        {
                            objNewsFlashFragment.NoDataFound();
                        }
                        else if (objResultFragment != null)
                        {
                            objResultFragment.NoDataFound();
                        }
                        else if (objPlayerOfTheMatchFragment != null)
                        {
                            objPlayerOfTheMatchFragment.NoDataFound();
                        }
                        else if (objCreateTemplateFragment != null)
                        {
                            objCreateTemplateFragment.NoDataFound();
                        }
                        else if (objChooseBackgroundFragment != null)
                        {
                            objChooseBackgroundFragment.NoDataFound();
                        }
                        else if (objTeamSheetFragment != null)
                        {
                            objTeamSheetFragment.NoDataFound();
                        }
                        else if (objGraphicsKitNewFragment != null)
                        {
                            objGraphicsKitNewFragment.NoDataFound();
                        }
                        else
                        {
                            objTemplateReadyFragment.NoDataFound();
                        }
                    }
                }
                else
                {
                    // A null Result is treated as a failed request.
                    if (objViewController != null)
                    {
                        objViewController.BackgroundListFailed();
                    }
                    else if (objScheduleDetailsFragment != null)
                    {
                        objScheduleDetailsFragment.BackgroundListFailed();
                    }
                    else if (objTeamSheetSelectBackgroundFragment != null)
                    {
                        objTeamSheetSelectBackgroundFragment.BackgroundListFailed();
                    }
                    else if (objPlayerOfTheMatchSelectBackgroundFragment != null)
                    {
                        objPlayerOfTheMatchSelectBackgroundFragment.BackgroundListFailed();
                    }
                    else if (objResultSelectBackgroundFragment != null)
                    {
                        objResultSelectBackgroundFragment.BackgroundListFailed();
                    }
                    else if (objNewsFlashFragment != null)
                    {
                        objNewsFlashFragment.BackgroundListFailed();
                    }
                    else if (objResultFragment != null)
                    {
                        objResultFragment.BackgroundListFailed();
                    }
                    else if (objPlayerOfTheMatchFragment != null)
                    {
                        objPlayerOfTheMatchFragment.BackgroundListFailed();
                    }
                    else if (objCreateTemplateFragment != null)
                    {
                        objCreateTemplateFragment.BackgroundListFailed();
                    }
                    else if (objChooseBackgroundFragment != null)
                    {
                        objChooseBackgroundFragment.BackgroundListFailed();
                    }
                    else if (objTeamSheetFragment != null)
                    {
                        objTeamSheetFragment.BackgroundListFailed();
                    }
                    else if (objGraphicsKitNewFragment != null)
                    {
                        objGraphicsKitNewFragment.BackgroundListFailed();
                    }
                    else
                    {
                        objTemplateReadyFragment.BackgroundListFailed();
                    }
                }
            }
            catch (Exception)
            {
                // Catches transfer errors rethrown by e.Result, JSON parse errors and exceptions
                // from the screen callbacks above; all of them end in BackgroundListFailed.
                if (objViewController != null)
                {
                    objViewController.BackgroundListFailed();
                }
                else if (objScheduleDetailsFragment != null)
                {
                    objScheduleDetailsFragment.BackgroundListFailed();
                }
                else if (objTeamSheetSelectBackgroundFragment != null)
                {
                    objTeamSheetSelectBackgroundFragment.BackgroundListFailed();
                }
                else if (objPlayerOfTheMatchSelectBackgroundFragment != null)
                {
                    objPlayerOfTheMatchSelectBackgroundFragment.BackgroundListFailed();
                }
                else if (objResultSelectBackgroundFragment != null)
                {
                    objResultSelectBackgroundFragment.BackgroundListFailed();
                }
                else if (objNewsFlashFragment != null)
                {
                    objNewsFlashFragment.BackgroundListFailed();
                }
                else if (objResultFragment != null)
                {
                    objResultFragment.BackgroundListFailed();
                }
                else if (objPlayerOfTheMatchFragment != null)
                {
                    objPlayerOfTheMatchFragment.BackgroundListFailed();
                }
                else if (objCreateTemplateFragment != null)
                {
                    objCreateTemplateFragment.BackgroundListFailed();
                }
                else if (objChooseBackgroundFragment != null)
                {
                    objChooseBackgroundFragment.BackgroundListFailed();
                }
                else if (objTeamSheetFragment != null)
                {
                    objTeamSheetFragment.BackgroundListFailed();
                }
                else if (objGraphicsKitNewFragment != null)
                {
                    objGraphicsKitNewFragment.BackgroundListFailed();
                }
                else
                {
                    objTemplateReadyFragment.BackgroundListFailed();
                }
            }
        }
    }

    /// <summary>
    /// One background entry as sent by the server. Every JSON-mapped value is kept as a string, so
    /// ids and flags need parsing by callers.
    /// </summary>
    public class FlyerBackground
    {
        public string flyerBackgroundId { get; set; }
        public string backgroundImage { get; set; }

        /// <summary>
        /// Nothing in this file assigns this bitmap; it is not decoded from backgroundImage here.
        /// </summary>
        public Bitmap backgroundImage_bitmap { get; set; }
        public string isActive { get; set; }
        public string created_date { get; set; }
    }

    /// <summary>
    /// Root object of the list reply. Json.NET binds the FlyerBackground property to the matching
    /// key, comparing names without case. If the key is absent the property stays null, so callers
    /// receive null rather than an empty list in that case.
    /// </summary>
    public class FlyerResponseData
    {
        public List<FlyerBackground> FlyerBackground
        {
            get;
            set;
        }
    }
}
