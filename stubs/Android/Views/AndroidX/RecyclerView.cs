// Device stand-in: AndroidX.RecyclerView.Widget, written from what the app calls. Every row is made and shown (no recycling).
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView : ViewGroup
    {
        Adapter _adapter;
        LayoutManager _layoutManager;
        readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
        bool _layoutPending;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Adapter GetAdapter() => _adapter;

        public void SetAdapter(Adapter adapter)
        {
            if (_adapter != null) _adapter.Attached = null;
            _adapter = adapter;
            if (adapter != null) adapter.Attached = this;
            RequestLayout();
        }

        public LayoutManager GetLayoutManager() => _layoutManager;

        public void SetLayoutManager(LayoutManager layout)
        {
            _layoutManager = layout;
            layout.RecyclerView = this;
            // A null layout manager throws NullReferenceException here, whereas Android accepts
            // null and detaches the old one.
            RequestLayout();
        }

        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);
        public void RemoveOnScrollListener(OnScrollListener listener) => _scrollListeners.Remove(listener);

        /// <summary>Changes are laid out on the next turn of the UI queue, as Android does.</summary>
        internal void RequestLayout()
        {
            if (_layoutPending) return;
            _layoutPending = true;
            Post(Layout);
        }

        /// <summary>Makes and binds a row for every item, in order.</summary>
        void Layout()
        {
            _layoutPending = false;
            RemoveAllViews();
            if (_adapter == null || _layoutManager == null) return;
            for (int i = 0; i < _adapter.ItemCount; i++)
            {
                var holder = _adapter.OnCreateViewHolder(this, _adapter.GetItemViewType(i));
                holder.AdapterPosition = i;
                _adapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
            }
        }

        /// <summary>The user swipes the list to its end: the scroll listeners hear of it.</summary>
        internal void ScrollToEnd()
        {
            if (_adapter == null || _adapter.ItemCount == 0) return;
            // The values dx 0 and dy 1 are fixed, whatever the rows' height, whereas Android
            // passes the distance scrolled in pixels and calls OnScrolled again as scrolling goes
            // on.
            foreach (var l in _scrollListeners.ToArray()) l.OnScrolled(this, 0, 1);
        }

        public abstract partial class Adapter : Java.Lang.Object
        {
            internal RecyclerView Attached;

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;

            public void NotifyDataSetChanged() => Attached?.RequestLayout();
            public void NotifyItemInserted(int position) => Attached?.RequestLayout();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Attached?.RequestLayout();
            public void NotifyItemRemoved(int position) => Attached?.RequestLayout();
            public void NotifyItemChanged(int position) => Attached?.RequestLayout();
        }

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract partial class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView;
            public int ChildCount => RecyclerView?.ChildCount ?? 0;
            public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;
        }

        public abstract partial class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
        }

        public abstract partial class ItemDecoration : Java.Lang.Object
        {
            public virtual void OnDraw(Canvas c, RecyclerView parent, State state) { }
        }

        public partial class State : Java.Lang.Object { }

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }

        /// <summary>All rows are shown, so the first one is visible whenever there is one.</summary>
        public int FindFirstVisibleItemPosition() => ItemCount > 0 ? 0 : -1;
    }

    public partial class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { }
    }
}
