// Stand-in for Mono.Android's Android.Webkit: a WebView that records what it is asked to load.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Webkit
{
    public abstract class WebSettings : Java.Lang.Object
    {
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool JavaScriptEnabled { get; set; }
        internal sealed class Impl : WebSettings { }
    }

    public class WebView : AbsoluteLayout
    {
        // The last page asked for: a URL, or data.
        internal string LoadedUrl, LoadedData;

        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings.Impl();
        public void LoadUrl(string url) { LoadedUrl = url; LoadedData = null; }
        public void LoadData(string data, string mimeType, string encoding) { LoadedUrl = null; LoadedData = data; }
    }
}
