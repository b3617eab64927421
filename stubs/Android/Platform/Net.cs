// Device stand-in: Android.Net (Uri, ConnectivityManager), written from what the app calls.
using System;
using System.Linq;

namespace Android.Net
{
    /// <summary>A parsed uri string: scheme ":" scheme-specific part, hierarchical ones with authority, path and query.</summary>
    public partial class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string _text;

        Uri(string text)
        {
            _text = text;
            var colon = text.IndexOf(':');
            if (colon > 0 && text.IndexOfAny(new[] { '/', '?', '#' }) is var stop && (stop < 0 || colon < stop))
                Scheme = text.Substring(0, colon);
            var rest = Scheme == null ? text : text.Substring(colon + 1);
            var hash = rest.IndexOf('#');
            if (hash >= 0)
                rest = rest.Substring(0, hash);
            if (Scheme != null && !rest.StartsWith("/"))
                return;
            var q = rest.IndexOf('?');
            if (q >= 0)
            {
                Query = rest.Substring(q + 1);
                rest = rest.Substring(0, q);
            }
            if (rest.StartsWith("//"))
            {
                var slash = rest.IndexOf('/', 2);
                Authority = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
                rest = slash < 0 ? "" : rest.Substring(slash);
            }
            Path = System.Uri.UnescapeDataString(rest);
        }

        public string Scheme { get; }

        public string Authority { get; }

        public string Path { get; }

        string Query { get; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + System.Uri.EscapeDataString(ssp) + (fragment == null ? "" : "#" + System.Uri.EscapeDataString(fragment)));

        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) =>
            new Uri(baseUri._text.TrimEnd('/') + "/" + System.Uri.EscapeDataString(pathSegment));

        public string GetQueryParameter(string key)
        {
            // An opaque uri such as "mailto:a?b=1" has no query here and gives null, whereas
            // Android's Uri throws UnsupportedOperationException for a uri that is not
            // hierarchical.
            return (Query ?? "").Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => System.Uri.UnescapeDataString(p[0]) == key)
                .Select(p => p.Length > 1 ? System.Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "")
                .FirstOrDefault();
        }

        public override string ToString() => _text;
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1 }

    /// <summary>The device's network: it is on Wi-Fi and connected (a server being away is not a lost network).</summary>
    public partial class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => new NetworkInfo();
    }

    public partial class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;

        public ConnectivityType Type => ConnectivityType.Wifi;
    }
}
