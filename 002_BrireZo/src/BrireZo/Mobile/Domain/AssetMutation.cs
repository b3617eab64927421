/*
 * Data shape for one recorded move of a quantity of an asset from a source location to a target
 * location, stamped with the time of the move.
 */
using System;
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public class AssetMutation
    {
        public Guid Id { get; set; }

        public Guid AssetId { get; set; }

        public AssetLocation SourceLocation { get; set; }

        public AssetLocation TargetLocation { get; set; }

        public int Quantity { get; set; }

        public DateTimeOffset TimeStamp { get; set; }
    }
}
