/*
 * Plain data classes describe registrations at several levels of detail: a grouping of one
 * workplace with per-BTW counts, an overview and a richer detail record, a result record and a
 * minimal registration. Nearly all members are simple auto-properties with no validation. The only
 * logic is in the constructors of the grouping types, which assign a fresh random Id, and in the
 * overview's computed IsWorkplaceOwner. RegistrationDetail inherits the overview, so both share
 * that ownership rule.
 */
using System;
using System.Collections.Generic;

namespace Checkinatwork.Mobile.Domain
{
    public class RegistrationGrouping
    {
        public WorkPlace WorkPlace { get; set; }
        /// <summary>
        /// The constructor does not create this list, so it stays null until a caller assigns one.
        /// </summary>
        public List<BTWWithRegCount> BTWRegCount { get; set; }
        public int RegCounterPerWp { get; set; }
        public Guid Id { get; set; }
        public RegistrationGrouping()
        {
            // Each new grouping gets a new random Guid, so two instances differ in Id unless a
            // caller overwrites it through the setter.
            Id = System.Guid.NewGuid();
        }

        /// <summary>
        /// Nested entry that pairs one BTW with its count and a warnings flag; a grouping holds
        /// these in BTWRegCount.
        /// </summary>
        public class BTWWithRegCount
        {
            public Guid Id { get; set; }
            public BTW BTW { get; set; }
            public int BtwRegistrationCount { get; set; }
            public bool HasWarnings { get; set; }

            public BTWWithRegCount()
            {
                // Same pattern as the outer class: each entry gets its own fresh Guid when it is
                // constructed.
                Id = System.Guid.NewGuid();
            }
        }
    }


    public class RegistrationOverview
    {
        public Guid Id { get; set; }

        public RegistrationStatus Status { get; set; }
        public string StatusLabel { get; set; }

        public string PersonLabel { get; set; }
        public DateTimeOffset LocalRequestTimestamp { get; set; }

        public string WorkplaceLabel { get; set; }

        public string Icon { get; set; }
        public RegistrationCancelationReason? CancelationReason { get; set; }
        public Int64 ResponseId { get; set; }

        public QueueStatus QueueStatus { get; set; }

        public string BadgeNr { get; set; }

        public Guid? PersonId { get; set; }

        public WorkPlace Workplace { get; set; }

        public Guid CompanyId { get; set; }

        public DateTime RegistrationDate { get; set; }

        public string DUC { get; set; }
        public string BTWNumber { get; set; }
        /// <summary>
        /// Computed on every read, not stored: it is true only when Workplace is set and its
        /// CompanyId equals this CompanyId, so a null Workplace gives false and changing either
        /// value changes the result.
        /// </summary>
        public bool IsWorkplaceOwner
        {
            get
            {
                return this.Workplace != null && this.Workplace.CompanyId == this.CompanyId;
            }
        }

        public string PersonShortCode { get; set; }
    }

    public class RegistrationDetail : RegistrationOverview
    {
        public string WorkplaceAddress { get; set; }

        public bool IsCrossCompany { get; set; }
        public string CrossCompany { get; set; }
        public List<string> InvolvedCompanies { get; set; }

        public PersonType? IdentificationType { get; set; }
        public string IdentificationNumber { get; set; }

        public string JobNr { get; set; }

        public string PoiInfo { get; set; }

        public string ErrorLogMessage { get; set; }
        public SourceType SourceType { get; set; }
        public string CanceledByCompanyName { get; set; }
        public bool IsNotifiable { get; set; }

        public string BTWName { get; set; }


    }

    public class RegistrationResult
    {
        public Guid Id { get; set; }

        public RegistrationStatus Status { get; set; }

        public string PersonLabel { get; set; }

        public string WorkplaceLabel { get; set; }
        public DateTimeOffset LocalRequestTimestamp { get; set; }

        public QueueStatus QueueStatus { get; set; }
        public RegistrationCancelationReason? CancelationReason { get; set; }

        public string Icon { get; set; }
        public Int64 ResponseId { get; set; }

        public string StatusLabel { get; set; }

        public string DUC { get; set; }

        /// <summary>
        /// Unlike the overview, this flag is plain settable state, so it is false unless a caller
        /// sets it.
        /// </summary>
        public bool IsWorkplaceOwner { get; set; }

        public string BadgeNr { get; set; }

        public Guid? PersonId { get; set; }

        
    }

    public class Registration
    {
        public Guid Id { get; set; }

        public RegistrationStatus Status { get; set; }

        public bool NotApproved { get; set; }

        public Int64 ResponseId { get; set; }
    }

}
