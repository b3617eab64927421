// Device stand-in: Android.App (Application, Activity, Service, attributes), written from what the app calls.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public enum StartCommandResult
    {
        Sticky = 1,
    }

    [Flags]
    public enum StartCommandFlags
    {
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Mutable = 33554432,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
    }

    public partial class Application : ContextWrapper
    {
        public Application() { }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        /// <summary>The running app's Application.</summary>
        public static Context Context => Device.Device.Application;

        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }
    }

    public abstract partial class Service : ContextWrapper
    {
        public virtual void OnCreate() { }

        public abstract IBinder OnBind(Intent intent);

        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public virtual void OnDestroy() { }
    }

    /// <summary>The framework's old fragment; the app imports Android.App beside AndroidX.Fragment.App.</summary>
    public partial class Fragment : Java.Lang.Object
    {
    }

    public partial class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        /// <summary>The activity intent it starts when sent.</summary>
        internal Intent Intent { get; }

        /// <summary>
        /// In this stub, context, request code and flags are ignored and a new object is always
        /// made. Android's GetActivity uses the request code and flags to find, reuse or update an
        /// existing PendingIntent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    /// <summary>
    /// A screen. The device (Android.Device.Device) creates it and moves it through its states in Android's
    /// order; State is 0 before OnCreate and after OnDestroy, 1 created, 2 started, 3 resumed.
    /// </summary>
    public partial class Activity : ContextWrapper
    {
        internal int State;
        internal Bundle SavedState;
        internal Activity ResultTo;
        internal int RequestCode = -1;
        /// <summary>A permission dialog (a screen of the system's) is in front of it.</summary>
        internal bool Covered;
        internal readonly List<(int code, Result result, Intent data)> PendingResults = new List<(int, Result, Intent)>();
        ViewGroup _content;

        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public Application Application => Device.Device.Application;

        /// <summary>Themes style drawing, which the device does not do.</summary>
        public void SetTheme(int resid) { }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnStart() { }

        protected virtual void OnResume() { }

        protected virtual void OnPause() { }

        protected virtual void OnStop() { }

        protected virtual void OnDestroy() { }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            // This stub has no SetResult, so the caller always gets Result.Canceled with null
            // data. Android delivers whatever result and data SetResult stored, and Canceled only
            // when none was set.
            if (ResultTo != null && RequestCode >= 0)
                ResultTo.PendingResults.Add((RequestCode, Result.Canceled, null));
            Device.Device.ActivitiesChanged();
        }

        public void Recreate() => Device.Device.Recreate(this);

        public void RunOnUiThread(Action action)
        {
            if (Device.Device.IsUiThread)
                action();
            else
                Device.Device.Post(action);
        }

        public override void StartActivity(Intent intent) => Device.Device.StartActivity(this, intent, -1);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.Device.StartActivity(this, intent, requestCode);

        public void RequestPermissions(string[] permissions, int requestCode) => Device.Device.RequestPermissions(this, permissions, requestCode);

        public bool ShouldShowRequestPermissionRationale(string permission) => Device.Device.Permissions.ShouldShowRationale(permission);

        /// <summary>The frame (id android:id/content) that holds the layout set by SetContentView.</summary>
        ViewGroup Content => _content ??= new Android.Widget.FrameLayout(this) { Id = Android.Resource.Id.Content };

        public virtual void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }

        public View FindViewById(int id) => Content.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public View CurrentFocus => Content.FindFocus();

        /// <summary>Runs one step of the lifecycle towards the given state (see State).</summary>
        internal void StepTowards(int target)
        {
            switch (State)
            {
                case 0 when target > 0:
                    Attach(Application);
                    State = 1;
                    OnCreate(SavedState);
                    Dispatch(1);
                    break;
                case 1 when target > 1:
                    State = 2;
                    OnStart();
                    Dispatch(2);
                    break;
                case 2 when target > 2:
                    DeliverResults();
                    State = 3;
                    OnResume();
                    Dispatch(3);
                    break;
                case 3:
                    State = 2;
                    Dispatch(2);
                    OnPause();
                    break;
                case 2:
                    State = 1;
                    Dispatch(1);
                    OnStop();
                    break;
                case 1:
                    State = 0;
                    Dispatch(0);
                    OnDestroy();
                    break;
            }
        }

        /// <summary>Tells what lives in the activity (fragments, lifecycle observers) of its new state.</summary>
        internal virtual void Dispatch(int state) { }

        internal void DeliverResults()
        {
            while (PendingResults.Count > 0)
            {
                var (code, result, data) = PendingResults[0];
                PendingResults.RemoveAt(0);
                OnActivityResult(code, result, data);
            }
        }
    }
}
