/*
 * Fills an event list with two kinds of row: banner rows when isFormatted is "1", and fixture rows
 * with teams, league, date parts, a TV channel logo and a sport image. GetItemViewType picks the
 * kind, OnCreateViewHolder inflates the matching layout and OnBindViewHolder fills it. Every row
 * stores its position in its view Tag and shares ItemView_Click, which hands that position to the
 * owning fragment's RecyItemClicked. Fixture times are parsed from the server string, moved back
 * an hour, treated as UTC and shown in the device zone or a saved zone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Resource.Drawable;

namespace CALDAVIO.Helper
{
    public class clsEventListRecyAdapter : RecyclerView.Adapter
    {
        Fragment context;
        List<EventDetails> values;
        /// <summary>
        /// Left at 0, so normal rows use type 0 and banner rows use type 1. Both fields are public
        /// and writable, and GetItemViewType and OnCreateViewHolder compare against whatever they
        /// hold.
        /// </summary>
        public int TYPE_NORMAL;
        public int TYPE_SPECIAL = 1;

        /// <summary>
        /// The list is kept by reference, so ItemCount and each bind read its current contents.
        /// </summary>
        public clsEventListRecyAdapter(Fragment context, List<EventDetails> values)
        {
            this.context = context;
            this.values = values;
        }

        public override int ItemCount => values.Count;

        public override int GetItemViewType(int position)
        {
            // Only the exact string "1" gives a banner row. Null or any other value gives a normal
            // row.
            if (values[position].isFormatted == "1")
            {
                return TYPE_SPECIAL;
            }
            else
            {
                return TYPE_NORMAL;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder.ItemViewType == TYPE_SPECIAL)
            {
                if (!string.IsNullOrEmpty(values[position].bannerImg))
                {
                    // The banner is loaded only when a URL is present.
                    Glide.With(context).Load(values[position].bannerImg).Transition(DrawableTransitionOptions.WithCrossFade()).Into(((SpecialViewHolder)holder).iv_specialEventBanner);
                }

                // Removing the handler before adding it keeps one subscription on a recycled view,
                // and the tag is rewritten on every bind so a tap reports the row shown now.
                holder.ItemView.Click -= ItemView_Click;
                holder.ItemView.Click += ItemView_Click;
                holder.ItemView.Tag = position;

            }
            else if (holder.ItemViewType == TYPE_NORMAL)
            {
                ((NormalViewHolder)holder).tv_team1.Text = values[position].homeTeam;
                ((NormalViewHolder)holder).tv_team2.Text = values[position].awayTeam;
                ((NormalViewHolder)holder).tv_leaguename.Text = values[position].league_name;

                // fixture_date must match "yyyy-MM-dd HH:mm:ss" or ParseExact throws. A fixture at
                // 20:00:00 becomes 19:00 UTC once the hour is taken off, and shows as 21:00 on a
                // device at UTC+2.
                DateTime eventDateTime = TimeZoneInfo.ConvertTime(DateTime.ParseExact(values[position].fixture_date, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).AddHours(-1), TimeZoneInfo.Utc, TimeZoneInfo.Local);

                // A saved zone id replaces the device zone, using the same parse and one-hour
                // shift. An id the device does not know makes FindSystemTimeZoneById throw.
                if (!string.IsNullOrEmpty(clsCommon.GetString(clsCommon.TimezoneId)))
                {
                    eventDateTime = TimeZoneInfo.ConvertTime(DateTime.ParseExact(values[position].fixture_date, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).AddHours(-1),
                                                                    TimeZoneInfo.Utc,
                                                                    TimeZoneInfo.FindSystemTimeZoneById(clsCommon.GetString(clsCommon.TimezoneId)));
                }

                ((NormalViewHolder)holder).tv_date.Text = eventDateTime.ToString("dd");
                ((NormalViewHolder)holder).tv_month.Text = eventDateTime.ToString("MMM");
                ((NormalViewHolder)holder).tv_time.Text = eventDateTime.ToString("HH:mm");
                ((NormalViewHolder)holder).tv_day.Text = eventDateTime.ToString("ddd");

                // The ripple foreground is added only when a logo URL is present. Rows with no
                // logo clear what the recycled view showed before.
                if (!string.IsNullOrEmpty(values[position].tvChannelLogo))
                {
                    Glide.With(context).Load(values[position].tvChannelLogo).Transition(DrawableTransitionOptions.WithCrossFade()).Into(((NormalViewHolder)holder).iv_tv_channel_logo);
                    ((NormalViewHolder)holder).iv_tv_channel_logo.Foreground = ContextCompat.GetDrawable(context.Context, Resource.Drawable.ripple);
                }
                else
                {
                    ((NormalViewHolder)holder).iv_tv_channel_logo.SetImageDrawable(null);
                    ((NormalViewHolder)holder).iv_tv_channel_logo.Foreground = null;
                }

                if (!string.IsNullOrEmpty(values[position].sportImage))
                {
                    // The sport image is cleared when no URL is given, so a recycled view does not
                    // keep an old picture.
                    Glide.With(context).Load(values[position].sportImage).Transition(DrawableTransitionOptions.WithCrossFade()).Into(((NormalViewHolder)holder).iv_sports);
                }
                else
                {
                    ((NormalViewHolder)holder).iv_sports.SetImageDrawable(null);
                }

                holder.ItemView.Click -= ItemView_Click;
                holder.ItemView.Click += ItemView_Click;
                holder.ItemView.Tag = position;

            }
           
        }

        // The cast assumes the owning fragment is an EventListFragment.
        private void ItemView_Click(object sender, EventArgs e)
        {
            ((EventListFragment)context).RecyItemClicked(sender, Convert.ToInt32(((View)sender).Tag));
        }

        /// <summary>
        /// Inflates one layout per view type. Any type other than the two known ones falls back to
        /// the normal layout.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup viewGroup, int viewType)
        {
            LayoutInflater inflater = LayoutInflater.From(viewGroup.Context);

            if (viewType == TYPE_NORMAL)
            {
                ViewGroup view = (ViewGroup)inflater.Inflate(Resource.Layout.CardView_EventsNormal, viewGroup, false);
                NormalViewHolder vh = new NormalViewHolder(view);
                return vh;
            }
            else if (viewType == TYPE_SPECIAL)
            {
                ViewGroup view1 = (ViewGroup)inflater.Inflate(Resource.Layout.CardView_EventsSpecial, viewGroup, false);
                SpecialViewHolder vh = new SpecialViewHolder(view1);
                return vh;
            }
            ViewGroup view2 = (ViewGroup)inflater.Inflate(Resource.Layout.CardView_EventsNormal, viewGroup, false);
            NormalViewHolder vh2 = new NormalViewHolder(view2);
            return vh2;
        }

        /// <summary>
        /// Holds the banner image view of a banner row.
        /// </summary>
        internal class SpecialViewHolder : RecyclerView.ViewHolder
        {
            public ImageView iv_specialEventBanner;
            public SpecialViewHolder(View itemView) : base(itemView)
            {
                iv_specialEventBanner = itemView.FindViewById<ImageView>(Resource.Id.iv_banner);
            }
        }

        /// <summary>
        /// Looks up each view of a fixture row once, when the holder is made, so each bind only
        /// sets values.
        /// </summary>
        internal class NormalViewHolder : RecyclerView.ViewHolder
        {
            public TextView tv_team1;
            public TextView tv_team2;
            public TextView tv_leaguename;
            public TextView tv_date;
            public TextView tv_month;
            public TextView tv_time;
            public TextView tv_day;
            public ImageView iv_sports;
            public ImageView iv_tv_channel_logo;

            public NormalViewHolder(View itemView) : base(itemView)
            {
                tv_team1 = itemView.FindViewById<TextView>(Resource.Id.tv_team1);
                tv_team2 = itemView.FindViewById<TextView>(Resource.Id.tv_team2);
                tv_leaguename = itemView.FindViewById<TextView>(Resource.Id.tv_leaguename);
                tv_date = itemView.FindViewById<TextView>(Resource.Id.tv_date);
                tv_month = itemView.FindViewById<TextView>(Resource.Id.tv_month);
                tv_time = itemView.FindViewById<TextView>(Resource.Id.tv_time);
                tv_day = itemView.FindViewById<TextView>(Resource.Id.tv_day);
                iv_sports = itemView.FindViewById<ImageView>(Resource.Id.iv_sportImage);
                iv_tv_channel_logo = itemView.FindViewById<ImageView>(Resource.Id.iv_tv_channel_logo);

            }
        }
    }
}
