/*
 * Converts between dp and physical pixels using the screen's density dpi relative to the 160 dpi
 * baseline.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.Runtime;
using Java.IO;
using Java.Nio.Channels;
using Math = System.Math;
using AndroidNet = Android.Net;
namespace AldeVia.AndroidLibrary.Util
{
	public class UIUtils
	{
		public static float ConvertDpToPixel(float dp, Context context)
		{
			var resources = context.Resources;
			var metrics = resources.DisplayMetrics;
			// For example, 480 dpi gives a ratio of 3, so 10 dp become 30 px. ConvertPixelsToDp
			// divides by the same ratio.
			var px = dp * ((int)metrics.DensityDpi / 160f);
			return px;
		}
		
		public static float ConvertPixelsToDp(float px, Context context)
		{
			var resources = context.Resources;
			var metrics = resources.DisplayMetrics;
			var dp = px / ((int)metrics.DensityDpi / 160f);
			return dp;
		}
	}
}
