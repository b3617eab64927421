// Device stand-in: Android.Views ContextThemeWrapper and SurfaceView, and Android.Views.InputMethods, written from what the app calls.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    /// <summary>Themes are not drawn on the device; the wrapper hands everything to its base context.</summary>
    public partial class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { }
    }

    public interface ISurfaceHolder
    {
        void AddCallback(ISurfaceHolderCallback callback);
    }

    public interface ISurfaceHolderCallback
    {
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    /// <summary>Its surface is made once the view is in the window (the turn of the UI queue after a callback is added) and goes when the view leaves it.</summary>
    public partial class SurfaceView : View
    {
        readonly SurfaceHolder _holder;
        bool _created;

        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { _holder = new SurfaceHolder(this); }

        public ISurfaceHolder Holder => _holder;

        sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            readonly SurfaceView _view;
            internal readonly List<ISurfaceHolderCallback> Callbacks = new List<ISurfaceHolderCallback>();
            public SurfaceHolder(SurfaceView view) { _view = view; }

            public void AddCallback(ISurfaceHolderCallback callback)
            {
                Callbacks.Add(callback);
                _view.Post(() =>
                {
                    if (_view._created || _view.Parent == null) return;
                    _view._created = true;
                    foreach (var c in Callbacks.ToArray()) c.SurfaceCreated(this);
                });
            }
        }

        protected override void OnDetachedFromWindow()
        {
            if (!_created) return;
            _created = false;
            foreach (var c in _holder.Callbacks.ToArray()) c.SurfaceDestroyed(_holder);
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0 }

    /// <summary>The device has no soft keyboard on its text screen; the app may still ask to hide it.</summary>
    public partial class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}
