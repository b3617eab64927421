// Device stand-in: Android.Widget.TextView and its text and button kinds, written from what the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class TextView : View
    {
        string _text = "";

        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            TextSize = Resources.ParseDimension("14sp");
            if (attrs is XmlAttributeSet x)
            {
                _text = x.Text("text") ?? "";
                Hint = x.Text("hint");
                if (x.Value("textSize") != null) TextSize = Resources.ParseDimension(x.Value("textSize"));
                if (x.Value("inputType") != null) InputType = ParseInputType(x.Value("inputType"));
            }
        }

        /// <summary>
        /// Any name not listed, such as a text variation like a password, gives plain ClassText
        /// here, so its variation flags are lost; Android maps each name to its own class and
        /// flags.
        /// </summary>
        static InputTypes ParseInputType(string value) => value.Split('|').Select(n => n.Trim() switch
        {
            "none" => InputTypes.Null,
            "number" => InputTypes.ClassNumber,
            "numberSigned" => InputTypes.ClassNumber | InputTypes.NumberFlagSigned,
            "numberDecimal" => InputTypes.ClassNumber | InputTypes.NumberFlagDecimal,
            "phone" => InputTypes.ClassPhone,
            "datetime" or "date" or "time" => InputTypes.ClassDatetime,
            _ => InputTypes.ClassText,
        }).Aggregate(InputTypes.Null, (a, b) => a | b);

        /// <summary>Setting the text raises TextChanged, as Android's setText tells its text watchers.</summary>
        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        public string Hint { get; set; }
        public string Error { get; set; }
        public virtual InputTypes InputType { get; set; }
        public float TextSize { get; set; }
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, Context.Resources.DisplayMetrics);
        /// <summary>
        /// Ignored here, as is the highlight color below; Android repaints the text with it.
        /// </summary>
        public void SetTextColor(Color color) { }
        public void SetHighlightColor(Color color) { }
        public GravityFlags Gravity { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>What a user can type here: a number field takes digits only (and a sign or decimal separator when its input type allows).</summary>
        internal string Typeable(string text)
        {
            var cls = InputType & InputTypes.MaskClass;
            if (cls == InputTypes.ClassNumber)
                return new string(text.Where(c => char.IsDigit(c) || c == '-' && InputType.HasFlag(InputTypes.NumberFlagSigned) || (c == '.' || c == ',') && InputType.HasFlag(InputTypes.NumberFlagDecimal)).ToArray());
            if (cls == InputTypes.ClassPhone)
                return new string(text.Where(c => char.IsDigit(c) || "+-()#*/ .,;N".Contains(c)).ToArray());
            return text;
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public partial class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public partial class CompoundButton : Button
    {
        bool _checked;
        IOnCheckedChangeListener _listener;

        public CompoundButton(Context context) : this(context, null) { }
        public CompoundButton(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _checked = (attrs as XmlAttributeSet)?.Value("checked") == "true";
        }

        /// <summary>A change tells the listener and CheckedChange, whether the user or the code made it, as on Android.</summary>
        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                OnCheckedChanged(value);
                _listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        private protected virtual void OnCheckedChanged(bool isChecked) { }
        private protected virtual void Toggle() => Checked = !Checked;
        internal override void OnClickAction() => Toggle();

        public ColorStateList ButtonTintList { get; set; }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;

        public interface IOnCheckedChangeListener { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class RadioButton : CompoundButton
    {
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        private protected override void Toggle() { if (!Checked) Checked = true; }
    }

    public partial class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// TextOn and TextOff stay null unless code sets them, since this stub reads no textOn or
        /// textOff attribute from the layout, unlike Android.
        /// </summary>
        public string TextOn { get; set; }
        public string TextOff { get; set; }

        private protected override void OnCheckedChanged(bool isChecked)
        {
            var t = isChecked ? TextOn : TextOff;
            if (t != null) Text = t;
        }
    }
}
