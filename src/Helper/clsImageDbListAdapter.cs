/*
 * Builds list cells for image search results. Each cell shows an ImageDB entry's keywords and
 * loads its file name with Glide, or shows a bundled placeholder drawable when the name is empty.
 * The fragment supplies the inflater and the activity that Glide binds the load to.
 */
using System;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;
using AndroidX.RecyclerView;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using CALDAVIO.Fragments;
using Bumptech.Glide;
using Bumptech.Glide.Load.Resource.Drawable;

namespace CALDAVIO.Helper
{
    class clsImageDbListAdapter : BaseAdapter
    {
        Fragment context;
        string base_url = "";
        List<ImageDB> values;

        public clsImageDbListAdapter(Fragment context, List<ImageDB> values, string url)
            : base()
        {
            this.context = context;
            this.values = values;
            base_url = url;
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
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                // A recycled row keeps the previous item's content, so every field below is set on
                // every call to overwrite it.
                RelativeLayout view = (convertView ?? context.Activity.LayoutInflater.Inflate(Resource.Layout.custom_view_image, parent, false)) as RelativeLayout;
                view.FindViewById<TextView>(Resource.Id.imageKeyWords).Text = values[position].keywords;

                // A null or empty file name shows the bundled drawable, which also replaces any
                // image left in a reused row.
                if (!string.IsNullOrEmpty(values[position].imageFileName))
                {
                    try
                    {
                        // Disk and memory caching are both off, so each bind fetches the image
                        // again. Exceptions from this load are swallowed so the keywords still
                        // show.
                        Glide.With(context.Activity).Load(values[position].imageFileName).Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None)).Apply(RequestOptions.SkipMemoryCacheOf(true)).Transition(DrawableTransitionOptions.WithCrossFade()).Into(view.FindViewById<ImageView>(Resource.Id.imageViewFlyer));
                    }
                    catch (Exception ex)
                    {

                    }
                }
                else
                    view.FindViewById<ImageView>(Resource.Id.imageViewFlyer).SetImageResource(Resource.Drawable.caldavio_ad);
                return view;
            }
            catch (Exception ex)
            {
                return null;
            }


        }
    }
}
