/*
 * Shows an About page: it inflates a layout with a WebView, a back image and a styled title. When
 * the network is up, it shows a loader and asks clsCMS, which is handed this fragment, for CMS
 * item "1". CMSReturn, CMSFailed and NoDataFound are the public ends of that request, and each one
 * hides the loader. Only CMSReturn fills the WebView. Without a network an alert is shown instead
 * of the request, and the WebView stays empty.
 */
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Webkit;

namespace CALDAVIO
{    
    public class AboutUsFragment : Fragment
    {
        private ImageView imgBack;

        private TextView tv_PageTitle;

        WebView webview_aboutus;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);            
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.activity_aboutus, container, false);

            webview_aboutus = view.FindViewById<WebView>(Resource.Id.webview_aboutus);
            imgBack = view.FindViewById<ImageView>(Resource.Id.imgBack);
            tv_PageTitle = view.FindViewById<TextView>(Resource.Id.tv_PageTitle);

            // The typeface is loaded from the app's assets each time the view is created, so this
            // file name must match a bundled asset.
            Typeface tf = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            tv_PageTitle.Typeface = tf;

            // The back image hands control to the activity's own back handling rather than closing
            // this fragment itself.
            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };

            if (clsCommon.IsNetworkAvailable(Activity))
            {
                clsCommon.ShowLoader(Activity, "Processing...");
                clsCMS obj = new clsCMS(this);
                obj.callCMS("1");
                obj = null;
            }
            else
            {
                clsCommon.ShowAlert(Activity, clsMessage.Internet_Not_Available, clsMessage.CALDAVIO_head_popup);
            }
            return view;
        }

        /// <summary>
        /// Failure path: it hides the loader shown in OnCreateView and reports a timeout in an
        /// alert.
        /// </summary>
        public void CMSFailed()
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.TimeOut_Alert, clsMessage.CALDAVIO_head_popup);
        }

        public void NoDataFound()
        {
            clsCommon.HideLoader();
            clsCommon.ShowAlert(Activity, clsMessage.NO_DATA, clsMessage.CALDAVIO_head_popup);
        }

        /// <summary>
        /// Hides the loader on every branch. Only a non-null, non-empty cms list loads content, and
        /// only the first entry's content is used, as HTML text in UTF-8. Any further entries are
        /// ignored, and a null or empty list leaves the WebView blank.
        /// </summary>
        public void CMSReturn(CMSResponseData objResponseData)
        {
            if (objResponseData.cms != null)
            {
                if (objResponseData.cms.Count > 0)
                {
                    clsCommon.HideLoader();
                    webview_aboutus.LoadData(objResponseData.cms[0].content, "text/html", "UTF-8");                    
                }
                else
                {
                    clsCommon.HideLoader();
                }
            }
            else
            {
                clsCommon.HideLoader();
            }

        }
    }
}
