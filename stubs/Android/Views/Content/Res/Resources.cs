// Device stand-in: Android.Content.Res.Resources, reading the values XML files for the device locale, written from what the app calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Util;

namespace Android.Content.Res
{
    using Device = Android.Device.Device;

    public partial class Resources : Java.Lang.Object
    {
        static Resources _current;
        static object _owner;
        static readonly Dictionary<string, Dictionary<string, XElement>> _tables = new Dictionary<string, Dictionary<string, XElement>>();

        /// <summary>The device's one set of resources (a new one for each start of the app).</summary>
        internal static Resources Current
        {
            get
            {
                lock (_tables)
                    if (_current == null || _owner != Device.Application) { _current = new Resources(); _owner = Device.Application; }
                return _current;
            }
        }

        public Configuration Configuration { get; } = new Configuration();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>The language resources are read for: the configuration's, else the device's.</summary>
        internal string Language => (Configuration.Locale ?? Java.Util.Locale.Default).Language;

        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
        {
            // Only the locale is copied; the metrics argument and the other configuration fields
            // are ignored, unlike Android, which applies the whole configuration and the display
            // metrics.
            if (config != Configuration) Configuration.Locale = config.Locale;
        }

        public string GetString(int id) => Android.Resource.String.Text(id) ?? Unescape(Value("string", id).Value);
        public string GetString(int id, params object[] formatArgs) => Format(GetString(id), formatArgs);
        public string[] GetStringArray(int id) => Value("array", id).Elements().Select(i => Resolve(i.Value, s => Unescape(s), GetString)).ToArray();
        public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(ColorValue(id));
        internal int ColorValue(int id) => Resolve(Value("color", id).Value, ParseColor, ColorValue);
        public float GetDimension(int id) => Resolve(Value("dimen", id).Value, ParseDimension, GetDimension);

        /// <summary>A drawable resource: its image file (drawable*/name.png...) decoded, or a colour resource as a colour drawable.</summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            var (type, name) = Device.ResourceName(id);
            if (name == null) throw new KeyNotFoundException($"Resources$NotFoundException: Resource ID #0x{id:x}");
            if (type == "color") return new Android.Graphics.Drawables.ColorDrawable(GetColor(id));
            // The folder is chosen by shortest name, so plain drawable comes before drawable-hdpi,
            // rather than by matching the display density as Android does.
            var file = Directory.GetDirectories(Device.ResourcesDir, type + "*").OrderBy(d => d.Length)
                .SelectMany(d => Directory.GetFiles(d, name + ".*")).FirstOrDefault()
                ?? throw new KeyNotFoundException($"Resources$NotFoundException: Resource ID #0x{id:x}");
            return new Android.Graphics.Drawables.BitmapDrawable(this, Android.Graphics.BitmapFactory.DecodeFile(file));
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // Framework resources are answered only for ids; any other android type gives 0 here,
            // while Android returns the framework resource's id.
            if (defPackage == "android") return defType == "id" ? Android.Resource.Id.Of(name) : 0;
            return Device.ResourceId(defType, name);
        }

        static T Resolve<T>(string v, Func<string, T> parse, Func<int, T> get) =>
            v.StartsWith("@") ? get(XmlAttributeSet.Reference(v)) : parse(v.Trim());

        XElement Value(string kind, int id)
        {
            var (type, name) = Device.ResourceName(id);
            if (name == null) throw new KeyNotFoundException($"Resources$NotFoundException: Resource ID #0x{id:x}");
            var table = Table(Language);
            if (table.TryGetValue(type + "/" + name, out var e) || kind == "array" && (table.TryGetValue("string-array/" + name, out e) || table.TryGetValue("integer-array/" + name, out e)))
                return e;
            // A missing resource throws KeyNotFoundException here, where Android throws
            // Resources.NotFoundException.
            throw new KeyNotFoundException($"Resources$NotFoundException: {type} resource ID #0x{id:x} ({name}) not found for locale {Language}");
        }

        /// <summary>values/*.xml, overridden by values-{language}/*.xml; keys "type/name" (type "dimen", "string", "string-array"...).</summary>
        static Dictionary<string, XElement> Table(string language)
        {
            var key = Device.ResourcesDir + "|" + language;
            lock (_tables)
            {
                if (_tables.TryGetValue(key, out var table)) return table;
                table = new Dictionary<string, XElement>();
                // Only the unqualified folder and the one named by the bare language are read;
                // region, night, size and the other qualifier folders that Android matches are
                // never looked at.
                foreach (var dir in new[] { "values", "values-" + language })
                {
                    var path = Path.Combine(Device.ResourcesDir, dir);
                    if (!Directory.Exists(path)) continue;
                    foreach (var file in Directory.GetFiles(path, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                        foreach (var e in XDocument.Load(file).Root.Elements())
                            if (e.Attribute("name") != null)
                                table[((string)e.Attribute("type") ?? e.Name.LocalName) + "/" + (string)e.Attribute("name")] = e;
                }
                return _tables[key] = table;
            }
        }

        /// <summary>A string value as aapt stores it: quoted parts kept as they are, elsewhere runs of white space made one space, escapes undone.</summary>
        internal static string Unescape(string v)
        {
            var sb = new StringBuilder();
            bool quoted = false, space = false;
            for (int i = 0; i < v.Length; i++)
            {
                char c = v[i];
                if (c == '"') { quoted = !quoted; continue; }
                if (!quoted && char.IsWhiteSpace(c)) { space = sb.Length > 0; continue; }
                if (space) { sb.Append(' '); space = false; }
                if (c == '\\' && i + 1 < v.Length)
                {
                    c = v[++i];
                    if (c == 'u' && i + 4 < v.Length) { sb.Append((char)Convert.ToInt32(v.Substring(i + 1, 4), 16)); i += 4; }
                    else sb.Append(c switch { 'n' => '\n', 't' => '\t', _ => c });
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>Java's String.format for the specifiers string resources use (%s, %1$s, %d, %.2f, %x, %%, %n).</summary>
        internal static string Format(string format, object[] args)
        {
            int next = 0;
            return Regex.Replace(format, @"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([a-zA-Z%])", m =>
            {
                char conv = m.Groups[5].Value[0];
                if (conv == '%') return "%";
                if (conv == 'n') return "\n";
                var arg = args[m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++];
                if (arg is Java.Lang.Object j) arg = j.ToString();
                string flags = m.Groups[2].Value, s;
                int? precision = m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : null;
                switch (char.ToLowerInvariant(conv))
                {
                    // Numbers are formatted with the invariant culture, whereas Android's
                    // getString(id, args) formats with the default locale, so grouping and decimal
                    // separators can differ from a device set to another language.
                    case 'd': s = Convert.ToInt64(arg).ToString(flags.Contains(',') ? "#,0" : "0", CultureInfo.InvariantCulture); break;
                    case 'f': s = Convert.ToDouble(arg).ToString((flags.Contains(',') ? "#,0." : "0.") + new string('0', precision ?? 6), CultureInfo.InvariantCulture).TrimEnd('.'); break;
                    case 'x': s = Convert.ToInt64(arg).ToString("x"); break;
                    default: s = arg?.ToString() ?? "null"; if (precision.HasValue && s.Length > precision) s = s.Substring(0, precision.Value); break;
                }
                if (char.IsUpper(conv)) s = s.ToUpperInvariant();
                if (m.Groups[3].Success) { int w = int.Parse(m.Groups[3].Value); s = flags.Contains('-') ? s.PadRight(w) : s.PadLeft(w, flags.Contains('0') ? '0' : ' '); }
                return s;
            });
        }

        /// <summary>#RGB, #ARGB, #RRGGBB or #AARRGGBB as an ARGB int.</summary>
        internal static int ParseColor(string v)
        {
            var hex = v.TrimStart('#');
            if (hex.Length <= 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6) hex = "ff" + hex;
            return (int)uint.Parse(hex, NumberStyles.HexNumber);
        }

        /// <summary>"16dp", "14sp", "2px"... in pixels for the device's display.</summary>
        internal static float ParseDimension(string v)
        {
            if (v.StartsWith("@")) return Current.GetDimension(XmlAttributeSet.Reference(v));
            var m = Regex.Match(v.Trim(), @"^(-?[\d.]+)\s*([a-z]*)$");
            var unit = m.Groups[2].Value switch { "dp" or "dip" => ComplexUnitType.Dip, "sp" => ComplexUnitType.Sp, "px" or "" => ComplexUnitType.Px, _ => throw new ArgumentException("unsupported dimension " + v) };
            return TypedValue.ApplyDimension(unit, float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), Current.DisplayMetrics);
        }
    }

    public partial class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; }
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
        public void SetLayoutDirection(Java.Util.Locale locale) { }
    }

    /// <summary>Colours are not drawn on the device, so the list keeps none.</summary>
    public partial class ColorStateList : Java.Lang.Object
    {
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList();
    }
}
