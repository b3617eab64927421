/*
 * Checks Android runtime permissions and, when any is missing, starts a request for them through a
 * fragment when one is given, or otherwise through the activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using System;
using System.Linq;

namespace AldeVia.AndroidLibrary.Util
{
    public class PermissionHelper
    {
        public static bool PerformRuntimePermissionsCheck(Activity activity, int requestCode, params string[] permissions)
        {
            return PerformRuntimePermissionsCheck(activity, null, requestCode, permissions);
        }

        public static bool PerformRuntimePermissionsCheck(Activity activity, AndroidX.Fragment.App.Fragment fragment, int requestCode, params string[] permissions)
        {
            // If all are granted, returns true and makes no request. Otherwise the full list is
            // requested, granted ones included, and false is returned; the answer arrives later in
            // the permission-result callback of the fragment or activity, with this requestCode.
            if (HasPermission(activity, permissions))
            {
                return true;
            }

            if (fragment != null)
            {
                fragment.RequestPermissions(permissions, requestCode);
            }
            else
            {
                ActivityCompat.RequestPermissions(activity, permissions, requestCode);
            }

            return false;
        }

        public static bool HasPermission(Context context, params string[] permissions)
        {
            // An empty list counts as granted, and a Java exception during the check counts as not
            // granted.
            foreach (string it in permissions)
            {
                try
                {
                    if (ContextCompat.CheckSelfPermission(context, it) != Permission.Granted)
                    {
                        return false;
                    }
                }
                catch (Java.Lang.Exception)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool AllPermissionsGranted(Permission[] grantResults)
        {
            // Only Denied counts as a failure, and an empty array, as sent when a request is
            // interrupted, yields true.
            return grantResults.All((result) => result != Permission.Denied);
        }

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            return ActivityCompat.ShouldShowRequestPermissionRationale(activity, permission);
        }
    }
}
