/*
 * Records an unload for the current transport ticket against one of its open load registrations.
 * OnCreateView binds the form controls to TransportTicketUnloadRegistration properties through
 * EditPropertyInfo and requests the ticket's load events; the spinner is filled when they arrive.
 * OnResume creates the model or reapplies the kept one, selecting a load fills its details and a
 * default quantity, and confirming validates and saves the model as an Unload registration before
 * going back. With no current transport ticket, the fragment pops itself off the back stack.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.Adapters;
using AldeVia.AndroidLibrary.GeoBase;
using AldeVia.AndroidLibrary.Util;
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using TransportTicketApp.Adapters;
using TransportTicketApp.Code;

namespace TransportTicketApp.Pages
{
    public class FragmentUnloadRegistration: FragmentRegistration, IEditable<TransportTicketUnloadRegistration>
    {
        ViewGroup _llHideableContent;
        EditText _txtArrival;
        EditText _txtWorkplaceNumber;
        Spinner _ddlTicketNumber;
        EditText _txtDeparture;
        EditText _txtFreight;
        EditText _txtQuantity;
        EditText _txtRemark;
        TextView _txtUnit;
        /// <summary>
        /// Same order as the spinner adapter items, so a spinner position indexes this list
        /// directly.
        /// </summary>
        List<TransportTicketLoadRegistration> _loads;

        public EditPropertyInfo<TransportTicketUnloadRegistration> EditPropertyInfo { get; set; }
        public TransportTicketUnloadRegistration Model { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = LayoutInflater.Inflate(Resource.Layout.fragment_unload, container, false);

            _llHideableContent = view.FindViewById<ViewGroup>(Resource.Id.l_hideable_content);
            // Load details stay hidden until DdlTicketNumber_ItemSelected sees a valid selection.
            _llHideableContent.Visibility = ViewStates.Gone;

            _txtArrival = view.FindViewById<EditText>(Resource.Id.txt_arrival);
            _txtWorkplaceNumber = view.FindViewById<EditText>(Resource.Id.txt_workplace_number);
            _ddlTicketNumber = view.FindViewById<Spinner>(Resource.Id.ddl_ticket_number);
            _txtDeparture = view.FindViewById<EditText>(Resource.Id.txt_departure);
            _txtFreight = view.FindViewById<EditText>(Resource.Id.txt_freight);
            _txtQuantity = view.FindViewById<EditText>(Resource.Id.txt_quantity);
            _txtRemark = view.FindViewById<EditText>(Resource.Id.txt_remark);
            // _btnPicture is inherited; inflating the stub here supplies the add-picture button.
            _btnPicture = ((ViewStub)view.FindViewById(Resource.Id.btn_add_picture)).Inflate() as ViewGroup;
            _txtUnit = view.FindViewById<TextView>(Resource.Id.txt_unit);

            // Each entry pairs a model property with a behavior that moves its value between
            // control and model: SetModel fills the controls and UpdateModel reads them back.
            // Workplace number, freight and unit have no entry, so they are display-only.
            EditPropertyInfo = new EditPropertyInfo<TransportTicketUnloadRegistration>(new AldeVia.AndroidLibrary.GeoBase.PropertiesContainer(RegistrationActivity.ContentContainer))
            {
                { m => m.Arrival, new TextViewPropertyBehavior(_txtArrival, TextViewPropertyBehavior.TextViewDataType.DateTime) },
                { m => m.Departure, new TextViewPropertyBehavior(_txtDeparture, TextViewPropertyBehavior.TextViewDataType.DateTime) },
                { m => m.StartReference, new SpinnerArrayAdapterPropertyBehavior<TransportTicketLoadRegistration>(_ddlTicketNumber, Resource.Layout.simple_spinner, Resource.Id.txt_content) },
                { m => m.Remark, new TextViewPropertyBehavior(_txtRemark) },
                { m => m.Latitude, new LatitudePropertyBehavior(this) },
                { m => m.Longitude, new LongitudePropertyBehavior(this) },
                { m => m.SubmitTimeStamp, new TimeStampPropertyBehavior() },
                { m => m.Quantity, new TextViewPropertyBehavior(_txtQuantity, TextViewPropertyBehavior.TextViewDataType.Double) },
                { m => m.Attachment, new ImagePropertyBehavior(GetImageOptions()) },
            };

            _ddlTicketNumber.ItemSelected += DdlTicketNumber_ItemSelected;

            // The load list is stored first, and the spinner is touched only inside RunOnUiThread
            // because view changes must run on the UI thread. With no loads the spinner gets no
            // adapter and shows the no_open_loads error instead.
            var loadsSubscriber = new Callback<List<TransportTicketLoadRegistration>>()
                .SubscribeLoadable(Activity as ILoadableSubscriber)
                .Done(loads => 
                {
                    _loads = loads;
                    RunOnUiThread(() => {
                        if (loads.Any())
                        {
                            _ddlTicketNumber.Adapter = new ArrayAdapter<TransportTicketLoadRegistration>(Activity, Resource.Layout.simple_spinner, Resource.Id.txt_content, loads.ToArray());
                        }
                        else
                        {
                            new SpinnerArrayAdapterPropertyBehavior<TransportTicketLoadRegistration>(_ddlTicketNumber, Resource.Layout.simple_spinner, Resource.Id.txt_content)
                                .DisplayError(GetString(Resource.String.no_open_loads));
                        }
                    });
                });

            // Without a current ticket there is nothing to unload against, so the fragment leaves
            // the back stack and no load request is sent.
            if (TransportTicketApplication.TransportTicket == null)
            {
                Activity?.SupportFragmentManager.PopBackStack();
                return view;
            }

            new TransportTicketRegistrationDomain().GetLoadEvents(TransportTicketApplication.TransportTicket.Id, loadsSubscriber);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Same guard on each resume; returning early leaves the model and the controls
            // untouched.
            if (TransportTicketApplication.TransportTicket == null)
            {
                Activity?.SupportFragmentManager.PopBackStack();
                return;
            }

            // The model is kept across resumes, so edits saved by SaveState are shown again; only
            // the first resume creates one, with arrival and departure both set to now.
            if (Model == null)
            {
                Model = new TransportTicketUnloadRegistration
                {
                    TransportTicketId = TransportTicketApplication.TransportTicket.Id,
                    Arrival = DateTime.Now,
                    Departure = DateTime.Now
                };
            }
            EditPropertyInfo?.SetModel(Model);
        }

        public override void SaveState()
        {
            // Copies the control values into Model so that SetModel in OnResume restores them.
            EditPropertyInfo?.UpdateModel(Model);
        }

        public override void OnBtnConfirmedClick(object sender, EventArgs e)
        {
            // Control values are read into Model first so validation and the save both see what is
            // on screen.
            EditPropertyInfo?.UpdateModel(Model);
            if (!EditPropertyInfo.IsValid) return;
            // On success the callback goes back on the UI thread, closing this form.
            var callback = new SaveCallback<TransportTicketUnloadRegistration>(Activity, EditPropertyInfo, m => m.Id)
                .Done(reg => RunOnUiThread(() => Activity.OnBackPressed()));
            new TransportTicketRegistrationDomain().Save(Model, TransportTicketRegistrationType.Unload, callback);
        }

        private void DdlTicketNumber_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // A selection counts only when loads exist and the position is not negative; otherwise
            // every detail field is cleared and hidden.
            bool visible = _loads.Any() && e.Position >= 0;
            _llHideableContent.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            _txtWorkplaceNumber.Text = visible ? _loads[e.Position].WorkplaceNumber : null;
            _txtFreight.Text = visible ? _loads[e.Position].Freight.ToString() : null;
            _txtQuantity.Text = visible ? _loads[e.Position].RemainingQuantity.ToString() : null;
            var enumTranslator = EnumTranslator.GetInstance(Context, typeof(Resource.Array));
            _txtUnit.Text = visible ? enumTranslator.GetTranslation(_loads[e.Position].QuantityType) : null;
            // Pulls all control values, including the details just filled, into Model before the
            // quantity is changed, so the SetModel below redisplays the user's arrival, departure
            // and remark rather than older model values.
            EditPropertyInfo?.UpdateModel(Model);
            if (visible)
            {
                // Quantity defaults to what remains on the selected load; for a remaining quantity
                // of 12.7 counted in units it becomes 12.
                Model.Quantity = _loads[e.Position].RemainingQuantity;
                // Unit quantities take whole numbers only: the input drops the decimal flag and
                // the default is floored, while other quantity types allow decimals.
                if (_loads[e.Position].QuantityType == TransportTicketRegistrationQuantityType.Unit)
                {
                    _txtQuantity.InputType = InputTypes.ClassNumber;
                    Model.Quantity = Math.Floor(Model.Quantity);
                }
                else
                {
                    _txtQuantity.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                }
            }
            // Pushes the adjusted model back so the quantity field shows the default for the
            // selected load.
            EditPropertyInfo?.SetModel(Model);
        }
    }
}
