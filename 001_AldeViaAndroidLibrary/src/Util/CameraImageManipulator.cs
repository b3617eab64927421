/*
 * Reads a camera photo and its EXIF data straight from the file path that ImageManipulator was
 * given.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.ExifInterface.Media;

namespace AldeVia.AndroidLibrary.Util
{
    public class CameraImageManipulator : ImageManipulator
    {
        public CameraImageManipulator(Context context, string filePath, ImageHelper.Options imageOptions) : base(context,
            filePath, imageOptions)
        {
        }

        protected override Bitmap CreateOriginalBitmap()
        {
            // Returns null if the file can't be decoded, and ManipulateBitmap then gives up.
            return BitmapFactory.DecodeFile(FilePath);
        }

        protected override ExifInterface GetExifInterface()
        {
            return new ExifInterface(FilePath);
        }
    }
}
