/*
 * Reads an asset's mutations page by page by posting a paging filter, and adds a new mutation with
 * a PUT. Both pass the server's reply straight to the given callback.
 */
using System;
using AldeVia.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public class AssetMutationDomain : BaseDomain
    {
        public static void GetByAssetIdPaged(Guid assetId, PagingFilter filter,Action<PagedList<AssetMutation>> callback)
        {
            Post($"api/assetmanagement/v1/assetmutation/list?assetId={assetId.ToString()}", filter, callback, false);
        }

        public static void Add(AssetMutation mutation, Action<ODataResult<AssetMutation>> callback, bool returnToUi = false)
        {
            Put("api/assetmanagement/v1/assetmutation", mutation, callback, returnToUi);
        }
    }
}
