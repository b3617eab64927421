/*
 * Binds a Spinner backed by an ArrayAdapter of T as a form property: Get returns the selected item
 * and Set selects a value's position. Errors are shown by hooking ItemSelected so that the
 * selected item's text view, found by the text resource id, is rewritten with the error, and
 * ClearErrors unhooks that handler.
 */
using BrireZo.Mobile.Domain;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using System;
using System.Linq;
using AldeVia.AndroidLibrary.Adapters;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class SpinnerArrayAdapterPropertyBehavior<T> : IPropertyBehavior, IAndroidViewProperty
    {
        private Spinner _spinner;
        private int _itemResourceId;
        private int _textResourceId;
        /// <summary>
        /// The error written on each selected item until ClearErrors, and the item text's size
        /// before it was first halved.
        /// </summary>
        private string _error;
        private float? _textSize;

        public bool IsValid { get; set; } = true;

        public SpinnerArrayAdapterPropertyBehavior(Spinner spinner, int itemResourceId, int textResourceId)
        {
            _spinner = spinner;
            _itemResourceId = itemResourceId;
            _textResourceId = textResourceId;
        }

        public View View { get { return _spinner; } }

        public IPropertiesContainer PropertiesContainer { get; set; }

        public void ClearErrors()
        {
            // Only the handler is removed; the error text, color, size and alignment already
            // written on the selected view are left as they are.
            _spinner.ItemSelected -= Spinner_ItemSelected;
            IsValid = true;
        }

        public void DisplayError(string error)
        {
            // An empty spinner gets a one-item adapter holding a blank string, so that there is a
            // selected view to write the error into. That adapter is an ArrayAdapter of T only
            // when T is string, so otherwise Get returns null.
            if (_spinner.Adapter == null || _spinner.Adapter.Count == 0)
            {
                _spinner.Adapter = new ArrayAdapter<string>(_spinner.Context, _itemResourceId, _textResourceId, new string[] { " " });
            }

            if (_spinner.SelectedView == null)
            {
                _spinner.SetSelection(0);
            }

            // One handler rewrites the selected text with the latest error, until ClearErrors.
            _error = error;
            _spinner.ItemSelected -= Spinner_ItemSelected;
            _spinner.ItemSelected += Spinner_ItemSelected;

            IsValid = string.IsNullOrEmpty(error);
            PropertiesContainer?.FocusProperty(this);
        }

        public object Get()
        {
            var adapter = _spinner.Adapter as ArrayAdapter<T>;

            // With no selection the position is -1, and null is returned, as it is for an adapter
            // of another item type.
            if (adapter != null && _spinner.SelectedItemPosition >= 0)
            {
                return adapter.GetItem(_spinner.SelectedItemPosition);
            }
            else
            {
                return null;
            }
        }

        public void OnLoadingChanged(bool isLoading)
        {
            _spinner.Enabled = !isLoading;
        }

        public void Set(object value)
        {
            var adapter = _spinner.Adapter as ArrayAdapter<T>;
            if (adapter != null)
            {
                var valueIndex = adapter.GetPosition((T)value);

                // For a custom ToString adapter the position is taken from its Values list instead
                // of from the displayed items. A value that is not found gives -1, which is passed
                // to SetSelection as it is.
                if(adapter is ArrayAdapterCustomToString<T> arrayAdapterCustomToString)
                {
                    valueIndex = arrayAdapterCustomToString.Values.ToList().IndexOf((T)value);
                }

                _spinner.SetSelection(valueIndex);
            }
        }

        /// <summary>
        /// Replaces the selected item's text with the error, drawn in red, right-aligned and at
        /// half the item's size.
        /// </summary>
        private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (_spinner.SelectedView != null)
            {
                var selectedTxtView = _spinner.SelectedView.FindViewById<TextView>(_textResourceId);
                // The size is captured only on the first call, so repeated calls keep half the
                // original: a 40 px item becomes 20 px each time, never 10 px.
                _textSize ??= selectedTxtView.TextSize;
                selectedTxtView.Error = _error;
                selectedTxtView.Text = _error + "  ";
                selectedTxtView.SetTextColor(Color.Red);
                selectedTxtView.SetTextSize(global::Android.Util.ComplexUnitType.Px, _textSize.Value*0.5f);
                selectedTxtView.TextAlignment = (TextAlignment.TextEnd);
            }
        }

        public void OnModelSaved(Guid id)
        {
        }
    }
}
