/*
 * Carries one page of results together with the paging, sort and search settings that produced it,
 * and derives item positions and a page count from them. It can be built from a PagingFilter or
 * from separate values. Filter turns the settings back into a new PagingFilter for the next
 * request.
 */
using System;
using System.Collections.Generic;

namespace AldeVia.Mobile.Domain
{
    public class PagedList<T>
    {
        public List<T> Items { get; set; }

        public PagedList()
        { }

        public PagedList(IEnumerable<T> e, PagingFilter filter)
        {
            PageSize = filter.PageSize;
            TotalCount = filter.TotalCount;
            PageIndex = filter.PageIndex;
            Sort = filter.SortString;
            SortAscending = filter.SortAscending;
            SearchString = filter.SearchString;

            // Copies the sequence into a new list, so later changes to the source do not reach
            // Items.
            Items = new List<T>(e);
        }

        /// <summary>
        /// No search string is passed, so SearchString takes whatever the new PagingFilter holds by
        /// default.
        /// </summary>
        public PagedList(IEnumerable<T> e, int pageIndex, int pageSize, string sort, bool sortAscending, int totalCount) : this(e,
            new PagingFilter
            {
                PageSize = pageSize,
                PageIndex = pageIndex,
                SortString = sort,
                SortAscending = sortAscending,
                TotalCount = totalCount
            })
        { }

        public int FirstItemIndex
        {
            get
            {
                // With PageIndex counted from zero, PageSize 20 and PageIndex 2 give 41 here and
                // 45 from LastItemIndex for five items. An empty page gives 40 for both.
                if (Items.Count == 0) return PageSize * PageIndex;
                else return PageSize * PageIndex + 1;
            }
        }

        public int LastItemIndex { get { return PageSize * PageIndex + Items.Count; } }

        /// <summary>
        /// number of the page that the current items represent
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Rounds TotalCount / PageSize up: 45 and 20 give 2 + 1 = 3. An empty Items gives 0
        /// whatever TotalCount says, and a PageSize of 0 with items present throws
        /// DivideByZeroException.
        /// </summary>
        public int PageCount { get { return Items.Count == 0 ? 0 : (int)(TotalCount / PageSize) + (TotalCount % PageSize > 0 ? 1 : 0); } }

        public int PageSize { get; set; }

        public string Sort { get; set; }

        public bool SortAscending { get; set; }

        public string SearchString { get; set; }

        public long TotalCount { get; set; }

        /// <summary>
        /// Builds a new filter on each read; a TotalCount above int.MaxValue makes Convert.ToInt32
        /// throw OverflowException.
        /// </summary>
        public PagingFilter Filter { get { return new PagingFilter { PageSize = PageSize, TotalCount = Convert.ToInt32(TotalCount), PageIndex = PageIndex, SortString = Sort, SortAscending = SortAscending, SearchString = SearchString }; } }
    }
}
