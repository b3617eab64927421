// Device stand-in: Android.Locations (the device's providers and position), written from what the app calls.
using System;

namespace Android.Locations
{
    public partial class Location : Java.Lang.Object
    {
        public Location(string provider) { }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public bool IsFromMockProvider => false;

        /// <summary>Great-circle distance in metres.</summary>
        public float DistanceTo(Location dest)
        {
            const double R = 6371008.8;
            double Rad(double d) => d * Math.PI / 180;
            var dLat = Rad(dest.Latitude - Latitude);
            var dLon = Rad(dest.Longitude - Longitude);
            var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Rad(Latitude)) * Math.Cos(Rad(dest.Latitude)) * Math.Pow(Math.Sin(dLon / 2), 2);
            return (float)(2 * R * Math.Asin(Math.Min(1, Math.Sqrt(a))));
        }
    }

    /// <summary>The device's location state: GPS and network providers on or off, and its current position (none until the first fix).</summary>
    public partial class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string ProvidersChangedAction = "android.location.PROVIDERS_CHANGED";

        internal static bool GpsEnabled = true, NetworkEnabled = true;

        internal static Location Position;

        internal static bool AnyProviderEnabled => GpsEnabled || NetworkEnabled;

        /// <summary>A fix of the current position, as a new Location each time.</summary>
        internal static Location Fix() => Position == null ? null : new Location("fused") { Latitude = Position.Latitude, Longitude = Position.Longitude };

        public bool IsProviderEnabled(string provider) =>
            provider == GpsProvider ? GpsEnabled : provider == NetworkProvider && NetworkEnabled;
    }
}
