/*
 * Holds the app language in three places that ChangeLanguage keeps in step: a static cached value,
 * a code saved in default shared preferences under the package name, and the locale of the Context
 * it returns. LoadLanguage reads the saved code, falling back to the device locale, and applies
 * it; callers must use the returned Context, since from API 24 it is a new one.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Preferences;
using BrireZo.Mobile.Domain;
using Java.Util;

namespace AldeVia.AndroidLibrary
{
    public class LanguageManager
    {
        private static Language? _currentLanguage;

        public static Language CurrentLanguage
        {
            get
            {
                // Filled from the device's default locale only on a first read before any
                // ChangeLanguage call; after that the cached value is kept.
                if (!_currentLanguage.HasValue)
                    _currentLanguage = Locale.Default.ToLanguage();

                return _currentLanguage.Value;
            }
            private set => _currentLanguage = value;
        }

        public static Context LoadLanguage(Context context)
        {
            var language = LanguageManager.GetLanguage(context);
            return ChangeLanguage(context, language);
        }

        public static Context ChangeLanguage(Context context, Language language)
        {
            var langCode = language.GetCode();
            AccessContext.Language = langCode;
            _currentLanguage = language;
            SaveLanguage(context, langCode);

            var locale = CreateLocale(langCode);

            return Build.VERSION.SdkInt >= BuildVersionCodes.N
                ? ChangeForApi24(context, locale)
                : LanguageManager.ChangeForLegacy(context, locale);
        }

        private static Locale CreateLocale(string langCode)
        {
            // "pt_BR" becomes Locale("pt", "BR"); a code without an underscore gives an empty
            // country.
            string[] langCountryCode = langCode.Split('_');
            string lang = langCountryCode[0];
            string country = langCountryCode.Length > 1 ? langCountryCode[1] : string.Empty;

            return new Locale(lang, country);
        }

        private static Language GetLanguage(Context context)
        {
            var langCode = PreferenceManager.GetDefaultSharedPreferences(context)
                .GetString(context.PackageName, null);

            // A missing or empty saved entry falls back to CurrentLanguage.
            return string.IsNullOrEmpty(langCode)
                ? CurrentLanguage
                : LanguageExtensions.GetByCode(langCode);
        }

        private static void SaveLanguage(Context context, string langCode)
        {
            PreferenceManager.GetDefaultSharedPreferences(context)
                .Edit()
                .PutString(context.PackageName, langCode)
                .Apply();
        }

        private static Context ChangeForApi24(Context context, Locale locale)
        {
            Locale.Default = locale;

            var configuration = context.Resources.Configuration;
            configuration.SetLocale(locale);
            configuration.SetLayoutDirection(locale);

            // The given context is left as is; the caller gets a new context built from the
            // updated configuration.
            return context.CreateConfigurationContext(configuration);
        }

        private static Context ChangeForLegacy(Context context, Locale locale)
        {
            Locale.Default = locale;

            var resources = context.Resources;
            var configuration = resources.Configuration;
            configuration.Locale = locale;
            // Before API 24 the resources are updated in place and the same context is returned.
            resources.UpdateConfiguration(configuration, resources.DisplayMetrics);

            return context;
        }
    }
}
