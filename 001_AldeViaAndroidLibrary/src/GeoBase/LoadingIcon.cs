/*
 * A LoadingButton variant whose idle state shows a full-width ImageView instead of a styled button
 * and ignores clicks. Its Initialize override replaces the base attribute reading entirely, so no
 * text, style, click routing or initial loading value comes from XML. The base constructors call
 * Initialize, so this override runs during base construction.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AldeVia.AndroidLibrary.Util;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class LoadingIcon : LoadingButton
    {
        public LoadingIcon(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LoadingIcon(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void Initialize(Context context, IAttributeSet attrs)
        {
            // The state is replaced before IsLoading = false triggers the first Draw.
            StateNormal = new StaticImageState();
            InitialBackground = Background;
            IsLoading = false;
        }

        protected class StaticImageState : NormalState
        {
            /// <summary>
            /// Hides NormalState's field, so the inherited Enabled and SetText act on the base
            /// field, which this state never creates.
            /// </summary>
            ImageView innerBtn;
            /// <summary>
            /// Empty, so the icon never starts loading on its own.
            /// </summary>
            public override void BtnClick(LoadingButton sender, EventArgs e)
            {
            }

            public override void Draw(LoadingButton btn)
            {
                // The captured background is restored on every idle draw.
                btn.Background = btn.InitialBackground;
                if (innerBtn == null)
                {
                    innerBtn = new ImageView(btn.Context);

                    var standardHeight = (int)UIUtils.ConvertDpToPixel(LoadingButton.ButtonState.Height, btn.Context);

                    var params_ = new LayoutParams(ViewGroup.LayoutParams.MatchParent, standardHeight);

                    innerBtn.LayoutParameters = params_;
                }
                btn.AddView(innerBtn);
            }

            public override void Finish(LoadingButton btn)
            {
                if (innerBtn != null)
                {
                    btn.RemoveView(innerBtn);
                }
            }
        }

    }
}
