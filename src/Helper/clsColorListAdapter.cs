/*
 * Supplies swatch rows for a list of colors shown inside a fragment. Each row reuses or inflates
 * the colorcustom layout and paints its card with the hex code of the matching clsColor. Count
 * follows the list given to the constructor.
 */
using System;
using System.Collections.Generic;
using AndroidX.CardView.Widget;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using Android.App;
using Android.OS;
using Android.Media;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.Views;
using CALDAVIO.Activities;
using CALDAVIO.Fragments;
using Android.Security.Keystore;

namespace CALDAVIO.Helper
{
    class clsColorListAdapter : BaseAdapter
    {
        Fragment context;
        /// <summary>
        /// Kept by reference, so Count and GetView read the caller's list as it stands at each
        /// call.
        /// </summary>
        List<clsColor> values;

        public clsColorListAdapter(Fragment context, System.Collections.Generic.List<clsColor> values)
            : base()
        {
            this.context = context;
            this.values = values;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            get { return values.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position boxed as a Java object, not the clsColor at that position.
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                // A recycled row is reused as is. Otherwise a new one is inflated through the
                // fragment's activity, which needs the fragment to be attached.
                LinearLayout view = (convertView ?? context.Activity.LayoutInflater.Inflate(Resource.Layout.colorcustom, parent, false)) as LinearLayout;
                AndroidX.CardView.Widget.CardView crdView = view.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.ccCCardView);
                // ParseColor accepts forms such as #RRGGBB or #AARRGGBB. A malformed code throws
                // and lands in the catch, which returns null for this row.
                Android.Graphics.Color clr = Android.Graphics.Color.ParseColor(values[position].colorHexCode);
                crdView.SetCardBackgroundColor(clr);
                return view;
            }
            catch (Exception ex)
            {
                return null;
            }


        }
    }
}
