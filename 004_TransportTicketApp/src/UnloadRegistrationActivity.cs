/*
 * Registration screen for unloading: it sets the title from a string resource and supplies the
 * unload fragment that RegistrationActivity loads when it is created.
 */
using Android.App;
using Android.Content.PM;
using AldeVia.AndroidLibrary;
using TransportTicketApp.Pages;

namespace TransportTicketApp
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UnloadRegistrationActivity : RegistrationActivity
    {
        public override string TitleText => GetString(Resource.String.title_registration_unloadRunning);

        public override FragmentRegistration Fragment { get; set; } = new FragmentUnloadRegistration();
    }
}
