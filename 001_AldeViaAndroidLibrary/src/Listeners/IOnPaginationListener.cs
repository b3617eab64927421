/*
 * Contract a pagination listener implements to load more items and report page state.
 */
namespace AldeVia.AndroidLibrary.Listeners
{
    public interface IOnPaginationListener
    {
        void LoadMoreItems();
        int GetTotalPageCount();
        bool IsLastPage();
        bool IsLoading();
    }
}
