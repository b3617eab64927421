/*
 * Loads images with Glide, either into an ImageView through the private Target or into a
 * caller-supplied target. The URL overloads wrap the string as a Java object and fall through to
 * the Fragment or Context version, and the Activity overload goes through the Context one. Each
 * version applies DefaultOptions when no options are given. Success sets the bitmap and calls
 * OnImageLoaded. Failure, whether Glide reports it or it is thrown while the request is built,
 * ends in OnError.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;

using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Request.Target;
using Com.Bumptech.Glide.Request.Transition;
using Com.Bumptech.Glide.Signature;

using Java.Lang;

using System;

using Object = Java.Lang.Object;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class ImageLoader
    {
        /// <summary>
        /// Skipping the memory cache makes each load come from disk or the source. The signature
        /// embeds the time this field is initialised, so it stays fixed for the process and differs
        /// from earlier runs. Glide keys its cached entries by that signature.
        /// </summary>
        public static RequestOptions DefaultOptions = new RequestOptions()
                                                            .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.Automatic))
                                                            .Apply(RequestOptions.SkipMemoryCacheOf(true))
                                                            .Apply(RequestOptions.SignatureOf(new ObjectKey("@" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())));

        /// <summary>
        /// Both the view and the listener are optional, and a null one is skipped in each callback.
        /// </summary>
        class Target : SimpleTarget
        {
            private ImageView _imageView;
            private IOnImageLoaded _listener;

            public Target(ImageView imageView, IOnImageLoaded listener = null)
            {
                _imageView = imageView;
                _listener = listener;
            }

            public override void OnResourceReady(Object p0, ITransition p1)
            {
                // The view receives the bitmap taken from the delivered BitmapDrawable, not the
                // drawable itself.
                _imageView?.SetImageBitmap(((p0 as BitmapDrawable).Bitmap));
                _listener?.OnImageLoaded();
            }

            public override void OnLoadFailed(Drawable errorDrawable)
            {
                base.OnLoadFailed(errorDrawable);

                // The error drawable Glide passes replaces whatever the view showed before.
                _imageView?.SetImageDrawable(errorDrawable);
                _listener?.OnError();
            }
        }

        public static void LoadImage(Fragment fragment, ImageView imageView, Object obj, RequestOptions options, IOnImageLoaded listener = null)
        {
            var target = new Target(imageView, listener);

            try
            {
                // Binding to the fragment ties the request to that fragment's lifecycle in Glide.
                Glide.With(fragment)
                     .Load(obj)
                     .Apply(options ?? DefaultOptions)
                     .Into(target);
            }
            catch
            {
                listener?.OnError();
            }

        }

        public static void LoadImage(Fragment fragment, ImageView imageView, string url, RequestOptions options, IOnImageLoaded listener = null)
        {
            // The cast to Java.Lang.Object selects the object overload instead of calling this
            // string overload again.
            LoadImage(fragment, imageView, (Object)url, options, listener);
        }

        public static void LoadImage(Activity activity, ImageView imageView, string url, RequestOptions options, IOnImageLoaded listener = null)
        {
            // The cast to Context picks the Context overload instead of calling this Activity
            // overload again.
            LoadImage((Context)activity, imageView, url, options, listener);
        }

        public static void LoadImage(Context context, ImageView imageView, string url, RequestOptions options, IOnImageLoaded listener = null)
        {
            LoadImage(context, imageView, (Object)url, options, listener);
        }

        public static void LoadImage(Context context, ImageView imageView, Object obj, RequestOptions options, IOnImageLoaded listener = null)
        {
            var target = new Target(imageView, listener);

            try
            {
                Glide.With(context)
                     .Load(obj)
                     .Apply(options ?? DefaultOptions)
                     .Into(target);
            }
            catch
            {
                listener?.OnError();
            }
        }

        public static void LoadImage(Context context, Object obj, RequestOptions options, SimpleTarget target)
        {
            try
            {
                Glide.With(context)
                    .Load(obj)
                    .Apply(options ?? DefaultOptions)
                    .Into(target);
            }
            catch
            {
                // A synchronous failure is reported to the given target with the options' error
                // placeholder, so the target sees the same callback as a failed load.
                target?.OnLoadFailed((options ?? DefaultOptions).ErrorPlaceholder);
            }
        }

        public interface IOnImageLoaded
        {
            void OnImageLoaded();
            void OnError();
        }
    }
}
