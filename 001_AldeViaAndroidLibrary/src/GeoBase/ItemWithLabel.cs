/*
 * A LinearLayout that inflates a label TextView and a value TextView. Their texts and colours come
 * from XML attributes, and the Text and Label properties push later changes into the two views.
 */
using System.Text;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class ItemWithLabel: LinearLayout
    {
        /// <summary>
        /// Backing value returned by the getter. The TextView itself is never read back.
        /// </summary>
        private string _text;
        private TextView _lblText;

        private string _label;
        private TextView _lblLabel;

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // A value equal to the stored one skips the view write. An initial null attribute
                // therefore leaves the layout's own text in place.
                if(value != _text)
                    _lblText.Text = value;
                _text = value;
            }
        }

        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                if(value != _label)
                {
                    _lblLabel.Text = value;
                }
                _label = value;
            }
        }

        public ItemWithLabel(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        private void Init(Context context, IAttributeSet attrs)
        {
            LayoutInflater.From(context).Inflate(Resource.Layout.ItemWithLabel, this);

            // Without a context or attributes, the method returns right after inflating, so the
            // two TextView fields are assigned only in the attribute path.
            if(context == null || attrs== null) return;

            TypedArray arr = context.ObtainStyledAttributes(attrs, Resource.Styleable.ItemWithLabel);

            _lblLabel = FindViewById<TextView>(Resource.Id.lblLabel);
            _lblText = FindViewById<TextView>(Resource.Id.lblContent);

            Text=arr.GetString(Resource.Styleable.ItemWithLabel_text);
            Label = arr.GetString(Resource.Styleable.ItemWithLabel_label);

            _lblLabel.SetTextColor(arr.GetColor(Resource.Styleable.ItemWithLabel_propertyTextColor, (int)Color.Black));
            _lblText.SetTextColor(arr.GetColor(Resource.Styleable.ItemWithLabel_valueTextColor, (int)Color.DarkGray));
            // Returns the typed array once the texts and colours have been read.
            arr.Recycle();
        }
    }
}
