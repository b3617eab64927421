using Android.OS;
using Android.Views;
using Android.Widget;
using BrireZo.Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using TransportTicketApp.Code;
using TransportTicketApp.Domain;
using AldeVia.AndroidLibrary.GeoBase;

namespace TransportTicketApp.Pages
{
    /// <summary>
    /// Shows the users for every stored login code. A new code is not required when one was saved
    /// before.
    /// </summary>
    public class FragmentLoginUser : BaseFragment
    {
        // gets the login code and is filled when a user selects a code
        public LoginCode SelectedLoginCode { get; set; }

        // the customers that are connected to the login code, usually gets filled with 1 customer
        private TransportTicketUser[] _users;
        // drop down for latter filled with submitted customers
        private Spinner _ddlUsers;
        // text to tell the user if he is missing information to continue
        private TextView _lblCustomer;
        // button to start confirmation process
        private Button _btnConfirmUser;
        // footer for the login user fragment
        private View _ftr;

        // default constructor
        public FragmentLoginUser() { }
        // second contructor for assigning an login code
        public FragmentLoginUser(LoginCode selectedLoginCode = null)
        {
            // Only used to preselect the user whose VerificationCode matches this code. Null
            // leaves the spinner on its default item.
            SelectedLoginCode = selectedLoginCode;
        }

        //oncreate from a normal activity
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        // oncreateview for a basefragment
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // load layout for inflater like a normal oncreate activity
            View view = LayoutInflater.Inflate(Resource.Layout.fragment_login_user, container, false);

            _ddlUsers = view.FindViewById<Spinner>(Resource.Id.ddlUsers);
            _lblCustomer = view.FindViewById<TextView>(Resource.Id.lblCustomer);
            _btnConfirmUser = view.FindViewById<Button>(Resource.Id.btnConfirmUser);


            // is only initialized once for the whole gui
            if (_ftr == null)
            {
                // The footer is replaced once per fragment instance. A view recreated by the back
                // stack keeps the same footer and does not attach a second click handler.
                _ftr = LayoutInflater.Inflate(Resource.Layout.control_info_footer, Footer, false);
                Footer.RemoveAllViews();
                Footer.AddView(_ftr);

                var ftrButton = _ftr.FindViewById<Button>(Resource.Id.btnRescan);
                ftrButton.Text = GetString(Resource.String.text_another_customer);

                ftrButton.Click += Footer_Click;
            }

            // sets footer as visible
            Footer.Visibility = ViewStates.Visible;

            // This runs on every OnCreateView, so a view recreated by the back stack attaches a
            // new handler each time.
            _btnConfirmUser.Click += BtnConfirmUser_Click;

            // get all login codes for looking up the customer
            var codes = new LoginCodeDa().Get();

            // fills the drop down with the users of the login codes
            var subscriber = new Callback<List<TransportTicketUser>>().Done(users =>
            {
                // The list arrives off the UI thread. Only the adapter work is marshalled to the
                // UI thread.
                _users = users.ToArray();
                RunOnUiThread(() =>
                {
                    _ddlUsers.Adapter = new ArrayAdapter<TransportTicketUser>(Context, Resource.Layout.support_simple_spinner_dropdown_item, Resource.Id.lblHidden, _users);
                    _lblCustomer.Text = users.Count <= 1
                        ? GetString(Resource.String.text_you_selected_customer)
                        : GetString(Resource.String.text_you_are_employee_of_multiple_customer);

                    // When no saved code matches, for example with a null SelectedLoginCode, the
                    // index is -1 and the selection is left alone.
                    var index = users.FindIndex(m => m.VerificationCode == SelectedLoginCode?.Code);
                    if (index > -1)
                    {
                        _ddlUsers.SetSelection(index);
                    }

                    // With no users for any stored code, the flow returns to code entry and keeps
                    // this page on the back stack.
                    if (!users.Any())
                    {
                        LoadFragment(new FragmentLoginCode(), addToBackStack: true);
                    }
                });
            }).SubscribeLoadable(Activity as ILoadableSubscriber);

            new TransportTicketUserDomain().GetUsers(codes.Select(m => new UidLoginVm { LoginCode = m.Code }).ToList(), subscriber);

            return view;
        }

        // confirms the selected user
        private void BtnConfirmUser_Click(object sender, EventArgs e)
        {
            // only applies if the users has any input
            if (_ddlUsers.SelectedItemPosition >= 0 && _users != null)
            {
                // the app uses only one account so the authentication goes via this variables
                TransportTicketApplication.TransportTicketUser = _users[_ddlUsers.SelectedItemPosition];

                // The selected user must be set before this navigation, because the company step
                // reads it from the application.
                LoadFragment(new FragmentLoginCompany(), addToBackStack: true);
            }
        }

        // navigates back to the login code fragment
        private void Footer_Click(object sender, EventArgs e)
        {
            LoadFragment(new FragmentLoginCode(), addToBackStack: true);
        }

        // greys out when something is loading
        public override void OnIsLoadingChanged(bool isLoading)
        {
            _btnConfirmUser.Enabled = !isLoading;
        }

        // loads the fragment
        public override void LoadFragment(AndroidX.Fragment.App.Fragment fragment, bool addToBackStack = true)
        {
            // hides the footer when navigating to another fragment
            if (Footer != null)
            {
                // The footer belongs to the activity and outlives this fragment, so it is hidden
                // before any navigation.
                RunOnUiThread(() =>
                {
                    Footer.Visibility = ViewStates.Gone;
                });
            }

            base.LoadFragment(fragment, addToBackStack);
        }

    }
}
