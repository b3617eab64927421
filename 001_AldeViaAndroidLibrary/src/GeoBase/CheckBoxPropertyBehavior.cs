/*
 * Binds an Android CheckBox as a boolean form property: Get reads its checked state, Set writes
 * it, and tapping any label view passed in flips it. An error goes to the CheckBox's own error
 * text and marks the property invalid.
 */
using BrireZo.Mobile.Domain;
using Android.Widget;
using System;
using Android.Views;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class CheckBoxPropertyBehavior : IPropertyBehavior, IAndroidViewProperty
    {
        private CheckBox _checkBox;

        public bool IsValid { get; set; } = true;

        public CheckBoxPropertyBehavior(CheckBox checkbox, params View[] labels)
        {
            _checkBox = checkbox;
            foreach (var label in labels)
            {
                // Each label toggles through Get and Set, so tapping a label has the same effect
                // as tapping the box.
                label.Click += (obj, e) => Set(!(bool)Get());
            }
        }

        public View View { get { return _checkBox; } }

        public IPropertiesContainer PropertiesContainer { get; set; }

        public void ClearErrors()
        {
            _checkBox.Error = null;
            IsValid = true;
        }

        public void DisplayError(string error)
        {
            _checkBox.Error = error;
            IsValid = string.IsNullOrEmpty(error);
            PropertiesContainer?.FocusProperty(this);
        }

        public object Get()
        {
            return _checkBox.Checked;
        }

        public void OnLoadingChanged(bool isLoading)
        {
            _checkBox.Enabled = !isLoading;
        }

        public void Set(object value)
        {
            // Values that are not bool, including null, are ignored and the box keeps its state.
            if (value is bool)
            {
                _checkBox.Checked = (bool)value;
            }
        }

        public void OnModelSaved(Guid id)
        {
        }
    }
}
