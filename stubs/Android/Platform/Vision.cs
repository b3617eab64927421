// Device stand-in: Play Services Vision (barcode detector, camera source), written from what the app calls.
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Gms.Vision
{
    public enum CameraFacing { Back = 0 }

    public abstract partial class Detector : Java.Lang.Object
    {
        internal IProcessor Processor;

        public void SetProcessor(IProcessor processor) => Processor = processor;

        public interface IProcessor
        {
            void ReceiveDetections(Detections detections);
            void Release();
        }

        public partial class Detections : Java.Lang.Object
        {
            internal Detections(SparseArray detectedItems)
            {
                DetectedItems = detectedItems;
            }

            public SparseArray DetectedItems { get; }
        }
    }

    /// <summary>The device's camera: while a source runs, what the camera "sees" (the scan command) goes to its detector.</summary>
    public partial class CameraSource : Java.Lang.Object
    {
        static readonly List<CameraSource> Running = new List<CameraSource>();
        readonly Detector _detector;

        CameraSource(Detector detector)
        {
            _detector = detector;
        }

        public CameraSource Start(ISurfaceHolder surfaceHolder)
        {
            if (Device.Device.Permissions.Check(Android.Manifest.Permission.Camera) != Android.Content.PM.Permission.Granted)
                throw new System.Security.SecurityException("Camera permission is required.");
            lock (Running)
            {
                if (!Running.Contains(this))
                    Running.Add(this);
            }
            return this;
        }

        public void Stop()
        {
            lock (Running)
                Running.Remove(this);
        }

        /// <summary>Stops the camera; it and its detector are not used again.</summary>
        public void Release() => Stop();

        internal static void StopAll()
        {
            lock (Running)
                Running.Clear();
        }

        /// <summary>Shows the text to the running cameras; their detectors' processors get it on the detector thread. False when no camera runs.</summary>
        internal static bool See(string text)
        {
            List<CameraSource> running;
            lock (Running)
                running = new List<CameraSource>(Running);
            foreach (var source in running)
            {
                var items = new SparseArray();
                // The barcode here carries only RawValue, whereas Play Services also fills the
                // display value, format and corner points of a barcode it detects.
                items.Put(0, new Barcodes.Barcode { RawValue = text });
                var thread = new Thread(() => source._detector.Processor?.ReceiveDetections(new Detector.Detections(items))) { Name = "detector" };
                thread.Start();
                thread.Join();
            }
            return running.Count > 0;
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly Detector _detector;

            public Builder(Context context, Detector detector)
            {
                _detector = detector;
            }

            public Builder SetFacing(CameraFacing facing) => this;

            public Builder SetAutoFocusEnabled(bool autoFocusEnabled) => this;

            public CameraSource Build() => new CameraSource(_detector);
        }
    }
}

namespace Android.Gms.Vision.Barcodes
{
    public partial class Barcode : Java.Lang.Object
    {
        public string RawValue { get; set; }
    }

    public partial class BarcodeDetector : Detector
    {
        public partial class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }

            public BarcodeDetector Build() => new BarcodeDetector();
        }
    }
}

namespace Android.Util
{
    public partial class SparseArray : Java.Lang.Object
    {
        readonly SortedList<int, Java.Lang.Object> _items = new SortedList<int, Java.Lang.Object>();

        public void Put(int key, Java.Lang.Object value) => _items[key] = value;

        public int Size() => _items.Count;

        public Java.Lang.Object ValueAt(int index) => _items.Values[index];
    }
}
