// Device stand-in: Android.Content (Context, Intent, receivers, shared preferences), written from what the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// The app's contexts all share the one device: system services, packages, receivers and files are the
    /// device's (Android.Device.Device), so a context only keeps what differs (the wrapped base context).
    /// </summary>
    public abstract partial class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string VibratorService = "vibrator";

        public virtual Context ApplicationContext => Device.Device.Application;

        public string PackageName => Device.Device.PackageName;

        public PackageManager PackageManager => new PackageManager();

        public ContentResolver ContentResolver => new ContentResolver();

        public Looper MainLooper => Looper.MainLooper;

        public Java.Lang.Object GetSystemService(string name) => Device.Device.GetSystemService(this, name);

        public virtual void StartActivity(Intent intent) => Device.Device.StartActivity(this as App.Activity, intent, -1);

        public ComponentName StartService(Intent intent) => Device.Device.StartService(intent);

        public bool StopService(Intent intent) => Device.Device.StopService(intent);

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Device.Device.RegisterReceiver(this, receiver, filter);
            // Always returns null in this stub; Android returns the last sticky broadcast matching
            // the filter, if there is one.
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver) => Device.Device.UnregisterReceiver(receiver);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        public Permission CheckSelfPermission(string permission) => Device.Device.Permissions.Check(permission);

        /// <summary>The app's folder on shared storage: sdcard/Android/data/&lt;package&gt;/files/&lt;type&gt;.</summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            var dir = Path.Combine(Device.Device.ExternalStorageDir, "Android", "data", PackageName, "files", type ?? "");
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }
    }

    public partial class ContextWrapper : Context
    {
        public ContextWrapper() { }

        public ContextWrapper(Context @base)
        {
            BaseContext = @base;
        }

        public Context BaseContext { get; private set; }

        protected virtual void AttachBaseContext(Context @base)
        {
            BaseContext = @base;
        }

        internal void Attach(Context @base) => AttachBaseContext(@base);
    }

    /// <summary>Content access (content: and file: uris); its members are the platform area's.</summary>
    public partial class ContentResolver : Java.Lang.Object
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        SingleTop = 0x20000000,
    }

    public partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(string packageName, string className)
        {
            PackageName = packageName;
            ClassName = className;
        }

        public ComponentName(Context context, Type type) : this(context?.PackageName ?? Device.Device.PackageName, type.FullName)
        {
            Type = type;
        }

        internal string PackageName { get; }

        public string ClassName { get; }

        /// <summary>The app class named, when the component is one of the app's.</summary>
        internal Type Type { get; }
    }

    public partial class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();
        internal readonly List<string> Categories = new List<string>();

        public Intent() { }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; private set; }

        public string DataString => Data?.ToString();

        internal string Type { get; private set; }

        internal string Package { get; private set; }

        public ComponentName Component { get; private set; }

        internal ActivityFlags Flags { get; private set; }

        public Intent SetData(Android.Net.Uri data)
        {
            // This stub leaves any earlier SetType value in place; Android's SetData clears a
            // previously set type.
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            // This stub leaves any earlier SetData value in place; Android's SetType clears
            // previously set data.
            Type = type;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        public Intent PutExtra(string name, IParcelable[] value) => Put(name, value);

        Intent Put(string name, object value)
        {
            Extras[name] = value;
            return this;
        }

        public IParcelable GetParcelableExtra(string name) => Extras.TryGetValue(name, out var value) ? value as IParcelable : null;

        /// <summary>The app's activity named by the intent; else any other app on the device takes an intent with an action.</summary>
        public ComponentName ResolveActivity(PackageManager pm) => pm.ResolveActivity(this, 0)?.Component;

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras[ExtraIntent] = target;
            chooser.Extras[ExtraTitle] = title;
            return chooser;
        }

        /// <summary>
        /// Joins the action (or the component's class name), data, type, package and any wrapped
        /// chooser target with spaces. Android's Intent.ToString uses the "Intent { act=... }" form
        /// instead.
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string> { Action ?? Component?.ClassName };
            if (Data != null)
                parts.Add(DataString);
            if (Type != null)
                parts.Add(Type);
            if (Package != null)
                parts.Add("package " + Package);
            if (Extras.TryGetValue(ExtraIntent, out var inner))
                parts.Add("(" + inner + ")");
            return string.Join(" ", parts);
        }
    }

    public partial class IntentFilter : Java.Lang.Object
    {
        readonly List<string> _actions = new List<string>();

        public IntentFilter() { }

        public IntentFilter(string action)
        {
            AddAction(action);
        }

        public void AddAction(string action) => _actions.Add(action);

        internal bool HasAction(string action) => _actions.Contains(action);
    }

    public partial class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public partial interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public partial interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
        void Apply();
    }

    /// <summary>Preferences kept as Android keeps them: an XML map in shared_prefs/&lt;name&gt;.xml of the app's data folder.</summary>
    internal class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> Open = new Dictionary<string, SharedPreferences>();
        readonly string _file;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        SharedPreferences(string file)
        {
            _file = file;
            if (File.Exists(file))
                foreach (var e in XElement.Load(file).Elements())
                    _values[(string)e.Attribute("name")] = e.Name == "boolean" ? (object)(bool)e.Attribute("value") : e.Value;
        }

        internal static SharedPreferences Get(string name)
        {
            var file = Path.Combine(Device.Device.DataDir, "shared_prefs", name + ".xml");
            lock (Open)
            {
                if (!Open.TryGetValue(file, out var prefs))
                    Open[file] = prefs = new SharedPreferences(file);
                return prefs;
            }
        }

        internal static void Reset()
        {
            lock (Open)
                Open.Clear();
        }

        public string GetString(string key, string defValue)
        {
            lock (_values)
                return _values.TryGetValue(key, out var v) ? (string)v : defValue;
        }

        public bool GetBoolean(string key, bool defValue)
        {
            lock (_values)
                return _values.TryGetValue(key, out var v) ? (bool)v : defValue;
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Write(Dictionary<string, object> changes)
        {
            lock (_values)
            {
                foreach (var change in changes)
                {
                    if (change.Value == null)
                        _values.Remove(change.Key);
                    else
                        _values[change.Key] = change.Value;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                new XElement("map", _values.Select(v => v.Value is bool b
                    ? new XElement("boolean", new XAttribute("name", v.Key), new XAttribute("value", b))
                    : new XElement("string", new XAttribute("name", v.Key), v.Value))).Save(_file);
            }
        }

        class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _prefs;
            readonly Dictionary<string, object> _changes = new Dictionary<string, object>();

            public Editor(SharedPreferences prefs)
            {
                _prefs = prefs;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public ISharedPreferencesEditor Remove(string key) => Put(key, null);

            ISharedPreferencesEditor Put(string key, object value)
            {
                _changes[key] = value;
                return this;
            }

            public bool Commit()
            {
                // Changes stay in _changes after Commit or Apply, so committing the same editor
                // again rewrites them. Android's editor clears its pending changes once they are
                // committed.
                _prefs.Write(_changes);
                // Always true in this stub: a failed file write throws out of Write, where
                // Android's Commit returns false.
                return true;
            }

            /// <summary>
            /// Writes the XML file before returning, just as Commit does; Android's Apply updates
            /// memory at once and writes to disk in the background.
            /// </summary>
            public void Apply() => _prefs.Write(_changes);
        }
    }
}

namespace Android.Preferences
{
    public partial class PreferenceManager
    {
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) =>
            Android.Content.SharedPreferences.Get(context.PackageName + "_preferences");
    }
}
