// Device stand-in: Android.Graphics (bitmaps over SixLabors.ImageSharp, colours, matrix, paint), written from what the app calls.
using System;
using System.IO;
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Android.Graphics
{
    /// <summary>Pixel format of a surface.</summary>
    public enum Format { Unknown = 0 }

    public partial class Bitmap : Java.Lang.Object
    {
        public enum Config { Argb8888 }

        public enum CompressFormat { Jpeg }

        internal Bitmap(Image<Rgba32> image)
        {
            Image = image;
        }

        internal Image<Rgba32> Image { get; }

        public int Width => Image.Width;

        public int Height => Image.Height;

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(new Image<Rgba32>(width, height));

        /// <summary>
        /// The source rectangle mapped through the matrix; the result is the bounds of the mapped rectangle, as Android
        /// draws it. Quarter turns with scaling (what photos get) are a rotation and a resize, other matrices an affine transform.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var t = m?.Value ?? Matrix3x2.Identity;
            var corners = new[] { Vector2.Zero, new Vector2(width, 0), new Vector2(0, height), new Vector2(width, height) };
            float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
            foreach (var corner in corners)
            {
                var p = Vector2.Transform(corner, t);
                left = Math.Min(left, p.X); top = Math.Min(top, p.Y);
                right = Math.Max(right, p.X); bottom = Math.Max(bottom, p.Y);
            }
            var size = new Size((int)Math.Round(right - left), (int)Math.Round(bottom - top));
            var sampler = filter ? KnownResamplers.Bicubic : KnownResamplers.NearestNeighbor;
            var quarterTurns = t.GetDeterminant() > 0 && (t.M12 == 0 && t.M21 == 0 || t.M11 == 0 && t.M22 == 0);
            return new Bitmap(source.Image.Clone(c =>
            {
                c.Crop(new Rectangle(x, y, width, height));
                if (quarterTurns)
                    c.Rotate((float)(Math.Round(Math.Atan2(t.M12, t.M11) * 2 / Math.PI) * 90)).Resize(size.Width, size.Height, sampler);
                else
                    c.Transform(new Rectangle(0, 0, width, height), t * Matrix3x2.CreateTranslation(-left, -top), size, sampler);
            }));
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // The format argument is ignored, so the output is always JPEG. Quality outside 1–100
            // is clamped here, whereas Android throws IllegalArgumentException for quality outside
            // 0–100.
            Image.SaveAsJpeg(stream, new JpegEncoder { Quality = Math.Clamp(quality, 1, 100) });
            return true;
        }
    }

    public static partial class BitmapFactory
    {
        public partial class Options : Java.Lang.Object
        {
            public int OutWidth { get; set; }

            public int OutHeight { get; set; }
        }

        /// <summary>Null when the file is missing or not an image, as on Android.</summary>
        public static Bitmap DecodeFile(string pathName)
        {
            try
            {
                using (var stream = File.OpenRead(pathName))
                    return DecodeStream(stream);
            }
            catch (IOException)
            {
                return null;
            }
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            try
            {
                return new Bitmap(SixLabors.ImageSharp.Image.Load<Rgba32>(stream));
            }
            catch (Exception e) when (e is UnknownImageFormatException || e is InvalidImageContentException)
            {
                return null;
            }
        }
    }

    public partial class Matrix : Java.Lang.Object
    {
        internal Matrix3x2 Value { get; private set; } = Matrix3x2.Identity;

        /// <summary>Positive degrees turn clockwise on the y-down screen.</summary>
        public bool PostRotate(float degrees)
        {
            Value *= Matrix3x2.CreateRotation(degrees * MathF.PI / 180);
            return true;
        }

        public bool PostScale(float sx, float sy)
        {
            Value *= Matrix3x2.CreateScale(sx, sy);
            return true;
        }
    }

    /// <summary>A colour as its ARGB int.</summary>
    public partial struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public static Color Transparent => new Color(0);
        public static Color Black => Argb(255, 0, 0, 0);
        public static Color DarkGray => Argb(255, 0x44, 0x44, 0x44);
        public static Color Gray => Argb(255, 0x88, 0x88, 0x88);
        public static Color White => Argb(255, 255, 255, 255);
        public static Color Red => Argb(255, 255, 0, 0);

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(alpha << 24 | red << 16 | green << 8 | blue);

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Only the hex forms are read here, so colour names such as "red", which Android also
            // accepts, throw in this stub. Non-hex digits raise FormatException from Convert
            // rather than Android's IllegalArgumentException.
            if (colorString == null || colorString.Length is not (7 or 9) || colorString[0] != '#')
                throw new Java.Lang.IllegalArgumentException("Unknown color");
            var value = Convert.ToUInt32(colorString.Substring(1), 16);
            return new Color(unchecked((int)(colorString.Length == 7 ? value | 0xFF000000 : value)));
        }

        public static explicit operator int(Color color) => color._argb;
    }

    public partial class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
    }

    public partial class PorterDuff : Java.Lang.Object
    {
        public enum Mode { SrcIn, SrcAtop }
    }

    public partial class Shader : Java.Lang.Object
    {
        public enum TileMode { Clamp, Repeat, Mirror }
    }

    public partial class RadialGradient : Shader
    {
        public RadialGradient(float centerX, float centerY, float radius, Color centerColor, Color edgeColor, TileMode tileMode) { }
    }

    /// <summary>Drawing on the device is not rendered (DESIGN.md), so paints and canvases keep no strokes.</summary>
    public partial class Paint : Java.Lang.Object
    {
        public enum Style { Fill }

        public Color Color { get; set; }

        public void SetStyle(Style style) { }

        public Shader SetShader(Shader shader) => shader;
    }

    public partial class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        public int Width { get; }

        public int Height { get; }

        public void DrawRect(RectF rect, Paint paint) { }
    }
}
