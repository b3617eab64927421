// Device stand-in: temporary declarations core needs from the views/platform areas; each goes as soon as its owner writes it.
namespace Android.Content
{
    // Pending from views/platform: Context.GetDrawable (drawable resources).
    public partial class Context
    {
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);
    }
}
