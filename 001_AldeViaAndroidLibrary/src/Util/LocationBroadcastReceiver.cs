/*
 * Calls the given action whenever a broadcast reports that the set of enabled location providers
 * changed; all other broadcasts are ignored.
 */
using System;
using Android.Content;
using Android.Locations;

namespace AldeVia.AndroidLibrary.Util
{
    public class LocationBroadcastReceiver : BroadcastReceiver
    {
        private Action _providersChanged;

        public LocationBroadcastReceiver(Action providersChanged)
        {
            _providersChanged = providersChanged;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // A null action counts as no match.
            if (intent.Action?.Equals(LocationManager.ProvidersChangedAction) ?? false)
            {
                _providersChanged?.Invoke();
            }
        }
    }
}
