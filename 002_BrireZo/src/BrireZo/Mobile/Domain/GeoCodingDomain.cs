/*
 * Asks the mobile geocoding endpoint for the address at a coordinate. Both numbers are written
 * with the invariant culture, so the query always uses a decimal point.
 */
using System;
using System.Globalization;

namespace BrireZo.Mobile.Domain
{
    public class GeoCodingDomain : BaseDomain
    {
        public static void GetAddressForLocation(double lat, double lon, Action<Address> callback)
        {
            Get(
                "api/mobile_v1/geocoding/findaddress?lat=" + lat.ToString(CultureInfo.InvariantCulture) + "&lon=" +
                lon.ToString(CultureInfo.InvariantCulture), callback);
        }
    }
}
