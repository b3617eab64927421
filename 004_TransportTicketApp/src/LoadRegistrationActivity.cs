/*
 * Load registration screen that also takes scanned codes and a selected workplace. A scanned value
 * is deserialized into a TransportTicketLoadRegistration and kept in QrCodeModel; input that
 * cannot be read shows an error dialog instead.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Speech.Tts;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AldeVia.AndroidLibrary.Code;
using AldeVia.AndroidLibrary.Util;
using BrireZo.Mobile.Domain;
using TransportTicketApp.Domain;
using TransportTicketApp.Pages;

namespace TransportTicketApp
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoadRegistrationActivity : RegistrationActivity, IBarCodeCallback, ISelectWorkplace
    {
        public override string TitleText => GetString(Resource.String.registration_fragment_title_load_registration);
        public TransportTicketLoadRegistration QrCodeModel { get; set; }
        public Workplace SelectedWorkplace { get; set; }
        public override FragmentRegistration Fragment { get; set; } = new FragmentLoadRegistration();

        public void OnBarCodeReceived(string rawValue)
        {
            try
            {
                // The shared deserializer is cast with as. If it is some other type the call fails
                // on null and lands in the catch below, like any parse failure.
                this.QrCodeModel = (NServiceKitDeserializer.Instance as NServiceKitJsonDeserializer).Deserialize<TransportTicketLoadRegistration>(rawValue);
            }
            catch (Exception)
            {
                // QrCodeModel keeps its previous value, so a bad scan does not clear an earlier
                // valid one.
                new DialogHelper(this).ShowMessageDialog(Resource.String.invalid_qr_code_title, Resource.String.invalid_qr_code, null);
            }
        }
    }
}
