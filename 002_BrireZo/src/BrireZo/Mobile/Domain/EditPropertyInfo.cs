using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace BrireZo.Mobile.Domain
{
    /// <summary>
    /// Binds the properties of a model to their behaviors (the form fields): the model is written
    /// into them, read back from them, and validation messages land on the field of their property.
    /// A property is keyed by its name, as AldeVia's ValidationList keys it.
    /// </summary>
    public class EditPropertyInfo<T> : ILoadable, IEnumerable
    {
        private readonly IPropertiesContainer _propertiesContainer;
        private readonly List<(string Name, PropertyInfo Property, Func<T, object> Value, IPropertyBehavior Behavior)> _properties = new List<(string, PropertyInfo, Func<T, object>, IPropertyBehavior)>();
        private bool _isLoading;

        public EditPropertyInfo(IPropertiesContainer propertiesContainer)
        {
            _propertiesContainer = propertiesContainer;
        }

        public void Add(Expression<Func<T, object>> property, IPropertyBehavior behavior)
        {
            // Value-type properties arrive wrapped in a conversion to object.
            var member = (MemberExpression)((property.Body as UnaryExpression)?.Operand ?? property.Body);
            behavior.PropertiesContainer = _propertiesContainer;
            _properties.Add((member.Member.Name, (PropertyInfo)member.Member, property.Compile(), behavior));
        }

        public bool IsValid => _properties.All(p => p.Behavior.IsValid);

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                _properties.ForEach(p => p.Behavior.OnLoadingChanged(value));
            }
        }

        public void SetModel<TModel>(TModel model) where TModel : T
        {
            _properties.ForEach(p => p.Behavior.Set(p.Value(model)));
        }

        /// <summary>
        /// Reading a behavior validates its field again, so each one starts valid.
        /// </summary>
        public void UpdateModel(T model)
        {
            foreach (var p in _properties)
            {
                p.Behavior.IsValid = true;
                p.Property.SetValue(model, ConvertTo(p.Behavior.Get(), p.Property.PropertyType));
            }
        }

        public void DisplayValidationErrors(IEnumerable<ValidationResultInfo> validationResults)
        {
            _properties.ForEach(p => p.Behavior.ClearErrors());
            // The first field with an error is the one brought into view.
            _propertiesContainer?.LoseFocus();
            foreach (var result in validationResults ?? Enumerable.Empty<ValidationResultInfo>())
            {
                foreach (var p in _properties.Where(p => result.SourceMemberNames?.Contains(p.Name) == true))
                {
                    p.Behavior.DisplayError(result.Message);
                }
            }
        }

        public void OnModelSaved(Guid id)
        {
            _properties.ForEach(p => p.Behavior.OnModelSaved(id));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _properties.Select(p => p.Behavior).GetEnumerator();
        }

        private static object ConvertTo(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            // An empty field is no value for a number or a date.
            if (value == null || value as string == "" && target != typeof(string))
                return target == type && type.IsValueType ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(value))
                return value;
            if (target.IsEnum)
                return Enum.ToObject(target, value);
            return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
        }
    }
}
