/*
 * Base activity that tracks pending work, routes global network callbacks and relays permission
 * results. Adding to or removing from LoadingObjects makes the activity report, on the UI thread,
 * whether the collection is non-empty. That flag is passed on to the first visible
 * GeoBaseFragment. While resumed, the activity installs no-connection and error handlers on
 * AccessContext that call the abstract OnNoConnection and OnError on the UI thread. Permission
 * requests take their code from RequestCodes, and every result raises PermissionGranted, which
 * fragments subscribe to.
 */
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;

using BrireZo.Mobile.Domain;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Net;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public abstract class GeoBaseActivity : AppCompatActivity, ILoadableSubscriber, IPermissionGranter
    {
        public ObservableCollection<object> LoadingObjects { get; }

        /// <summary>
        /// Only these permissions can be requested through PermissionRequested. The mapped code is
        /// used when the caller passes none.
        /// </summary>
        public static readonly Dictionary<string, int> RequestCodes = new Dictionary<string, int>
        {
            { Android.Manifest.Permission.ReadExternalStorage,  1 },
            { Android.Manifest.Permission.WriteExternalStorage, 2 },
            { Android.Manifest.Permission.Camera,               3 }
        };

        public GeoBaseActivity()
        {
            LoadingObjects = new ObservableCollection<object>();
            // The subscription is made once in the constructor, so every change during the
            // activity's life is reported.
            LoadingObjects.CollectionChanged += LoadingObjects_CollectionChanged;
        }

        public event EventHandler<PermissionGranterEventArgs> PermissionGranted;

        /// <summary>
        /// The handlers this activity set last; they are let go when it is destroyed.
        /// </summary>
        private Action _noConnectionHandler;
        private Action<HttpStatusCode?, int?> _errorHandler;

        void LoadingObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RunOnUiThread(new System.Action(() =>
            {
                // The flag is recomputed from the collection's contents. An object added twice
                // needs two removals before it reads false.
                OnIsLoadingChanged(LoadingObjects.Any());
            }));
        }

        protected virtual void OnIsLoadingChanged(bool isLoading)
        {
            // Only the first fragment that reports itself visible is told, and only if it is a
            // GeoBaseFragment.
            if (SupportFragmentManager.Fragments.FirstOrDefault(m => m.IsVisible) is GeoBaseFragment fragment)
                fragment?.OnIsLoadingChanged(isLoading);
        }

        protected override void OnResume()
        {
            // The handlers are also kept in the fields, so OnDestroy can tell by reference whether
            // AccessContext still holds them. Each resume replaces whatever another activity set.
            AccessContext.NoConnectionHandler = _noConnectionHandler = () =>
            {
                RunOnUiThread(new System.Action(() =>
                {
                    OnNoConnection();
                }));
            };

            AccessContext.ErrorHandler = _errorHandler = (code, res) =>
            {
                RunOnUiThread(new System.Action(() =>
                {
                    OnError(code, res);
                }));
            };

            base.OnResume();
        }

        /// <summary>
        /// The handlers still set by this activity go back to the defaults, so they hold no
        /// destroyed activity; those of another activity stay.
        /// </summary>
        protected override void OnDestroy()
        {
            if (AccessContext.NoConnectionHandler == _noConnectionHandler)
                AccessContext.NoConnectionHandler = () => { };
            if (AccessContext.ErrorHandler == _errorHandler)
                AccessContext.ErrorHandler = AccessContext.DefaultErrorHandler;

            base.OnDestroy();
        }

        public void StartActivity<T>() where T : GeoBaseActivity
        {
            // Starting goes through the UI thread, so the generic helpers can be called from
            // background work.
            RunOnUiThread(() =>
            {
                StartActivity(new Intent(this, typeof(T)));
            });
        }

        public void StartNewAndFinishCurrentActivity<T>() where T : GeoBaseActivity
        {
            RunOnUiThread(() =>
           {
               StartActivity(new Intent(this, typeof(T)));
               // Finish follows StartActivity in the same UI-thread action, so the new screen is
               // launched before this one closes.
               Finish();
           });
        }

        void ILoadableSubscriber.RunOnUiThread(System.Action act)
        {
            base.RunOnUiThread(act);
        }

        public abstract void OnNoConnection();
        public abstract void OnError(HttpStatusCode? statusCode, int? res);

        public void PermissionRequested(string permission, int? requestCode = null)
        {
            // An explicit requestCode replaces the mapped one. An unmapped permission throws even
            // when a code is given.
            if (RequestCodes.ContainsKey(permission))
                RequestPermissions(new[] { permission }, requestCode ?? RequestCodes[permission]);
            else
                throw new Exception($"Could not find requestcode for permission {permission}");
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Results for requests made by fragments also arrive here, because GeoBaseFragment
            // passes its own results to its activity.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            PermissionGranted?.Invoke(this, new PermissionGranterEventArgs
            {
                RequestCode = requestCode,
                Permissions = permissions,
                GrantResults = grantResults
            });
        }
    }
}
