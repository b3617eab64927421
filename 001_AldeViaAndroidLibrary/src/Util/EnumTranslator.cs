/*
 * Looks up display strings for enum values in Android string arrays and caches them in one
 * dictionary keyed "Type.Value". GetTranslation checks the cache first. While no key of the enum's
 * type is cached, it calls ReadAllOfType, which finds two int constants on the given array type,
 * one named after the enum and one with a "_Values" suffix. It reads both string arrays and pairs
 * them by index. Any value with no entry falls back to ToString().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;

namespace AldeVia.AndroidLibrary.Util
{
    public class EnumTranslator
    {
        /// <summary>
        /// GetInstance keeps the first instance created, so later calls ignore their context and
        /// arrayType.
        /// </summary>
        private static EnumTranslator _instance;
        private Dictionary<string, string> _cachedTranslations;
        private Context _context;
        private Type _arrayType;

        public EnumTranslator(Context context, Type arrayType)
        {
            // Holds the application context instead of the one passed in, so a caller's activity
            // is not kept alive by the shared instance.
            _context = context.ApplicationContext;
            _cachedTranslations = new Dictionary<string, string>();
            _arrayType = arrayType;
        }

        public static EnumTranslator GetInstance(Context context, Type arrayType)
        {
            if (_instance == null)
            {
                _instance = new EnumTranslator(context, arrayType);
            }

            return _instance;
        }

        public string GetTranslation(Enum enumValue)
        {
            var enumType = enumValue.GetType().Name;
            var enumKey = string.Format("{0}.{1}", enumType, enumValue);
            if (_cachedTranslations.ContainsKey(enumKey))
            {
                return _cachedTranslations[enumKey];
            }

            // The type was already read but this value has no entry, so reflection is skipped.
            if (_cachedTranslations.ContainsEnum(enumType))
            {
                return enumValue.ToString();
            }

            ReadAllOfType(enumValue.GetType().Name);
            if (_cachedTranslations.ContainsKey(enumKey))
            {
                return _cachedTranslations[enumKey];
            }

            return enumValue.ToString();
        }

        private void ReadAllOfType(string enumTypeName)
        {
            if (_arrayType == null)
            {
                return;
            }

            var names = _arrayType.GetField(enumTypeName);
            var values = _arrayType.GetField(enumTypeName + "_Values");
            if (names != null && values != null)
            {
                var namesReferenceId = (int) names.GetRawConstantValue();
                var keys = _context.Resources.GetStringArray(namesReferenceId)
                    .Select(key => string.Format("{0}.{1}", enumTypeName, key)).ToArray();

                var translationsReferenceId = (int) values.GetRawConstantValue();
                var translations = _context.Resources.GetStringArray(translationsReferenceId);

                // Nothing is cached on a length mismatch, so every later call for this type reads
                // the arrays again.
                if (keys.Length != translations.Length)
                {
                    return;
                }

                for (int i = 0; i < keys.Length; i++)
                {
                    // A duplicate name in the names array makes Add throw, leaving the type partly
                    // cached.
                    _cachedTranslations.Add(keys[i], translations[i]);
                }
            }
        }
    }
}
