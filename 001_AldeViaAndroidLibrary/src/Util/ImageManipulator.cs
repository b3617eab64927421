/*
 * Turns a source image into a rotated and downscaled bitmap and saves it as JPEG. Subclasses
 * supply only the decoded original and its EXIF data. ManipulateBitmap builds a single Matrix: it
 * adds the EXIF rotation when CorrectRotation is set, then a uniform downscale into MaxWidth ×
 * MaxHeight. It applies the matrix in one CreateBitmap call and writes the result to the
 * destination file.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.ExifInterface.Media;
using System.IO;
using Android.Net;
using File = Java.IO.File;

namespace AldeVia.AndroidLibrary.Util
{
    public abstract class ImageManipulator
    {
        public Context Context { get; }
        private ImageHelper.Options _imageOptions;
        public string FilePath { get; set; }

        public ImageManipulator(Context context, string filePath, ImageHelper.Options imageOptions)
        {
            Context = context;
            _imageOptions = imageOptions;
            FilePath = filePath;
        }

        protected void PrepareRotation(Matrix matrix)
        {
            // ManipulateBitmap always passes its own matrix, so the rotation lands in the matrix
            // it later applies.
            if (matrix == null)
            {
                matrix = new Matrix();
            }

            var exif = GetExifInterface();
            if (exif == null)
            {
                return;
            }

            // A missing orientation tag reads as normal, which maps to 0 degrees.
            int orentation = exif.GetAttributeInt(ExifInterface.TagOrientation, ExifInterface.OrientationNormal);
            float rotationAngle = ExifToDegrees(orentation);
            matrix.PostRotate(rotationAngle);
        }

        /// <summary>
        /// Only the three plain rotations are mapped; other EXIF orientation values, such as
        /// mirrored ones, give 0.
        /// </summary>
        private float ExifToDegrees(int rotation)
        {
            switch (rotation)
            {
                case (int) Android.Media.Orientation.Rotate90:
                    return 90;
                case (int) Android.Media.Orientation.Rotate180:
                    return 180;
                case (int) Android.Media.Orientation.Rotate270:
                    return 270;
                default:
                    return 0;
            }
        }

        private void PrepareResize(Matrix matrix, Bitmap original)
        {
            if (matrix == null)
            {
                matrix = new Matrix();
            }

            // The limits are checked against the stored, unrotated pixel size, so a rotated photo
            // is fitted by its sensor width and height.
            int originalHeight = original.Height;
            int originalWidth = original.Width;
            float newHeight = originalHeight;
            float newWidth = originalWidth;
            float maxHeight = _imageOptions.MaxHeight;
            float maxWidth = _imageOptions.MaxWidth;

            float ratioBitmap = (float) originalWidth / (float) originalHeight;
            float ratioMax = maxWidth / maxHeight;

            // Images already inside both limits keep scale 1; nothing is ever enlarged.
            if (originalHeight > maxHeight || originalWidth > maxWidth)
            {
                // A bitmap narrower than the box is height-bound. For 4000×3000 in 1920×1080, 1.33
                // < 1.78, so the factor is 1080/3000 = 0.36 and the new size is 1440×1080.
                // Portrait 3000×4000 becomes 810×1080.
                if (ratioBitmap < ratioMax)
                {
                    ratioBitmap = maxHeight / originalHeight;
                    newWidth = (int) (ratioBitmap * originalWidth);
                    newHeight = (int) maxHeight;
                }
                else if (ratioBitmap > ratioMax)
                {
                    ratioBitmap = maxWidth / originalWidth;
                    newHeight = (int) (ratioBitmap * originalHeight);
                    newWidth = (int) maxWidth;
                }
                else
                {
                    newHeight = (int) maxHeight;
                    newWidth = (int) maxWidth;
                }
            }

            // The integer-truncated sizes are turned back into scale factors relative to the
            // original, so both axes get almost the same factor.
            matrix.PostScale(newWidth / originalWidth, newHeight / originalHeight);
        }

        public Bitmap ManipulateBitmap(File destinationFile)
        {
            Bitmap original = CreateOriginalBitmap();
            if (original == null)
            {
                return null;
            }

            Matrix matrix = new Matrix();

            if (_imageOptions.CorrectRotation)
            {
                PrepareRotation(matrix);
            }

            // Resizing runs only when both limits are positive.
            if (_imageOptions.MaxHeight > 0 && _imageOptions.MaxWidth > 0)
            {
                PrepareResize(matrix, original);
            }

            // Filtering is on, so scaling smooths the image instead of dropping pixels.
            var result = Bitmap.CreateBitmap(original, 0, 0, original.Width, original.Height, matrix, true);
            // FileMode.Create overwrites any existing file with full-quality JPEG, and the stream
            // is closed before the bitmap is returned.
            using (var fos = new FileStream(destinationFile.AbsolutePath, FileMode.Create))
            {
                result.Compress(Bitmap.CompressFormat.Jpeg, 100, fos);
            }

            return result;
        }

        protected abstract Bitmap CreateOriginalBitmap();
        protected abstract ExifInterface GetExifInterface();
    }
}
