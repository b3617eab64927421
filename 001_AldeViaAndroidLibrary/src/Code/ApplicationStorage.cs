/*
 * Persists string and boolean values under string keys in the app's default shared preferences,
 * and reads them back with a fallback when a key is absent.
 */
using Android.Content;
using System;

namespace AldeVia.AndroidLibrary.Code
{
    [Obsolete("Use Xamarin.Essentials.Preferences instead")]
    public class ApplicationStorage
    {
        public Context ApplicationContext { get; set; }
        public ISharedPreferences PreferenceManager;

        public ApplicationStorage(Context applicationContext)
        {
            ApplicationContext = applicationContext;
            PreferenceManager = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(applicationContext);
        }

        public void Store(string key, string value)
        {
            // Each write opens its own editor and commits it synchronously, so the value is on
            // disk when the method returns; a batch of N writes costs N separate commits.
            var prefEditor = PreferenceManager.Edit();
            prefEditor.PutString(key, value);
            prefEditor.Commit();
        }

        public void Store(string key, bool value)
        {
            var prefEditor = PreferenceManager.Edit();
            prefEditor.PutBoolean(key, value);
            prefEditor.Commit();
        }

        public void Remove(string key)
        {
            var prefEditor = PreferenceManager.Edit();
            prefEditor.Remove(key);
            prefEditor.Commit();
        }

        /// <summary>
        /// Returns defValue when the key is not stored; with no default given, a missing key yields
        /// an empty string.
        /// </summary>
        public string Get(string key, string defValue = "")
        {
            return PreferenceManager.GetString(key, defValue);
        }

        public bool Get(string key, bool defValue = false)
        {
            return PreferenceManager.GetBoolean(key, defValue);
        }
    }
}
