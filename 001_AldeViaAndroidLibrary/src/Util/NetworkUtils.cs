/*
 * Reports whether the active network is connected. The out flag tells whether that network is
 * Wi-Fi.
 */
using Android.Content;
using Android.Net;

namespace AldeVia.AndroidLibrary.Util
{
    public class NetworkUtils
    {
        public static bool IsOnline(Context context, out bool wifiEnabled)
        {
            bool isOnline = false;
            wifiEnabled = false;

            // On any exception both results stay false.
            try
            {
                ConnectivityManager cm = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
                NetworkInfo netInfo = cm.ActiveNetworkInfo;
                isOnline = netInfo != null && netInfo.IsConnected;

                // A Wi-Fi network is flagged even when it is not connected.
                wifiEnabled = netInfo != null && netInfo.Type == ConnectivityType.Wifi;
            }
            catch
            {
                isOnline = false;
            }

            return isOnline;
        }
    }
}
