// Device stand-in: dialogs (Android.App.Dialog/AlertDialog/DatePickerDialog, AndroidX AlertDialog, Android.Content.IDialogInterface), written from what the app calls.
// A shown dialog is on the device's screen over its activity until it is dismissed; the "dialog" command presses its buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.Content
{
    public interface IDialogInterface
    {
        void Cancel();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal const int ButtonPositive = -1, ButtonNegative = -2;

        /// <summary>The dialogs on the device's screen, oldest first.</summary>
        internal static readonly List<Dialog> Shown = new List<Dialog>();

        internal string Title, Message;
        internal View CustomView;
        internal string[] Items;
        internal Action<IDialogInterface, int> ItemClick;
        /// <summary>Buttons by "which" (positive -1, negative -2).</summary>
        internal readonly SortedDictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> Buttons = new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        bool _cancelable = true;
        /// <summary>The run of the app that showed it.</summary>
        internal object App;

        public Dialog(Context context) { Context = context; }

        public Context Context { get; }
        internal bool IsShowing { get; private set; }
        public event EventHandler CancelEvent;

        public void SetTitle(string title) => Title = title;
        public void SetCancelable(bool flag) => _cancelable = flag;
        /// <summary>
        /// Touch-outside cancelling is ignored here; on Android this flag lets a tap outside the
        /// dialog cancel it, while in this stub only the back key, through BackPressed, cancels.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }

        public View FindViewById(int id) => CustomView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            App = Android.Device.Device.Application;
            lock (Shown) Shown.Add(this);
        }

        public void Dismiss()
        {
            IsShowing = false;
            lock (Shown) Shown.Remove(this);
        }

        public void Cancel()
        {
            if (!IsShowing) return;
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        /// <summary>The user presses the button with that text (or picks the item with that text); the dialog then closes.</summary>
        internal bool Press(string text)
        {
            foreach (var b in Buttons)
                if (string.Equals(b.Value.text, text, StringComparison.OrdinalIgnoreCase))
                {
                    b.Value.handler?.Invoke(this, new DialogClickEventArgs(b.Key));
                    Dismiss();
                    return true;
                }
            var item = Array.FindIndex(Items ?? new string[0], i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
            if (item < 0) return false;
            ItemClick?.Invoke(this, item);
            Dismiss();
            return true;
        }

        /// <summary>The back key: a cancelable dialog is cancelled; a dialog that is not swallows the key.</summary>
        internal void BackPressed()
        {
            if (_cancelable) Cancel();
        }

        /// <summary>The activity the dialog belongs to (null when it was made on a context of no activity).</summary>
        internal Activity Owner => OwnerOf(Context);

        internal static Activity OwnerOf(Context c)
        {
            while (!(c is Activity) && c is ContextWrapper w && w.BaseContext != null) c = w.BaseContext;
            return c as Activity;
        }
    }

    public partial class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => Message = message;
        public void SetView(View view) => CustomView = view;
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[ButtonPositive] = (text, handler);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[ButtonNegative] = (text, handler);

        public partial class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog;

            public Builder(Context context) { _dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { _dialog.SetTitle(title); return this; }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Items = items;
                _dialog.ItemClick = (d, which) => handler?.Invoke(d, new DialogClickEventArgs(which));
                return this;
            }

            public Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener)
            {
                _dialog.Items = items;
                _dialog.ItemClick = (d, which) => listener?.OnClick(d, which);
                return this;
            }

            /// <summary>
            /// Each call returns the one dialog the builder started with, whereas Android's
            /// Builder.create() makes a new AlertDialog every time, so calling Create twice here
            /// gives one shared instance.
            /// </summary>
            public AlertDialog Create() => _dialog;
        }
    }

    public partial class DatePickerDialog : AlertDialog
    {
        protected DatePickerDialog(Context context) : base(context) { }
    }
}

namespace AndroidX.AppCompat.App
{
    public partial class AlertDialog : Android.App.Dialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public partial class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog;

            public Builder(Context context) { _dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { _dialog.SetTitle(title); return this; }
            public Builder SetMessage(string message) { _dialog.Message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.Buttons[ButtonPositive] = (text, handler); return this; }

            /// <summary>
            /// As with the Android.App builder, this hands back its single dialog rather than a new
            /// one per call.
            /// </summary>
            public AlertDialog Create() => _dialog;
        }
    }
}
