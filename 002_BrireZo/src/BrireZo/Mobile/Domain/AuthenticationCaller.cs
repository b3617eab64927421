/*
 * Session returned by a login: a token, creation and last-access times, persistence and deletion
 * flags, a session count and the logged-in caller whose privileges AccessContext checks.
 */
using System;

namespace BrireZo.Mobile.Domain
{
    public class AuthenticationCaller
    {
        public AuthenticationCaller()
        { }

        public Guid Token { get; set; }
        public DateTime CreatedUtc { get; set; }
        public DateTime LastAccessedUtc { get; set; }
        public bool IsPersistent { get; set; }

        public bool IsDeleted { get; set; }

        public int NumberOfSessions { get; set; }

        public Caller Caller { get; set; }
    }
}
