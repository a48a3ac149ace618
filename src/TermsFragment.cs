/*
 * Shows the terms page from a bundled HTML asset in a WebView, with a styled title and a back
 * image that hands back handling to the activity. OnCreate also records this fragment as
 * clsCommon.CurrentActiveFragment. CMSReturn, CMSFailed and NoDataFound mirror the About page's
 * CMS handlers. Each hides the loader, and only CMSReturn replaces the page content.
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
    public class TermsFragment : Fragment
    {
        private ImageView imgBack;

        private TextView tv_PageTitle;

        WebView webview_terms;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            clsCommon.CurrentActiveFragment = this;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.activity_term, container, false);            

            webview_terms = view.FindViewById<WebView>(Resource.Id.webview_terms);
            imgBack = view.FindViewById<ImageView>(Resource.Id.imgBack);
            tv_PageTitle = view.FindViewById<TextView>(Resource.Id.tv_PageTitle);

            // The typeface file name must match a bundled asset.
            Typeface tf = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            tv_PageTitle.Typeface = tf;

            imgBack.Click += delegate
            {
                Activity.OnBackPressed();
            };

            // JavaScript and file-URL access are turned on for the page, which loads from the
            // app's asset folder, and built-in zoom controls are enabled.
            webview_terms.Settings.JavaScriptEnabled = true;                
            webview_terms.Settings.AllowFileAccessFromFileURLs = true;
            webview_terms.Settings.AllowUniversalAccessFromFileURLs = true;
            webview_terms.Settings.BuiltInZoomControls = true;
            webview_terms.LoadUrl("file:///android_asset/CALDAVIO_Terms.html");

            return view;
        }

        /// <summary>
        /// Hides any running loader and reports a timeout in an alert.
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
        /// Hides the loader on every path. A non-empty cms list has its first entry's content
        /// loaded as UTF-8 HTML text, replacing the asset page. A null or empty list keeps the
        /// asset page.
        /// </summary>
        public void CMSReturn(CMSResponseData objResponseData)
        {
            if (objResponseData.cms != null)
            {
                if (objResponseData.cms.Count > 0)
                {
                    clsCommon.HideLoader();
                    webview_terms.LoadData(objResponseData.cms[0].content, "text/html", "UTF-8");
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
