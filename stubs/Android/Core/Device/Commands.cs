// Device stand-in: the device's face (text screen and input commands).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;

namespace Android.Device
{
    public static partial class Device
    {
        const int WaitTimeoutMs = 15000;
        static readonly Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>>();
        static readonly List<Func<IEnumerable<string>>> ScreenSections = new List<Func<IEnumerable<string>>>();

        /// <summary>Handlers the back key asks first (e.g. an open dialog); one returning true took the key.</summary>
        public static readonly List<Func<bool>> BackHandlers = new List<Func<bool>>();

        /// <summary>The handler gets the rest of the command line and runs on the UI thread.</summary>
        public static void RegisterCommand(string name, Action<string> handler) => Commands[name] = handler;

        public static void AddScreenSection(Func<IEnumerable<string>> lines) => ScreenSections.Add(lines);

        /// <summary>
        /// Runs one command line, then waits until the device is idle and returns the screen. A command that
        /// fails (unknown command or id, wrong input) puts "! " and the reason above the screen.
        /// </summary>
        public static string Execute(string commandLine)
        {
            var line = commandLine.Trim();
            var space = line.IndexOf(' ');
            var name = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string error = null;
            if (name == "quit")
            {
                Stop();
                return "";
            }
            if (name == "wait")
                error = Wait(rest);
            else if (name.Length > 0 && !Commands.ContainsKey(name))
                error = "unknown command: " + name;
            else if (name.Length > 0)
            {
                error = OnUiThread(() =>
                {
                    try
                    {
                        Commands[name](rest);
                        return null;
                    }
                    catch (Exception e)
                    {
                        return $"{e.GetType().Name}: {e.Message}";
                    }
                });
                RunUntilIdle();
            }
            return (error == null ? "" : "! " + error + "\n") + Screen();
        }

        static string Wait(string text)
        {
            var end = Environment.TickCount64 + WaitTimeoutMs;
            while (true)
            {
                RunUntilIdle();
                if (Screen().Contains(text))
                    return null;
                if (Environment.TickCount64 > end)
                    return $"timed out waiting for \"{text}\"";
                Thread.Sleep(100);
            }
        }

        /// <summary>The screen as text: the activity in front, then every section (views, dialogs, notifications...).</summary>
        public static string Screen() => OnUiThread(() =>
        {
            var text = new StringBuilder();
            var top = Activities.LastOrDefault(a => !a.IsFinishing);
            text.AppendLine(top == null ? "== (no activity) ==" : $"== {top.GetType().Name} ==");
            foreach (var section in ScreenSections)
                foreach (var line in section())
                    text.AppendLine(line);
            return text.ToString();
        });

        static IEnumerable<string> CoreScreen()
        {
            lock (Outside)
                foreach (var started in Outside)
                    yield return "started outside: " + started.Intent + (started.WaitsForResult ? " (waiting for a result)" : "");
            lock (Crashes)
                foreach (var crash in Crashes)
                    yield return "FATAL EXCEPTION: " + crash;
        }

        class CoreCommands : IDeviceModule
        {
            public void Register()
            {
                RegisterCommand("screen", _ => { });
                RegisterCommand("back", _ => Back());
                RegisterCommand("permissions", answer => Permissions.GrantRequests = answer switch
                {
                    "grant" => true,
                    "deny" => false,
                    _ => throw new ArgumentException("permissions grant|deny"),
                });
            }

            /// <summary>The back key goes to the app in front: another app waiting to answer, an open dialog, else the top activity.</summary>
            static void Back()
            {
                StartedIntent waiting;
                lock (Outside)
                    waiting = Outside.LastOrDefault(s => s.WaitsForResult);
                if (waiting != null)
                    AnswerOutside(waiting, Result.Canceled, null);
                else if (!BackHandlers.Any(handler => handler()))
                    Activities.LastOrDefault(a => !a.IsFinishing)?.OnBackPressed();
            }
        }
    }
}
