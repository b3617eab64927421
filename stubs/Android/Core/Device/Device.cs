// Device stand-in: the device itself (app start, resources of the app, system services), the face the host and tests drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Device
{
    /// <summary>A part of the stand-in that registers its commands, screen sections and system services with the device.</summary>
    public interface IDeviceModule
    {
        void Register();
    }

    public static partial class Device
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Func<Context, Java.Lang.Object>> SystemServices = new Dictionary<string, Func<Context, Java.Lang.Object>>();
        static bool _modulesRegistered;
        static Dictionary<int, (string type, string name)> _names;

        public static Assembly AppAssembly { get; private set; }

        /// <summary>The app's generated Resource class (e.g. TransportTicketApp.Resource).</summary>
        public static Type AppResource { get; private set; }

        public static string ResourcesDir { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static string ManifestPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");

        /// <summary>The app's private folder; shared storage ("sdcard") lies inside it too.</summary>
        public static string DataDir { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");

        /// <summary>The device language.</summary>
        public static string Locale { get; set; } = "en";

        public static Application Application { get; private set; }

        internal static string ExternalStorageDir => Path.Combine(DataDir, "sdcard");

        internal static string PackageName { get; private set; }

        internal static string VersionName { get; private set; }

        /// <summary>
        /// Starts the app as the launcher does: reads its manifest, creates its [Application] through the
        /// (IntPtr, JniHandleOwnership) constructor, calls OnCreate, then launches the [Activity(MainLauncher = true)],
        /// with launchUri (an opening link) as its intent's data when given. Returns when the device is idle.
        /// </summary>
        public static void Start(Assembly app, string launchUri = null)
        {
            Stop();
            AppAssembly = app;
            AppResource = app.GetTypes().Where(t => t.Name == "Resource" && !t.IsNested).OrderBy(t => t.Namespace == app.GetName().Name ? 0 : 1).FirstOrDefault();
            _names = null;
            var manifest = XElement.Load(ManifestPath);
            PackageName = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(AndroidNs + "versionName");
            // The app's SpecialFolder.LocalApplicationData, which Android keeps in the app's private folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(DataDir, "files", ".local", "share")).FullName);
            Java.Util.Locale.Reset();
            PlatformDevice.Reset();
            SharedPreferences.Reset();
            AndroidX.Lifecycle.ProcessLifecycleOwner.Reset();
            ResetApps();
            if (!_modulesRegistered)
            {
                _modulesRegistered = true;
                foreach (var type in typeof(Device).Assembly.GetTypes().Where(t => typeof(IDeviceModule).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract))
                    ((IDeviceModule)Activator.CreateInstance(type, true)).Register();
                AddScreenSection(CoreScreen);
            }
            Android.Runtime.ResourceIdManager.UpdateIdValues();
            StartUiThread();
            Post(() =>
            {
                var appType = app.GetTypes().FirstOrDefault(t => t.IsDefined(typeof(ApplicationAttribute)) && typeof(Application).IsAssignableFrom(t));
                Application = appType == null ? new Application() : (Application)Activator.CreateInstance(appType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null);
                Application.OnCreate();
                var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                var intent = new Intent(Application, main) { Action = launchUri == null ? Intent.ActionMain : Intent.ActionView };
                if (launchUri == null)
                    intent.AddCategory(Intent.CategoryLauncher);
                else
                    intent.SetData(Android.Net.Uri.Parse(launchUri));
                StartActivity(null, intent, -1);
            });
            RunUntilIdle();
        }

        /// <summary>
        /// A new start is a new process: the static state of the app's Android code (the assemblies that use
        /// Mono.Android) goes back to what it is when the process begins.
        /// </summary>
        static void ResetProcess()
        {
            var android = typeof(Device).Assembly.GetName().Name;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == android)))
                foreach (var type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                {
                    foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral && !f.IsInitOnly))
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    if (type.TypeInitializer == null)
                        continue;
                    // ConstructorInfo.Invoke skips an initializer that already ran; a direct call runs it again.
                    var rerun = new System.Reflection.Emit.DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
                    var il = rerun.GetILGenerator();
                    il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
                    il.Emit(System.Reflection.Emit.OpCodes.Ret);
                    ((Action)rerun.CreateDelegate(typeof(Action)))();
                }
        }

        public static void RegisterSystemService(string name, Func<Context, Java.Lang.Object> factory) => SystemServices[name] = factory;

        internal static Java.Lang.Object GetSystemService(Context context, string name) =>
            SystemServices.TryGetValue(name, out var factory) ? factory(context) : null;

        public static int IdOf(string idName) => ResourceId("id", idName);

        public static string IdName(int id) => ResourceName(id).name;

        /// <summary>The id of a resource by its type as written in XML ("id", "layout", "string", "dimen", "attr", "style"...) and name.</summary>
        public static int ResourceId(string type, string name)
        {
            var field = AppResource?.GetNestedType(ClassOf(type))?.GetField(name.Replace('.', '_'));
            return field?.FieldType == typeof(int) ? (int)field.GetValue(null) : 0;
        }

        public static (string type, string name) ResourceName(int id)
        {
            if (_names == null)
            {
                var names = new Dictionary<int, (string, string)>();
                foreach (var nested in AppResource?.GetNestedTypes() ?? new Type[0])
                    foreach (var field in nested.GetFields().Where(f => f.FieldType == typeof(int) && nested.Name != "Styleable"))
                        names.TryAdd((int)field.GetValue(null), (TypeOf(nested.Name), field.Name));
                _names = names;
            }
            return _names.TryGetValue(id, out var name) ? name : (null, null);
        }

        static readonly (string type, string cls)[] ResourceClasses = { ("attr", "Attribute"), ("dimen", "Dimension"), ("bool", "Boolean"), ("anim", "Animation") };

        static string ClassOf(string type) => ResourceClasses.FirstOrDefault(c => c.type == type).cls ?? char.ToUpperInvariant(type[0]) + type.Substring(1);

        static string TypeOf(string cls) => ResourceClasses.FirstOrDefault(c => c.cls == cls).type ?? char.ToLowerInvariant(cls[0]) + cls.Substring(1);
    }
}
