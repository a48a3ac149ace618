using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace CALDAVIO
{
    public class clsTimezoneAdapter : BaseAdapter
    {
        public clsTimezoneAdapter(Fragment context, List<clsTimezone> values)
        {
        }

        public override int Count
        {
            get { return 0; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return null;
        }
    }
}
