// Device stand-in: Android.Animation.ValueAnimator and the interpolator the app gives it, written from what the app calls.
// Frames are not drawn on the device, so an animation reports its start value when started and its end value when its time is up.
using System;
using Android.Views.Animations;

namespace Android.Animation
{
    public partial class ValueAnimator : Java.Lang.Object
    {
        int[] _values;
        long _duration = 300;
        int _run;

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { _values = values };

        public object AnimatedValue { get; private set; }
        public bool IsRunning { get; private set; }

        public event EventHandler<AnimatorUpdateEventArgs> Update;
        public event EventHandler AnimationEnd;

        public ValueAnimator SetDuration(long duration) { _duration = duration; return this; }
        public void SetInterpolator(ITimeInterpolator value) { }

        public void Start()
        {
            var run = ++_run;
            IsRunning = true;
            Step(_values[0]);
            Android.Device.Device.PostDelayed(() =>
            {
                if (run != _run) return;
                Step(_values[^1]);
                IsRunning = false;
                AnimationEnd?.Invoke(this, EventArgs.Empty);
            }, _duration);
        }

        void Step(int value)
        {
            AnimatedValue = value;
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        }

        /// <summary>Drops the end listeners (AnimationEnd); update listeners stay, as on Android.</summary>
        public void RemoveAllListeners() => AnimationEnd = null;

        public void Cancel()
        {
            if (!IsRunning) return;
            _run++;
            IsRunning = false;
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }

        public partial class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; }
            public ValueAnimator Animation { get; }
        }
    }

    public interface ITimeInterpolator { }
}

namespace Android.Views.Animations
{
    public partial class LinearInterpolator : Java.Lang.Object, Android.Animation.ITimeInterpolator { }
}
