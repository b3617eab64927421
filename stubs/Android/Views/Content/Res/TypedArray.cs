// Device stand-in: Android.Content.Res.TypedArray, answering a custom view's styleable reads from its layout attributes, written from what the app calls.
using System;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    public partial class TypedArray : Java.Lang.Object
    {
        readonly Context _context;
        readonly int[] _attrs;
        readonly XmlAttributeSet _set;

        /// <summary>
        /// Only the element's app: attributes are read; styles and themes, which Android also
        /// consults, are not.
        /// </summary>
        internal TypedArray(Context context, int[] attrs, XmlAttributeSet set)
        {
            _context = context;
            _attrs = attrs;
            _set = set;
        }

        /// <summary>The layout's value of the attribute at index of the styleable array (attribute ids named through the app's Resource.Attribute).</summary>
        string Raw(int index) => _set?.AppValue(Android.Device.Device.ResourceName(_attrs[index]).name);

        Resources Res => _context.Resources;

        public string GetString(int index)
        {
            var v = Raw(index);
            return v == null ? null : v.StartsWith("@") ? Res.GetString(XmlAttributeSet.Reference(v)) : Resources.Unescape(v);
        }

        public Android.Graphics.Color GetColor(int index, int defValue)
        {
            var v = Raw(index);
            return new Android.Graphics.Color(v == null ? defValue : v.StartsWith("@") ? Res.ColorValue(XmlAttributeSet.Reference(v)) : Resources.ParseColor(v));
        }

        public float GetDimension(int index, float defValue)
        {
            var v = Raw(index);
            return v == null ? defValue : Resources.ParseDimension(v);
        }

        public int GetResourceId(int index, int defValue)
        {
            var v = Raw(index);
            return v != null && v.StartsWith("@") ? XmlAttributeSet.Reference(v) : defValue;
        }

        public bool GetBoolean(int index, bool defValue)
        {
            var v = Raw(index);
            return v == null ? defValue : bool.Parse(v);
        }

        public int GetInteger(int index, int defValue)
        {
            var v = Raw(index);
            return v == null ? defValue : int.Parse(v);
        }

        public Drawable GetDrawable(int index)
        {
            var v = Raw(index);
            if (v == null) return null;
            return v.StartsWith("#") ? new ColorDrawable(new Android.Graphics.Color(Resources.ParseColor(v))) : Res.GetDrawable(XmlAttributeSet.Reference(v));
        }

        /// <summary>
        /// Does nothing here; Android returns the array to a pool, after which it must not be read.
        /// </summary>
        public void Recycle() { }
    }
}
