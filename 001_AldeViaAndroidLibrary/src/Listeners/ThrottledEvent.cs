/*
 * Wraps a handler so that calls closer together than a timeout are dropped rather than delayed.
 */
using System;

namespace AldeVia.AndroidLibrary.Listeners
{
    public class ThrottledEvent<TArgs>
    {
        public Action<object, TArgs> Action { get; set; }

        public DateTime? LastExecution { get; private set; }

        public int MsTimeOut { get; set; }

        public ThrottledEvent(Action<object, TArgs> action, int msTimeout = 1000)
        {
            MsTimeOut = msTimeout;
            Action = action;
        }

        public void Handle(object e, TArgs args)
        {
            // The gap must exceed the timeout: with 1000 ms, calls at 0, 600 and 1200 ms run the
            // first and third, and a call at exactly 1000 ms is dropped. Dropped calls do not move
            // LastExecution.
            if (LastExecution == null || (DateTime.Now - LastExecution.Value).TotalMilliseconds > MsTimeOut)
            {
                LastExecution = DateTime.Now;
                Action(e, args);
            }
        }
    }

    public class ThrottledEvent : ThrottledEvent<EventArgs>
    {
        public ThrottledEvent(Action<object, EventArgs> action) : base(action, 1000)
        {
        }
    }
}
