// Device stand-in: NFC, the vibrator and text-to-speech, written from what the app calls.
using Android.App;
using Android.Content;

namespace Android.Nfc
{
    /// <summary>The device has no NFC chip: GetDefaultAdapter answers null, as Android does then.</summary>
    public partial class NfcAdapter : Java.Lang.Object
    {
        public const string ActionTagDiscovered = "android.nfc.action.TAG_DISCOVERED";
        public const string ExtraTag = "android.nfc.extra.TAG";

        NfcAdapter() { }

        public static NfcAdapter GetDefaultAdapter(Context context) => null;

        public bool IsEnabled => false;

        public void EnableForegroundDispatch(Activity activity, PendingIntent intent, IntentFilter[] filters, string[][] techLists) { }

        public void DisableForegroundDispatch(Activity activity) { }
    }

    public partial class Tag : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly byte[] _id;

        public byte[] GetId() => _id;
    }
}

namespace Android.OS
{
    /// <summary>The device's motor: it has nothing to show, so a vibration changes nothing.</summary>
    public partial class Vibrator : Java.Lang.Object
    {
        public void Vibrate(VibrationEffect vibe) { }

        public void Vibrate(long milliseconds) { }
    }

    public partial class VibrationEffect : Java.Lang.Object
    {
        public const int DefaultAmplitude = -1;

        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude) => new VibrationEffect();
    }
}

// Imported by the app without using a type of it; a namespace reaches other assemblies only with a type in it.
namespace Android.Speech.Tts
{
    public partial class TextToSpeech : Java.Lang.Object
    {
    }
}
