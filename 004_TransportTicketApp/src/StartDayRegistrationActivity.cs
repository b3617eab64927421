/*
 * Registration screen for starting the day: it sets the page title from a string resource and
 * supplies the start-day fragment that RegistrationActivity loads first.
 */
using Android.App;
using Android.Content.PM;
using AldeVia.AndroidLibrary;
using TransportTicketApp.Pages;

namespace TransportTicketApp
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class StartDayRegistrationActivity : RegistrationActivity
    {
        public override string TitleText => GetString(Resource.String.title_registration_startDay);

        public override FragmentRegistration Fragment { get; set; } = new FragmentStartDayRegistration();
    }
}
