/*
 * Sends events and errors to App Center Analytics and Crashes, attaching one shared metadata
 * dictionary to every call. Init, or SetKey which calls it, must run before logging, and the
 * AddMetaData overloads change the values that later events carry.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using BrireZo.Mobile.Domain;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace TransportTicketApp.Code
{
    public class LogManager : ILogger
    {
        #region Variables

        private readonly Context _applicationContext;
        /// <summary>
        /// The dictionary starts with a single Environment entry, and every later AddMetaData call
        /// adds or replaces entries by key.
        /// </summary>
        private readonly Dictionary<string, string> _metaData = new Dictionary<string, string>
        {
            {"Environment", "Rls"}
        };

        public string AppCenterKey { get; set; }

        #endregion

        #region Constructor

        public LogManager(Context applicationContext)
        {
            _applicationContext = applicationContext;
        }

        #endregion

        #region Methods

        public void Init()
        {
            // A null or empty key throws ArgumentNullException, and App Center is then not
            // started.
            if (string.IsNullOrEmpty(AppCenterKey))
                throw new ArgumentNullException(nameof(AppCenterKey));

            AppCenter.Start(AppCenterKey, typeof(Analytics), typeof(Crashes));
            // Wait blocks the calling thread until analytics is enabled.
            Analytics.SetEnabledAsync(true).Wait();
        }

        public void Log(string message)
        {
            Analytics.TrackEvent(message, _metaData);
        }

        public void LogException(Exception exception)
        {
            Crashes.TrackError(exception, _metaData);
        }

        /// <summary>
        /// The indexer replaces any earlier Company and User values instead of throwing on a
        /// duplicate key.
        /// </summary>
        public void AddMetaData(string companyName, string userName)
        {
            _metaData["Company"] = companyName;
            _metaData["User"] = userName;
        }

        public void SetCurrentScreen(string screenName)
        {
            Analytics.TrackEvent("Open screen: " + screenName, _metaData);
        }

        public void SetKey(string key)
        {
            AppCenterKey = key;
            Init();
        }

        /// <summary>
        /// A null dictionary is ignored; its entries overwrite matching keys, Environment included.
        /// </summary>
        public void AddMetaData(Dictionary<string, string> metadata)
        {
            if (metadata == null)
                return;

            foreach (KeyValuePair<string, string> keyValuePair in metadata)
            {
                _metaData[keyValuePair.Key] = keyValuePair.Value;
            }
        }

        #endregion
    }
}
