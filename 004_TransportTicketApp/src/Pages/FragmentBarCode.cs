/*
 * Shows a back-camera preview and reads barcodes from it, passing the first raw value to the
 * hosting activity and then leaving the screen. The view setup wires the detector to this object
 * and the surface callbacks to the camera, so the camera starts once the surface exists and stops
 * when it is destroyed. When camera or storage permission is missing, both are requested, and the
 * permission answer either starts the camera or backs out.
 */
using System;
using System.Linq;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AldeVia.AndroidLibrary.Util;
using BrireZo.Mobile.Domain;
using Java.Lang;
using Xamarin.Essentials;

namespace TransportTicketApp.Pages
{
   public class FragmentBarCode : FragmentRegistration, ISurfaceHolderCallback, Detector.IProcessor
   {
      SurfaceView _surfaceView;
      CameraSource _cameraSource;
      /// <summary>
      /// Set by the first barcode read; the frames that follow until the screen has gone are let go.
      /// </summary>
      bool _barCodeReceived;

      public override bool RequiresConfirmButton => false;

      public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
      {
         base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
         // Request code 0 is the one StartCamera passes when it asks for camera and storage
         // permission.
         if (requestCode == 0)
         {
            if (permissions.Any(m => m == Android.Manifest.Permission.Camera))
            {
               // Leaving the screen when a permission is refused avoids showing a blank preview
               // with no way to scan, and asking again without end.
               if (grantResults.All(m => m == Android.Content.PM.Permission.Granted))
               {
                  StartCamera();
               }
               else
               {
                  Activity.OnBackPressed();
               }
            }
         }
      }

      public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
      {
         var rootview = LayoutInflater.Inflate(Resource.Layout.Fragment_BarCode, container, false);

         var barcodeDetector = new BarcodeDetector.Builder(Context).Build();
         // Every frame the detector processes is delivered to ReceiveDetections on this instance.
         barcodeDetector.SetProcessor(this);

         _cameraSource = new CameraSource.Builder(Context, barcodeDetector)
             .SetFacing(CameraFacing.Back)
             .SetAutoFocusEnabled(true)
             .Build();

         _surfaceView = rootview.FindViewById<SurfaceView>(Resource.Id.surface_view);
         // SurfaceCreated starts the camera, so the preview only begins once the holder it draws
         // into exists.
         _surfaceView.Holder.AddCallback(this);
         _surfaceView.Visibility = ViewStates.Visible;

         return rootview;
      }

      public void ReceiveDetections(Detector.Detections detections)
      {
         // Only the first detected barcode is used; any others in the same frame, or in later
         // frames, are ignored.
         if (!_barCodeReceived && detections.DetectedItems.Size() > 0)
         {
            _barCodeReceived = true;
            var barcode = (Barcode)detections.DetectedItems.ValueAt(0);
            var rawValue = barcode.RawValue;
            // The value is passed on only when the activity implements IBarCodeCallback; otherwise
            // it is dropped, but the screen still closes.
            if (Activity is IBarCodeCallback t)
               t.OnBarCodeReceived(rawValue);

            // Activity is read inside the posted action, where it may already be null if the
            // fragment has detached, hence the null check.
            RunOnUiThread(() => Activity?.OnBackPressed());
         }
      }

      public void Release()
      {
      }

      public override void OnDestroyView()
      {
         // Releasing the camera source also releases its barcode detector; OnCreateView builds new ones.
         _cameraSource?.Release();
         base.OnDestroyView();
      }

      public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height)
      {
         return;
      }

      public void SurfaceCreated(ISurfaceHolder holder)
      {
         StartCamera();
      }

      public void SurfaceDestroyed(ISurfaceHolder holder)
      {
         // Stopping rather than releasing leaves the source usable, so a recreated surface can
         // start it again through SurfaceCreated.
         _cameraSource?.Stop();
      }

      void StartCamera()
      {
         // Both permissions must already be granted; if either is missing, both are requested
         // together and the answer arrives in OnRequestPermissionsResult.
         if (AldeVia.AndroidLibrary.Util.PermissionHelper.HasPermission(Activity, Android.Manifest.Permission.Camera) &&
             AldeVia.AndroidLibrary.Util.PermissionHelper.HasPermission(Activity, Android.Manifest.Permission.WriteExternalStorage))
         {
            try
            {
               // Start is posted to the UI thread and given the surface's current holder.
               Activity.RunOnUiThread(() => _cameraSource?.Start(_surfaceView?.Holder));
            }
            catch (System.Exception ex)
            {
               AccessContext.Logger.LogException(Throwable.FromException(ex));
               Activity.OnBackPressed();
            }
         }
         else
         {
            RequestPermissions(
               new[]
               {
                  Android.Manifest.Permission.Camera,
                  Android.Manifest.Permission.WriteExternalStorage
               }, 0
            );
         }
      }

      public override void OnBtnConfirmedClick(object sender, EventArgs e)
      {
         // RequiresConfirmButton is false, so this screen shows no confirm button, and a call
         // reaching this handler throws.
         throw new InvalidOperationException();
      }
   }
}
