/*
 * Base view holder for list rows that can be swiped away. It finds the background, icon and text
 * views by fixed IDs, while each subclass supplies the foreground layout.
 */
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace AldeVia.AndroidLibrary.ViewHolders
{
    public abstract class DeleteableViewHolder : RecyclerView.ViewHolder
    {
        public RelativeLayout Background;
        public ImageView DeleteIcon;
        public TextView Text;
        public abstract RelativeLayout ForeGround { get; }

        public DeleteableViewHolder(View itemView) : base(itemView)
        {
            // Item layouts must contain these IDs, or the fields are null.
            Background = itemView.FindViewById<RelativeLayout>(Resource.Id.swipe_background);
            DeleteIcon = itemView.FindViewById<ImageView>(Resource.Id.swipe_icon);
            Text = itemView.FindViewById<TextView>(Resource.Id.swipe_text);
        }
    }
}
