namespace BrireZo.Mobile.Domain.V3
{
    using AldeVia;
    using RestSharp;
    using System;
    using System.Collections.Generic;
    using System.Net;

    /// <summary>
    /// VehicleGroup domain.
    /// </summary>
    public static class VehicleGroupDomain
    {
        /// <summary>
        /// Gets the VehicleGroup list
        /// </summary>
        /// <param name="resultCallback">Callback to be executed on response.</param>
        public static void GetAll(Action<List<ResourceGroup>> resultCallback)
        {
            try
            {
                var client = new RestClient(Api.BrireZoV3);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                var request = new RestRequest("vehiclegroup/allpermitted", Method.GET);
                AccessContext.AuthenticateRequest(request);

                // The deserialized groups are passed on unchanged; on a 200 with an empty body the
                // callback may receive null.
                client.ExecuteAsync<List<ResourceGroup>>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // No mapping step here, so ResourceGroup is both the wire contract and the
                        // type callers receive.
                        resultCallback(response.Data);
                    }
                    else
                    {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                // Show that it was not possible to retrieve the vehicle groups from server
                AccessContext.ErrorHandler(null, null);
            }
        }
    }
}
