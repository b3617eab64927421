/*
 * Callback contract through which an implementer receives a key as a string.
 */
namespace AldeVia.AndroidLibrary.GeoBase
{
    public interface IReceiveAppCenterKeyCallBack
    {
        void OnKeyReceived(string key);
    }
}
