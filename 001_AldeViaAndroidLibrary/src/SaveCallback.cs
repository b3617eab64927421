/*
 * Registers handlers on the base Callback: Finally removes it from the activity's loading objects
 * (when it was added) and clears the field's IsLoading flag, Fail passes the result's
 * ValidationResult to the field, and Done hands the id picked by idSelector to OnModelSaved, each
 * UI step through RunOnUiThread.
 */
using System;
using Android.App;
using BrireZo.Mobile.Domain;

namespace AldeVia.AndroidLibrary
{
    public class SaveCallback<T> : Callback<T>
    {
        public SaveCallback(Activity context, EditPropertyInfo<T> propertyInfo, Func<T, Guid> idSelector)
        {
            if (context is GeoBase.ILoadableSubscriber loadable)
            {
                loadable.LoadingObjects.Add(this);
                Finally(() => loadable.LoadingObjects.Remove(this));
            }

            Finally(() => context.RunOnUiThread(() => propertyInfo.IsLoading = false));
            Fail((code, res) => context.RunOnUiThread(() => propertyInfo.DisplayValidationErrors(res.ValidationResult)));
            Done(res => context.RunOnUiThread(() => propertyInfo.OnModelSaved(idSelector(res))));
        }
    }
}
