/*
 * Converts any drawable into a BitmapDrawable. A BitmapDrawable comes back unchanged, and a
 * drawable without an intrinsic size yields null. Any other is rendered once into a new ARGB 8888
 * bitmap of its intrinsic size.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace AldeVia.AndroidLibrary.Extensions
{
    public static class DrawableExtensions
    {
        public static BitmapDrawable ToBitmapDrawable(this Drawable drawable, Context context)
        {
            if (drawable is BitmapDrawable bitmapDrawable)
                return bitmapDrawable;

            if (drawable.IntrinsicWidth < 0 || drawable.IntrinsicHeight < 0)
                return null;

            var bitmap = Bitmap.CreateBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            // Draw paints into the drawable's bounds, so they are set to the whole bitmap first.
            // This also changes the bounds of the passed drawable.
            drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
            drawable.Draw(canvas);

            return new BitmapDrawable(context.Resources, bitmap);
        }
    }
}
