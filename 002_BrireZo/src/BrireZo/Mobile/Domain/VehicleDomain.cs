/*
 * Loads vehicles from the REST API. Both methods throw for a null AccessContext.Version, which the
 * outer catch reports as ErrorHandler(null, null). Under V3 they hand off to V3.VehicleDomain.
 * Otherwise the request is wrapped in a closure registered with Retry under a reserved id, and the
 * token is fetched through AccessContext.GetAuthenticationCaller inside it. On status 200 the id
 * is released before resultCallback gets the data; other statuses go to ErrorHandler with the id.
 */
using BrireZo.Mobile.Domain;
using RestSharp;
using RestSharp.Deserializers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrireZo.Mobile.Domain
{
    public static class VehicleDomain
    {
        /// <summary>
        /// Asks for one vehicle by posting a single-id list to the endpoint that also returns last
        /// locations, then keeps the first vehicle of the answer.
        /// </summary>
        public static void GetById(Guid id, Action<Vehicle> resultCallback)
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
                        V3.VehicleDomain.GetById(id, resultCallback);
                        break;
                    default:
                        // The id is reserved before the closure exists so the closure can capture
                        // it for ActionFinished and ErrorHandler.
                        int actionId = Retry.Reserve();
                        Action action = () =>
                            {
                                // The token lookup happens inside the closure, so a rerun through
                                // Retry fetches it again.
                                AccessContext.GetAuthenticationCaller(ac =>
                                    {
                                        var client = new RestClient(AldeVia.Api.BrireZo);
                                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                                        var request = new RestRequest("api/vehicle/withlastlocation", Method.POST);
                                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                                        // Each run creates a new client, so this default header is
                                        // set once per request.
                                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());

                                        request.RequestFormat = DataFormat.Json;
                                        // The body is a list even for one id, e.g. [id].
                                        request.AddBody(new List<Guid>
                                            {
                                                id
                                            });

                                        client.ExecuteAsync<List<Vehicle>>(request, (response, requestResponse) =>
                                            {
                                                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                                                {
                                                    // The id is released as soon as the status is 200,
                                                    // before the body is checked.
                                                    Retry.ActionFinished(actionId);
                                                    // A missing body or an empty list gives null, and
                                                    // that null is still passed to resultCallback.
                                                    var vehicle = response.Data?.FirstOrDefault();
                                                    if (vehicle != null && vehicle.LastLocation != null)
                                                    {
                                                        // Report is derived from LastLocation only when both
                                                        // the vehicle and its last location exist; otherwise
                                                        // Report keeps its deserialized value.
                                                        vehicle.Report = vehicle.LastLocation.ToTrackingReport();
                                                    }
                                                    resultCallback(vehicle);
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
                            // StartAction runs the closure at once, so this catch sees an unknown
                            // id or a throw while starting. It does not see later failures in the
                            // response handler.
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
        /// Fetches every vehicle from the mobile list endpoint with GET and passes the list on
        /// unchanged.
        /// </summary>
        public static void GetAll(Action<List<Vehicle>> resultCallback)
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
                        V3.VehicleDomain.GetAll(resultCallback);
                        break;
                    default:
                        int actionId = Retry.Reserve();
                        Action action = () =>
                            {
                                AccessContext.GetAuthenticationCaller(ac =>
                                    {
                                        var client = new RestClient(AldeVia.Api.BrireZo);
                                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                                        var request = new RestRequest("api/vehicle/mobile", Method.GET);
                                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());

                                        client.ExecuteAsync<List<Vehicle>>(request, (response, requestResponse) =>
                                            {
                                                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                                                {
                                                    Retry.ActionFinished(actionId);
                                                    resultCallback(response.Data);
                                                }
                                                else
                                                {
                                                    // Any status other than 200 keeps the id reserved
                                                    // and hands it to ErrorHandler.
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
