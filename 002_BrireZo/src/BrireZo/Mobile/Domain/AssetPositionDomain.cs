/*
 * Queries asset positions from the asset management API: clustered positions inside a map
 * envelope, the assets nearest a point, and a new reported position for one asset. Every
 * coordinate is written with the invariant culture, so the query string uses a decimal point
 * whatever the device locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BrireZo.Mobile.Domain
{
    public class AssetPositionDomain : BaseDomain
    {
        public static void GetInEnvelope(Action<List<AssetPositionClusterVm>> callBack, double lonSensitivity, double latSensitivity,
            double lonMin, double lonMax, double latMin, double latMax, int zoom, AssetManagementState? assetState = null, 
            AssetCategory? assetCategory = null)
        {
            // Example: a lonMin of 3.5 is written as "3.5" even under a culture that would print
            // "3,5". All bounds, sensitivities and the zoom go into one GET query.
            Get(
                "api/assetmanagement/v1/assetposition/inenvelopeclusteredkmeans?lonSensitivity=" +
                lonSensitivity.ToString(CultureInfo.InvariantCulture) + "&latSensitivity=" +
                latSensitivity.ToString(CultureInfo.InvariantCulture) + "&lonMin=" +
                lonMin.ToString(CultureInfo.InvariantCulture) + "&lonMax=" +
                lonMax.ToString(CultureInfo.InvariantCulture) + "&latMin=" +
                latMin.ToString(CultureInfo.InvariantCulture) + "&latMax=" +
                latMax.ToString(CultureInfo.InvariantCulture) +
                $"&zoom={zoom}",
                callBack);
        }

        public static void GetNearestAssets(double latitude, double longitude, Action<List<AssetDistanceVm>> callback)
        {
            Get(
                "api/assetmanagement/v1/asset/nearest?latitude=" +
                latitude.ToString(CultureInfo.InvariantCulture) + "&longitude=" +
                longitude.ToString(CultureInfo.InvariantCulture),
                callback);
        }

        public static void UpdateAssetPosition(Guid assetId, double latitude, double longitude,
            Action<AssetDetectionMessage> callback)
        {
            // A latitude or longitude of exactly 0 sends no request and never calls the callback.
            // For example, (51.2, 0) is dropped.
            if (latitude != 0 && longitude != 0)
            {
                // The asset id and the position travel in the query of a GET, and the callback
                // receives the detection message the server returns.
                Get<AssetDetectionMessage>(
                    "api/assetmanagement/v2/assetposition/asset?assetId=" + assetId + "&latitude=" +
                    latitude.ToString(CultureInfo.InvariantCulture) + "&longitude=" +
                    longitude.ToString(CultureInfo.InvariantCulture), callback);
            }
        }
    }
}
