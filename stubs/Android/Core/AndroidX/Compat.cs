// Device stand-in: AndroidX.Core (ActivityCompat, ContextCompat) and AppCompatActivity, written from what the app calls.
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
    }
}

namespace AndroidX.Core.App
{
    public partial class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            activity.RequestPermissions(permissions, requestCode);

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) =>
            activity.ShouldShowRequestPermissionRationale(permission);
    }
}

namespace AndroidX.Core.Content
{
    public partial class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);

        /// <summary>
        /// Reads the color without the context's theme, unlike ContextCompat, which on API 23 and
        /// later resolves it through that theme.
        /// </summary>
        public static int GetColor(Context context, int id) => (int)context.Resources.GetColor(id);

        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
    }
}
