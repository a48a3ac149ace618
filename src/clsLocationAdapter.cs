/*
 * Binds a list of AddLocation entries to an Android list view: Count comes from the list, and each
 * row inflates lv_location through the owning fragment's activity and shows that entry's name.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using CALDAVIO.Helper;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Util;
using Java.Lang;

namespace CALDAVIO
{
    public class clsLocationAdapter : BaseAdapter
    {
        public override int Count
        {
           get { return values.Count;
            }
        }
        Fragment context;
        List<AddLocation> values;
        /// <summary>
        /// Public, and created empty by the constructor.
        /// </summary>
        public SparseBooleanArray mSelectedItemsIds;
        public clsLocationAdapter(Fragment context,
                                List<AddLocation> values)
        {
             this.context = context;
             this.values = values;
            mSelectedItemsIds = new SparseBooleanArray();
        }
        /// <summary>
        /// Returns the position itself, converted to a Java object, rather than the AddLocation at
        /// that index.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        { 
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
             // A recycled convertView is reused as it is, so only the text below is refreshed.
             // Inflating needs the fragment to be attached to an activity.
             var view = convertView ?? context.Activity.LayoutInflater.Inflate(Resource.Layout.lv_location, parent, false);
             var textname = view.FindViewById<TextView>(Resource.Id.location_tv);
             textname.Text = values[position].name; 
           

            // The cast throws if the row's root view is not a LinearLayout.
            return (LinearLayout)view;
        }

       
    }
}
