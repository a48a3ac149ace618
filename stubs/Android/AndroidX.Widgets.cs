// Stand-in for the smaller AndroidX widget libraries: AndroidX.Activity (ComponentActivity), AndroidX.DrawerLayout
// (DrawerLayout), AndroidX.ViewPager (ViewPager, PagerAdapter), AndroidX.SwipeRefreshLayout (SwipeRefreshLayout)
// and AndroidX.CardView (CardView).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.Activity
{
    public class ComponentActivity : AndroidX.Core.App.ComponentActivity
    {
        public ComponentActivity() { }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        readonly HashSet<int> openDrawers = new HashSet<int>();

        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Only records the gravity value exactly as given. Android's DrawerLayout instead finds
        /// the drawer child for that gravity, resolves start and end against the layout direction,
        /// and throws when no such drawer exists.
        /// </summary>
        public void OpenDrawer(int gravity) => openDrawers.Add(gravity);
        public void CloseDrawer(int gravity) => openDrawers.Remove(gravity);
        public void CloseDrawers() => openDrawers.Clear();
        public bool IsDrawerOpen(int drawerGravity) => openDrawers.Contains(drawerGravity);
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal readonly List<ViewPager> pagers = new List<ViewPager>();

        protected PagerAdapter() { }

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            throw new NotSupportedException("Required method instantiateItem was not overridden");
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            throw new NotSupportedException("Required method destroyItem was not overridden");
        }

        public void NotifyDataSetChanged()
        {
            foreach (var pager in pagers.ToArray()) pager.Populate(true);
        }
    }

    // Shows the current page only: its item is instantiated into the pager, the previous one destroyed.
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int currentItem;
        int shownPosition = -1;
        Java.Lang.Object shownItem;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                {
                    DestroyShown();
                    adapter.pagers.Remove(this);
                }
                adapter = value;
                currentItem = 0;
                if (adapter != null)
                {
                    adapter.pagers.Add(this);
                    Populate(false);
                }
            }
        }

        public int CurrentItem
        {
            get => currentItem;
            set => SetCurrentItem(value, true);
        }

        /// <summary>
        /// smoothScroll is ignored and no page-change listener is told, unlike Android's ViewPager,
        /// which animates to the page and notifies its listeners.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count <= 0) return;
            currentItem = Math.Max(0, Math.Min(item, adapter.Count - 1));
            Populate(false);
        }

        void DestroyShown()
        {
            if (shownItem != null) adapter.DestroyItem(this, shownPosition, shownItem);
            shownItem = null;
            shownPosition = -1;
        }

        internal void Populate(bool dataChanged)
        {
            if (adapter == null) return;
            int count = adapter.Count;
            if (count <= 0) { DestroyShown(); currentItem = 0; return; }
            if (currentItem >= count) currentItem = count - 1;
            if (!dataChanged && shownItem != null && shownPosition == currentItem) return;
            DestroyShown();
            shownPosition = currentItem;
            shownItem = adapter.InstantiateItem(this, currentItem);
        }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        // The user's pull-down gesture: the spinner shows and Refresh is raised (stand-in entry for the device and tests).
        public void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Empty body, so the color is dropped, whereas AndroidX CardView applies it to the card.
        /// </summary>
        public void SetCardBackgroundColor(Color color) { }
    }
}
