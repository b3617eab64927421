// Device stand-in: Android.Views.View and its small companions, written from what the app calls.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { Center = 17, End = 8388613 }

    public enum TextAlignment { TextEnd = 3 }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824 }

    public interface IViewParent { }

    public partial class View : Java.Lang.Object
    {
        internal ViewStates _visibility;
        internal bool _enabled = true;

        public View(Context context) : this(context, null) { }
        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Context = context;
            if (attrs is XmlAttributeSet x)
            {
                Id = x.IdValue("id");
                _visibility = ParseVisibility(x.Value("visibility"));
                _enabled = x.Value("enabled") != "false";
                _clickable = x.Value("clickable") == "true";
            }
        }

        internal static ViewStates ParseVisibility(string v) => v switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public virtual ViewStates Visibility { get => _visibility; set => _visibility = value; }
        public virtual bool Enabled { get => _enabled; set => _enabled = value; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }
        public ColorStateList BackgroundTintList { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public bool ClipToOutline { get; set; }
        public TextAlignment TextAlignment { get; set; }
        /// <summary>
        /// Always null in this stub, while Android gives the token of the window once the view is
        /// attached to one.
        /// </summary>
        public IBinder WindowToken => null;
        public int Width { get; private set; }
        public int Height { get; private set; }
        /// <summary>
        /// Equals Height here; Android gives the top edge plus the height, relative to the parent.
        /// </summary>
        public int Bottom => Height;
        public int PaddingLeft => 0;
        public int PaddingRight => 0;
        public float GetY() => 0;

        public event EventHandler Click;
        bool _clickable;
        internal bool HasClickHandler => Click != null || _clickable;

        public virtual bool PerformClick()
        {
            // A disabled view refuses the click here, while Android's performClick still calls the
            // listener of a disabled view.
            if (!Enabled) return false;
            OnClickAction();
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
        internal virtual void OnClickAction() { }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Context.Resources.GetDrawable(resid);

        public bool Post(Action action) { Android.Device.Device.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Android.Device.Device.PostDelayed(action, delayMillis); return true; }

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public View FindViewById(int id) => id == -1 ? null : FindViewTraversal(id);
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        /// <summary>The one view of the device with the focus.</summary>
        static View _focused;
        public virtual View FindFocus() => _focused == this ? this : null;
        internal bool RequestFocus() { if (_visibility != ViewStates.Visible) return false; _focused = this; return true; }
        public void ClearFocus() { if (_focused == this) _focused = null; }

        public void Invalidate() { }
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        /// <summary>
        /// Width and Height take the measured size at once here; on Android they change only when
        /// the view is laid out.
        /// </summary>
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { Width = measuredWidth; Height = measuredHeight; }
        internal void DetachedFromWindow() { OnDetachedFromWindow(); if (this is ViewGroup g) foreach (var c in g.Children) c.DetachedFromWindow(); }
        internal void AttachedToWindow() { OnAttachedToWindow(); if (this is ViewGroup g) foreach (var c in g.Children) c.AttachedToWindow(); }

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public static partial class MeasureSpec
        {
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
        }
    }
}
