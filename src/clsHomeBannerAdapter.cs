/*
 * Pages the home background images in a ViewPager. Each page is a new ImageView stretched to fill
 * the page, and Glide loads the Homebg image URL into it with disk caching of both source and
 * transformed data. The view itself serves as the page key, so DestroyItem only has to remove it
 * from the container.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;

namespace CALDAVIO
{
    public class clsHomeBannerAdapter : PagerAdapter
    {
        private Fragment context;
        private List<Homebg> values;

        public clsHomeBannerAdapter(Fragment context, List<Homebg> values)
        {
            this.context = context;
            this.values = values;
        }

        public override int Count
        {
            // A null list gives zero pages instead of throwing.
            get { return values == null ? 0 : values.Count; }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            // InstantiateItem returns the view as its own key, so a page matches only the view
            // made for it.
            return view == @object;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            ImageView imageView = new ImageView(container.Context);
            imageView.SetScaleType(ImageView.ScaleType.FitXy);

            Glide.With(context).
            Load(values[position].image).
            Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.All)).
            Into(imageView);

            container.AddView(imageView);
            return imageView;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView(@object as View);
        }
    }
}
