/*
 * Defect registration screen: it only supplies its title text and a FragmentDefectRegistration
 * page, and leaves the rest of the flow to RegistrationActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using AndroidX.AppCompat.Widget;
using BrireZo.Mobile.Domain;
using TransportTicketApp.Domain;
using TransportTicketApp.Pages;

namespace TransportTicketApp
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DefectRegistrationActivity : RegistrationActivity
    {
        public override string TitleText => GetString(Resource.String.registration_fragment_title_defect_registration);
        public override FragmentRegistration Fragment { get; set; } = new FragmentDefectRegistration();
    }
}
