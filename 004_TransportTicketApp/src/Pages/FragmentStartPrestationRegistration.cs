/*
 * Records the start of a prestation against the current transport ticket. OnCreateView binds each
 * input to a model property through an EditPropertyInfo map. OnResume creates or reuses Model,
 * refreshes the workplace from the hosting activity and pushes Model into the views. Edits flow
 * back through UpdateModel before opening the workplace picker, in SaveState and on confirm, where
 * a valid model is saved and the screen is closed. EditPropertyInfo is only created in
 * OnCreateView, so the confirm and picker handlers, which skip null checks, depend on the view
 * having been built first.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.GeoBase;
using BrireZo.Mobile.Domain;
using Java.Net;
using Xamarin.Essentials;

namespace TransportTicketApp.Pages
{
    public class FragmentStartPrestationRegistration : FragmentRegistration, IEditable<TransportTicketStartPrestationRegistration>
    {
        EditText _txtTimeStamp;
        EditText _txtWorkplaceNumber;
        EditText _txtMachineNumber;
        EditText _txtCounter;
        EditText _txtRemark;
        TextView _btnWorkplaceNumber;
        ViewGroup _llMachineNumber;
        ViewGroup _llCounter;

        public TransportTicketStartPrestationRegistration Model { get; set; }
        public EditPropertyInfo<TransportTicketStartPrestationRegistration> EditPropertyInfo { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = LayoutInflater.Inflate(Resource.Layout.fragment_registration_start_prestation, container, false);
            _txtTimeStamp = v.FindViewById<EditText>(Resource.Id.fragment_registration_start_prestation_txt_time_stamp);
            _txtWorkplaceNumber = v.FindViewById<EditText>(Resource.Id.fragment_registration_start_prestation_txt_workplace_number);
            _txtMachineNumber = v.FindViewById<EditText>(Resource.Id.fragment_registration_start_prestation_txt_machine_number);
            _txtCounter = v.FindViewById<EditText>(Resource.Id.fragment_registration_start_prestation_txt_counter);
            _txtRemark = v.FindViewById<EditText>(Resource.Id.fragment_registration_start_prestation_txt_remark);
            _llMachineNumber = v.FindViewById<ViewGroup>(Resource.Id.fragment_registration_start_prestation_ll_machine_number);
            _llCounter = v.FindViewById<ViewGroup>(Resource.Id.fragment_registration_start_prestation_ll_counter);
            _btnWorkplaceNumber = v.FindViewById<TextView>(Resource.Id.fragment_registration_start_prestation_btn_workplace_number);
            _btnWorkplaceNumber.Click += BtnWorkplaceNumber_Click;

            // _btnPicture is inherited; a ViewStub can be inflated only once, so this works
            // because each OnCreateView inflates a fresh layout.
            _btnPicture = ((ViewStub)v.FindViewById(Resource.Id.fragment_registration_common_vs_picture)).Inflate() as ViewGroup;

            // Only Standard users see the machine number and counter rows, but both stay in the
            // binding map below, so their behaviors still take part in UpdateModel and validation.
            if (TransportTicketApplication.TransportTicketUserType != TransportTicketUserType.Standard)
            {
                _llMachineNumber.Visibility = ViewStates.Gone;
                _llCounter.Visibility = ViewStates.Gone;
            }


            // Counter uses the Code type for Office users and Integer for everyone else, and its
            // third argument is false only for Traineeship users. SubmitTimeStamp and Attachment
            // have no input on this layout.
            EditPropertyInfo = new EditPropertyInfo<TransportTicketStartPrestationRegistration>(new PropertiesContainer(RegistrationActivity.ContentContainer))
                { { m => m.TimeStamp, new TextViewPropertyBehavior(_txtTimeStamp, TextViewPropertyBehavior.TextViewDataType.TimeStamp) }
                , { m => m.WorkplaceNumber, new TextViewPropertyBehavior(_txtWorkplaceNumber, TextViewPropertyBehavior.TextViewDataType.Code) }
                , { m => m.MachineNumber, new TextViewPropertyBehavior(_txtMachineNumber, TextViewPropertyBehavior.TextViewDataType.Code, false) }
                , { m => m.Counter, new TextViewPropertyBehavior(_txtCounter, TransportTicketApplication.TransportTicketUserType == TransportTicketUserType.Office ? TextViewPropertyBehavior.TextViewDataType.Code : TextViewPropertyBehavior.TextViewDataType.Integer, TransportTicketApplication.TransportTicketUserType != TransportTicketUserType.Traineeship) }
                , { m => m.Remark, new TextViewPropertyBehavior(_txtRemark, TextViewPropertyBehavior.TextViewDataType.String) }
                , { m => m.Latitude, new LatitudePropertyBehavior(this) }
                , { m => m.Longitude, new LongitudePropertyBehavior(this) }
                , { m => m.SubmitTimeStamp, new TimeStampPropertyBehavior() }
                , { m => m.Attachment, new ImagePropertyBehavior(GetImageOptions()) } };
            return v;
        }

        public override void OnResume()
        {
            // Without a current ticket there is no TransportTicketId to attach, so the fragment
            // removes itself from the back stack; base.OnResume is still called before returning.
            if (TransportTicketApplication.TransportTicket == null)
            {
                Activity?.SupportFragmentManager.PopBackStack();
                base.OnResume();
                return;
            }
            // Model survives across resumes, so entries kept before opening the picker are still
            // there when it returns; only a new model gets TimeStamp set to now.
            if (Model == null)
                Model = new TransportTicketStartPrestationRegistration() { TransportTicketId = TransportTicketApplication.TransportTicket.Id, TimeStamp = DateTime.Now };

            // Runs on every resume and prefers the workplace Code over its Name. It yields null
            // when the activity is not an ISelectWorkplace or nothing is selected, which replaces
            // any earlier value.
            Model.WorkplaceNumber = ((this.Activity as ISelectWorkplace)?.SelectedWorkplace)?.Code ?? ((this.Activity as ISelectWorkplace)?.SelectedWorkplace)?.Name;

            EditPropertyInfo?.SetModel(Model);
            base.OnResume();
        }

        public override void SaveState()
        {
            EditPropertyInfo?.UpdateModel(Model);
        }

        public override void OnBtnConfirmedClick(object sender, EventArgs e)
        {
            // Copying the inputs first makes IsValid check what is on screen now, not an older
            // Model.
            EditPropertyInfo.UpdateModel(Model);

            if (!EditPropertyInfo.IsValid) return;

            // The Done handler is marshalled to the UI thread before calling OnBackPressed, which
            // closes the form once the save succeeds.
            var cb = new SaveCallback<TransportTicketStartPrestationRegistration>(Activity, EditPropertyInfo, m => m.Id)
                .Done((reg) =>
                {
                    RunOnUiThread(() => { Activity.OnBackPressed(); });
                });

            new TransportTicketRegistrationDomain().Save(Model, TransportTicketRegistrationType.StartPrestation, cb);
        }

        void BtnWorkplaceNumber_Click(object sender, EventArgs e)
        {
            // Saves current input into Model so the SetModel call in OnResume restores it after
            // the picker closes.
            EditPropertyInfo.UpdateModel(Model);
            LoadFragment(new FragmentWorkplacePicker(), true);
        }
    }
}
