/*
 * Each row is a bare ImageView made in OnCreateViewHolder, with no layout file. OnBindViewHolder
 * has Glide load the row's backgroundImage into that view, showing default_background if the load
 * fails. The click handler is wired once, when the holder is created, and reads the holder's
 * position at tap time.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;

namespace CALDAVIO
{
    /// <summary>
    /// The horizontal strip of server backgrounds on the template screens: one thumbnail of
    /// backgroundImage a row; a tap raises ItemClick with the row's position in values.
    /// </summary>
    public class clsScheduleDetailsBackgroundAdapter : RecyclerView.Adapter
    {
        public event EventHandler<int> ItemClick;
        Fragment context;
        List<FlyerBackground> values;

        public clsScheduleDetailsBackgroundAdapter(Fragment context, List<FlyerBackground> values)
        {
            this.context = context;
            this.values = values;
        }

        /// <summary>
        /// The list must not be null here, unlike the home banner adapter, which counts a null list
        /// as zero.
        /// </summary>
        public override int ItemCount => values.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            Glide.With(context.Activity).Load(values[position].backgroundImage).Error(Resource.Drawable.default_background).Into((ImageView)holder.ItemView);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new BackgroundViewHolder(new ImageView(parent.Context), this);
        }

        class BackgroundViewHolder : RecyclerView.ViewHolder
        {
            public BackgroundViewHolder(View itemView, clsScheduleDetailsBackgroundAdapter adapter) : base(itemView)
            {
                // Position is read when the tap happens, so a recycled holder reports the row it
                // shows now, not the row it was created for.
                itemView.Click += (sender, e) => adapter.ItemClick?.Invoke(adapter, Position);
            }
        }
    }
}
