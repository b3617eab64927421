// Device stand-in: the resource and layout members of Android.Content.Context, written from what the app calls.
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
    public partial class Context
    {
        public virtual Resources Resources => Resources.Current;

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => new TypedArray(this, attrs, set as XmlAttributeSet);

        /// <summary>The device has one set of resources, so the new configuration (the app's chosen language) applies to it.</summary>
        public virtual Context CreateConfigurationContext(Configuration overrideConfiguration)
        {
            Resources.UpdateConfiguration(overrideConfiguration, Resources.DisplayMetrics);
            return this;
        }
    }
}
