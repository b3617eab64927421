/*
 * Address parts of a reported location, with the country as an integer code; LocationEntity builds
 * its two display lines from them.
 */
namespace BrireZo.Mobile.Domain.V3
{
    public class AddressEntity
    {
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Submunicipality { get; set; }
        public int Country { get; set; }

    }
}
