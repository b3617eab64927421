// Device stand-in: the views' part of the device's face: the screen text of the top activity, its dialogs and popup menu, and the input commands on them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

namespace Android.Views
{
    using Device = Android.Device.Device;

    internal sealed partial class ViewsScreen : Android.Device.IDeviceModule
    {
        public void Register()
        {
            Device.RegisterSystemService(Context.InputMethodService, c => new InputMethodManager());
            Device.RegisterCommand("tap", a => Tap(Find(a)));
            Device.RegisterCommand("type", a =>
            {
                var (id, text) = Split(a);
                var view = Find(id) as TextView ?? throw new ArgumentException($"#{id} is no text field");
                if (!view.Enabled) throw new InvalidOperationException($"#{id} is disabled");
                view.RequestFocus();
                var error = view.Error;
                view.Text = view.Typeable(text);
                // Typing hides an error the typing did not change, as Android's hideErrorIfUnchanged does.
                if (view.Error == error) view.Error = null;
            });
            Device.RegisterCommand("check", a =>
            {
                var view = Find(a) as CompoundButton ?? throw new ArgumentException($"#{a} is no check box");
                Tap(view);
            });
            Device.RegisterCommand("select", a =>
            {
                var (id, n) = Split(a);
                var view = Find(id);
                int index = int.Parse(n);
                if (!view.Enabled) throw new InvalidOperationException($"#{id} is disabled");
                if (view is Spinner spinner)
                {
                    if (index < 0 || index >= (spinner.Adapter?.Count ?? 0)) throw new ArgumentException($"#{id} has no item {index}");
                    spinner.SetSelection(index);
                }
                else Tap((view as ViewGroup)?.GetChildAt(index) ?? throw new ArgumentException($"#{id} has no option {index}"));
            });
            Device.RegisterCommand("item", a =>
            {
                var (id, n) = Split(a);
                Tap(RecyclerOf(id).GetChildAt(int.Parse(n)) ?? throw new ArgumentException($"#{id} has no row {n}"));
            });
            Device.RegisterCommand("scroll", a => RecyclerOf(a).ScrollToEnd());
            Device.RegisterCommand("dialog", a =>
            {
                var dialog = Dialogs().LastOrDefault() ?? throw new InvalidOperationException("no dialog is open");
                if (!dialog.Press(a.Trim())) throw new ArgumentException($"the dialog has no button \"{a.Trim()}\"");
            });
            Device.RegisterCommand("menu", a =>
            {
                var menu = Menu() ?? throw new InvalidOperationException("no menu is open");
                var id = Device.IdOf(a.Trim());
                menu.Pick(menu.VisibleItems.FirstOrDefault(i => i.ItemId == id && id != 0) ?? throw new ArgumentException($"the menu has no item #{a.Trim()}"));
            });
            Device.AddScreenSection(Screen);
            Device.BackHandlers.Add(OnBackKey);
        }

        /// <summary>The back key (asked by the device first) when a window is over the activity: the popup menu closes, or the top dialog is cancelled (when it may be). False when there is none.</summary>
        static bool OnBackKey()
        {
            if (Menu() is PopupMenu menu) { PopupMenu.Showing = null; return true; }
            if (Dialogs().LastOrDefault() is Dialog dialog) { dialog.BackPressed(); return true; }
            return false;
        }

        static (string, string) Split(string args)
        {
            args = args.Trim();
            int space = args.IndexOf(' ');
            return space < 0 ? (args, "") : (args.Substring(0, space), args.Substring(space + 1));
        }

        /// <summary>The dialogs over the top activity, bottom first.</summary>
        static List<Dialog> Dialogs()
        {
            var top = Device.TopActivity;
            lock (Dialog.Shown)
            {
                Dialog.Shown.RemoveAll(d => d.App != Device.Application || d.Owner != null && d.Owner.IsFinishing);
                return Dialog.Shown.Where(d => d.Owner == null || d.Owner == top).ToList();
            }
        }

        static PopupMenu Menu()
        {
            var menu = PopupMenu.Showing;
            return menu != null && Dialog.OwnerOf(menu.Context) == Device.TopActivity ? menu : null;
        }

        static View Content(Activity activity) => activity?.FindViewById(Android.Resource.Id.Content);

        /// <summary>A visible view of the window in front, which alone takes touches: the top dialog (its own views), else the activity.</summary>
        static View Find(string idName)
        {
            idName = idName.Trim();
            int id = Device.IdOf(idName);
            if (id == 0) throw new ArgumentException($"the app has no id {idName}");
            if (Menu() != null) throw new InvalidOperationException("a popup menu is open: pick an item (menu <id>) or press back");
            var dialog = Dialogs().LastOrDefault();
            var root = dialog != null ? dialog.CustomView : Content(Device.TopActivity);
            return (root == null ? null : FindVisible(root, id))
                ?? throw new InvalidOperationException($"#{idName} is not on the screen" + (dialog != null ? " (a dialog is in front)" : ""));
        }

        static View FindVisible(View view, int id)
        {
            if (view.Visibility != ViewStates.Visible) return null;
            if (view.Id == id) return view;
            return (view as ViewGroup)?.Children.Select(c => FindVisible(c, id)).FirstOrDefault(v => v != null);
        }

        static RecyclerView RecyclerOf(string idName)
        {
            var view = Find(idName);
            return view as RecyclerView ?? Descendants(view).OfType<RecyclerView>().FirstOrDefault() ?? throw new ArgumentException($"#{idName} holds no list");
        }

        static IEnumerable<View> Descendants(View view) =>
            view is ViewGroup g ? g.Children.Where(c => c.Visibility == ViewStates.Visible).SelectMany(c => Descendants(c).Prepend(c)) : Enumerable.Empty<View>();

        static bool Clickable(View v) => v.HasClickHandler || v is Button;

        /// <summary>A finger on the view: it takes the tap when it reacts to taps, else the topmost visible view inside it that does.</summary>
        static void Tap(View view)
        {
            var target = Clickable(view) ? view : Descendants(view).Reverse().FirstOrDefault(Clickable) ?? view;
            if (!target.Enabled) throw new InvalidOperationException($"{Describe(target)} is disabled");
            target.PerformClick();
        }

        static string Describe(View v) => (Device.IdName(v.Id) is string id ? "#" + id + " " : "") + TypeName(v.GetType().Name);

        static string TypeName(string typeName) => typeName.Split('`')[0];

        static IEnumerable<string> Screen()
        {
            var activity = Device.TopActivity;
            if (activity == null) yield break;
            if (Content(activity) is ViewGroup content)
                foreach (var line in content.Children.SelectMany(c => Lines(c, 0))) yield return line;
            foreach (var d in Dialogs())
            {
                yield return "-- dialog" + (d.Title != null ? $" \"{d.Title}\"" : "") + " --";
                if (d.Message != null) yield return $"  \"{d.Message}\"";
                if (d.CustomView != null) foreach (var line in Lines(d.CustomView, 1)) yield return line;
                if (d.Items != null) foreach (var item in d.Items) yield return $"  - {item}";
                if (d.Buttons.Count > 0) yield return "  " + string.Join(" ", d.Buttons.Values.Reverse().Select(b => $"[{b.text}]"));
            }
            if (Menu() is PopupMenu menu)
            {
                yield return "-- menu --";
                foreach (var item in menu.VisibleItems) yield return $"  #{Device.IdName(item.ItemId)} \"{item.Title}\"";
            }
        }

        /// <summary>One line per visible view, indented by depth: #id Type "text" [states]; spinners with their items, lists with their rows.</summary>
        static IEnumerable<string> Lines(View view, int depth, string prefix = "")
        {
            if (view.Visibility != ViewStates.Visible) yield break;
            var line = new string(' ', depth * 2) + prefix + Describe(view);
            if (view is Spinner spinner)
            {
                var selected = spinner.SelectedView;
                if (selected != null) line += $" \"{Texts(selected)}\"";
                var items = Enumerable.Range(0, spinner.Adapter?.Count ?? 0)
                    .Select(i => (i == spinner.SelectedItemPosition ? "*" : "") + $"\"{Texts(spinner.Adapter.GetDropDownView(i, null, spinner))}\"");
                line += " {" + string.Join(" | ", items) + "}";
                if (selected != null && Errors(selected).FirstOrDefault() is string error) line += $" [error: {error}]";
            }
            else if (view is TextView text)
            {
                if (text.Text.Length > 0) line += $" \"{text.Text}\"";
                else if (text.Hint != null) line += $" hint \"{text.Hint}\"";
                if (text is CompoundButton c && c.Checked) line += " [checked]";
                if (!string.IsNullOrEmpty(text.Error)) line += $" [error: {text.Error}]";
            }
            else if (view is ImageView image && image.Drawable != null) line += " [image]";
            if (!view.Enabled) line += " [disabled]";
            yield return line;
            if (view is Spinner || !(view is ViewGroup g)) yield break;
            int row = 0;
            foreach (var child in g.Children.ToList())
                foreach (var l in Lines(child, depth + 1, view is RecyclerView ? $"row {row++}: " : "")) yield return l;
        }

        static string Texts(View v) => string.Join(" ", Descendants(v).Prepend(v).OfType<TextView>().Select(t => t.Text.Trim()).Where(t => t.Length > 0));

        static IEnumerable<string> Errors(View v) => Descendants(v).Prepend(v).OfType<TextView>().Select(t => t.Error).Where(e => !string.IsNullOrEmpty(e));
    }
}
