/*
 * Plain data record for checking an asset in and out. It holds the asset, its state, an item
 * count, a check-in half (time, point of interest, coordinates, address, notes) and a check-out
 * half (time, coordinates, address, notes). AssetCheckInOutDomain sends it as the JSON body of its
 * PUT calls and expects it back wrapped in an ODataResult.
 */
using System;
using BrireZo.Mobile.Domain.V3;

namespace BrireZo.Mobile.Domain
{
    public class AssetCheckInOut
    {
        public Guid Id { get; set; }

        public AssetItemVm Asset { get; set; }

        public AssetCheckInOutState State { get; set; }

        public bool IsManual { get; set; }

        public int NumberOfItems { get; set; }

        #region Checkin
        public DateTimeOffset? CheckinDateTime { get; set; }

        public PoiLite CheckinPoi { get; set; }

        /// <summary>
        /// Longitude and latitude are separate nullable values, so a record can hold no coordinate
        /// at all.
        /// </summary>
        public double? CheckinLon { get; set; }

        public double? CheckinLat { get; set; }

        public string CheckinAddress { get; set; }

        public string CheckinNotes { get; set; }

        public bool AutoDetect { get; set; }

        #endregion        

        #region Checkout

        public DateTimeOffset? CheckoutDateTime { get; set; }

        public double? CheckoutLon { get; set; }

        public double? CheckoutLat { get; set; }

        public string CheckoutAddress { get; set; }

        public string CheckoutNotes { get; set; }
        #endregion
    }
}
