/*
 * An inspection type scheduled for one asset, with its next due date, its state and an alert flag
 * computed on each read.
 */
using System;

namespace BrireZo.Mobile.Domain
{
    public class AssetInspectionType
    {
        public Guid Id { get; set; }

        public Asset Asset { get; set; }

        public InspectionType InspectionType { get; set; }

        public DateTime? NextDueDate { get; set; }

        public InspectionState State { get; set; }

        /// <summary>
        /// Real-time calcultated
        /// </summary>
        public bool IsAlert
        {
            get
            {
                if (!NextDueDate.HasValue || InspectionType == null) return false;

                var now = DateTime.Now;
                // Example: a due date 3.5 days ahead with a threshold of 5 gives 3.5 <= 5, so it
                // alerts. An overdue date counts as 0 days and alerts for any threshold of 0 or
                // more.
                var diff = NextDueDate.Value >= now ? (NextDueDate.Value - now).TotalDays : 0;
                return diff <= InspectionType.WarningThreshold;
            }
        }
    }
}
