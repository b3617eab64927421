/*
 * A list view with a search box, a result count, a select-all checkbox and a loading spinner. It
 * never fetches data itself. Each trigger (assigning LoadAction, a search-timer tick, Refresh,
 * reaching the list end, or LoadNextClicked) updates the shared CurrentPagingFilter and calls
 * LoadAction with the RecyclerView, the filter, the reason and ShowTotalCount as a callback for
 * the total. IsLoading switches between the spinner and the item container. The select-all
 * checkbox drives selection on the adapter when it is a BaseRecyclerViewAdapter.
 */
using System;
using System.Timers;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AldeVia.AndroidLibrary.Adapters;
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class PagedRecyclerView: LinearLayout, ILoadable
    {
        /// <summary>
        /// In Scroll mode the next page loads when the end is reached. Button mode removes the
        /// listener, which leaves paging to LoadNextClicked.
        /// </summary>
        public enum PagedRecyclerviewMode
        {
            Scroll,
            Button
        }
        public enum LoadTrigger
        {
            Init,
            SearchChanged,
            Scroll,
            Refresh
        }

        /// <summary>
        /// The caller fills the RecyclerView and reports a total count, or null, through the last
        /// argument.
        /// </summary>
        private Action<RecyclerView, PagingFilter, LoadTrigger, Action<long?>> _loadAction;

        public Action<RecyclerView, PagingFilter, LoadTrigger, Action<long?>> LoadAction
        {
            get { return _loadAction; }
            set
            {
                _loadAction = value;
                // Assigning runs the Init load at once with the current filter, so the filter and
                // ShowResultCount must be set beforehand.
                _loadAction?.Invoke(_lstItems, CurrentPagingFilter, LoadTrigger.Init, ShowTotalCount);
            }
        }

        /// <summary>
        /// Defaults to Scroll, the first enum member, which matches the listener added in
        /// Initialize. Assigning Scroll first therefore does nothing.
        /// </summary>
        private PagedRecyclerviewMode _scrollMode ;

        public PagedRecyclerviewMode ScrollMode
        {
            get { return _scrollMode; }
            set
            {
                if(_scrollMode!= value)
                {
                    _scrollMode = value;

                    switch (_scrollMode)
                    {
                        case PagedRecyclerviewMode.Scroll:
                            _lstItems.AddOnScrollListener(_scrollListener);
                            break;
                        default:
                            _lstItems.RemoveOnScrollListener(_scrollListener);
                            break;
                    }
                }
            }
        }

        public bool ShowResultCount { get; set; } = true;

        private RelativeLayout _rlList;
        private LinearLayout _llItems;
        private RecyclerView _lstItems;
        private TextView _txtResults;
        private ScrollListener _scrollListener;
        private SearchEditText _txtSearch;
        /// <summary>
        /// The same filter object is changed in place and passed to every load.
        /// </summary>
        public PagingFilter CurrentPagingFilter { get; set; } = new PagingFilter() { PageSize = 100 };
        public Android.App.Activity Activity { get; set; }

        private LinearLayout _llSelectAll;
        private MultipleStateCheckBox _cbSelectAll;

        /// <summary>
        /// Write-only. It toggles the select-all row.
        /// </summary>
        public bool ShowSelectAll
        {
            set
            {
                if(_llSelectAll!= null)
                {
                    _llSelectAll.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }
        /// <summary>
        /// Read back from the RecyclerView that LoadAction receives, where the caller attaches its
        /// adapter.
        /// </summary>
        public RecyclerView.Adapter Adapter
        {
            get { return _lstItems?.GetAdapter(); }
        }
        

        private bool _isLoading;
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            // Nothing here sets this; callers toggle it around their loads.
            set
            {
                _isLoading = value;
                if (_progressLoading != null)
                    _progressLoading.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                if(_llItems!=null)
                {
                    _llItems.Visibility = value ? ViewStates.Gone: ViewStates.Visible;
                }
            }
        }

        private ProgressBar _progressLoading;

        public event EventHandler<CheckBoxState> OnSelectAllCheckChanged;
        public CheckBoxState CurrentCheckboxState
        {
            get
            {
                return _cbSelectAll.CurrentState;
            }
            set
            {
                _cbSelectAll.CurrentState = value;
            }
        }

        private TextView _addContent;

        public PagedRecyclerView(Context context, IAttributeSet attrs): base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public PagedRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, attrs);
        }

        private void Initialize(Context context, IAttributeSet attrs)
        {
            var mainView = LayoutInflater.From(context).Inflate(Resource.Layout.PagedRecyclerView, this);
            _rlList = mainView.FindViewById<RelativeLayout>(Resource.Id.rlList);
            _llItems = mainView.FindViewById<LinearLayout>(Resource.Id.llItems);
            _lstItems = mainView.FindViewById<RecyclerView>(Resource.Id.lstItems);
            // ScrollListener casts to LinearLayoutManager, so this manager type must stay.
            _lstItems.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false));
            _txtResults = mainView.FindViewById<TextView>(Resource.Id.txtResults);
            _llSelectAll = mainView.FindViewById<LinearLayout>(Resource.Id.llSelectAll);
            _cbSelectAll = mainView.FindViewById<MultipleStateCheckBox>(Resource.Id.cbSelectAll);

            // Scroll is the default mode, so its listener is on from the start.
            _scrollListener = new ScrollListener(_lstItems, this);
            // Scroll is the default mode, so its listener is on from the start.
            _lstItems.AddOnScrollListener(_scrollListener);

            _txtSearch = mainView.FindViewById<SearchEditText>(Resource.Id.txtSearch);

            // Each search-timer tick reloads from the first page. The timer is enabled with a
            // 0.5-second interval.
            _txtSearch.TimerTextChanged += TxtSearch_TimerTextChanged;
            _txtSearch.EnableTimerTextChangedEvent(TimeSpan.FromSeconds(0.5));

            _progressLoading = mainView.FindViewById<ProgressBar>(Resource.Id.progressLoading);
            _addContent = mainView.FindViewById<TextView>(Resource.Id.txtAddContent);
            // Starts unchecked.
            _cbSelectAll.CurrentState = new UncheckedCheckboxState(context);
            _cbSelectAll.OnCheckedChanged += CbSelectAll_OnCheckedChanged;
            ApplyAttrs(context, attrs);
        }

        private void ApplyAttrs(Context context, IAttributeSet attrs)
        {
            if (attrs != null)
            {
                TypedArray typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.PagedRecyclerView);
                var cornerRadius = typedArray.GetDimension(Resource.Styleable.PagedRecyclerView_cornerRadius, 0);

                var backgroundColor = typedArray.GetColor(Resource.Styleable.PagedRecyclerView_backgroundColor, (int)Color.Transparent);

                var resultsTextColor = typedArray.GetColor(Resource.Styleable.PagedRecyclerView_textColorResults, (int)Color.DarkGray);

                // The background colour tints the search box as well as the list container.
                var bgColorState = ColorStateList.ValueOf(backgroundColor);
                _txtSearch.BackgroundTintList = bgColorState;

                // A non-zero radius builds a rounded rectangle for the container; a zero radius
                // only tints its existing background.
                if (cornerRadius != 0)
                {
                    var drawable = new GradientDrawable();
                    drawable.SetShape(ShapeType.Rectangle);
                    drawable.SetColor(bgColorState);
                    drawable.SetCornerRadius(cornerRadius);
                    _rlList.Background = drawable;
                }
                else
                {
                    _rlList.BackgroundTintList = bgColorState;
                }

                _txtResults.SetTextColor(resultsTextColor);

                typedArray.Recycle();
            }
        }

        private void CbSelectAll_OnCheckedChanged(object sender, CheckBoxState newState)
        {
            // Every state other than CheckedCheckboxState, including any partial one, clears the
            // selection. The event fires after the adapter change.
            if (newState is CheckedCheckboxState)
            {
                SelectAll();
            }
            else
            {
                DeselectAll();
            }
            OnSelectAllCheckChanged?.Invoke(this, newState);
        }

        private void TxtSearch_TimerTextChanged(object sender, ElapsedEventArgs e)
        {
            // A new search resets paging to the first page.
            CurrentPagingFilter.SearchString = _txtSearch.Text;
            CurrentPagingFilter.PageIndex = 0;
            LoadAction.Invoke(_lstItems, CurrentPagingFilter, LoadTrigger.SearchChanged, ShowTotalCount);
        }

        private void ShowTotalCount(long? totalCount)
        {
            if (ShowResultCount && totalCount.HasValue)
            {
                // The 100 cutoff is fixed and does not follow PageSize. For example, 250 shows
                // "100+" and 42 shows "42". A null total, or ShowResultCount being false, hides
                // the text.
                var count = totalCount.Value > 100 ? "100+" : totalCount.Value.ToString();
                _txtResults.Visibility = ViewStates.Visible;
                _txtResults.Text = Context.GetString(Resource.String.xResults, count);
            }
            else
            {
                _txtResults.Visibility = ViewStates.Gone;
            }
        }

        public void ShowAdditionalContent(string text)
        {
            // Null or empty text leaves the view unchanged.
            if (string.IsNullOrEmpty(text)) return;
            _addContent.Visibility = ViewStates.Visible;
            _addContent.Text = text;
        }

        public void Refresh()
        {
            CurrentPagingFilter.PageIndex = 0;
            LoadAction.Invoke(_lstItems, CurrentPagingFilter, LoadTrigger.Refresh, ShowTotalCount);
        }

        /// <summary>
        /// Meant as a click handler for Button mode. It advances one page without checking the
        /// total.
        /// </summary>
        public void LoadNextClicked(object sender, EventArgs e)
        {
            CurrentPagingFilter.PageIndex++;
            LoadAction.Invoke(_lstItems, CurrentPagingFilter, LoadTrigger.Scroll, ShowTotalCount);
        }

        public void SelectAll()
        {
            // The checkbox is updated first; adapters of other types only see the checkbox change.
            _cbSelectAll.CurrentState = new CheckedCheckboxState(Context);
            ((Adapter as BaseRecyclerViewAdapter))?.SelectAll();
        }

        public void DeselectAll()
        {
            _cbSelectAll.CurrentState = new UncheckedCheckboxState(Context);
            ((Adapter as BaseRecyclerViewAdapter))?.DeselectAll();
        }

        private class ScrollListener : RecyclerView.OnScrollListener
        {
            public RecyclerView View { get; set; }

            public PagedRecyclerView Parent { get; set; }

            public ScrollListener(RecyclerView view, PagedRecyclerView parent)
            {
                View = view;
                Parent = parent;
            }

            /// <summary>
            /// Loads the next page once the last item is visible and every page so far is full.
            /// Example with PageSize 100 and PageIndex 0: first visible 90 plus 10 children reaches
            /// 100 of 100 items, totalPages is 1, so PageIndex becomes 1 and a load starts. Further
            /// scrolls before new items arrive find 1 + 1 ≠ 1 and do nothing. A partial last page,
            /// such as 150 items, also stops further loads.
            /// </summary>
            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
                var lm = (View.GetLayoutManager() as LinearLayoutManager);
                int visibleItemCount = lm.ChildCount;
                int totalItemCount = lm.ItemCount;

                if (lm.FindFirstVisibleItemPosition() + visibleItemCount >= totalItemCount)
                {
                    var totalPages = totalItemCount / Parent.CurrentPagingFilter.PageSize;

                    if (Parent.CurrentPagingFilter.PageIndex + 1 == totalPages)
                    {
                        Parent.CurrentPagingFilter.PageIndex++;
                        Parent.LoadAction?.Invoke(this.View, Parent.CurrentPagingFilter, LoadTrigger.Scroll, Parent.ShowTotalCount);
                    }
                }
            }
        }

    }
}
