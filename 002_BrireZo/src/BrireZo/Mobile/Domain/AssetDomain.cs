/*
 * Client-side calls for the asset-management API, plus a helper that merges RFID identifications
 * sharing one tag. The list and paging calls hand the filter to the inherited Post and pass the
 * caller's search id back with the page. The two find methods build their own RestSharp requests
 * inside the Retry and AccessContext flow: they finish the reserved action on 200 or 400 and pass
 * any other status to AccessContext.ErrorHandler. GetById runs the merge helper on the fetched
 * asset before its callback, so callers see paired tags as one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using AldeVia;
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;
using RestSharp;

namespace BrireZo.Mobile.Domain
{
    public class AssetDomain : BaseDomain
    {
        #region Helper Methods
        /// <summary>
        /// Walks the list once and holds the first identification for each Tag.Id in rfidTags until
        /// a second one with the same tag id arrives. The pair then becomes one
        /// SiameseAssetIdentification that keeps the first one's Id, puts both ids in Ids (first as
        /// Active, second as Passive) and takes AssetId, Tag and TagId from the second. For A (tag
        /// T, value "111"), B (no tag), C (tag T, value "222") the result is B, then one merged
        /// entry with Value "111 / 222".
        /// </summary>
        public static List<AssetIdentification> ConnectBySameRFIDTag(List<AssetIdentification> assetIdentifications)
        {
            // Null or empty input yields a fresh empty list, so GetById never stores null in
            // AssetIdentifications for a non-null asset.
            if (assetIdentifications == null || !assetIdentifications.Any())
                return new List<AssetIdentification>();

            var rfidTags = new Dictionary<Guid, AssetIdentification>();
            var result = new List<AssetIdentification>();
            foreach (var assetIdent in assetIdentifications)
            {
                
                if (assetIdent.Tag != null)
                {
                    if (rfidTags.ContainsKey(assetIdent.Tag.Id))
                    {
                        var existingAssetIdent = rfidTags[assetIdent.Tag.Id];
                        var siameseAssetIdentification = new SiameseAssetIdentification
                        {
                            Id = existingAssetIdent.Id,
                            Ids = (existingAssetIdent.Id, assetIdent.Id),
                            AssetId = assetIdent.AssetId,
                            Type = AssetIdentificationType.ActivePassiveRfid,
                            Tag = assetIdent.Tag,
                            TagId = assetIdent.TagId,
                            Value = string.Join(" / ", existingAssetIdent.Value, assetIdent.Value)
                        };

                        result.Add(siameseAssetIdentification);
                        // Removing the key after pairing means a third entry with the same tag
                        // starts a new wait for a fourth, instead of joining the existing pair.
                        rfidTags.Remove(assetIdent.Tag.Id);
                    }
                    else
                    {
                        rfidTags.Add(assetIdent.Tag.Id, assetIdent);
                    }
                }
                else
                {
                    // Identifications with a null Tag go straight to the result in their original
                    // relative order, whatever their TagId holds.
                    result.Add(assetIdent);
                }
            }
            // Tagged entries that never found a partner are appended after everything else,
            // unmerged.
            if (rfidTags.Count > 0)
                result.AddRange(rfidTags.Values);

            return result;
        }
        #endregion

        #region Asset

        /// <summary>
        /// Posts the filter and passes searchId back unchanged with the page, so a caller running
        /// several searches can match each answer to its request.
        /// </summary>
        public static void GetAssetList(
            AssetFilter filter,
            Action<PagedList<AssetItemVm>, int?> callback,
            int? searchId = null)
        {
            Post<PagedList<AssetItemVm>>("/api/assetmanagement/v1/asset/list", filter, list => callback(list, searchId));
        }

        /// <summary>
        /// Same flow as GetAssetList against the idlistpaged endpoint, with searchId echoed back
        /// the same way.
        /// </summary>
        public static void GetByIdList(
            AssetFilter filter,
            Action<PagedList<AssetItemVm>, int?> callback,
            int? searchId = null)
        {
            Post<PagedList<AssetItemVm>>($"/api/assetmanagement/v1/asset/idlistpaged", filter, list => callback(list, searchId));
        }

        #endregion

        #region AssetById/By Search

        /// <summary>
        /// The search value is URL-encoded, so characters such as &amp; or # stay part of it.
        /// </summary>
        public static void FindByTagValueOrProperty(string value, Action<List<Asset>, bool> callback)
        {
            // Uri.EscapeDataString throws on a null value here, before any retry slot is reserved.
            var url = $"api/assetmanagement/v1/asset/find?searchString={Uri.EscapeDataString(value)}";

            // The reserved id ties StartAction, ActionFinished and ErrorHandler together for this
            // one request.
            var actionId = Retry.Reserve();
            try
            {
                Retry.StartAction(() =>
                    AccessContext.GetAuthenticationCaller (
                      ( AuthenticationCaller ac ) =>
                    {
                        var client = new RestClient(Api.BrireZo);
                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        var request = new RestRequest(url, Method.GET);
                        request.AddHeader ( "Accept", "application/json" );
                        request.RequestFormat = DataFormat.Json;
                        // Clearing the parameters drops the Accept header that was just added, so
                        // the request format alone is left, besides the query that RestSharp keeps
                        // as parameters.
                        request.Parameters.RemoveAll(p => p.Type != ParameterType.QueryString);

                        client.ExecuteAsync<List<Asset>>(request, (response, requestResponse) =>
                        {
                            // A 400 counts as an answer: the action is finished and the callback
                            // gets whatever Data RestSharp deserialized, with false where
                            // FindByScannedTagValue passes true.
                            if ( response.StatusCode == HttpStatusCode.OK ||
                                 response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                Retry.ActionFinished(actionId);
                                callback(response.Data, false);
                            }
                            else
                            {
                                // Other statuses go to ErrorHandler with the action id, and the
                                // callback is not called.
                                AccessContext.ErrorHandler(response.StatusCode, actionId);
                            }
                        });
                    }, false), actionId);
            }
            catch
            {
                // Only exceptions raised before StartAction returns reach this catch; they are
                // reported with no status and no action id.
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Works like FindByTagValueOrProperty, except that it calls the findscanned endpoint and
        /// passes true to the callback.
        /// </summary>
        public static void FindByScannedTagValue(string value, Action<List<Asset>, bool> callback)
        {
            var url = $"api/assetmanagement/v1/asset/findscanned?searchString={Uri.EscapeDataString(value)}";

            var actionId = Retry.Reserve();
            try
            {
                Retry.StartAction(() =>
                    AccessContext.GetAuthenticationCaller (
                      ( AuthenticationCaller ac ) =>
                    {
                        var client = new RestClient(Api.BrireZo);
                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        var request = new RestRequest(url, Method.GET);
                        request.AddHeader ( "Accept", "application/json" );
                        request.RequestFormat = DataFormat.Json;
                        request.Parameters.RemoveAll(p => p.Type != ParameterType.QueryString);

                        client.ExecuteAsync<List<Asset>>(request, (response, requestResponse) =>
                        {
                            if ( response.StatusCode == HttpStatusCode.OK ||
                                 response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                Retry.ActionFinished(actionId);
                                callback(response.Data, true);
                            }
                            else
                            {
                                AccessContext.ErrorHandler(response.StatusCode, actionId);
                            }
                        });
                    }, false), actionId);
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        #endregion

        /// <summary>
        /// Sets AssetId on the caller's own identification object before posting it, so the
        /// instance passed in is changed even if the call fails.
        /// </summary>
        public static void LinkToAsset(Guid assetId, AssetIdentification assetIdentification, Action<ODataResult<List<AssetIdentification>>> callback)
        {
            assetIdentification.AssetId = assetId;
            Post($"/api/assetmanagement/v1/asset/{assetId}/link", assetIdentification, callback);
        }

        /// <summary>
        /// Mirrors LinkToAsset against the unlink endpoint and makes the same change to the passed
        /// identification.
        /// </summary>
        public static void UnlinkFromAsset(Guid assetId, AssetIdentification assetIdentification, Action<ODataResult<List<AssetIdentification>>> callback)
        {
            assetIdentification.AssetId = assetId;
            Post($"/api/assetmanagement/v1/asset/{assetId}/unlink", assetIdentification, callback);
        }

        public static void GetById(Guid id, Action<Asset> callback)
        {
            // A null asset reaches the callback as null; otherwise its identifications are
            // replaced by the merged list from ConnectBySameRFIDTag.
            Get<Asset>($"api/assetmanagement/v1/asset/{id}", asset =>
            {
                if (asset != null)
                {
                    asset.AssetIdentifications = ConnectBySameRFIDTag(asset.AssetIdentifications);
                }
                callback(asset);
            });
        }

        public static void UpdateState(Guid id, AssetManagementState selectedState, Action<AssetManagementState?> callback)
        {
            // The enum is formatted into the query by string interpolation, so its member name is
            // sent as newState.
            Get($"api/assetmanagement/v1/asset/{id}/state?newState={selectedState}",
                (int actionId, IRestResponse<string> response) =>
                {
                    // The response body is ignored: a 200 returns the requested state, and any
                    // other status returns null.
                    var result = response.StatusCode == HttpStatusCode.OK ? selectedState : (AssetManagementState?)null;
                    callback(result);
                });
        }
    }
}
