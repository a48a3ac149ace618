/*
 * Fetches advertisement positions from the server and delivers them to whichever screen created
 * the instance. Each constructor sets exactly one of ten fragment fields. callAdvBanner checks
 * those fields in a fixed order and calls AdvBannerReturn on the set one with the parsed
 * AdvObject, or AdvBannerFailed on a null response or any exception. After a successful delivery
 * that field is cleared, so a later call on the same instance notifies no one. Failures leave the
 * field set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Android.Media;
using Newtonsoft.Json;
using CALDAVIO.Activities;
using CALDAVIO.Fragments;

namespace CALDAVIO
{
    public class clsAdvBanner
    {
        /// <summary>
        /// Only the field matching the constructor used is set; all the others stay null.
        /// </summary>
        TemplateReadyFragment objTemplateReadyFragment;
        CreateTemplateFragment objCreateTemplateFragment;
        ScheduleDetailsFragment objScheduleDetailsFragment;
        TeamSheetFragment objTeamSheetFragment;
        PlayerOfTheMatchFragment objPlayerOfTheMatchFragment;
        ResultFragment objResultFragment;
        NewsFlashFragment objNewsFlashFragment;
        GraphicsKitEdit objGraphicsKitEdit;
        GraphicsKitNewFragment objGraphicsKitNewFragment;
        HomeFragment objHomeFragment;


        /// <summary>
        /// There is one constructor per calling screen type. The overload chosen at compile time
        /// decides which field later receives the result.
        /// </summary>
        public clsAdvBanner(HomeFragment obj)
        {
            objHomeFragment = obj;
        }
        public clsAdvBanner(GraphicsKitNewFragment obj)
        {
            objGraphicsKitNewFragment = obj;
        }
        public clsAdvBanner(GraphicsKitEdit obj)
        {
            objGraphicsKitEdit = obj;
        }
        public clsAdvBanner(NewsFlashFragment obj)
        {
            objNewsFlashFragment = obj;
        }

        public clsAdvBanner(TemplateReadyFragment obj)
        {
            objTemplateReadyFragment = obj;
        }

        public clsAdvBanner(CreateTemplateFragment obj)
        {
            objCreateTemplateFragment = obj;
        }

        public clsAdvBanner(ScheduleDetailsFragment obj)
        {
            objScheduleDetailsFragment = obj;
        }

        public clsAdvBanner(TeamSheetFragment obj)
        {
            objTeamSheetFragment = obj;
        }

        public clsAdvBanner(PlayerOfTheMatchFragment obj)
        {
            objPlayerOfTheMatchFragment = obj;
        }

        public clsAdvBanner(ResultFragment obj)
        {
            objResultFragment = obj;
        }


        /// <summary>
        /// As async void, this cannot be awaited and its exceptions cannot reach the caller. Every
        /// outcome is reported through the fragment callbacks instead.
        /// </summary>
        public async void callAdvBanner()
        {
            try
            {
                var userId = "";
                if (!string.IsNullOrEmpty(clsCommon.GetString(clsCommon.UserIDString)))
                {
                    userId = clsCommon.GetString(clsCommon.UserIDString);
                }

                // The API key is passed in the query string of a plain GET request.
                var uri = new System.Uri(clsCommon.Base_URL + "getadvtPositions?apikey=" + clsCommon.APIKEY);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.ContentType = "application/json";
                request.Method = "GET";

                WebResponse webResponse;
                // GetResponseAsync throws WebException for failed connections and error status
                // codes. Those cases reach the catch, not the else branch below.
                webResponse = await request.GetResponseAsync();
                if (webResponse != null)
                {
                    Stream stream = webResponse.GetResponseStream();
                    using (var reader = new StreamReader(stream))
                    {
                        string responseJson = reader.ReadToEnd();
                        // An empty or JSON-null body deserializes to null, and that null is still
                        // handed to the receiver, so AdvBannerReturn has to accept it.
                        AdvObject postReceived = JsonConvert.DeserializeObject<AdvObject>(responseJson);
                        // The checks run in a fixed order. Because each constructor sets one
                        // field, exactly one branch matches on an instance's first successful
                        // call.
                        if (objTemplateReadyFragment != null)
                        {
                            // If AdvBannerReturn throws, this field is still set, so the catch
                            // then calls AdvBannerFailed on the same fragment.
                            objTemplateReadyFragment.AdvBannerReturn(postReceived);
                            // Clearing the field drops this object's reference to the fragment
                            // once it has its result, and keeps a repeat call from delivering to
                            // it again.
                            objTemplateReadyFragment = null;
                        }
                        else if (objCreateTemplateFragment != null)
                        {
                            objCreateTemplateFragment.AdvBannerReturn(postReceived);
                            objCreateTemplateFragment = null;
                        }
                        else if (objScheduleDetailsFragment != null)
                        {
                            objScheduleDetailsFragment.AdvBannerReturn(postReceived);
                            objScheduleDetailsFragment = null;
                        }
                        else if (objTeamSheetFragment != null)
                        {
                            objTeamSheetFragment.AdvBannerReturn(postReceived);
                            objTeamSheetFragment = null;
                        }
                        else if (objPlayerOfTheMatchFragment != null)
                        {
                            objPlayerOfTheMatchFragment.AdvBannerReturn(postReceived);
                            objPlayerOfTheMatchFragment = null;
                        }
                        else if (objResultFragment != null)
                        {
                            objResultFragment.AdvBannerReturn(postReceived);
                            objResultFragment = null;
                        }
                        else if (objNewsFlashFragment != null)
                        {
                            objNewsFlashFragment.AdvBannerReturn(postReceived);
                            objNewsFlashFragment = null;
                        }
                        else if (objGraphicsKitEdit != null)
                        {
                            objGraphicsKitEdit.AdvBannerReturn(postReceived);
                            objGraphicsKitEdit = null;
                        }
                        else if (objGraphicsKitNewFragment != null)
                        {
                            objGraphicsKitNewFragment.AdvBannerReturn(postReceived);
                            objGraphicsKitNewFragment = null;
                        }
                        else if (objHomeFragment != null)
                        {
                            // HomeFragment is checked last, so it only receives the result when no
                            // other field is set.
                            objHomeFragment.AdvBannerReturn(postReceived);
                            objHomeFragment = null;
                        }
                    }
                }
                else
                {
                    // Reached only when GetResponseAsync returns null. Unlike the success path,
                    // the receiver field is kept.
                    if (objTemplateReadyFragment != null)
                    {
                        objTemplateReadyFragment.AdvBannerFailed();
                    }
                    else if (objCreateTemplateFragment != null)
                    {
                        objCreateTemplateFragment.AdvBannerFailed();
                    }
                    else if (objScheduleDetailsFragment != null)
                    {
                        objScheduleDetailsFragment.AdvBannerFailed();
                    }
                    else if (objTeamSheetFragment != null)
                    {
                        objTeamSheetFragment.AdvBannerFailed();
                    }
                    else if (objPlayerOfTheMatchFragment != null)
                    {
                        objPlayerOfTheMatchFragment.AdvBannerFailed();
                    }
                    else if (objResultFragment != null)
                    {
                        objResultFragment.AdvBannerFailed();
                    }
                    else if (objNewsFlashFragment != null)
                    {
                        objNewsFlashFragment.AdvBannerFailed();
                    }
                    else if (objGraphicsKitEdit != null)
                    {
                        objGraphicsKitEdit.AdvBannerFailed();
                    }
                    else if (objGraphicsKitNewFragment != null)
                    {
                        objGraphicsKitNewFragment.AdvBannerFailed();
                    }
                    else if (objHomeFragment != null)
                    {
                        objHomeFragment.AdvBannerFailed();
                    }
                }
            }
            catch (Exception ex)
            {
                // Network errors, parse errors and exceptions thrown inside AdvBannerReturn all
                // arrive here. The same ordered checks pick which fragment hears of the failure.
                if (objTemplateReadyFragment != null)
                {
                    objTemplateReadyFragment.AdvBannerFailed();
                }
                else if (objCreateTemplateFragment != null)
                {
                    objCreateTemplateFragment.AdvBannerFailed();
                }
                else if (objScheduleDetailsFragment != null)
                {
                    objScheduleDetailsFragment.AdvBannerFailed();
                }
                else if (objTeamSheetFragment != null)
                {
                    objTeamSheetFragment.AdvBannerFailed();
                }
                else if (objPlayerOfTheMatchFragment != null)
                {
                    objPlayerOfTheMatchFragment.AdvBannerFailed();
                }
                else if (objResultFragment != null)
                {
                    objResultFragment.AdvBannerFailed();
                }
                else if (objNewsFlashFragment != null)
                {
                    objNewsFlashFragment.AdvBannerFailed();
                }
                else if (objGraphicsKitEdit != null)
                {
                    objGraphicsKitEdit.AdvBannerFailed();
                }
                else if (objGraphicsKitNewFragment != null)
                {
                    objGraphicsKitNewFragment.AdvBannerFailed();
                }
                else if (objHomeFragment != null)
                {
                    objHomeFragment.AdvBannerFailed();
                }
            }
        }
    }

    /// <summary>
    /// One advertisement slot as sent by the server. Every field is a string, including
    /// numeric-looking ones such as sortableOrder, so a numeric comparison needs parsing first.
    /// </summary>
    public class AdvtPosition
    {
        public string id { get; set; }
        public string title { get; set; }
        public string sortableOrder { get; set; }
        public string image { get; set; }
        public string turl { get; set; }
        public string position { get; set; }
    }

    /// <summary>
    /// Root of the getadvtPositions JSON. The list stays null when the key is absent from the
    /// response.
    /// </summary>
    public class AdvObject
    {
        public List<AdvtPosition> advtPositions { get; set; }
    }
}
