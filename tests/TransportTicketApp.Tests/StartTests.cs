using Xunit;

namespace TransportTicketApp.Tests
{
    /// <summary>Job 1: the start, the splash's checks and the sign-in screen.</summary>
    public class StartTests
    {
        [Fact]
        public void StartRunsTheChecksAndOpensTheLoginCode()
        {
            using var app = new AppOnDevice();
            var screen = app.Wait("== LoginActivity");
            Assert.Contains("#txtLoginCode EditText", screen);
        }
    }
}
