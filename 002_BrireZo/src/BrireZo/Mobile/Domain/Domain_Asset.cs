/*
 * Data shapes for assets as the asset API sends them: full Asset records, slim list rows,
 * identifications and the filter posted to the list endpoints. Asset builds on Resource and
 * ModelBase. SiameseAssetIdentification is produced by AssetDomain.ConnectBySameRFIDTag when two
 * identifications share a tag.
 */
using System;
using System.Collections.Generic;
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public class Asset : Resource
    {
        /// <summary>
        /// Starts both lists empty rather than null and fixes Type to Asset, so a new Asset can be
        /// iterated without null checks.
        /// </summary>
        public Asset()
        {
            this.Groups = new List<ResourceGroup>();
            this.AssetIdentifications = new List<AssetIdentification>();

            this.Type = ResourceType.Asset;
        }

        public string AssetType { get; set; }

        public string Brand { get; set; }

        public string TypeNumber { get; set; }

        public string SerialNumber { get; set; }

        public string Description { get; set; }

        public AssetManagementState State { get; set; }

        public AssetCategory Category { get; set; }

        public List<ResourceGroup> Groups { get; set; }

        public double Quantity { get; set; }

        public List<AssetIdentification> AssetIdentifications { get; set; }

        public DateTimeOffset? LastSeen { get; set; }

        public string Address { get; set; }

        public string AdminLocationName { get; set; }

        public bool HasInspections { get; set; }

        public AssetCheckInOut LastCheckInOut { get; set; }

        public DateTime? CommissioningDate { get; set; }

        public string Remarks { get; set; }

        public DateTime? GlobalInspectionDate { get; set; }

        public GlobalInspectionState? GlobalInspectionState { get; set; }
    }

    public class AssetItemVm
    {
        public Guid Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public DateTimeOffset? LastSeen { get; set; }

        public string Address { get; set; }

        public AssetCategory Category { get; set; }

        public AssetManagementState State { get; set; }
    }

    public class AssetIdentification
    {
        public Guid Id { get; set; }

        public Guid AssetId { get; set; }

        public string Value { get; set; }

        public AssetIdentificationType Type { get; set; }

        /// <summary>
        /// ConnectBySameRFIDTag pairs identifications on Tag.Id and treats a null Tag as untagged,
        /// even when TagId is set.
        /// </summary>
        public RFIDTag Tag { get; set; }

        public Guid? TagId { get; set; }
    }

    public class SiameseAssetIdentification : AssetIdentification
    {
        /// <summary>
        /// Holds the ids of both merged identifications: the first one seen fills Active and the
        /// second fills Passive, while Id repeats the first.
        /// </summary>
        public (Guid Active, Guid Passive) Ids { get; set; }
    }

    public class AssetCountPerState
    {
        public AssetManagementState AssetState { get; set; }
        public int                  Count      { get; set; }
    }

    public class AssetFilter : TogglablePagingFilter
    {
        public AssetFilter()
        {
            AssetIds = new List<Guid>();
        }

        public AssetManagementState?    State      { get; set; }
        public AssetCategory?           Category   { get; set; }
        public bool                     NoIdentsOnly { get; set; }
        public List<Guid>               AssetIds   { get; set; }

        /// <summary>
        /// AssetIds is not counted, so a filter holding only ids reports itself inactive; IsActive
        /// is true exactly when ActiveCount is above zero.
        /// </summary>
        public override bool IsActive => State != null || Category != null || NoIdentsOnly;

        /// <summary>
        /// Counts each set criterion once: State set and NoIdentsOnly true with no Category gives
        /// 2.
        /// </summary>
        public override int ActiveCount
        {
            get
            {
                var result = 0;
                result = State != null ? result + 1 : result;
                result = Category != null ? result + 1 : result;
                result = NoIdentsOnly ? result + 1 : result;

                return result;
            }
        }
    }
}
