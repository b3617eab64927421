// App Center stand-in: what the app calls of Microsoft.AppCenter, Analytics and Crashes; each call that App Center would send is a line of appcenter.log in the device's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public partial class AppCenter
    {
        static readonly List<Type> Started = new List<Type>();

        /// <summary>Starts the given services (Analytics, Crashes) with the app secret; a service already started stays as it is.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
            lock (Started)
                Started.AddRange(services.Except(Started));
            Log($"Start {appSecret} {string.Join(",", services.Select(s => s.Name))}");
        }

        internal static bool IsStarted(Type service)
        {
            lock (Started)
                return Started.Contains(service);
        }

        internal static void Log(string line)
        {
            var file = Path.Combine(Android.Device.Device.DataDir, "appcenter.log");
            lock (Started)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllText(file, $"{DateTimeOffset.UtcNow:o} {line}{Environment.NewLine}");
            }
        }

        internal static string Properties(IDictionary<string, string> properties) =>
            properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>Events before App Center is started with Analytics, or while it is disabled, are dropped, as App Center does.</summary>
    public partial class Analytics
    {
        static bool _enabled = true;

        public static Task SetEnabledAsync(bool enabled)
        {
            _enabled = enabled;
            return Task.CompletedTask;
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (_enabled && AppCenter.IsStarted(typeof(Analytics)))
                AppCenter.Log("Event " + name + AppCenter.Properties(properties));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public partial class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (AppCenter.IsStarted(typeof(Crashes)))
                AppCenter.Log($"Error {exception.GetType().FullName}: {exception.Message}{AppCenter.Properties(properties)}");
        }
    }
}
