/*
 * Edits one load registration for the current transport ticket. The user picks an option: index 0
 * opens a barcode scanner, and index 1 unlocks manual entry. EditPropertyInfo binds each model
 * property to a view: UpdateModel copies view values into Model, and SetModel pushes Model back
 * into the views. Before leaving for another fragment, the code calls SaveState so that the chosen
 * option and the typed values survive the view being rebuilt. OnResume then merges the scan result
 * or the picked workplace into Model. Confirm validates Model, saves it through the domain and
 * navigates back.
 */
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.Adapters;
using AldeVia.AndroidLibrary.GeoBase;
using AldeVia.AndroidLibrary.Util;
using BrireZo.Mobile.Domain;
using System;
using System.Linq;

namespace TransportTicketApp.Pages
{
    public class FragmentLoadRegistration : FragmentRegistration, IEditable<TransportTicketLoadRegistration>
    {
        /// <summary>
        /// The value -1 means no option is chosen. SaveState writes this field, and OnCreateView
        /// restores it into the segmented control.
        /// </summary>
        private int _selectedTabIndex = -1;
        private SegmentedControl _scOptions;
        private EditText _txtArrival;
        private EditText _txtWorkPlaceNumber;
        private EditText _txtDeparture;
        private EditText _txtFreight;
        private EditText _txtQuantity;
        private EditText _txtRemark;
        private EditText _txtTicketNumber;
        private TextView _btnWorkplaceNumber;
        private ViewGroup _llHideableContent;
        private Spinner _ddlUnit;
        private EditText _txtDescription;

        /// <summary>
        /// This stays null until OnCreateView builds it near its end.
        /// </summary>
        public EditPropertyInfo<TransportTicketLoadRegistration> EditPropertyInfo { get; set; }
        public TransportTicketLoadRegistration Model { get; set; }
        /// <summary>
        /// This is set in OnAttach only when the host is a LoadRegistrationActivity; otherwise it
        /// stays null.
        /// </summary>
        public LoadRegistrationActivity LoadRegistrationActivity { get; set; }

        /// <summary>
        /// Both the scan and the manual entry confirm through the button; with no option chosen
        /// it stays hidden.
        /// </summary>
        public override bool RequiresConfirmButton => _selectedTabIndex >= 0;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = LayoutInflater.Inflate(Resource.Layout.fragment_create_load_registration, container, false);
            _scOptions = view.FindViewById<SegmentedControl>(Resource.Id.scOptions);
            _txtArrival = view.FindViewById<EditText>(Resource.Id.txtArrival);
            _txtWorkPlaceNumber = view.FindViewById<EditText>(Resource.Id.txtWorkplaceNumber);
            _txtDeparture = view.FindViewById<EditText>(Resource.Id.txtDeparture);
            _txtFreight = view.FindViewById<EditText>(Resource.Id.txtFreight);
            _txtQuantity = view.FindViewById<EditText>(Resource.Id.txtQuantity);
            _txtRemark = view.FindViewById<EditText>(Resource.Id.txtRemark);
            _txtTicketNumber = view.FindViewById<EditText>(Resource.Id.txtTicketNumber);
            _btnWorkplaceNumber = view.FindViewById<TextView>(Resource.Id.btnWorkplace);
            _llHideableContent = view.FindViewById<ViewGroup>(Resource.Id.llHideableContent);
            _ddlUnit = view.FindViewById<Spinner>(Resource.Id.ddlUnit);
            _txtDescription = view.FindViewById<EditText>(Resource.Id.txtDescription);

            // A rebuilt view with a saved option skips this, so its content is not hidden here.
            if (_selectedTabIndex == -1)
                _llHideableContent.Visibility = ViewStates.Gone;

            // This fills the base class's picture field from the inflated stub.
            _btnPicture = view.FindViewById<ViewStub>(Resource.Id.stvPicture).Inflate() as ViewGroup;

            _scOptions.OnItemSelected += ScOptions_OnItemSelected;
            _scOptions.OnSelectedIndexChanged += ScOptions_OnSelectedIndexChanged;
            _btnWorkplaceNumber.Click += BtnWorkplaceNumber_Click;
            _ddlUnit.ItemSelected += DdlUnit_ItemSelected;

            // Every enum value is listed in declaration order, and each is shown as text through
            // QuantityTypeToString.
            var items = Enum.GetValues(typeof(TransportTicketRegistrationQuantityType))
                .Cast<TransportTicketRegistrationQuantityType>()
                .ToArray();
            _ddlUnit.Adapter = new ArrayAdapterCustomToString<TransportTicketRegistrationQuantityType>(Context,
                Resource.Layout.spinner_item,
                Resource.Id.txtEntry,
                items, QuantityTypeToString);
            // The flag stays true only while the saved option is restored. Restoring index 1 then
            // skips ChangeTab, which would otherwise reset the scanned or typed fields in Model.
            _isCreating = true;
            _scOptions.SelectedIndex = _selectedTabIndex;
            _isCreating = false;
            // Latitude and longitude behaviors receive this fragment. The timestamp behavior is
            // bound to no view.
            EditPropertyInfo = new EditPropertyInfo<TransportTicketLoadRegistration>(new PropertiesContainer(RegistrationActivity.ContentContainer))
            {
                {
                    m => m.Arrival,
                    new TextViewPropertyBehavior(_txtArrival, TextViewPropertyBehavior.TextViewDataType.TimeStamp)
                },
                {
                    m => m.WorkplaceNumber,
                    new TextViewPropertyBehavior(_txtWorkPlaceNumber)
                },
                {
                    m => m.Departure,
                    new TextViewPropertyBehavior(_txtDeparture, TextViewPropertyBehavior.TextViewDataType.TimeStamp)
                },
                {
                    m => m.Freight,
                    new TextViewPropertyBehavior(_txtFreight, TextViewPropertyBehavior.TextViewDataType.Long)
                },
                {
                    m => m.Quantity,
                    new TextViewPropertyBehavior(_txtQuantity, TextViewPropertyBehavior.TextViewDataType.Double)
                },
                {
                    m => m.TicketNumber,
                    new TextViewPropertyBehavior(_txtTicketNumber)
                },
                {
                    m => m.Remark,
                    new TextViewPropertyBehavior(_txtRemark)
                },
                {
                    m => m.Latitude,
                    new LatitudePropertyBehavior(this)
                },
                {
                    m => m.Longitude,
                    new LongitudePropertyBehavior(this)
                },
                {
                    m => m.SubmitTimeStamp,
                    new TimeStampPropertyBehavior()
                },
                {
                    m => m.QuantityType,
                    new SpinnerArrayAdapterPropertyBehavior<TransportTicketRegistrationQuantityType>(_ddlUnit, Resource.Layout.spinner_item, Resource.Id.txtEntry)
                },
                {
                    m => m.Description,
                    new TextViewPropertyBehavior(_txtDescription)
                },
                {
                    m => m.Attachment,
                    new ImagePropertyBehavior(GetImageOptions())
                }
            };
            return view;
        }

        private void DdlUnit_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // UpdateModel runs first so the newly chosen unit is in Model.QuantityType. For Unit,
            // a quantity of 2.7 becomes 2 (Math.Floor, so -2.5 becomes -3), and SetModel writes
            // the floored value back into the text field.
            EditPropertyInfo?.UpdateModel(Model);
            if (Model.QuantityType == TransportTicketRegistrationQuantityType.Unit)
            {
                // Only the keyboard and the accepted characters change: whole numbers for Unit,
                // decimals for other units.
                _txtQuantity.InputType = InputTypes.ClassNumber;
                Model.Quantity = Math.Floor(Model.Quantity);
            }
            else
            {
                _txtQuantity.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            }
            EditPropertyInfo?.SetModel(Model);
        }

        private string QuantityTypeToString(TransportTicketRegistrationQuantityType arg)
        {
            // The enum value is translated through the app's resource arrays.
            return EnumTranslator.GetInstance(Context, typeof(Resource.Array)).GetTranslation(arg);
        }

        public override void OnResume()
        {
            base.OnResume();
            // With no current ticket there is nothing to register against, so the fragment pops
            // itself.
            if (TransportTicketApplication.TransportTicket == null)
            {
                Activity?.SupportFragmentManager.PopBackStack();
                return;
            }
            // Model is created only once and kept across resumes, so values survive trips to the
            // scanner and the picker. Arrival defaults to the current time.
            if (Model == null)
            {
                Model = new TransportTicketLoadRegistration
                {
                    TransportTicketId = TransportTicketApplication.TransportTicket.Id,
                    Arrival = DateTime.Now
                };
            }
            // Coming back from the scanner, the scanned fields are copied. Arrival, Remark,
            // location and attachment keep their values. With no scan result, the content is
            // hidden and the option is cleared.
            if (_scOptions.SelectedIndex == 0)
            {
                TransportTicketLoadRegistration reg = (Activity as LoadRegistrationActivity).QrCodeModel;
                if (reg != null)
                {
                    Model.Quantity = reg.Quantity;
                    Model.Departure = reg.Departure;
                    Model.Freight = reg.Freight;
                    Model.TicketNumber = reg.TicketNumber;
                    Model.WorkplaceNumber = reg.WorkplaceNumber;
                    Model.QuantityType = reg.QuantityType;
                    Model.Description = reg.Description;
                }
                else
                {
                    _llHideableContent.Visibility = ViewStates.Gone;
                    _scOptions.SelectedIndex = -1;
                }
            }
            else if (LoadRegistrationActivity?.SelectedWorkplace != null)
            {
                // The workplace code is preferred; the name is used when the code is null or
                // whitespace.
                Model.WorkplaceNumber = string.IsNullOrWhiteSpace(LoadRegistrationActivity.SelectedWorkplace.Code) ? LoadRegistrationActivity.SelectedWorkplace.Name : LoadRegistrationActivity.SelectedWorkplace.Code;
            }
            // Every resume pushes Model into the views, so merged values appear.
            EditPropertyInfo?.SetModel(Model);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            if (context is LoadRegistrationActivity act)
            {
                LoadRegistrationActivity = act;
            }
        }

        public override void SaveState()
        {
            // Typed values are read into Model, and the option is remembered for the next
            // OnCreateView. A null control gives -1.
            EditPropertyInfo?.UpdateModel(Model);
            _selectedTabIndex = _scOptions?.SelectedIndex ?? -1;
        }

        private void ScOptions_OnSelectedIndexChanged(object sender, int e)
        {
            LoadingButton btnConfirm = RegistrationActivity.BtnConfirmRegistration;
            // Any chosen option shows the confirm button; -1 hides it.
            btnConfirm.Visibility = e >= 0 ? ViewStates.Visible : ViewStates.Gone;
            // Only index 1 is skipped during creation. Index 0 still calls ChangeTab(false), which
            // disables the fields without touching Model.
            if (_isCreating && e == 1)
            {
                return;
            }
            // Index 1 unlocks manual entry; any other index disables the fields.
            ChangeTab(e == 1);
        }

        private void ScOptions_OnItemSelected(object sender, int e)
        {
            if (e == 0 || e == 1)
            {
                _llHideableContent.Visibility = ViewStates.Visible;
                // Choosing scan saves state first, then opens the scanner. OnResume picks up its
                // result when this fragment returns.
                if (e == 0)
                {
                    SaveState();
                    LoadFragment(new FragmentBarCode(), true);
                }
            }
            else
            {
                // Invisible keeps the layout space, unlike the Gone used elsewhere.
                _llHideableContent.Visibility = ViewStates.Invisible;
            }
        }

        private void BtnWorkplaceNumber_Click(object sender, EventArgs e)
        {
            // State is saved before opening the picker; on return, OnResume copies the selected
            // workplace into Model.
            SaveState();
            LoadFragment(new FragmentWorkplacePicker(), true);
        }

        public override void OnBtnConfirmedClick(object sender, EventArgs e)
        {
            EditPropertyInfo.UpdateModel(Model);
            // Invalid input leaves the fragment open with nothing saved.
            if (!EditPropertyInfo.IsValid)
            {
                return;
            }

            Callback<TransportTicketLoadRegistration> callback = new SaveCallback<TransportTicketLoadRegistration>(Activity, EditPropertyInfo, m => m.Id);
            // The completion handler is attached before Save is called. It goes back on the UI
            // thread, since completion may arrive on another thread.
            callback.Done(reg =>
            {
                RunOnUiThread(() =>
                {
                    Activity?.OnBackPressed();
                });
            });
            new TransportTicketRegistrationDomain()
                .Save(Model, TransportTicketRegistrationType.LoadRegistration, callback);
        }

        /// <summary>
        /// This is true only while OnCreateView restores the saved option.
        /// </summary>
        private bool _isCreating = false;
        private void ChangeTab(bool enabled)
        {
            // Arrival, Remark and the picture are never toggled; they stay editable under both
            // options.
            _txtWorkPlaceNumber.Enabled = enabled;
            _txtDeparture.Enabled = enabled;
            _txtFreight.Enabled = enabled;
            _txtQuantity.Enabled = enabled;
            _txtTicketNumber.Enabled = enabled;
            _btnWorkplaceNumber.Enabled = enabled;
            _txtDescription.Enabled = enabled;
            _ddlUnit.Enabled = enabled;
            // Switching to manual clears the scan-filled fields. Departure becomes now, quantity
            // and freight become zero, and the unit becomes the enum's default value. The
            // workplace comes from the host's selected workplace code, or null if the host isn't
            // ISelectWorkplace or nothing is selected.
            if (enabled)
            {
                Model.Departure = DateTime.Now;
                Model.Quantity = 0d;
                Model.WorkplaceNumber = null;
                Model.Freight = 0;
                Model.TicketNumber = null;
                Model.WorkplaceNumber = (Activity as ISelectWorkplace)?.SelectedWorkplace?.Code;
                Model.Description = null;
                Model.QuantityType = default(TransportTicketRegistrationQuantityType);
                EditPropertyInfo?.SetModel(Model);
            }
        }
    }
}
