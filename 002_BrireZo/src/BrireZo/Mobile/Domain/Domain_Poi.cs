/*
 * Point-of-interest records: Poi holds separate address fields and builds display lines from them.
 * PoiLite is a flat form with the address already as one string, plus coordinates and distance.
 * AddressLine depends on StreetLine and CityLine, and each of those returns null when its key
 * field is empty.
 */
using System;
using AldeVia.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public class Poi
    {
        public Guid Id { get; set; }

        //Information
        public string Name { get; set; }

        //Address
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string City { get; set; }
        public string Submunicipality { get; set; }
        public string PostalCode { get; set; }
        public Country Country { get; set; }

        //Marker
        public float? MarkerLon { get; set; }
        public float? MarkerLat { get; set; }

        /// <summary>
        /// Joins the street and city lines only when both exist; if either is missing, it returns
        /// an empty string rather than a partial address. Street "Main", HouseNumber "5",
        /// PostalCode "1000" and City "Town" give "Main 5, 1000 Town".
        /// </summary>
        public string AddressLine
        {
            get
            {
                if (StreetLine != null && CityLine != null)
                {
                    return string.Format("{0}, {1}", StreetLine, CityLine);
                }

                return "";
            }
        }

        public string StreetLine
        {
            get
            {
                if (!string.IsNullOrEmpty(Street))
                {
                    // The house number and its leading space are added only when present, so
                    // "Main" alone stays "Main".
                    return string.Format("{0}{1}", Street, string.IsNullOrEmpty(HouseNumber) ? "" : " " + HouseNumber);
                }

                return null;
            }
        }
        public string CityLine
        {
            get
            {
                if (!string.IsNullOrEmpty(City))
                {
                    var result = "";
                    // A submunicipality equal to the city is not repeated: Submunicipality "Sub"
                    // with City "Town" gives "1000 Sub [Town]", while "Town" for both gives "1000
                    // Town".
                    if (!string.IsNullOrEmpty(Submunicipality) && Submunicipality != City)
                    {
                        result = string.Format("{0} {1} [{2}]", PostalCode, Submunicipality, City);
                    }
                    else
                    {
                        // A null PostalCode formats as empty, which leaves a leading space before
                        // the city.
                        result = string.Format("{0} {1}", PostalCode, City);
                    }

                    return result;
                }

                return null;
            }
        }

        public double? Distance { get; set; }
    }

    public class PoiLite
    {
        public Guid Id { get; set; }

        //Information
        public string Name { get; set; }
        public string Code { get; set; }

        public double? Distance { get; set; }
        public string AddressLine { get; set; }

        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
    }
}
