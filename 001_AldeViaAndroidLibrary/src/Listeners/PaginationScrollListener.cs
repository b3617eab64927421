/*
 * Asks a listener to load the next page when a RecyclerView with a linear layout is scrolled to
 * its end.
 */
using AndroidX.RecyclerView.Widget;
using System;

namespace AldeVia.AndroidLibrary.Listeners
{
    public class PaginationScrollListener : RecyclerView.OnScrollListener
    {
        private LinearLayoutManager _lln;
        private IOnPaginationListener _listener;

        /// <param name="lln">Layout Manager</param>
        /// <param name="listener">Listener to execute API</param>
        public PaginationScrollListener(LinearLayoutManager lln, IOnPaginationListener listener)
        {
            _lln = lln;
            _listener = listener;

            if (_listener == null)
            {
                throw new ArgumentNullException("Listener cannot be null!");
            }
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            var visibleItemCount = _lln.ChildCount;
            var totalItemCount = _lln.ItemCount;
            var firstVisibleItemPosition = _lln.FindFirstVisibleItemPosition();
            
            if (!_listener.IsLoading() && !_listener.IsLastPage())
            {
                // Fires when the last loaded item is visible: for example, 10 visible items
                // starting at position 40 of 50 give 50 >= 50. A position of -1, as when no item
                // is visible, is skipped. The check runs on every scroll in either direction, so
                // IsLoading must turn true to stop repeat calls.
                if ((visibleItemCount + firstVisibleItemPosition) >= totalItemCount
                    && firstVisibleItemPosition >= 0)
                {
                    _listener.LoadMoreItems();
                }
            }
        }
    }
}
