/*
 * Paging filter for the inspection to-do list. It adds distance, due-date and inspection-type
 * criteria plus the device position. IsActive and ActiveCount report on the three criteria that
 * are set.
 */
using System;
using AldeVia.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public class InspectionFilter : TogglablePagingFilter
    {
        private int? _distanceThreshold;

        public int? DistanceThreshold
        {
            get
            {
                return _distanceThreshold;
            }
            set
            {
                _distanceThreshold = value;
            }
        }

        public DateTime? DueDate { get; set; }

        public Guid? InspectionTypeId { get; set; }

        public string InspectionTypeName { get; set; }

        public override bool IsActive
        {
            get
            {
                return DistanceThreshold != null || DueDate != null || InspectionTypeId != null;
            }
        }

        public override int ActiveCount
        {
            get
            {
                // Counts the same three criteria that IsActive checks. The type name and the
                // coordinates are not counted, so a filter with only InspectionTypeName set counts
                // 0.
                int activeCount = 0;
                if(DistanceThreshold != null) activeCount++;
                if (DueDate != null) activeCount++;
                if (InspectionTypeId != null) activeCount++;

                return activeCount;
            }
        }

        public double Longitude { get; set; }

        public double Latitude { get; set; }
    }
}
