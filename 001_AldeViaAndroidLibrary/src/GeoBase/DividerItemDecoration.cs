/*
 * Item decoration that paints one divider drawable under every child currently laid out in a
 * RecyclerView. Each divider spans the list's width inside its left and right padding.
 */
using Android.Graphics;
using Android.Graphics.Drawables;

using AndroidX.RecyclerView.Widget;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public Drawable Divider { get; protected set; }

        public DividerItemDecoration(Drawable divider)
        {
            Divider = divider;
        }

        public override void OnDraw(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            int left = parent.PaddingLeft;
            int right = parent.Width - parent.PaddingRight;

            var childCount = parent.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                var child = parent.GetChildAt(i);

                var layoutParams = (RecyclerView.LayoutParams)child.LayoutParameters;

                // The divider starts just below the child's bottom margin and is as tall as the
                // drawable's intrinsic height. For example, a child ending at 200 with margin 8
                // and a 2 px divider fills 208 to 210.
                var top = child.Bottom + layoutParams.BottomMargin;
                var bottom = top + Divider.IntrinsicHeight;

                Divider.SetBounds(left, top, right, bottom);
                Divider.Draw(c);
            }
        }
    }
}
