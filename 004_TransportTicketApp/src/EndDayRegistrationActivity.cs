/*
 * End-of-day registration screen. It supplies its title and a FragmentEndDayRegistration page to
 * RegistrationActivity. It also carries two EditTimeViewModel properties, Pause and Return, which
 * start null and are set from outside this class.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AldeVia.AndroidLibrary.Util;
using BrireZo.Mobile.Domain;
using TransportTicketApp.Domain;
using TransportTicketApp.Pages;

namespace TransportTicketApp
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EndDayRegistrationActivity : RegistrationActivity
    {
        public override string TitleText => GetString(Resource.String.registration_fragment_title_end_day_registration);
        public EditTimeViewModel Pause { get; set; }
        public EditTimeViewModel Return { get; set; }
        public override FragmentRegistration Fragment { get; set; } = new FragmentEndDayRegistration();
    }
}
