// Device stand-in: Google Play Services location (GoogleApiClient, fused location, settings check), written from what the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Locations;
using Android.OS;

namespace Android.Gms.Common
{
    public partial class ConnectionResult : Java.Lang.Object
    {
        /// <summary>
        /// ErrorCode is never set in this stub, so it always reads 0, whereas a ConnectionResult
        /// from Play Services carries the code of the failure it reports.
        /// </summary>
        public int ErrorCode { get; }
    }
}

namespace Android.Gms.Common.Apis
{
    public partial class Api : Java.Lang.Object
    {
    }

    /// <summary>Connects on the UI queue: OnConnected follows Connect as soon as the queue runs.</summary>
    public partial class GoogleApiClient : Java.Lang.Object
    {
        readonly List<IConnectionCallbacks> _callbacks;

        GoogleApiClient(List<IConnectionCallbacks> callbacks)
        {
            _callbacks = callbacks;
        }

        public bool IsConnected { get; private set; }

        public bool IsConnecting { get; private set; }

        public void Connect()
        {
            if (IsConnected || IsConnecting)
                return;
            IsConnecting = true;
            Device.Device.Post(() =>
            {
                if (!IsConnecting)
                    return;
                IsConnecting = false;
                IsConnected = true;
                _callbacks.ForEach(c => c.OnConnected(null));
            });
        }

        public void Disconnect()
        {
            IsConnected = IsConnecting = false;
            Android.Gms.Location.LocationServices.FusedLocationApi.RemoveAll(this);
        }

        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(Android.Gms.Common.ConnectionResult result);
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly List<IConnectionCallbacks> _callbacks = new List<IConnectionCallbacks>();

            public Builder(Context context) { }

            public Builder AddConnectionCallbacks(IConnectionCallbacks listener)
            {
                _callbacks.Add(listener);
                return this;
            }

            /// <summary>The device's Play Services never fail to connect.</summary>
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;

            public Builder AddApi(Api api) => this;

            /// <summary>
            /// Build accepts a builder with no API added, whereas Play Services throws when AddApi
            /// was never called.
            /// </summary>
            public GoogleApiClient Build() => new GoogleApiClient(_callbacks);
        }
    }

    /// <summary>A result that reaches its callback on the UI queue.</summary>
    public partial class PendingResult : Java.Lang.Object
    {
        readonly Java.Lang.Object _result;

        internal PendingResult(Java.Lang.Object result)
        {
            _result = result;
        }

        public void SetResultCallback<T>(Action<T> callback) where T : Java.Lang.Object => Device.Device.Post(() => callback((T)_result));
    }

    public partial class Statuses : Java.Lang.Object
    {
        /// <summary>The action of Play Services' "turn on device location" dialog.</summary>
        internal const string ResolutionAction = "com.google.android.gms.location.settings.CHECK_SETTINGS";

        internal Statuses(int statusCode)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }

        public bool HasResolution => StatusCode == Android.Gms.Location.LocationSettingsStatusCodes.ResolutionRequired;

        /// <summary>Opens the dialog as a screen of Play Services; the device answers it (see PlatformDevice).</summary>
        public void StartResolutionForResult(Activity activity, int requestCode) =>
            activity.StartActivityForResult(new Intent(ResolutionAction), requestCode);
    }
}

namespace Android.Gms.Location
{
    public interface ILocationListener
    {
        void OnLocationChanged(Android.Locations.Location location);
    }

    public partial class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public const int PriorityBalancedPowerAccuracy = 102;
        public const int PriorityLowPower = 104;
        public const int PriorityNoPower = 105;

        public static LocationRequest Create() => new LocationRequest();

        /// <summary>The device delivers every change of its position, whatever the priority and intervals.</summary>
        public LocationRequest SetPriority(int priority) => this;

        public LocationRequest SetInterval(long millis) => this;

        public LocationRequest SetFastestInterval(long millis) => this;
    }

    public partial class LocationSettingsRequest : Java.Lang.Object
    {
        public partial class Builder : Java.Lang.Object
        {
            public Builder AddLocationRequest(LocationRequest request) => this;

            public Builder SetAlwaysShow(bool show) => this;

            public LocationSettingsRequest Build() => new LocationSettingsRequest();
        }
    }

    public partial class LocationSettingsResult : Java.Lang.Object
    {
        internal LocationSettingsResult(Statuses status)
        {
            Status = status;
        }

        public Statuses Status { get; }
    }

    public static partial class LocationSettingsStatusCodes
    {
        public const int Success = 0;
        public const int ResolutionRequired = 6;
        public const int SettingsChangeUnavailable = 8502;
    }

    public partial class LocationAvailability : Java.Lang.Object
    {
        public bool IsLocationAvailable => LocationManager.AnyProviderEnabled;
    }

    public static partial class LocationServices
    {
        public static Api API { get; } = new Api();

        public static FusedLocationProviderApi FusedLocationApi { get; } = new FusedLocationProviderApi();

        public static SettingsApi SettingsApi { get; } = new SettingsApi();
    }

    /// <summary>Fixes come from the device's position (LocationManager.Position) while a provider is on.</summary>
    public partial class FusedLocationProviderApi : Java.Lang.Object
    {
        readonly List<(GoogleApiClient client, ILocationListener listener)> _listeners = new List<(GoogleApiClient, ILocationListener)>();

        static void CheckAccess(GoogleApiClient client)
        {
            if (Device.Device.Permissions.Check(Android.Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted &&
                Device.Device.Permissions.Check(Android.Manifest.Permission.AccessCoarseLocation) != Android.Content.PM.Permission.Granted)
                throw new System.Security.SecurityException("Client must have ACCESS_FINE_LOCATION or ACCESS_COARSE_LOCATION permission.");
        }

        public void RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener)
        {
            // Only the location permission is checked here, so a client that is not connected is
            // accepted; Play Services throws IllegalStateException for a client that is not
            // connected yet.
            CheckAccess(client);
            lock (_listeners)
            {
                _listeners.RemoveAll(l => l.listener == listener);
                _listeners.Add((client, listener));
            }
        }

        public void RemoveLocationUpdates(GoogleApiClient client, ILocationListener listener)
        {
            lock (_listeners)
                _listeners.RemoveAll(l => l.listener == listener);
        }

        /// <summary>Drops the client's listeners (all listeners when client is null).</summary>
        internal void RemoveAll(GoogleApiClient client)
        {
            lock (_listeners)
                _listeners.RemoveAll(l => client == null || l.client == client);
        }

        public Android.Locations.Location GetLastLocation(GoogleApiClient client)
        {
            // As in RequestLocationUpdates, the client's connection state is not checked here,
            // unlike Play Services.
            CheckAccess(client);
            return LocationManager.AnyProviderEnabled ? LocationManager.Fix() : null;
        }

        public LocationAvailability GetLocationAvailability(GoogleApiClient client)
        {
            CheckAccess(client);
            return new LocationAvailability();
        }

        /// <summary>Hands the device's new position to every listener, on the UI queue.</summary>
        internal void Deliver()
        {
            if (!LocationManager.AnyProviderEnabled || LocationManager.Position == null)
                return;
            lock (_listeners)
                foreach (var (_, listener) in _listeners.ToList())
                    Device.Device.Post(() => listener.OnLocationChanged(LocationManager.Fix()));
        }
    }

    /// <summary>Answers as Play Services does: success while a provider is on, else a resolution (the "turn on location" dialog).</summary>
    public partial class SettingsApi : Java.Lang.Object
    {
        public PendingResult CheckLocationSettings(GoogleApiClient client, LocationSettingsRequest request) =>
            new PendingResult(new LocationSettingsResult(new Statuses(LocationManager.AnyProviderEnabled
                ? LocationSettingsStatusCodes.Success : LocationSettingsStatusCodes.ResolutionRequired)));
    }
}
