/*
 * Keeps one focused view inside a ScrollView and scrolls it into sight. FocusProperty accepts only
 * behaviours that expose an Android view. FocusView does nothing while a view is already focused,
 * until LoseFocus clears it. It sums GetY up the parent chain to find the view's offset within the
 * ScrollView, then scrolls there after a delay.
 */
using Android.Widget;
using BrireZo.Mobile.Domain;
using Android.Views;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public class PropertiesContainer : IPropertiesContainer
    {
        public ScrollView ScrollView {get;set;}

        public PropertiesContainer(ScrollView scrollView)
        {
            ScrollView = scrollView;
        }

        public View FocusedItem { get; set; }

        public void LoseFocus()
        {
            FocusedItem=null;
        }

        public void FocusProperty(IPropertyBehavior behavior)
        {
            var androidBehavior = behavior as IAndroidViewProperty;
            if (androidBehavior != null)
                FocusView(androidBehavior.View);
        }

        public void FocusView(View view)
        {
            // A view whose id is not found inside the ScrollView is ignored.
            if (FocusedItem != null || ScrollView.FindViewById(view.Id) == null) return;

            FocusedItem = view;

            float top = 0;
            while (view != null && view.Parent != null && view != ScrollView)
            {
                top += view.GetY();
                view = view.Parent as View;
            }

            // After 200 ms, scrolls to 100 pixels above the view's summed offset.
            ScrollView.PostDelayed(() =>
            {
                ScrollView.SmoothScrollTo(0, (int)top - 100);
            }, 200);
        }
    }
}
