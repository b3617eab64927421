/*
 * Records the stop of a prestation for the current transport ticket. When the view is created, it
 * looks up the widgets and binds model properties to widgets, position, time and image behaviors
 * through EditPropertyInfo. It then loads the ticket's start prestations asynchronously into the
 * spinner. OnResume creates the model if it is missing and pushes it into the widgets. SaveState
 * and the confirm button pull widget values back into the model, and confirm also validates, saves
 * through the domain and navigates back on success. Choosing a start prestation copies its
 * workplace and machine numbers into their rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.GeoBase;
using BrireZo.Mobile.Domain;
using TransportTicketApp.Code;

namespace TransportTicketApp.Pages
{
    public class FragmentStopPrestationRegistration : FragmentRegistration, IEditable<TransportTicketStopPrestationRegistration>
    {
        /// <summary>
        /// Assigned only inside the start-prestation callback, so it stays null until that callback
        /// has run; the selection handler indexes into it by spinner position.
        /// </summary>
        List<TransportTicketStartPrestationRegistration> _startPrestations;
        Spinner _ddlStartPrestations;
        EditText _txtWorkplaceNumber;
        EditText _txtMachineNumber;
        EditText _txtCounter;
        EditText _txtDeparture;
        EditText _txtRemark;
        ViewGroup _llMachineNumber;
        ViewGroup _llCounter;
        ViewGroup _llWorkplaceNumber;

        public EditPropertyInfo<TransportTicketStopPrestationRegistration> EditPropertyInfo { get; set; }
        public TransportTicketStopPrestationRegistration Model { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var rootView = LayoutInflater.Inflate(Resource.Layout.fragment_stop_prestation_registration, container, false);

            _ddlStartPrestations = rootView.FindViewById<Spinner>(Resource.Id.ddlStartPrestations);
            _txtWorkplaceNumber = rootView.FindViewById<EditText>(Resource.Id.txtWorkplaceNumber);
            _txtMachineNumber = rootView.FindViewById<EditText>(Resource.Id.txtMachineNumber);
            _txtCounter = rootView.FindViewById<EditText>(Resource.Id.txtCounter);
            _txtDeparture = rootView.FindViewById<EditText>(Resource.Id.txtDeparture);
            _txtRemark = rootView.FindViewById<EditText>(Resource.Id.txtRemark);
            // The picture button sits in a ViewStub, and inflating the stub replaces it with the
            // returned group.
            _btnPicture = rootView.FindViewById<ViewStub>(Resource.Id.btnPicture).Inflate() as ViewGroup;
            _llMachineNumber = rootView.FindViewById<ViewGroup>(Resource.Id.llMachineNumber);
            _llCounter = rootView.FindViewById<ViewGroup>(Resource.Id.llCounter);
            _llWorkplaceNumber = rootView.FindViewById<ViewGroup>(Resource.Id.llWorkplaceNumber);

            // Both rows stay hidden until DdlStartPrestations_ItemSelected decides whether a valid
            // start prestation is chosen.
            _llMachineNumber.Visibility = ViewStates.Gone;
            _llWorkplaceNumber.Visibility = ViewStates.Gone;

            // The counter row is shown only to drivers, and the binding below also parses a
            // driver's counter as Integer but anyone else's as LongDash.
            if (UserType != TransportTicketUserType.Driver)
                _llCounter.Visibility = ViewStates.Gone;

            // Each entry pairs a model property with a behavior. SetModel writes the model into
            // these behaviors, UpdateModel reads them back, and IsValid reports their validation.
            EditPropertyInfo =
                new EditPropertyInfo<TransportTicketStopPrestationRegistration>(new AldeVia.AndroidLibrary.GeoBase.PropertiesContainer(RegistrationActivity.ContentContainer))
                {
                    { // Two way binding for Counter
                        m => m.Counter,
                        new TextViewPropertyBehavior(_txtCounter, UserType == TransportTicketUserType.Driver ? TextViewPropertyBehavior.TextViewDataType.Integer : TextViewPropertyBehavior.TextViewDataType.LongDash)
                    },
                    { // Two way binding for Remark
                        m => m.Remark,
                        new TextViewPropertyBehavior(_txtRemark)
                    },
                    { // Two way binding for chosen start prestation
                        m => m.StartPrestation,
                        new SpinnerArrayAdapterPropertyBehavior<TransportTicketStartPrestationRegistration>(_ddlStartPrestations, Resource.Layout.simple_spinner_item, Android.Resource.Id.Text1)
                    },
                    { // Get timestamp for display in txtDeparture
                        m => m.TimeStamp,
                        new TextViewPropertyBehavior(_txtDeparture, TextViewPropertyBehavior.TextViewDataType.DateTime)
                    },
                    { // Read property latitude from position detection
                        m => m.Latitude,
                        new LatitudePropertyBehavior(this)
                    },
                    { // Read property longitude from position detection
                        m => m.Longitude,
                        new LongitudePropertyBehavior(this)
                    },
                    {
                        m => m.SubmitTimeStamp,
                        new TimeStampPropertyBehavior()
                    },
                    { // Attach image
                        m => m.Attachment,
                        new ImagePropertyBehavior(GetImageOptions())
                    },
                };
            // The handler is attached before any adapter is assigned, so the selection raised
            // after the adapter is set also reaches it.
            _ddlStartPrestations.ItemSelected += DdlStartPrestations_ItemSelected;

            // The widget changes in the Done handler are marshalled onto the UI thread with
            // RunOnUiThread.
            Callback<List<TransportTicketStartPrestationRegistration>> getStartPrestationsCb = new Callback<List<TransportTicketStartPrestationRegistration>>().SubscribeLoadable(Activity as ILoadableSubscriber).Done(startPrestations =>
            {
                _startPrestations = startPrestations;
                RunOnUiThread(() =>
                {
                    // With an empty list, no adapter is set. A separate spinner behavior shows the
                    // no_start_prestations message on the spinner instead.
                    if (startPrestations.Any())
                        _ddlStartPrestations.Adapter = new ArrayAdapter<TransportTicketStartPrestationRegistration>(Activity, Resource.Layout.simple_spinner_item, Android.Resource.Id.Text1, startPrestations.ToArray());
                    else
                        new SpinnerArrayAdapterPropertyBehavior<TransportTicketStartPrestationRegistration>(_ddlStartPrestations, Resource.Layout.simple_spinner_item, Android.Resource.Id.Text1).DisplayError(GetString(Resource.String.no_start_prestations));
                });
            });
            // Without a current ticket, the fragment is popped and nothing is fetched.
            if (TransportTicketApplication.TransportTicket == null)
                Activity?.SupportFragmentManager.PopBackStack();
            else
                new TransportTicketRegistrationDomain().GetStartPrestations(TransportTicketApplication.TransportTicket.Id, getStartPrestationsCb);

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            if (TransportTicketApplication.TransportTicket == null)
            {
                Activity?.SupportFragmentManager.PopBackStack();
                return;
            }

            // The model is created once and reused on later resumes, so values kept by SaveState
            // come back through SetModel. A new model takes the ticket id and the current time,
            // which the DateTime binding shows in the departure field.
            if (Model == null)
                Model = new TransportTicketStopPrestationRegistration()
                {
                    TransportTicketId = TransportTicketApplication.TransportTicket.Id,
                    TimeStamp = DateTime.Now
                };

            EditPropertyInfo?.SetModel(Model);
        }

        /// <summary>
        /// Copies the current widget values into the model so that the next OnResume can restore
        /// them.
        /// </summary>
        public override void SaveState()
        {
            EditPropertyInfo?.UpdateModel(Model);
        }

        public override void OnBtnConfirmedClick(object sender, EventArgs e)
        {
            // The model is refreshed first so that validation checks what the user has actually
            // entered.
            EditPropertyInfo.UpdateModel(Model);

            if (!EditPropertyInfo.IsValid)
                return;

            // SaveCallback receives the binding and the Id selector. When it completes, the
            // activity goes back on the UI thread.
            Callback<TransportTicketStopPrestationRegistration> cb = new SaveCallback<TransportTicketStopPrestationRegistration>(Activity, EditPropertyInfo, m => m.Id)
            .Done(prestation =>
            {
                RunOnUiThread(() =>
                {
                    Activity.OnBackPressed();
                });
            });

            // The model is saved as the StopPrestation registration type.
            new TransportTicketRegistrationDomain().Save(Model, TransportTicketRegistrationType.StopPrestation, cb);
        }

        void DdlStartPrestations_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // A spinner reports a negative position when nothing is selected, which hides both
            // rows. For example, with three prestations and position 2, the third prestation's
            // workplace and machine numbers are copied into the fields.
            var visible = _startPrestations.Any() && !(e.Position < 0);

            _llWorkplaceNumber.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            // The machine row appears only for drivers, although the machine number text below is
            // filled for every user type.
            _llMachineNumber.Visibility = UserType == TransportTicketUserType.Driver && visible ? ViewStates.Visible : ViewStates.Gone;

            _txtWorkplaceNumber.Text = visible ? _startPrestations[e.Position].WorkplaceNumber : null;
            _txtMachineNumber.Text = visible ? _startPrestations[e.Position].MachineNumber : null;
        }
    }
}
