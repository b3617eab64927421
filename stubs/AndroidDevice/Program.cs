// Device stand-in: the host program; points the app at the BrireZo API, starts it on the device, then runs commands from standard input.
using System;
using Android.Device;

namespace AndroidDevice
{
    public static class Program
    {
        /// <summary>Optional argument: an opening link for the app (e.g. https://…/?LoginCode=X).</summary>
        public static void Main(string[] args)
        {
            AldeVia.Api.BrireZo = Environment.GetEnvironmentVariable("BRIREZO_API") ?? "http://127.0.0.1:5080/";
            Device.Start(typeof(TransportTicketApp.TransportTicketApplication).Assembly, args.Length > 0 ? args[0] : null);
            Console.Write(Device.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line);
                Console.Write(Device.Execute(line));
            }
            Device.Stop();
        }
    }
}
