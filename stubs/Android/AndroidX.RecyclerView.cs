// Stand-in for AndroidX.RecyclerView (Xamarin.AndroidX.RecyclerView): RecyclerView with its Adapter, ViewHolder,
// LayoutManager and ItemDecoration, LinearLayoutManager, DividerItemDecoration, ItemTouchHelper.
// Every row is laid out (the text device has no viewport): a row is made by OnCreateViewHolder and bound by
// OnBindViewHolder, and holders are reused on rebinds as RecyclerView recycles them.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView
{
    // `using AndroidX.RecyclerView;` appears in the app without any type of it being used.
    public static class NamespacePlaceholder { }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;

        Adapter adapter;
        LayoutManager layoutManager;
        internal readonly List<ViewHolder> holders = new List<ViewHolder>();
        internal ItemTouchHelper touchHelper;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetAdapter(Adapter adapter)
        {
            if (this.adapter != null) this.adapter.recyclerViews.Remove(this);
            this.adapter = adapter;
            if (adapter != null) adapter.recyclerViews.Add(this);
            holders.Clear();
            RemoveAllViews();
            Relayout();
        }

        public LayoutManager GetLayoutManager() => layoutManager;

        public void SetLayoutManager(LayoutManager layout)
        {
            if (layoutManager != null) layoutManager.recyclerView = null;
            layoutManager = layout;
            if (layout != null) layout.recyclerView = this;
            Relayout();
        }

        /// <summary>
        /// The decoration is dropped in this stub; the real RecyclerView keeps it and lets it
        /// offset and draw over the rows.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor) { }

        // Brings the rows in line with the adapter: holders are reused (rebound) where the view type matches.
        internal void Relayout()
        {
            if (adapter == null || layoutManager == null)
            {
                if (holders.Count > 0) { holders.Clear(); RemoveAllViews(); }
                return;
            }
            int count = adapter.ItemCount;
            var old = new List<ViewHolder>(holders);
            holders.Clear();
            for (int i = 0; i < count; i++)
            {
                int type = adapter.GetItemViewType(i);
                var holder = i < old.Count && old[i].ItemViewType == type ? old[i] : CreateHolder(type);
                BindHolder(holder, i);
                holders.Add(holder);
            }
            SyncChildren();
        }

        ViewHolder CreateHolder(int viewType)
        {
            var holder = adapter.OnCreateViewHolder(this, viewType);
            holder.ItemViewType = viewType;
            return holder;
        }

        void BindHolder(ViewHolder holder, int position)
        {
            holder.position = position;
            adapter.OnBindViewHolder(holder, position);
        }

        void SyncChildren()
        {
            RemoveAllViews();
            foreach (var h in holders)
                if (h.ItemView != null) AddView(h.ItemView);
        }

        void Renumber()
        {
            for (int i = 0; i < holders.Count; i++) holders[i].position = i;
        }

        internal void ItemInserted(int position)
        {
            if (adapter == null || layoutManager == null || position < 0 || position > holders.Count) { Relayout(); return; }
            var holder = CreateHolder(adapter.GetItemViewType(position));
            holders.Insert(position, holder);
            Renumber();
            BindHolder(holder, position);
            SyncChildren();
        }

        internal void ItemRemoved(int position)
        {
            if (position < 0 || position >= holders.Count) { Relayout(); return; }
            var holder = holders[position];
            holders.RemoveAt(position);
            holder.position = NoPosition;
            Renumber();
            SyncChildren();
        }

        internal void ItemMoved(int fromPosition, int toPosition)
        {
            if (fromPosition < 0 || fromPosition >= holders.Count || toPosition < 0 || toPosition >= holders.Count) { Relayout(); return; }
            var holder = holders[fromPosition];
            holders.RemoveAt(fromPosition);
            holders.Insert(toPosition, holder);
            Renumber();
            SyncChildren();
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> recyclerViews = new List<RecyclerView>();

            protected Adapter() { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;

            public void NotifyDataSetChanged() { foreach (var r in recyclerViews.ToArray()) r.Relayout(); }
            public void NotifyItemInserted(int position) { foreach (var r in recyclerViews.ToArray()) r.ItemInserted(position); }
            public void NotifyItemRemoved(int position) { foreach (var r in recyclerViews.ToArray()) r.ItemRemoved(position); }
            public void NotifyItemMoved(int fromPosition, int toPosition) { foreach (var r in recyclerViews.ToArray()) r.ItemMoved(fromPosition, toPosition); }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal int position = NoPosition;

            protected ViewHolder(View itemView)
            {
                if (itemView == null) throw new Java.Lang.IllegalArgumentException("itemView may not be null");
                ItemView = itemView;
            }

            public View ItemView { get; set; }
            public int ItemViewType { get; internal set; }
            public int AdapterPosition => position;
            public int LayoutPosition => position;
            public int Position => position;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView recyclerView;

            protected LayoutManager() { }

            // All rows are laid out (see LinearLayoutManager), so there is nothing to scroll to.
            public virtual void ScrollToPosition(int position) { }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            protected ItemDecoration() { }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }

        /// <summary>
        /// reverseLayout is ignored here, so rows always run first to last, unlike the real
        /// LinearLayoutManager, which lays them out from the end when it is true.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; }

        public int Orientation { get; set; }

        // All rows are laid out, so all are visible.
        public int FindFirstVisibleItemPosition() => (recyclerView?.holders.Count ?? 0) > 0 ? 0 : RecyclerView.NoPosition;
        public int FindLastVisibleItemPosition() => (recyclerView?.holders.Count ?? 0) - 1;
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        /// <summary>
        /// Draws nothing in this stub, unlike the real class, which draws the theme's list divider
        /// between rows.
        /// </summary>
        public DividerItemDecoration(Context context, int orientation) { }
    }

    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1;
        public const int Down = 2;
        internal readonly Callback callback;

        public ItemTouchHelper(Callback callback) { this.callback = callback; }

        public void AttachToRecyclerView(RecyclerView recyclerView) => recyclerView.touchHelper = this;

        // A drag the app starts from a handle; the device's drag command carries it out.
        public void StartDrag(RecyclerView.ViewHolder viewHolder) { }

        // The drag gesture: the row moves one place at a time towards to, while the callback allows each move.
        internal int Drag(RecyclerView recyclerView, int from, int to)
        {
            int at = from;
            while (at != to)
            {
                int next = at + Math.Sign(to - at);
                if (!callback.OnMove(recyclerView, recyclerView.holders[at], recyclerView.holders[next])) break;
                at = next;
            }
            return at;
        }

        public abstract class Callback : Java.Lang.Object
        {
            protected Callback() { }

            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            // The directions of the idle (0), swipe (1) and drag (2) states, a byte each, as makeFlag puts them.
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => (swipeFlags | dragFlags) | swipeFlags << 8 | dragFlags << 16;
        }
    }
}
