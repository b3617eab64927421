// Device stand-in: AndroidX ExifInterface (reading a JPEG's EXIF through SixLabors.ImageSharp) and Android.Media.Orientation, written from what the app calls.
using System.Collections.Generic;
using System.IO;
using SixLabors.ImageSharp;

namespace AndroidX.ExifInterface.Media
{
    /// <summary>The EXIF tags of an image by their EXIF names (e.g. "Orientation"); an image without EXIF has none.</summary>
    public partial class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const int OrientationNormal = 1;

        readonly Dictionary<string, object> _tags = new Dictionary<string, object>();

        public ExifInterface(string filename)
        {
            using (var stream = System.IO.File.OpenRead(filename))
                Read(stream);
        }

        public ExifInterface(Stream inputStream)
        {
            Read(inputStream);
        }

        void Read(Stream stream)
        {
            var profile = Image.Identify(stream)?.Metadata.ExifProfile;
            if (profile == null)
                return;
            foreach (var value in profile.Values)
                _tags[value.Tag.ToString()] = value.GetValue();
        }

        public int GetAttributeInt(string tag, int defaultValue) =>
            _tags.TryGetValue(tag, out var value) && int.TryParse(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), out var number) ? number : defaultValue;
    }
}

namespace Android.Media
{
    public enum Orientation { Rotate180 = 3, Rotate90 = 6, Rotate270 = 8 }
}
