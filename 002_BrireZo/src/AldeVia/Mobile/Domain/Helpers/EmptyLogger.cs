using System;
using System.Collections.Generic;
using BrireZo.Mobile.Domain;

namespace AldeVia.Mobile.Domain.Helpers
{
    /// <summary>
    /// The default logger of AccessContext until the app sets its own; it drops everything.
    /// </summary>
    public class EmptyLogger : ILogger
    {
        public void Init() { }
        public void Log(String message) { }
        public void LogException(Exception exception) { }
        public void AddMetaData(String companyName, String userName) { }
        public void AddMetaData(Dictionary<String, String> metadata) { }
        public void SetCurrentScreen(String screen) { }
        public void SetKey(String key) { }
    }
}
