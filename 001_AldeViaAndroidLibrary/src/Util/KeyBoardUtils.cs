/*
 * Hides the soft keyboard from an activity or fragment. It posts the work to the UI thread, asks
 * the input method manager to hide the keyboard for the focused view's window, then clears that
 * view's focus.
 */
using System;
using Android.App;
using Android.Views.InputMethods;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace AldeVia.AndroidLibrary.Util
{
    public static class KeyBoardUtils
    {
        public static void HideKeyboard(this Activity activity)
        {
            // A null activity does nothing.
            activity?.RunOnUiThread(new Action(() =>
            {
                var ims = (InputMethodManager) activity.BaseContext?.GetSystemService(Android.Content.Context.InputMethodService);
                // With no focused view, a new view for this activity stands in.
                var view = activity.CurrentFocus ??
                           new Android.Views.View(activity);
                if (ims != null && view != null)
                {
                    ims.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
                    view.ClearFocus();
                }
            }));
        }

        public static void HideKeyboard(this Fragment fragment)
        {
            // A detached fragment has a null Activity, which the activity overload ignores.
            fragment.Activity.HideKeyboard();
        }
    }
}
