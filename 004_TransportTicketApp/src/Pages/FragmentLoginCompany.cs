using Android.OS;
using Android.Views;
using Android.Widget;
using BrireZo.Mobile.Domain;
using System.Collections.Generic;
using System.Linq;
using TransportTicketApp.Code;
using AldeVia.AndroidLibrary.GeoBase;

namespace TransportTicketApp.Pages
{
    /// <summary>
    /// Needs AccessContext.UId to load companies. It also relies on
    /// TransportTicketApplication.TransportTicketUser from the user step.
    /// </summary>
    public class FragmentLoginCompany : BaseFragment
    {
        // the companies of the user
        private TransportTicketCompany[] _companies;
        // drop down list for latter filled with companies
        private Spinner _ddlCompanies;
        // button to start confirmation process
        private Button _btnConfirmCompany;

        // oncreateview for a basefragment
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // load layout for inflater like a normal oncreate activity
            View view = LayoutInflater.Inflate(Resource.Layout.fragment_login_company, container, false);

            // check if the login user is not empty
            if (TransportTicketApplication.TransportTicketUser != null)
            {
                // adds the user information to the logger metadata
                BrireZo.Mobile.Domain.AccessContext.Logger.AddMetaData(TransportTicketApplication.TransportTicketUser.CompanyName, TransportTicketApplication.TransportTicketUser.Name);
            }

            _ddlCompanies = view.FindViewById<Spinner>(Resource.Id.ddlCompanies);
            _btnConfirmCompany = view.FindViewById<Button>(Resource.Id.btnConfirmCompany);

            _btnConfirmCompany.Click += BtnConfirmCompany_Click;

            // Without a UId no request is made and the user is sent back. The view is still
            // returned, with an empty list.
            if (string.IsNullOrEmpty(AccessContext.UId))
            {
                // navigates back if uid is empty to the previous fragment
                // because without a uid we don't have access to companies
                Activity?.OnBackPressed();
            }
            else
            {
                // subscriber for the companies
                var subscriber = new Callback<List<TransportTicketCompany>>().Done(companies =>
                {
                    _companies = companies.ToArray();
                    RunOnUiThread(() =>
                    {
                        // With no companies, the error is shown through the spinner and
                        // confirmation stays disabled, because there is nothing to select.
                        if (!companies.Any())
                        {
                            var text = GetString(Resource.String.text_no_associated_company);
                            new SpinnerArrayAdapterPropertyBehavior<TransportTicketCompany>(_ddlCompanies, Resource.Layout.support_simple_spinner_dropdown_item, Resource.Id.lblHidden).DisplayError(text);
                            _btnConfirmCompany.Enabled = false;
                        }
                        else
                        {
                            // sets the drop down with the companies
                            _ddlCompanies.Adapter = new ArrayAdapter<TransportTicketCompany>(Context, Resource.Layout.support_simple_spinner_dropdown_item, Resource.Id.lblHidden, _companies);
                            //and enablles the button
                            _btnConfirmCompany.Enabled = true;
                        }
                    });
                }).SubscribeLoadable(Activity as ILoadableSubscriber);

                // gets the companies of the user
                new TransportTicketCompanyDomain().GetCompanies(subscriber);
            }


            return view;
        }

        // starts on the confirm company button
        private void BtnConfirmCompany_Click(object sender, System.EventArgs e)
        {
            // make sure we have any input and the companies are not empty
            if (_ddlCompanies.SelectedItemPosition >= 0 && _companies != null && _companies.Length > _ddlCompanies.SelectedItemPosition)
            {
                // reads the selected company
                TransportTicketApplication.TransportTicketCompany = _companies[_ddlCompanies.SelectedItemPosition];
                // gets the number of types the user has
                var countTypes = TransportTicketApplication.TransportTicketUser.Types.Count();
                // only applies when the user has only one user type
                if (countTypes == 1)
                {
                    // sets the user type and opens the home activity
                    TransportTicketApplication.TransportTicketUserType = TransportTicketApplication.TransportTicketUser.Types.First();
                    (Activity as BaseActivity).StartActivity<HomeActivity>();
                }
                else
                {
                    // else navigates to the login user type fragment
                    LoadFragment(new FragmentLoginUserType(), addToBackStack: true);
                }
            }
        }

        // greys out if a loading process starts
        public override void OnIsLoadingChanged(bool isLoading)
        {
            // The end of loading is posted after the Done handler, so an empty company list keeps it disabled here.
            _btnConfirmCompany.Enabled = !isLoading && _companies?.Length != 0;
        }
    }
}
