/*
 * Tells whether any key's text before its first dot equals enumType, so "Color.Red" matches
 * "Color".
 */
using System.Collections.Generic;
using System.Linq;

namespace AldeVia.AndroidLibrary.Util
{
    public static class DictionaryExtensions
    {
        public static bool ContainsEnum(this Dictionary<string, string> dictionary, string enumType)
        {
            return dictionary.Any(value => value.Key.Split('.')[0].Equals(enumType));
        }
    }
}
