/*
 * Binds push notifications into one card layout showing title, description and time. The time
 * string is parsed, moved back an hour, treated as UTC, and converted to the device zone, or to a
 * saved zone id when one is stored. It is then shown as month-day-year over a 12-hour time with an
 * AM or PM marker.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using CALDAVIO.Fragments;

namespace CALDAVIO.Helper
{
    public class clsPushNotificationAdapter : RecyclerView.Adapter
    {
        Fragment context;
        List<PushNotifications> values;

        /// <summary>
        /// Keeps the list by reference, so ItemCount and each bind read it as it is now.
        /// </summary>
        public clsPushNotificationAdapter(Fragment context, List<PushNotifications> values)
        {
            this.context = context;
            this.values = values;
        }

        public override int ItemCount => values.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ((PushNotificationViewHolder)holder).tv_title.Text = values[position].title;
            ((PushNotificationViewHolder)holder).tv_description.Text = values[position].description;

            TimeZoneInfo localZone = TimeZoneInfo.Local;
            // pushDateTime is server time, UTC+1: an hour is subtracted before it is treated as UTC,
            // whether or not the device zone is in DST.
            bool isDayLightSavingActive = localZone.IsDaylightSavingTime(DateTime.Now);
            DateTime eventUTCDateTime;

            if (isDayLightSavingActive)
            {
                // pushDateTime must match "yyyy-MM-dd HH:mm:ss" or ParseExact throws. A value of
                // 14:30:00 becomes 13:30 UTC, and shows as 02:30:PM on a device at UTC+1.
                eventUTCDateTime = TimeZoneInfo.ConvertTime(DateTime.ParseExact(values[position].pushDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).AddHours(-1), TimeZoneInfo.Utc, TimeZoneInfo.Local);
            }
            else
            {
                eventUTCDateTime = TimeZoneInfo.ConvertTime(DateTime.ParseExact(values[position].pushDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).AddHours(-1), TimeZoneInfo.Utc, TimeZoneInfo.Local);
            }


            // A saved zone id replaces the device zone. An id not known on the device throws.
            if (!string.IsNullOrEmpty(clsCommon.GetString(clsCommon.TimezoneId)))
            {
                if (isDayLightSavingActive)
                {
                    eventUTCDateTime = TimeZoneInfo.ConvertTime(DateTime.ParseExact(values[position].pushDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).AddHours(-1),
                                                                   TimeZoneInfo.Utc,
                                                                   TimeZoneInfo.FindSystemTimeZoneById(clsCommon.GetString(clsCommon.TimezoneId)));
                }
                else
                {
                    eventUTCDateTime = TimeZoneInfo.ConvertTime(DateTime.ParseExact(values[position].pushDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).AddHours(-1),
                                                                  TimeZoneInfo.Utc,
                                                                  TimeZoneInfo.FindSystemTimeZoneById(clsCommon.GetString(clsCommon.TimezoneId)));
                }
            }

            ((PushNotificationViewHolder)holder).tv_pushDateTime.Text = eventUTCDateTime.ToString("MM-dd-yyyy\nhh:mm:tt");

        }
        

        /// <summary>
        /// Every row uses the same card layout, whatever viewType is.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            LayoutInflater inflater = LayoutInflater.From(parent.Context);

     
            ViewGroup view = (ViewGroup)inflater.Inflate(Resource.Layout.CardView_PushNotification, parent, false);
            PushNotificationViewHolder vh = new PushNotificationViewHolder(view);
            return vh;
            
        }

        /// <summary>
        /// Looks up the three text views once, when the holder is made.
        /// </summary>
        internal class PushNotificationViewHolder : RecyclerView.ViewHolder
        {
            public TextView tv_title;
            public TextView tv_description;
            public TextView tv_pushDateTime;

            public PushNotificationViewHolder(View itemView) : base(itemView)
            {
                tv_title = itemView.FindViewById<TextView>(Resource.Id.tv_title);
                tv_description = itemView.FindViewById<TextView>(Resource.Id.tv_description);
                tv_pushDateTime = itemView.FindViewById<TextView>(Resource.Id.tv_push_dateTime);
            }
        }
    }
}
