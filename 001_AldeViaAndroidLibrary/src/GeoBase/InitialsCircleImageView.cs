/*
 * A round avatar view with three looks: initials on a coloured oval, a spinner on a "loading"
 * colour, or a bitmap cropped to a circle. Init inflates the layout, builds one oval
 * GradientDrawable and one Glide target, applies the XML attributes, then shows the text. Setting
 * Text derives both the initials and the oval colour from the assigned string. A Bitmap is cropped
 * and shown at once; any other image object is handed to ImageLoader with the shared target, whose
 * callbacks switch to the image or back to the initials. ShowText and ShowProcessing recolour the
 * same oval, while ShowImage only hides the children.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Request.Target;
using Brirezo.Mobile.Domain.Extensions;
using Java.Security;
using AndroidX.Core.Graphics.Drawable;
using BrireZo.Mobile.Domain;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class InitialsCircleImageView: RelativeLayout
    {
        private TextView _txtInitials;
        private ProgressBar _pbProcessing;
        private GradientDrawable _gradientDrawable;
        /// <summary>
        /// Colour used by ShowText. It starts from the backgroundColor attribute (white by default)
        /// and is replaced each time Text is set.
        /// </summary>
        private Color _backgroundColor;
        /// <summary>
        /// Oval colour used by ShowProcessing, from the loadingBackgroundColor attribute (gray by
        /// default).
        /// </summary>
        private Color _processingBackgroundColor;
        /// <summary>
        /// In sp. ApplyAttrs converts it to pixels only when the textSize attribute is absent.
        /// </summary>
        private readonly float DEFAULT_TEXT_SIZE = 18f;
        private RequestOptions _imageRequestOptions = ImageLoader.DefaultOptions;
        /// <summary>
        /// Created once in Init and reused for every URL load, so overlapping loads report to the
        /// same view.
        /// </summary>
        private InitialsCirleTarget _target;

        public string Text
        {
            get => _txtInitials?.Text;
            set
            {
                // Assignments made before Init has found the TextView are dropped.
                if (_txtInitials != null)
                {
                    // Only the initials are kept, so the getter returns the initials rather than
                    // the string that was assigned.
                    _txtInitials.Text = value.GetInitials();
                    // The colour comes from the full string, not from the initials.
                    _backgroundColor = GetTextColorFromText(value);
                    _gradientDrawable.SetColor((int)_backgroundColor);
                    // Any bitmap background is replaced by the recoloured oval.
                    ShowText();
                }
            }
        }

      

        private void SetObject(Java.Lang.Object image)
        {
            try
            {
                // A Bitmap is shown synchronously with the same circular crop that the load target
                // uses.
                if (image is Bitmap bitmap)
                {
                    RoundedBitmapDrawable roundedImage = RoundedBitmapDrawableFactory.Create(Context.Resources, bitmap);

                    roundedImage.Circular = true;
                    Background = roundedImage;
                    ShowImage(); 
                }
                else
                {
                    // Other objects, such as the string from SetImage(string), load
                    // asynchronously, and _target receives the outcome.
                    ImageLoader.LoadImage(Context, image, _imageRequestOptions, _target);
                }
            }
            catch
            {
                // Any exception while cropping or starting a load falls back to the initials.
                ShowText();
            }
        }

        public void SetImage(Bitmap bitmap)
        {
            SetObject(bitmap);
        }

        public void SetImage(string url)
        {
            SetObject(url);
        }

        public InitialsCircleImageView(Context context) : base(context)
        {
            Init(context, null);
        }

        public InitialsCircleImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public InitialsCircleImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        public InitialsCircleImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context, attrs);
        }


        private void Init(Context context, IAttributeSet attrs)
        {
            // Inflation has to come before the FindViewById calls. The drawable and target have to
            // exist before ShowText runs.
            View.Inflate(context, Resource.Layout.InitialsCircleImageView, this);
            _txtInitials = FindViewById<TextView>(Resource.Id.txtInitials);
            _pbProcessing = FindViewById<ProgressBar>(Resource.Id.pbProcessing);
            _gradientDrawable = new GradientDrawable();
            _gradientDrawable.SetShape(ShapeType.Oval);
            _target = new InitialsCirleTarget(this);
            // Attributes are applied before ShowText so that the first display uses the attribute
            // colour.
            ApplyAttrs(context, attrs);
            ShowText();
        }

        private void ApplyAttrs(Context context, IAttributeSet attrs)
        {
            TypedArray typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.InitialsCircleImageView);

            try
            {
                _backgroundColor = typedArray.GetColor(Resource.Styleable.InitialsCircleImageView_backgroundColor, (int)Color.White);
                _processingBackgroundColor = typedArray.GetColor(Resource.Styleable.InitialsCircleImageView_loadingBackgroundColor, (int)Color.Gray);
                _txtInitials.SetTextColor(typedArray.GetColor(Resource.Styleable.InitialsCircleImageView_textColor, (int)Color.Black));
                // The attribute is read in pixels; the default stays in sp.
                _txtInitials.SetTextSize(ComplexUnitType.Px, typedArray.GetDimension(Resource.Styleable.InitialsCircleImageView_textSize, TypedValue.ApplyDimension(ComplexUnitType.Sp, DEFAULT_TEXT_SIZE, context.Resources.DisplayMetrics)));
                // The text attribute sets only the initials. The background keeps the attribute
                // colour until Text is assigned.
                string text = typedArray.GetString(Resource.Styleable.InitialsCircleImageView_text);
                _txtInitials.Text = text.GetInitials();
            }
            finally
            {
                // Recycling in finally returns the array even if a read throws.
                typedArray.Recycle();
            }
        }
        /// <summary>
        /// The colour is used only when GetColorFromName returns exactly six characters, which
        /// become "#RRGGBB". For example, "1A2B3C" gives "#1A2B3C". Any other length, null, or a
        /// parse failure gives black.
        /// </summary>
        private Color GetTextColorFromText(string value)
        {
            var colorStr = value.GetColorFromName();
            var color = Color.Black;
            try
            {
                if (!string.IsNullOrEmpty(colorStr) && colorStr.Length == 6)
                {
                    color = Color.ParseColor("#" + colorStr);
                }
            }
            catch { color = Color.Black; }
            return color;
        }

        protected override void OnDraw(Canvas canvas)
        {
            // Logs the type name on every draw pass.
            AccessContext.Logger.Log(GetType().Name);
            base.OnDraw(canvas);
        }


        private void ShowImage()
        {
            // The background is not touched, so callers set the bitmap background before calling
            // this.
            _txtInitials.Visibility = ViewStates.Gone;
            _pbProcessing.Visibility = ViewStates.Gone;
        }

        private void ShowText()
        {
            SetBackground(_backgroundColor);
            _txtInitials.Visibility = ViewStates.Visible;
            _pbProcessing.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Public so that callers can show the spinner while an image loads. The load callbacks
        /// later replace it with the image or the initials.
        /// </summary>
        public void ShowProcessing()
        {
            SetBackground(_processingBackgroundColor);
            _txtInitials.Visibility = ViewStates.Gone;
            _pbProcessing.Visibility = ViewStates.Visible;
        }

        private void SetBackground(Color color)
        {
            // Clearing the resource first drops a rounded bitmap background before the oval is
            // reassigned.
            this.SetBackgroundResource(0);
            _gradientDrawable.SetColor((int)color);
            Background = _gradientDrawable;
        }

        private class InitialsCirleTarget: SimpleTarget
        {
            private InitialsCircleImageView _imageView;

            public InitialsCirleTarget(InitialsCircleImageView imageView)
            {
                _imageView = imageView;
            }

            /// <summary>
            /// Expects the loaded resource to be a BitmapDrawable. Its bitmap is cropped and shown
            /// exactly as in SetObject.
            /// </summary>
            public override void OnResourceReady(Java.Lang.Object p0, Com.Bumptech.Glide.Request.Transition.ITransition p1)
            {
                var bitmap = (p0 as BitmapDrawable).Bitmap;

                var roundedImage = RoundedBitmapDrawableFactory.Create(_imageView.Context.Resources, bitmap);

                roundedImage.Circular = true;
                _imageView.Background = roundedImage;
                
                _imageView.ShowImage();
            }


            public override void OnLoadFailed(Drawable errorDrawable)
            {
                // A failed load returns the view to initials on the normal colour.
                base.OnLoadFailed(errorDrawable);
                _imageView.ShowText();
            }
        }
    }
}
