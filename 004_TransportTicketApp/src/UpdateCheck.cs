using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AldeVia;
using AldeVia.AndroidLibrary.GeoBase;
using AldeVia.AndroidLibrary.Util;
using BrireZo.VersionManager;
using BrireZo.VersionManager.Provider;

namespace TransportTicketApp
{
    /// <summary>
    /// Asks the version api of the BrireZo server for the latest version. A newer version shows the
    /// update dialog, without "later" when the installed version is below the minimum; the App
    /// Center key in the answer goes to the key callback. An unreachable server fails the check.
    /// </summary>
    public class UpdateCheck : StartupCheck, IUpdaterCallBack
    {
        private readonly Activity _activity;
        private readonly string _versionApi;
        private readonly IReceiveAppCenterKeyCallBack _keyCallBack;

        public UpdateCheck(Activity activity, string versionApi, IReceiveAppCenterKeyCallBack keyCallBack)
        {
            _activity = activity;
            _versionApi = versionApi;
            _keyCallBack = keyCallBack;
        }

        /// <summary>
        /// The manager blocks its caller until the answer is handled, so it runs off the UI thread.
        /// </summary>
        public override void Check()
        {
            Task.Run(() =>
            {
                try
                {
                    new Manager(new VersionManagerOptions
                    {
                        ApplicationType = ApplicationType.Android,
                        CurrentVersionProvider = new VersionProvider(_activity),
                        LatestVersionProvider = new NetworkVersionContextProvider(Api.BrireZo, _versionApi, ApplicationType.Android)
                    }).CheckForUpdates(this);
                }
                catch (Exception e)
                {
                    _activity.RunOnUiThread(() => RaiseError(e));
                }
            });
        }

        public void OnNewUpdate(string newVersion, bool isMandatory)
        {
            new DialogHelper(_activity).ShowUpdateDialog(Resource.String.update_title, Resource.String.update_message, isMandatory,
                (sender, e) => RaiseDone(),
                (sender, e) =>
                {
                    // The store page of this app; the app closes while it is updated.
                    _activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + _activity.PackageName)));
                    _activity.Finish();
                });
        }

        public void OnNoUpdate()
        {
            _activity.RunOnUiThread(RaiseDone);
        }

        public void OnError(VersionProviderException ex)
        {
            _activity.RunOnUiThread(RaiseFailed);
        }

        /// <summary>
        /// The server may send no key, and no key leaves logging as it is.
        /// </summary>
        public void OnAppCenterKeyReceived(string key)
        {
            if (!string.IsNullOrEmpty(key))
                _keyCallBack.OnKeyReceived(key);
        }
    }
}
