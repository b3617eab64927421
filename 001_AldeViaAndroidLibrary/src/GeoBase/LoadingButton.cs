/*
 * A RelativeLayout that swaps between two child views using state objects: a styled inner Button
 * while idle and a centred ProgressBar while loading. The IsLoading setter asks the current state
 * to remove its child, flips the flag, then asks the new current state to add its own child. Each
 * state builds its child once and reuses it. A tap on the inner Button raises BtnClicked, which
 * (for buttons inflated from XML) goes to the current state, and the normal state starts loading
 * when LoadOnClick is set. LoadFor shows the spinner for a fixed time and clears it on the main
 * thread.
 */
using System;
using System.Text;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.Content.Res;
using AldeVia.AndroidLibrary.Util;
using Android.Util;
using BrireZo.Mobile.Domain;
using System.Timers;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class LoadingButton : RelativeLayout, ILoadable
    {
        private bool _isLoading;
        /// <summary>
        /// Protected and assignable so that a subclass can swap in its own state before the first
        /// draw, as LoadingIcon does.
        /// </summary>
        protected ButtonState StateLoading = new LoadingState();
        protected ButtonState StateNormal = new NormalState();
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                // With CanLoad false, requests to start loading are ignored, but stopping is
                // always allowed.
                if (value && !CanLoad)
                    return;

                // Finish has to run before the flag changes, because State is derived from
                // IsLoading. For example, going from false to true removes the inner button, then
                // LoadingState.Draw adds the spinner. Setting the same value again removes and
                // re-adds the same child.
                State.Finish(this);

                _isLoading = value;

                State.Draw(this);
            }
        }

        /// <summary>
        /// Raised by the inner Button's click handler, with this LoadingButton as the sender.
        /// </summary>
        public event EventHandler BtnClicked;

        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                // Both states receive the text. NormalState applies it only once its button
                // exists; before that, Draw reads btn.Text when it creates the button.
                StateLoading.SetText(value);
                StateNormal.SetText(value);
            }
        }

        public Drawable InitialBackground { get; set; }
        public int ButtonStyleId { get; set; }

        public bool LoadOnClick { get; set; }

        /// <summary>
        /// Delegated to the current state. While loading, LoadingState keeps its own flag, and the
        /// inner button is not touched.
        /// </summary>
        public override bool Enabled {
            get
            {
                return State.Enabled;
            }
            set
            {
                State.Enabled = value;
            }
        }

        private ButtonState State
        {
            get
            {
                if (!IsLoading)
                {
                    return StateNormal;
                }
                else
                {
                    return StateLoading;
                }
            }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool CanLoad { get; set; } = true;

        public LoadingButton(Context context) : base(context)
        {

            Initialize(context, null);
        }

        public LoadingButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public LoadingButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, attrs);
        }


        /// <summary>
        /// With no attributes, only IsLoading = false runs. That draws the normal state but leaves
        /// BtnClicked without the internal state handler.
        /// </summary>
        protected virtual void Initialize(Context context, IAttributeSet attrs)
        {
            if (attrs != null)
            {
                // Layout parameters are built from the XML so NormalState can copy the width; a
                // button made in code has none until its parent gives them.
                LayoutParameters = GenerateLayoutParams(attrs);

                TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.LoadingButton);
                // Text is set before the first Draw so the inner button is created with it.
                Text = a.GetString(Resource.Styleable.LoadingButton_text);

                // Captured before any state clears the background, so LoadingState.Finish can
                // restore it.
                InitialBackground = Background;

                // Clicks are routed to the current state only for buttons built from XML. External
                // subscribers still receive the event either way.
                BtnClicked += LoadingButton_Click;
                ButtonStyleId = a.GetResourceId(Resource.Styleable.LoadingButton_btnStyle,0);
                LoadOnClick = a.GetBoolean(Resource.Styleable.LoadingButton_loadOnClick, true);

                // This assignment triggers the first Draw even when the value is false, because
                // the setter always finishes and draws.
                IsLoading = a.GetBoolean(Resource.Styleable.LoadingButton_isLoading, false);
                a.Recycle();
            }
            else
                IsLoading = false;
        }

        public void LoadingButton_Click(object sender, EventArgs e)
        {
            State.BtnClick(this, e);
        }

        /// <summary>
        /// If CanLoad is false, the first assignment does nothing, yet the timer still sets
        /// IsLoading to false later.
        /// </summary>
        public void LoadFor(TimeSpan time)
        {
            IsLoading = true;
            var timer = new System.Timers.Timer(time.TotalMilliseconds);
            timer.AutoReset = false;
            timer.Elapsed += (object obj, ElapsedEventArgs e) =>
            {
                // System.Timers raises Elapsed off the UI thread, so the view change is posted to
                // the main looper.
                new Handler(Context.MainLooper).Post(() =>
                {
                    IsLoading = false;
                });
                // The one-shot timer (AutoReset is false) disposes itself after it fires.
                timer.Dispose();
            };
            timer.Enabled = true;
            timer.Start();
        }

        protected abstract class ButtonState
        {
            /// <summary>
            /// Height in dp, converted to pixels for both the spinner size and the inner button
            /// height.
            /// </summary>
            public const int Height = 50;

            public abstract void Draw(LoadingButton btn);
            public abstract void Finish(LoadingButton btn);
            public virtual void BtnClick(LoadingButton sender, EventArgs e) { }
            public virtual void SetText(string text) { }
            public virtual bool Enabled { get; set; }
        }
        protected class LoadingState : ButtonState
        {
            public ProgressBar _progressBar;

            public override void Draw(LoadingButton btn)
            {
                // The background is dropped so only the spinner shows; Finish restores it.
                btn.Background = null;

                // Built once as a centred square Height dp on a side, then re-added on every later
                // draw.
                if (_progressBar == null)
                {
                    _progressBar = new ProgressBar(btn.Context);

                    var standardHeight = (int)UIUtils.ConvertDpToPixel(LoadingButton.ButtonState.Height, btn.Context);

                    var params_ = new LayoutParams(standardHeight, standardHeight);

                    params_.AddRule(LayoutRules.CenterInParent);

                    _progressBar.LayoutParameters = params_;
                }
                btn.AddView(_progressBar);
            }

            public override void Finish(LoadingButton btn)
            {
                if(_progressBar!=null)
                {
                    btn.RemoveView(_progressBar);
                }
                btn.Background = btn.InitialBackground;
            }
        }

        protected class NormalState: ButtonState
        {
            Button innerBtn;
            /// <summary>
            /// Before the inner button exists, this reads true and ignores writes.
            /// </summary>
            public override bool Enabled { get => innerBtn?.Enabled ?? true; set { if (innerBtn != null) innerBtn.Enabled = value; } }

            public override void BtnClick(LoadingButton sender, EventArgs e)
            {
                if (sender.LoadOnClick)
                {
                    // Goes through the IsLoading setter, so CanLoad is still respected.
                    sender.IsLoading = true;
                }
            }

            public override void Draw(LoadingButton btn)
            {
                if(innerBtn == null)
                {
                    var standardHeight = (int)UIUtils.ConvertDpToPixel(LoadingButton.ButtonState.Height, btn.Context);
                    // The width is copied from the XML layout parameters when there are any,
                    // otherwise it is wrap-content. The height is always Height dp.
                    var params_ = new LayoutParams(btn.LayoutParameters?.Width ?? ViewGroup.LayoutParams.WrapContent, standardHeight);
                    params_.AddRule(LayoutRules.CenterInParent);
                    // The ButtonStyleId theme is applied through a ContextThemeWrapper.
                    innerBtn = new Button(new ContextThemeWrapper(btn.Context, btn.ButtonStyleId), null, 0)
                    {
                        Text = btn.Text,
                        LayoutParameters = params_
                    };

                    // Attached only once, when the button is created, so re-adding the button does
                    // not stack handlers.
                    innerBtn.Click += (object sender, EventArgs e) =>
                    {
                        btn.BtnClicked?.Invoke(btn, e);
                    };
                }
                btn.AddView(innerBtn);
            }

            public override void Finish(LoadingButton btn)
            {
                if (innerBtn != null)
                {
                    btn.RemoveView(innerBtn);
                }
            }

            public override void SetText(string text)
            {
                if (innerBtn != null)
                    innerBtn.Text = text;
            }
        }

    }
}
