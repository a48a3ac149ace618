// Stand-in for Glide (Xamarin.Android.Glide): Glide.With(...).Load(url)...Into(imageView). A request records its
// URL and drawables for the target ImageView and shows the placeholder; on the device's main loop the URL is then
// downloaded (HttpClient), decoded and set into the view (the error drawable when that fails).
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Widget;
using AndroidX.Fragment.App;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;

namespace Bumptech.Glide
{
    public class Glide : Java.Lang.Object
    {
        public static RequestManager With(FragmentActivity activity) => new RequestManager();
        public static RequestManager With(Fragment fragment) => new RequestManager();

        // The last request made into each ImageView (what a loader would fetch for it).
        internal static readonly ConditionalWeakTable<ImageView, RequestBuilder> Requests = new ConditionalWeakTable<ImageView, RequestBuilder>();

        internal static RequestBuilder RequestFor(ImageView view) => Requests.TryGetValue(view, out var r) ? r : null;

        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        // Fetches the request's image off the main thread and sets it into the view on the main loop, unless a
        // later request has replaced it meanwhile. The download counts as an operation of the main loop.
        internal static void Fetch(RequestBuilder request, ImageView view)
        {
            var loop = Android.OS.MainThread.Context;
            if (loop == null) return;
            loop.OperationStarted();
            Task.Run(async () =>
            {
                Android.Graphics.Bitmap bitmap = null;
                try
                {
                    byte[] data = await http.GetByteArrayAsync(request.Url);
                    bitmap = Android.Graphics.BitmapFactory.DecodeByteArray(data, 0, data.Length);
                }
                catch (Exception) { }
                loop.Post(_ =>
                {
                    if (RequestFor(view) != request) return;
                    if (bitmap != null) view.SetImageBitmap(bitmap);
                    else if (request.ErrorId != 0) view.SetImageResource(request.ErrorId);
                }, null);
                loop.OperationCompleted();
            });
        }
    }

    public class RequestManager : Java.Lang.Object
    {
        internal RequestManager() { }

        public RequestBuilder Load(string @string) => new RequestBuilder(@string);
    }

    public abstract class TransitionOptions : Java.Lang.Object
    {
    }

    public class RequestBuilder : BaseRequestOptions
    {
        internal RequestBuilder(string url) { Url = url; }

        internal string Url { get; }
        internal int PlaceholderId { get; private set; }
        internal int ErrorId { get; private set; }

        public RequestBuilder Apply(BaseRequestOptions requestOptions) => this;
        public RequestBuilder Error(int resourceId) { ErrorId = resourceId; return this; }
        public RequestBuilder Placeholder(int resourceId) { PlaceholderId = resourceId; return this; }
        public RequestBuilder Transition(TransitionOptions transitionOptions) => this;

        public ViewTarget Into(ImageView view)
        {
            if (view == null) throw new Java.Lang.IllegalArgumentException("You must pass in a non null View");
            Glide.Requests.AddOrUpdate(view, this);
            if (PlaceholderId != 0) view.SetImageResource(PlaceholderId);
            Glide.Fetch(this, view);
            return new ViewTarget();
        }
    }
}

namespace Bumptech.Glide.Request
{
    // Caching and scaling options change nothing here: the image is fetched each time and not drawn.
    public abstract class BaseRequestOptions : Java.Lang.Object { }

    public class RequestOptions : BaseRequestOptions
    {
        public RequestOptions() { }

        public RequestOptions CenterInside() => this;
        public static RequestOptions DiskCacheStrategyOf(DiskCacheStrategy diskCacheStrategy) => new RequestOptions();
        public static RequestOptions SkipMemoryCacheOf(bool skipMemoryCache) => new RequestOptions();
    }
}

namespace Bumptech.Glide.Request.Target
{
    public class ViewTarget : Java.Lang.Object
    {
        internal ViewTarget() { }
    }
}

namespace Bumptech.Glide.Load.Engine
{
    public abstract class DiskCacheStrategy : Java.Lang.Object
    {
        readonly string name;
        DiskCacheStrategy(string name) { this.name = name; }

        sealed class Named : DiskCacheStrategy { public Named(string name) : base(name) { } }

        public static DiskCacheStrategy All { get; } = new Named("ALL");
        public static DiskCacheStrategy None { get; } = new Named("NONE");

        public override string ToString() => name;
    }
}

namespace Bumptech.Glide.Load.Resource.Drawable
{
    public class DrawableTransitionOptions : TransitionOptions
    {
        public static DrawableTransitionOptions WithCrossFade() => new DrawableTransitionOptions();
    }
}

namespace Bumptech.Glide.Util
{
    // `using Bumptech.Glide.Util;` appears in the app without any type of it being used.
    public static class NamespacePlaceholder { }
}
