/*
 * Image helpers for the media store and for sizing. One maps a file to its external-images content
 * URI, inserting a row when none matches. Another derives a bitmap sample size from decoded
 * bounds, and a third converts dp to pixels with the display density.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Net;
using Android.Provider;
using Android.Runtime;
using Java.IO;
using Math = System.Math;
using Uri = Android.Net.Uri;

namespace AldeVia.AndroidLibrary.Util
{
	public static class ImageUtils
	{
		/// <summary>
		/// Uses the smaller of the rounded height and width ratios. For example, a 4000x3000 image
		/// against 1000x1000 gives width ratio 4 and height ratio 3, so 3. An image within both
		/// bounds keeps 1.
		/// </summary>
		private static int CalculateSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			// Raw height and width of image
			int height = options.OutHeight;
			int width = options.OutWidth;
			int inSampleSize = 1;

			if (height > reqHeight || width > reqWidth)
			{
				int heightRatio = (int)Math.Round((float)height / (float)reqHeight);
				int widthRatio = (int)Math.Round((float)width / (float)reqWidth);

				inSampleSize = heightRatio < widthRatio ? heightRatio : widthRatio;
			}

			return inSampleSize;
		}

		/// <summary>
		/// This method is needed to find correct url from the media store that will be readable by the camera. 
		/// More info https://developer.xamarin.com/recipes/android/media/camera_and_microphone/capture_an_image_with_the_camera_application/#comment-361
		/// </summary>
		public static Uri GetImageContentUri(Context context, Java.IO.File imageFile)
		{
			string filePath = imageFile.AbsolutePath;
			// Asks only for the id column of the row whose data column equals the file's absolute
			// path.
			ICursor cursor = context.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri,
					new string[] { MediaStore.Images.ImageColumns.Id },
					MediaStore.Images.ImageColumns.Data + "=? ",
					new string[] { filePath }, null);
			if (cursor != null && cursor.MoveToFirst())
			{
				int id = cursor.GetInt(cursor.GetColumnIndex(MediaStore.MediaColumns.Id));
				cursor.Close();
				// The row id is appended as the last path segment, so id 42 yields the images
				// media base URI followed by "/42".
				return Uri.WithAppendedPath(Uri.Parse("content://media/external/images/media"), "" + id);
			}
			else
			{
				cursor?.Close();
				// With no matching row, an existing file gets a new row holding its path, and the
				// URI of the inserted row is returned. A missing file yields null.
				if (imageFile.Exists())
				{
					ContentValues values = new ContentValues();
					values.Put(MediaStore.Images.ImageColumns.Data, filePath);
					return context.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, values);
				}
				else
				{
					return null;
				}
			}
		}

		private static int DpToPx(Context context, int dp)
		{
			float density = context.Resources.DisplayMetrics.Density;
			// For example, 12 dp at density 1.5 gives 18 px.
			return (int)Math.Round(dp * density);
		}
	}
}
