/*
 * Loads resource groups from the REST API. A null AccessContext.Version throws and is reported
 * through ErrorHandler(null, null) by the outer catch. V3 hands off to V3.VehicleGroupDomain.
 * Other versions run a GET through Retry with the token from
 * AccessContext.GetAuthenticationCaller, calling ActionFinished then resultCallback on status 200,
 * and ErrorHandler with the reserved id otherwise.
 */
using BrireZo.Mobile.Domain;
using RestSharp;
using RestSharp.Deserializers;
using System;
using System.Collections.Generic;

namespace BrireZo.Mobile.Domain
{
    public static class VehicleGroupDomain
    {
        public static void GetAll(Action<List<ResourceGroup>> resultCallback)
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
                        V3.VehicleGroupDomain.GetAll(resultCallback);
                        break;
                    default:
                        // The id is reserved first so the closure below can capture it.
                        int actionId = Retry.Reserve();
                        Action action = () =>
                            {
                                // Because the request is built inside the authentication callback,
                                // a rerun fetches the token again.
                                AccessContext.GetAuthenticationCaller(ac =>
                                    {
                                        var client = new RestClient(AldeVia.Api.BrireZo);
                                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                                        // The type=1 filter is fixed in the path, so no other
                                        // group type is requested here.
                                        var request = new RestRequest("api/resourcegroups/mobile/?type=1", Method.GET);
                                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());

                                        client.ExecuteAsync<List<ResourceGroup>>(request, (response, requestResponse) =>
                                            {
                                                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                                                {
                                                    Retry.ActionFinished(actionId);
                                                    // Data goes to resultCallback unchanged, after the
                                                    // id is released.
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
                            // StartAction runs the closure synchronously, so a throw while
                            // starting lands in this catch.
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
