/*
 * Wraps another IPermissionGranter, forwarding each request to it and re-raising only those
 * results whose request codes passed through this wrapper.
 */
using System;
using System.Collections.Generic;

namespace AldeVia.AndroidLibrary
{
    public class RequestPermissionGranter : IPermissionGranter
    {
        private IPermissionGranter _permissionGranter;
        Dictionary<int, string> _requestCodes = new Dictionary<int, string>();
        /// <summary>
        /// Static, so auto-assigned codes start at 100 and keep rising across all instances in the
        /// process.
        /// </summary>
        private static int _currentRequestCode = 100;

        public event EventHandler<PermissionGranterEventArgs> PermissionGranted;

        public RequestPermissionGranter(IPermissionGranter permissionGranter)
        {
            _permissionGranter = permissionGranter;
            permissionGranter.PermissionGranted += PermissionGranter_PermissionGranted;
        }

        private void PermissionGranter_PermissionGranted(object sender, PermissionGranterEventArgs e)
        {
            // Codes are never removed, so a code keeps matching after its first result.
            if (_requestCodes.ContainsKey(e.RequestCode))
            {
                PermissionGranted?.Invoke(this, e);
            }
        }

        public void PermissionRequested(string permission, int? requestCode = null)
        {
            if (requestCode == null)
                requestCode = _currentRequestCode++;
            // A reused code overwrites the stored permission; only the key is checked when
            // filtering results.
            _requestCodes[requestCode.Value] = permission;
            _permissionGranter.PermissionRequested(permission, requestCode);
        }
    }
}
