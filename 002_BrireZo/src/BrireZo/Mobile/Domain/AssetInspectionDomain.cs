/*
 * Wraps the inspection endpoints of the asset management API: the to-do list, the per-asset list,
 * lookup by id or by type, adding an inspection and listing inspection types. Each method forwards
 * to a BaseDomain helper and reports through its callback. Only the per-asset list changes the
 * result before handing it on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldeVia.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public class AssetInspectionDomain : BaseDomain
    {
        public static void GetInspectionsTodo(InspectionFilter filter, Action<PagedList<AssetInspectionType>> callback)
        {
            Post("api/assetmanagement/v2/assetinspection/todo", filter, callback);
        }

        public static void GetAssetInspections(Guid assetId, Action<List<AssetInspectionType>> callback)
        {
            Get<List<AssetInspectionType>>($"api/assetmanagement/v2/assetinspection/nextbyasset/{assetId}",
                (inspections) =>
                {
                    // A null result skips this pass but still reaches the callback. Only
                    // inspections with an asset and at least one identification are changed: their
                    // identifications are replaced in place by what
                    // AssetDomain.ConnectBySameRFIDTag returns.
                    if (inspections != null)
                        foreach (var inspection in inspections
                            .Where(x => x.Asset != null && x.Asset.AssetIdentifications?.Any() == true))
                            inspection.Asset.AssetIdentifications =
                                AssetDomain.ConnectBySameRFIDTag(inspection.Asset.AssetIdentifications);

                    callback(inspections);
                });
        }

        public static void GetByInspectionTypeId(Guid assetId, Guid inspectionTypeId, Action<AssetInspectionType> inspectionLoaded)
        {
            Get<AssetInspectionType>($"api/assetmanagement/v2/assetinspection/byinspectiontype" +
                $"?assetId={assetId}" +
                $"&inspectionTypeId={inspectionTypeId}", inspectionLoaded);
        }

        public static void GetById(Guid id, Action<AssetInspection> callback)
        {
            Get($"api/assetmanagement/v2/assetinspection/{id}", callback);
        }

        public static void Add(AssetInspection inspection, Action<ODataResult<AssetInspection>> callback, bool returnToUi = false)
        {
            // With returnToUi set, a failed status gives the callback null instead of going to
            // AccessContext.ErrorHandler.
            Put("api/assetmanagement/v2/assetinspection/", inspection, callback, returnToUi);
        }

        public static void GetInspectionTypes(PagingFilter pagingFilter, int searchId,
            Action<PagedList<InspectionType>, int> callback)
        {
            // searchId is handed back unchanged beside the page, so the caller can match the
            // result to its search.
            Post<PagedList<InspectionType>>("api/assetmanagement/v2/assetinspection/inspectiontypes/list", pagingFilter, list => { callback(list, searchId); });
        }
    }
}
