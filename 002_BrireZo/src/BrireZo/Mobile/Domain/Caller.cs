/*
 * Identity and privileges of a logged-in user. Privileges are stored as plain integers and exposed
 * as enum values for the checks AccessContext makes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrireZo.Mobile.Domain
{
    [Serializable]
    public class Caller
    {
        public Caller()
        {
            Privileges = new List<int>();
        }

        public Guid UserId { get; set; }
        public Guid CallerToken { get; set; }
        public string UserName { get; set; }
        public string LoginName { get; set; }
        public string CompanyName { get; set; }
        public Guid CompanyId { get; set; }
        public bool IsSuperAdmin { get; set; }
        public List<int> Privileges { get; set; }
        /// <summary>
        /// Builds a new list on every read by casting each stored integer to PrivilegeEnum.
        /// </summary>
        public List<PrivilegeEnum> PrivilegeEnums => Privileges.Select(p => (PrivilegeEnum)p).ToList();

        /// <summary>
        /// False when the login name or company name is empty or the company id is the empty Guid.
        /// </summary>
        public bool IsAuthenticated => !(string.IsNullOrEmpty(LoginName) || string.IsNullOrEmpty(CompanyName) || CompanyId == Guid.Empty);
    }
}
