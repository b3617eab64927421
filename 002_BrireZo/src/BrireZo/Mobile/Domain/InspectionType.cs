/*
 * Describes a kind of inspection, with descriptions in several languages, the responsible party,
 * an interval held as text and a warning threshold that AssetInspectionType.IsAlert compares in
 * days.
 */
using System;

namespace BrireZo.Mobile.Domain
{
    public class InspectionType
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string DescriptionNl { get; set; }

        public string DescriptionFr { get; set; }

        public InspectionTypeResponsible Responsible { get; set; }

        public string Interval { get; set; }

        public int WarningThreshold { get; set; }
    }
}
