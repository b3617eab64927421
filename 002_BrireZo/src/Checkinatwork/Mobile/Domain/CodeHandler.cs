/*
 * Marks a registration as pending, then passes it to RegistrationDomain.Register on a thread-pool
 * thread. The Completed delegate, a no-op by default, is handed to Register.
 */
using System.Threading;

namespace Checkinatwork.Mobile.Domain
{
    public class CodeHandler
    {
        public System.Action<RegistrationCode> Completed = r => { };

        public void Trigger(RegistrationCode data)
        {
            data.Status = CodeStatus.Pending;
            ThreadPool.QueueUserWorkItem(q =>
                {
                    HandleCode(data);
                });
        }

        private void HandleCode(RegistrationCode data)
        {
            RegistrationDomain.Register(data, Completed);
        }
    }
}
