// Device stand-in: Android.OS (Bundle, Handler, Looper, Build, Environment, binder types), written from what the app calls.
using System;

namespace Android.OS
{
    public partial interface IParcelable
    {
    }

    public partial interface IBinder
    {
    }

    public partial class Binder : Java.Lang.Object, IBinder
    {
    }

    public partial class Bundle : Java.Lang.Object, IParcelable
    {
    }

    /// <summary>The device has one looper: the UI thread's.</summary>
    public partial class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();

        public static Looper MyLooper() => Device.Device.IsUiThread ? MainLooper : null;
    }

    public partial class Handler : Java.Lang.Object
    {
        public Handler() : this(Looper.MyLooper() ?? throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()"))
        {
        }

        public Handler(Looper looper)
        {
        }

        public bool Post(Action action) => PostDelayed(action, 0);

        /// <summary>Messages posted through this handler run only while RemoveCallbacksAndMessages has not been called since.</summary>
        int _generation;

        public bool PostDelayed(Action action, long delayMillis)
        {
            var generation = _generation;
            Device.Device.PostDelayed(() => { if (generation == _generation) action(); }, delayMillis);
            return true;
        }

        /// <summary>With a null token, drops every message of this handler still waiting.</summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => _generation++;
    }

    public enum BuildVersionCodes
    {
        JellyBeanMr2 = 18,
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
    }

    public partial class Build
    {
        public partial class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public partial class Environment
    {
        public const string DirectoryPictures = "Pictures";

        /// <summary>The device's shared storage: the folder "sdcard" next to the app's data folder.</summary>
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.Device.ExternalStorageDir);
    }
}
