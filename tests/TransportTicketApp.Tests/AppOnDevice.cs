using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Android.Device;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TransportTicketApp.Tests
{
    /// <summary>
    /// The app as a user has it: the replacement BrireZo server on a free 127.0.0.1 port (its own
    /// in-memory state and seed), and the app started on the device stand-in with an empty data folder.
    /// </summary>
    public sealed class AppOnDevice : IDisposable
    {
        private Process _server;

        public string ApiUrl { get; }
        public string DataDir { get; } = Directory.CreateTempSubdirectory("ttapp-device-").FullName;
        public string Screen { get; private set; }

        /// <param name="seed">changes to the server's seed before it starts</param>
        /// <param name="withServer">false: the API address answers nothing</param>
        public AppOnDevice(Action<JObject> seed = null, bool withServer = true, string launchUri = null)
        {
            ApiUrl = $"http://127.0.0.1:{LocalServer.FreePort()}/";
            if (withServer)
                StartServer(seed);
            AldeVia.Api.BrireZo = ApiUrl;
            Device.DataDir = DataDir;
            Device.Permissions.GrantRequests = true;
            Device.Start(typeof(TransportTicketApplication).Assembly, launchUri);
            Screen = Device.Screen();
        }

        public static string RepoRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "TransportTicketApp.sln")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        public void StartServer(Action<JObject> seed = null)
        {
            // The test runs from <project>/bin/<configuration>/<framework>/, the server from the same configuration.
            var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            var serverDir = Path.Combine(RepoRoot, "stubs", "BrireZoServer", "bin", configuration, "net10.0");
            var seedJson = JObject.Parse(File.ReadAllText(Path.Combine(serverDir, "seed.json")));
            seed?.Invoke(seedJson);
            var seedPath = Path.Combine(DataDir, "seed.json");
            File.WriteAllText(seedPath, seedJson.ToString());
            _server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(serverDir, "BrireZoServer.dll")}\" --urls {ApiUrl.TrimEnd('/')} --seed \"{seedPath}\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            using var http = new HttpClient();
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    if (http.GetAsync(ApiUrl + "api/mobile/transportticket/ping").Result.IsSuccessStatusCode)
                        return;
                }
                catch (AggregateException) { }
                Thread.Sleep(100);
            }
            throw new InvalidOperationException("the replacement server did not start");
        }

        public void StopServer()
        {
            if (_server == null)
                return;
            _server.Kill(true);
            _server.WaitForExit();
            _server = null;
        }

        /// <summary>Runs device commands one after another; fails on a command the device refuses.</summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                Screen = Device.Execute(command);
                Assert.False(Screen.StartsWith("! "), command + " → " + Screen);
            }
            return Screen;
        }

        /// <summary>Waits until the screen shows the text.</summary>
        public string Wait(string text) => Do("wait " + text);

        /// <summary>From the start: sign in with the code and pick the first user, company and (when asked) user type.</summary>
        public string SignIn(string loginCode, int company = 0, int userType = 0)
        {
            Wait("txtLoginCode");
            Do("type txtLoginCode " + loginCode, "tap btnCheckLoginCode");
            Wait("#ddlUsers Spinner \"");
            Do("tap btnConfirmUser");
            Wait("#ddlCompanies Spinner \"");
            Do($"select ddlCompanies {company}", "tap btnConfirmCompany");
            if (!Screen.Contains("HomeActivity"))
                Wait("btnConfirmUserType");
            if (Screen.Contains("btnConfirmUserType"))
                Do($"select ddlUserTypes {userType}", "tap btnConfirmUserType");
            return Wait("== HomeActivity");
        }

        /// <summary>A call to the replacement server as the user with that login code; an error status fails the test.</summary>
        public JToken Api(string user, HttpMethod method, string path, object body = null)
        {
            using var http = new HttpClient { BaseAddress = new Uri(ApiUrl) };
            var request = new HttpRequestMessage(method, path);
            request.Headers.Add("Authentication-UId", user);
            if (body != null)
                request.Content = new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
            var answer = http.Send(request);
            Assert.True(answer.IsSuccessStatusCode, path);
            return JToken.Parse(answer.Content.ReadAsStringAsync().Result);
        }

        /// <summary>The line of the screen that shows the view with this id.</summary>
        public string Line(string id) => Screen.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith("#" + id + " ")) ?? "";

        public void Dispose()
        {
            Device.Stop();
            StopServer();
        }
    }
}
