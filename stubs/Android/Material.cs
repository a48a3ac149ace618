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

        // Bars shown and not yet dismissed, oldest first (the device lists them).
        internal static readonly List<BaseTransientBottomBar> Showing = new List<BaseTransientBottomBar>();

        public void Show() { if (!Showing.Contains(this)) Showing.Add(this); }
        public void Dismiss() => Showing.Remove(this);
    }

    public class Snackbar : BaseTransientBottomBar
    {
        Snackbar(View view, string text)
        {
            Anchor = view;
            Text = text;
        }

        internal View Anchor { get; }
        internal string Text { get; }
        internal string ActionText { get; private set; }
        internal Action<View> Action { get; private set; }

        /// <summary>
        /// Duration is ignored: the bar stays until dismissed, where Material hides it after the
        /// given length.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text);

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

        /// <summary>
        /// Does nothing; Material builds tabs from the pager's adapter and follows its page.
        /// </summary>
        public void SetupWithViewPager(ViewPager viewPager, bool autoRefresh) { }
    }
}
