// Device stand-in: the system's side of the app (activity stack, intents to other apps, services, broadcasts, crashes).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android.Device
{
    /// <summary>An intent the app sent to another app of the device; shown on the screen, not followed.</summary>
    public partial class StartedIntent
    {
        public Intent Intent { get; internal set; }

        internal Activity From { get; set; }

        /// <summary>-1 unless started for a result.</summary>
        internal int RequestCode { get; set; } = -1;

        internal bool Answered { get; set; }

        public bool WaitsForResult => RequestCode >= 0 && !Answered;
    }

    public static partial class Device
    {
        /// <summary>Activities from the bottom of the back stack to the top.</summary>
        static readonly List<Activity> Activities = new List<Activity>();
        static readonly List<StartedIntent> Outside = new List<StartedIntent>();
        static readonly Dictionary<Type, ServiceRecord> Services = new Dictionary<Type, ServiceRecord>();
        static readonly List<(Context context, BroadcastReceiver receiver, IntentFilter filter)> Receivers = new List<(Context, BroadcastReceiver, IntentFilter)>();
        static readonly List<string> Crashes = new List<string>();
        static bool _syncPosted;
        static int _startId;

        class ServiceRecord
        {
            public Service Service;
        }

        public static DevicePermissions Permissions { get; private set; } = new DevicePermissions();

        /// <summary>The activity in front (null when the app has no screen open).</summary>
        public static Activity TopActivity => OnUiThread(() => Activities.LastOrDefault(a => !a.IsFinishing));

        /// <summary>Intents started to other apps, oldest first.</summary>
        public static IReadOnlyList<StartedIntent> StartedOutside => OnUiThread(() => Outside.ToList());

        static void ResetApps()
        {
            Activities.Clear();
            Outside.Clear();
            Services.Clear();
            Receivers.Clear();
            Crashes.Clear();
            Permissions = new DevicePermissions();
            Application = null;
            _syncPosted = false;
        }

        /// <summary>Which app activity (ComponentName with its type) or other app of the device (one per action) takes the intent.</summary>
        internal static ComponentName Resolve(Intent intent)
        {
            if (intent.Component != null)
                return intent.Component.Type != null && intent.Component.Type.Assembly == AppAssembly ? intent.Component : null;
            if (intent.Package != null && intent.Package != PackageName || intent.Action == null)
                return null;
            return new ComponentName("android", intent.Action);
        }

        internal static void StartActivity(Activity from, Intent intent, int requestCode)
        {
            var component = Resolve(intent) ?? throw new ActivityNotFoundException("No Activity found to handle " + intent);
            if (component.Type == null)
            {
                lock (Outside)
                    Outside.Add(new StartedIntent { Intent = intent, From = from, RequestCode = requestCode });
                return;
            }
            Post(() =>
            {
                var activity = (Activity)Activator.CreateInstance(component.Type, true);
                activity.Intent = intent;
                activity.ResultTo = requestCode >= 0 ? from : null;
                activity.RequestCode = requestCode;
                Activities.Add(activity);
                Sync();
            });
        }

        /// <summary>The other app answers the activity that started it for a result.</summary>
        public static void AnswerOutside(StartedIntent started, Result resultCode, Intent data) => Post(() =>
        {
            if (started.Answered || started.From == null)
                return;
            started.Answered = true;
            started.From.PendingResults.Add((started.RequestCode, resultCode, data));
            if (started.From.State == 3)
                started.From.DeliverResults();
        });

        internal static void ActivitiesChanged()
        {
            if (_syncPosted)
                return;
            _syncPosted = true;
            Post(Sync);
        }

        internal static void Recreate(Activity old) => Post(() =>
        {
            var index = Activities.IndexOf(old);
            if (index < 0)
                return;
            while (old.State > 0)
                old.StepTowards(0);
            var activity = (Activity)Activator.CreateInstance(old.GetType(), true);
            activity.Intent = old.Intent;
            activity.ResultTo = old.ResultTo;
            activity.RequestCode = old.RequestCode;
            activity.SavedState = new Android.OS.Bundle();
            Activities[index] = activity;
            Sync();
        });

        /// <summary>
        /// Moves every activity to where it belongs, in Android's order: the one leaving the front pauses, the
        /// one in front comes up to resumed (paused while a permission dialog covers it), then the ones behind
        /// stop and the finishing ones are destroyed.
        /// </summary>
        static void Sync()
        {
            _syncPosted = false;
            Activity top;
            do
            {
                top = Activities.LastOrDefault(a => !a.IsFinishing);
                foreach (var activity in Activities.Where(a => a != top && a.State == 3).ToList())
                    activity.StepTowards(2);
                var target = top?.Covered == true ? 2 : 3;
                while (top != null && top.State != target && !top.IsFinishing)
                    top.StepTowards(target);
            }
            while (top != null && top.IsFinishing);
            foreach (var activity in Activities.Where(a => a != top).ToList())
            {
                var target = activity.IsFinishing ? 0 : 1;
                while (activity.State > target)
                    activity.StepTowards(target);
                if (activity.IsFinishing)
                    Activities.Remove(activity);
            }
            AndroidX.Lifecycle.ProcessLifecycleOwner.Get().Lifecycle.MoveTo(Math.Max(1, Activities.Select(a => a.State).DefaultIfEmpty(0).Max()));
        }

        /// <summary>Answers a permission request as the device's permission dialog would (see DevicePermissions).</summary>
        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => Post(() =>
        {
            if (permissions.Any(p => Permissions.Check(p) != Permission.Granted))
            {
                activity.Covered = true;
                Sync();
            }
            Post(() =>
            {
                var results = permissions.Select(Permissions.Answer).ToArray();
                activity.Covered = false;
                if (activity.State > 0)
                    activity.OnRequestPermissionsResult(requestCode, permissions, results);
                Sync();
            });
        });

        internal static ComponentName StartService(Intent intent)
        {
            var type = intent.Component?.Type ?? throw new Java.Lang.IllegalArgumentException("Service Intent must be explicit: " + intent);
            ServiceRecord record;
            lock (Services)
            {
                if (!Services.TryGetValue(type, out record))
                    Services[type] = record = new ServiceRecord();
            }
            Post(() =>
            {
                lock (Services)
                {
                    if (!Services.ContainsValue(record))
                        return;
                }
                if (record.Service == null)
                {
                    record.Service = (Service)Activator.CreateInstance(type, true);
                    record.Service.Attach(Application);
                    record.Service.OnCreate();
                }
                record.Service.OnStartCommand(intent, 0, ++_startId);
            });
            return intent.Component;
        }

        internal static bool StopService(Intent intent)
        {
            ServiceRecord record;
            lock (Services)
            {
                if (intent.Component?.Type == null || !Services.Remove(intent.Component.Type, out record))
                    return false;
            }
            Post(() => record.Service?.OnDestroy());
            return true;
        }

        internal static void RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Receivers)
                Receivers.Add((context, receiver, filter));
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Receivers)
            {
                if (Receivers.RemoveAll(r => r.receiver == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
            }
        }

        /// <summary>Delivers the intent, on the UI thread, to every registered receiver whose filter has its action.</summary>
        public static void Broadcast(Intent intent) => Post(() =>
        {
            List<(Context context, BroadcastReceiver receiver, IntentFilter filter)> receivers;
            lock (Receivers)
                receivers = Receivers.Where(r => r.filter.HasAction(intent.Action)).ToList();
            foreach (var r in receivers)
            {
                lock (Receivers)
                {
                    if (!Receivers.Contains(r))
                        continue;
                }
                r.receiver.OnReceive(r.context, intent);
            }
        });

        /// <summary>An exception nothing caught on the UI thread: Android would end the app; the device shows it and goes on.</summary>
        static void Crash(Exception e)
        {
            Console.Error.WriteLine("FATAL EXCEPTION: main\n" + e);
            lock (Crashes)
                Crashes.Add($"{e.GetType().Name}: {e.Message}");
        }
    }

    /// <summary>
    /// The permission state: dangerous permissions are granted only through a request; requests are answered
    /// as GrantRequests says (the "permissions grant|deny" command).
    /// </summary>
    public partial class DevicePermissions
    {
        static readonly string[] Dangerous =
        {
            Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.Camera,
            Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage,
        };
        readonly HashSet<string> _granted = new HashSet<string>();
        readonly HashSet<string> _denied = new HashSet<string>();

        public bool GrantRequests { get; set; } = true;

        public Permission Check(string permission)
        {
            lock (_granted)
                // An app holding WRITE_EXTERNAL_STORAGE is implicitly granted READ_EXTERNAL_STORAGE.
                return !Dangerous.Contains(permission) || _granted.Contains(permission) ||
                    permission == Android.Manifest.Permission.ReadExternalStorage && _granted.Contains(Android.Manifest.Permission.WriteExternalStorage) ? Permission.Granted : Permission.Denied;
        }

        public bool ShouldShowRationale(string permission)
        {
            lock (_granted)
                return _denied.Contains(permission);
        }

        internal Permission Answer(string permission)
        {
            if (Check(permission) == Permission.Granted)
                return Permission.Granted;
            lock (_granted)
            {
                if (GrantRequests)
                {
                    _granted.Add(permission);
                    _denied.Remove(permission);
                    return Permission.Granted;
                }
                _denied.Add(permission);
                return Permission.Denied;
            }
        }
    }
}
