/*
 * Checks three things: login codes persist across separate LoginCodeDa instances, a repeated code
 * is kept once, and only a code that is actually stored gets an id. The constructor points
 * XDG_DATA_HOME at a fresh temp folder. Dispose restores the previous value and deletes the
 * folder, so each test starts with empty storage.
 */
using System;
using System.IO;
using TransportTicketApp.Domain;
using Xunit;

namespace TransportTicketApp.Tests
{
    public class LoginCodeDaTests : IDisposable
    {
        private readonly string _dataHome = Path.Combine(Path.GetTempPath(), "tta-tests-" + Guid.NewGuid());
        private readonly string _previousDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public LoginCodeDaTests()
        {
            // LocalApplicationData follows XDG_DATA_HOME, so the database lands in a fresh folder.
            Directory.CreateDirectory(_dataHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
        }

        [Fact]
        public void A_code_is_stored_once_and_gets_an_id_when_added()
        {
            var first = new LoginCode { Code = "ABC" };
            var again = new LoginCode { Code = "ABC" };

            new LoginCodeDa().Add(first);
            new LoginCodeDa().Add(again);
            new LoginCodeDa().Add(new LoginCode { Code = "XYZ" });

            var stored = new LoginCodeDa().Get();
            Assert.Equal(new[] { "ABC", "XYZ" }, stored.ConvertAll(c => c.Code));
            // Add writes the new id back into the object it was given; the duplicate below keeps
            // Guid.Empty because it was not stored.
            Assert.NotEqual(Guid.Empty, first.Id);
            Assert.Equal(first.Id, stored[0].Id);
            Assert.Equal(Guid.Empty, again.Id);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previousDataHome);
            Directory.Delete(_dataHome, true);
        }
    }
}
