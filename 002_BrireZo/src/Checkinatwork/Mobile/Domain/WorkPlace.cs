/*
 * Workplace record with helpers that split the address, plus a shared NoWorkPlace placeholder.
 */
using System;

namespace Checkinatwork.Mobile.Domain
{
    public class WorkPlace
    {
        public Guid Id { get; set; }

        public string DUC { get; set; }

        public string Address { get; set; }

        public string ShortCode { get; set; }

        public string Notes { get; set; }

        public string Label { get; set; }

        public string AddressLine1
        {
            get
            {
                if (!string.IsNullOrEmpty(Address))
                    return Address.Split(',')[0].Trim();

                return "";
            }
        }

        public string AddressLine2
        {
            get
            {
                if (!string.IsNullOrEmpty(Address))
                {
                    var result = Address.Split(',');
                    if (result.Length > 1)
                        return result[1].Trim();
                }

                return "";
            }
        }

        public Guid CompanyId { get; set; }

        /// <summary>
        /// This is one shared instance with an empty Id, so any change to it is seen by every user
        /// of it.
        /// </summary>
        public static WorkPlace NoWorkPlace = new WorkPlace { Id = Guid.Empty, Label = "Unknown workplace" };
    }
}
