/*
 * Package manager helpers that check whether a package is installed and find the activities that
 * handle a navigation URI or a package's launcher entry. They also build a view intent that sends
 * a coordinate to one chosen app. GetNavigationApps goes through GetAppsByQuery, which logs any
 * failure through AccessContext.Logger and returns an empty list instead of throwing.
 */
using Android.Content;
using Android.Content.PM;
using Android.Net;

using BrireZo.Mobile.Domain;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AldeVia.AndroidLibrary.Extensions
{
    public static class PackageManagerExtensions
    {
        public static bool IsAppInstalled(this PackageManager pm, string packageName)
        {
            try
            {
                if (string.IsNullOrEmpty(packageName))
                    return false;

                // GetPackageInfo throws NameNotFoundException for an unknown package, and the
                // catch turns that into false. Reaching the next line means the package exists.
                pm.GetPackageInfo(packageName, 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        public static List<ResolveInfo> GetNavigationApps(this PackageManager pm)
        {
            // Apps are matched by whether they can handle this URI, so the fixed coordinate in the
            // query does not limit the result.
            return GetAppsByQuery(pm, "google.navigation:q=0,0");
        }

        public static ResolveInfo GetAppFromPackageName(this PackageManager pm, string packageName)
        {
            try
            {
                var intent = new Intent();
                intent.SetPackage(packageName);
                intent.AddCategory(Intent.CategoryLauncher);

                // Null comes back when the package has no launcher activity, and also when the
                // lookup throws.
                return pm.ResolveActivity(intent, 0);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Intent GetIntentForNavigationApp(string packageName, double latitude, double longitude)
        {
            // Invariant culture keeps a dot as the decimal separator whatever the device locale,
            // so 52.5 and 4.25 give geo:52.5,4.25?q=52.5,4.25.
            var latString = latitude.ToString(CultureInfo.InvariantCulture);
            var longitudeString = longitude.ToString(CultureInfo.InvariantCulture);
            var navUri = Android.Net.Uri.Parse($"geo:{latString},{longitudeString}?q={latString},{longitudeString}");
            var intent = new Intent(Intent.ActionView, navUri);
            intent.SetPackage(packageName);
            return intent;
        }
        
        private static List<ResolveInfo> GetAppsByQuery(PackageManager pm, string query)
        {
            try
            {
                if (string.IsNullOrEmpty(query))
                    throw new ArgumentNullException("Query cannot be null or empty");

                Intent mapIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(query));
                return pm.QueryIntentActivities(mapIntent, PackageInfoFlags.MatchDefaultOnly).ToList();
            }
            catch (Exception ex)
            {
                AccessContext.Logger.LogException(ex);
                return new List<ResolveInfo>();
            }
        }
    }
}
