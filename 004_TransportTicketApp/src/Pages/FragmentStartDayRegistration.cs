/*
 * Provides the page for registering the start of a work day. On creation it binds input fields to
 * a start-day registration model. On resume it shows that model, creating defaults the first time.
 * On confirmation it makes sure a transport ticket exists and then saves. The mileage and
 * already-loaded inputs are shown, and get non-null defaults, only for the competition company
 * user type. If the application holds no ticket, one is added asynchronously and the save
 * continues on the UI thread once it succeeds; otherwise the save runs at once. A successful save
 * leaves the page by going back.
 */
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.GeoBase;
using BrireZo.Mobile.Domain;
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Locations;
using Android.App;
using Android.Content;
using TransportTicketApp.Code;
using System.Linq.Expressions;
using Android.Util;
using System.Timers;

namespace TransportTicketApp.Pages
{
    public class FragmentStartDayRegistration : FragmentRegistration, IEditable<TransportTicketStartDayRegistration>
    {
        private ViewGroup _llMileage;
        private EditText _txtMileage;
        private EditText _txtStartHour;
        private CheckBox _cbAlreadyLoaded;
        private EditText _txtRemark;


        private ViewGroup _llAlreadyLoaded;

        public EditPropertyInfo<TransportTicketStartDayRegistration> EditPropertyInfo { get; set; }
        public TransportTicketStartDayRegistration Model { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.fragment_start_day_registration, container, false);
            // The picture area is not in the layout itself; it comes from inflating a view stub,
            // and the result goes into the base-class field _btnPicture.
            _btnPicture = (view.FindViewById<ViewStub>(Resource.Id.viewstub_picture).Inflate()) as ViewGroup;
            _txtMileage = view.FindViewById<EditText>(Resource.Id.txt_mileage);
            _txtStartHour = view.FindViewById<EditText>(Resource.Id.txt_start_hour);
            _cbAlreadyLoaded = view.FindViewById<CheckBox>(Resource.Id.cb_loaded);
            _txtRemark = view.FindViewById<EditText>(Resource.Id.txt_remark);
            _llAlreadyLoaded = view.FindViewById<ViewGroup>(Resource.Id.ll_already_loaded);
            _llMileage = view.FindViewById<ViewGroup>(Resource.Id.ll_mileage);

            // For every user type except the competition company, both rows are hidden; OnResume
            // gives their model values null for the same types.
            if (TransportTicketApplication.TransportTicketUserType != TransportTicketUserType.TransportTicketCompetitionCompany)
            {
                _llMileage.Visibility = ViewStates.Gone;
                _llAlreadyLoaded.Visibility = ViewStates.Gone;
            }

            // Maps each model property to the behavior that reads or writes it. Latitude,
            // longitude, submit timestamp and attachment have no input field on this page.
            // SetModel, UpdateModel and IsValid all work through this map.
            EditPropertyInfo = new EditPropertyInfo<TransportTicketStartDayRegistration>(new PropertiesContainer(RegistrationActivity.ContentContainer))
            {
                {
                    m => m.Mileage,
                    new TextViewPropertyBehavior(_txtMileage, TextViewPropertyBehavior.TextViewDataType.Decimal)
                },

                {
                    m => m.TimeStamp,
                    new TextViewPropertyBehavior(_txtStartHour, TextViewPropertyBehavior.TextViewDataType.Time)
                },

                {
                    m => m.AlreadyLoaded,
                    new CheckBoxPropertyBehavior(_cbAlreadyLoaded, _llAlreadyLoaded)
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
                    m => m.Attachment,
                    new ImagePropertyBehavior(GetImageOptions())
                }
            };

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // A model is built only on the first resume. Later resumes show the existing one
            // again, which SaveState has kept up to date, so edits survive leaving the page.
            if (Model == null)
            {
                Model = new TransportTicketStartDayRegistration
                {
                    TimeStamp = DateTime.Now,
                    Mileage = TransportTicketApplication.TransportTicketUserType == TransportTicketUserType.TransportTicketCompetitionCompany ? (long?) 0 : null,
                    AlreadyLoaded = TransportTicketApplication.TransportTicketUserType == TransportTicketUserType.TransportTicketCompetitionCompany ? (bool?) false : null
                };
            }

            // The null check covers a resume before OnCreateView has built the map.
            EditPropertyInfo?.SetModel(Model);
        }

        public override void SaveState()
        {
            // Copies the current field values back into Model.
            EditPropertyInfo?.UpdateModel(Model);
        }

        public override void OnBtnConfirmedClick(object sender, EventArgs e)
        {
            // With no current ticket, one is added first. Its Done handler stores the ticket on
            // the application, so later confirmations skip this step and go straight to
            // SaveRegistration.
            if (TransportTicketApplication.TransportTicket == null)
            {
                var cb = new Callback<TransportTicket>().SubscribeLoadable(Activity as ILoadableSubscriber).SubscribeLoadable(EditPropertyInfo, Activity);
                cb.Fail((code, result) =>
                {
                    AccessContext.ErrorHandler(code, null);
                }).Done(tt =>
                {
                    TransportTicketApplication.TransportTicket = tt;

                    // SaveRegistration reads the views, so the save is run on the UI thread.
                    Activity.RunOnUiThread(() =>
                    {
                        SaveRegistration(tt);
                    });
                });

                new TransportTicketDomain().Add(new TransportTicket
                {
                    Date = DateTime.Now,
                    TransportTicketCompanyId = TransportTicketApplication.TransportTicketCompany.Id,
                    TransportTicketUserType = UserType.Value
                }, cb);
            }
            else
                SaveRegistration(TransportTicketApplication.TransportTicket);
        }

        private void SaveRegistration(TransportTicket ticket)
        {
            // A new registration is filled from the fields rather than reusing Model; it carries
            // only the ticket id until UpdateModel runs.
            var registration = new TransportTicketStartDayRegistration
            {
                TransportTicketId = ticket.Id
            };

            EditPropertyInfo.UpdateModel(registration);

            // Validity is checked after UpdateModel has read the fields; if they are invalid,
            // nothing is sent.
            if (!EditPropertyInfo.IsValid) { return; }

            var cb = new SaveCallback<TransportTicketStartDayRegistration>(Activity, EditPropertyInfo, m => m.Id).Done(res =>
            {
                RunOnUiThread(() =>
                {
                    Activity.OnBackPressed();
                });
            });

            // The registration type tells the shared registration domain which kind of
            // registration this is.
            new TransportTicketRegistrationDomain().Save(registration, TransportTicketRegistrationType.StartDay, cb);
        }
    }
}
