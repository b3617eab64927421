// Device stand-in: AndroidX.Lifecycle (Lifecycle, observers, ProcessLifecycleOwner), written from what the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace AndroidX.Lifecycle
{
    public partial interface ILifecycleObserver
    {
    }

    /// <summary>
    /// States: 0 destroyed/initialized, 1 created, 2 started, 3 resumed. Moving calls the observers' methods
    /// marked [Lifecycle.Event.OnStart] / OnResume / OnPause / OnStop.
    /// </summary>
    public partial class Lifecycle : Java.Lang.Object
    {
        readonly List<ILifecycleObserver> _observers = new List<ILifecycleObserver>();
        int _state;

        public void AddObserver(ILifecycleObserver observer)
        {
            if (_observers.Contains(observer))
                return;
            _observers.Add(observer);
            for (var state = 1; state <= _state; state++)
                Fire(observer, Up(state));
        }

        public void RemoveObserver(ILifecycleObserver observer) => _observers.Remove(observer);

        internal void MoveTo(int state)
        {
            while (_state != state)
            {
                var up = _state < state;
                var @event = up ? Up(_state + 1) : Down(_state);
                _state += up ? 1 : -1;
                foreach (var observer in _observers.ToList())
                    Fire(observer, @event);
            }
        }

        /// <summary>
        /// Reaching created (1) fires nothing here, unlike AndroidX, which dispatches ON_CREATE;
        /// observers only get start and resume on the way up.
        /// </summary>
        static Type Up(int state) => state == 2 ? typeof(Event.OnStartAttribute) : state == 3 ? typeof(Event.OnResumeAttribute) : null;

        /// <summary>
        /// Dropping from created to 0 fires nothing here, unlike AndroidX, which dispatches
        /// ON_DESTROY.
        /// </summary>
        static Type Down(int state) => state == 3 ? typeof(Event.OnPauseAttribute) : state == 2 ? typeof(Event.OnStopAttribute) : null;

        static void Fire(ILifecycleObserver observer, Type @event)
        {
            if (@event == null)
                return;
            foreach (var method in observer.GetType().GetMethods().Where(m => m.IsDefined(@event)))
            {
                try
                {
                    method.Invoke(observer, null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        public partial class Event : Java.Lang.Object
        {
            [AttributeUsage(AttributeTargets.Method)]
            public sealed class OnStartAttribute : Attribute { }

            [AttributeUsage(AttributeTargets.Method)]
            public sealed class OnResumeAttribute : Attribute { }

            [AttributeUsage(AttributeTargets.Method)]
            public sealed class OnPauseAttribute : Attribute { }

            [AttributeUsage(AttributeTargets.Method)]
            public sealed class OnStopAttribute : Attribute { }
        }
    }

    /// <summary>The whole app's lifecycle: started while one of its activities is started, resumed while one is resumed.</summary>
    public partial class ProcessLifecycleOwner : Java.Lang.Object
    {
        static ProcessLifecycleOwner _instance;

        public static ProcessLifecycleOwner Get() => _instance ??= new ProcessLifecycleOwner();

        public Lifecycle Lifecycle { get; } = new Lifecycle();

        internal static void Reset() => _instance = null;
    }
}
