// Stand-in for Google.Android.Material (Xamarin.Google.Android.Material): Snackbar and TabLayout.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Google.Android.Material.Snackbar
{
    public abstract class BaseTransientBottomBar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        // Bars shown and not yet dismissed, oldest first (the device lists them).
        internal static readonly List<BaseTransientBottomBar> Showing = new List<BaseTransientBottomBar>();

        public int Duration { get; set; }
        public bool IsShown => Showing.Contains(this);

        public void Show() { if (!Showing.Contains(this)) Showing.Add(this); }
        public void Dismiss() => Showing.Remove(this);
    }

    public class Snackbar : BaseTransientBottomBar
    {
        Snackbar(View view, string text, int duration)
        {
            Anchor = view;
            Text = text;
            Duration = duration;
        }

        internal View Anchor { get; }
        internal string Text { get; private set; }
        internal string ActionText { get; private set; }
        internal Action<View> Action { get; private set; }

        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text, duration);

        public Snackbar SetText(string message) { Text = message; return this; }

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            ActionText = text;
            Action = clickHandler;
            return this;
        }

        // A tap on the action button: the handler runs and the bar goes away.
        internal void PerformAction()
        {
            Dismiss();
            Action?.Invoke(Anchor);
        }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : HorizontalScrollView
    {
        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal ViewPager ViewPager { get; private set; }
        public int TabCount => ViewPager?.Adapter?.Count ?? 0;
        public int SelectedTabPosition => ViewPager?.CurrentItem ?? -1;

        public void SetupWithViewPager(ViewPager viewPager, bool autoRefresh) => ViewPager = viewPager;
    }
}
