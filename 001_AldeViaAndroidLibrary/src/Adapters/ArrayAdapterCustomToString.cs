using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AldeVia.AndroidLibrary.Adapters
{
    /// <summary>
    /// Array adapter whose rows show the label the given function makes of each item, instead of
    /// the item's ToString. Values keeps the items themselves.
    /// </summary>
    public class ArrayAdapterCustomToString<T> : ArrayAdapter<T>
    {
        private readonly int _textViewResourceId;
        private readonly Func<T, string> _toString;

        public T[] Values { get; }

        public ArrayAdapterCustomToString(Context context, int resource, int textViewResourceId, T[] objects, Func<T, string> toString) : base(context, resource, textViewResourceId, objects)
        {
            _textViewResourceId = textViewResourceId;
            _toString = toString;
            Values = objects;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return BindRow(base.GetView(position, convertView, parent), position);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return BindRow(base.GetDropDownView(position, convertView, parent), position);
        }

        /// <summary>
        /// Writes the label over the text the base adapter put in the row.
        /// </summary>
        protected virtual View BindRow(View row, int position)
        {
            row.FindViewById<TextView>(_textViewResourceId).Text = _toString(Values[position]);
            return row;
        }
    }
}
