using Android.OS;
using Android.Views;
using Android.Widget;
using BrireZo.Mobile.Domain;
using System;
using System.Linq.Expressions;
using TransportTicketApp.Code;
using TransportTicketApp.Domain;
using AldeVia.AndroidLibrary.GeoBase;

namespace TransportTicketApp.Pages
{
    /// <summary>
    /// First step of the sign-in flow. It validates the entered code, stores it through LoginCodeDa
    /// and then replaces itself with the user selection step.
    /// </summary>
    public class FragmentLoginCode : BaseFragment, IEditable<UidLoginVm>
    {
        // default constructor
        public FragmentLoginCode() { }
        // second constructor for setting the login code
        public FragmentLoginCode(string loginCode)
        {
            // Kept until OnResume, because the text box only exists after OnCreateView. The value
            // is pushed into the model there.
            LoginCode = loginCode;
        }
        // the login code shown when the fragment first resumes
        public string LoginCode { get; set; }
        // gets the editpropertyinfo from the controls
        public EditPropertyInfo<UidLoginVm> EditPropertyInfo { get; set; }
        // oncreateview for a basefragment
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // load layout for inflater like a normal oncreate activity
            View view = LayoutInflater.Inflate(Resource.Layout.fragment_login_code, container, false);

            _btnCheckLoginCode = view.FindViewById<LoadingButton>(Resource.Id.btnCheckLoginCode);
            _txtLoginCode = view.FindViewById<EditText>(Resource.Id.txtLoginCode);

            _btnCheckLoginCode.BtnClicked += BtnCheckLoginCode_Click;

            // The binding has no properties container, so the model comes only from SetModel in
            // OnResume and validation errors are shown through this binding.
            EditPropertyInfo = new EditPropertyInfo<UidLoginVm>(null)
            {
                { m => m.LoginCode, new TextViewPropertyBehavior(_txtLoginCode, TextViewPropertyBehavior.TextViewDataType.String) }
            };

            return view;
        }

        // onresume for a basefragment
        public override void OnResume()
        {
            base.OnResume();

            // sets the edit property info once, so a later resume keeps what the user typed
            if (EditPropertyInfo == null || LoginCode == null) return;
            EditPropertyInfo.SetModel(new UidLoginVm() { LoginCode = LoginCode });
            LoginCode = null;
        }



        public Android.Widget.TextView _txtLoginCode;
        public LoadingButton _btnCheckLoginCode;


        /// <summary>
        /// The subscriber ties its loading state to the button, to the binding and to the activity,
        /// so all three reflect the running request.
        /// </summary>
        private void BtnCheckLoginCode_Click(object sender, System.EventArgs e)
        {
            // creates a user subscriber for requests
            var subscriber = TransportTicketApp.Code.Extensions.SubscribeLoadable(new Callback<TransportTicketUser>()
                    // displays the validation errors if any occur
                    .Fail((code, res) => RunOnUiThread(() => EditPropertyInfo.DisplayValidationErrors(res.ValidationResult))),
                    // whether the user button is still loading
                    _btnCheckLoginCode, Activity)
                .SubscribeLoadable(EditPropertyInfo, Activity)
                .SubscribeLoadable(Activity as ILoadableSubscriber)
                // if the subscriber reaches the done method, adds the login code to the list
                .Done(user =>
                {
                    // This stays null when the call succeeds without a user, and the next step
                    // then gets no preselected code.
                    TransportTicketApp.Domain.LoginCode loginCode = null;
                    if (user != null)
                    {
                        // constructs a login code and sets code
                        loginCode = new TransportTicketApp.Domain.LoginCode { Code = user.VerificationCode };
                        // creates the login code with the data access
                        new LoginCodeDa().Add(loginCode);
                    }

                    // sends the code to next page
                    LoadFragment(new FragmentLoginUser(loginCode), addToBackStack: false);
                });

            // get the customers by the verification code
            new TransportTicketUserDomain().ValidateLoginCode(new UidLoginVm { LoginCode = _txtLoginCode.Text?.ToUpper() }, subscriber);
        }
    }

}
