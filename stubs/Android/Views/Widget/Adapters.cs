// Device stand-in: Android.Widget adapters, AdapterView and Spinner, written from what the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public partial class ArrayAdapter<T> : Java.Lang.Object, ISpinnerAdapter
    {
        readonly List<T> _objects;
        readonly Context _context;
        readonly int _resource, _fieldId;

        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects)
        {
            _context = context;
            _resource = resource;
            _fieldId = textViewResourceId;
            _objects = objects.ToList();
        }

        public int Count => _objects.Count;
        public T GetItem(int position) => _objects[position];
        public int GetPosition(T item) => _objects.IndexOf(item);

        public virtual View GetView(int position, View convertView, ViewGroup parent) => CreateView(position, convertView, parent, _resource);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => CreateView(position, convertView, parent, _resource);

        /// <summary>The row layout with the item's ToString() in its text view (the row itself when no text view id is given).</summary>
        View CreateView(int position, View convertView, ViewGroup parent, int resource)
        {
            var view = convertView ?? LayoutInflater.From(_context).Inflate(resource, parent, false);
            var text = (_fieldId == 0 ? view as TextView : view.FindViewById<TextView>(_fieldId))
                ?? throw new InvalidOperationException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = _objects[position]?.ToString();
            return view;
        }
    }

    public abstract partial class AdapterView : ViewGroup
    {
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>The position asked for last (Android answers the next selection, before its layout).</summary>
        public int SelectedItemPosition { get; private protected set; } = -1;
        public View SelectedView { get; private protected set; }

        private protected void OnItemSelected(int position) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));

        public partial class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    /// <summary>
    /// A spinner as Android runs it: a new adapter or selection is laid out on the next turn of the UI queue,
    /// where the selected row's view is made through the adapter, and ItemSelected follows on the turn after,
    /// only when the laid-out position differs from the one last reported (a new adapter reports again).
    /// </summary>
    public partial class Spinner : AdapterView
    {
        ISpinnerAdapter _adapter;
        int _laidOut = -1, _reported = -1;
        bool _layoutPending;

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ISpinnerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                _laidOut = _reported = -1;
                RemoveAllViews();
                SelectedView = null;
                SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1;
                RequestLayout();
            }
        }

        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
            RequestLayout();
        }

        void RequestLayout()
        {
            if (_layoutPending) return;
            _layoutPending = true;
            Post(Layout);
        }

        void Layout()
        {
            _layoutPending = false;
            int count = _adapter?.Count ?? 0;
            if (count == 0) { RemoveAllViews(); SelectedView = null; _laidOut = -1; return; }
            if (SelectedItemPosition >= 0 && SelectedItemPosition < count && (SelectedItemPosition != _laidOut || SelectedView == null))
            {
                _laidOut = SelectedItemPosition;
                RemoveAllViews();
                SelectedView = _adapter.GetView(_laidOut, null, this);
                AddView(SelectedView);
            }
            if (_laidOut != _reported)
            {
                _reported = _laidOut;
                Post(() => { if (_laidOut == _reported && _laidOut >= 0) OnItemSelected(_laidOut); });
            }
        }
    }
}
