using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common.Apis;
using AldeVia.AndroidLibrary.Util;

namespace TransportTicketApp
{
    /// <summary>
    /// Passes once the location permission is granted and a location provider is on. The shared
    /// LocationInstance drives the prompts through its events: the permission request, the
    /// location settings when no provider is on, the settings resolution and the app settings
    /// after a decline.
    /// </summary>
    public class LocationsCheck : StartupCheck
    {
        private readonly Activity _activity;
        private readonly LocationInstance _locationInstance;

        /// <summary>
        /// Set by a prompt until its result is handed on, so a result that leads to no new prompt
        /// is known.
        /// </summary>
        private bool _prompted;
        private bool _ended;

        public LocationsCheck(Activity activity)
        {
            _activity = activity;
            _locationInstance = LocationInstance.GetInstance(activity);
        }

        public override void Check()
        {
            if (Passed()) return;

            _locationInstance.RequestLocationPermission += LocationInstance_RequestLocationPermission;
            _locationInstance.NoProvidersEnabled += LocationInstance_OpenSettings;
            _locationInstance.LocationPermissionPermanentlyDeclined += LocationInstance_OpenSettings;
            _locationInstance.RequestResolutionForResult += LocationInstance_RequestResolutionForResult;
            _locationInstance.Start();
        }

        public override void OnPermissionsResult(int requestCode, Permission[] grantResults)
        {
            if (requestCode == LocationInstance.RequestCodes.REQUEST_LOCATION_PERMISSION)
                Continue(() => _locationInstance.OnPermissionsUpdated(), HasPermission());
        }

        public override void OnActivityResult(int requestCode, Result resultCode)
        {
            if (LocationInstance.RequestCodes.AllCodes.Contains(requestCode))
                Continue(() => _locationInstance.OnActivityResult(resultCode), false);
        }

        /// <summary>
        /// Hands a result to the LocationInstance. When that neither passes the check nor raises a
        /// new prompt, the user has declined for good and the check fails; only a permission that
        /// was granted just now is waited on, as the settings check it starts answers later.
        /// </summary>
        private void Continue(Action handResult, bool grantedNow)
        {
            _prompted = false;
            handResult();

            if (!Passed() && !_prompted && !grantedNow)
                End(false);
        }

        private bool HasPermission()
        {
            return PermissionHelper.HasPermission(_activity, Manifest.Permission.AccessFineLocation);
        }

        private bool Passed()
        {
            var passed = HasPermission() && LocationUtil.HasProviders(_activity);
            if (passed) End(true);
            return passed;
        }

        /// <summary>
        /// The LocationInstance outlives the splash screen, so its prompts are let go here.
        /// </summary>
        private void End(bool passed)
        {
            if (_ended) return;
            _ended = true;
            _locationInstance.RequestLocationPermission -= LocationInstance_RequestLocationPermission;
            _locationInstance.NoProvidersEnabled -= LocationInstance_OpenSettings;
            _locationInstance.LocationPermissionPermanentlyDeclined -= LocationInstance_OpenSettings;
            _locationInstance.RequestResolutionForResult -= LocationInstance_RequestResolutionForResult;

            if (passed) RaiseDone(); else RaiseFailed();
        }

        /// <summary>
        /// One prompt at a time: the location service runs the same LocationInstance flow, so the
        /// same prompt can be raised twice.
        /// </summary>
        private bool Prompt()
        {
            if (_prompted) return false;
            return _prompted = true;
        }

        private void LocationInstance_RequestLocationPermission(object sender, EventArgs e)
        {
            if (Prompt())
                PermissionHelper.PerformRuntimePermissionsCheck(_activity, LocationInstance.RequestCodes.REQUEST_LOCATION_PERMISSION, Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation);
        }

        private void LocationInstance_OpenSettings(object sender, OpenSettingsOptions e)
        {
            if (Prompt())
                _activity.StartActivityForResult(new Intent(e.Action, e.Uri), e.RequestCode);
        }

        private void LocationInstance_RequestResolutionForResult(object sender, OpenSettingsOption<Statuses> e)
        {
            if (Prompt())
                e.Data.StartResolutionForResult(_activity, e.RequestCode);
        }
    }
}
