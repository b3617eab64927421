/*
 * Base fragment that reports itself as the current screen on resume and shares the host activity's
 * loading and permission machinery. While attached, it subscribes to the host's PermissionGranted
 * event and raises its own PermissionGranted with the same arguments. It passes its own permission
 * results up to the activity, which raises that event. Activity results become ActivityResult
 * events. LoadingObjects is the host GeoBaseActivity's collection, or null when there is no such
 * host.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

using AndroidX.Fragment.App;

using System;
using System.Collections.ObjectModel;

using Fragment = AndroidX.Fragment.App.Fragment;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public abstract class GeoBaseFragment : Fragment, ILoadableSubscriber, IPermissionGranter, IActivityResultInvoker
    {
        public bool SetCurrentScreenUpdate { get; set; } = true;

        protected GeoBaseFragment() : base()
        {

        }

        public abstract void SetCurrentScreen(Activity activity, string className);

        public event EventHandler<PermissionGranterEventArgs> PermissionGranted;
        public event EventHandler<ActivityResultEventArgs> ActivityResult;

        public override void OnResume()
        {
            base.OnResume();

            // With SetCurrentScreenUpdate false, only explicit SetInnerFragment calls report a
            // screen. The reported name is the Java class's simple name.
            if (SetCurrentScreenUpdate)
                SetCurrentScreen(Activity, Class.SimpleName);
        }

        public void SetInnerFragment(Fragment fragment)
        {
            if (fragment != null)
                SetCurrentScreen(Activity, fragment.Class.SimpleName);
        }

        public void RunOnUiThread(System.Action action)
        {
            // When the fragment is detached, Activity is null and the action is dropped without
            // running.
            Activity?.RunOnUiThread(action);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            // The handler is added on every attach and removed on detach, so each result is
            // forwarded once.
            if (context is IPermissionGranter permissionGranter)
            {
                permissionGranter.PermissionGranted += Host_PermissionGranted;
            }
        }

        public override void OnDetach()
        {
            // The activity is still reachable here because base.OnDetach runs afterwards.
            // Unsubscribing pairs with the subscription made in OnAttach.
            if (Activity is IPermissionGranter permissionGranter)
            {
                permissionGranter.PermissionGranted -= Host_PermissionGranted;
            }

            base.OnDetach();
        }

        private void Host_PermissionGranted(object sender, PermissionGranterEventArgs e)
        {
            PermissionGranted?.Invoke(sender, e);
        }

        public ObservableCollection<object> LoadingObjects => (Activity as GeoBaseActivity)?.LoadingObjects;

        public virtual void OnIsLoadingChanged(bool isLoading)
        {

        }

        public void PermissionRequested(string permission, int? requestCode = null)
        {
            if (GeoBaseActivity.RequestCodes.ContainsKey(permission))
                RequestPermissions(new[] { permission }, requestCode ?? GeoBaseActivity.RequestCodes[permission]);
            else
                throw new Exception($"Could not find requestcode for permission {permission}");
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // The activity's override raises PermissionGranted, which returns through
            // Host_PermissionGranted. This way, subscribers of this fragment see the results of
            // requests it made itself.
            Activity.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // The raw result code is cast to the Result enum, so subscribers can compare it with
            // named results.
            ActivityResult?.Invoke(this, new ActivityResultEventArgs
            {
                RequestCode = requestCode,
                ResultCode = (Result)resultCode,
                Data = data
            });
        }
    }
}
