// Device stand-in: content access (ContentResolver, the media store, FileProvider uris, Settings), written from what the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Database;
using Android.Locations;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    public partial class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public void Put(string key, string value) => Values[key] = value;
    }

    /// <summary>Opens file: uris, FileProvider content: uris and the media store's rows (files by their "_data" path).</summary>
    public partial class ContentResolver
    {
        static readonly List<string> MediaFiles = new List<string>();

        internal static void Clear()
        {
            lock (MediaFiles)
                MediaFiles.Clear();
        }

        public Stream OpenInputStream(Uri uri) => File.OpenRead(FileOf(uri) ?? throw new FileNotFoundException("No content provider: " + uri));

        /// <summary>The file behind a uri, or null when no provider of the device knows it.</summary>
        internal static string FileOf(Uri uri)
        {
            if (uri.Scheme == "file")
                return uri.Path;
            if (uri.Scheme != "content")
                return null;
            if (uri.ToString().StartsWith(Provider.MediaStore.Images.Media.ExternalContentUri + "/"))
            {
                lock (MediaFiles)
                    return int.TryParse(uri.Path.Split('/').Last(), out var id) && id > 0 && id <= MediaFiles.Count ? MediaFiles[id - 1] : null;
            }
            return AndroidX.Core.Content.FileProvider.FileOf(uri);
        }

        /// <summary>The media store row of the file in "_data" (selection "_data=?"), with the asked columns "_id" and "_data".</summary>
        public ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // Only selectionArgs[0] is read, as a "_data" path; the uri, the selection text and
            // the sort order are ignored, unlike Android, which runs the query against the table.
            lock (MediaFiles)
            {
                var id = MediaFiles.IndexOf(selectionArgs[0]) + 1;
                return new MediaCursor(projection, id == 0 ? new List<string[]>() : new List<string[]> { new[] { id.ToString(), MediaFiles[id - 1] } });
            }
        }

        /// <summary>
        /// Only the "_data" value is kept, and the row id is its 1-based place in the list; other
        /// values are dropped here, unlike Android, which stores them in the row.
        /// </summary>
        public Uri Insert(Uri uri, ContentValues values)
        {
            lock (MediaFiles)
            {
                MediaFiles.Add(values.Values[Provider.MediaStore.Images.ImageColumns.Data]);
                return Uri.WithAppendedPath(uri, MediaFiles.Count.ToString());
            }
        }

        class MediaCursor : Java.Lang.Object, ICursor
        {
            readonly string[] _columns;
            readonly List<string[]> _rows;
            int _position = -1;

            public MediaCursor(string[] columns, List<string[]> rows)
            {
                _columns = columns;
                _rows = rows;
            }

            public bool MoveToFirst() => (_position = 0) < _rows.Count;

            public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);

            public int GetInt(int columnIndex) => int.Parse(_rows[_position][_columns[columnIndex] == Provider.MediaStore.MediaColumns.Id ? 0 : 1]);

            public void Close() => _rows.Clear();
        }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        int GetInt(int columnIndex);
        void Close();
    }
}

namespace Android.Provider
{
    using Android.Content;

    public enum SecurityLocationMode { Off = 0, SensorsOnly = 1, BatterySaving = 2, HighAccuracy = 3 }

    public partial class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionApplicationDevelopmentSettings = "android.settings.APPLICATION_DEVELOPMENT_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionNfcSettings = "android.settings.NFC_SETTINGS";

        /// <summary>The secure settings the device keeps: the location mode and providers (from its providers), mock locations (off).</summary>
        public partial class Secure
        {
            public const string LocationMode = "location_mode";
            public const string LocationProvidersAllowed = "location_providers_allowed";

            /// <summary>
            /// An unknown name throws a plain Java.Lang.Exception here, unlike Android, which
            /// throws Settings.SettingNotFoundException, so a catch for that type does not catch
            /// it.
            /// </summary>
            public static int GetInt(ContentResolver cr, string name) => name == LocationMode
                ? (int)(LocationManager.GpsEnabled ? (LocationManager.NetworkEnabled ? SecurityLocationMode.HighAccuracy : SecurityLocationMode.SensorsOnly)
                    : LocationManager.NetworkEnabled ? SecurityLocationMode.BatterySaving : SecurityLocationMode.Off)
                : throw new Java.Lang.Exception("Setting not found: " + name);

            public static string GetString(ContentResolver cr, string name) => name == LocationProvidersAllowed
                ? string.Join(",", new[] { LocationManager.GpsEnabled ? LocationManager.GpsProvider : null, LocationManager.NetworkEnabled ? LocationManager.NetworkProvider : null }.Where(p => p != null))
                : name == "mock_location" ? "0" : null;
        }
    }

    public partial class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public partial class MediaColumns
        {
            public const string Id = "_id";
        }

        public partial class Images
        {
            public partial class ImageColumns
            {
                public const string Id = "_id";
                public const string Data = "_data";
            }

            public partial class Media
            {
                public static Uri ExternalContentUri { get; } = Uri.Parse("content://media/external/images/media");
            }
        }
    }
}

namespace AndroidX.Core.Content
{
    using Android.Content;

    /// <summary>
    /// content://&lt;authority&gt;/&lt;name&gt;/&lt;path&gt; uris for files under the roots of the provider the manifest declares
    /// with that authority (its FILE_PROVIDER_PATHS xml), and back.
    /// </summary>
    public partial class FileProvider
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public static Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            // GetFullPath does not resolve symbolic links, unlike FileProvider, which matches on
            // the canonical path.
            var path = file.AbsolutePath;
            // The first root in xml order whose folder holds the file wins, unlike FileProvider,
            // which takes the most specific (longest) matching root.
            foreach (var (name, root) in Roots(authority))
                if (path.StartsWith(root + "/"))
                    return Uri.Parse($"content://{authority}/{System.Uri.EscapeDataString(name)}/{string.Join("/", path.Substring(root.Length + 1).Split('/').Select(System.Uri.EscapeDataString))}");
            throw new Java.Lang.IllegalArgumentException("Failed to find configured root that contains " + path);
        }

        internal static string FileOf(Uri uri)
        {
            var parts = uri.Path.TrimStart('/').Split('/', 2);
            var root = Roots(uri.Authority).FirstOrDefault(r => r.name == parts[0]).root;
            return root == null || parts.Length < 2 ? null : Path.Combine(root, parts[1]);
        }

        /// <summary>The (name, folder) roots of the provider with that authority.</summary>
        static IEnumerable<(string name, string root)> Roots(string authority)
        {
            var provider = XElement.Load(Android.Device.Device.ManifestPath).Descendants("provider")
                .FirstOrDefault(p => ((string)p.Attribute(AndroidNs + "authorities"))?.Split(';').Contains(authority) == true);
            var paths = (string)provider?.Elements("meta-data").FirstOrDefault(m => (string)m.Attribute(AndroidNs + "name") == "android.support.FILE_PROVIDER_PATHS")?.Attribute(AndroidNs + "resource");
            if (paths == null)
                yield break;
            var context = Android.Device.Device.Application;
            foreach (var entry in XElement.Load(Path.Combine(Android.Device.Device.ResourcesDir, "xml", paths.Substring("@xml/".Length) + ".xml")).Elements())
            {
                // external-cache-path and external-media-path, which FileProvider supports, fall
                // to null here, so their roots are skipped.
                var baseDir = entry.Name.LocalName switch
                {
                    "files-path" => Path.Combine(Android.Device.Device.DataDir, "files"),
                    "cache-path" => Path.Combine(Android.Device.Device.DataDir, "cache"),
                    "external-path" => Android.Device.Device.ExternalStorageDir,
                    "external-files-path" => context.GetExternalFilesDir(null).AbsolutePath,
                    "root-path" => "/",
                    _ => null,
                };
                if (baseDir != null)
                    yield return ((string)entry.Attribute("name"), Path.GetFullPath(Path.Combine(baseDir, (string)entry.Attribute("path") ?? "")).TrimEnd('/'));
            }
        }
    }
}
