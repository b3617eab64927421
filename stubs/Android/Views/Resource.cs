// Device stand-in: Android.Resource, the framework's resource ids the app uses (values as in framework-res.apk), written from what the app calls.
using System;
using System.Reflection;

namespace Android
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int Content = 0x01020002;
            public const int Text1 = 0x01020014;

            /// <summary>The id of "@android:id/name" in a layout file; 0 when the app uses no such framework id.</summary>
            internal static int Of(string name)
            {
                var f = typeof(Id).GetField(name.Replace("_", ""), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                return f == null ? 0 : (int)f.GetRawConstantValue();
            }
        }

        public partial class String
        {
            public const int No = 0x01040009;
            public const int Yes = 0x01040013;

            /// <summary>The framework's text of these ids in the device language (framework-res.apk: en, nl, fr, pl); null for other ids.</summary>
            internal static string Text(int id)
            {
                if (id != Yes && id != No) return null;
                return id == Yes ? "OK" : Android.Content.Res.Resources.Current.Language switch { "nl" => "Annuleren", "fr" => "Annuler", "pl" => "Anuluj", _ => "Cancel" };
            }
        }
    }
}
