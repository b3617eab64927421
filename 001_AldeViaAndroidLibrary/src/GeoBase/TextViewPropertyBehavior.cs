/*
 * Binds a TextView as a typed form property: TextViewDataType decides how Get parses the text and
 * how Set formats a value. Get validates as it reads, showing a localized error through
 * DisplayError when parsing fails and clearing it otherwise, so every read also updates the error
 * state. Set writes formatted text and clears errors; zero numbers are shown as empty text.
 */
using Android.Views;
using Android.Widget;
using BrireZo.Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class TextViewPropertyBehavior : IPropertyBehavior, IAndroidViewProperty
    {
        private TextView _view;
        private TextViewDataType _type;

        public View View { get { return _view; } }

        public IPropertiesContainer PropertiesContainer { get; set; }
        public bool IsValid { get; set; } = true;
        /// <summary>
        /// With the default of true, OnLoadingChanged never changes Enabled.
        /// </summary>
        public bool IsDisabledByDefault { get; set; } = true;
        /// <summary>
        /// Whether the view was already disabled when the current loading started.
        /// </summary>
        private bool _disabledBeforeLoading;

        public TextViewPropertyBehavior(TextView view, TextViewDataType type = TextViewDataType.String)
        {
            _view = view;
            _type = type;
        }

        public TextViewPropertyBehavior(TextView view, TextViewDataType type, bool isDisabledByDefault) : this(view, type)
        {
            IsDisabledByDefault = isDisabledByDefault;
        }

        /// <summary>
        /// The pattern is not anchored, so it only needs an hour and minute group somewhere in the
        /// text, with or without a colon, with hours 0 to 23 and minutes 00 to 59.
        /// </summary>
        private static readonly Regex _regexTime = new Regex(@"([0-1]?[0-9]|2[0-3])(:)?[0-5][0-9]", RegexOptions.Compiled);
        public enum TextViewDataType
        {
            String,
            DateTimeWithoutSeconds,
            TimeWithoutSeconds,
            Long,
            LongNullable,
            Double,
            // Other names of the members above, chosen by the type of the bound property.
            Text = String, Code = String,
            TimeOfDay = DateTimeWithoutSeconds, Time = DateTimeWithoutSeconds, TimeStamp = DateTimeWithoutSeconds, DateTime = DateTimeWithoutSeconds,
            TimeSpan = TimeWithoutSeconds,
            /// <summary>
            /// Because these names share values, a switch on the type cannot tell them apart:
            /// Decimal is read with long.TryParse, so 1.5 is reported as an invalid number.
            /// </summary>
            Integer = LongNullable, Decimal = LongNullable, LongDash = LongNullable
        }

        public void DisplayError(string error)
        {
            _view.Error = error;
            IsValid = string.IsNullOrEmpty(error);
            PropertiesContainer?.FocusProperty(this);
        }

        /// <summary>
        /// stringResource is a resource id looked up through the view's context; a failure both
        /// shows the message and asks the container to focus this property.
        /// </summary>
        protected void HandleValidationResult(bool failed, int stringResource)
        {
            if (failed)
            {
                DisplayError(_view.Context.GetString(stringResource));
            }
            else
            {
                ClearErrors();
            }
        }

        public object Get()
        {
            var value = _view.Text;

            switch (_type)
            {
                case TextViewDataType.DateTimeWithoutSeconds:
                    // The text is tried as hh:mm, then as hhmm, and it must both parse and match
                    // the time pattern. Example: 09:30 or 0930 gives today's date at 09:30, while
                    // unparsable text shows InvalidTime and gives today at midnight.
                    var parsedTimeWithouthSeconds = TimeSpan.TryParseExact(value, @"hh\:mm", CultureInfo.CurrentCulture, TimeSpanStyles.None, out var timeOfDayParsed);
                    if (!parsedTimeWithouthSeconds) parsedTimeWithouthSeconds = TimeSpan.TryParseExact(value, "hhmm", CultureInfo.CurrentCulture, TimeSpanStyles.None, out timeOfDayParsed);

                    HandleValidationResult(!parsedTimeWithouthSeconds || !_regexTime.IsMatch(value), Resource.String.InvalidTime);

                    return DateTime.Now.Date.Add(parsedTimeWithouthSeconds ? timeOfDayParsed : TimeSpan.Zero);
                case TextViewDataType.TimeWithoutSeconds:
                    var parsed = TimeSpan.TryParseExact(value, @"hh\:mm", CultureInfo.CurrentCulture, TimeSpanStyles.None, out var timeOfDay);
                    if (!parsed) parsed = TimeSpan.TryParseExact(value, "hhmm", CultureInfo.CurrentCulture, TimeSpanStyles.None, out timeOfDay);

                    HandleValidationResult(!parsed || !_regexTime.IsMatch(value), Resource.String.InvalidTime);

                    // Same parsing as above, but the TimeSpan itself is returned, or TimeSpan.Zero
                    // when parsing failed.
                    return parsed ? timeOfDay : TimeSpan.Zero;
                case TextViewDataType.Long:
                    var parsedSuccessfullyLong = long.TryParse(value, out var longValue);
                    HandleValidationResult(!parsedSuccessfullyLong, Resource.String.InvalidNumber);
                    // Empty or non-numeric text shows InvalidNumber and reads as 0.
                    return parsedSuccessfullyLong ? longValue : 0;
                case TextViewDataType.LongNullable:
                    var parsedSuccessfullyLongNull = long.TryParse(value, out var longValueNull);
                    // Empty text is valid and reads as null; text that does not parse shows
                    // InvalidNumber and reads as 0, since the failed parse leaves longValueNull at
                    // 0.
                    HandleValidationResult(!parsedSuccessfullyLongNull && !string.IsNullOrEmpty(value), Resource.String.InvalidNumber);
                    return !string.IsNullOrEmpty(value) ? longValueNull : (long?)null;
                case TextViewDataType.Double:
                    // Parsing uses the current culture, so the decimal separator follows the
                    // device locale; invalid or empty text reads as 0 with an error.
                    var parsedSuccessfullyDouble = double.TryParse(value, out var doubleValue);
                    HandleValidationResult(!parsedSuccessfullyDouble, Resource.String.InvalidNumber);
                    return parsedSuccessfullyDouble ? doubleValue : 0;
                default:
                    return value;
            }
        }

        public void Set(object value)
        {
            string viewValue = null;
            switch (_type)
            {
                case TextViewDataType.TimeWithoutSeconds:
                    if (value is TimeSpan span)
                    {
                        viewValue = span.ToString(@"hh\:mm");
                        // A value that is not a TimeSpan leaves viewValue null, so the text is
                        // emptied and any existing error is kept.
                        ClearErrors();
                    }
                    break;
                case TextViewDataType.DateTimeWithoutSeconds:
                    if (value is DateTime time)
                    {
                        viewValue = time.ToString(@"HH\:mm");
                        ClearErrors();
                    }
                    break;
                case TextViewDataType.Long:
                case TextViewDataType.LongNullable:
                    // Zero and null both show as empty text, so after Set(0L) a Long field reads
                    // back as an InvalidNumber error with 0, while a LongNullable field reads back
                    // null; Set(42L) shows 42.
                    if (((long?)value).GetValueOrDefault() != default)
                    {
                        viewValue = value?.ToString();
                        ClearErrors();
                    }
                    else
                    {
                        viewValue = null;
                        ClearErrors();
                    }
                    break;
                case TextViewDataType.Double:
                    // 0.0 shows as empty text, which Get then reports as an invalid number.
                    if ((double)value != default)
                    {
                        viewValue = value?.ToString();
                        ClearErrors();
                    }
                    else
                    {
                        viewValue = null;
                        ClearErrors();
                    }
                    break;
                default:
                    viewValue = value?.ToString();
                    ClearErrors();
                    break;
            }

            _view.Text = viewValue;
        }

        public void ClearErrors()
        {
            _view.Error = null;
            IsValid = true;
        }

        /// <summary>
        /// Disables the view while loading unless it was disabled by default; a view already
        /// disabled when loading starts stays disabled afterwards.
        /// </summary>
        public void OnLoadingChanged(bool isLoading)
        {
            var wasEnabled = _view.Enabled;
            if (!IsDisabledByDefault && !_disabledBeforeLoading)
            {
                _view.Enabled = !isLoading;
            }

            // Trace with IsDisabledByDefault false and the view enabled: loading starts and
            // disables it, the flag stays false, and when loading ends the view is enabled again.
            // If the view was disabled when loading started, the flag becomes true, the end of
            // loading leaves the view disabled, and the flag is reset.
            _disabledBeforeLoading = !wasEnabled && isLoading;
        }

        public void OnModelSaved(Guid id)
        {
        }
    }
}
