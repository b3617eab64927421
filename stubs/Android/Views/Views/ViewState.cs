// Device stand-in: the saved state of a view tree (Android's saveHierarchyState/restoreHierarchyState), which a fragment keeps while its view is gone.
using System.Collections.Generic;

namespace Android.Views
{
    public partial class View
    {
        /// <summary>Each view with an id keeps what it saves under its id.</summary>
        internal virtual void SaveHierarchyState(Dictionary<int, object> container)
        {
            if (Id != -1 && OnSaveState() is object state) container[Id] = state;
        }

        internal virtual void RestoreHierarchyState(Dictionary<int, object> container)
        {
            if (Id != -1 && container.TryGetValue(Id, out var state)) OnRestoreState(state);
        }

        private protected virtual object OnSaveState() => null;
        private protected virtual void OnRestoreState(object state) { }
    }

    public partial class ViewGroup
    {
        internal override void SaveHierarchyState(Dictionary<int, object> container)
        {
            base.SaveHierarchyState(container);
            foreach (var c in Children) c.SaveHierarchyState(container);
        }

        internal override void RestoreHierarchyState(Dictionary<int, object> container)
        {
            base.RestoreHierarchyState(container);
            foreach (var c in Children) c.RestoreHierarchyState(container);
        }
    }
}

namespace Android.Widget
{
    /// <summary>An edit text freezes its text and error; the restored text reaches the text watchers.</summary>
    public partial class EditText
    {
        private protected override object OnSaveState() => new[] { Text, Error };
        private protected override void OnRestoreState(object state) { var s = (string[])state; Text = s[0]; Error = s[1]; }
    }

    /// <summary>A compound button keeps its checked state; restoring a change tells the listeners.</summary>
    public partial class CompoundButton
    {
        private protected override object OnSaveState() => Checked;
        private protected override void OnRestoreState(object state) => Checked = (bool)state;
    }
}
