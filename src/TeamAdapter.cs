/*
 * Adapter that shows each Team's name in the platform's one-line list row, centred and in a dark
 * blue text colour. It keeps the list reference it was given, so changes to that list appear after
 * a data-change notification. GetItem and GetItemId both return the position itself, not the Team.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using Java.Lang;
using AndroidX.Fragment.App;
using Android.Views;
using AndroidX.AppCompat.App;

namespace CALDAVIO
{
    public class TeamAdapter : BaseAdapter, ISpinnerAdapter
    {
        private List<Team> lstTeam;
        private AndroidX.Fragment.App.Fragment context;

        public TeamAdapter(AndroidX.Fragment.App.Fragment _context, List<Team> values)
        {
            lstTeam = values;
            context = _context;
        }

        public override int Count
        {
            get { return lstTeam.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }
      

        /// <summary>
        /// Reuses convertView when one is given, otherwise inflates the simple one-line row. The
        /// row height is set to 90 pixels, and if there is no text1 view the row is returned
        /// unfilled.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            LayoutInflater inflater = LayoutInflater.From(context.Activity);

            View view = convertView ?? inflater.Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);
            TextView textView = view.FindViewById<TextView>(Android.Resource.Id.Text1);

            if (textView != null)
            {
                textView.SetHeight(90);
                textView.Gravity = GravityFlags.Center;
                textView.SetTextColor(Android.Graphics.Color.Argb(255, 25, 37, 95));
                textView.Text = lstTeam[position].name;
            }

            return view;
        }
    }
}
