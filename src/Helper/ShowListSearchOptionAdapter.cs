/*
 * Shows a list of teams by name and logo, and narrows it by search text. ListSearchFilter matches
 * names against _originalData and wraps each matching Team in a JavaHolder through ToJavaObject,
 * so it can travel inside Android's FilterResults. PublishResults unwraps them with ToNetObject
 * into a new _items list and redraws. Rows always read _items, so the display shows the last
 * filter result while _originalData keeps the full set. Taps go from the view holder through
 * OnClick to the ItemClick event with the row position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Resource.Drawable;
using Bumptech.Glide.Request;

namespace CALDAVIO.Helper
{
    public class ShowListSearchOptionAdapter : RecyclerView.Adapter, IFilterable
    {
        /// <summary>
        /// List shown now. PublishResults replaces it with a new list after each filter run.
        /// </summary>
        public List<Team> _items;
        /// <summary>
        /// Full list the filter searches. setSearchData sets it, and if it is still null at the
        /// first filter run it takes the same list object as _items.
        /// </summary>
        public List<Team> _originalData;

        Fragment context;

        public event EventHandler<int> ItemClick;
        public ShowListSearchOptionAdapter(Fragment context, List<Team> names)
        {
            _items = names;
            Filter = new ListSearchFilter(this);

            this.context = context;

        }

        public void setSearchData(List<Team> list)
        {
            _originalData = list;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item, parent, false);
            // OnClick is handed to the holder so a tap on any row raises ItemClick.
            PhotoViewHolder vh = new PhotoViewHolder(row, OnClick);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            PhotoViewHolder vh = holder as PhotoViewHolder;
            // position indexes the filtered list, not _originalData.
            vh.tv_list_name.Text = _items[position].name;
            vh.iv_logo.Visibility = ViewStates.Visible;

            if (!string.IsNullOrEmpty(_items[position].image))
            {
                var options = new RequestOptions().CenterInside();
                // Glide fits the image inside the view. It shows image_placeholder while loading
                // and imageNA if the load fails.
                Glide.With(context.Activity).Load(_items[position].image).Apply(options).Transition(DrawableTransitionOptions.WithCrossFade()).Error(Resource.Drawable.imageNA).Placeholder(Resource.Drawable.image_placeholder).Into(vh.iv_logo);
            }
            else
            {
                // A row with no image at position 0 hides its logo, and other positions show the
                // imageNA placeholder. A recycled view is made visible again above on each bind.
                if (position == 0)
                {
                    vh.iv_logo.Visibility = ViewStates.Invisible;
                }
                else
                {
                    vh.iv_logo.SetImageResource(Resource.Drawable.imageNA);
                }

            }
        }

        public override int ItemCount => _items.Count;

        public Filter Filter { get; private set; }

        private void OnClick(int position)
        {
            if (ItemClick != null)
                ItemClick(this, position);
        }
        public class PhotoViewHolder : RecyclerView.ViewHolder
        {
            public TextView tv_list_name { get; private set; }
            public ImageView iv_logo { get; private set; }
            public PhotoViewHolder(View itemView, Action<int> listener) : base(itemView)
            {
                tv_list_name = itemView.FindViewById<TextView>(Resource.Id.tv_listname);
                iv_logo = itemView.FindViewById<ImageView>(Resource.Id.iv_logo);

                // Position is read when the tap happens, so a recycled view reports the row it
                // shows now.
                itemView.Click += (sender, e) => listener(Position);
            }
        }
    }

    public class ListSearchFilter : Filter
    {
        readonly ShowListSearchOptionAdapter _adapter;

        public ListSearchFilter(ShowListSearchOptionAdapter adapter)
        {
            _adapter = adapter;

        }

        /// <summary>
        /// A team matches when its lowered name contains the lowered constraint: "ARS" matches
        /// "Arsenal" because "arsenal" contains "ars". Teams with a null name never match, and an
        /// empty source gives an empty result.
        /// </summary>
        protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
        {
            FilterResults results = new FilterResults();
            List<Team> teams = new List<Team>();

            // Before any setSearchData call, the displayed list becomes the source. PublishResults
            // later assigns a new list to _items, so this reference keeps the full set.
            if (_adapter._originalData == null)
                _adapter._originalData = _adapter._items;

            // A null constraint, as when the search text is cleared, matches every named team.
            if (constraint == null)
                constraint = new Java.Lang.String("");

            if (_adapter._originalData != null && _adapter._originalData.Any())
            {
                foreach (var item in _adapter._originalData)
                {
                    if (item.name != null && item.name.ToLower().Contains(constraint.ToString().ToLower()))
                        teams.Add(item);
                }
            }

            // Team objects cannot go into FilterResults directly, so each is wrapped in a
            // JavaHolder. Count is set to the number of matches.
            results.Values = Java.Lang.Object.FromArray(teams.Select(r => r.ToJavaObject()).ToArray());
            results.Count = teams.Count;

            constraint.Dispose();

            return results;
        }

        protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
        {
            // ToNetObject disposes each wrapper as it unwraps it, and the using block disposes the
            // array object.
            using (var values = results.Values)
                _adapter._items = values.ToArray<Java.Lang.Object>().Select(r => r.ToNetObject<Team>()).ToList();

            _adapter.NotifyDataSetChanged();

            // Don't do this and see GREF counts rising
            constraint?.Dispose();
            results.Dispose();
        }
    }

    public static class ObjectExtensions
    {
        // Convert Java Object back to a .NET Object
        public static TObject ToNetObject<TObject>(this Java.Lang.Object value)
        {
            // A null entry gives the default value of the type.
            if (value == null)
                return default(TObject);

            var jh = value as JavaHolder;
            // Only a JavaHolder carries a .NET instance, so any other Java object throws here.
            if (jh is null)
                throw new InvalidOperationException("Unable to convert to .NET object. Only Java.Lang.Object created with .ToJavaObject() can be converted.");

            try
            {
                return (TObject)jh.Instance;
            }
            finally
            {
                // The wrapper is disposed even when the cast throws, so a holder can be unwrapped
                // only once.
                value.Dispose();
            }
        }

        // Convert .NET object to a Java Object
        public static Java.Lang.Object ToJavaObject<TObject>(this TObject value)
        {
            // A null reference returns null instead of a wrapper. Value types are always wrapped,
            // even when the value is zero.
            if (object.Equals(value, default(TObject)) && !typeof(TObject).IsValueType)
                return null;

            var jh = new JavaHolder(value);
            return jh;
        }
    }


    /// <summary>
    /// Java object whose only payload is the .NET reference kept in Instance.
    /// </summary>
    public class JavaHolder : Java.Lang.Object
    {
        public readonly object Instance;
        public JavaHolder(object instance)
        {
            Instance = instance;
        }
    }
}
