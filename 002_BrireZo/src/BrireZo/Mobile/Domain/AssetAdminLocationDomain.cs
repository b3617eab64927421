/*
 * Fetches pages of admin locations by posting the paging filter to the asset management API,
 * either for one asset or as a list that may be narrowed by asset. Both methods hand the page to
 * the callback together with the searchId they were given, so the caller can match each reply to
 * the search that asked for it. A null assetId in GetAll leaves the query value empty.
 */
using System;
using AldeVia.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public class AssetAdminLocationDomain : BaseDomain
    {
        public static void GetAdminLocationsByAssetId(Guid assetId, PagingFilter filter, int searchId, Action<PagedList<AdminLocation>, int> callback)
        {
            Post<PagedList<AdminLocation>>($"api/assetmanagement/v1/assetadminlocation/byasset?assetId={assetId.ToString()}",
               filter, list =>
               {
                   callback(list, searchId);
               }, false);
        }

        public static void GetAll(PagingFilter filter, int searchId, Action<PagedList<AdminLocation>, int> callback, Guid? assetId = null)
        {
            Post<PagedList<AdminLocation>>("api/assetmanagement/v1/assetadminlocation/list?assetId=" + assetId,
               filter, list =>
               {
                   callback(list, searchId);
               }, false);
        }
    }
}
