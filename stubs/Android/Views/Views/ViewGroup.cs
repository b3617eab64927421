// Device stand-in: Android.Views.ViewGroup, written from what the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public partial class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }

        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;

        public int ChildCount => Children.Count;
        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

        public void AddView(View child) => AddView(child, -1);
        internal void AddView(View child, LayoutParams @params) { child.LayoutParameters = @params; AddView(child, -1); }
        internal void AddView(View child, int index)
        {
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters ??= new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            Children.Insert(index < 0 ? Children.Count : index, child);
            child.Parent = this;
            // Every added child is told it is attached here, even under a parent in no window;
            // Android does so only once the parent is attached.
            child.AttachedToWindow();
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(child));
        }

        public virtual void RemoveView(View view)
        {
            if (Children.Remove(view)) { view.Parent = null; view.DetachedFromWindow(); }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var c in Children.ToArray()) RemoveView(c);
        }

        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public override View FindFocus() => base.FindFocus() ?? Children.Select(c => c.FindFocus()).FirstOrDefault(f => f != null);

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var c in Children)
                if (c.FindViewTraversal(id) is View v) return v;
            return null;
        }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(Context c, IAttributeSet attrs)
            {
                var x = attrs as XmlAttributeSet;
                Width = Size(x?.Value("layout_width"));
                Height = Size(x?.Value("layout_height"));
            }
            /// <summary>
            /// A missing width or height gives WrapContent here, while Android's inflation throws
            /// for a missing layout_width or layout_height.
            /// </summary>
            static int Size(string v) => v switch { null => WrapContent, "match_parent" or "fill_parent" => MatchParent, "wrap_content" => WrapContent, _ => (int)Content.Res.Resources.ParseDimension(v) };
            public int Width { get; }
            public int Height { get; }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            /// <summary>
            /// Always zero here; on Android it is a settable field.
            /// </summary>
            public int BottomMargin { get; }
        }
    }

    public partial class ChildViewAddedEventArgs : EventArgs
    {
        public ChildViewAddedEventArgs(View child) { Child = child; }
        public View Child { get; }
    }
}
