/*
 * A LinearLayout whose direct children act as the segments of a single-choice control. Styling
 * comes from XML attributes, each child added gets a click handler that selects it by position,
 * and UpdateStyles repaints every child with the selected or not-selected background and tints its
 * text and images. OnSelectedIndexChanged fires only when the index changes, while OnItemSelected
 * fires on every tap.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class SegmentedControl : LinearLayout
    {
        private Drawable _selectedBackground;
        private Drawable _notSelectedBackground;
        private Color _selectedTextColor;
        private Color _notSelectedTextColor;
        /// <summary>
        /// The default of -1, used when no defaultSelection attribute is given, matches no child,
        /// so every segment is drawn as not selected.
        /// </summary>
        private int _selectedIndex;

        public SegmentedControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public SegmentedControl(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, attrs);
        }

        public event EventHandler<int> OnSelectedIndexChanged;
        public event EventHandler<int> OnItemSelected;

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // The change event fires only for a new value, but styles are reapplied on every
                // set, so assigning the same index still repaints.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    OnSelectedIndexChanged?.Invoke(this, value);
                }

                UpdateStyles();
            }
        }

        public Drawable SelectedBackground
        {
            get { return _selectedBackground; }
            set
            {
                _selectedBackground = value;
                UpdateStyles();
            }
        }

        public Color SelectedTextColor
        {
            get { return _selectedTextColor; }
            set
            {
                _selectedTextColor = value;
                UpdateStyles();
            }
        }

        public Drawable NotSelectedBackground
        {
            get { return _notSelectedBackground; }
            set
            {
                _notSelectedBackground = value;
                UpdateStyles();
            }
        }

        public Color NotSelectedTextcolor
        {
            get { return _notSelectedTextColor; }
            set
            {
                _notSelectedTextColor = value;
                UpdateStyles();
            }
        }

        private void Initialize(Context context, IAttributeSet attrs)
        {
            // Children are clipped to the view's outline, which by default follows its background.
            ClipToOutline = true;

            var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.SegmentedControl);

            _selectedBackground = attributes.GetDrawable(Resource.Styleable.SegmentedControl_selectedBackground);
            _notSelectedBackground = attributes.GetDrawable(Resource.Styleable.SegmentedControl_notSelectedBackground);
            _selectedIndex = attributes.GetInteger(Resource.Styleable.SegmentedControl_defaultSelection, -1);
            _selectedTextColor = attributes.GetColor(Resource.Styleable.SegmentedControl_selectedTextColor, 0);
            _notSelectedTextColor = attributes.GetColor(Resource.Styleable.SegmentedControl_notSelectedTextColor, 0);
            // The typed array is recycled only after every value has been read from it.
            attributes.Recycle();

            ChildViewAdded += SegmentedControl_ChildViewAdded;
            UpdateStyles();
        }

        private void SegmentedControl_ChildViewAdded(object sender, ChildViewAddedEventArgs e)
        {
            // The handler captures the child view itself, so its position is looked up at tap time
            // and follows any reordering of the children.
            e.Child.Click += (obj, ev) => Btn_Click(e.Child);
            UpdateStyles();
        }

        private void Btn_Click(View view)
        {
            // For example, with three segments a tap on the second sets SelectedIndex to 1 and
            // then raises OnItemSelected with 1, even if 1 was already selected.
            SelectedIndex = GetChildren(this).IndexOf(view);
            OnItemSelected?.Invoke(this, SelectedIndex);
        }

        private void UpdateStyles()
        {
            int index = 0;
            foreach (var view in GetChildren(this))
            {
                // Segments are matched by position among direct children only; nested views are
                // reached only through ApplyTextColor.
                view.Background = index == SelectedIndex ? SelectedBackground : NotSelectedBackground;
                ApplyTextColor(index == SelectedIndex ? SelectedTextColor : NotSelectedTextcolor, view);

                index++;
            }
        }

        private List<View> GetChildren(ViewGroup view)
        {
            var result = new List<View>();
            for (int i = 0; i < view.ChildCount; i++)
            {
                result.Add(view.GetChildAt(i));
            }
            return result;
        }

        private void ApplyTextColor(Color textColor, View view)
        {
            // ViewGroup is tested first, so a container segment passes the color down to every
            // descendant. Image views are tinted with a color filter, text views (including
            // buttons and edit texts) get the text color, and other views are left unchanged.
            if (view is ViewGroup viewGroup)
            {
                foreach (var childView in GetChildren(viewGroup))
                {
                    ApplyTextColor(textColor, childView);
                }
            }
            else if (view is ImageView imageView)
            {
                imageView.SetColorFilter(textColor);
            }
            else if (view is TextView txtView)
            {
                txtView.SetTextColor(textColor);
            }
        }
    }
}
