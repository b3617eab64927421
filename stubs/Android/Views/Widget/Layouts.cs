// Device stand-in: Android.Widget layouts, image and progress views, ViewStub and NumberPicker, written from what the app calls.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public enum LayoutRules { CenterInParent = 13 }

    public partial class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            /// <summary>
            /// Ignores the rule, which Android's RelativeLayout stores and follows when laying out.
            /// </summary>
            public void AddRule(LayoutRules verb) { }
        }
    }

    public partial class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>Nothing is laid out on the device, so every view already shows; there is nothing to scroll.</summary>
        public void SmoothScrollTo(int x, int y) { }
    }

    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal Drawable Drawable { get; private set; }
        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        public void SetImageBitmap(Bitmap bm) => Drawable = new BitmapDrawable(Context.Resources, bm);
        /// <summary>
        /// Does nothing here; Android tints the image with the color.
        /// </summary>
        public void SetColorFilter(Color color) { }
    }

    public partial class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>NumberPicker: only its place in a layout; the app reads nothing of it but its children.</summary>
    public partial class NumberPicker : LinearLayout
    {
        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Views
{
    public sealed partial class ViewStub : View
    {
        public ViewStub(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var x = attrs as XmlAttributeSet;
            LayoutResource = x?.Value("layout") is string l ? XmlAttributeSet.Reference(l) : 0;
            InflatedId = x?.IdValue("inflatedId") ?? -1;
            _visibility = ViewStates.Gone;
        }

        public int LayoutResource { get; set; }
        public int InflatedId { get; set; }

        /// <summary>Replaces the stub in its parent by the inflated layout, which takes the stub's layout parameters.</summary>
        public View Inflate()
        {
            var parent = Parent as ViewGroup ?? throw new InvalidOperationException("ViewStub must have a non-null ViewGroup viewParent");
            if (LayoutResource == 0) throw new ArgumentException("ViewStub must have a valid layoutResource");
            var view = LayoutInflater.From(Context).Inflate(LayoutResource, parent, false);
            if (InflatedId != -1) view.Id = InflatedId;
            var index = parent.Children.IndexOf(this);
            parent.RemoveView(this);
            if (LayoutParameters != null) view.LayoutParameters = LayoutParameters;
            parent.AddView(view, index);
            return view;
        }
    }
}
