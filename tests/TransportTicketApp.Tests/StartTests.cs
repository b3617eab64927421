/*
 * Checks the start-up checks against seeded server data. The key served for the app must reach the
 * analytics log, a newer version must offer an optional update, and a minimum above the installed
 * version must force the update. Each seed edits the first entry of Versions before the app
 * starts.
 */
using System.IO;
using Xunit;

namespace TransportTicketApp.Tests
{
    /// <summary>Job 1: the start, the splash's checks and the sign-in screen.</summary>
    public class StartTests
    {
        [Fact]
        public void StartRunsTheChecksAndOpensTheLoginCode()
        {
            using var app = new AppOnDevice(seed: s => s["Versions"][0]["AppCenterKey"] = "key-from-server");
            var screen = app.Wait("== LoginActivity");
            Assert.Contains("#txtLoginCode EditText", screen);
            Assert.Contains("Start key-from-server Analytics,Crashes", File.ReadAllText(Path.Combine(app.DataDir, "appcenter.log")));
        }

        [Fact]
        public void ANewerVersionOffersTheUpdateAndLaterGoesOn()
        {
            // 1.2.0 must be newer than the installed version for the dialog to appear; Later must
            // still reach the code screen.
            using var app = new AppOnDevice(seed: s => s["Versions"][0]["LatestVersion"] = "1.2.0");
            Assert.Contains("[Update] [Later]", app.Wait("-- dialog \"Update available\""));
            Assert.Contains("#txtLoginCode", app.Do("dialog Later"));
        }

        [Fact]
        public void BelowTheMinimumTheUpdateIsMandatory()
        {
            using var app = new AppOnDevice(seed: s => s["Versions"][0]["MinimumVersion"] = s["Versions"][0]["LatestVersion"] = "2.0.0");
            Assert.DoesNotContain("Later", app.Wait("-- dialog \"Update available\""));
            var screen = app.Do("dialog Update");
            // Update opens the store outside the app, and sign-in never opens.
            Assert.Contains("started outside: android.intent.action.VIEW market://details?id=be.aldevia.transportticketapp", screen);
            Assert.DoesNotContain("LoginActivity", screen);
        }
    }
}
