/*
 * Launcher screen that runs its startup checks one at a time, the location check and then the
 * update check, before it opens LoginActivity. Each check reports Done, Failed or Error. Done and
 * Failed move on to the next check, while Error logs the exception and backs out of the screen.
 * Permission and activity results are passed to every check, so a check that is waiting on a
 * dialog can continue. The location service is started once the location check is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using AldeVia;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.GeoBase;
using BrireZo.Mobile.Domain;
using TransportTicketApp.Code;
using TransportTicketApp.Services;

namespace TransportTicketApp
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.Launcher", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : BaseActivity, IReceiveAppCenterKeyCallBack
    {
        private List<StartupCheck> _startupChecks;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // The launcher theme is swapped for the app theme before base.OnCreate, so the
                // views are built with the app theme.
                SetTheme(Resource.Style.AppTheme);

                base.OnCreate(savedInstanceState);

                // Make sure all the different checks are done before starting the app
                if (_startupChecks == null)
                {
                    var locationCheck = new LocationsCheck(this);
                    // This handler is added before StartChecks adds its own, so the location
                    // service starts before the next check begins.
                    locationCheck.Done += (obj, e) => TransportTicketApplication.StartLocationService();
                    _startupChecks = new List<StartupCheck>()
                    {
                        locationCheck,
                        new UpdateCheck(this, Api.TransportTicketVersionApi, this)
                    };
                    StartChecks(0);
                }
                else
                {
                    StartApp();
                }
            }
            catch (Exception e)
            {
                AccessContext.Logger.LogException(e);
                throw e;
            }
        }

        protected override void SetBackground() { }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Each check is given every result and must pick out its own by request code.
            _startupChecks?.ForEach(m => m.OnPermissionsResult(requestCode, grantResults));
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            _startupChecks?.ForEach(m => m.OnActivityResult(requestCode, resultCode));
        }

        private void StartChecks(int i)
        {
            if (i < _startupChecks.Count)
            {
                var check = _startupChecks[i];
                check.Done += (sender, e) =>
                {
                    // Example with two checks: StartChecks(0) runs the location check, and its
                    // Done calls StartChecks(1) for the update check. That check's Done calls
                    // StartChecks(2), which finds no check and starts the app.
                    StartChecks(++i);
                };
                check.Failed += (sender, e) =>
                {
                    AccessContext.Logger.Log("Startup check failed: " + sender?.GetType().Name);
                    StartChecks(++i);
                };
                check.Error += (sender, ex) =>
                {
                    AccessContext.Logger.LogException(ex);
                    // No further checks run and the app is not started.
                    OnBackPressed();
                };

                check.Check();
                return;
            }

            StartApp();
        }

        private void StartApp()
        {
            RunOnUiThread(
                () =>
                {
                    var intent = new Intent(this, typeof(LoginActivity));
                    intent.SetData(Intent.Data);
                    StartActivity(intent);
                    Finish();
                }
            );
        }

        public override void OnLocationProviderDisabled()
        {
        }

        public void OnKeyReceived(string key)
        {
            AccessContext.Logger.SetKey(key);
        }
    }
}
