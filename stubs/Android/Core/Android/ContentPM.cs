// Device stand-in: Android.Content.PM (PackageManager reading the app's manifest, permission results), written from what the app calls.
using System;
using System.Collections.Generic;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 0x10000,
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    public partial class ResolveInfo : Java.Lang.Object
    {
        internal ComponentName Component { get; set; }
    }

    /// <summary>Knows the one installed app (from its manifest) and, for other intents, the device's own apps.</summary>
    public partial class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != Device.Device.PackageName)
                throw new NameNotFoundException(packageName);
            return new PackageInfo { VersionName = Device.Device.VersionName };
        }

        public ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags)
        {
            var component = Device.Device.Resolve(intent);
            return component == null ? null : new ResolveInfo { Component = component };
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var info = ResolveActivity(intent, flags);
            // Holds at most the one match ResolveActivity picks; Android lists every matching
            // activity.
            return info == null ? new List<ResolveInfo>() : new List<ResolveInfo> { info };
        }

        public partial class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

