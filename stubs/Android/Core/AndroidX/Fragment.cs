// Device stand-in: AndroidX.Fragment.App (FragmentActivity, Fragment, FragmentManager, FragmentTransaction), written from what the app calls.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Lifecycle;

namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity : Activity
    {
        FragmentManager _fragmentManager;
        /// <summary>Fragments that asked for permissions or results; request codes carry (index + 1) in their upper 16 bits, as AndroidX does.</summary>
        readonly List<Fragment> _requesters = new List<Fragment>();

        public FragmentManager SupportFragmentManager => _fragmentManager ??= new FragmentManager(this);

        public Lifecycle.Lifecycle Lifecycle { get; } = new Lifecycle.Lifecycle();

        internal override void Dispatch(int state)
        {
            SupportFragmentManager.MoveAll();
            Lifecycle.MoveTo(state);
        }

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
                base.OnBackPressed();
        }

        internal int RequestCodeFor(Fragment fragment, int requestCode)
        {
            if (!_requesters.Contains(fragment))
                _requesters.Add(fragment);
            // A request code wider than 16 bits is silently cut to its lower 16 here, where
            // AndroidX throws. Example: the second requester asking with code 5 gets (2 << 16) + 5
            // = 131077, and Requester reads index 2 back from the upper bits.
            return ((_requesters.IndexOf(fragment) + 1) << 16) + (requestCode & 0xffff);
        }

        Fragment Requester(int requestCode)
        {
            var index = (requestCode >> 16) & 0xffff;
            return index > 0 && index <= _requesters.Count ? _requesters[index - 1] : null;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Requester(requestCode)?.OnRequestPermissionsResult(requestCode & 0xffff, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            Requester(requestCode)?.OnActivityResult(requestCode & 0xffff, (int)resultCode, data);
        }
    }

    /// <summary>
    /// A part of a screen. State: 0 not attached, 1 created, 2 view created (activity created), 3 started, 4 resumed.
    /// </summary>
    public partial class Fragment : Java.Lang.Object
    {
        internal int State;
        internal int ContainerId;
        internal int BackStackNesting;
        /// <summary>The view tree's state, saved when the view goes and restored into the next one, as AndroidX does.</summary>
        System.Collections.Generic.Dictionary<int, object> _savedViewState;

        public Fragment() { }

        public FragmentActivity Activity { get; private set; }

        public Context Context => Activity;

        public View View { get; private set; }

        public string Tag { get; internal set; }

        internal bool IsAdded;

        public bool IsVisible => IsAdded && State >= 2 && View != null && View.Visibility == ViewStates.Visible;

        public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);

        public Android.Content.Res.Resources Resources => Context.Resources;

        public string GetString(int resId) => Context.GetString(resId);

        public virtual void OnAttach(Context context) { }

        public virtual void OnDetach() { }

        public virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnResume() { }

        public virtual void OnDestroyView() { }

        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        public void RequestPermissions(string[] permissions, int requestCode) =>
            Activity.RequestPermissions(permissions, Activity.RequestCodeFor(this, requestCode));

        public void StartActivityForResult(Intent intent, int requestCode) =>
            Activity.StartActivityForResult(intent, Activity.RequestCodeFor(this, requestCode));

        /// <summary>Runs one step of the lifecycle towards the given state (see State).</summary>
        internal void StepTowards(int target, FragmentActivity host)
        {
            switch (State)
            {
                case 0 when target > 0:
                    Activity = host;
                    State = 1;
                    OnAttach(host);
                    // Always passes null saved state in this stub; AndroidX passes the fragment's
                    // saved bundle when the fragment is being restored.
                    OnCreate(null);
                    break;
                case 1 when target > 1:
                    var container = ContainerId == 0 ? null : host.FindViewById<ViewGroup>(ContainerId)
                        ?? throw new Java.Lang.IllegalArgumentException($"No view found for id 0x{ContainerId:x} ({Android.Device.Device.IdName(ContainerId)}) for fragment {GetType().Name}");
                    State = 2;
                    // The saved-instance bundle is always null here as well. Only the view
                    // hierarchy state in _savedViewState carries over from an earlier view.
                    View = OnCreateView(LayoutInflater, container, null);
                    if (View != null)
                        container?.AddView(View);
                    if (_savedViewState != null)
                        View?.RestoreHierarchyState(_savedViewState);
                    _savedViewState = null;
                    break;
                case 2 when target > 2:
                    // Becomes started without any callback, since this stub's Fragment has no
                    // OnStart; AndroidX calls onStart at this step, and onPause and onStop on the
                    // way down.
                    State = 3;
                    break;
                case 3 when target > 3:
                    State = 4;
                    OnResume();
                    break;
                case 4:
                    State = 3;
                    break;
                case 3:
                    State = 2;
                    break;
                case 2:
                    State = 1;
                    OnDestroyView();
                    View?.SaveHierarchyState(_savedViewState = new System.Collections.Generic.Dictionary<int, object>());
                    (View?.Parent as ViewGroup)?.RemoveView(View);
                    View = null;
                    break;
                case 1:
                    State = 0;
                    OnDetach();
                    Activity = null;
                    break;
            }
        }
    }

    public partial class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity _host;
        readonly List<Fragment> _added = new List<Fragment>();
        /// <summary>Fragments past OnAttach: the added ones and those the back stack keeps.</summary>
        readonly List<Fragment> _active = new List<Fragment>();
        readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();

        internal FragmentManager(FragmentActivity host)
        {
            _host = host;
        }

        public IList<Fragment> Fragments => _added.ToList();

        public int BackStackEntryCount => _backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) =>
            _added.LastOrDefault(f => f.Tag == tag) ?? _active.LastOrDefault(f => f.Tag == tag);

        public void PopBackStack() => Android.Device.Device.Post(() => PopBackStackImmediate());

        public bool PopBackStackImmediate() => Pop(_backStack.Count - 1);

        /// <summary>Pops the entries above the last one of that name; flag 1 (inclusive) pops that one too.</summary>
        public bool PopBackStackImmediate(string name, int flags)
        {
            var index = _backStack.FindLastIndex(t => t.Name == name);
            return index >= 0 && Pop((flags & 1) != 0 ? index : index + 1);
        }

        bool Pop(int from)
        {
            if (from < 0 || from >= _backStack.Count)
                return false;
            for (var i = _backStack.Count - 1; i >= from; i--)
            {
                var transaction = _backStack[i];
                _backStack.RemoveAt(i);
                foreach (var op in Enumerable.Reverse(transaction.Ops))
                {
                    Remove(op.Fragment);
                    op.Removed.ForEach(Add);
                    op.Fragment.BackStackNesting--;
                    op.Removed.ForEach(f => f.BackStackNesting--);
                }
            }
            MoveAll();
            return true;
        }

        internal void Execute(FragmentTransaction transaction)
        {
            foreach (var op in transaction.Ops)
            {
                op.Removed.AddRange(_added.Where(f => f.ContainerId == op.ContainerId));
                op.Removed.ForEach(Remove);
                Add(op.Fragment);
                if (transaction.AddedToBackStack)
                {
                    op.Fragment.BackStackNesting++;
                    op.Removed.ForEach(f => f.BackStackNesting++);
                }
            }
            if (transaction.AddedToBackStack)
                _backStack.Add(transaction);
            MoveAll();
        }

        void Add(Fragment fragment)
        {
            _added.Add(fragment);
            fragment.IsAdded = true;
        }

        void Remove(Fragment fragment)
        {
            _added.Remove(fragment);
            fragment.IsAdded = false;
        }

        /// <summary>Brings the added fragments to the activity's state, and the removed ones down (kept created while the back stack holds them).</summary>
        internal void MoveAll()
        {
            var hostState = _host.State == 0 ? 0 : _host.State + 1;
            foreach (var fragment in _active.Except(_added).ToList())
            {
                var target = System.Math.Min(hostState, fragment.BackStackNesting > 0 ? 1 : 0);
                while (fragment.State > target)
                    fragment.StepTowards(target, _host);
                if (fragment.State == 0)
                    _active.Remove(fragment);
            }
            foreach (var fragment in _added.ToList())
            {
                if (!_active.Contains(fragment))
                    _active.Add(fragment);
                while (fragment.State != hostState && fragment.IsAdded)
                    fragment.StepTowards(hostState, _host);
                if (fragment.State == 0)
                    _active.Remove(fragment);
            }
        }
    }

    public partial class FragmentTransaction : Java.Lang.Object
    {
        internal class Op
        {
            public int ContainerId;
            public Fragment Fragment;
            public readonly List<Fragment> Removed = new List<Fragment>();
        }

        readonly FragmentManager _manager;
        internal readonly List<Op> Ops = new List<Op>();
        bool _committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        internal string Name { get; private set; }

        internal bool AddedToBackStack { get; private set; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            fragment.ContainerId = containerViewId;
            fragment.Tag = tag;
            Ops.Add(new Op { ContainerId = containerViewId, Fragment = fragment });
            return this;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            Name = name;
            AddedToBackStack = true;
            return this;
        }

        /// <summary>Runs on the UI thread's queue, after the current message, as on Android.</summary>
        public int Commit()
        {
            if (_committed)
                throw new Java.Lang.IllegalStateException("commit already called");
            _committed = true;
            Android.Device.Device.Post(() => _manager.Execute(this));
            // Always -1 in this stub. AndroidX returns the new back stack entry's identifier when
            // AddToBackStack was called, and a negative value only when it was not.
            return -1;
        }
    }
}
