/*
 * Adapter that fills layout_sport_image_data rows with each Sport's name and image. The image is
 * loaded by Glide from the Sport's URL, or set to default_logo when no URL is given. It keeps the
 * list reference it was given, and Count follows that list.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Load.Resource.Drawable;
using Bumptech.Glide.Request;
using Bumptech.Glide.Util;

namespace CALDAVIO
{
    public class clsSelectSportsAdapter : BaseAdapter
    {
        private AndroidX.Fragment.App.Fragment context;
        private List<Sport> values;
        public override int Count
        {
            get
            {
                return values.Count;
            }
        }

        public clsSelectSportsAdapter(AndroidX.Fragment.App.Fragment context, List<Sport> values)
        {
            this.context = context;
            this.values = values;
        }

        /// <summary>
        /// GetItem and GetItemId return the position, not the Sport.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Reuses convertView when given. The as cast yields null for a view that is not a
        /// RelativeLayout; the next line then throws, and the catch returns null for that row.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                RelativeLayout rl = ((convertView ?? context.Activity.LayoutInflater.Inflate(Resource.Layout.layout_sport_image_data, parent, false)) as RelativeLayout);
                rl.FindViewById<TextView>(Resource.Id.tv_league_name).Text = values[position].name;
                if (!string.IsNullOrEmpty(values[position].image))
                {
                    // Glide skips both the disk and memory caches, so every bind fetches the image
                    // again. poster_bg1 shows while loading, default_logo shows on error, and the
                    // image fades in.
                    Glide.With(context.Activity).
                    Load(values[position].image).
                    Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None)).
                    Apply(RequestOptions.SkipMemoryCacheOf(true)).
                    Transition(DrawableTransitionOptions.WithCrossFade()).
                    Error(Resource.Drawable.default_logo).
                    Placeholder(Resource.Drawable.poster_bg1).
                    Into(rl.FindViewById<ImageView>(Resource.Id.iv_league_img));
                }
                else
                {
                    // With an empty or null URL the default logo is set directly, which also
                    // replaces any image left on a reused row.
                    rl.FindViewById<ImageView>(Resource.Id.iv_league_img).SetImageResource(Resource.Drawable.default_logo);
                }
                return rl;
            }
            catch
            {
                return null;
            }

        }

    }
}
