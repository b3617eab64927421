/*
 * Shows a form-level error message in a TextView that is hidden when there is no message; the
 * property's value is only stored and handed back, never displayed.
 */
using BrireZo.Mobile.Domain;
using Android.Widget;
using Android.Views;
using System;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class ValidationSummaryPropertyBehavior : IPropertyBehavior, IAndroidViewProperty
    {
        private TextView _txtView;
        private object _value;

        public bool IsValid { get; set; } = true;

        public ValidationSummaryPropertyBehavior(TextView txtView)
        {
            _txtView = txtView;
        }

        public View View { get { return _txtView; } }

        public IPropertiesContainer PropertiesContainer { get; set; }

        public void ClearErrors()
        {
            // Clearing hides the view so that it takes no layout space while there is no error.
            _txtView.Text = null;
            _txtView.Visibility = ViewStates.Gone;

            IsValid = true;
        }

        public void DisplayError(string error)
        {
            _txtView.Text = error;
            _txtView.Visibility = string.IsNullOrEmpty(error) ? ViewStates.Gone : ViewStates.Visible;

            IsValid = string.IsNullOrEmpty(error);
            // Focus is requested only for a non-empty error, so DisplayError with an empty message
            // hides the summary without moving focus.
            if (!IsValid) PropertiesContainer?.FocusProperty(this);
        }

        public object Get()
        {
            return _value;
        }

        public void OnLoadingChanged(bool isLoading)
        {
        }

        public void Set(object value)
        {
            _value = value;
        }

        public void OnModelSaved(Guid id)
        {
        }
    }
}
