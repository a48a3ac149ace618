// Stand-in for small view libraries: PullToRefresharp (IPullToRefresharpView and its GridView/ListView),
// MonoDroidToolkit (ScaleImageView), ME.Grantland.Widget (AutofitTextView), and placeholders for Tweetinvi, which
// the app imports without using.
using System;
using Android.Content;
using Android.Util;

namespace PullToRefresharp.Android.Views
{
    public interface IPullToRefresharpView
    {
        event EventHandler RefreshActivated;
        void OnRefreshCompleted();
    }
}

namespace PullToRefresharp.Android.Widget
{
    using PullToRefresharp.Android.Views;

    public class GridView : global::Android.Widget.GridView, IPullToRefresharpView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler RefreshActivated;
        public void OnRefreshCompleted() { }
        // The user's pull-down gesture (stand-in entry for the device and tests).
        public void PerformRefresh() => RefreshActivated?.Invoke(this, EventArgs.Empty);
    }

    public class ListView : global::Android.Widget.ListView, IPullToRefresharpView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler RefreshActivated;
        public void OnRefreshCompleted() { }
        public void PerformRefresh() => RefreshActivated?.Invoke(this, EventArgs.Empty);
    }
}

namespace MonoDroidToolkit
{
    public class ScaleImageView : global::Android.Widget.ImageView
    {
        public ScaleImageView(Context context) : base(context) { }
        public ScaleImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace ME.Grantland.Widget
{
    public class AutofitTextView : global::Android.Widget.TextView
    {
        public AutofitTextView(Context context) : base(context) { }
        public AutofitTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetMinTextSize(int minSize) { }
    }
}

namespace Tweetinvi
{
    // `using Tweetinvi;` appears in the app without any type of it being used.
    public static class NamespacePlaceholder { }
}

namespace Tweetinvi.Models
{
    // `using Tweetinvi.Models;` appears in the app without any type of it being used.
    public static class NamespacePlaceholder { }
}
