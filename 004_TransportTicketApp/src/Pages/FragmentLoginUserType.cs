using Android.OS;
using Android.Views;
using Android.Widget;
using AldeVia.AndroidLibrary.Adapters;
using AldeVia.AndroidLibrary.Util;
using BrireZo.Mobile.Domain;
using System;
using TransportTicketApp.Code;

namespace TransportTicketApp.Pages
{
    /// <summary>
    /// Lets the user choose one of the signed-in user's Types, shown translated through
    /// EnumTranslator.
    /// </summary>
    public class FragmentLoginUserType : BaseFragment
    {
        // drop down for the user types
        private Spinner _ddlUserTypes;
        // button to confirm the login selection
        private Button _btnConfirmUserType;

        // oncreateview for a basefragment
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // load layout for inflater like a normal oncreate activity
            View view = LayoutInflater.Inflate(Resource.Layout.fragment_login_user_type, container, false);

            _ddlUserTypes = view.FindViewById<Spinner>(Resource.Id.ddlUserTypes);
            _btnConfirmUserType = view.FindViewById<Button>(Resource.Id.btnConfirmUserType);

            // enum translator for translating the user types
            var enumTrans = EnumTranslator.GetInstance(Context, typeof(Resource.Array));

            // sets the drop down
            _ddlUserTypes.Adapter = new ArrayAdapterCustomToString<TransportTicketUserType>(Context, Resource.Layout.spinner_item_simple, Resource.Id.txtSpinner, TransportTicketApplication.TransportTicketUser.Types.ToArray(), m => enumTrans.GetTranslation(m));

            _btnConfirmUserType.Click += BtnConfirmUser_Click;

            return view;
        }

        private void BtnConfirmUser_Click(object sender, EventArgs e)
        {
            // make sure we have any input
            if (_ddlUserTypes.SelectedItemPosition >= 0)
            {
                // sets the selected user type for transport ticket user type
                TransportTicketApplication.TransportTicketUserType = TransportTicketApplication.TransportTicketUser.Types[_ddlUserTypes.SelectedItemPosition];

                // open the home activity
                (Activity as BaseActivity).StartActivity<HomeActivity>();
            }
        }
    }
}
