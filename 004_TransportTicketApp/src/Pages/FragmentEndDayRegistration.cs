/*
 * Collects the end-of-day registration for the current transport ticket: an end hour, a remark, an
 * optional pause and return duration and a picture, with the detail area shown only once the
 * last-registration box is ticked. OnCreateView finds the widgets and maps model properties to
 * behaviors in EditPropertyInfo. OnResume creates or reuses the Model, merges any pause or return
 * values held by the hosting EndDayRegistrationActivity, and pushes the Model into the widgets.
 * The edit buttons store an EditTimeViewModel on that activity and open FragmentEndDayEditTime
 * with the same object, so the activity is the shared state that carries edits back. Confirming
 * reads the widgets into the Model, validates, saves, and on success moves to LoginActivity.
 */
using System;
using System.Linq.Expressions;
using Android.OS;
using Android.Views;
using Android.Widget;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.GeoBase;
using BrireZo.Mobile.Domain;

namespace TransportTicketApp.Pages
{
    public class FragmentEndDayRegistration : FragmentRegistration, IEditable<TransportTicketEndDayRegistration>
    {
        private CheckBox _cbLastRegistration;
        private EditText _txtEndHour;
        private EditText _txtRemark;
        private CheckBox _cbPause;
        private CheckBox _cbReturn;
        private TextView _lblPause;
        private TextView _lblReturn;
        private TextView _btnEditPause;
        private TextView _btnEditReturn;
        private ViewGroup _llHideableContent;
        private TextView _lblErrorPauseRemark;
        private TextView _lblErrorReturnRemark;
        private ViewGroup _llPause;
        private ViewGroup _llReturn;

        public EndDayRegistrationActivity EndDayRegistrationActivity { get; set; }

        /// <summary>
        /// True only while the detail area is visible, which follows the last-registration
        /// checkbox; before OnCreateView has run it is false because the field is still null.
        /// </summary>
        public override bool RequiresConfirmButton => _llHideableContent != null && _llHideableContent.Visibility == ViewStates.Visible;

        public TransportTicketEndDayRegistration Model { get; set; }
        public EditPropertyInfo<TransportTicketEndDayRegistration> EditPropertyInfo { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.fragment_end_day_registration, container, false);

            _cbLastRegistration = view.FindViewById<CheckBox>(Resource.Id.cbLastRegistration);
            _txtEndHour = view.FindViewById<EditText>(Resource.Id.txtEndHour);
            _txtRemark = view.FindViewById<EditText>(Resource.Id.txtRemark);
            // The picture button exists only after the vertical ViewStub is inflated here.
            _btnPicture = (view.FindViewById<ViewStub>(Resource.Id.btnPictureStubVertical)).Inflate() as ViewGroup;
            _cbPause = view.FindViewById<CheckBox>(Resource.Id.cbPause);
            _cbReturn = view.FindViewById<CheckBox>(Resource.Id.cbReturn);
            _lblPause = view.FindViewById<TextView>(Resource.Id.lblPause);
            _lblReturn = view.FindViewById<TextView>(Resource.Id.lblReturn);

            _btnEditPause = view.FindViewById<TextView>(Resource.Id.btnEditPause);
            _btnEditReturn = view.FindViewById<TextView>(Resource.Id.btnEditReturn);
            _llHideableContent = view.FindViewById<ViewGroup>(Resource.Id.llHideableContent);
            // Starts hidden to match the unticked last-registration box;
            // CbLastRegistration_CheckedChange toggles it later.
            _llHideableContent.Visibility = ViewStates.Gone;

            _lblErrorPauseRemark = view.FindViewById<TextView>(Resource.Id.lblErrorPauseRemark);
            _lblErrorReturnRemark = view.FindViewById<TextView>(Resource.Id.lblErrorReturnRemark);

            _llPause = view.FindViewById<ViewGroup>(Resource.Id.llPause);
            _llReturn = view.FindViewById<ViewGroup>(Resource.Id.llReturn);

            _cbLastRegistration.CheckedChange += CbLastRegistration_CheckedChange;
            _cbPause.CheckedChange += CbPause_CheckedChange;
            _cbReturn.CheckedChange += CbReturn_CheckedChange;
            _btnEditPause.Click += BtnEditPause_Click;
            _btnEditReturn.Click += BtnEditReturn_Click;
            // The pause and return rows appear only when the user's settings enable them.
            _llPause.Visibility = User.EnablePause ? ViewStates.Visible : ViewStates.Gone;
            _llReturn.Visibility = User.EnableReturn ? ViewStates.Visible : ViewStates.Gone;

            // Each entry ties a model property expression to a behavior: SetModel pushes Model
            // values into the views and UpdateModel reads them back. The pause and return remarks
            // are shown through the error labels, Latitude and Longitude get their behaviors from
            // this fragment, and SubmitTimeStamp and Attachment are not bound to any of the
            // widgets above.
            EditPropertyInfo = new EditPropertyInfo<TransportTicketEndDayRegistration>(new PropertiesContainer(RegistrationActivity.ContentContainer))
            {
                {m => m.TimeStamp, new TextViewPropertyBehavior(_txtEndHour, TextViewPropertyBehavior.TextViewDataType.TimeOfDay)},
                {m => m.Pause, new TextViewPropertyBehavior(_lblPause, TextViewPropertyBehavior.TextViewDataType.TimeSpan)},
                {m => m.PauseEnabled, new CheckBoxPropertyBehavior(_cbPause, _lblPause)},
                {m => m.Return, new TextViewPropertyBehavior(_lblReturn, TextViewPropertyBehavior.TextViewDataType.TimeSpan)},
                {m => m.ReturnEnabled, new CheckBoxPropertyBehavior(_cbReturn, _lblReturn)},
                {m => m.Remark, new TextViewPropertyBehavior(_txtRemark)},
                {m => m.ReturnRemark, new ValidationSummaryPropertyBehavior(_lblErrorReturnRemark)},
                {m => m.PauseRemark, new ValidationSummaryPropertyBehavior(_lblErrorPauseRemark)},
                {m => m.Latitude, new LatitudePropertyBehavior(this)},
                {m => m.Longitude, new LongitudePropertyBehavior(this)},
                {m => m.SubmitTimeStamp, new TimeStampPropertyBehavior()},
                {m => m.Attachment, new ImagePropertyBehavior(GetImageOptions())}
            };

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // With no current ticket there is nothing to register against, so the fragment pops
            // the back stack and stops.
            if (TransportTicketApplication.TransportTicket == null)
            {
                Activity?.SupportFragmentManager.PopBackStack();
                return;
            }

            // The Model is built only once, so resuming after the edit-time screen keeps earlier
            // input. Return always starts disabled. For example, with EnablePause true and
            // DefaultPause of 45 minutes, Pause is 45 minutes and enabled; with EnableReturn
            // false, Return is zero.
            if (Model == null)
            {
                Model = new TransportTicketEndDayRegistration()
                {
                    TransportTicketId = TransportTicketApplication.TransportTicket.Id,
                    Pause = User.EnablePause ? User.DefaultPause : TimeSpan.Zero,
                    Return = User.EnableReturn ? User.DefaultReturn : TimeSpan.Zero,
                    PauseEnabled = User.EnablePause,
                    ReturnEnabled = false,
                    TimeStamp = DateTime.Now
                };
            }

            var registrationActivity = EndDayRegistrationActivity;
            if (registrationActivity != null)
            {
                if (registrationActivity.Pause != null)
                {
                    // The pause edit button is shown when the box is ticked or when its state
                    // differs from the user's EnablePause default. For example, EnablePause true
                    // with the box unticked shows it, and EnablePause false with the box unticked
                    // hides it. The checkbox is read before SetModel applies the merged values.
                    bool edit = _cbPause.Checked || !(User.EnablePause == _cbPause.Checked) ;
                    _btnEditPause.Visibility = edit ? ViewStates.Visible : ViewStates.Invisible;
                    // Values returned from the edit-time screen override whatever the Model held.
                    Model.PauseEnabled = registrationActivity.Pause.Enabled;
                    Model.Pause = registrationActivity.Pause.Time;
                    Model.PauseRemark = registrationActivity.Pause.Remark;
                }

                if (registrationActivity.Return != null)
                {
                    bool edit = _cbReturn.Checked ;
                    _btnEditReturn.Visibility = edit ? ViewStates.Visible : ViewStates.Invisible;

                    Model.ReturnEnabled = registrationActivity.Return.Enabled;
                    Model.Return = registrationActivity.Return.Time;
                    Model.ReturnRemark = registrationActivity.Return.Remark;
                }
            }

            // Refreshes every bound widget, including the pause and return values merged just
            // above.
            EditPropertyInfo?.SetModel(Model);
        }

        public override void SaveState()
        {
            // Copies the current widget values into Model so they are kept while another screen is
            // shown.
            EditPropertyInfo?.UpdateModel(Model);
        }

        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);

            // Set only when the host is an EndDayRegistrationActivity; otherwise it stays null and
            // OnResume skips the merge.
            if (context is EndDayRegistrationActivity registrationActivity)
            {
                EndDayRegistrationActivity = registrationActivity;
            }
        }

        private void CbLastRegistration_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The detail area and the activity's confirm button are shown and hidden together.
            _llHideableContent.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
            var button = RegistrationActivity.BtnConfirmRegistration;
            button.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;
        }

        private void CbReturn_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            bool edit = (e.IsChecked);
            _btnEditReturn.Visibility = edit ? ViewStates.Visible : ViewStates.Invisible;

            // Enabling return with a zero time falls back to the user's default, or to 30 minutes
            // when that default is zero or negative. Disabling it resets the time to zero.
            Model.ReturnEnabled = e.IsChecked;
            if (Model.ReturnEnabled)
            {
                if (Model.Return == TimeSpan.Zero)
                {
                    Model.Return = User.DefaultReturn > TimeSpan.Zero ? User.DefaultReturn : TimeSpan.FromMinutes(30);
                }
                _lblReturn.Visibility = ViewStates.Visible;
            }
            else
            {
                Model.Return = TimeSpan.Zero;
                _lblReturn.Visibility = ViewStates.Invisible;
            }
            // Re-pushes the Model so the label shows the new duration.
            EditPropertyInfo.SetModel(Model);
        }

        private void CbPause_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Same rule as in OnResume, but based on the new state from the event rather than the
            // widget.
            bool edit = (e.IsChecked || !(User.EnablePause == e.IsChecked)) ;
            _btnEditPause.Visibility = edit ? ViewStates.Visible : ViewStates.Invisible;

            Model.PauseEnabled = e.IsChecked;
            if (Model.PauseEnabled)
            {
                if (Model.Pause == TimeSpan.Zero)
                {
                    Model.Pause = User.DefaultPause > TimeSpan.Zero ? User.DefaultPause : TimeSpan.FromMinutes(30);
                }
                _lblPause.Visibility = ViewStates.Visible;
            }
            else
            {
                Model.Pause = TimeSpan.Zero;
                _lblPause.Visibility = ViewStates.Invisible;
            }
            EditPropertyInfo.SetModel(Model);
        }

        public override void OnBtnConfirmedClick(object sender, EventArgs e)
        {
            // Widget input is read first so validation sees the latest values; the save is skipped
            // while the Model is invalid.
            EditPropertyInfo.UpdateModel(Model);

            if (!EditPropertyInfo.IsValid)
            {
                return;
            }

            // When the save is done, the navigation is posted to the UI thread, which replaces the
            // registration activity with LoginActivity.
            Callback<TransportTicketEndDayRegistration> callback = new SaveCallback<TransportTicketEndDayRegistration>(Activity, EditPropertyInfo, m => m.Id).Done(reg =>
            {
                RunOnUiThread(() =>
                {
                    RegistrationActivity?.StartNewAndFinishCurrentActivity<LoginActivity>();
                });
            });

            // Stored with the LastRegistration type.
            new TransportTicketRegistrationDomain().Save(Model, TransportTicketRegistrationType.LastRegistration, callback);
        }

        private void BtnEditReturn_Click(object sender, EventArgs e)
        {
            // The current values and user defaults are stored on the activity, and the edit-time
            // fragment receives the same object, so OnResume can merge its changes when this
            // fragment shows again.
            var registrationActivity = Activity as EndDayRegistrationActivity;
            registrationActivity.Return = new EditTimeViewModel()
            {
                Enabled = Model.ReturnEnabled,
                DefaultEnabled = User.EnableReturn,
                Time = Model.Return,
                DefaultTime = User.DefaultReturn,
                Remark = Model.ReturnRemark
            };

            LoadFragment(new FragmentEndDayEditTime { Model = registrationActivity.Return}, true);
        }

        private void BtnEditPause_Click(object sender, EventArgs e)
        {
            // Mirrors BtnEditReturn_Click for the pause values.
            var registrationActivity = Activity as EndDayRegistrationActivity;
            registrationActivity.Pause = new EditTimeViewModel()
            {
                Enabled = Model.PauseEnabled,
                DefaultTime = User.DefaultPause,
                DefaultEnabled = User.EnablePause,

                Time = Model.Pause,
                Remark = Model.PauseRemark
            };

            LoadFragment(new FragmentEndDayEditTime { Model = registrationActivity.Pause }, true);
        }
    }
}
