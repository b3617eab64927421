// Device stand-in: Android.Runtime (JNI handle marker, enum attribute, resource id sharing), written from what the app calls.
using System;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public partial class GeneratedEnumAttribute : Attribute
    {
    }

    public static partial class ResourceIdManager
    {
        /// <summary>
        /// Copies, by name, the ids of the app's Resource class (Android.Device.Device.AppResource) into the
        /// static fields of every other loaded assembly's Resource class, as Xamarin does for libraries.
        /// </summary>
        public static void UpdateIdValues()
        {
            var app = Android.Device.Device.AppResource;
            if (app == null)
                return;
            foreach (var name in app.Assembly.GetReferencedAssemblies())
            {
                try { Assembly.Load(name); } catch (System.IO.IOException) { }
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a != app.Assembly && !a.IsDynamic))
            {
                Type[] types;
                try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var resource in types.Where(t => t.Name == "Resource" && !t.IsNested))
                {
                    foreach (var nested in resource.GetNestedTypes())
                    {
                        var source = app.GetNestedType(nested.Name);
                        if (source == null)
                            continue;
                        foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => !f.IsLiteral && !f.IsInitOnly))
                        {
                            var from = source.GetField(field.Name, BindingFlags.Public | BindingFlags.Static);
                            if (from != null && from.FieldType == field.FieldType)
                                field.SetValue(null, from.GetValue(null));
                        }
                    }
                }
            }
        }
    }
}
