/*
 * Contract for requesting a permission with an optional request code and exposing a
 * PermissionGranted event.
 */
using System;

namespace AldeVia.AndroidLibrary
{
    public interface IPermissionGranter
    {
        void PermissionRequested(string permission, int? requestCode = null);
        event EventHandler<PermissionGranterEventArgs> PermissionGranted;
    }
}
