/*
 * Collects validation failures for a model as pairs of property name and message, where each
 * message is an Android string resource filled with parameters. The failing property can be given
 * as a lambda, which GetPropertyName turns into a dotted path, or as a plain name. The extension
 * methods convert between this list and ValidationResultInfo, with one source member name per
 * error.
 */
using Android.Content;
using AldeVia.AndroidLibrary.Extensions;
using BrireZo.Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace AldeVia.AndroidLibrary.Code
{
    public class ValidationError
    {
        public ValidationError(string propertyName, string message)
        {
            PropertyName = propertyName;
            Message = message;
        }

        public string PropertyName { get; set; }
        public string Message { get; set; }

    }

    public class ValidationList<TModel> where TModel : class
    {
        /// <summary>
        /// True once any Validate call has failed; nothing here clears the list, so errors build up
        /// over the object's lifetime.
        /// </summary>
        public bool HasErrors => Exceptions.Count > 0;

        public List<ValidationError> Exceptions { get; private set; } = new List<ValidationError>();
        private Context _context;

        public ValidationList(Context context)
        {
            _context = context;
        }

        public bool Validate<TResult>(bool isValid, Expression<Func<TModel, TResult>> expression, int messageResourceId, params string[] messageParameters)
        {
            // The name is built only on failure, so passing checks skip the tree walk; for
            // example, Validate(false, m => m.Address.City, id) records "Address.City".
            if (!isValid)
            {
                string name = expression.GetPropertyName();
                Validate(isValid, name, messageResourceId, messageParameters);
            }

            return isValid;
        }

        public bool Validate(bool isValid, string propertyName, int messageResourceId, params string[] messageParameters)
        {
            if (!isValid)
            {
                // Each string parameter is wrapped as a Java object to fill the resource's format
                // placeholders.
                Exceptions.Add(new ValidationError(propertyName, _context.GetString(messageResourceId, messageParameters?.Select(p => (Java.Lang.Object)p).ToArray())));
            }

            return isValid;
        }
    }

    public static class ValidationExtensions
    {
        public static List<ValidationError> Flatten(this IEnumerable<ValidationResultInfo> validations)
        {
            if (validations != null && validations.Any())
            {
                // Entries without source member names are dropped, and only the first name of each
                // is kept, so an error on two members becomes one entry for the first.
                return validations
                    .Where(x => x.SourceMemberNames?.Any() == true)
                    .Select(x => new ValidationError(x.SourceMemberNames.First(), x.Message))
                    .ToList();
            }
            else
            {
                return new List<ValidationError>();
            }
        }

        public static IEnumerable<ValidationResultInfo> Unflatten(this List<ValidationError> errors)
        {
            return errors
                .Select(m => new ValidationResultInfo(m.Message, new string[] { m.PropertyName }))
                .ToList();
        }
    }
}
