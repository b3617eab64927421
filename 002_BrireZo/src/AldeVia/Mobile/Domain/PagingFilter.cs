/*
 * Holds the paging, sorting and search settings for one list query, and works out page and row
 * offsets from whichever index was set. Page index and row index share state. Setting RowIndex
 * clears the page index. Setting PageIndex leaves the row index alone, but a stored page index
 * always takes precedence over it. When the current page lies just past the end of an exactly full
 * result, OutOfBounds is true and both PageIndex and RowIndex fall back to the last page.
 * FullTextSearch turns the raw search text into a pattern that uses % wildcards.
 */
namespace AldeVia.Mobile.Domain
{
    public class PagingFilter
    {
        public const int PAGESIZENORMALGRID = 50;

        private int? _rowIndex;

        private int? _pageIndex;

        private string _searchString;

        public int PageSize { get; set; }

        public int TotalCount { get; set; }

        public bool IgnorePrefix { get; set; }

        public string SearchString
        {
            get
            {
                if (!string.IsNullOrEmpty(_searchString))
                    return _searchString;

                return "";
            }

            set
            {
                _searchString = value;
            }
        }

        public string FullTextSearch
        {
            get
            {
                // The search text is processed in this order: % and _ are removed, a leading * is
                // noted, and then every * is removed. For example, "*ab_c" becomes "%abc%", while
                // "abc" becomes "abc%" unless IgnorePrefix is set. Empty or null text is returned
                // unchanged, so this property can return null where SearchString returns "".
                if (!string.IsNullOrEmpty(_searchString))
                {
                    string trimmedSearch = _searchString.Replace("%", "");
                    trimmedSearch = trimmedSearch.Replace("_", "");

                    bool startsWithWildCard = trimmedSearch.StartsWith("*");

                    trimmedSearch = trimmedSearch.Replace("*", "");

                    if (startsWithWildCard || IgnorePrefix)
                    {
                        return string.Format("{0}{1}{0}", "%", trimmedSearch);
                    }

                    return string.Format("{0}{1}", trimmedSearch, "%");
                }

                return _searchString;
            }
        }

        public string SortString { get; set; }

        public bool SortAscending { get; set; }

        public string SortColumn
        {
            get
            {
                if (!SortAscending)
                    return SortString + " DESC";

                return SortString;
            }
        }

        public int PageIndex
        {
            get
            {
                // PageSize must be nonzero for this division. Example: with TotalCount 100,
                // PageSize 50 and page index 2, the result is 1, the last page.
                if (OutOfBounds)
                    return (TotalCount / (PageSize)) - 1;

                if (!_pageIndex.HasValue)
                {
                    if (!_rowIndex.HasValue)
                        return 0;

                    // Without an explicit page, the page comes from the row: row 120 with PageSize
                    // 50 gives page 2.
                    return _rowIndex.Value / (PageSize);
                }
                return _pageIndex.Value;
            }
            set
            {
                _pageIndex = value;
            }
        }

        public int RowIndex
        {
            get
            {
                if (OutOfBounds)
                    return ((TotalCount / (PageSize)) - 1) * PageSize;

                if (!_rowIndex.HasValue)
                {
                    return (_pageIndex.HasValue ? _pageIndex.Value : 0) * PageSize;
                }
                return _rowIndex.Value;
            }
            set
            {
                _rowIndex = value;
                _pageIndex = null;
            }
        }

        public bool OutOfBounds
        {
            get
            {
                int currentPageIndex = _pageIndex.HasValue ? _pageIndex.Value : (_rowIndex.HasValue ? (_rowIndex.Value / PageSize) : 0);
                // This only flags the page exactly one past the end when the total is a multiple
                // of PageSize. With a total of 120, page 2 holds rows 100 to 119 and is not
                // flagged, because 120 % 50 is not 0. The constructor's TotalCount of -1 keeps
                // this false.
                return (TotalCount != 0 && currentPageIndex == (TotalCount / PageSize) && TotalCount % PageSize == 0);
            }
        }

        public int Skip
        {
            get
            {
                // Skip follows PageIndex, so it snaps to a page boundary and honours the clamp:
                // row 75 gives page 1 and Skip 50.
                return PageIndex * PageSize;
            }
        }

        public PagingFilter()
        {
            PageSize = PAGESIZENORMALGRID;
            SortAscending = true;
            SearchString = string.Empty;
            SortString = string.Empty;
            IgnorePrefix = false;
            // -1 keeps OutOfBounds false until a real count is assigned.
            TotalCount = -1;
        }

        public void UpdateFilter(PagingFilter filter)
        {
            IgnorePrefix = filter.IgnorePrefix;
            // The source's computed PageIndex, after any clamp and using its own PageSize, is
            // stored here as an explicit page index. Because of that it overrides any row index
            // this object already holds.
            PageIndex = filter.PageIndex;
            PageSize = filter.PageSize;
            SearchString = filter.SearchString;
            SortAscending = filter.SortAscending;
            SortString = filter.SortString;
            TotalCount = filter.TotalCount;
        }
    }
}
