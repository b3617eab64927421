/*
 * Ties a loading indicator to the lifetime of a Callback and returns the same callback so calls
 * can be chained.
 */
using AldeVia.AndroidLibrary.GeoBase;
using BrireZo.Mobile.Domain;

namespace TransportTicketApp.Code
{
    public static class Extensions
    {
        #region Callbacks

        /// <summary>
        /// Sets IsLoading on the UI thread first, then clears it on the UI thread in Finally,
        /// whether the callback succeeded or failed.
        /// </summary>
        public static Callback<T> SubscribeLoadable<T>(this Callback<T> callback, ILoadable loadable, Android.App.Activity act)
        {
            // Is loading
            act.RunOnUiThread(delegate { loadable.IsLoading = true; });

            // End of loading
            callback.Finally(delegate
            {
                act.RunOnUiThread(delegate { loadable.IsLoading = false; });
            });

            // Return the callback
            return callback;
        }

        /// <summary>
        /// Tracks the callback in LoadingObjects until Finally removes it; unlike the other
        /// overload, these collection changes are not posted to the UI thread.
        /// </summary>
        public static Callback<T> SubscribeLoadable<T>(this Callback<T> callback, ILoadableSubscriber loadableSubscriber)
        {
            // Is loading
            loadableSubscriber.LoadingObjects.Add(callback);

            // End of loading
            callback.Finally(delegate
            {
                loadableSubscriber.LoadingObjects.Remove(callback);
            });

            // Return the callback
            return callback;
        }

        #endregion
    }
}
