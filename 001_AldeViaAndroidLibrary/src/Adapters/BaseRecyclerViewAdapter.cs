/*
 * Backs a paged RecyclerView with a generic list. While more pages remain, the last slot of that
 * list holds a placeholder T that renders as a loading footer. Data arrives through
 * OnDataReceived, which drops any footer, appends or replaces items depending on the load trigger,
 * then calls UpdateLoading to append a fresh footer if the filter reports further pages.
 * Subclasses supply only item view holders and binding; the base class picks the footer view type
 * from the _isLoadingAdded flag and routes row clicks to ItemClick. Each list-changing method
 * notifies the RecyclerView and raises ItemsChanged.
 */
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using AldeVia.AndroidLibrary.GeoBase;
using AldeVia.Mobile.Domain;

namespace AldeVia.AndroidLibrary.Adapters
{
    /// <summary>
    /// Values are cast to and from the int view type RecyclerView passes around; OnCreateViewHolder
    /// and OnBindViewHolder treat any unknown value like Item.
    /// </summary>
    public enum PagingViewType
    {
        Item,
        Loading
    }

    /// <summary>
    /// Non-generic base, so a list can select or deselect all rows without knowing the item type.
    /// Adapters without selection ignore both calls.
    /// </summary>
    public abstract class BaseRecyclerViewAdapter : RecyclerView.Adapter
    {
        public virtual void SelectAll() { }

        public virtual void DeselectAll() { }
    }

    public abstract class BaseRecyclerViewAdapter<T> : BaseRecyclerViewAdapter where T : new()
    {
        /// <summary>
        /// True while the last entry of Items is the placeholder footer; GetItemViewType trusts it,
        /// so the list and this flag must change together.
        /// </summary>
        private bool _isLoadingAdded;

        /// <summary>
        /// SetItems assigns a new list instance, so a reference taken from here before that call no
        /// longer reflects the adapter.
        /// </summary>
        public List<T> Items { get; private set; }

        /// <summary>
        /// Implementations must set itemView to the row's root view, because the base class
        /// attaches the ItemClick handler to it right after this call.
        /// </summary>
        public abstract RecyclerView.ViewHolder GetItemViewHolder(LayoutInflater inflater, ViewGroup parent, int viewType, out View itemView);

        public abstract void BindItemViewHolder(RecyclerView.ViewHolder viewHolder, T item);

        public Context Context { get; set; }

        public RecyclerViewAdapterOptions Options { get; set; }

        public virtual event EventHandler<T> ItemClick;

        public virtual event EventHandler ItemsChanged;

        public BaseRecyclerViewAdapter(Context context)
        {
            Context = context;
            Items = new List<T>();
        }

        public override int ItemCount => Items?.Count ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);
            RecyclerView.ViewHolder vh = null;

            switch ((PagingViewType)viewType)
            {
                case PagingViewType.Loading:
                    var loadingView = inflater.Inflate(Resource.Layout.item_loading, parent, false);
                    vh = new LoadingViewHolder(loadingView, Options, inflater);
                    break;
                case PagingViewType.Item:
                default:
                    vh = GetItemViewHolder(inflater, parent, viewType, out var itemView);
                    // AdapterPosition is read at click time, so a recycled holder reports its
                    // current row; GetItem yields default(T) for an out-of-range position such as
                    // -1.
                    itemView.Click += (sender, e) => ItemClick?.Invoke(sender, GetItem(vh.AdapterPosition));
                    break;
            }

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // For the footer row this is the placeholder and goes unused.
            var item = GetItem(position);
            var viewType = (PagingViewType)GetItemViewType(position);

            switch (viewType)
            {
                case PagingViewType.Loading:
                    // Relies on OnCreateViewHolder having built a LoadingViewHolder for the same
                    // view type.
                    var loadingHolder = holder as LoadingViewHolder;
                    loadingHolder.Reset();
                    break;
                case PagingViewType.Item:
                default:
                    BindItemViewHolder(holder, item);
                    break;
            }
        }

        public override int GetItemViewType(int position)
        {
            // Example: with 11 entries and the flag set, position 10 is Loading and positions 0 to
            // 9 are Item.
            return position == Items.Count - 1 && _isLoadingAdded ? (int)PagingViewType.Loading : (int)PagingViewType.Item;
        }

        public void AddLoadingFooter()
        {
            // The guard keeps at most one placeholder; it is a fresh new T(), which the
            // parameterless-constructor constraint on T makes possible.
            if (!_isLoadingAdded)
            {
                _isLoadingAdded = true;
                AddItem(new T());
            }
        }
        
        public void RemoveLoadingFooter()
        {
            if (_isLoadingAdded)
            {
                _isLoadingAdded = false;

                // Assumes the footer is still last; on an empty list the position is -1, GetItem
                // returns default and the null check skips RemoveItem.
                var position = Items.Count - 1;
                var item = GetItem(position);
                if (item != null)
                    RemoveItem(position);
            }
        }

        public virtual void OnDataReceived(List<T> items, PagingFilter filter, PagedRecyclerView.LoadTrigger trigger)
        {
            // The old footer must go first, or appended items would land after it and leave it
            // mid-list; UpdateLoading re-adds it at the new end.
            RemoveLoadingFooter();

            // Scroll-triggered loads append the next page; every other trigger replaces the whole
            // list.
            if (trigger == PagedRecyclerView.LoadTrigger.Scroll)
                AddItems(items);
            else
                SetItems(items);

            UpdateLoading(filter);
        }

        public virtual T GetItem(int position)
        {
            return Items.ElementAtOrDefault(position);
        }

        public virtual void AddItem(T item)
        {
            Items.Add(item);
            NotifyItemInserted(Items.Count - 1);
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual void SetItems(List<T> items)
        {
            // Replaces the list instance instead of clearing it, then redraws every row.
            Items = new List<T>();
            Items.AddRange(items);
            NotifyDataSetChanged();
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual void AddItems(List<T> items)
        {
            // Captured before appending: e.g. 20 existing rows plus 10 new notifies a range
            // starting at 20 with count 10.
            var pos = Items.Count;
            Items.AddRange(items);
            NotifyItemRangeInserted(pos, items.Count);
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual void RemoveItem(T item)
        {
            // IndexOf and Remove both act on the first equal entry; when the item is absent
            // nothing changes and no event fires.
            var position = Items.IndexOf(item);
            if (position != -1)
            {
                Items.Remove(item);
                NotifyItemRemoved(position);
                ItemsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual void RemoveItem(int pos)
        {
            // An invalid position throws from RemoveAt before any notification is sent.
            Items.RemoveAt(pos);
            NotifyItemRemoved(pos);
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual void RemoveItems(List<T> items)
        {
            // Removes every entry equal to any passed item, duplicates included, and redraws all
            // rows since the removed positions need not be contiguous.
            Items.RemoveAll(i => items.Contains(i));
            NotifyDataSetChanged();
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual void RestoreItem(T item, int position)
        {
            // List.Insert accepts a position equal to Count, which appends.
            Items.Insert(position, item);
            NotifyItemInserted(position);
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual void ClearItems()
        {
            Items.Clear();
            NotifyDataSetChanged();
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RefreshItem(int position)
        {
            // Redraws one row in place; Items is left as it is.
            NotifyItemChanged(position);
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void UpdateLoading(PagingFilter filter)
        {
            if (filter != null)
            {
                // Example: TotalCount 45 and PageSize 20 give ceil(2.25) = 3 pages; PageIndex
                // counts from zero, so 0 or 1 adds a footer and 2 does not. A TotalCount of 0
                // gives 0 pages and no footer.
                var pageCount = (int)Math.Ceiling(filter.TotalCount / (double)filter.PageSize);

                if (pageCount > 0 && filter.PageIndex + 1 != pageCount)
                    AddLoadingFooter();
            }
        }

        /// <summary>
        /// Footer view holder that fills the loading_custom container with the custom layout from
        /// Options, or the default progress layout when none is set.
        /// </summary>
        public class LoadingViewHolder : RecyclerView.ViewHolder
        {
            public FrameLayout LoadingView;
            public TextView ErrorTxt;
            public LinearLayout ErrorLayout;

            private readonly RecyclerViewAdapterOptions Options;
            private readonly LayoutInflater Inflater;

            public LoadingViewHolder(View itemView, RecyclerViewAdapterOptions options, LayoutInflater inflater) : base(itemView)
            {
                ErrorLayout = itemView.FindViewById<LinearLayout>(Resource.Id.loading_errorlayout);
                ErrorTxt = itemView.FindViewById<TextView>(Resource.Id.loading_errortxt);
                LoadingView = itemView.FindViewById<FrameLayout>(Resource.Id.loading_custom);
                Options = options;
                Inflater = inflater;

                // Passing LoadingView as root attaches the inflated layout to it immediately.
                inflater.Inflate(options?.CustomLoadingResourceId ?? Resource.Layout.item_progress, LoadingView);

                // Only a custom footer is clickable: a tap swaps it for the default progress
                // layout and forwards the click to Options.
                if (options?.CustomLoadingResourceId != null)
                {
                    itemView.Click += (sender, e) =>
                    {
                        LoadingView.RemoveAllViews();
                        inflater.Inflate(Resource.Layout.item_progress, LoadingView);
                        options.PerformClick(sender, e);
                    };
                }
            }

            /// <summary>
            /// Runs on every bind, restoring the initial state: error layout hidden and the
            /// original content re-inflated, which also undoes the progress view a custom-footer
            /// click put in place.
            /// </summary>
            public void Reset()
            {
                ErrorLayout.Visibility = ViewStates.Gone;
                LoadingView.Visibility = ViewStates.Visible;
                LoadingView.RemoveAllViews();
                Inflater.Inflate(Options?.CustomLoadingResourceId ?? Resource.Layout.item_progress, LoadingView);
            }
        }
    }

    /// <summary>
    /// Pairs an item with the ImageView that shows it.
    /// </summary>
    public class WithImageView<T>
    {
        public ImageView ImageView { get; set; }
        public T Item { get; set; }

        public WithImageView(T item, ImageView imageView)
        {
            Item = item;
            ImageView = imageView;
        }
    }

    /// <summary>
    /// Passed by the adapter into each LoadingViewHolder; a null CustomLoadingResourceId keeps the
    /// default progress footer and leaves it unclickable.
    /// </summary>
    public class RecyclerViewAdapterOptions
    {
        public event EventHandler LoadingItemClick;

        public int? CustomLoadingResourceId { get; set; }

        public RecyclerViewAdapterOptions(int? customLoadingResourceId, EventHandler loadingItemClick)
        {
            CustomLoadingResourceId = customLoadingResourceId;
            LoadingItemClick = loadingItemClick;
        }

        /// <summary>
        /// Lets the footer holder raise LoadingItemClick, since a C# event can only be invoked from
        /// inside its declaring class.
        /// </summary>
        public void PerformClick(object sender, EventArgs e)
        {
            LoadingItemClick?.Invoke(sender, e);
        }

    }
}
