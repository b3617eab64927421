/*
 * Login screen that hosts the login fragments in a single content frame. On a fresh start it picks
 * the first fragment. A login code from an opening link gets the code fragment with that code.
 * Otherwise stored login codes lead to the user fragment, and without them an empty code fragment
 * opens. LoadFragment reuses a stacked fragment of the same type by popping back to it, and
 * replaces the frame only when that fails.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidX.Lifecycle;
using AndroidX.Fragment.App;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.Code;
using AldeVia.AndroidLibrary.GeoBase;
using AldeVia.AndroidLibrary.Util;
using BrireZo.Mobile.Domain;
using TransportTicketApp.Domain;
using TransportTicketApp.Pages;
using Microsoft.AppCenter.Crashes;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace TransportTicketApp
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginActivity : BaseActivity, ILoadFragment
    {
        public void LoadFragment(Fragment fragment, bool addToBackStack = true)
        {
            RunOnUiThread(() => {
                // The type name serves as both the fragment tag and the back-stack name, so
                // fragments are matched by their type.
                var tag = fragment.GetType().Name;
                if (this.SupportFragmentManager.FindFragmentByTag(tag) == null || 
                    !this.SupportFragmentManager.PopBackStackImmediate(tag, 0))
                {
                    FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.content_frame, fragment, tag);
                    if(addToBackStack)
                    {
                        transaction.AddToBackStack(tag);
                    }
                    transaction.Commit();
                }
            });
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_login);
            ProgressBar = FindViewById<IndeterminateLinearProgressbar>(Resource.Id.progressBar);
            Footer = FindViewById<LinearLayout>(Resource.Id.uiLoginFooter);

            // After recreation the fragment manager restores the fragments, so the start fragment
            // is chosen only on a first launch.
            if (savedInstanceState == null)
            {
                this.StartApp();
            }
        }

        public override void OnBackPressed()
        {
            if(Footer != null)
            {
                Footer.Visibility = ViewStates.Gone;
            }
            base.OnBackPressed();
        }

        #region Start login

        private void StartApp()
        {
            var data = this.Intent?.DataString;
            if (data != null)
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(data);
                // Null when the link has no LoginCode parameter; the fragment then receives null.
                var loginCode = uri.GetQueryParameter("LoginCode");
                // Loaded without a back-stack entry, so pressing back from the first fragment
                // leaves the activity.
                this.LoadFragment(new FragmentLoginCode(loginCode), false);
                return;
            }

            var loginCodes = new LoginCodeDa().Get();

            if (loginCodes.Any())
            {
                this.LoadFragment(new FragmentLoginUser(), false);
                return;
            }
            this.LoadFragment(new FragmentLoginCode(), false);
        }

        #endregion
    }
}
