/*
 * Serves canned HTTP replies on a loopback port and logs each request, so tests can run network
 * code and inspect what it sent. The constructor starts the listener and launches Serve on the
 * thread pool. Serve answers every request with the Status and Body current at that moment, so a
 * test sets them before the call. Dispose closes the listener, which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace TransportTicketApp.Tests
{
    /// <summary>
    /// An HTTP endpoint on 127.0.0.1 that answers every request with Status and Body and keeps the
    /// requests it got.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        /// <summary>
        /// The trailing slash is needed because HttpListener only accepts prefixes that end in '/'.
        /// </summary>
        public string Url { get; } = $"http://127.0.0.1:{FreePort()}/";
        public HttpStatusCode Status { get; set; } = HttpStatusCode.OK;
        public string Body { get; set; } = "null";
        public List<(string Method, string PathAndQuery, string UId, string Body)> Requests { get; } = new List<(string, string, string, string)>();

        public LocalServer()
        {
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(Serve);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                // After Dispose this await throws, and returning here is how the loop ends.
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }

                var request = context.Request;
                // Tests read the list from their own thread, hence the lock; a missing
                // Authentication-UId header is stored as null.
                lock (Requests)
                    Requests.Add((request.HttpMethod, request.Url.PathAndQuery, request.Headers["Authentication-UId"], new StreamReader(request.InputStream).ReadToEnd()));

                var body = Encoding.UTF8.GetBytes(Body);
                context.Response.StatusCode = (int)Status;
                context.Response.ContentType = "application/json";
                // The length is the UTF-8 byte count, not the character count: a Body of "é" gives
                // 2.
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
