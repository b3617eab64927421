/*
 * Event arguments pairing a request code with either a settings intent action and optional URI, or
 * a typed payload such as a location status.
 */
using Android.Net;

namespace AldeVia.AndroidLibrary.Util
{

    public class OpenSettingsOptions
    {
        public int RequestCode { get; set; }
        public string Action { get; set; }
        public Uri Uri { get; set; }
    }

    public class OpenSettingsOption<T>
    {
        public OpenSettingsOption(int requestCode, T data)
        {
            RequestCode = requestCode;
            Data = data;
        }
        public int RequestCode { get; set; }
        public T Data { get; set; }

    }
}
