/*
 * Two property behaviors feed the application's last known location into a property container, one
 * for latitude and one for longitude. Reading a value while no location is known asks the handler
 * for a location and marks the behavior invalid. ClearErrors resets that flag, and incoming values
 * are ignored because the stored location is the only source.
 */
using System;
using BrireZo.Mobile.Domain;

namespace TransportTicketApp
{
    public class LatitudePropertyBehavior : IPropertyBehavior
    {
        public ILocationRequiredHandler LocationRequiredHandler { get; set; }
        public IPropertiesContainer PropertiesContainer { get; set; }
        public bool IsValid { get; set; } = true;

        public LatitudePropertyBehavior(ILocationRequiredHandler locationRequiredHandler)
        {
            this.LocationRequiredHandler = locationRequiredHandler;
        }

        public void ClearErrors() { IsValid = true; }
        /// <summary>
        /// The error text is not shown. Every validation error is treated as a missing location and
        /// triggers a location request.
        /// </summary>
        public void DisplayError(string error)
        {
            LocationRequiredHandler?.OnLocationRequired();
            IsValid = false;
        }
        public object Get()
        {
            if(TransportTicketApplication.LastLocation == null)
            {
                LocationRequiredHandler?.OnLocationRequired();
                IsValid = false;
            }
            // Returns 0 when no location is known, after marking the behavior invalid, so the
            // caller still gets a number.
            return TransportTicketApplication.LastLocation?.Latitude ?? 0;
        }
        public void OnLoadingChanged(bool isLoading) { }
        public void Set(object value) { }
        public void OnModelSaved(Guid id) { }
    }

    public class LongitudePropertyBehavior : IPropertyBehavior
    {
        public ILocationRequiredHandler LocationRequiredHandler { get; set; }
        public IPropertiesContainer PropertiesContainer { get; set; }
        public bool IsValid { get; set; } = true;

        public LongitudePropertyBehavior(ILocationRequiredHandler locationRequiredHandler)
        {
            this.LocationRequiredHandler = locationRequiredHandler;
        }

        public void ClearErrors() { IsValid = true; }
        public void DisplayError(string error)
        {
            LocationRequiredHandler?.OnLocationRequired();
            IsValid = false;
        }
        public object Get()
        {
            if(TransportTicketApplication.LastLocation == null)
            {
                LocationRequiredHandler?.OnLocationRequired();
                IsValid = false;
            }
            // With no location known this returns null rather than a number, after the same
            // request and invalid flag.
            return TransportTicketApplication.LastLocation?.Longitude;
        }
        public void OnLoadingChanged(bool isLoading) { }
        public void Set(object value) { }
        public void OnModelSaved(Guid id) { }
    }
}
