/*
 * GetView reuses a recycled row when the list offers one; otherwise it inflates the platform's
 * one-line list layout. It then writes the entry's DisplayName into that layout's text view.
 * GetItem and GetItemId both return the position rather than the clsTimezone, so the entry has to
 * be looked up in values by position.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace CALDAVIO
{
    /// <summary>
    /// The time zone list: a row a clsTimezone, showing its DisplayName; positions are the list's.
    /// </summary>
    public class clsTimezoneAdapter : BaseAdapter
    {
        Fragment context;
        List<clsTimezone> values;

        public clsTimezoneAdapter(Fragment context, List<clsTimezone> values)
        {
            this.context = context;
            this.values = values;
        }

        public override int Count
        {
            // A null list throws here, so the adapter must be given a list.
            get { return values.Count; }
        }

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
            View row = convertView ?? context.Activity.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);
            row.FindViewById<TextView>(Android.Resource.Id.Text1).Text = values[position].DisplayName;
            return row;
        }
    }
}
