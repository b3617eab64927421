using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Util;

namespace AldeVia.AndroidLibrary
{
    public static class DimensionUtil
    {
        /// <summary>
        /// Converts DP to pixel values
        /// </summary>
        /// <param name="context">Context for resources</param>
        /// <param name="dpValue">Value in DP</param>
        public static float DpToPx(Android.Content.Context context, float dpValue)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            // The result is truncated toward zero before widening back to float, so 1.5dp at
            // density 3.0 (4.5px) returns 4, never a fractional pixel.
            float px = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, dpValue, metrics);
            return px;
        }

        /// <summary>
        /// Converts SP to pixel values
        /// </summary>
        /// <param name="context">Context for resources</param>
        /// <param name="spValue">Value in SP</param>
        public static float SpToPx(Android.Content.Context context, float spValue)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            // Truncated like DpToPx; the result also scales with the user's font size setting,
            // unlike dp.
            float px = (int) TypedValue.ApplyDimension(ComplexUnitType.Sp, spValue, metrics);
            return px;
        }
    }
}
