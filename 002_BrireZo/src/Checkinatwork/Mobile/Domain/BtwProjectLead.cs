/*
 * Result of the BTW list call: a paged BTW list plus a restricted flag.
 */
using AldeVia.Mobile.Domain;

namespace Checkinatwork.Mobile.Domain
{
    public class BtwProjectLead
    {
        public bool HasRestrictedBtws { get; set; }

        public PagedList<BTW> Btws { get; set; }
    }
}
