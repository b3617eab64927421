/*
 * Runs a paged point-of-interest search near a position and returns the page together with the
 * caller's search id.
 */
using System;
using System.Globalization;
using AldeVia.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public class PoiDomain : BaseDomain
	{
        public static void Search(PagingFilter filter, int searchId, double? lon, double? lat,
            Action<PagedList<PoiLite>, int> callback)
        {
            // Coordinates use the invariant culture, so the decimal separator is a dot; a null lon
            // or lat leaves its query value empty.
            Post<PagedList<PoiLite>>(
                $"api/mobile_v1/poi/searchpaged?lon={lon?.ToString(CultureInfo.InvariantCulture)}&lat={lat?.ToString(CultureInfo.InvariantCulture)}",
                filter,
                list => { callback(list, searchId); });
        }

    }
}
