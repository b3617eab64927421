/*
 * Callback contract notified when an image result has been received.
 */
using Android.Content;

namespace AldeVia.AndroidLibrary.Util
{
    public interface IImageResultCallback
    {
        void OnResultReceived();
    }
}
