/*
 * Supported languages, each tagged with a locale code through LanguageCode.
 */
namespace AldeVia.AndroidLibrary
{
    public enum Language
    {
        [LanguageCode("en")]
        English,

        [LanguageCode("nl_BE")]
        Dutch,

        [LanguageCode("fr_FR")]
        French,

        [LanguageCode("pl_PL")]
        Polish
    }
}
