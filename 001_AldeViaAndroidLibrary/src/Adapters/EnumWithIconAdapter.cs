using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AldeVia.AndroidLibrary.Util;

namespace AldeVia.AndroidLibrary.Adapters
{
    /// <summary>
    /// An enum value with the glyph shown beside it.
    /// </summary>
    public class EnumWithIcon<T>
    {
        public string Icon { get; set; }
        public T Value { get; set; }
    }

    /// <summary>
    /// Array adapter of enum values: each row shows the value translated through EnumTranslator
    /// from the string arrays of arrayType, and its icon glyph in the icon view.
    /// </summary>
    public class EnumWithIconAdapter<T> : ArrayAdapterCustomToString<T> where T : Enum
    {
        private readonly int _iconViewResourceId;
        private readonly List<EnumWithIcon<T>> _items;

        public EnumWithIconAdapter(Context context, Type arrayType, int resource, int textViewResourceId, int iconViewResourceId, List<EnumWithIcon<T>> items)
            : base(context, resource, textViewResourceId, items.Select(m => m.Value).ToArray(), m => EnumTranslator.GetInstance(context, arrayType).GetTranslation(m))
        {
            _iconViewResourceId = iconViewResourceId;
            _items = items;
        }

        protected override View BindRow(View row, int position)
        {
            row.FindViewById<TextView>(_iconViewResourceId).Text = _items[position].Icon;
            return base.BindRow(row, position);
        }
    }
}
