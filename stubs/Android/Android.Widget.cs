// Stand-in for Mono.Android's Android.Widget: text, buttons, images, layouts, adapter views and adapters, Filter and Toast.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        // Toasts shown, in order (the device prints and clears them).
        internal static readonly List<Toast> Shown = new List<Toast>();
        internal readonly string Text;
        Toast(string text) { Text = text; }

        /// <summary>
        /// Context and duration are ignored here; Show records the toast instead of displaying it.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() { lock (Shown) Shown.Add(this); }
    }

    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        // Like setText, every set tells the text watchers.
        public string Text
        {
            get => text;
            set { text = value ?? ""; AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(text))); }
        }
        public string Hint { get; set; }
        public GravityFlags Gravity { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public Typeface Typeface { get; set; }

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>
        /// SetHeight and SetTextColor change nothing here.
        /// </summary>
        public void SetHeight(int pixels) { }
        public void SetTextColor(Color color) { }
        // The text size in pixels, as the last SetTextSize gave it (0 before any).
        public float TextSize { get; private set; }
        /// <summary>
        /// Android starts from the theme's default text size instead of 0.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, Context?.Resources?.DisplayMetrics ?? new DisplayMetrics());
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

        // The keyboard's action key (Search, Done...) on this field; false when nobody handled it.
        internal bool PerformEditorAction(ImeAction action)
        {
            var h = EditorAction;
            if (h == null) return false;
            var e = new EditorActionEventArgs(true, action);
            h(this, e);
            return e.Handled;
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId) { Handled = handled; ActionId = actionId; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        internal Bitmap ImageBitmap;
        internal int ImageResource;
        internal Android.Net.Uri ImageUri;

        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        // Each setter replaces whatever image was set before.
        public void SetImageBitmap(Bitmap bm) { Clear(); ImageBitmap = bm; }
        /// <summary>
        /// Only a BitmapDrawable leaves an image here; any other drawable clears it, while Android
        /// displays any Drawable.
        /// </summary>
        public void SetImageDrawable(Drawable drawable) { Clear(); ImageBitmap = (drawable as BitmapDrawable)?.Bitmap; }
        public void SetImageResource(int resId) { Clear(); ImageResource = resId; }
        public void SetImageURI(Android.Net.Uri uri) { Clear(); ImageUri = uri; }
        /// <summary>
        /// The scale type is ignored here.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }
        void Clear() { ImageBitmap = null; ImageResource = 0; ImageUri = null; }

        public sealed class ScaleType : Java.Lang.Object
        {
            readonly string name;
            ScaleType(string name) { this.name = name; }
            public static ScaleType Center { get; } = new ScaleType("CENTER");
            public static ScaleType CenterInside { get; } = new ScaleType("CENTER_INSIDE");
            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
            public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");
            public override string ToString() => name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    /// <summary>
    /// Children get plain MarginLayoutParams here, not RelativeLayout.LayoutParams as on Android.
    /// </summary>
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>
    /// Children get plain MarginLayoutParams here, not FrameLayout.LayoutParams as on Android.
    /// </summary>
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public interface IFilterable : IJavaObject
    {
        Filter Filter { get; }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        IAdapter adapter;
        bool selectionReported;

        public AdapterView(Context context) : base(context) { }
        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        // The adapter whatever its interface; rows come from its GetView (the device builds them).
        // As on Android, a spinner reports its selection on the layout after an adapter is set.
        internal IAdapter RawAdapter
        {
            get => adapter;
            set
            {
                adapter = value;
                SelectedItemPosition = value != null && value.Count > 0 ? 0 : InvalidPosition;
                selectionReported = false;
                if (this is AbsSpinner && SelectedItemPosition >= 0)
                    Android.OS.MainThread.Post(() => { if (!selectionReported && adapter == value) SelectItem(SelectedItemPosition, null, true); });
            }
        }

        public int SelectedItemPosition { get; private set; } = InvalidPosition;

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal bool PerformItemClick(View view, int position)
        {
            var h = ItemClick;
            if (h == null) return false;
            h(this, new ItemClickEventArgs(this, view, position, adapter?.GetItemId(position) ?? position));
            return true;
        }

        // Selects a row. The listener hears of a change once the selection has been reported (forced: now).
        internal void SelectItem(int position, View view, bool force)
        {
            bool changed = position != SelectedItemPosition;
            SelectedItemPosition = position;
            if (!force && (!changed || !selectionReported)) return;
            selectionReported = true;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, adapter?.GetItemId(position) ?? position));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        public AdapterView(Context context) : base(context) { }
        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public T Adapter { get => (T)RawAdapter; set => RawAdapter = value; }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        public AbsListView(Context context) : base(context) { }
        public AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool FastScrollEnabled { get; set; }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Column width is ignored here.
        /// </summary>
        public void SetColumnWidth(int columnWidth) { }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        public AbsSpinner(Context context) : base(context) { }
        public AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Any listener call happens at once on the calling thread, where Android reports a changed
        /// selection on the next layout.
        /// </summary>
        public void SetSelection(int position) => SelectItem(position, null, false);
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        // Raised by NotifyDataSetChanged (the device rebuilds the rows).
        internal event EventHandler DataSetChanged;

        public BaseAdapter() { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    // Rows are the given layout (its root TextView, or the TextView with id Text1) showing the item's text.
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        int dropDownResource;
        readonly IList items;

        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, new List<object>()) { }
        internal ArrayAdapter(Context context, int resource, IList items) { this.context = context; this.resource = resource; this.items = items; }

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId) =>
            new ArrayAdapter(context, textViewResId, (IList)(ResourceTable.StringArray(textArrayResId)?.ToList()
                ?? throw new Resources.NotFoundException("Array resource ID #0x" + textArrayResId.ToString("x"))));

        public void SetDropDownViewResource(int resource) => dropDownResource = resource;

        public override int Count => items.Count;
        public override long GetItemId(int position) => position;
        public override Java.Lang.Object GetItem(int position) =>
            items[position] switch { null => null, Java.Lang.Object o => o, var o => new Java.Lang.String(o.ToString()) };
        public override View GetView(int position, View convertView, ViewGroup parent) => Row(position, convertView, parent, resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) =>
            Row(position, convertView, parent, dropDownResource != 0 ? dropDownResource : resource);

        View Row(int position, View convertView, ViewGroup parent, int layout)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(layout, parent, false);
            var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
            text.Text = items[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
            : base(context, textViewResourceId, objects as IList ?? objects.ToList()) { }
    }

    // Filtering runs at once on the calling thread: PerformFiltering, then PublishResults.
    public abstract class Filter : Java.Lang.Object
    {
        public Filter() { }
        protected abstract FilterResults PerformFiltering(ICharSequence constraint);
        protected abstract void PublishResults(ICharSequence constraint, FilterResults results);

        /// <summary>
        /// Both steps run synchronously here, where Android runs PerformFiltering on a worker
        /// thread and PublishResults later on the UI thread.
        /// </summary>
        public void InvokeFilter(ICharSequence constraint) => PublishResults(constraint, PerformFiltering(constraint));
        public void InvokeFilter(string constraint) => InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint));

        public class FilterResults : Java.Lang.Object
        {
            public FilterResults() { }
            public int Count { get; set; }
            public Java.Lang.Object Values { get; set; }
        }
    }
}
