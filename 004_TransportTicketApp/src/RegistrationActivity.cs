/*
 * Shared base for the registration screens. Subclasses supply a title and a starting
 * FragmentRegistration, and OnCreate builds the common layout and then shows that fragment without
 * a back-stack entry. The confirm button passes its clicks to whichever registration fragment is
 * current. LoadFragment keeps that reference and the button's visibility in step with each
 * fragment it shows. Loading state from the base activity is mirrored on the button, and going
 * back hides the keyboard and clears the button's spinner.
 */
using System;
using AldeVia.AndroidLibrary.GeoBase;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using TransportTicketApp.Pages;

namespace TransportTicketApp
{
    public abstract class RegistrationActivity : BaseActivity, ILoadFragment
    {
        private TextView _txtTitle;
        private TextView _btnReturn;

        public abstract FragmentRegistration Fragment { get; set; }
        public abstract string TitleText { get; }
        public ScrollView ContentContainer { get; set; }

        public LoadingButton BtnConfirmRegistration { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_registration);
            ProgressBar = FindViewById<IndeterminateLinearProgressbar>(Resource.Id.indeterminateLinearProgressbar);

            // Find the buttons
            BtnConfirmRegistration = FindViewById<LoadingButton>(Resource.Id.btn_confirm_registration);
            BtnConfirmRegistration.BtnClicked += BtnConfirmRegistration_BtnClicked;

            _txtTitle = FindViewById<TextView>(Resource.Id.txt_title);
            _txtTitle.Text = TitleText;

            _btnReturn = FindViewById<TextView>(Resource.Id.btnReturn);
            _btnReturn.Click += BtnReturn_Click;

            ContentContainer = FindViewById<ScrollView>(Resource.Id.contentLayout);

            Footer = FindViewById<ViewGroup>(Resource.Id.footer);

            // Load the fragment
            LoadFragment(Fragment, false);
        }

        public override void OnBackPressed()
        {
            var inputMethodManager = (InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
            // When no view has focus, a fresh View stands in so there is always an object to take
            // a window token from.
            inputMethodManager.HideSoftInputFromWindow((CurrentFocus ?? new View(this)).WindowToken, HideSoftInputFlags.None);

            // if user presses back button set to  not loading in case it was loading
            BtnConfirmRegistration.IsLoading = false;

            base.OnBackPressed();
        }

        private void BtnReturn_Click(object sender, EventArgs e)
        {
            OnBackPressed();
        }

        private void BtnConfirmRegistration_BtnClicked(object sender, EventArgs e)
        {
            // LoadFragment replaces Fragment, so a click goes to the registration page that was
            // shown most recently.
            Fragment.OnBtnConfirmedClick(sender, e);
        }

        protected override void OnIsLoadingChanged(bool isLoading)
        {
            base.OnIsLoadingChanged(isLoading);
            BtnConfirmRegistration.IsLoading = isLoading;
        }

        public void LoadFragment(Fragment fragment, bool addToBackStack = true)
        {
            RunOnUiThread(() =>
            {
                // Only registration fragments change the confirm button and the Fragment
                // reference; any other fragment is shown with both left as they were.
                if (fragment is FragmentRegistration frag)
                {
                    BtnConfirmRegistration.Visibility = frag.RequiresConfirmButton ? ViewStates.Visible : ViewStates.Gone;
                    Fragment = frag;
                }

                var fragmentName = fragment.GetType().Name;

                var transaction = SupportFragmentManager.BeginTransaction();

                transaction.Replace(Resource.Id.frame_layout, fragment, fragmentName);

                // OnCreate loads the first page with false, so pressing back on it closes the
                // activity instead of popping a fragment.
                if (addToBackStack)
                {
                    transaction.AddToBackStack(fragmentName);
                }

                transaction.Commit();
            });
        }
    }
}
