/*
 * Registration screen for stopping a prestation: it sets the title from a string resource and
 * supplies the stop fragment that RegistrationActivity shows first.
 */
using Android.App;
using Android.Content.PM;
using AldeVia.AndroidLibrary;
using TransportTicketApp.Pages;

namespace TransportTicketApp
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class StopPrestationRegistrationActivity : RegistrationActivity
    {
        public override string TitleText => GetString(Resource.String.stop_prestation);

        public override FragmentRegistration Fragment { get; set; } = new FragmentStopPrestationRegistration();
    }
}
