/*
 * A tracking report for display, with an IO contact state entry used for its temperature list.
 * Address joins the two stored address lines, and TypeEnum exposes the integer type as
 * TrackingReportType.
 */
using System;
using System.Collections.Generic;

namespace BrireZo.Mobile.Domain
{
    public class IoStateMobile
    {
        public string ContactName { get; set; }
        public string StateName { get; set; }
    }

    public class TrackingReport
    {
        /// <summary>
        /// Starts with an empty temperature list, so items can be added directly.
        /// </summary>
        public TrackingReport()
        {
            Temperatures = new List<IoStateMobile>();
        }

        public Guid Id { get; set; }

        public Vehicle Vehicle { get; set; }

        public DateTimeOffset? ReportDateTime { get; set; }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        /// <summary>
        /// The separator is added only when both lines are non-empty: "Main 5" and "1000 A" give
        /// "Main 5, 1000 A", while "Main 5" alone gives "Main 5". A null plus a null gives an empty
        /// string.
        /// </summary>
        public string Address
        {
            get
            {
                string addressLine = AddressLine1;
                if (!string.IsNullOrEmpty(AddressLine1) && !string.IsNullOrEmpty(AddressLine2))
                {
                    addressLine += ", ";
                }
                addressLine += AddressLine2;

                return addressLine;
            }
        }

        public int? Type { get; set; }

        /// <summary>
        /// Null when Type is null; otherwise a cast of the integer, which gives an enum value even
        /// for numbers the enum does not define.
        /// </summary>
        public TrackingReportType? TypeEnum => (TrackingReportType?)Type;

        public bool InputAcc { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public int? Heading { get; set; }

        public short? Speed { get; set; }

        public short? AllowedSpeed { get; set; }

        public string BadgeUser { get; set; }

        public bool IsClocking { get; set; }

        public string MapIcon { get; set; }

        public int MapIconOffsetX { get; set; }

        public int MapIconOffsetY { get; set; }

        public double MapIconLatMin { get; set; }

        public double MapIconLatMax { get; set; }

        public double MapIconLonMin { get; set; }

        public double MapIconLonMax { get; set; }

        public bool IsPrivate { get; set; }

        public string TypeText { get; set; }

        public string Icon { get; set; }

        public List<IoStateMobile> Temperatures { get; set; }
    }
}
