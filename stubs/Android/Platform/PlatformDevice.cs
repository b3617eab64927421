// Device stand-in: the platform's commands (location, photo, scan), its screen section (notifications) and system services.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Gms.Vision;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Provider;
using SixLabors.ImageSharp;

namespace Android.Device
{
    public partial class PlatformDevice : IDeviceModule
    {
        public void Register()
        {
            Device.RegisterCommand("location", Location);
            Device.RegisterCommand("photo", Photo);
            Device.RegisterCommand("scan", text =>
            {
                if (!CameraSource.See(text))
                    throw new InvalidOperationException("the camera is not on");
            });
            Device.AddScreenSection(NotificationManager.Screen);
            Device.RegisterSystemService(Context.LocationService, _ => new LocationManager());
            Device.RegisterSystemService(Context.NotificationService, _ => new NotificationManager());
            Device.RegisterSystemService(Context.ConnectivityService, _ => new ConnectivityManager());
            Device.RegisterSystemService(Context.VibratorService, _ => new Vibrator());
        }

        /// <summary>A new device for Device.Start: providers on, no position yet, no listeners, cameras, notifications or media.</summary>
        internal static void Reset()
        {
            LocationManager.GpsEnabled = LocationManager.NetworkEnabled = true;
            LocationManager.Position = null;
            LocationServices.FusedLocationApi.RemoveAll(null);
            CameraSource.StopAll();
            NotificationManager.Clear();
            ContentResolver.Clear();
        }

        /// <summary>
        /// "off" / "on": both providers, then PROVIDERS_CHANGED; "on" also accepts Play Services' waiting "turn on location"
        /// dialog. "&lt;lat&gt; &lt;lon&gt;": the device's new position, handed to the location listeners.
        /// </summary>
        static void Location(string args)
        {
            var parts = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (args == "on" || args == "off")
            {
                LocationManager.GpsEnabled = LocationManager.NetworkEnabled = args == "on";
                Device.Broadcast(new Intent(LocationManager.ProvidersChangedAction));
                if (args == "on" && Waiting(Statuses.ResolutionAction) is StartedIntent dialog)
                    Device.AnswerOutside(dialog, Result.Ok, null);
            }
            else if (parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) &&
                     double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
            {
                LocationManager.Position = new Android.Locations.Location(LocationManager.GpsProvider) { Latitude = lat, Longitude = lon };
                LocationServices.FusedLocationApi.Deliver();
            }
            else
                throw new ArgumentException("location <lat> <lon> | on | off");
        }

        /// <summary>The camera app answers the waiting capture request: the image file, as a JPEG, into the request's output uri.</summary>
        static void Photo(string file)
        {
            var capture = Waiting(MediaStore.ActionImageCapture) ?? throw new InvalidOperationException("no camera request is waiting");
            var output = capture.Intent.GetParcelableExtra(MediaStore.ExtraOutput) as Android.Net.Uri;
            var target = output == null ? null : ContentResolver.FileOf(output);
            if (target != null)
            {
                if (Image.DetectFormat(file) is SixLabors.ImageSharp.Formats.Jpeg.JpegFormat)
                    File.Copy(file, target, true);
                else
                    using (var image = Image.Load(file))
                        image.SaveAsJpeg(target);
            }
            Device.AnswerOutside(capture, Result.Ok, null);
        }

        static StartedIntent Waiting(string action) => Device.StartedOutside.LastOrDefault(s => s.WaitsForResult && s.Intent.Action == action);
    }
}
