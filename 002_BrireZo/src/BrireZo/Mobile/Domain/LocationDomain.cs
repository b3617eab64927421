/*
 * Fetches map icons, tracking reports and a vehicle's reports for one day from the REST API. Each
 * method first requires AccessContext.Version; a null version throws, and the outer catch turns
 * that into ErrorHandler(null, null) instead of letting it reach the caller. Under V3, GetRtl and
 * GetDayOverview hand off to V3.LocationDomain. Every other version goes through Retry: an id is
 * reserved, and a closure that builds and sends the request is registered and run by StartAction.
 * On status 200 the response handler calls Retry.ActionFinished and then resultCallback; any other
 * status is passed with the id to AccessContext.ErrorHandler.
 */
using BrireZo.Mobile.Domain;
using RestSharp;
using RestSharp.Deserializers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BrireZo.Mobile.Domain
{
    public static class LocationDomain
    {
        /// <summary>
        /// Has no V3 branch and sends no Authentication-Token header, so every version posts the
        /// icon list to the same endpoint. The bounding box, pixel size and a fixed font size of 14
        /// go in the query.
        /// </summary>
        public static void GetMapIcons(List<RTTIconRequest> icons, double latMin, double lonMin, double latMax, double lonMax, int width, int height, Action<List<RTTIconRequest>> resultCallback)
        {
            try
            {
                // Version is set by a successful LoginDomain.TestLogin; until then this throw is
                // caught below.
                if (AccessContext.Version == null)
                {
                    throw new Exception("Access context data not valid, login and try again");
                }
                switch (AccessContext.Version)
                {
                    default:
                        // The id is reserved before the closure is built so the closure can
                        // capture it. StartAction then stores the closure under that id so it can
                        // be run again later.
                        int actionId = Retry.Reserve();
                        Action action = () =>
                            {
                                var client = new RestClient(AldeVia.Api.BrireZo);
                                // Coordinates are formatted with the invariant culture so the
                                // query always uses a dot, e.g. 51.5 rather than 51,5 under a
                                // comma locale.
                                var request = new RestRequest(string.Format("api/location/mapicons?latMin={0}&lonMin={1}&latMax={2}&lonMax={3}&width={4}&height={5}&fontSize=14", latMin.ToString(CultureInfo.InvariantCulture), lonMin.ToString(CultureInfo.InvariantCulture), latMax.ToString(CultureInfo.InvariantCulture), lonMax.ToString(CultureInfo.InvariantCulture), width, height), Method.POST);
                                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                                request.RequestFormat = DataFormat.Json;

                                request.AddBody(icons);

                                // The handler runs when the answer arrives. Only status 200 counts
                                // as success; any other code, including other 2xx codes, goes to
                                // ErrorHandler with the reserved id.
                                client.ExecuteAsync<List<RTTIconRequest>>(request, (response, requestResponse) =>
                                {
                                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                                    {
                                        var data = response.Data;
                                        // The id is removed from the pending list before
                                        // resultCallback runs.
                                        Retry.ActionFinished(actionId);
                                        resultCallback(data);
                                    }
                                    else
                                    {
                                        AccessContext.ErrorHandler(response.StatusCode, actionId);
                                    }
                                });
                            };
                        try
                        {
                            // StartAction calls the closure synchronously, so this catch sees an
                            // unknown id or a throw while the request is being built. It does not
                            // see failures reported later in the response handler.
                            Retry.StartAction(action, actionId);
                        }
                        catch
                        {
                            AccessContext.ErrorHandler(null, null);
                        }
                        break;
                }
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Under V3, a null groupIds selects V3.LocationDomain.GetRtl and a list selects GetRtt.
        /// Other versions always post to the same endpoint and add the ids as the body only when
        /// they are given.
        /// </summary>
        public static void GetRtl(Action<List<TrackingReport>> resultCallback, List<Guid> groupIds = null)
        {
            try
            {
                if (AccessContext.Version == null)
                {
                    throw new Exception("Access context data not valid, login and try again");
                }
                switch (AccessContext.Version)
                {
                    case AccessContext.VersionEnum.V3:
                        if (groupIds == null)
                        {
                            //V3
                            V3.LocationDomain.GetRtl(resultCallback);
                        }
                        else
                        {
                            //V3
                            V3.LocationDomain.GetRtt(resultCallback, groupIds);
                        }
                        break;
                    default:
                        int actionId = Retry.Reserve();
                        Action action = () =>
                            {


                                // The client and request are built inside the authentication
                                // callback, so each run, including a retried one, uses the token
                                // current at that time.
                                AccessContext.GetAuthenticationCaller(ac =>
                                    {
                                        var client = new RestClient(AldeVia.Api.BrireZo);
                                        var request = new RestRequest("api/location/rttallpermitted/mobile", Method.POST);
                                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                                        // A new client is made on each run, so the header is never
                                        // added twice.
                                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());

                                        request.RequestFormat = DataFormat.Json;

                                        // Without groupIds the POST is sent with no body.
                                        if (groupIds != null)
                                        {
                                            request.AddBody(groupIds);
                                        }

                                        client.ExecuteAsync<List<TrackingReport>>(request, (response, requestResponse) =>
                                            {
                                                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                                                {
                                                    Retry.ActionFinished(actionId);
                                                    resultCallback(response.Data);
                                                }
                                                else
                                                {
                                                    AccessContext.ErrorHandler(response.StatusCode, actionId);
                                                }
                                            });
                                    }, false);
                            };
                        try
                        {
                            Retry.StartAction(action, actionId);
                        }
                        catch
                        {
                            AccessContext.ErrorHandler(null, null);
                        }
                        break;
                }
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Only the Year, Month and Day of date are used; the time of day and its Kind are ignored.
        /// </summary>
        public static void GetDayOverview(Vehicle vehicle, DateTime date, Action<List<TrackingReport>> resultCallback)
        {

            try
            {
                if (AccessContext.Version == null)
                {
                    throw new Exception("Access context data not valid, login and try again");
                }
                switch (AccessContext.Version)
                {
                    case AccessContext.VersionEnum.V3:
                        //V3
                        V3.LocationDomain.GetDayOverview(vehicle, date, resultCallback);
                        break;
                    default:
                        int actionId = Retry.Reserve();

                        Action action = () =>
                            {
                                AccessContext.GetAuthenticationCaller(ac =>
                                    {
                                        var client = new RestClient(AldeVia.Api.BrireZo);
                                        var request = new RestRequest(string.Format("api/location/{0}/dayoverviewmobile?year={1}&month={2}&day={3}", vehicle.Id.ToString(), date.Year, date.Month, date.Day), Method.GET);
                                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());

                                        client.ExecuteAsync<List<TrackingReport>>(request, (response, requestResponse) =>
                                            {
                                                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                                                {
                                                    var list = response.Data;
                                                    // Each report gets the vehicle object passed in,
                                                    // replacing whatever was deserialized there.
                                                    list.ForEach(r =>
                                                        {
                                                            r.Vehicle = vehicle;
                                                        });
                                                    Retry.ActionFinished(actionId);
                                                    // Reports are sorted newest first by ReportDateTime,
                                                    // e.g. reports at 08:00 and 17:30 arrive as 17:30
                                                    // then 08:00.
                                                    resultCallback(list.OrderByDescending(r => r.ReportDateTime).ToList());
                                                }
                                                else
                                                {
                                                    AccessContext.ErrorHandler(response.StatusCode, actionId);
                                                }
                                            });
                                    }, false);
                            };
                        try
                        {
                            Retry.StartAction(action, actionId);
                        }
                        catch
                        {
                            AccessContext.ErrorHandler(null, null);
                        }
                        break;
                }
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }
    }
}
