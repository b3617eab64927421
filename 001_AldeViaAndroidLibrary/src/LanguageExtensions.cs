/*
 * Maps Language enum values to and from language code strings, where each member's code comes from
 * its LanguageCodeAttribute, and resolves a Java Locale through its language part.
 */
using System;
using System.Linq;
using Java.Util;

namespace AldeVia.AndroidLibrary
{
    public static class LanguageExtensions
    {
        internal static Language GetByCode(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode)) 
                return Language.English;

            // Only the part before any underscore is compared on both sides, so "pt_BR" matches
            // the first declared member whose code starts with "pt"; no match gives
            // default(Language), the value zero.
            var langCode = languageCode.Split('_')[0].ToLowerInvariant();
            return EnumExtensions.GetValues<Language>().ToList()
                .FirstOrDefault(x => x.GetCode().Split('_')[0].Equals(langCode, StringComparison.InvariantCultureIgnoreCase));
        }

        public static Language ToLanguage(this Locale locale)
        {
            return GetByCode(locale.Language);
        }

        public static string GetCode(this Language lang)
        {
            return lang.GetCustomAttribute<LanguageCodeAttribute>().Code;
        }
    }
}
