/*
 * Android service, registered under a fixed Java class name, that stores each location update in
 * TransportTicketApplication.LastLocation and writes the base service's log messages to logcat at
 * info level.
 */
using Android.App;
using Android.Locations;
using Android.Util;
using AldeVia.AndroidLibrary.Services;

namespace TransportTicketApp.Services
{
    [Service(Name = "be.aldevia.transportticketapp.transportticket_app.LocationService")]
    public class TransportAppLocationService : LocationService
    {
        protected override void LocationInstance_LocationUpdated(object sender, Location e)
        {
            TransportTicketApplication.LastLocation = e;
        }

        protected override void LogInfo(string key, string message)
        {
            Log.Info(key, message);
        }
    }
}
