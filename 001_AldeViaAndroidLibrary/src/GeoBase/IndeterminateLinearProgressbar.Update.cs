using static Android.Animation.ValueAnimator;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public partial class IndeterminateLinearProgressbar
    {
        /// <summary>
        /// Each animation step moves the bar to the animated value and redraws it.
        /// </summary>
        private void Animator_Update(object sender, AnimatorUpdateEventArgs e)
        {
            Progress = (int)e.Animation.AnimatedValue;
            Invalidate();
        }
    }
}
