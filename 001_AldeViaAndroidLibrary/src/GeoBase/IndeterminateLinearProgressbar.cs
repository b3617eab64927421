/*
 * A view that draws a filled background bar and, while animating, a gradient highlight that slides
 * across it from left to right in a loop. Loading starts when IsLoading is set or the view becomes
 * visible, and stops when either is turned off. Progress holds the highlight's position as a
 * percentage of the width, or null when nothing moves.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

using BrireZo.Mobile.Domain;

using System;

using static Android.Animation.ValueAnimator;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public partial class IndeterminateLinearProgressbar : View, ILoadable
    {
        private bool _isLoading;
        private Paint _paintBar;
        private ValueAnimator _animator;

        /// <summary>
        /// Any non-visible state stops the animation and a visible state starts it, regardless of
        /// IsLoading.
        /// </summary>
        public override ViewStates Visibility { get => base.Visibility; set { base.Visibility = value; if (value != ViewStates.Visible) StopAnimating(); else StartAnimating(); } }

        public int? Progress { get; set; } = 50;
        public int InnerBarWidthPercentage { get; set; } = 25;
        public Color ColorBackGround { get; set; } = Color.Argb(255, 9, 51, 110);
        public Color ColorInnerBar { get; set; } = Color.Argb(150, 255, 255, 255);

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                if (!value)
                    StopAnimating();
                else
                    StartAnimating();
            }
        }

        public IndeterminateLinearProgressbar(Context context) : base(context)
        {
            Initialize();
        }

        public IndeterminateLinearProgressbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            _paintBar = new Paint();
            // The paint copies ColorBackGround once here. The gradient in OnDraw reads the colour
            // properties on each draw.
            _paintBar.Color = ColorBackGround;
            _paintBar.SetStyle(Paint.Style.Fill);

            // This runs StopAnimating, so Progress starts as null and only the background is drawn
            // until loading begins.
            IsLoading = false;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            canvas.DrawRect(new RectF(0, 0, Width, Height), _paintBar);

            if (Progress.HasValue)
            {
                // Progress marks the highlight's right edge. With Width 400, Progress 50 and
                // InnerBarWidthPercentage 25, end is 200 and from is 100. The gradient is then
                // centred at x 100 with radius 50.
                int end = (int)(Progress.Value / 100.0 * Width);
                int from = (int)(end - InnerBarWidthPercentage / 100.0 * Width);
                int barWidth = (end - from);

                Paint paintprogress = new Paint();
                paintprogress.SetStyle(Paint.Style.Fill);
                paintprogress.SetShader(new RadialGradient(from, 0, barWidth / 2, ColorBackGround, ColorInnerBar, Shader.TileMode.Mirror));

                canvas.DrawRect(new RectF(from, 0, end, Height), paintprogress);
            }
        }

        void StartAnimating()
        {
            // A running animator is left alone, so repeated starts do not stack animations.
            if (_animator != null && _animator.IsRunning)
                return;

            Progress = 0;

            // Running to 100 plus the bar width lets the highlight enter from beyond the left edge
            // and leave fully past the right one in two seconds. On a 400 px view, it spans -100
            // to 0 at value 0 and 400 to 500 at value 125.
            _animator = ValueAnimator.OfInt(0, 100 + InnerBarWidthPercentage);
            _animator.SetDuration(2000);
            _animator.SetInterpolator(new Android.Views.Animations.LinearInterpolator());
            _animator.Update += Animator_Update;
            _animator.AnimationEnd += Animator_AnimationEnd;
            _animator.Start();
        }

        void StopAnimating()
        {
            Progress = null;
            // Listeners are removed before Cancel, because cancelling an Android animator also
            // reports its end. Otherwise that end event would restart the loop.
            _animator?.RemoveAllListeners();
            _animator?.Cancel();
            Invalidate();
        }

        private void Animator_AnimationEnd(object sender, EventArgs e)
        {
            // The finished animator loses its handlers, and StartAnimating then builds a fresh
            // one, which keeps the loop going.
            _animator.RemoveAllListeners();
            StartAnimating();
        }
    }
}
