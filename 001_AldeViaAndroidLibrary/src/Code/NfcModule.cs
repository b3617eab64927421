/*
 * Reads NFC tag IDs while its activity is in the foreground. The constructor checks the adapter
 * and registers the module as a lifecycle observer, resume and pause switch foreground dispatch on
 * and off, and the activity must forward its new intents to OnNewIntent. A discovered tag is
 * handled only while Enabled is true: its ID is raised through NfcTagFound, and the device may
 * vibrate. NfcException records whether NFC is missing or switched off, so callers can react to
 * each case differently.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AldeVia.AndroidLibrary.Util;
using Java.Interop;
using System;

namespace AldeVia.AndroidLibrary.Code
{
    public class NfcException : Exception
    {
        public NfcExceptionType Type { get; set; }

        public NfcException(string message, NfcExceptionType type) : base(message)
        {
            Type = type;
        }
    }

    public class NfcModule : Java.Lang.Object, ILifecycleObserver
    {
        NfcAdapter _nfcAdapter;
        public Context Context { get; set; }

        public FragmentActivity Activity { get; }

        private Options _options;
        private IntentFilter[] _filters;
        private PendingIntent _pendingIntent;

        public NfcModule(Context context, Options options, IntentFilter[] filters = null, PendingIntent pendingIntent = null)
        {
            Context = context;
            // The context has to be a FragmentActivity, because its Lifecycle drives the
            // foreground dispatch.
            Activity = context as FragmentActivity ?? throw new ArgumentNullException("Context must be an FragmentActivity");
            _options = options;

            // By default only ACTION_TAG_DISCOVERED is dispatched, which is also the only action
            // OnNewIntent handles.
            _filters = filters ?? new IntentFilter[] { new IntentFilter(NfcAdapter.ActionTagDiscovered) };
            // SingleTop relaunches the same activity so the tag arrives through OnNewIntent and no
            // new instance is created. Mutable, as the system adds the tag to the intent.
            _pendingIntent = pendingIntent ?? PendingIntent.GetActivity(context, 0, new Intent(context, Activity.GetType()).AddFlags(ActivityFlags.SingleTop), PendingIntentFlags.Mutable);

            Init();
        }

        public virtual event EventHandler<string> NfcTagFound;
        /// <summary>
        /// Only gates OnNewIntent; foreground dispatch runs whenever the activity is resumed,
        /// whatever this value is.
        /// </summary>
        public bool Enabled { get; set; }

        private void Init()
        {
            _nfcAdapter = NfcAdapter.GetDefaultAdapter(Context);

            // Both checks run before the observer is registered, so a constructor that throws here
            // leaves nothing attached to the lifecycle.
            if (_nfcAdapter == null)
            {
                throw new NfcException("There is no NFC on this device.", NfcExceptionType.NfcMissing);
            }

            if (!_nfcAdapter.IsEnabled)
            {
                throw new NfcException("Nfc is disabled on this device.", NfcExceptionType.NfcDisabled);
            }

            // Removing first keeps a repeated Init from registering the same observer twice.
            Activity.Lifecycle.RemoveObserver(this);
            Activity.Lifecycle.AddObserver(this);
        }

        /// <summary>
        /// Returns true for any tag-discovered intent, whether it was handled or not, so the caller
        /// can tell it was an NFC intent; other actions return false.
        /// </summary>
        public bool OnNewIntent(Intent intent)
        {
            if (intent.Action == NfcAdapter.ActionTagDiscovered)
            {
                if (Enabled)
                {
                    // Enabled is off while the tag is handled; with DisableAfterScan set it stays
                    // off afterwards, so later tags are ignored until the caller turns it on
                    // again.
                    Enabled = false;
                    CheckTag(intent.GetParcelableExtra(NfcAdapter.ExtraTag) as Tag);

                    if (!_options.DisableAfterScan)
                    {
                        Enabled = true;
                    }
                }

                return true;
            }
            return false;
        }

        private void CheckTag(Tag tag)
        {
            var data = tag.GetId().GetString();

            // Vibrates for 500 ms only when the options ask for it and the Vibrate permission is
            // granted; API 26 and later need a VibrationEffect, while older versions take the
            // duration alone.
            if (_options.VibrateOnScan && PermissionHelper.HasPermission(Activity, Manifest.Permission.Vibrate))
            {
                Activity?.RunOnUiThread(() =>
                {
                    Vibrator v = (Vibrator)Context.GetSystemService(Context.VibratorService);

                    if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                    {
                        v.Vibrate(VibrationEffect.CreateOneShot(500, VibrationEffect.DefaultAmplitude));
                    }
                    else
                    {
                        v.Vibrate(500);
                    }
                });
            }

            NfcTagFound?.Invoke(this, data);
        }

        public class Options
        {
            public bool VibrateOnScan { get; set; }
            public bool DisableAfterScan { get; set; }
        }

        [Export, Lifecycle.Event.OnResume]
        public void OnResume()
        {
            Activate();
        }

        [Export, Lifecycle.Event.OnPause]
        public void OnPause()
        {
            DeActivate();
        }

        bool _activated;

        private void Activate()
        {
            // The flag keeps dispatch from being enabled twice when resume events repeat, and
            // DeActivate likewise disables it only after an enable.
            if (!_activated)
            {
                _nfcAdapter?.EnableForegroundDispatch(Activity, _pendingIntent, _filters, null);
            }

            _activated = true;
        }

        private void DeActivate()
        {
            if (_activated)
            {
                _nfcAdapter?.DisableForegroundDispatch(Activity);
            }

            _activated = false;
        }
    }
}
