/*
 * Starts camera or gallery requests for a host activity or fragment, then turns the returned image
 * into a resized, rotated JPEG file. A camera launch first creates a temp file and stores its path
 * in shared preferences, and the camera writes into that file. HandleResponse must be given the
 * host's result; it picks a CameraImageManipulator or GalleryImageManipulator by request code. The
 * image is written to a new destination file, Result is set and Subscribers are notified. The
 * camera temp file is deleted afterwards, whether the request succeeded, failed or was cancelled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using BrireZo.Mobile.Domain;
using Java.IO;
using File = Java.IO.File;
using Fragment = AndroidX.Fragment.App.Fragment;
using Result = Android.App.Result;
using Uri = Android.Net.Uri;

namespace AldeVia.AndroidLibrary.Util
{
    public class ImageHelper
    {
        public Options ImageOptions { get; set; }
        public ImageFile Result { get; set; }
        /// <summary>
        /// Stays false after a failed or cancelled request, and after a successful one if no bitmap
        /// or file came out.
        /// </summary>
        public bool HasResult => Result != null;

        /// <summary>
        /// Each subscriber is called only after Result has been set, so it can read Result and
        /// GetUrl.
        /// </summary>
        public List<IImageResultCallback> Subscribers { get; private set; } = new List<IImageResultCallback>();


        public class Options
        {
            public string DestinationFolder { get; set; }
            /// <summary>
            /// Together with MaxWidth this sets the box PrepareResize fits images into; setting
            /// either to zero or less turns resizing off.
            /// </summary>
            public float MaxHeight { get; set; } = 1080;
            public float MaxWidth { get; set; } = 1920;
            public string ImagePrefix { get; set; } = "Image";
            public bool CorrectRotation { get; set; } = true;
        }

        public class ImageFile
        {
            public File File { get; set; }
            public Bitmap Bitmap { get; set; }
        }

        /// <summary>
        /// These codes tell HandleResponse which launch a result belongs to, so they must not clash
        /// with the host's own request codes.
        /// </summary>
        private int _CAMERA_REQUEST_CODE = 5000;
        private int _GALLERY_REQUEST_CODE = 5001;
        /// <summary>
        /// Set by PrepareCameraIntent; after the host is recreated it is null until HandleResponse
        /// restores it from preferences.
        /// </summary>
        private File _tempFile;
        /// <summary>
        /// The preference that keeps the camera's temp file, for a host recreated while the camera
        /// app is open.
        /// </summary>
        private const string TempFileKey = "ImageHelper.TempFile";

        protected Context Context;

        public ImageHelper(Context applicationContext, Options options = null)
        {
            Context = applicationContext;
            ImageOptions = options ?? new Options();
            Result = null;
        }

        private File CreateTempFile()
        {
            // The file lies in the app's external "images" folder, which must be a path the
            // FileProvider below serves, or GetUriForFile throws.
            return File.CreateTempFile("TEMP_", ".jpg", Context.GetExternalFilesDir("images"));
        }

        private Uri CreateUriFromProvider(File tempFile)
        {
            // The authority must equal the package name plus ".provider".
            return FileProvider.GetUriForFile(Context, Context.PackageName + ".provider", tempFile);
        }

        public string GetUrl()
        {
            // Null while there is no result.
            return Result?.File.AbsolutePath;
        }

        public void TakePicture(Activity activity)
        {
            Intent intent = PrepareCameraIntent();
            activity.StartActivityForResult(intent, _CAMERA_REQUEST_CODE);
        }

        public void TakePicture(Fragment fragment)
        {
            Intent intent = PrepareCameraIntent();
            fragment.StartActivityForResult(intent, _CAMERA_REQUEST_CODE);
        }

        public void GetFromGallery(Fragment fragment)
        {
            Intent intent = PrepareGalleryIntent(fragment.Context);
            fragment.StartActivityForResult(intent, _GALLERY_REQUEST_CODE);
        }

        private Intent PrepareGalleryIntent(Context context)
        {
            // GET_CONTENT is the chooser's main intent, and a MediaStore pick is offered as an
            // extra initial choice. Both are limited to image MIME types.
            Intent fileIntent = new Intent(Intent.ActionGetContent);
            fileIntent.SetType("image/*");

            Intent galleryIntent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            galleryIntent.SetType("image/*");

            Intent chooseIntent = Intent.CreateChooser(fileIntent, context.GetString(Resource.String.SelectImage));
            chooseIntent.PutExtra(Intent.ExtraInitialIntents, new IParcelable[] {galleryIntent});
            return chooseIntent;
        }

        /// <summary>
        /// The temp file is created before launching and its path stored, so it survives until
        /// HandleResponse, in this helper or in the one of a recreated host; only one camera
        /// request can be pending, since a new call overwrites _tempFile.
        /// </summary>
        private Intent PrepareCameraIntent()
        {
            Intent intent = null;
            _tempFile = CreateTempFile();
            if (_tempFile != null)
            {
                // Commit writes synchronously, so the path is stored before the camera app is
                // opened.
                PreferenceManager.GetDefaultSharedPreferences(Context).Edit().PutString(TempFileKey, _tempFile.AbsolutePath).Commit();
                intent = new Intent(MediaStore.ActionImageCapture);
                // If no camera app resolves, the intent is returned without an output URI.
                if (intent.ResolveActivity(Context.PackageManager) != null)
                {
                    Uri photoUri = CreateUriFromProvider(_tempFile);
                    intent.PutExtra(MediaStore.ExtraOutput, photoUri);
                }
            }

            return intent;
        }

        public bool HandleResponse(int requestCode, Result resultCode, Intent data)
        {
            bool handled = true;
            // A recreated host has a fresh helper with no _tempFile, so the path saved at launch
            // is read back.
            if (requestCode == _CAMERA_REQUEST_CODE && _tempFile == null && PreferenceManager.GetDefaultSharedPreferences(Context).GetString(TempFileKey, null) is string tempFilePath)
                _tempFile = new File(tempFilePath);
            if ((requestCode == _CAMERA_REQUEST_CODE && resultCode == Android.App.Result.Ok) ||
                (requestCode == _GALLERY_REQUEST_CODE && resultCode == Android.App.Result.Ok))
            {
                File destinationFile = null;
                try
                {
                    ImageManipulator manipulator;
                    if (requestCode == _CAMERA_REQUEST_CODE)
                    {
                        manipulator = new CameraImageManipulator(Context, _tempFile.AbsolutePath, ImageOptions);
                    }
                    else
                    {
                        // Gallery results pass the content URI string as the path, which
                        // GalleryImageManipulator opens through the content resolver.
                        manipulator = new GalleryImageManipulator(Context, data?.Data?.ToString(), ImageOptions);
                    }

                    destinationFile = CreateDestinationFile();
                    var bitmap = manipulator.ManipulateBitmap(destinationFile);
                    // A null bitmap, meaning the source could not be decoded, sets no Result and
                    // notifies no subscriber, yet the request still counts as handled.
                    if (bitmap != null && destinationFile != null && destinationFile.Exists())
                    {
                        Result = new ImageFile() {Bitmap = bitmap, File = destinationFile};
                        Subscribers.ForEach(m => m.OnResultReceived());
                    }
                }
                catch (Exception)
                {
                    // On any failure the partly written destination file is deleted and Result
                    // cleared before the exception is rethrown to the caller.
                    if (destinationFile != null && destinationFile.Exists())
                    {
                        destinationFile.Delete();
                    }

                    if (Result != null)
                    {
                        Result = null;
                    }

                    throw;
                }
                finally
                {
                    if (requestCode == _CAMERA_REQUEST_CODE && _tempFile != null && _tempFile.Exists())
                    {
                        _tempFile.Delete();
                    }
                }
            }
            else if ((requestCode == _CAMERA_REQUEST_CODE || requestCode == _GALLERY_REQUEST_CODE) && resultCode == Android.App.Result.Canceled)
            {
                if (requestCode == _CAMERA_REQUEST_CODE && _tempFile != null && _tempFile.Exists())
                {
                    _tempFile.Delete();
                }
            }
            else
            {
                // Returning false tells the host this result belongs to another request of its
                // own.
                handled = false;
            }

            return handled;
        }

        private File CreateDestinationFile()
        {
            var destinationFolder = !string.IsNullOrEmpty(ImageOptions.DestinationFolder)
                ? new File(ImageOptions.DestinationFolder)
                : Context.GetExternalFilesDir("images");
            // The name is the prefix, "_", and a 14-digit yyyyMMddHHmmss stamp. Two images made in
            // the same second get the same name, and the second overwrites the first.
            var file = new File(destinationFolder, ImageOptions.ImagePrefix + "_" +
                                                   DateTime.UtcNow.UtcAsOffset().ToString("yyyyMMddHHmmss") +
                                                   ".jpg");
            // Missing parent folders are created first, so a custom DestinationFolder need not
            // exist yet.
            if (!file.Exists())
            {
                file.ParentFile.Mkdirs();
                file.CreateNewFile();
            }

            return file;
        }
    }
}
