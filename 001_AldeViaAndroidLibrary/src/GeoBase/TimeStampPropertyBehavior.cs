/*
 * A property with no view whose value is the current local time, read anew on each Get; Set,
 * errors and loading are ignored, and IsValid stays true unless set from outside.
 */
using BrireZo.Mobile.Domain;
using System;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class TimeStampPropertyBehavior : IPropertyBehavior
    {
        public IPropertiesContainer PropertiesContainer { get; set; }

        public bool IsValid { get; set; } = true;
        public void ClearErrors()
        {
        }

        public void DisplayError(string error)
        {
        }

        public object Get()
        {
            return DateTimeOffset.Now;
        }

        public void OnLoadingChanged(bool isLoading)
        {
        }

        public void Set(object value)
        {
        }

        public void OnModelSaved(Guid id)
        {
        }
    }
}
