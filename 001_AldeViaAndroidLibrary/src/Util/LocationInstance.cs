using Android.App;
using Android.Content;
using Android.Locations;
using Android.Net;
using Android.Gms.Location;
using Java.Lang;
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using BrireZo.Mobile.Domain;
using Exception = System.Exception;
using Android.Gms.Common.Apis;
using Java.Util.Concurrent;
using AldeVia.AndroidLibrary.Util;

namespace AldeVia.AndroidLibrary.Util
{
    /// <summary>
    /// Singleton that drives the whole location flow: permission, settings check, update request
    /// and mock filtering. Each step re-enters AcquireLocation, which decides the next step from
    /// the status fields.
    /// </summary>
    public class LocationInstance : Java.Lang.Object,
        Android.Gms.Location.ILocationListener,
        Android.Gms.Common.Apis.GoogleApiClient.IConnectionCallbacks,
        Android.Gms.Common.Apis.GoogleApiClient.IOnConnectionFailedListener
    {
        /// <summary>
        /// Guards only the creation of the singleton; the other members take no lock.
        /// </summary>
        private static readonly object _lock = new object();

        private static LocationInstance _instance;

        /// <summary>
        /// The GPS is available.
        /// </summary>
        public bool GpsAvailable { get; private set; }

        /// <summary>
        /// A base context that can be used by all methods.
        /// </summary>
        protected Context _context;

        /// <summary>
        /// Sets the interval between GPS updates in milleseconds.
        /// </summary>
        private long _updateInterval;

        /// <summary>
        /// Sets the priority/accuracy of the GPS requests.
        /// </summary>
        private int _priority = -1;

        /// <summary>
        /// Whether to allow mock locations or not.
        /// </summary>
        private bool _allowMockLocations;

        // STATUS FIELDS

        private bool _permissionGranted;
        /// <summary>
        /// Set once a location settings result has arrived in OnResult, even when that result was
        /// not a success.
        /// </summary>
        private bool _locationRequested;
        private bool _locationStatusOk;
        /// <summary>
        /// Set once RequestLocationUpdates succeeds; cleared only by Stop.
        /// </summary>
        private bool _updatesRequested;
        /// <summary>
        /// Set when the settings check reports ResolutionRequired, so the next AcquireLocation
        /// offers the resolution instead of checking providers.
        /// </summary>
        private bool _changeSettings;
        protected Android.Locations.Location _bestLocation;
        // End status

        /// <summary>
        /// GoogleApiClient for location services and requests.
        /// </summary>
        private GoogleApiClient _googleApiClient;

        /// <summary>
        /// Runs the delayed re-run of AcquireLocation; Stop removes what it still holds.
        /// </summary>
        private Handler _retryHandler;

        /// <summary>
        /// Location request object.
        /// </summary>
        private LocationRequest _locationRequest;

        /// <summary>
        /// Location status received with the callback
        /// </summary>
        private Statuses _locationStatus;

        /// <summary>
        /// Turn on or off mock locations checking.
        /// </summary>
        private bool _mockLocationsEnabled;

        /// <summary>
        /// Once a mock location is detected, store it here.
        /// </summary>
        private Android.Locations.Location _lastMockLocation;

        /// <summary>
        /// Keep count of good location readings and stop filtering out mock locations after X good readings.
        /// </summary>
        private int _numGoodReadings;

        // Used to make sure we don't show too many prompts for the user.
        private int _numTimesPermissionDeclined;
        /// <summary>
        /// Prompt counters. Each kind of prompt is raised at most two times; ResetProviders clears
        /// only the settings and resolution counters.
        /// </summary>
        private int _numTimesLocationSettingsRequested;
        private int _numTimesResolutionRequested;

        public static class RequestCodes
        {
            public const int REQUEST_CHECK_SETTINGS = 4500;
            public const int REQUEST_LOCATION_PERMISSION = 4501;
            public const int LOCATION_SOURCE_SETTINGS = 4502;
            public const int REQUEST_APP_SETTINGS = 4503;
            /// <summary>
            /// REQUEST_DEV_SETTINGS and REQUEST_LOCATION_SETTINGS share the value 4504, so a result
            /// with that code cannot be told apart by its code alone.
            /// </summary>
            public const int REQUEST_DEV_SETTINGS = 4504;
            public const int REQUEST_LOCATION_SETTINGS = 4504;

            /// <summary>
            /// The 4504 value appears twice in this list, so it can hold duplicates.
            /// </summary>
            public static List<int> AllCodes = new List<int>
            {
        REQUEST_CHECK_SETTINGS,
        REQUEST_LOCATION_PERMISSION,
        LOCATION_SOURCE_SETTINGS,
        REQUEST_APP_SETTINGS,
        REQUEST_DEV_SETTINGS,
        REQUEST_LOCATION_SETTINGS
            };
        }

        /// <summary>
        /// Singleton
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static LocationInstance GetInstance(Context context)
        {
            // Double-checked creation. The outer check avoids taking the lock on later calls, and
            // the inner check stops two racing callers from building two instances.
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        // The application context is stored so the singleton does not keep an
                        // Activity alive. Any context passed on a later call is ignored.
                        _instance = new LocationInstance(context.ApplicationContext);
                    }
                }
            }

            return _instance;
        }

        private LocationInstance(Context context,
        Accuracy accuracy = Accuracy.High,
        long updateInterval = 5000L,
        bool allowMockLocations = false)
        {
            _context = context ?? throw new ArgumentNullException("Context");

            Init(accuracy, updateInterval, allowMockLocations);

        }

        /// <summary>
        /// Lets the settings and resolution prompts be shown again, up to two more times each, and
        /// then checks the providers again right away; with a provider on, a started flow goes on.
        /// </summary>
        public void ResetProviders()
        {
            _numTimesLocationSettingsRequested = 0;
            _numTimesResolutionRequested = 0;

            ProvidersChanged();
        }


        /// <summary>
        /// Maps Accuracy to a Play Services priority. Any value not listed falls back to
        /// PriorityNoPower, which only receives locations that other apps request.
        /// </summary>
        void Init(Accuracy accuracy, long updateInterval, bool allowMockLocations)
        {
            switch (accuracy)
            {
                case Accuracy.High:
                    _priority = LocationRequest.PriorityHighAccuracy;
                    break;
                case Accuracy.Medium:
                    _priority = LocationRequest.PriorityBalancedPowerAccuracy;
                    break;
                case Accuracy.Low:
                    _priority = LocationRequest.PriorityLowPower;
                    break;
                default:
                    _priority = LocationRequest.PriorityNoPower;
                    break;
            }

            _updateInterval = updateInterval;
            _allowMockLocations = allowMockLocations;

            // Builds the client once only, so calling Init again keeps the existing connection and
            // listeners.
            if (_googleApiClient == null)
            {
                // Create and configure the google api client upon this request
                _googleApiClient = new GoogleApiClient.Builder(_context)
                    .AddConnectionCallbacks(this)
                    .AddOnConnectionFailedListener(this)
                    .AddApi(LocationServices.API)
                    .Build();
            }
        }

        public event EventHandler<OpenSettingsOptions> LocationPermissionPermanentlyDeclined;
        public event EventHandler<OpenSettingsOption<Statuses>> RequestResolutionForResult;
        public event EventHandler RequestLocationPermission;
        public event EventHandler<OpenSettingsOptions> NoProvidersEnabled;
        public event EventHandler<OpenSettingsOptions> OnMockLocationsDetected;
        public event EventHandler<Android.Locations.Location> LocationUpdated;

        /// <summary>
        /// Tag for logging.
        /// </summary>
		private readonly string TAG = "LocationHelper";

        /// <summary>
        /// Whether or not the connection to the Google API client failsn.
        /// </summary>
        public bool ConnectionDidFail { get; private set; }

        /// <summary>
        /// Starts the listener with the given options.
        /// </summary>
        public void Start()
        {
            // The mock flag is refreshed on every Start, so a change in settings takes effect
            // after a restart.
            CheckMockLocations();

            // When the client is already connecting, AcquireLocation only re-checks permission
            // until OnConnected runs. Otherwise OnConnected starts the flow.
            if (_googleApiClient.IsConnected || _googleApiClient.IsConnecting)
                AcquireLocation();
            else
                _googleApiClient.Connect();
        }

        /// <summary>
        /// Stops the listener and disconnects the Google API client.
        /// </summary>
        public void Stop()
        {
            if (_googleApiClient.IsConnected)
            {
                // Stop receiving location updates
                LocationServices.FusedLocationApi.RemoveLocationUpdates(_googleApiClient, this);

                _googleApiClient.Disconnect();
            }

            // A re-run still pending would connect again and request updates after this stop.
            _retryHandler?.RemoveCallbacksAndMessages(null);

            // Clears the status so the next Start repeats the permission check, the settings check
            // and the update request. The prompt counters and _bestLocation are kept.
            _locationRequested = _locationStatusOk = _updatesRequested = _permissionGranted = false;
        }

        /// <summary>
        /// Returns the best location from Google Play services location API.
        /// Can return null if the event PermissionPermanentlyDeclined gets triggered.
        /// </summary>
        /// <returns></returns>
		public Android.Locations.Location GetBestLocation()
        {
            return _bestLocation;
        }

        /// <summary>
        /// Call this from an activity if you want LocationHelper to handle the permission requests.
        /// Returns true if the permission was granted, otherwise false.
        /// </summary>
		public bool OnPermissionsUpdated()
        {
            // Called after the permission dialog returns. Only ACCESS_FINE_LOCATION is checked
            // here; coarse location alone counts as declined.
            if (!PermissionHelper.HasPermission(_context, new string[] { Android.Manifest.Permission.AccessFineLocation }))
            {
                _numTimesPermissionDeclined++;

                // Offers the app details screen for the first two declines only. After that a
                // warning is logged and the method returns false.
                if (_numTimesPermissionDeclined <= 2 && LocationPermissionPermanentlyDeclined != null)
                {
                    // https://stackoverflow.com/questions/33083644/org-jraf-android-piratelocationprovider-intent-not-found
                    var openSettingsOptions = new OpenSettingsOptions
                    {
                        Action = Android.Provider.Settings.ActionApplicationDetailsSettings,
                        RequestCode = RequestCodes.REQUEST_APP_SETTINGS,
                        Uri = Android.Net.Uri.FromParts("package", _context.PackageName, null)
                    };

                    LocationPermissionPermanentlyDeclined(this, openSettingsOptions);
                }
                else
                {
                    Android.Util.Log.Warn(TAG, "Permission permanently declined but we cannot show the app settings to the user");
                }

                return false;
            }
            else
            {
                AcquireLocation();

                return true;
            }
        }

        /// <summary>
        /// Handle the results from settings request or resolution request in the activity.
        /// </summary>
        /// <param name="resultCode"></param>
		public void OnActivityResult(Result resultCode)
        {
            // Any result that is not Ok still goes through AcquireLocation, so the user may be
            // prompted again until the counters run out.
            if (resultCode == Result.Ok)
            {
                _changeSettings = false;
                _locationStatusOk = true;
            }

            AcquireLocation();
        }

        /// <summary>
        /// Change the location settings with the given activity as a source.
        /// </summary>
		public void ChangeLocationSettings()
        {
            // With no status, or a status that has no resolution, nothing happens and the flow
            // does not move on.
            if (_locationStatus == null) return;
            if (!_locationStatus.HasResolution) return;

            _numTimesResolutionRequested++;

            // After two resolution requests, or with no subscriber, the resolution is dropped and
            // the flow goes on with the current settings.
            if (RequestResolutionForResult != null && _numTimesResolutionRequested <= 2)
            {
                var dataObject = new OpenSettingsOption<Statuses>(RequestCodes.REQUEST_CHECK_SETTINGS, _locationStatus);

                RequestResolutionForResult(this, dataObject);
            }
            else
            {
                Android.Util.Log.Warn(TAG, "Cannot change accuracy as the event is not bound or user has declined this max. 2 times.");

                // Protect against app stopping working if PendingIntent is null or most probably this can happen...
                _changeSettings = false;

                AcquireLocation();
            }
        }

        /// <summary>
        /// Request the required permissions and start location retrieval process.
        /// </summary>
		protected void AcquireLocation()
        {
            // Step order: permission, then the settings check, then a settings resolution or a
            // provider check, then updates, then an availability check. Each missing step returns,
            // and a callback calls this again.
            if (!_permissionGranted)
            {
                CheckLocationPermission();
            }

            if (!_permissionGranted)
            {
                // The permission request is raised only while there have been fewer than two
                // declines. With none left, nothing more happens until the permission changes.
                if (_numTimesPermissionDeclined < 2)
                {
                    if (RequestLocationPermission != null)
                    {
                        RequestLocationPermission(this, new EventArgs());
                    }
                    else
                    {
                        Android.Util.Log.Warn(TAG, "No location permission has been granted. Are you binding the event RequestLocationPermission?");
                    }
                }
            }
            else
            {
                if (!_locationRequested)
                {
                    RequestLocation();
                }
                else
                {
                    if (!_locationStatusOk)
                    {
                        if (_changeSettings)
                        {
                            // The prompt's answer comes back through OnActivityResult, which runs
                            // the flow again; without a prompt, ChangeLocationSettings runs it.
                            ChangeLocationSettings();
                            return;
                        }
                        else
                        {
                            // Stops here when no provider is enabled. ProvidersChanged or
                            // ResetProviders runs the flow again once one is.
                            if (!CheckProviders()) return;
                        }
                    }

                    if (!_updatesRequested)
                    {
                        RequestLocationUpdates();

                        // Runs this again one second later, which moves the flow to the
                        // availability check. If updates could not be requested, it retries every
                        // second. The Handler is built on the calling thread, so that thread needs
                        // a Looper.
                        _retryHandler ??= new Handler();
                        _retryHandler.PostDelayed(() =>
                        {
                            AcquireLocation();
                        }, 1000);
                    }
                    else
                    {
                        if (!CheckLocationAvailability())
                        {
                            CheckProviders();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Use the last known location while the updates are being requested.
        /// Updated when we get a location update.
        /// </summary>
        protected void CheckInitialLocation()
        {
            // The last known location is used only after the settings check has succeeded.
            // GetLastLocation may give null, which OnLocationChanged ignores.
            if (_googleApiClient == null || !_googleApiClient.IsConnected || !_locationRequested || !_locationStatusOk || !_permissionGranted)
                return;

            try
            {
                var lastLocation = LocationServices.FusedLocationApi.GetLastLocation(_googleApiClient);

                OnLocationChanged(lastLocation);
            }
            catch (Java.Lang.Exception e)
            {
                AccessContext.Logger.LogException(e);
            }
        }

        /// <summary>
        /// Check if mock locations are enabled on the device.
        /// </summary>
        void CheckMockLocations()
        {
            // Before API 18, the global mock location setting marks every reading as mock. From
            // API 18 on, IsLocationPlausible checks each location instead.
            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr2 &&
                !Settings.Secure.GetString(_context.ContentResolver, "mock_location").Equals("0"))
            {
                _mockLocationsEnabled = true;
            }
            else
            {
                _mockLocationsEnabled = false;
            }
        }

        /// <summary>
        /// Check if the required permissions are granted.
        /// </summary>
		void CheckLocationPermission()
        {
            // Below API 23, permissions are granted at install time, so they count as granted
            // without a check.
            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.M)
                _permissionGranted = true;
            else if (PermissionHelper.HasPermission(_context, new string[] { Android.Manifest.Permission.AccessFineLocation }))
                _permissionGranted = true;
            else
                _permissionGranted = false;
        }

        /// <summary>
        /// Request location with options provided by the user in the constructor.
        /// </summary>
        void RequestLocation()
        {
            // When the client is not connected yet, this only connects, and OnConnected calls
            // AcquireLocation again.
            if (!_googleApiClient.IsConnected)
            {
                _googleApiClient.Connect();
            }
            else
            {
                // AddApi(LocationServices.API) method is a requirement for this to work instead of:
                // LocationRequest.SetProvider(Constants.ProviderNetwork) // or ProviderGPS

                // Create a new location request based on options that were set
                _locationRequest = LocationRequest.Create();
                _locationRequest.SetPriority(_priority);
                _locationRequest.SetInterval(_updateInterval);
                // The fastest interval equals the interval, so updates faster than _updateInterval
                // (5000 ms by default) are not delivered.
                _locationRequest.SetFastestInterval(_updateInterval);

                var locationSettingsRequestBuilder = new LocationSettingsRequest.Builder()
                    .AddLocationRequest(_locationRequest);

                // SetAlwaysShow asks for the resolution dialog even when location is fully off.
                locationSettingsRequestBuilder.SetAlwaysShow(true);

                LocationServices.SettingsApi.CheckLocationSettings(_googleApiClient,
                    locationSettingsRequestBuilder.Build()).SetResultCallback(new System.Action<LocationSettingsResult>(OnResult));
            }
        }

        /// <summary>
        /// Check if location updates can be requested for while the app is open.
        /// </summary>
        /// <returns></returns>
		bool CheckLocationAvailability()
        {
            // Returns false when it cannot check, which makes AcquireLocation fall back to
            // CheckProviders.
            if (!_googleApiClient.IsConnected || !_permissionGranted) return false;

            try
            {
                // Check if location availability returned results with isLocationAvailable true
                var locationAvailability = LocationServices.FusedLocationApi.GetLocationAvailability(_googleApiClient);

                return locationAvailability != null && locationAvailability.IsLocationAvailable;
            }
            catch (System.Security.SecurityException e)
            {
                // Not subscribed to correct location service... Re-request?
                Android.Util.Log.Warn(TAG, "Could not check location availability:\n" + e.Message);

                return false;
            }
        }

        /// <summary>
        /// Invoked from the receiver to make sure the settings are still valid; with a provider on,
        /// a started flow goes on.
        /// </summary>
		public void ProvidersChanged()
        {
            if (CheckProviders() && _permissionGranted) AcquireLocation();
        }

        /// <summary>
        /// Check for the location providers.
        /// </summary>
        bool CheckProviders()
        {
            var lm = (LocationManager)_context.GetSystemService(Context.LocationService);
            bool gps_enabled = lm.IsProviderEnabled(LocationManager.GpsProvider);
            bool network_enabled = lm.IsProviderEnabled(LocationManager.NetworkProvider);

            // One provider is enough, so GPS off with network location on still counts as
            // available.
            GpsAvailable = (gps_enabled || network_enabled);

            // If we have a result, we are good to go.
            if (GpsAvailable) return true;

            // Each failed check adds to the count, including checks from ProvidersChanged. The
            // prompt event is raised only on the first two.
            _numTimesLocationSettingsRequested++;

            if (NoProvidersEnabled != null && _numTimesLocationSettingsRequested <= 2)
            {
                var options = new OpenSettingsOptions
                {
                    RequestCode = RequestCodes.LOCATION_SOURCE_SETTINGS,
                    Action = Android.Provider.Settings.ActionLocationSourceSettings
                };

                NoProvidersEnabled(this, options);
            }
            else
            {
                Android.Util.Log.Error(TAG, "No providers are enabled and NoProvidersEnabled is not bound or still denied after we've asked 2 times.");
            }

            return false;
        }

        /// <summary>
        /// Request location updates and set the result.
        /// </summary>
		void RequestLocationUpdates()
        {
            // Needs a connected client and a finished settings check, because _locationRequest is
            // created in RequestLocation.
            if (_googleApiClient == null || !_googleApiClient.IsConnected ||
                        !_locationRequested || !_permissionGranted) return;

            try
            {
                // Accuracy and fastest timeinterval was already set in the settings builder with the _locationRequest
                LocationServices.FusedLocationApi.RequestLocationUpdates(_googleApiClient, _locationRequest, this);

                // We're always asking for updates only while accuired
                _updatesRequested = true;
            }
            catch (System.Security.SecurityException e)
            {
                Android.Util.Log.Error(TAG, "Could not request location updates:\n" + e.Message);
            }
        }

        /// <summary>
        /// Check if the given location is from a mock location provider.
        /// </summary>
        /// <param name="location"></param>
		private bool IsLocationPlausible(Android.Locations.Location location)
        {
            if (location == null) return false;

            // A mock reading resets the good-reading count and becomes the reference point for
            // later readings.
            if (_mockLocationsEnabled || (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.JellyBeanMr2 && location.IsFromMockProvider))
            {
                _lastMockLocation = location;
                _numGoodReadings = 0;
            }
            else
            {
                // increase counter terminating upon a very high number just to be sure no overflow on the int...
                // we don't want to keep filtering after a while...
                _numGoodReadings = System.Math.Min(_numGoodReadings + 1, 1000000);
            }

            // Stop filtering after 20 good events
            if (_numGoodReadings >= 20)
            {
                _lastMockLocation = null;
            }

            // Only return best location if not from a mock location source
            if (_lastMockLocation != null && location.DistanceTo(_lastMockLocation) <= 1000)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets invoked when the system connects to the google play location services.
        /// </summary>
        /// <param name="connectionHint"></param>
		public void OnConnected(Bundle connectionHint)
        {
            AcquireLocation();
        }

        /// <summary>
        /// Event invoked when a new location is received by the system from GPS/Network or Passive providers.
        /// </summary>
        /// <param name="location"></param>
		public void OnLocationChanged(Android.Locations.Location location)
        {
            if (location == null) return;

            bool isLocationPlausible = IsLocationPlausible(location);

            // Readings are kept when mock locations are allowed; the plausibility check still runs
            // to update its counters. A rejected reading leaves _bestLocation unchanged.
            if (!_allowMockLocations && !isLocationPlausible)
            {
                if (OnMockLocationsDetected != null)
                {
                    var options = new OpenSettingsOptions
                    {
                        Action = Android.Provider.Settings.ActionApplicationDevelopmentSettings,
                        RequestCode = RequestCodes.REQUEST_DEV_SETTINGS
                    };

                    OnMockLocationsDetected(this, options);
                }
                else
                {
                    Android.Util.Log.Warn(TAG, "Mock locations detected and OnMockLocationsDetected is not bound.");
                }
            }
            else
            {
                _bestLocation = location;

                Android.Util.Log.Info(TAG, "Location received: Lat: " + location.Latitude.ToString("F5") + ", " + "Lon: " + location.Longitude.ToString("F5"));

                if (LocationUpdated != null)
                {
                    LocationUpdated(this, location);
                }
                else
                {
                    Android.Util.Log.Info(TAG, "Location was updated, but app is not listening to it.");
                }
            }
        }

        /// <summary>
        /// Callback when the settings has been requested.
        /// </summary>
        /// <param name="result"></param>
        public void OnResult(LocationSettingsResult result)
        {
            if (result == null)
            {
                AccessContext.Logger.Log("LocationSettingsResult received was null!");
                return;
            }

            // Marked before the switch, so any other status code leaves _locationStatusOk as it
            // was and the flow moves on to CheckProviders.
            _locationRequested = true;
            _locationStatus = result.Status;

            switch (_locationStatus.StatusCode)
            {
                case LocationSettingsStatusCodes.Success:
                    _locationStatusOk = true;
                    CheckInitialLocation();
                    break;
                case LocationSettingsStatusCodes.ResolutionRequired:
                    _locationStatusOk = false;
                    _changeSettings = true;
                    break;
                // There is no resolution here. AcquireLocation then checks the providers and may
                // show the location settings screen.
                case LocationSettingsStatusCodes.SettingsChangeUnavailable:
                    _locationStatusOk = false;
                    break;
            }

            AcquireLocation();
        }

        /// <summary>
        /// Invoked if android tells us it has suspended the connection.
        /// </summary>
        /// <param name="cause"></param>
		public void OnConnectionSuspended(int cause)
        {
            try
            {
                string causeDescription = null;

                // Known codes: 1 is service disconnected and 2 is network lost. Any other code is
                // logged with a null description.
                if (cause == 1)
                {
                    causeDescription = "CauseServiceDisconnected";
                }
                if (cause == 2)
                {
                    causeDescription = "CauseNetworkLost";
                }

                // The exception is thrown only so it is caught just below and logged through the
                // logger. It never leaves this method.
                throw new LocationProviderException("Connection suspended with cause: " + causeDescription);
            }
            catch (Exception ex)
            {
                AccessContext.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Invoked when the result received is failed in some way.
        /// </summary>
        /// <param name="result"></param>
		public void OnConnectionFailed(Android.Gms.Common.ConnectionResult result)
        {
            try
            {
                // Only the first failure is logged. Because the exception is always thrown here,
                // the catch sets ConnectionDidFail and later failures are silent. A failed connect
                // is not retried here.
                if (!ConnectionDidFail)
                {
                    // If the Play services package is missing, GetPackageInfo throws instead. That
                    // also ends in the catch and sets the flag.
                    var packageInfo = _context.PackageManager.GetPackageInfo("com.google.android.gms", 0);
                    string gpssversion = packageInfo.VersionName;
                    throw new LocationProviderException("Connection failed with statuscode: " + result.ErrorCode +
                                                        ", ConnectionResult: " + result +
                                                        ", Google play services version: " + gpssversion);
                }
            }
            catch (Exception ex)
            {
                ConnectionDidFail = true;
                AccessContext.Logger.LogException(ex);
            }
        }
    }


    /// <summary>
    /// Used only to carry a message into the exception logger.
    /// </summary>
    public class LocationProviderException : Exception
    {
        public LocationProviderException(string message) : base(message)
        {
        }
    }

}

namespace AldeVia.AndroidLibrary.Util
{
    public static class LocationUtil
    {

        public static bool HasProviders(Context context)
        {
            if (context == null) return false;

            var lm = (LocationManager)context.GetSystemService(Context.LocationService);
            bool gps_enabled = lm.IsProviderEnabled(LocationManager.GpsProvider);
            bool network_enabled = lm.IsProviderEnabled(LocationManager.NetworkProvider);

            return (gps_enabled || network_enabled);
        }

        /// <summary>
        /// Returns true only when both GPS and network location are on, or the mode is
        /// HighAccuracy. Returns false when it cannot tell.
        /// </summary>
        public static bool HasHighAccuracy(Context context)
        {
            if (context == null) return false;

            // Only for Android 9 Pie+
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.P)
            {
                var lm = (LocationManager)context.GetSystemService(Context.LocationService);
                bool gps_enabled = lm.IsProviderEnabled(LocationManager.GpsProvider);
                bool network_enabled = lm.IsProviderEnabled(LocationManager.NetworkProvider);

                return (gps_enabled && network_enabled);
            }

            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                try
                {

                    // From API 19 to 27, the location mode setting is read. If reading it fails,
                    // false is returned.
                    var locationMode = (SecurityLocationMode)Settings.Secure.GetInt(context.ContentResolver, Settings.Secure.LocationMode);

                    if (locationMode == SecurityLocationMode.HighAccuracy && locationMode != SecurityLocationMode.Off)
                    {
                        return true;
                    }


                }
                catch (System.Exception ex)
                {

                    AccessContext.Logger.Log("Could not get location mode accuracy: " + ex.Message);
                }
            }
            else
            {
                // Before API 19, any allowed provider at all counts as high accuracy.
                string locationProviders = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.LocationProvidersAllowed);

                if (!string.IsNullOrWhiteSpace(locationProviders)) return true;

            }


            return false;
        }
    }
}
