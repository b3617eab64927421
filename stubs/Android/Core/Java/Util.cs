// Device stand-in: Java.Util.Locale, written from what the app calls.
namespace Java.Util
{
    public partial class Locale : Java.Lang.Object
    {
        static Locale _default;

        public Locale(string language, string country = "")
        {
            Language = language ?? "";
        }

        /// <summary>The process locale; starts as the device language (Android.Device.Device.Locale).</summary>
        public static Locale Default
        {
            get => _default ??= Parse(Android.Device.Device.Locale);
            set => _default = value;
        }

        public string Language { get; }

        internal static Locale Parse(string code)
        {
            var parts = (code ?? "en").Replace('-', '_').Split('_');
            return new Locale(parts[0]);
        }

        internal static void Reset() => _default = null;
    }
}
