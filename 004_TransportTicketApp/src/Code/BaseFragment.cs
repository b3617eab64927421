/*
 * Gives app fragments shared access to the application's current transport-ticket user and user
 * type, the hosting BaseActivity's footer, and fragment navigation. OnAttach stores the host
 * context as the ILoadFragment loader, so LoadFragment works only after attachment, and a host
 * that does not implement that interface fails at attach time.
 */
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;
using AldeVia.AndroidLibrary.GeoBase;
using BrireZo.Mobile.Domain;
using System;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace TransportTicketApp.Code
{
    public abstract class BaseFragment: GeoBaseFragment
    {
        public TransportTicketUser User => TransportTicketApplication.TransportTicketUser;
        public TransportTicketUserType? UserType => TransportTicketApplication.TransportTicketUserType;
        public ILoadFragment FragmentLoader { get; set; }
        /// <summary>
        /// Null when the fragment is not attached or its activity is not a BaseActivity.
        /// </summary>
        public ViewGroup Footer => (Activity as BaseActivity)?.Footer; 

        public override void SetCurrentScreen(Activity activity, string className)
        {
            AccessContext.Logger.SetCurrentScreen(className);
        }

        public virtual void LoadFragment(Fragment fragment, bool addToBackStack = true)
        {
            // Navigation is delegated to the host activity captured in OnAttach.
            FragmentLoader.LoadFragment(fragment, addToBackStack);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            if (context is ILoadFragment activity)
            {
                FragmentLoader = activity;
            }
            else
            {
                throw new Exception($"context should implement {nameof(ILoadFragment)}, make sure your Activity implements this interface");
            }
        }
    }
}
