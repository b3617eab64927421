/*
 * Broadcast receiver that, on each broadcast it gets, asks the LocationManager whether the GPS and
 * network providers are on. It calls the given activity's OnLocationProviderDisabled only when
 * both are off.
 */
using Android.Content;
using Android.Locations;

namespace TransportTicketApp.Receiver
{
    public class LocationProviderDisabledReceiver : BroadcastReceiver
    {
        private readonly BaseActivity _listener;

        public LocationProviderDisabledReceiver(BaseActivity listener)
        {
            _listener = listener;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            LocationManager lm = (LocationManager)context.GetSystemService(Context.LocationService);
            bool gps_enabled = lm.IsProviderEnabled(LocationManager.GpsProvider);
            bool network_enabled = lm.IsProviderEnabled(LocationManager.NetworkProvider);

            // One provider that is still on is enough, so nothing is reported in that case.
            if (!gps_enabled && !network_enabled)
            {
                _listener.OnLocationProviderDisabled();
            }
        }
    }
}
