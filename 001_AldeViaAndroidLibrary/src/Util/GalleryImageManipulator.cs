/*
 * Reads a picked gallery image, where FilePath holds a content URI string, through the content
 * resolver. Each call opens its own stream, so the EXIF data and the bitmap are read separately.
 * The using block closes the stream once the call returns.
 */
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Net;
using AndroidX.ExifInterface.Media;

namespace AldeVia.AndroidLibrary.Util
{
    public class GalleryImageManipulator : ImageManipulator
    {
        public GalleryImageManipulator(Context context, string filePath, ImageHelper.Options imageOptions) : base(
            context, filePath, imageOptions)
        {
        }

        protected override ExifInterface GetExifInterface()
        {
            using (Stream s = Context.ContentResolver.OpenInputStream(Uri.Parse(FilePath)))
            {
                try
                {
                    // Any failure while parsing EXIF yields null, and PrepareRotation then applies
                    // no rotation.
                    return new ExifInterface(s);
                }
                catch
                {
                    if (s != null)
                        s.Dispose();
                    return null;
                }
            }
        }

        protected override Bitmap CreateOriginalBitmap()
        {
            using (Stream s = Context.ContentResolver.OpenInputStream(Uri.Parse(FilePath)))
            {
                try
                {
                    // The bitmap is decoded fully before the stream closes. If decoding fails,
                    // null is returned and ManipulateBitmap produces no result.
                    return BitmapFactory.DecodeStream(s);
                }
                catch
                {
                    if (s != null)
                        s.Dispose();
                    return null;
                }
            }
        }
    }
}
