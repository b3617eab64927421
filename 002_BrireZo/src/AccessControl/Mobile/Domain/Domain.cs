/*
 * Fetches access-control locations and access logs from a web API and hands the parsed lists to
 * caller callbacks. Each method of the first class checks AccessContext.Version first and forwards
 * to the same-named class in the V3 namespace when it is V3. Otherwise it reserves a Retry action
 * id, wraps the authenticated request in an action and starts that action through Retry. The V3
 * class sends its requests directly, without Retry. Success reaches only the result callback, and
 * every failure, whether thrown or returned by the server, goes to AccessContext.ErrorHandler.
 */
using System;
using System.Collections.Generic;
using MobileClocking;
using System.Net;
using BrireZo.Mobile.Domain;
using RestSharp;

namespace AccessControl.Mobile.Domain
{
	/// <summary>
	/// Domain class used to communicate with the web server of our projects.
	/// </summary>
	public static class AccessControlLocationDomain
	{
        /// <summary>
        /// Results arrive asynchronously through resultCallback, not as a return value, and it is
        /// called only on HTTP 200, so a failed call never reaches the caller's callback.
        /// </summary>
        public static void GetLocations(Action<List<AccessLocation>> resultCallback) 
        {
            int actionId;

            try
            {
                // A missing version means there is no login state; the exception thrown here is
                // caught by the outer catch, which reports it as ErrorHandler(null, null).
                if (!BrireZo.Mobile.Domain.AccessContext.Version.HasValue)
                {
                    throw new Exception("Access context data not valid, login and try again");
                }

                if (BrireZo.Mobile.Domain.AccessContext.Version.Value == BrireZo.Mobile.Domain.AccessContext.VersionEnum.V3)
                {
                    Mobile.Domain.V3.AccessControlLocationDomain.GetLocations(resultCallback);
                    return;
                }

                // The id is reserved before the action is built because the response callback
                // below closes over it to report completion or failure for this attempt.
                actionId = BrireZo.Mobile.Domain.Retry.Reserve();

                var callback = new Action(() =>
                {
                    // Client and request are created anew each time the action runs, using the
                    // token from the authentication caller supplied at that moment.
                    AccessContext.GetAuthenticationCaller(ac =>
                    {
                        var client = new RestSharp.RestClient(AldeVia.Api.BrireZo);
                        var request = new RestRequest("api/accesscontrol/mobile/locations", Method.GET);
                        // JSON responses are parsed by the shared NServiceKitDeserializer instead
                        // of the client's default handler.
                        client.AddHandler("application/json", BrireZo.Mobile.Domain.NServiceKitDeserializer.Instance);
                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        request.RequestFormat = DataFormat.Json;
                        client.ExecuteAsync<List<AccessLocation>>(request, (response, requestResponse) =>
                        {
                            // Only status 200 counts as success; any other code, including other
                            // 2xx codes, is passed with the action id to ErrorHandler.
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                // The action is marked finished before resultCallback runs, so it
                                // is already finished whatever resultCallback then does.
                                BrireZo.Mobile.Domain.Retry.ActionFinished(actionId);
                                var data = response.Data;
                                // A fixed entry with a null Id and a name token is prepended, so n
                                // server locations reach the callback as n + 1 entries with the
                                // token entry at index 0; the V3 path does not add it.
                                data.Insert(0, new AccessLocation { Id = null, Name = "[%ALLLOCATIONS%]" });
                                resultCallback(data);
                            }
                            else
                            {
                                AccessContext.ErrorHandler(response.StatusCode, actionId);
                            }
                        });
                    }, false);
                });

                try
                {
                    // Failures raised while starting the action are reported without an action id.
                    BrireZo.Mobile.Domain.Retry.StartAction(callback, actionId);
                }
                catch (Exception)
                {
                    AccessContext.ErrorHandler(null, null);
                }
            }
            catch (Exception)
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

		/// <summary>
		/// readerId is used only on the non-V3 path; on V3 locationId.Value is read, so a null
		/// locationId throws there and ends in ErrorHandler(null, null).
		/// </summary>
		public static void GetData(DateTime date, Guid? locationId, Guid? readerId, Action<List<AccessLog>> resultCallback) 
		{
			int actionId;

            try
            {
                if (!BrireZo.Mobile.Domain.AccessContext.Version.HasValue)
                {
                    throw new Exception("Access context data not valid, login and try again");
                }

                if (BrireZo.Mobile.Domain.AccessContext.Version.Value == BrireZo.Mobile.Domain.AccessContext.VersionEnum.V3)
                {
                    Mobile.Domain.V3.AccessControlLocationDomain.GetData(date, locationId.Value, resultCallback);
                    return;
                }

                actionId = BrireZo.Mobile.Domain.Retry.Reserve();
                var callback = new Action(() =>
                {
                    AccessContext.GetAuthenticationCaller(ac =>
                    {
                        var client = new RestSharp.RestClient(AldeVia.Api.BrireZo);
                        // Date parts are written without padding and null ids as empty values:
                        // month 3, day 5 and no reader give month=3&day=5 and a trailing readerId=
                        // in the query.
                        var request = new RestRequest("api/accesscontrol/mobile/location/data/?year=" + date.Year + "&month=" + date.Month + "&day=" + date.Day + "&locationId=" + (locationId.HasValue ? locationId.Value.ToString() : "") + "&readerId=" + (readerId.HasValue ? readerId.Value.ToString() : ""), Method.GET);
                        client.AddHandler("application/json", BrireZo.Mobile.Domain.NServiceKitDeserializer.Instance);
                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        request.RequestFormat = DataFormat.Json;
                        client.ExecuteAsync<List<AccessLog>>(request, (response, requestResponse) =>
                        {
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                BrireZo.Mobile.Domain.Retry.ActionFinished(actionId);
                                resultCallback(response.Data);
                            }
                            else
                            {
                                AccessContext.ErrorHandler(response.StatusCode, actionId);
                            }
                        });
                    }, false);
                });

                try
                {
                    BrireZo.Mobile.Domain.Retry.StartAction(callback, actionId);
                }
                catch (Exception)
                {
                    AccessContext.ErrorHandler(null, null);
                }
            }
            catch (Exception)
            {
                AccessContext.ErrorHandler(null, null);
            }
		}
	}
}
namespace AccessControl.Mobile.Domain.V3
{
	/// <summary>
	/// Domain class used to communicate with the web server of our projects.
	/// </summary>
	public static class AccessControlLocationDomain
	{
		/// <summary>
		/// Unlike the first class, no Retry action is reserved and the result list is passed on
		/// unchanged.
		/// </summary>
		public static void GetLocations(Action<List<AccessLocation>> resultCallback) 
		{
			try
            {
                var client = new RestClient(AldeVia.Api.BrireZoV3);
                client.AddHandler("application/json", BrireZo.Mobile.Domain.NServiceKitDeserializer.Instance);

                var request = new RestRequest("accesscontrol/locations", Method.GET);
                // Authentication is attached to the request itself through AccessContext, not as a
                // default header on the client.
                BrireZo.Mobile.Domain.AccessContext.AuthenticateRequest(request);

                client.ExecuteAsync<List<AccessLocation>>(request, response =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        resultCallback(response.Data);
                    }
                    else
                    {
                        // Errors go to ErrorHandler with a null action id because this path has no
                        // Retry reservation.
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch (Exception)
            {
                AccessContext.ErrorHandler(null, null);
            }
		}

        public static void GetData(DateTime date, Guid locationId, Action<List<AccessLog>> resultCallback)
		{
			try
            {
                var client = new RestClient(AldeVia.Api.BrireZoV3);
                client.AddHandler("application/json", BrireZo.Mobile.Domain.NServiceKitDeserializer.Instance);
				
                // The location id is sent in the vehicleId query parameter.
                var request = new RestRequest("accesscontrol/location/data/?year=" + date.Year + "&month=" + date.Month + "&day=" + date.Day + "&vehicleId=" + locationId, Method.GET);
                BrireZo.Mobile.Domain.AccessContext.AuthenticateRequest(request);

                client.ExecuteAsync<List<AccessLog>>(request, response =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        resultCallback(response.Data);
                    }
                    else
                    {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch (Exception)
            {
                AccessContext.ErrorHandler(null, null);
            }
		}
	}
}
