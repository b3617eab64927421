/*
 * Declares contracts for editable property views: loading state, validation with error display,
 * value get and set, a reaction to a model save, and a focus-managing container. Behavior and
 * container reference each other, so a behavior can hand itself to FocusProperty.
 */
using System;
using Newtonsoft.Json;
using MobileClocking;
using MobileClocking.Domain;

namespace BrireZo.Mobile.Domain
{
    public interface ILoadable
    {
        Boolean IsLoading { get; set; }
    }

    public interface IPropertyBehavior
    {
        void DisplayError(String error);
        void ClearErrors();

        Boolean IsValid { get; set; }

        void Set(Object value);
        Object Get();

        void OnLoadingChanged(Boolean isLoading);

        IPropertiesContainer PropertiesContainer { get; set; }
        void OnModelSaved(Guid id);
    }

    public interface IEditable<T>
    {
        EditPropertyInfo<T> EditPropertyInfo { get; set; }
    }

    public interface IPropertiesContainer
    {
        void FocusProperty(IPropertyBehavior behavior);
        void LoseFocus();
    }
}
