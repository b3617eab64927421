/*
 * A toggle button whose look and behaviour come from a replaceable CheckBoxState object rather
 * than from its checked flag. Each state names a colour and an icon resource, builds a tinted icon
 * from them, and decides which state follows a tap. Setting CurrentState redraws the background
 * with the new icon. A tap lets the current state pick its successor and then raises
 * OnCheckedChanged with that new state. The view measures itself as a 40 dp square unless the
 * parent imposes an exact size.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;

using Java.Lang;

using System;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public abstract class CheckBoxState
    {
        public Context Context { get; }

        public abstract int ColorResourceId { get; }
        public abstract int IconResourceId { get; }

        public Drawable Icon
        {
            get
            {
                // Mutate gives this drawable its own state, so the colour filter does not tint
                // other users of the same resource. Each read of Icon builds a fresh drawable.
                var drawable = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, IconResourceId).Mutate();
                if (drawable != null)
                {
                    var color = new Color(AndroidX.Core.Content.ContextCompat.GetColor(Context, ColorResourceId));
                    // SrcIn keeps the icon's shape and replaces its colours with the state's
                    // colour.
                    drawable.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                }

                return drawable;
            }
        }

        public abstract void OnClick(MultipleStateCheckBox checkbox);

        public CheckBoxState(Context context)
        {
            Context = context;
        }
    }

    /// <summary>
    /// Checked and Unchecked alternate on taps.
    /// </summary>
    public class CheckedCheckboxState : CheckBoxState
    {
        public CheckedCheckboxState(Context context) : base(context)
        {

        }

        public override int ColorResourceId => Resource.Color.colorGreen;

        public override int IconResourceId => Resource.Drawable.fa_check_circle;

        public override void OnClick(MultipleStateCheckBox checkbox)
        {
            checkbox.CurrentState = new UncheckedCheckboxState(Context);
        }
    }

    /// <summary>
    /// This state is entered only by assigning it to CurrentState, and the next tap moves it to
    /// Checked.
    /// </summary>
    public class SemiCheckedCheckboxState : CheckBoxState
    {
        public SemiCheckedCheckboxState(Context context) : base(context)
        {

        }

        public override int ColorResourceId => Resource.Color.colorGreen;

        public override int IconResourceId => Resource.Drawable.fa_minus_circle;

        public override void OnClick(MultipleStateCheckBox checkbox)
        {
            checkbox.CurrentState = new CheckedCheckboxState(Context);
        }
    }

    public class UncheckedCheckboxState : CheckBoxState
    {
        public UncheckedCheckboxState(Context context) : base(context)
        {

        }

        public override int ColorResourceId => Resource.Color.colorDarkGray;

        public override int IconResourceId => Resource.Drawable.fa_circle;

        public override void OnClick(MultipleStateCheckBox checkbox)
        {
            checkbox.CurrentState = new CheckedCheckboxState(Context);
        }
    }

    public class MultipleStateCheckBox : ToggleButton, CompoundButton.IOnCheckedChangeListener
    {
        float _viewWidth;
        float _viewHeight;

        CheckBoxState _currentState;
        public CheckBoxState CurrentState
        {
            get => _currentState;
            set
            {
                _currentState = value;
                UpdateState();
            }
        }

        private event EventHandler<CheckBoxState> _onCheckedChanged;
        public event EventHandler<CheckBoxState> OnCheckedChanged
        {
            // Adding a handler drops every handler added before, so at most one subscriber is
            // notified.
            add
            {
                if (_onCheckedChanged != null)
                    _onCheckedChanged = null;

                _onCheckedChanged += value;
            }
            remove => _onCheckedChanged -= value;
        }

        void UpdateState()
        {
            // The state's icon becomes the whole background, so no separate check mark is drawn.
            Background = _currentState.Icon;
        }

        public MultipleStateCheckBox(Context context) : base(context)
        {
            Init(context);
        }

        public MultipleStateCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        void Init(Context context, IAttributeSet attrs = null)
        {
            // Half scale shrinks the drawn button without changing its measured size.
            ScaleX = 0.5f;
            ScaleY = 0.5f;
            Gravity = Android.Views.GravityFlags.Center;

            // Clearing both labels leaves only the background icon visible.
            TextOn = null;
            TextOff = null;

            // The default size is 40 dp on both sides, converted to pixels for the current
            // density.
            _viewWidth = DimensionUtil.DpToPx(context, 40);
            _viewHeight = DimensionUtil.DpToPx(context, 40);

            SetOnCheckedChangeListener(this);
        }

        void CompoundButton.IOnCheckedChangeListener.OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            // The checked flag passed in is ignored. A state must be assigned before the first
            // tap, because the current state picks the next one and the event then reports that
            // new state.
            _currentState.OnClick(this);

            _onCheckedChanged?.Invoke(this, _currentState);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Width is handled first and height second, so when both are exact, the height sets
            // both sides. Exact 100 by exact 60 gives 60 by 60. Exact 100 with a non-exact height
            // gives 100 by 100.
            SetOptimumSize(Android.Views.View.MeasureSpec.GetMode(widthMeasureSpec), widthMeasureSpec);
            SetOptimumSize(Android.Views.View.MeasureSpec.GetMode(heightMeasureSpec), heightMeasureSpec);

            SetMeasuredDimension((int)_viewWidth, (int)_viewHeight);
        }

        void SetOptimumSize(Android.Views.MeasureSpecMode measureSpecMode, int measureSpec)
        {
            var size = Android.Views.View.MeasureSpec.GetSize(measureSpec);
            if (measureSpecMode == Android.Views.MeasureSpecMode.Exactly)
            {
                // Only an exact spec changes the size, and it sets both sides to keep the view
                // square. Other modes keep the values from the last pass or the 40 dp default.
                _viewHeight = size;
                _viewWidth = size;
            }
        }
    }
}
