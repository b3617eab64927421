/*
 * Sends asset check-in and check-out records to the asset management API and pages through the
 * check-ins that are available. Every call goes through BaseDomain's asynchronous helpers, which
 * answer through the callback.
 */
using System;
using BrireZo.Mobile.Domain.V3;
using AldeVia.Mobile.Domain;
using System.Web;

namespace BrireZo.Mobile.Domain
{
    public class AssetCheckInOutDomain : BaseDomain
    {
        public static void CheckIn(AssetCheckInOut checkin, Action<ODataResult<AssetCheckInOut>> callback)
        {
            Put("/api/assetmanagement/v1/assetcheckin", checkin, callback);
        }

        public static void CheckOut(AssetCheckInOut checkout, Action<ODataResult<AssetCheckInOut>> callback)
        {
            Put("/api/assetmanagement/v1/assetcheckout", checkout, callback);
        }

        public static void GetAvailableCheckins(PagingFilter filter, int searchId, Guid assetId, DateTimeOffset to, Action<PagedList<AssetCheckInOut>, int> callback)
        {
            // The round-trip "o" format keeps the UTC offset. URL-encoding stops the '+' in that
            // offset from being read as a space. searchId is handed back unchanged beside the
            // page.
            Post<PagedList<AssetCheckInOut>>("/api/assetmanagement/v1/assetcheckout/availablecheckinspaged?assetId=" + assetId + "&to=" + HttpUtility.UrlEncode(to.ToString("o")), filter, list => callback(list, searchId));
        }
    }
}
