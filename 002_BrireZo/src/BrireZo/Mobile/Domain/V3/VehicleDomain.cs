/*
 * Loads vehicles from the V3 API. GetById fills a Vehicle whose Report holds a snapshot of the
 * last known position, and GetAll returns only ids and names. Both follow the same pattern: a
 * fresh RestSharp client with the NServiceKit deserializer, authentication through AccessContext,
 * an asynchronous call, and success only on HTTP 200. Other statuses go to
 * AccessContext.ErrorHandler with the status, and setup exceptions go to ErrorHandler(null, null).
 */
namespace BrireZo.Mobile.Domain.V3
{
    using AccessControl.Mobile.Domain;
    using AldeVia;
    using RestSharp;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;

    /// <summary>
    /// Vehicle domain.
    /// </summary>
    public static class VehicleDomain
    {
        /// <summary>
        /// Gets a vehicle by its id.
        /// </summary>
        /// <param name="id">The vehicle id.</param>
        /// <param name="resultCallback">Callback to be executed on response.</param>
        public static void GetById(Guid id, Action<Vehicle> resultCallback)
        {
            try
            {
                var client = new RestClient(Api.BrireZoV3);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                // The Guid is formatted in its default hyphenated form inside the query string.
                var request = new RestRequest(string.Format("vehicle/?id={0}", id), Method.GET);
                AccessContext.AuthenticateRequest(request);

                // The catch below does not cover this lambda, which runs after GetById has
                // returned.
                client.ExecuteAsync<VehicleV3>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var v = response.Data;
                        // On a 200 with an empty body, neither resultCallback nor the error
                        // handler is invoked.
                        if (v != null)
                        {
                            // The report's Vehicle is a separate instance with the same Id and
                            // Name, not the outer object, so the outer Vehicle and its Report do
                            // not reference each other. A missing LastPosition gives null
                            // coordinates and false flags.
                            var vehicle = new Vehicle
                            {
                                Id = v.Id,
                                Name = v.Name,
                                Report = new TrackingReport
                                {
                                    Vehicle = new Vehicle { Id = v.Id, Name = v.Name },
                                    Latitude = v.LastPosition == null ? null : v.LastPosition.Latitude,
                                    Longitude = v.LastPosition == null ? null : v.LastPosition.Longitude,
                                    Heading = v.LastPosition == null ? null : v.LastPosition.Heading,
                                    AddressLine1 = v.LastPosition == null ? null : v.LastPosition.AddressLine1,
                                    AddressLine2 = v.LastPosition == null ? null : v.LastPosition.AddressLine2,
                                    Type = v.LastPosition == null ? null : (int?)v.LastPosition.Type,
                                    Speed = v.LastPosition == null ? null : (short?)v.LastPosition.Speed,
                                    ReportDateTime = v.LastPosition == null ? null : (DateTimeOffset?)v.LastPosition.ReportDateUtc.UtcToLocal(),
                                    IsPrivate = v.LastPosition == null ? false : v.LastPosition.IsPrivate,
                                    InputAcc = v.LastPosition == null || !(v.LastPosition.InputAcc.HasValue) ? false : v.LastPosition.InputAcc.Value
                                }
                            };
                            resultCallback(vehicle);
                        }
                    }
                    else
                    {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                // Show that it was not possible to retrieve the vehicle from server
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Gets the vehicle list
        /// </summary>
        /// <param name="resultCallback">Callback to be executed on response.</param>
        public static void GetAll(Action<List<Vehicle>> resultCallback)
        {
            // Uses the same endpoint as LocationDomain.GetRtl but discards the position data.
            try
            {
                var client = new RestClient(Api.BrireZoV3);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                var request = new RestRequest("vehicle/allpermitted", Method.GET);
                AccessContext.AuthenticateRequest(request);

                client.ExecuteAsync<List<VehicleV3>>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Only Id and Name are copied from each vehicle.
                        resultCallback(response.Data.Select(v => new Vehicle { Id = v.Id, Name = v.Name }).ToList());
                    }
                    else
                    {
                        // On a non-200 status the result callback is not invoked.
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                // Show that it was not possible to retrieve the vehicles from server
                AccessContext.ErrorHandler(null, null);
            }
        }
    }
}
