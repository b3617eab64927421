/*
 * A vehicle position report with time, coordinates, speed, heading, address parts, points of
 * interest and map icon placement data. It builds display address lines from its parts and
 * converts itself into a TrackingReport.
 */
using System;
using System.Collections.Generic;

namespace BrireZo.Mobile.Domain
{
    public class Location
    {
        public Guid Id { get; set; }
        public double? MileageToday { get; set; }
        public TrackingReportType Type { get; set; }
        public string TypeString { get; set; }
        public DateTimeOffset RtcDateTime { get; set; }
        public DateTimeOffset? GpsDateTime { get; set; }

        public double? DistanceToCenter { get; set; }
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string Submunicipality { get; set; }
        public int? Speed { get; set; }

        public int? AllowedSpeed { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public Country CountryCode { get; set; }
        public string Country { get; set; }
        public int? Heading { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

        public string Icon { get; set; }
        public string MapIcon { get; set; }
        public int MapIconOffsetX { get; set; }
        public int MapIconOffsetY { get; set; }
        public List<string> PoiNames { get; set; }
        public byte Satellites { get; set; }
        public List<Poi> Pois { get; set; }


        /// <summary>
        /// Empty string, not null, when either the street line or the city line is missing.
        /// </summary>
        public string Address
        {
            get
            {
                return (StreetLine != null && CityLine != null) ? $"{StreetLine}, {CityLine}" : "";
            }
        }

        public string StreetLine
        {
            get
            {
                // Null when Street is empty; otherwise the street, followed by a space and the
                // house number when there is one.
                return (!string.IsNullOrEmpty(Street)) ? $"{Street}{(string.IsNullOrEmpty(HouseNumber) ? "" : " " + HouseNumber)}" : null;
            }
        }

        public string CityLine
        {
            get
            {
                if (!string.IsNullOrEmpty(City))
                {
                    string cityZones = "";

                    // Example: PostalCode "1000", City "A", Submunicipality "B" gives "1000 B
                    // [A]"; an empty or identical submunicipality gives "1000 A". An empty City
                    // gives null, whatever the other fields hold.
                    if (!string.IsNullOrEmpty(Submunicipality) && Submunicipality != City)
                    {
                        cityZones = $"{PostalCode} {Submunicipality} [{City}]";
                    }
                    else
                    {
                        cityZones = $"{PostalCode} {City}";
                    }

                    return cityZones;
                }
                return null;
            }
        }

        public double MapIconLatMin { get; set; }
        public double MapIconLatMax { get; set; }
        public double MapIconLonMin { get; set; }
        public double MapIconLonMax { get; set; }

        public string StatusInfo { get; set; }
        public bool? InputAcc { get; set; }

        /// <summary>
        /// The address lines carry over as StreetLine and CityLine, so either can be null; the type
        /// is stored as its integer value, speeds are cast to short, a null InputAcc becomes false,
        /// and Vehicle, BadgeUser, TypeText and Temperatures keep their defaults.
        /// </summary>
        public TrackingReport ToTrackingReport()
        {
            return new TrackingReport
            {
                Id = Id,
                ReportDateTime = RtcDateTime,
                AddressLine1 = StreetLine,
                AddressLine2 = CityLine,
                Type = (int)Type,
                Latitude = Latitude,
                Longitude = Longitude,
                Heading = Heading,
                Speed = (short?)Speed,
                AllowedSpeed = (short?)AllowedSpeed,
                Icon = Icon,
                MapIcon = MapIcon,
                MapIconLatMax = MapIconLatMax,
                MapIconLatMin = MapIconLatMin,
                MapIconLonMax = MapIconLonMax,
                MapIconLonMin = MapIconLonMin,
                MapIconOffsetX = MapIconOffsetX,
                MapIconOffsetY = MapIconOffsetY,
                InputAcc = InputAcc == null ? false : (bool)InputAcc
            };
        }
    }
}
