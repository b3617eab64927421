// Device stand-in: Glide image loading (a file, uri or http(s) url into a target), written from what the app calls.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Request.Target;

namespace Com.Bumptech.Glide
{
    public partial class Glide : Java.Lang.Object
    {
        public static RequestManager With(Context context) => new RequestManager(context);

        /// <summary>The framework's old fragments hold no context on the device; the load runs in the application's.</summary>
        public static RequestManager With(Android.App.Fragment fragment) => new RequestManager(Android.Device.Device.Application);
    }

    public partial class RequestManager : Java.Lang.Object
    {
        readonly Context _context;

        internal RequestManager(Context context)
        {
            _context = context;
        }

        public RequestBuilder Load(Java.Lang.Object model) => new RequestBuilder(_context, model);
    }

    /// <summary>Loads off the UI thread and hands the bitmap (as a BitmapDrawable), or the failure, to the target on the UI queue.</summary>
    public partial class RequestBuilder : Java.Lang.Object
    {
        static readonly HttpClient Http = new HttpClient();
        readonly Context _context;
        readonly Java.Lang.Object _model;
        RequestOptions _options;

        internal RequestBuilder(Context context, Java.Lang.Object model)
        {
            _context = context;
            _model = model;
        }

        public RequestBuilder Apply(RequestOptions options)
        {
            // Replaces any earlier options instead of merging them into the request, as Glide's
            // apply does.
            _options = options;
            return this;
        }

        public SimpleTarget Into(SimpleTarget target)
        {
            var model = _model?.ToString() ?? throw new ArgumentNullException("model");
            Task.Run(async () =>
            {
                Bitmap bitmap = null;
                try
                {
                    var uri = Android.Net.Uri.Parse(model);
                    using (var stream = uri.Scheme == "http" || uri.Scheme == "https" ? new MemoryStream(await Http.GetByteArrayAsync(model))
                           : uri.Scheme == null ? File.OpenRead(model) : _context.ContentResolver.OpenInputStream(uri))
                        bitmap = BitmapFactory.DecodeStream(stream);
                }
                catch (Exception e) when (e is IOException || e is HttpRequestException || e is UnauthorizedAccessException)
                {
                }
                Android.Device.Device.Post(() =>
                {
                    if (bitmap == null)
                        target.OnLoadFailed(_options?.ErrorPlaceholder);
                    else
                        target.OnResourceReady(new BitmapDrawable(_context.Resources, bitmap), null);
                });
            });
            return target;
        }
    }
}

namespace Com.Bumptech.Glide.Load
{
    public interface IKey
    {
    }
}

namespace Com.Bumptech.Glide.Load.Engine
{
    public partial class DiskCacheStrategy : Java.Lang.Object
    {
        public static DiskCacheStrategy Automatic { get; } = new DiskCacheStrategy();
    }
}

namespace Com.Bumptech.Glide.Signature
{
    public partial class ObjectKey : Java.Lang.Object, Com.Bumptech.Glide.Load.IKey
    {
        public ObjectKey(Java.Lang.Object @object) { }
    }
}

namespace Com.Bumptech.Glide.Request
{
    /// <summary>The device's Glide keeps no cache, so cache strategies and signatures change nothing.</summary>
    public partial class RequestOptions : Java.Lang.Object
    {
        /// <summary>
        /// Nothing sets this, so failed loads always hand the target null here, unlike Glide, which
        /// passes the drawable given through error().
        /// </summary>
        public Drawable ErrorPlaceholder { get; }

        /// <summary>
        /// Returns this unchanged and ignores other, unlike Glide, which merges the other options
        /// in.
        /// </summary>
        public RequestOptions Apply(RequestOptions other) => this;

        public static RequestOptions DiskCacheStrategyOf(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy strategy) => new RequestOptions();

        public static RequestOptions SkipMemoryCacheOf(bool skip) => new RequestOptions();

        public static RequestOptions SignatureOf(Com.Bumptech.Glide.Load.IKey key) => new RequestOptions();
    }
}

namespace Com.Bumptech.Glide.Request.Target
{
    public abstract partial class SimpleTarget : Java.Lang.Object
    {
        public abstract void OnResourceReady(Java.Lang.Object resource, Com.Bumptech.Glide.Request.Transition.ITransition transition);

        public virtual void OnLoadFailed(Drawable errorDrawable) { }
    }
}

namespace Com.Bumptech.Glide.Request.Transition
{
    public interface ITransition
    {
    }
}
