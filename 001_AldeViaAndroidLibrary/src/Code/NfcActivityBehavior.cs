/*
 * Lets an activity use NfcModule without handling device errors itself. Start, which OnResume
 * calls, creates the module and records an NfcException instead of throwing it; new intents are
 * passed on to the module, and found tags are raised again through NfcTagFound. An Enabled value
 * set before the module exists, while no exception is recorded, is kept and applied when Start
 * creates the module. Turning Enabled on while an exception is recorded shows a dialog instead: a
 * notice when NFC is missing, or an offer to open the NFC settings when it is switched off.
 */
using Android.App;
using Android.Content;
using AldeVia.AndroidLibrary.Util;
using System;

namespace AldeVia.AndroidLibrary.Code
{
    public class NfcActivityBehavior
    {
        public NfcModule.Options Options { get; set; }
        public Activity Activity { get; set; }
        private Type TranslationArray { get; set; }

        bool _enableOnStart;
        public bool Enabled
        {
            get
            {
                // Before a module exists, this reports the value that Start will apply.
                return NfcModule?.Enabled ?? _enableOnStart;
            }
            set
            {
                // In this branch the requested value is not stored, so a later Start uses whatever
                // _enableOnStart held before.
                if (value && Exception != null)
                {
                    string title = Activity.GetString(Resource.String.NFC);
                    // The dialog text is the translation of the exception type, looked up through
                    // the translation array type given to the constructor.
                    string text = EnumTranslator.GetInstance(Activity, TranslationArray).GetTranslation(Exception.Type);
                    DialogHelper helper = new DialogHelper(Activity);

                    if (Exception.Type == NfcExceptionType.NfcMissing)
                    {
                        helper.ShowMessageWithDontShowOptionDialog(title, text);
                    }
                    else if (Exception.Type == NfcExceptionType.NfcDisabled)
                    {
                        text = text + System.Environment.NewLine + Activity.GetString(Resource.String.OpenSettings);
                        helper.ShowYesNoDialog(title, text, (x, args) =>
                        {
                            Intent intent = new Intent(Android.Provider.Settings.ActionNfcSettings);
                            Activity.StartActivity(intent);
                        }, null, true);
                    }
                }
                else
                {
                    if (NfcModule != null)
                    {
                        NfcModule.Enabled = value;
                    }
                    else
                    {
                        _enableOnStart = value;
                    }
                }
            }
        }

        NfcModule NfcModule { get; set; }
        public NfcException Exception { get; set; }
        public event EventHandler<string> NfcTagFound;

        public NfcActivityBehavior(Activity activity, NfcModule.Options options, Type translationArray)
        {
            Options = options ?? throw new ArgumentNullException(nameof(options));
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
            TranslationArray = translationArray ?? throw new ArgumentNullException(nameof(translationArray));
        }

        public void OnResume()
        {
            Start();
        }

        public void OnNewIntent(Intent intent)
        {
            NfcModule?.OnNewIntent(intent);
        }

        public void Start()
        {
            try
            {
                if (NfcModule == null)
                {
                    // A missing NFC chip stops all later attempts, while a disabled adapter is
                    // retried on each resume, so the module appears once the user has turned NFC
                    // on, for example through the settings dialog.
                    if (Exception == null || Exception.Type == NfcExceptionType.NfcDisabled)
                    {
                        Exception = null;
                        NfcModule = new NfcModule(Activity, Options);
                        NfcModule.NfcTagFound += NfcModule_NfcTagFound;
                        NfcModule.Enabled = _enableOnStart;
                    }
                }
            }
            catch (NfcException nfcException)
            {
                Exception = nfcException;
            }
        }

        private void NfcModule_NfcTagFound(object sender, string e)
        {
            NfcTagFound?.Invoke(sender, e);
        }
    }
}
