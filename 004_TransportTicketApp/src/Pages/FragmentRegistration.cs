/*
 * Abstract base for registration step fragments. On resume it registers itself as the current
 * fragment of its RegistrationActivity host and shows or hides the host's confirm button.
 * GetImageOptions builds image-picking options from child views of _btnPicture, sharing one lazily
 * created image helper. OnLocationRequired shows a location dialog at most once per instance.
 */
using Android.Content;
using Android.Views;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.GeoBase;
using AldeVia.AndroidLibrary.Util;

namespace TransportTicketApp.Pages
{
    public abstract class FragmentRegistration : TransportTicketApp.Code.BaseFragment, ILocationRequiredHandler
    {
        /// <summary>
        /// Set on the first location request and never reset, so later requests show no further
        /// dialog.
        /// </summary>
        private bool _locationRequested;

        /// <summary>
        /// Subclasses return false to hide the confirm button; Invisible keeps its layout space.
        /// </summary>
        public virtual bool RequiresConfirmButton { get => true; }
        public RegistrationActivity RegistrationActivity { get; set; }

        public abstract void OnBtnConfirmedClick(object sender, System.EventArgs e);

        public override void OnResume()
        {
            // The cast yields null for any other host, which leaves the host's button and fragment
            // untouched.
            var registrationActivity = Activity as RegistrationActivity;
            if (registrationActivity != null)
            {
                registrationActivity.Fragment = this;
                registrationActivity.BtnConfirmRegistration.Visibility = RequiresConfirmButton ? ViewStates.Visible : ViewStates.Invisible;
            }

            base.OnResume();
        }

        public override void OnAttach(Context activity)
        {
            base.OnAttach(activity);
            // Null when the host activity is not a RegistrationActivity.
            RegistrationActivity = activity as RegistrationActivity;
        }

        protected Android.Views.ViewGroup _btnPicture;

        public ImagePropertyBehavior.Options GetImageOptions()
        {
            // Created on first call only, so the ActivityResult handler is attached once and later
            // calls reuse the same helper instead of stacking handlers.
            if (_imageHelperInstance == null)
            {
                _imageHelperInstance = new ImageHelper(Activity, new ImageHelper.Options { DestinationFolder = FolderPaths.TempUploadFolderPath });
                ActivityResult += (obj, e) =>
                {
                    _imageHelperInstance.HandleResponse(e.RequestCode, e.ResultCode, e.Data);
                };
            }

            // _btnPicture is never assigned here; a subclass must set it before this call, or
            // these FindViewById lookups throw.
            return new ImagePropertyBehavior.Options
            {
                Activity = Activity,
                BtnDeletePicture = _btnPicture.FindViewById(Resource.Id.btnDeletePicture),
                ButtonViewGroup = _btnPicture.FindViewById<ViewGroup>(Resource.Id.btnPicture),
                DocumentType = BrireZo.Mobile.Domain.DocumentType.License,
                ImageBorderRadius = Resources.GetDimension(Resource.Dimension.img_border_radius),
                ImageView = _btnPicture.FindViewById<Android.Widget.ImageView>(Resource.Id.img),
                ImageViewGroup = _btnPicture.FindViewById<Android.Views.ViewGroup>(Resource.Id.imgGroup),
                Resources = Resources,
                UploadImageNotification = new Code.TransportTicketUploadImageNotification(Activity),
                UploadPath = FolderPaths.RegistrationsUploadFolderPath,
                SaveState = SaveState,
                PermissionGranter = new RequestPermissionGranter(this),
                Fragment = this,
                FileSyncerDelegate = new Code.TransportTicketFileSyncerDelegate(Activity),
                ActivityResultInvoker = this,
                ImageHelper = _imageHelperInstance,
            };
        }

        private ImageHelper _imageHelperInstance;

        /// <summary>
        /// Use this method to set your state changes made on things that do not require the actitvity to do intervention.
        /// </summary>
        public virtual void SaveState() { }

        public void OnLocationRequired()
        {            
            if (_locationRequested) return;

            _locationRequested = true;
            // The dialog's handler does nothing, so closing it only dismisses the message.
            new DialogHelper(Activity).ShowMessageDialog(Resource.String.message_location_required, Resource.String.message_activate_location_required, (obj, e) => { });
        }
    }
}
