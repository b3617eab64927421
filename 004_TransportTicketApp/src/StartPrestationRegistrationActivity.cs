/*
 * Registration screen for starting a prestation: it sets its title and supplies the first fragment
 * that RegistrationActivity loads. SelectedWorkplace satisfies ISelectWorkplace.
 */
using Android.App;
using Android.Content.PM;
using AldeVia.AndroidLibrary;
using BrireZo.Mobile.Domain;
using TransportTicketApp.Pages;

namespace TransportTicketApp
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class StartPrestationRegistrationActivity : RegistrationActivity, ISelectWorkplace
    {
        public override string TitleText => GetString(Resource.String.title_registration_startPrestation);
        public Workplace SelectedWorkplace { get; set; }

        public override FragmentRegistration Fragment { get; set; } = new FragmentStartPrestationRegistration();
    }
}
