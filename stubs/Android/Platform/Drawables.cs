// Device stand-in: Android.Graphics.Drawables and AndroidX rounded bitmaps, written from what the app calls.
using Android.Content.Res;
using Android.Graphics;

namespace Android.Graphics.Drawables
{
    public enum ShapeType { Rectangle = 0, Oval = 1 }

    /// <summary>Drawing is not rendered on the device (DESIGN.md), so bounds, tints, strokes and colours are not kept.</summary>
    public partial class Drawable : Java.Lang.Object
    {
        public virtual int IntrinsicWidth => -1;

        public virtual int IntrinsicHeight => -1;

        public void SetBounds(int left, int top, int right, int bottom) { }

        public virtual void Draw(Canvas canvas) { }

        public Drawable Mutate() => this;

        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }

        public ConstantState GetConstantState() => null;

        public partial class ConstantState : Java.Lang.Object
        {
        }
    }

    public partial class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        /// <summary>
        /// The raw bitmap size is used and the Resources argument is ignored, unlike Android, which
        /// scales it to the resources' density.
        /// </summary>
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;

        public override int IntrinsicHeight => Bitmap?.Height ?? -1;

        public void SetTileModeXY(Shader.TileMode xmode, Shader.TileMode ymode) { }
    }

    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { }
    }

    public partial class GradientDrawable : Drawable
    {
        public void SetShape(ShapeType shape) { }

        public void SetColor(int argb) { }

        public void SetColor(ColorStateList colorStateList) { }

        public void SetStroke(int width, Color color) { }

        public void SetCornerRadius(float radius) { }
    }

    public partial class LayerDrawable : Drawable
    {
        readonly Drawable[] _layers;

        public LayerDrawable(Drawable[] layers)
        {
            _layers = layers;
        }

        public Drawable GetDrawable(int index) => _layers[index];
    }

    public partial class DrawableContainer : Drawable
    {
        public partial class DrawableContainerState : ConstantState
        {
            internal Drawable[] Children = new Drawable[0];

            public Drawable[] GetChildren() => Children;
        }
    }

    /// <summary>Selector drawables are not built on the device (its resources give bitmaps and colours).</summary>
    public partial class StateListDrawable : DrawableContainer
    {
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public partial class RoundedBitmapDrawable : Android.Graphics.Drawables.Drawable
    {
        internal RoundedBitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public float CornerRadius { get; set; }

        /// <summary>
        /// Setting this leaves CornerRadius as it is, unlike AndroidX, where circular sets the
        /// radius to half the smaller side; IntrinsicWidth and IntrinsicHeight also stay -1 here
        /// instead of the bitmap's size.
        /// </summary>
        public bool Circular { get; set; }
    }

    public static partial class RoundedBitmapDrawableFactory
    {
        public static RoundedBitmapDrawable Create(Resources res, Bitmap bitmap) => new RoundedBitmapDrawable(bitmap);
    }
}
