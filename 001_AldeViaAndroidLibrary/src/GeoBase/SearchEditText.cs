/*
 * An EditText that raises TimerTextChanged once typing pauses: every text change restarts a
 * one-shot timer, and the event is raised only when that timer runs out. Nothing is raised until
 * EnableTimerTextChangedEvent sets the delay.
 */
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Widget;
using System;
using System.Timers;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class SearchEditText : EditText
    {
        private Timer _timer;

        public SearchEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public SearchEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, attrs);
        }

        private void Initialize(Context context, IAttributeSet attrs)
        {

        }

        public event EventHandler<ElapsedEventArgs> TimerTextChanged;

        public void EnableTimerTextChangedEvent(TimeSpan timeSpan)
        {
            // A new call disposes the previous timer and replaces it, so the latest delay applies.
            _timer?.Dispose();
            _timer = new Timer(timeSpan.TotalMilliseconds);
            _timer.Elapsed += Timer_Elapsed;
            // With AutoReset off, the timer fires once per pause instead of repeating.
            _timer.AutoReset = false;
            TextChanged += SearchEditText_TextChanged;
        }

        void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so handlers run off the
            // UI thread, and the sender passed on is the timer.
            TimerTextChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// A detached view stops its countdown; attached again, it listens to its text again.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            TextChanged -= SearchEditText_TextChanged;
            _timer?.Stop();
            base.OnDetachedFromWindow();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (_timer != null)
            {
                TextChanged -= SearchEditText_TextChanged;
                TextChanged += SearchEditText_TextChanged;
            }
        }

        void SearchEditText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (_timer != null)
            {
                // Example with a 500 ms delay: three keystrokes 200 ms apart restart the countdown
                // twice, and the event fires once, 500 ms after the last keystroke.
                if (!_timer.Enabled)
                {
                    _timer.Start();
                    _timer.Enabled = true;
                }
                else
                {
                    _timer.Stop();
                    _timer.Start();
                }
            }
        }
    }
}
