/*
 * One inspection of an asset, with its date, state, remarks, inspection type and attached files;
 * AssetInspectionDomain loads and stores it.
 */
using System;
using System.Collections.Generic;
using BrireZo.Mobile.Domain.V3;

namespace BrireZo.Mobile.Domain
{
    public class AssetInspection
    {
        public Guid Id { get; set; }

        public DateTime Date { get; set; }

        public InspectionState State { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// Starts as an empty list, so files can be added without a null check.
        /// </summary>
        public List<HostedFile> Files { get; set; } = new List<HostedFile>();

        public InspectionType InspectionType { get; set; }

        public Asset Asset { get; set; }
    }
}
