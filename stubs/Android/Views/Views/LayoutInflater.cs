// Device stand-in: Android.Views.LayoutInflater, building views from the layout XML files, written from what the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public partial class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, XElement> _files = new Dictionary<string, XElement>();
        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        readonly Context Context;

        public LayoutInflater(Context context) { Context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var e = Load(resource);
            if (e.Name.LocalName == "merge")
            {
                // Android reports this as an InflateException; here it is an
                // InvalidOperationException, as are the other inflation errors in this class.
                if (root == null || !attachToRoot) throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(e, root);
                return root;
            }
            var attrs = new XmlAttributeSet(e);
            var view = CreateView(e, attrs);
            var lp = root?.GenerateLayoutParams(attrs);
            InflateChildren(e, view as ViewGroup);
            if (root != null && attachToRoot) { root.AddView(view, lp); return root; }
            if (lp != null) view.LayoutParameters = lp;
            return view;
        }

        internal static XElement Load(int resource)
        {
            var (type, name) = Android.Device.Device.ResourceName(resource);
            if (name == null) throw new InvalidOperationException($"Resources$NotFoundException: Resource ID #0x{resource:x}");
            // The file is read only from the unqualified folder for its type, so qualified
            // variants such as layout-land are never chosen as they would be on Android.
            var path = Path.Combine(Android.Device.Device.ResourcesDir, type, name + ".xml");
            lock (_files)
                return _files.TryGetValue(path, out var e) ? e : _files[path] = XDocument.Load(path).Root;
        }

        void InflateChildren(XElement parentElement, ViewGroup parent)
        {
            foreach (var e in parentElement.Elements())
            {
                if (parent == null) throw new InvalidOperationException($"<{parentElement.Name.LocalName}> is not a ViewGroup and cannot hold <{e.Name.LocalName}>");
                if (e.Name.LocalName == "include") { Include(e, parent); continue; }
                var attrs = new XmlAttributeSet(e);
                var view = CreateView(e, attrs);
                var lp = parent.GenerateLayoutParams(attrs);
                InflateChildren(e, view as ViewGroup);
                parent.AddView(view, lp);
            }
        }

        void Include(XElement e, ViewGroup parent)
        {
            var layout = (string)e.Attribute("layout");
            var included = Load(Android.Device.Device.ResourceId("layout", layout.Substring(layout.IndexOf('/') + 1)));
            if (included.Name.LocalName == "merge") { InflateChildren(included, parent); return; }
            var attrs = new XmlAttributeSet(included);
            var view = CreateView(included, attrs);
            var own = new XmlAttributeSet(e);
            var lp = parent.GenerateLayoutParams(own.Value("layout_width") != null ? own : attrs);
            InflateChildren(included, view as ViewGroup);
            if (own.Value("id") != null) view.Id = own.IdValue("id");
            if (own.Value("visibility") != null) view.Visibility = View.ParseVisibility(own.Value("visibility"));
            parent.AddView(view, lp);
        }

        View CreateView(XElement e, XmlAttributeSet attrs)
        {
            var tag = e.Name.LocalName;
            var type = FindType(tag) ?? throw new InvalidOperationException($"Binary XML file: Error inflating class {tag}");
            try
            {
                return (View)Activator.CreateInstance(type, Context, (IAttributeSet)attrs);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                throw new InvalidOperationException($"Binary XML file: Error inflating class {tag}: {ex.InnerException.Message}", ex.InnerException);
            }
        }

        static Type FindType(string tag)
        {
            lock (_types)
            {
                for (int pass = 0; pass < 2; pass++)
                {
                    if (tag.Contains('.'))
                    {
                        var name = tag.StartsWith("android.view.") ? "android.views." + tag.Substring(13) : tag;
                        if (_types.TryGetValue(name, out var t)) return t;
                    }
                    else if (_types.TryGetValue("android.widget." + tag, out var w) || _types.TryGetValue("android.views." + tag, out w))
                        return w;
                    if (pass == 0) LoadTypes();
                }
            }
            return null;
        }

        static void LoadTypes()
        {
            var app = Android.Device.Device.AppAssembly;
            if (app != null)
                foreach (var r in app.GetReferencedAssemblies()) try { Assembly.Load(r); } catch (IOException) { }
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    if (t.IsPublic && !t.IsAbstract && typeof(View).IsAssignableFrom(t)) _types[t.FullName] = t;
            }
        }
    }
}

namespace Android.Util
{
    /// <summary>The attributes of one element of a layout file; names without their namespace prefix.</summary>
    internal sealed partial class XmlAttributeSet : IAttributeSet
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>(), _app = new Dictionary<string, string>();

        public XmlAttributeSet(XElement e)
        {
            foreach (var a in e.Attributes())
                if (!a.IsNamespaceDeclaration)
                    (a.Name.NamespaceName == "" || a.Name.NamespaceName.EndsWith("/res/android") ? _values : _app)[a.Name.LocalName] = a.Value;
        }

        /// <summary>The raw value of an android: (or unprefixed, e.g. style) attribute.</summary>
        public string Value(string name) => _values.TryGetValue(name, out var v) ? v : null;

        /// <summary>The raw value of an app: (custom) attribute.</summary>
        public string AppValue(string name) => _app.TryGetValue(name, out var v) ? v : null;

        /// <summary>A text attribute, with @string/ references resolved.</summary>
        public string Text(string name)
        {
            var v = Value(name);
            if (v == null || !v.StartsWith("@")) return v == null ? null : Android.Content.Res.Resources.Unescape(v);
            return Android.Content.Res.Resources.Current.GetString(Reference(v));
        }

        public int IdValue(string name)
        {
            var v = Value(name);
            if (v == null) return -1;
            if (v.StartsWith("@android:id/")) return Android.Resource.Id.Of(v.Substring(12));
            return Android.Device.Device.IdOf(v.Substring(v.IndexOf('/') + 1));
        }

        /// <summary>The resource id of a "@type/name" value.</summary>
        public static int Reference(string v)
        {
            var slash = v.IndexOf('/');
            return Android.Device.Device.ResourceId(v.Substring(1, slash - 1).TrimStart('+'), v.Substring(slash + 1));
        }
    }
}
