/*
 * Keeps objects in a process-wide, lock-guarded dictionary, so one screen can leave a value under
 * a key and another can take it once; the dictionary is created on the first AddValue.
 */
using System.Collections.Generic;

namespace AldeVia.AndroidLibrary.Code
{
    public static class IntentHelper
    {
        static object _lockObject = new object();

        static Dictionary<string, object> _values { get; set; }

        public static void AddValue(string key, object data)
        {
            lock (_lockObject)
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                }

                // Adding to an existing key replaces the earlier value.
                _values[key] = data;
            }
        }

        public static T GetValue<T>(string key) where T : class
        {
            lock (_lockObject)
            {
                if (_values == null)
                {
                    return default(T);
                }

                if (!_values.ContainsKey(key))
                {
                    return default(T);
                }

                var data = _values[key];
                // The entry is removed before the cast, so a second read, or a read with the wrong
                // T that returns null, loses the value.
                _values.Remove(key);

                return data as T;
            }
        }

        public static void ClearAllValues()
        {
            lock (_lockObject)
            {
                if (_values != null)
                {
                    _values = new Dictionary<string, object>();
                }
            }
        }
    }
}
