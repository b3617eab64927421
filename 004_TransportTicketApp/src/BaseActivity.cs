/*
 * Shared base for the app's screens. It loads the saved language before the activity attaches and
 * tiles a common background behind each layout set by resource id. It also shows dialogs for a
 * lost connection, for data errors and for disabled location. The location receiver is created in
 * OnCreate, registered in OnStart and unregistered in OnStop, so it is active only while the
 * screen is visible.
 */
using System;
using System.Net;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.App;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.Extensions;
using AldeVia.AndroidLibrary.GeoBase;
using AldeVia.AndroidLibrary.Util;
using BrireZo.Mobile.Domain;
using Microsoft.AppCenter.Crashes;
using TransportTicketApp.Receiver;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace TransportTicketApp
{
    public class BaseActivity : GeoBaseActivity
    {
        /// <summary>
        /// Read on each access, so it always reflects the application-wide user at that moment.
        /// </summary>
        public TransportTicketUser User => TransportTicketApplication.TransportTicketUser;
        public ViewGroup Footer { get; protected set; }
        public IndeterminateLinearProgressbar ProgressBar { get; protected set; }
        public LocationProviderDisabledReceiver Receiver { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Created here so that the same instance exists before OnStart registers it and OnStop
            // unregisters it.
            Receiver = new LocationProviderDisabledReceiver(this);
        }

        protected override void OnIsLoadingChanged(bool isLoading)
        {
            if (ProgressBar != null)
            {
                ProgressBar.IsLoading = isLoading;
            }

            base.OnIsLoadingChanged(isLoading);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Paired with the unregister in OnStop. Android throws when a receiver that is not
            // registered is unregistered, so the two calls must stay in matched lifecycle methods.
            RegisterReceiver(Receiver, new IntentFilter(LocationManager.ProvidersChangedAction));
        }

        protected override void OnStop()
        {
            UnregisterReceiver(Receiver);
            base.OnStop();
        }

        protected override void AttachBaseContext(Context @base)
        {
            // Wrapping the context before the base attaches makes this activity's resource lookups
            // use the language that LanguageManager loads.
            base.AttachBaseContext(LanguageManager.LoadLanguage(@base));
        }

        public override void SetContentView(int layoutResID)
        {
            base.SetContentView(layoutResID);
            SetBackground();
        }

        protected virtual void SetBackground()
        {
            var baseContainer = FindViewById<ViewGroup>(Android.Resource.Id.Content);
            // The first child of the system content frame is the root of the layout passed to
            // SetContentView.
            var baseView = baseContainer.GetChildAt(0);
            var drawableBackground = GetDrawable(Resource.Drawable.common_background);
            var bitmapBackground = drawableBackground.ToBitmapDrawable(this);
            // When the drawable cannot be turned into a bitmap drawable, the layout keeps its own
            // background.
            if (bitmapBackground != null)
            {
                bitmapBackground.SetTileModeXY(Shader.TileMode.Repeat, Shader.TileMode.Repeat);
                baseView.Background = bitmapBackground;
            }
        }

        public override void OnNoConnection()
        {
            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(GetString(Resource.String.no_connection))
                .SetMessage(GetString(Resource.String.error_no_connection))
                .SetPositiveButton(GetString(Resource.String.ok), (s, e) =>
                {
                    // Pressing OK sends a ping. If the ping fails, the same dialog opens again on
                    // the UI thread, so it keeps coming back until a ping completes without error.
                    new TransportTicketUserDomain().Ping(new Callback<string>().Error((code, nr) => RunOnUiThread(OnNoConnection)));
                });
            var dialog = builder.Create();
            dialog.Show();
        }

        public override void OnError(HttpStatusCode? statusCode, int? res)
        {
            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(GetString(Resource.String.no_data))
                .SetMessage(GetString(Resource.String.error_no_data))
                .SetPositiveButton(GetString(Resource.String.ok), (s, e) => this.OnBackPressed());
            var dialog = builder.Create();
            dialog.Show();
        }

        public override void OnBackPressed()
        {
            // For example, with two transactions on the back stack, two presses pop them and only
            // the third reaches the default handling.
            if(SupportFragmentManager.BackStackEntryCount > 0)
            {
                SupportFragmentManager.PopBackStack();
                return;
            }

            base.OnBackPressed();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Checked on every resume, so coming back from system settings with location still off
            // prompts again.
            if(IsLocationDisabled())
            {
                OnLocationProviderDisabled();
            }
        }

        public virtual void OnLocationProviderDisabled()
        {
            RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetTitle(GetString(Resource.String.location_disabled_title))
                    .SetMessage(GetString(Resource.String.location_disabled_message))
                    .SetPositiveButton(GetString(Resource.String.ok), (s, e) =>
                    {
                        // OK checks the providers again and reopens the dialog while both are off,
                        // so the user stays on the prompt until one of them is enabled.
                        if(IsLocationDisabled())
                        {
                            OnLocationProviderDisabled();
                        }
                    });
                var dialog = builder.Create();
                dialog.Show();
            });
        }

        public bool IsLocationDisabled()
        {
            var locationManager = (LocationManager)GetSystemService(LocationService);
            var gps_enabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
            var network_enabled = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
            // True only when both the GPS and network providers are off; a single enabled provider
            // is enough.
            return !gps_enabled && !network_enabled;
        }
    }
}
