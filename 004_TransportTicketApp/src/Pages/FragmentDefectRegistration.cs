/*
 * Edits and saves a defect registration under the current transport ticket. Building the view
 * finds the form controls and binds each model property to its control or value source in an
 * EditPropertyInfo. On resume a default model is created when none exists and loaded into the
 * controls, and SaveState writes the controls back into it. On confirm the controls are copied
 * into the model and validated. A transport ticket is then added first if none exists, and
 * SaveRegistration stores the defect under that ticket and leaves the screen once the save
 * succeeds.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AldeVia.AndroidLibrary.Adapters;
using AldeVia.AndroidLibrary.GeoBase;
using BrireZo.Mobile.Domain;
using TransportTicketApp.Code;

namespace TransportTicketApp.Pages
{
   public class FragmentDefectRegistration : FragmentRegistration, IEditable<TransportTicketDefectRegistration>
   {
      EditText _txtArrival;
      EditText _txtDeparture;
      EditText _txtRemark;
      CheckBox _cbAtExpenseOfCompany;
      TextView _lblAtExpenseOfCompany;
      Spinner _ddlDefectType;

      public TransportTicketDefectRegistration Model { get; set; }
      public EditPropertyInfo<TransportTicketDefectRegistration> EditPropertyInfo { get; set; }

      public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
      {
         var rootview = LayoutInflater.Inflate(Resource.Layout.FragmentDefectRegistration, container, false);

         _txtArrival = rootview.FindViewById<EditText>(Resource.Id.txtArrival);
         _txtDeparture = rootview.FindViewById<EditText>(Resource.Id.txtDeparture);
         _txtRemark = rootview.FindViewById<EditText>(Resource.Id.txtRemark);
         // The picture button comes from a ViewStub inflated here and is kept in the inherited
         // _btnPicture field.
         _btnPicture = (rootview.FindViewById<ViewStub>(Resource.Id.btnPicture)).Inflate() as ViewGroup;
         _cbAtExpenseOfCompany = rootview.FindViewById<CheckBox>(Resource.Id.cbAtExpenseOfCompany);
         _lblAtExpenseOfCompany = rootview.FindViewById<TextView>(Resource.Id.lblCbDesc);
         // The label resource is a format string, filled in with the CompanyName of the
         // application's TransportTicketUser.
         _lblAtExpenseOfCompany.Text = string.Format(GetString(Resource.String.lblAtExpenseOfCompany), TransportTicketApplication.TransportTicketUser.CompanyName);
         _ddlDefectType = rootview.FindViewById<Spinner>(Resource.Id.ddlDefectType);
         // The spinner offers the three defect types from GetEnumWithIcons, in that list's order.
         _ddlDefectType.Adapter = new EnumWithIconAdapter<TransportTicketDefectRegistration.DefectType>(Context, typeof(Resource.Array), Resource.Layout.SpinnerWithIconItemView, Resource.Id.text, Resource.Id.icon, GetEnumWithIcons());

         // Each Add binds a model property to a behavior. SetModel in OnResume and UpdateModel in
         // SaveState and on confirm go through these bindings to move values between the model and
         // the form.
         var epi = new EditPropertyInfo<TransportTicketDefectRegistration>(new PropertiesContainer(RegistrationActivity.ContentContainer));
         epi.Add(m => m.Arrival, new TextViewPropertyBehavior(_txtArrival, TextViewPropertyBehavior.TextViewDataType.TimeOfDay));
         epi.Add(m => m.Departure, new TextViewPropertyBehavior(_txtDeparture, TextViewPropertyBehavior.TextViewDataType.TimeOfDay));
         epi.Add(m => m.Remark, new TextViewPropertyBehavior(_txtRemark, TextViewPropertyBehavior.TextViewDataType.Text));
         epi.Add( m => m.Latitude, new LatitudePropertyBehavior(this));
         epi.Add( m => m.Longitude, new LongitudePropertyBehavior(this));
         // SubmitTimeStamp, Latitude and Longitude have no control on the form; their behaviors
         // are built without one.
         epi.Add(m => m.SubmitTimeStamp, new TimeStampPropertyBehavior());
         epi.Add(m => m.AtExpenseOfCompany, new CheckBoxPropertyBehavior(_cbAtExpenseOfCompany, _lblAtExpenseOfCompany));
         epi.Add(m => m.Attachment, new ImagePropertyBehavior(GetImageOptions()));
         epi.Add(m => m.Type, new SpinnerArrayAdapterPropertyBehavior<TransportTicketDefectRegistration.DefectType>(_ddlDefectType, Resource.Layout.SpinnerWithIconItemView, Resource.Id.text));
         EditPropertyInfo = epi;
         return rootview;
      }

      public List<EnumWithIcon<TransportTicketDefectRegistration.DefectType>> GetEnumWithIcons()
      {
         return new List<EnumWithIcon<TransportTicketDefectRegistration.DefectType>>
         {
            new EnumWithIcon<TransportTicketDefectRegistration.DefectType>
            {
               // Icon is filled with the text of a string resource, not with a drawable id.
               Icon = GetString(Resource.String.defect_type_transport),
               Value = TransportTicketDefectRegistration.DefectType.Transport
            },
            new EnumWithIcon<TransportTicketDefectRegistration.DefectType>
            {
               Icon = GetString(Resource.String.defect_type_passenger),
               Value = TransportTicketDefectRegistration.DefectType.Passenger,
            },
            new EnumWithIcon<TransportTicketDefectRegistration.DefectType>
            {
               Icon = GetString(Resource.String.defect_type_operational),
               Value = TransportTicketDefectRegistration.DefectType.Operational
            }
         };
      }

      public override void OnResume()
      {
         base.OnResume();

         // An existing model is reused, so values SaveState wrote into it are shown again; only a
         // resume with no model builds a new one.
         if (Model == null)
         {
            Model = new TransportTicketDefectRegistration
            {
               Arrival = DateTime.Now,
               Departure = DateTime.Now,
               TransportTicketId = TransportTicketApplication.TransportTicket?.Id ?? Guid.Empty
            };
         }

         EditPropertyInfo?.SetModel<TransportTicketDefectRegistration>(Model);
      }

      public override void SaveState()
      {
         EditPropertyInfo?.UpdateModel(Model);
      }

      public override void OnBtnConfirmedClick(object sender, EventArgs e)
      {
         // Without a current company no ticket can be added, so the screen is popped and nothing
         // is saved.
         if (TransportTicketApplication.TransportTicketCompany == null)
         {
            Activity?.SupportFragmentManager.PopBackStack();
            return;
         }

         // The controls are copied into the model before the validity check, so IsValid reflects
         // what is on screen; an invalid form simply stays open.
         EditPropertyInfo.UpdateModel(Model);

         if( !EditPropertyInfo.IsValid)
            return;

         if (TransportTicketApplication.TransportTicket == null)
         {
            // No ticket exists yet, so one is added for now with the current company and user
            // type. The defect is saved only in Done, after the add succeeds.
            new TransportTicketDomain().Add(new TransportTicket()
            {
               Date = DateTime.Now,
               TransportTicketCompanyId = TransportTicketApplication.TransportTicketCompany.Id,
               TransportTicketUserType = UserType.Value
            },
            new Callback<TransportTicket>()
               .SubscribeLoadable(Activity as AldeVia.AndroidLibrary.GeoBase.ILoadableSubscriber)
               .SubscribeLoadable(EditPropertyInfo, Activity)
               .Fail((code, result) =>
               {
                  // On failure only the error handler runs: no ticket is stored and the defect is
                  // not saved.
                  AccessContext.ErrorHandler(code, null);
               })
               .Done(tt =>
            {
               // Storing the new ticket in the application lets later registrations take the else
               // branch and reuse it instead of adding another.
               TransportTicketApplication.TransportTicket = tt;
               SaveRegistration(tt);
            }));
         }
         else
         {
            SaveRegistration(TransportTicketApplication.TransportTicket);
         }
      }

      void SaveRegistration(TransportTicket ticket)
      {
         // Overwrites whatever TransportTicketId OnResume set, including Guid.Empty, with the id
         // of the ticket this defect belongs to.
         Model.TransportTicketId = ticket.Id;
         Callback<TransportTicketDefectRegistration> callback = new AldeVia.AndroidLibrary.SaveCallback<TransportTicketDefectRegistration>(Activity, EditPropertyInfo, m => m.Id)
            .Done(res =>
            {
               // The screen is left only after a successful save. The back press is posted to the
               // UI thread and skipped if the fragment has lost its activity.
               RunOnUiThread(() => Activity?.OnBackPressed());
            });
         // TransportTicketRegistrationType.Defect identifies the kind of registration that Model
         // holds for this save.
         new TransportTicketRegistrationDomain().Save<TransportTicketDefectRegistration>( Model, TransportTicketRegistrationType.Defect, callback);
      }


   }
}
