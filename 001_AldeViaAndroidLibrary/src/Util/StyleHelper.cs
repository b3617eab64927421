/*
 * Extension methods that recolor parts of Android widgets from a color resource: date picker
 * dividers, the alert dialog title line, radio button and checkbox tints, menu icons and drawable
 * borders. Each gets its color through CacheColor, which reads a resource once and then serves it
 * from a static concurrent dictionary. Most of the methods catch and drop every exception, so a
 * widget that lacks the expected internal view or field is left unchanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Lang.Reflect;
using Android.Runtime;
using Object = Java.Lang.Object;
using AndroidX.Core.Content;

namespace AldeVia.AndroidLibrary.Util
{
    public static class StyleHelper
    {
        /// <summary>
        /// Keyed by resource id only, so the color resolved with the first context, under its theme
        /// or night mode, is returned for every later context.
        /// </summary>
        static System.Collections.Concurrent.ConcurrentDictionary<int, Color> _cachedColors = new System.Collections.Concurrent.ConcurrentDictionary<int, Color>();
        /// <summary>
        /// Serializes the first lookup of each id in CacheColor.
        /// </summary>
        static object _lockObject = new object();

        /// <summary>
        /// Set Divider color for DatePickerDialog PickersView with color resource id
        /// </summary>
        public static void SetDividerColor(this DatePickerDialog datePicker, int colorResourceId)
        {
            Resources resources = datePicker.Context.Resources;

            // These are framework ids inside the picker's layout, looked up at run time; a picker
            // that is not found comes back null and is skipped below.
            int day = resources.GetIdentifier("day", "id", "android");
            int month = resources.GetIdentifier("month", "id", "android");
            int year = resources.GetIdentifier("year", "id", "android");

            NumberPicker dayPicker = datePicker.FindViewById<NumberPicker>(day);
            NumberPicker monthPicker = datePicker.FindViewById<NumberPicker>(month);
            NumberPicker yearPicker = datePicker.FindViewById<NumberPicker>(year);

            SetDividerColor(dayPicker, colorResourceId);
            SetDividerColor(monthPicker, colorResourceId);
            SetDividerColor(yearPicker, colorResourceId);
        }

        private static void SetDividerColor(NumberPicker picker, int colorResourceId)
        {
            if (picker == null)
            {
                return;
            }

            int childCount = picker.ChildCount;

            for (int i = 0; i < childCount; i++)
            {
                try
                {
                    // mSelectionDivider is a private NumberPicker field reached by Java
                    // reflection; where it is absent, the exception is swallowed and the picker
                    // keeps its divider.
                    Field field = picker.Class.GetDeclaredField("mSelectionDivider");
                    field.Accessible = true;
                    // The divider drawable is replaced by a plain ColorDrawable of the resolved
                    // color, and Invalidate redraws the picker with it.
                    ColorDrawable colorDrawable = new ColorDrawable(CacheColor(picker.Context, colorResourceId));
                    field.Set(picker, colorDrawable);
                    picker.Invalidate();
                }
                catch (System.Exception)
                {
                }

            }
        }

        /// <summary>
        /// Style for AlertDialogs. Sets a line color under title.
        /// </summary>
        public static void SetDividerColor(this AlertDialog alertDialog, int colorResourceId)
        {
            try
            {
                // titleDivider is a framework view id looked up at run time; when the dialog has
                // no such view, nothing is colored.
                int titleDividerColorIdentifier = alertDialog.Context.Resources.GetIdentifier("titleDivider", "id", "android");

                View titleDividerView = alertDialog.FindViewById(titleDividerColorIdentifier);

                Color dividerColor = CacheColor(alertDialog.Context, colorResourceId);

                if (titleDividerView != null)
                {
                    titleDividerView.SetBackgroundColor(dividerColor);
                }
            }
            catch
            {
                //ignore this exception
            }
        }

        public static void SetCustomColor(this RadioButton radioButton, int colorResourceId)
        {
            try
            {
                if (radioButton != null)
                {
                    Color color = CacheColor(radioButton.Context, colorResourceId);

                    // Button tint lists exist from API 21, so older versions get only the
                    // highlight color, which is used for text selection.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    {
                        radioButton.ButtonTintList = ColorStateList.ValueOf(color);
                    }

                    radioButton.SetHighlightColor(color);
                }
            }
            catch
            {
                //ignore this exception
            }
        }

        public static void SetCustomColor(this CheckBox checkBox, int colorResourceId)
        {
            try
            {
                if (checkBox != null)
                {
                    Color color = CacheColor(checkBox.Context, colorResourceId);

                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    {
                        // The same API 21 split as in the radio button variant.
                        checkBox.ButtonTintList = ColorStateList.ValueOf(color);
                    }

                    checkBox.SetHighlightColor(color);
                }
            }
            catch (System.Exception)
            {
                //ignore this exception
            }
        }

        public static void SetCustomColor(this IMenu menu, Context context, int colorResourceId)
        {
            try
            {
                if (menu != null)
                {
                    // The color is resolved once for all items, and items without an icon are
                    // skipped.
                    Color color = CacheColor(context, colorResourceId);
                    for (int i = 0; i < menu.Size(); i++)
                    {
                        Drawable icon = menu.GetItem(i).Icon;
                        if (icon != null)
                        {
                            // Mutate gives the icon its own state, so the filter does not spill
                            // onto other drawables loaded from the same resource.
                            icon.Mutate();
                            // SrcAtop paints the color only where the icon already has pixels,
                            // which keeps its shape and transparency.
                            icon.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
                        }
                    }
                }
            }
            catch
            {
                //ignore this exception
            }
        }

        public static void ColorizeBorder(this View view, int colorResourceId, int strokeWidth)
        {
            Color color = CacheColor(view.Context, colorResourceId);

            // The border changes only when the view belongs to an activity, as the stroke is set
            // through that activity's RunOnUiThread.
            var activity = view.Context as Activity;

            if (activity == null)
            {
                return;
            }

            if (view.Background is GradientDrawable)
            {
                ColorizeBorder(activity, (GradientDrawable)view.Background, color, strokeWidth);
            }
            else if (view.Background is StateListDrawable)
            {
                StateListDrawable stateListDrawable = (StateListDrawable)view.Background;

                // Each child of the state list is visited; for a layered child only layer 0 is
                // recolored, and children of other drawable types are left alone.
                foreach (var drawable in ((DrawableContainer.DrawableContainerState)stateListDrawable.GetConstantState()).GetChildren().Where(x => x != null))
                {
                    if (drawable is LayerDrawable)
                    {
                        GradientDrawable unselectedItem = ((LayerDrawable)drawable).GetDrawable(0) as GradientDrawable;
                        ColorizeBorder(activity, unselectedItem, color, strokeWidth);
                    }
                    else if (drawable is GradientDrawable)
                    {
                        GradientDrawable gradientDrawable = (GradientDrawable)drawable;
                        ColorizeBorder(activity, gradientDrawable, color, strokeWidth);
                    }
                }
            }
        }

        private static void ColorizeBorder(Activity activity, GradientDrawable drawable, Color color, int strokeWidth)
        {
            if (drawable == null)
            {
                return;
            }

            // The stroke is applied on the UI thread, at once when the caller is already there;
            // GradientDrawable.SetStroke takes the width in pixels.
            activity?.RunOnUiThread(() =>
            {
                drawable.SetStroke(strokeWidth, color);
            });
        }

        private static Color CacheColor(Context context, int colorResourceId)
        {
            // The unlocked ContainsKey skips the lock for ids already cached, and the second check
            // inside the lock stops two threads from both resolving the same id.
            if (!_cachedColors.ContainsKey(colorResourceId))
            {
                lock (_lockObject)
                {
                    if (!_cachedColors.ContainsKey(colorResourceId))
                    {
                        int color = ContextCompat.GetColor(context, colorResourceId);

                        Color androidColor = new Color(color);
                        _cachedColors.TryAdd(colorResourceId, androidColor);

                        return androidColor;
                    }
                }
            }

            // This read is not locked; the concurrent dictionary allows it while another thread adds an entry.
            return _cachedColors[colorResourceId];
        }
    }
}
