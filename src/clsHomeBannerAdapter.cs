using System.Collections.Generic;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

namespace CALDAVIO
{
    public class clsHomeBannerAdapter : PagerAdapter
    {
        public clsHomeBannerAdapter(Fragment context, List<Homebg> values)
        {
        }

        public override int Count
        {
            get { return 0; }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return false;
        }
    }
}
