/*
 * Shows a bundled HTML privacy page. OnCreate records the fragment in
 * clsCommon.CurrentActiveFragment. OnCreateView then inflates the layout, gives the title a
 * bundled font, makes the back icon trigger the activity's back handling, and loads the asset page
 * into a web view with JavaScript and file-URL access enabled.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;

namespace CALDAVIO.Fragments
{
    public class PrivacyPolicyFragment : Fragment
    {
        ImageView imgBack;
        TextView tv_PageTitle;
        WebView webview_privacy;

        #region Override method

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            clsCommon.CurrentActiveFragment = this;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.privacypolicy_layout, container, false);

            webview_privacy = view.FindViewById<WebView>(Resource.Id.webview_privacy);
            imgBack = view.FindViewById<ImageView>(Resource.Id.imgBack);
            tv_PageTitle = view.FindViewById<TextView>(Resource.Id.tv_PageTitle);

            // The font is read from the app assets each time the view is created, which needs the
            // fragment to be attached to an Activity.
            Typeface typefaceBold = Typeface.CreateFromAsset(Activity.Assets, "BPreplay.otf");
            tv_PageTitle.Typeface = typefaceBold;

            imgBack.Click += delegate
            {
                // Going back is left to the activity's back handling.
                Activity.OnBackPressed();
            };

            webview_privacy.Settings.JavaScriptEnabled = true;
            webview_privacy.Settings.AllowFileAccessFromFileURLs = true;
            webview_privacy.Settings.AllowUniversalAccessFromFileURLs = true;
            webview_privacy.Settings.BuiltInZoomControls = true;
            webview_privacy.LoadUrl("file:///android_asset/CALDAVIO_Privacy.html");

            return view;
        }

        #endregion
    }
}
