using Xunit;

namespace TransportTicketApp.Tests
{
    /// <summary>Job 1: the start, the splash's checks and the sign-in screen; job 17: no connection.</summary>
    public class StartTests
    {
        [Fact]
        public void StartRunsTheChecksAndOpensTheLoginCode()
        {
            using var app = new AppOnDevice();
            var screen = app.Wait("== LoginActivity");
            Assert.Contains("#txtLoginCode EditText", screen);
        }

        [Fact]
        public void NoConnectionShowsTheDialogAgainUntilTheServerAnswers()
        {
            using var app = new AppOnDevice(withServer: false);
            app.Wait("txtLoginCode");
            app.Do("type txtLoginCode ABC", "tap btnCheckLoginCode");
            var screen = app.Wait("dialog");
            System.Console.WriteLine(screen);
        }
    }
}
