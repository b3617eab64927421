/*
 * Supplies the app's version by parsing the package's version name as a System.Version, which
 * needs two to four numeric parts such as "1.4.2" and throws otherwise.
 */
using Android.Content;
using BrireZo.VersionManager.Provider;
using System;

namespace AldeVia.AndroidLibrary.Util
{
    public class VersionProvider : IVersionProvider
    {
        Context _c;

        public VersionProvider(Context c)
        {
            _c = c;
        }

        public Version GetVersion()
        {
            return new Version(_c.PackageManager.GetPackageInfo(_c.PackageName, 0).VersionName);
        }
    }
}
