/*
 * One reported position of a vehicle: timestamps, coordinates, motion, badge and point-of-interest
 * data, with two address lines computed from AddressEntity. The constructor creates an empty
 * analog input list, so a new instance can call ToTemperatures without a null check.
 */
using System;
using System.Collections.Generic;

namespace BrireZo.Mobile.Domain.V3
{
    public class LocationEntity
    {
        public LocationEntity()
        {
            AnalogEntityList = new AnalogEntityList();
        }

        public DateTime? GpsDateUtc { get; set; }
        public DateTime ReportDateUtc { get; set; }
        public DateTime ReportDateLocal { get; set; }
        public AddressEntity AddressEntity { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public int Type { get; set; }
        public string TypeText { get; set; }
        public int? Altitude { get; set; }
        public int? Speed { get; set; }
        public int? Heading { get; set; }
        public bool? InputAcc { get; set; }
        public Guid? VehicleId { get; set; }
        public string BadgeNr { get; set; }
        public string BadgeUser { get; set; }
        public List<Guid> Pois { get; set; }
        public bool IsPrivate { get; set; }

        /// <summary>
        /// A house number of "0" is left out, so "Main Street" with number 0 gives "Main Street "
        /// with a trailing space. A missing AddressEntity gives an empty string.
        /// </summary>
        public string AddressLine1 =>
            AddressEntity == null ? string.Empty : AddressEntity.Street + " " + (AddressEntity.HouseNumber == "0" ? "" : AddressEntity.HouseNumber);

        public string AddressLine2 => AddressEntity == null ? string.Empty : AddressEntity.PostalCode + " " + AddressEntity.City;

        public AnalogEntityList AnalogEntityList { get; set; }
    }
}
