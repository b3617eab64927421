/*
 * Paging filter base whose subclasses must report an active state and an active count.
 */
namespace AldeVia.Mobile.Domain
{
    public abstract class TogglablePagingFilter : PagingFilter
    {
        public abstract bool IsActive { get; }

        public abstract int ActiveCount { get; }
    }
}
