/*
 * Postal address with coordinates, an optional allowed speed and formatted display lines. A
 * submunicipality that differs from the city is shown first, with the city in parentheses, and the
 * house number is left out when empty.
 */
namespace BrireZo.Mobile.Domain
{
    public class Address
    {
        public string Street { get; set; }

        public string HouseNumber { get; set; }

        public string City { get; set; }

        public string SubMunicipality { get; set; }

        public string PostalCode { get; set; }

        public Country Country { get; set; }

        public double Longitude { get; set; }

        public double Latitude { get; set; }

        public string AddressLine
        {
            get
            {
                // Example: City "A", SubMunicipality "B", Street "Main", HouseNumber "5",
                // PostalCode "1000" gives "Main 5, 1000 B (A)"; with both city fields set to "A"
                // it gives "Main 5, 1000 A".
                string cityzones = (City != SubMunicipality) ? $"{SubMunicipality} ({City})" : $"{City}";

                var number = (string.IsNullOrEmpty(HouseNumber)) ? "" : $" {HouseNumber}";

                return $"{Street}{number}, {PostalCode} {cityzones}";
            }
        }

        public string CityLine
        {
            get
            {
                string cityzones = (City != SubMunicipality) ? $"{SubMunicipality} ({City})" : $"{City}";
                return $"{PostalCode} {cityzones}";
            }
        }

        public string StreetLine
        {
            get
            {
                var number = (string.IsNullOrEmpty(HouseNumber)) ? "" : $" {HouseNumber}";
                return $"{Street}{number}";
            }
        }

        public int? AllowedSpeed { get; set; }
    }
}
