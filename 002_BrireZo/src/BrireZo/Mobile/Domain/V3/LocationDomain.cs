/*
 * Fetches vehicle positions from the V3 API and turns them into TrackingReport lists for the
 * caller. Each method builds its own RestSharp client for Api.BrireZoV3 and registers the
 * NServiceKit JSON deserializer. It stamps the request through AccessContext.AuthenticateRequest
 * and runs it asynchronously. Only an HTTP 200 response is mapped and handed to the result
 * callback. Any other status goes to AccessContext.ErrorHandler with that status, and an exception
 * thrown while setting up the request goes to ErrorHandler(null, null). The methods share no
 * state, so they can be called in any order.
 */
namespace BrireZo.Mobile.Domain.V3
{
    using AldeVia;
    using RestSharp;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Web;

    public static class LocationDomain
    {
        /// <summary>
        /// Gets real time location.
        /// </summary>
        /// <param name="resultCallback">Callback to be executed on response.</param>
        public static void GetRtl(Action<List<TrackingReport>> resultCallback)
        {
            // The catch only covers the synchronous setup and dispatch. The response lambda runs
            // after this method has returned, so an exception thrown inside it is not caught here.
            try
            {
                var client = new RestClient(Api.BrireZoV3);
                // JSON responses are deserialized by NServiceKitDeserializer.Instance rather than
                // RestSharp's default handler.
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                var request = new RestRequest("vehicle/allpermitted", Method.GET);
                // Authentication must be applied before ExecuteAsync, because the request is sent
                // as it stands at that call.
                AccessContext.AuthenticateRequest(request);

                client.ExecuteAsync<List<VehicleV3>>(request, (response) =>
                {
                    // Only 200 counts as success. Any other status, including other 2xx codes, is
                    // routed to the error handler.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // A vehicle without a LastPosition still yields a report. Its position
                        // fields are null, IsPrivate and InputAcc are false, and Temperatures is
                        // an empty list, so consumers must handle missing coordinates. InputAcc is
                        // also false when LastPosition exists but its InputAcc is null. If Data is
                        // null, result is null too.
                        var result = response.Data?.Select(v => new TrackingReport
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
                            InputAcc = v.LastPosition == null || !(v.LastPosition.InputAcc.HasValue) ? false : v.LastPosition.InputAcc.Value,
                            Temperatures = v.LastPosition == null ? new List<IoStateMobile>() : v.LastPosition.AnalogEntityList.ToTemperatures()
                        });

                        // ToList runs the lazy Select, so the mapping actually happens here. The
                        // callback receives null when the response body did not deserialize.
                        resultCallback(result?.ToList());
                    }
                    else
                    {
                        // On failure the result callback is not invoked, only the error handler.
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                // Show that it was not possible to retrieve the data from server
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Gets realtime tracking
        /// </summary>
        /// <param name="resultCallback">Callback to be executed on response.</param>
        public static void GetRtt(Action<List<TrackingReport>> resultCallback, List<Guid> groupIds)
        {
            // Same flow as GetRtl, but the request is a POST limited to the vehicles of the given
            // groups. Its reports leave Temperatures unset.
            try
            {
                var client = new RestClient(Api.BrireZoV3);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                var request = new RestRequest("vehicle/allpermittedbygroups", Method.POST);
                AccessContext.AuthenticateRequest(request);
                // RequestFormat must be set before AddBody so the group id list is serialized as
                // JSON.
                request.RequestFormat = DataFormat.Json;
                request.AddBody(groupIds);
                client.ExecuteAsync<List<VehicleV3>>(request, (response) =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Same per-vehicle mapping as GetRtl, minus Temperatures. Vehicles without
                        // a LastPosition get null coordinates and false flags.
                        var result = response.Data?.Select(v => new TrackingReport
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
                        });

                        resultCallback(result?.ToList());
                    }
                    else
                    {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                // Show that it was not possible to retrieve the data from server
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Gets the day overview
        /// </summary>
        /// <param name="vehicle">The vehicle item</param>
        /// <param name="date">The date to be filtered</param>
        /// <param name="resultCallback">Callback to be executed on response.</param>
        public static void GetDayOverview(Vehicle vehicle, DateTime date, Action<List<TrackingReport>> resultCallback)
        {
            // Builds a one-day query window from local midnight of date to the next local
            // midnight. The service returns one location record per entry, and each is mapped to a
            // TrackingReport for the given vehicle.
            try
            {
                var client = new RestClient(Api.BrireZoV3);
                string parameterUrl = "location/vehicledaterange/?vehicleId={0}&fromDateUtc={1}&toDateUtc={2}";
                // Both bounds are converted to UTC before formatting. With a local offset of
                // UTC+2, the window runs from 22:00 UTC on the previous day to 22:00 UTC on the
                // given day. The invariant culture fixes the digit and separator format, and
                // UrlEncode keeps the space and colons intact inside the query string.
                var request = new RestRequest(string.Format(parameterUrl, vehicle.Id, HttpUtility.UrlEncode(date.Date.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)), HttpUtility.UrlEncode(date.Date.AddDays(1).ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture))), Method.GET);

                // The handler only needs to be registered before ExecuteAsync, so its position
                // after the request is built does not matter.
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                AccessContext.AuthenticateRequest(request);

                client.ExecuteAsync<List<LocationEntity>>(request, (response) =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Every report shares the same vehicle instance passed in by the caller.
                        // IsClocking is true exactly when BadgeUser is non-empty. A null InputAcc
                        // becomes false, and ReportDateUtc is shifted to local time.
                        var result = response.Data?.Select(l => new TrackingReport
                        {
                            Vehicle = vehicle,
                            Latitude = l.Latitude,
                            Longitude = l.Longitude,
                            Heading = l.Heading,
                            AddressLine1 = l.AddressLine1,
                            AddressLine2 = l.AddressLine2,
                            Type = l.Type,
                            Speed = (short?)l.Speed,
                            BadgeUser = l.BadgeUser,
                            ReportDateTime = l.ReportDateUtc.UtcToLocal(),
                            IsClocking = !string.IsNullOrEmpty(l.BadgeUser),
                            IsPrivate = l.IsPrivate,
                            TypeText = l.TypeText,
                            InputAcc = l.InputAcc ?? false,
                            Temperatures = l.AnalogEntityList.ToTemperatures()

                        });

                        // The callback receives null when the body did not deserialize, and an
                        // empty list when the day has no locations.
                        resultCallback(result?.ToList());
                    }
                    else
                    {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                // Show that it was not possible to retrieve the data from server
                AccessContext.ErrorHandler(null, null);
            }
        }
    }
}
