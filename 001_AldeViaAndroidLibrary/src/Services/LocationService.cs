/*
 * Base class for a started and bound Android service that passes location updates to subclasses. A
 * start request gets the shared LocationInstance, subscribes to its LocationUpdated event and
 * starts it; destroying the service unsubscribes and stops it. Binding returns a LocationBinder,
 * through which a client in the same process reaches the service. Subclasses supply the logging
 * and the handling of each location.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using AldeVia.AndroidLibrary.Util;

namespace AldeVia.AndroidLibrary.Services
{
    public abstract class LocationService : Service
    {
        private LocationBinder _binder;
        private LocationInstance _locationInstance;

        public override void OnCreate()
        {
            base.OnCreate();
            _binder = new LocationBinder(this);
        }

        /// <summary>
        /// Needs an earlier OnStartCommand, as only that sets _locationInstance.
        /// </summary>
        public void ProvidersChanged()
        {
            _locationInstance.ProvidersChanged();
        }

        public override IBinder OnBind(Intent intent)
        {
            LogInfo("LocationService", "New bind request");
            return _binder;
        }

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            LogInfo("LocationService", "Start requested");

            if (_binder == null)
            {
                _binder = new LocationBinder(this);
            }

            // Only the first start subscribes, so repeated start requests add no duplicate
            // handlers, while Start runs every time.
            if (_locationInstance == null)
            {
                _locationInstance = LocationInstance.GetInstance(this);
                _locationInstance.LocationUpdated += LocationInstance_LocationUpdated;
            }

            _locationInstance.Start();

            // Sticky asks the system to recreate the service after killing it and call
            // OnStartCommand again, possibly with a null intent.
            return StartCommandResult.Sticky;
        }

        protected abstract void LogInfo(string key, string message);

        protected abstract void LocationInstance_LocationUpdated(object sender, Location e);

        public override void OnDestroy()
        {
            LogInfo("LocationService", "Stopping service");

            if (_locationInstance != null)
            {
                _locationInstance.LocationUpdated -= LocationInstance_LocationUpdated;
                _locationInstance.Stop();
            }

            base.OnDestroy();
        }
    }

    public class LocationBinder : Binder
    {
        public LocationBinder(LocationService service)
        {
            this.Service = service;
        }

        public LocationService Service { get; }
    }
}
