/*
 * Lets a form field be filled with a camera picture that is uploaded once its model is saved. A
 * tap on the button group saves state, checks camera and then storage permission, and either asks
 * for the missing one or starts a picture through ImageHelper; PermissionGranter_PermissionGranted
 * resumes that chain for this field's own requests. OnResultReceived swaps the button group for
 * the image group showing the rounded bitmap, and the delete button swaps them back. OnModelSaved
 * uploads the picture file through FileSyncer with this behavior as listener, and UploadCompleted
 * stores the returned Document.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.Core.Graphics.Drawable;
using BrireZo.Mobile.Domain;
using System.Threading.Tasks;
using Android.App;
using System.Linq;
using Android.Content.PM;
using Android.Util;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.Util;
using System.IO;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class ImagePropertyBehavior : IPropertyBehavior, IImageResultCallback, IAndroidViewProperty, IUploadListener<Document>
    {
        public IPropertiesContainer PropertiesContainer { get; set; }
        public Document Document { get; set; }
        public ImageHelper ImageHelper { get; set; }
        public string UploadPath { get; set; }
        public DocumentType DocumentType { get; set; }
        public Activity Context { get; set; }
        public Fragment Fragment { get; set; }
        public DialogHelper DialogHelper { get; set; }
        public View View { get { return ImageView; } }

        public ImageView ImageView { get; set; }
        public View BtnDeletePicture { get; set; }
        public float ImageBorderRadius { get; set; }
        public ViewGroup ButtonViewGroup { get; set; }
        public ViewGroup ImageViewGroup { get; set; }
        public Resources Resources { get; set; }
        public UploadImageNotification UploadImageNotification { get; set; }

        public IPermissionGranter PermissionGranter { get; set; }
        public System.Action SaveState { get; set; }
        public IFileSyncerDelegate FileSyncerDelegate { get; set; }

        public bool IsValid { get; set; } = true;

        /// <summary>
        /// Set while this field's own permission requests are answered, so that only those answers
        /// open the camera.
        /// </summary>
        private bool _permissionRequested;

        public class Options
        {
            public Activity Activity { get; set; }
            public Fragment Fragment { get; set; }
            public string UploadPath { get; set; }
            public DocumentType DocumentType { get; set; }
            public ImageView ImageView { get; set; }
            public ViewGroup ButtonViewGroup { get; set; }
            public ViewGroup ImageViewGroup { get; set; }
            public Resources Resources { get; set; }
            public IPermissionGranter PermissionGranter { get; set; }
            public System.Action SaveState { get; set; }
            public IFileSyncerDelegate FileSyncerDelegate { get; set; }
            public IActivityResultInvoker ActivityResultInvoker { get; set; }
            public ImageHelper ImageHelper { get; set; }
            public View BtnDeletePicture { get; set; }
            public UploadImageNotification UploadImageNotification { get; set; }

            public float ImageBorderRadius { get; set; }
        }

        /// <summary>
        /// The constructor dereferences ImageHelper, ButtonViewGroup and PermissionGranter, so
        /// these options must be set, while the delete button is optional and is only wired when
        /// present. Joining ImageHelper's subscribers registers this behavior there as an image
        /// result callback.
        /// </summary>
        public ImagePropertyBehavior(Options options)
        {
            ImageHelper = options.ImageHelper;
            ImageHelper.Subscribers.Add(this);

            UploadPath = options.UploadPath;
            DocumentType = options.DocumentType;
            DialogHelper = new DialogHelper(options.Activity);
            Context = options.Activity;
            Fragment = options.Fragment;
            ImageView = options.ImageView;
            BtnDeletePicture = options.BtnDeletePicture;
            ImageBorderRadius = options.ImageBorderRadius;
            Resources = options.Resources;

            if (BtnDeletePicture != null)
            {
                BtnDeletePicture.Click += BtnDeletePicture_Click;
            }

            ButtonViewGroup = options.ButtonViewGroup;
            ButtonViewGroup.Click += ButtonViewGroup_Click;

            ImageViewGroup = options.ImageViewGroup;
            UploadImageNotification = options.UploadImageNotification;

            PermissionGranter = options.PermissionGranter;
            PermissionGranter.PermissionGranted += PermissionGranter_PermissionGranted;

            SaveState = options.SaveState;
            FileSyncerDelegate = options.FileSyncerDelegate;
        }

        private void PermissionGranter_PermissionGranted(object sender, PermissionGranterEventArgs e)
        {
            if (!_permissionRequested)
            {
                return;
            }

            // Any denial clears the flag and ends the chain, so later answers are ignored until
            // the next tap.
            if (e.GrantResults.Any(m => m == Permission.Denied))
            {
                _permissionRequested = false;
                return;
            }


            // If the camera was granted but storage is still missing, storage is requested next
            // and the flag stays set, so that answer also comes back here. Example: a tap with
            // neither permission held asks for the camera, the camera grant asks for storage, and
            // the storage grant opens the camera.
            if (!PermissionHelper.HasPermission(Context, Android.Manifest.Permission.WriteExternalStorage))
            {
                PermissionGranter.PermissionRequested(Android.Manifest.Permission.WriteExternalStorage);
                return;
            }

            _permissionRequested = false;

            // If the camera is still not held at this point, nothing is started and the flag is
            // already cleared.
            if (PermissionHelper.HasPermission(Context, Android.Manifest.Permission.Camera))
            {
                if (Fragment != null)
                {
                    ImageHelper.TakePicture(Fragment);
                }
                else
                {
                    ImageHelper.TakePicture(Context);
                }
            }
        }

        /// <summary>
        /// Image fields carry no validation, so error calls do nothing and IsValid stays true.
        /// </summary>
        public void ClearErrors()
        {
        }

        public void DisplayError(string error)
        {
        }

        /// <summary>
        /// Get returns the Document supplied by Set or by the upload callback, not the captured
        /// picture, and stays null until one of these provides a Document.
        /// </summary>
        public object Get()
        {
            return Document;
        }

        public void OnLoadingChanged(bool isLoading)
        {
        }

        public void Set(object value)
        {
            // A null value clears the Document and redraws, but OnResultReceived only changes the
            // view while ImageHelper still holds a result, so a picture taken earlier stays shown.
            // Values of any other type are ignored.
            if (value == null)
            {
                Document = null;
                OnResultReceived();
                return;
            }

            if (value is Document doc)
            {
                Document = doc;
            }
        }

        private void BtnDeletePicture_Click(object sender, System.EventArgs e)
        {
            ImageViewGroup.Visibility = ViewStates.Gone;
            ButtonViewGroup.Visibility = ViewStates.Visible;
            // With the result cleared, a later OnModelSaved has nothing to upload; the stored
            // Document is left as it is.
            ImageHelper.Result = null;
        }

        public void OnResultReceived()
        {
            if (ImageHelper.HasResult)
            {
                ButtonViewGroup.Visibility = ViewStates.Gone;

                ImageViewGroup.Visibility = ViewStates.Visible;

                RoundedBitmapDrawable drawable = RoundedBitmapDrawableFactory.Create(Resources, ImageHelper.Result.Bitmap);
                drawable.CornerRadius = ImageBorderRadius;


                ImageView.SetImageDrawable(drawable);
            }
        }

        public void UploadStarted()
        {
            UploadImageNotification?.ShowNotificationStart();
        }

        public void UploadCompleted(Document result)
        {
            // A null result is shown as a failed upload, and passing null on to Set clears the
            // Document.
            UploadImageNotification?.ShowNotificationStop(result != null);
            Set(result);
        }

        private void ButtonViewGroup_Click(object sender, System.EventArgs e)
        {
            // SaveState runs on every tap, before any permission request or camera launch.
            SaveState.Invoke();

            // The camera is asked for first; setting the flag marks the coming answer as this
            // field's own, and the permission handler then asks for storage if needed.
            if (!PermissionHelper.HasPermission(Context, Android.Manifest.Permission.Camera))
            {
                _permissionRequested = true;
                PermissionGranter.PermissionRequested(Android.Manifest.Permission.Camera);
                return;
            }

            if (!PermissionHelper.HasPermission(Context, Android.Manifest.Permission.WriteExternalStorage))
            {
                _permissionRequested = true;
                PermissionGranter.PermissionRequested(Android.Manifest.Permission.WriteExternalStorage);
                return;
            }

            if (Fragment != null)
            {
                ImageHelper.TakePicture(Fragment);
            }
            else
            {
                ImageHelper.TakePicture(Context);
            }
        }

        public void OnModelSaved(System.Guid id)
        {
            // Nothing is uploaded unless a picture is held and its file still exists.
            if (ImageHelper.HasResult && ImageHelper.Result.File.Exists())
            {
                try
                {
                    var result = ImageHelper.Result;
                    var sourceFilePath = result.File.AbsolutePath;
                    // The file keeps its name under UploadPath: a result file img1.jpg with
                    // UploadPath photos gives photos/img1.jpg.
                    var targetPath = System.IO.Path.Combine(UploadPath, result.File.Name);

                    // The upload is fire-and-forget on a background thread, so this try/catch only
                    // sees errors raised before the task starts; one during the upload is logged
                    // inside the task and shown as a failed upload.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            // FileSyncer is a shared instance and is initialized with this field's
                            // delegate before every upload. The request carries the saved model's
                            // id, the DocumentType and the current Document's id, or null when
                            // none is held, and this behavior is passed as the upload listener.
                            FileSyncer.Instance.Initialize(FileSyncerDelegate);

                            var uploadRequest = await FileSyncer.Instance.CreateUploadRequest(sourceFilePath, targetPath, id, DocumentType, Document?.Id);
                            await FileSyncer.Instance.UploadFile(uploadRequest, this);
                        }
                        catch (System.Exception ex)
                        {
                            AccessContext.Logger.LogException(ex);
                            UploadImageNotification?.ShowNotificationStop(false);
                        }
                    });
                }
                catch (System.Exception ex)
                {
                    AccessContext.Logger.LogException(ex);
                }
            }
        }
    }
}
