// Device stand-in: Android.Util (attribute sets, dimensions, display metrics, log), written from what the app calls.
using System;

namespace Android.Util
{
    public interface IAttributeSet { }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public enum DisplayMetricsDensity { Medium = 160 }

    public partial class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at 1 (160 dpi), so dp and sp equal pixels here, where a real device reports its
        /// own density.
        /// </summary>
        public float Density { get; } = 1f;
        public float ScaledDensity { get; } = 1f;
        public DisplayMetricsDensity DensityDpi { get; } = DisplayMetricsDensity.Medium;
    }

    public partial class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            _ => value
        };
    }

    public static partial class Log
    {
        static int Write(string level, string tag, string msg) { System.Diagnostics.Trace.WriteLine($"{level}/{tag}: {msg}"); return 0; }
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }
}
