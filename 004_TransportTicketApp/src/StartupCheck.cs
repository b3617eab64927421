using System;
using Android.App;
using Android.Content.PM;

namespace TransportTicketApp
{
    /// <summary>
    /// One check the splash screen runs before the app starts. A check ends with Done when it
    /// passes, Failed when it could not pass, or Error with the exception that stopped it.
    /// The splash hands every permission and activity result to every check, so each check
    /// ignores request codes that are not its own.
    /// </summary>
    public abstract class StartupCheck
    {
        public event EventHandler Done;
        public event EventHandler Failed;
        public event EventHandler<Exception> Error;

        public abstract void Check();

        public virtual void OnPermissionsResult(int requestCode, Permission[] grantResults) { }

        public virtual void OnActivityResult(int requestCode, Result resultCode) { }

        protected void RaiseDone() => Done?.Invoke(this, EventArgs.Empty);

        protected void RaiseFailed() => Failed?.Invoke(this, EventArgs.Empty);

        protected void RaiseError(Exception e) => Error?.Invoke(this, e);
    }
}
