// Device stand-in: the UI thread and its message queue.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.Device
{
    public static partial class Device
    {
        /// <summary>Delayed messages due later than this (ms) do not keep the device busy.</summary>
        const long IdleHorizonMs = 1000;
        /// <summary>The device counts as idle only after this long with nothing run, posted or answered.</summary>
        const long QuietMs = 80;
        const long IdleTimeoutMs = 10000;
        /// <summary>After an HTTP answer the device stays busy until the app posts its handling of it, or this long (ms).</summary>
        const long AnswerMs = 1000;

        static readonly object Gate = new object();
        static readonly List<(long due, long seq, Action action)> Queue = new List<(long, long, Action)>();
        static readonly Stopwatch Clock = Stopwatch.StartNew();
        static Thread _uiThread;
        static bool _busy, _stopping;
        static long _seq, _lastActivity;
        static int _httpInFlight;
        static ActivityListener _httpListener;

        public static bool IsUiThread => Thread.CurrentThread == _uiThread;

        static long Now => Clock.ElapsedMilliseconds;

        public static void Post(Action action) => PostDelayed(action, 0);

        public static void PostDelayed(Action action, long ms)
        {
            lock (Gate)
            {
                Queue.Add((Now + ms, _seq++, action));
                _lastActivity = Now;
                Monitor.PulseAll(Gate);
            }
        }

        /// <summary>
        /// Waits (up to 10 s) until the UI thread has nothing to run, no delayed message is due soon, no HTTP request
        /// of the app is on its way or waiting for a pool thread, and nothing happened for a short while. Does nothing when called on the UI thread.
        /// </summary>
        public static void RunUntilIdle()
        {
            if (IsUiThread || _uiThread == null)
                return;
            var deadline = Now + IdleTimeoutMs;
            lock (Gate)
            {
                while (Now < deadline)
                {
                    var now = Now;
                    if (!_busy && Volatile.Read(ref _httpInFlight) == 0 && ThreadPool.PendingWorkItemCount == 0 && now - _lastActivity >= QuietMs && !Queue.Any(m => m.due <= now + IdleHorizonMs))
                        return;
                    Monitor.Wait(Gate, 10);
                }
            }
        }

        /// <summary>Runs the function on the UI thread and returns its result.</summary>
        internal static T OnUiThread<T>(Func<T> function)
        {
            if (IsUiThread || _uiThread == null)
                return function();
            T result = default;
            ExceptionDispatchInfo error = null;
            using var done = new ManualResetEventSlim();
            Post(() =>
            {
                try { result = function(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            done.Wait();
            error?.Throw();
            return result;
        }

        static void StartUiThread()
        {
            if (_httpListener == null)
            {
                // REST calls go out on pool threads; the device stays busy while one is on its way.
                _httpListener = new ActivityListener
                {
                    ShouldListenTo = source => source.Name == "System.Net.Http",
                    Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.PropagationData,
                    ActivityStarted = _ => Interlocked.Increment(ref _httpInFlight),
                    ActivityStopped = _ =>
                    {
                        Interlocked.Decrement(ref _httpInFlight);
                        lock (Gate)
                            _lastActivity = Now + AnswerMs;
                    },
                };
                ActivitySource.AddActivityListener(_httpListener);
            }
            _stopping = false;
            _uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _uiThread.Start();
        }

        /// <summary>Ends the app's process: the UI thread stops and queued messages are dropped.</summary>
        public static void Stop()
        {
            var thread = _uiThread;
            if (thread == null)
                return;
            lock (Gate)
            {
                _stopping = true;
                Queue.Clear();
                Monitor.PulseAll(Gate);
            }
            if (thread != Thread.CurrentThread)
                thread.Join();
            _uiThread = null;
            // The process ends here, so what the host sets before the next Start (e.g. the API address) stays.
            ResetProcess();
        }

        static void Loop()
        {
            while (true)
            {
                Action action;
                lock (Gate)
                {
                    while (true)
                    {
                        if (_stopping)
                            return;
                        var next = Queue.OrderBy(m => m.due).ThenBy(m => m.seq).FirstOrDefault();
                        if (next.action != null && next.due <= Now)
                        {
                            Queue.Remove(next);
                            _busy = true;
                            action = next.action;
                            break;
                        }
                        Monitor.Wait(Gate, next.action == null ? Timeout.Infinite : (int)Math.Max(1, next.due - Now));
                    }
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Crash(e);
                }
                lock (Gate)
                {
                    _busy = false;
                    _lastActivity = Math.Max(_lastActivity, Now);
                    Monitor.PulseAll(Gate);
                }
            }
        }
    }
}
