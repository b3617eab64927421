/*
 * Runs the version Manager against a LocalServer to check how installed and served versions turn
 * into update outcomes and how failures reach the callback. Check builds the Manager with a fixed
 * installed version and the server as its source, and the callback records each call as text.
 * xUnit makes a new instance, and so a new server, for every case and disposes it afterwards.
 */
using System;
using System.Linq;
using System.Net;
using BrireZo.VersionManager;
using BrireZo.VersionManager.Provider;
using Xunit;

namespace TransportTicketApp.Tests
{
    public class VersionManagerTests : IDisposable
    {
        private readonly LocalServer _server = new LocalServer();

        [Theory]
        [InlineData("1.2.0", "no update")]
        [InlineData("1.1.0", "update 1.2.0")]
        [InlineData("0.9.0", "mandatory update 1.2.0")]
        public void Compares_the_installed_version_with_the_served_ones(string installed, string expected)
        {
            // Only the ApplicationType 1 entry decides; if the 9.0.0 entry were used, every case
            // would report an update to 9.0.0. For 1.2.0 nothing is newer, 1.1.0 is only below the
            // latest, and 0.9.0 is also below the minimum 1.0.0, so the update is mandatory.
            _server.Body = "[{\"ApplicationType\":2,\"LatestVersion\":\"9.0.0\"},{\"ApplicationType\":1,\"MinimumVersion\":\"1.0.0\",\"LatestVersion\":\"1.2.0\",\"AppCenterKey\":\"key\"}]";

            var callback = Check(installed);

            Assert.Equal(expected, callback.Outcome);
            Assert.Equal("key", callback.AppCenterKey);
            // Exactly one request must reach the server, on the path given to the provider.
            Assert.Equal("/api/version/?app=transportticket", _server.Requests.Single().PathAndQuery);
        }

        [Theory]
        [InlineData(HttpStatusCode.InternalServerError, "[]", ErrorCode.LoadError)]
        [InlineData(HttpStatusCode.OK, "[{\"ApplicationType\":2,\"LatestVersion\":\"1.0.0\"}]", ErrorCode.WrongVersion)]
        [InlineData(HttpStatusCode.OK, "[{\"ApplicationType\":1,\"LatestVersion\":\"latest\"}]", ErrorCode.UnknownError)]
        public void Failures_reach_OnError_as_VersionProviderException(HttpStatusCode status, string body, ErrorCode expected)
        {
            // LocalServer reads these for each request, so they shape the single reply: a 500
            // gives LoadError, a list with only another application type gives WrongVersion, and
            // an unparsable "latest" gives UnknownError.
            _server.Status = status;
            _server.Body = body;

            var callback = Check("1.0.0");

            Assert.Equal("error " + expected, callback.Outcome);
            // No key is passed on for any of these failures.
            Assert.Null(callback.AppCenterKey);
        }

        private UpdaterCallBack Check(string installed)
        {
            var callback = new UpdaterCallBack();
            new Manager(new VersionManagerOptions
            {
                ApplicationType = ApplicationType.Android,
                CurrentVersionProvider = new InstalledVersion(installed),
                LatestVersionProvider = new NetworkVersionContextProvider(_server.Url, "api/version/?app=transportticket", ApplicationType.Android)
            }).CheckForUpdates(callback);
            return callback;
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private class InstalledVersion : IVersionProvider
        {
            private readonly string _version;

            public InstalledVersion(string version) { _version = version; }

            public Version GetVersion() { return new Version(_version); }
        }

        private class UpdaterCallBack : IUpdaterCallBack
        {
            public string Outcome;
            public string AppCenterKey;

            /// <summary>
            /// A later callback overwrites Outcome, so a test sees only the last call.
            /// </summary>
            public void OnNewUpdate(string newVersion, bool isMandatory) { Outcome = (isMandatory ? "mandatory update " : "update ") + newVersion; }
            public void OnNoUpdate() { Outcome = "no update"; }
            public void OnError(VersionProviderException ex) { Outcome = "error " + ex.ErrorCode; }
            public void OnAppCenterKeyReceived(string key) { AppCenterKey = key; }
        }
    }
}
