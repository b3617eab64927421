/*
 * Shows a time field and a remark field for an EditTimeViewModel, which must be assigned to Model
 * before the fragment is created or resumed. OnCreateView binds Time and Remark to the two text
 * boxes through EditPropertyInfo, and OnResume hands it the current Model. The confirm handler
 * reads the boxes into a copy and validates that copy. It writes into Model only when validation
 * passes, then calls OnBackPressed.
 */
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.OS;
using AldeVia.AndroidLibrary.Code;
using AldeVia.AndroidLibrary.GeoBase;
using BrireZo.Mobile.Domain;

namespace TransportTicketApp.Pages
{
    public class FragmentEndDayEditTime : FragmentRegistration, IEditable<EditTimeViewModel>
    {
        private ViewGroup _llTime;

        private EditText _txtTime;
        private EditText _txtRemark;

        public EditPropertyInfo<EditTimeViewModel> EditPropertyInfo { get; set; }
        public EditTimeViewModel Model { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = LayoutInflater.Inflate(Resource.Layout.layout_fragment_end_day_edit_time, container, false);

            _llTime   = view.FindViewById<ViewGroup>(Resource.Id.llTime);
            _txtTime  = view.FindViewById<EditText>(Resource.Id.txtTime);
            _txtRemark = view.FindViewById<EditText>(Resource.Id.txtRemark);

            if (Model == null)
            {
                throw new InvalidOperationException("The Model needs to be set before this fragment can be created");
            }

            // When Model.Enabled is false the time row is hidden, but Time is still bound to its
            // text box below.
            _llTime.Visibility = Model.Enabled ? ViewStates.Visible : ViewStates.Gone;

            EditPropertyInfo = new EditPropertyInfo<EditTimeViewModel>(new PropertiesContainer(RegistrationActivity.ContentContainer))
                { 
                    { m => m.Time,   new TextViewPropertyBehavior(_txtTime,   TextViewPropertyBehavior.TextViewDataType.TimeSpan)},
                    { m => m.Remark, new TextViewPropertyBehavior(_txtRemark, TextViewPropertyBehavior.TextViewDataType.String)}
                };

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            if (Model == null)
            {
                throw new InvalidOperationException("The Model needs to be set before this fragment can be resumed");
            }

            // EditPropertyInfo is only created in OnCreateView, which is why it is null-checked
            // here.
            EditPropertyInfo?.SetModel(Model);
        }

        public override void OnBtnConfirmedClick(object sender, EventArgs e)
        {
            LoadingObjects.Add(this);

            // Working on a copy leaves Model untouched if validation fails; the copy is used only
            // for checking.
            EditTimeViewModel m = Model.Copy();

            EditPropertyInfo.UpdateModel(m);

            ValidationList<EditTimeViewModel> validationList = m.Validate(Activity);

            if (validationList.HasErrors)
            {
                // On errors Model keeps its old values and the fragment stays open.
                EditPropertyInfo.DisplayValidationErrors(validationList.Exceptions.Unflatten());
            }
            else if (EditPropertyInfo.IsValid)
            {
                EditPropertyInfo.UpdateModel(Model);
                Activity.OnBackPressed();
            }

            LoadingObjects.Remove(this);
        }
    }
}
