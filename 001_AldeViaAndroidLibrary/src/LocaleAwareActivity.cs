/*
 * Activity base that attaches its base context with the saved language applied and remembers that
 * language.
 */
using Android.Content;
using AndroidX.AppCompat.App;

namespace AldeVia.AndroidLibrary
{
    public class LocaleAwareActivity : AppCompatActivity
    {
        private Language? _currentLanguage;
        
        protected override void AttachBaseContext(Context @base)
        {
            base.AttachBaseContext(LanguageManager.LoadLanguage(@base));
            _currentLanguage = LanguageManager.CurrentLanguage;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Recreates when the process-wide language was changed while this activity was not in
            // front.
            if (_currentLanguage != LanguageManager.CurrentLanguage)
                Recreate();
        }
    }
}
