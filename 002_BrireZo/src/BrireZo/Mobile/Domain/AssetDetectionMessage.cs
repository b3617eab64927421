/*
 * Result of an asset position update: when the asset was detected, the resolved address and
 * optional single-precision coordinates.
 */
using System;

namespace BrireZo.Mobile.Domain
{
    public class AssetDetectionMessage
    {
        public DateTimeOffset DateTime { get; set; }
        public Address Address { get; set; }
        public float? Lat { get; set; }
        public float? Lon { get; set; }
    }
}
