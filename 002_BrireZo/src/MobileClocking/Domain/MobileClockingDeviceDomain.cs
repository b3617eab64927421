/*
 * Wraps the mobile clocking device's calls to the REST backend at Api.BrireZo. Each request method
 * builds a fresh RestClient and RestRequest, adds identification headers through
 * AuthenticateHeader, and sends the call. It then turns the HTTP status into a callback result or
 * a call to AccessContext's shared handlers. Every method but GetAddressByCoordinate runs
 * asynchronously and reports through the caller's Action; that one blocks and returns its value.
 * Shared state lives in AccessContext: UId, UserId and Language feed URLs and headers, while
 * NoConnectionHandler and ErrorHandler take the status 0, non-OK and exception cases. Methods that
 * check AccessContext.UserId first answer null or false without sending anything when no user is
 * set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using RestSharp;
using AldeVia;
using AldeVia.Mobile.Domain;
using System.Web;
using BrireZo.Mobile.Domain;
using System.Globalization;
using Checkinatwork.Mobile.Domain;
using Newtonsoft.Json;

namespace MobileClocking.Domain
{
	/// <summary>
	/// Stateless static gateway. No field is kept between calls, so the default headers set on one
	/// client never leak into another request.
	/// </summary>
	public class MobileClockingDeviceDomain
	{
		/// <summary>
		/// Asks the backend whether this device may use the app, sending device details as extra
		/// headers. OK passes the server's boolean on, 401 goes only to ErrorHandler with no
		/// callback, and any other status reports false.
		/// </summary>
		public static void IsAuthorized(Action<Boolean> resultCallback, MobileClockingDeviceInfo info)
		{
			try
			{
				var client = new RestClient (Api.BrireZo);
				// Appending DateTime.Now.Ticks makes each URL distinct, so two calls never share
				// one request string.
				var request = new RestRequest ("api/mobileclockingdeviceapp/v2/authenticate?t=" + DateTime.Now.Ticks, Method.GET);
				// AuthenticateHeader registers this same handler again, so this line and the one
				// inside it target the same content type.
				client.AddHandler ("application/json", NServiceKitDeserializer.Instance);

				// includeUser false sends only the device UID, because this check runs on the
				// device itself, whether or not a user is set.
				AuthenticateHeader (client, false);
                // Adds the optional version, device, OS and serial headers; a null info adds
                // nothing.
                ExtraInfoHeaders(client, info);

				// RestSharp's Timeout is in milliseconds, so this call gives up after 10 seconds;
				// the other methods keep the client default.
				client.Timeout = 10000;
				// The hh specifier is a 12-hour clock, so a call at 14:05:09 logs as 02:05:09.
				Console.WriteLine ("API: {0} - MobileClockingDeviceDomain.IsAuthorized", DateTime.Now.ToString ("hh:mm:ss"));
				// The lambda runs when the response arrives, after this method has returned, so
				// the surrounding try does not cover exceptions thrown inside it.
				client.ExecuteAsync<Boolean> (request, (response, requestResponse) => {
					// RestSharp reports status 0 when no HTTP response came back, such as on a
					// timeout or no network; the callback is not called on this path.
					if (response.StatusCode == 0) {
					    AccessContext.NoConnectionHandler();
                        return;
                    }

					// A 401 is handed to the shared handler instead of being reported as false, so
					// callers never see it as a plain denial.
					if (response.StatusCode == HttpStatusCode.Unauthorized) {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                        return;
                    }

					// On OK, response.Data is the deserialized boolean body; a body that fails to
					// deserialize yields the default, false.
					if (response.StatusCode == HttpStatusCode.OK) {
                        resultCallback(response.Data);
                    }
                    else
                    {
                        resultCallback(false);
                    }
				});
	         }
             catch
	         {
                 // Reached only if building or dispatching the request throws; the callback is not
                 // called here.
                 AccessContext.ErrorHandler(null, null);
             }
		}

        /// <summary>
        /// Fetches a server timestamp for this device UID and passes it to the callback on OK.
        /// Status 0 and non-OK statuses do not call the callback.
        /// </summary>
        public static void CheckUpdateTime(Action<DateTimeOffset> resultCallback)
        {
            try
            {
                var client = new RestClient(Api.BrireZo);
                // The UID goes into the query raw, with no URL encoding, as in the other uid=
                // requests in this class.
                var request = new RestRequest("api/mobileclockingdeviceapp/checkupdatetime/?uid=" + AccessContext.UId, Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client, false);

                Console.WriteLine("API: {0} - MobileClockingDeviceDomain.CheckUpdateTime", DateTime.Now.ToString("hh:mm:ss"));

                // Deserializes straight into DateTimeOffset; on a non-OK status the callback is
                // skipped and ErrorHandler gets the status.
                client.ExecuteAsync<DateTimeOffset>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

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
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }
        /// <summary>
        /// Loads the device's configuration. Unlike most methods here, it calls the callback with
        /// null on every failure path except a synchronous exception, so callers can stop waiting.
        /// </summary>
        public static void GetV2(Action<MobileClockingDevice> resultCallback)
        {
            try
            {
                var client = new RestClient(Api.BrireZo);

                // The query uses AccessContext.UId, the device identity, not a caller-supplied
                // uid.
                var request = new RestRequest("api/mobileclockingdeviceapp/?uid=" + AccessContext.UId, Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                AuthenticateHeader(client, false);

                // The Language header is added only when a language is set, so the server gets no
                // header otherwise.
                var language = AccessContext.Language;
                if (!string.IsNullOrEmpty(language))
                {
                    // Lowercases the code and turns underscores into hyphens, so "nl_BE" is sent
                    // as "nl-be".
                    client.AddDefaultHeader("Language", language.ToLower().Replace("_", "-"));
                }

                Console.WriteLine("API: {0} - MobileClockingDeviceDomain.Get", DateTime.Now.ToString("hh:mm:ss"));
                // This lambda has its own try, so an exception thrown while handling the response
                // still reports null and reaches ErrorHandler.
                client.ExecuteAsync<MobileClockingDevice>(request, (response, requestResponse) =>
                {
                    try
                    {
                        if (response.StatusCode == 0)
                        {
                            // The null result goes out before NoConnectionHandler runs, so the
                            // caller's cleanup happens first.
                            resultCallback(null);
                            AccessContext.NoConnectionHandler();
                            return;
                        }

                        // On OK, a body that deserializes to nothing still passes on null as the
                        // device.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            resultCallback(response.Data);
                        }
                        else
                        {
                            resultCallback(null);
                            AccessContext.ErrorHandler(response.StatusCode, null);
                        }
                    }
                    catch (Exception)
                    {
                        // In the inner catch, response.StatusCode can be OK, so ErrorHandler may
                        // receive a 200 here.
                        resultCallback(null);
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                // Outer catch: only setup or dispatch failures land here, and the callback is not
                // called.
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Looks up one user by badge for this device UID; the badge is URL-encoded so characters
        /// such as &amp; or + survive the query.
        /// </summary>
        public static void GetUserByBadge(Action<User> resultCallback, string badge)
        {
            try
            {
                var client = new RestClient(Api.BrireZo);
                var request = new RestRequest("api/mobileclockingdeviceapp/getuserbybadge/?uid=" + AccessContext.UId +
                                              "&badge=" + HttpUtility.UrlEncode(badge), Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client, false);

                client.ExecuteAsync<User>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    // The single User from the body is passed through as is, which may be null if
                    // the body is empty.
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
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Looks up users by code and accepts the result only when exactly one user matches.
        /// </summary>
        public static void GetUserByCode(Action<User> resultCallback, string code)
        {
            try
            {
                var client = new RestClient(Api.BrireZo);
                // The code is URL-encoded; the UID is not.
                var request = new RestRequest("api/mobileclockingdeviceapp/getuserbycode/?uid=" + AccessContext.UId + "&code=" + HttpUtility.UrlEncode(code),
                    Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client, false);

                // The endpoint returns a list, even though this method reports a single user.
                client.ExecuteAsync<List<User>>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var matches = response.Data;
                        // Zero matches, a missing body or more than one match all report null. For
                        // example, two users sharing code 1234 give null, not the first one.
                        if (matches == null || matches.Count == 0 || matches.Count > 1)
                        {
                            resultCallback(null);
                        }
                        else
                        {
                            // Exactly one element remains here, so FirstOrDefault returns that
                            // user.
                            resultCallback(matches.FirstOrDefault());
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
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Lists the users tied to the last clocking of a vehicle on the given device. It needs a
        /// signed-in user and reports null without a request when there is none.
        /// </summary>
        public static void GetUsersFromVehicleLastClocking(Guid deviceId, Action<List<User>> callback)
        {
            // This guard runs before any network work, so no request is sent without a user and
            // the callback fires synchronously.
            if (AccessContext.UserId == null)
            {
                callback(null);
                return;
            }

            try
            {
                var client = new RestClient(Api.BrireZo);
                // Guid.ToString gives the hyphenated 36-character form, so the id needs no URL
                // encoding.
                var request = new RestRequest("api/mobileclockingdeviceapp/v2/users/lastvehicleclocking?deviceId=" + deviceId.ToString(), Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                // The default includeUser true adds the Authentication-UserId header when a user
                // is set.
                AuthenticateHeader(client);

                client.ExecuteAsync<List<User>>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        callback(response.Data);
                    }
                    else
                    {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Posts a list of user ids and receives the matching users. It needs a signed-in user.
        /// </summary>
        public static void GetUsersByIdList(List<Guid> userIds, Action<List<User>> callback)
        {
            if (AccessContext.UserId == null)
            {
                callback(null);
                return;
            }

            try
            {
                var client = new RestClient(Api.BrireZo);
                // The ids travel in a JSON body, not the query, so a long list does not lengthen
                // the URL.
                var request = new RestRequest("api/mobileclockingdeviceapp/v2/users/byidlist", Method.POST);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client);
                request.RequestFormat = DataFormat.Json;
                // AddBody serializes the list with the request's JSON format set on the line
                // above, which must come first.
                request.AddBody(userIds);

                client.ExecuteAsync<List<User>>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        callback(response.Data);
                    }
                    else
                    {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Fetches one page of users in a group for a device. The group id is passed back with the
        /// page so callers can match each page to the group it was requested for.
        /// </summary>
        public static void GetUsersByUserGroupId(Action<Guid, PagedList<User>> resultCallback, Guid usergroupId, Guid deviceId, PagingFilter filter)
        {
            if (AccessContext.UserId == null)
            {
                // Even the no-user path echoes the group id, so the caller's two-argument handler
                // always learns which group failed.
                resultCallback(usergroupId, null);
                return;
            }

            try
            {
                var client = new RestClient(Api.BrireZo);

                // Group and device ids go in the query, and the paging filter goes in the POST
                // body.
                var request = new RestRequest("api/mobileclockingdeviceapp/v2/users/bygroup?groupId=" + usergroupId.ToString() + "&deviceId=" + deviceId.ToString(), Method.POST);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client);
                request.RequestFormat = DataFormat.Json;
                request.AddBody(filter);

                client.ExecuteAsync<PagedList<User>>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // The usergroupId here is the one captured when the method was called, not
                        // a value read from the response.
                        resultCallback(usergroupId, response.Data);
                    }
                    else
                    {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Unpaged GET variant: it returns every user of a group for a device as one list.
        /// </summary>
        public static void GetUsersByUserGroupIdOld(Action<List<User>> resultCallback, Guid usergroupId, Guid deviceId)
        {
            if (AccessContext.UserId == null)
            {
                resultCallback(null);
                return;
            }

            try
            {
                var client = new RestClient(Api.BrireZo);

                // The endpoint names its parameter teamId, and this method fills it with
                // usergroupId.
                var request = new RestRequest("api/mobileclockingdeviceapp/usersbyteam?teamId=" + usergroupId.ToString() + "&deviceId=" + deviceId.ToString(), Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client);

                client.ExecuteAsync<List<User>>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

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
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Posts several group ids and receives the users in them. The uid comes from the caller,
        /// not from AccessContext.
        /// </summary>
        public static void GetUsersByUserGroups(Action<List<User>> resultCallback, List<Guid> userGroupIds, string uid)
        {
            if (AccessContext.UserId == null)
            {
                resultCallback(null);
                return;
            }

            try
            {
                var client = new RestClient(Api.BrireZo);
                // uid is concatenated without encoding, so it must already be safe for a query
                // string.
                var request = new RestRequest("api/mobileclockingdeviceapp/v2/users/bygroups?uid=" + uid, Method.POST);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client);
                request.RequestFormat = DataFormat.Json;
                request.AddBody(userGroupIds);

                client.ExecuteAsync<List<User>>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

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
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Fetches one page of users matching the paging filter. It needs a signed-in user.
        /// </summary>
        public static void GetUsers(PagingFilter filter, Action<PagedList<User>> resultCallback)
        {
            if (AccessContext.UserId == null)
            {
                resultCallback(null);
                return;
            }

            try
            {
                var client = new RestClient(Api.BrireZo);
                var request = new RestRequest("api/mobileclockingdeviceapp/v2/users", Method.POST);
                // This method registers no JSON handler itself; AuthenticateHeader adds it, so
                // PagedList deserialization still uses NServiceKitDeserializer.
                AuthenticateHeader(client);
                request.RequestFormat = DataFormat.Json;
                request.AddBody(filter);

                client.ExecuteAsync<PagedList<User>>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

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
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Fetches one page of user groups for the given uid, using the paging filter as the POST
        /// body.
        /// </summary>
        public static void GetUserGroups(Action<PagedList<UserGroup>> resultCallback, PagingFilter filter, string uid)
        {
            if (AccessContext.UserId == null)
            {
                resultCallback(null);
                return;
            }

            try
            {
                var client = new RestClient(Api.BrireZo);

                // The caller's uid goes in the query; the headers still carry AccessContext.UId.
                var request = new RestRequest("api/mobileclockingdeviceapp/v2/usergroups?uid=" + uid, Method.POST);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client);
                request.RequestFormat = DataFormat.Json;
                request.AddBody(filter);

                Console.WriteLine("API: {0} - MobileClockingMenuDomain.GetUserGroups", DateTime.Now.ToString("hh:mm:ss"));
                client.ExecuteAsync<PagedList<UserGroup>>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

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
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }
        /// <summary>
        /// Unpaged GET variant that returns the device's groups as a list of ResourceGroup.
        /// </summary>
        public static void GetUserGroupsOld(Action<List<ResourceGroup>> resultCallback)
        {
            if (AccessContext.UserId == null)
            {
                resultCallback(null);
                return;
            }

            try
            {
                var client = new RestClient(Api.BrireZo);
                // Unlike the paged version, this takes the UID from AccessContext rather than from
                // a parameter.
                var request = new RestRequest("api/mobileclockingdeviceapp/usergroups/?uid=" + AccessContext.UId, Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client);

                Console.WriteLine("API: {0} - MobileClockingMenuDomain.GetUserGroups", DateTime.Now.ToString("hh:mm:ss"));
                client.ExecuteAsync<List<ResourceGroup>>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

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
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

		/// <summary>
		/// Resolves coordinates to an address and blocks the calling thread until the response
		/// arrives. It returns null on no connection, a non-OK status or an exception.
		/// </summary>
		public static Address GetAddressByCoordinate(double lon, double lat)
		{
			try {
				var client = new RestClient(Api.BrireZo);
				// InvariantCulture keeps '.' as the decimal separator whatever the device locale,
				// so 4.35 is sent as "4.35", not "4,35".
				var request = new RestRequest ("api/mobileclockingdeviceapp/getaddress?lon=" + lon.ToString(CultureInfo.InvariantCulture) + "&lat=" + lat.ToString(CultureInfo.InvariantCulture), Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

				AuthenticateHeader (client);

				// Execute is synchronous, unlike the ExecuteAsync calls elsewhere, so the result
				// can be returned directly.
				IRestResponse<Address> response = client.Execute<Address> (request);

				// No response, so return null after NoConnectionHandler.
				if (response.StatusCode == 0) {
					AccessContext.NoConnectionHandler ();
					return null;
				}

				if (response.StatusCode == HttpStatusCode.OK) {
					return response.Data;
				} else {
					AccessContext.ErrorHandler(response.StatusCode, null);
				}
			}
			catch
			{
                AccessContext.ErrorHandler(null, null);
			}

			// Reached after a non-OK status or a caught exception.
			return null;
		}

        /// <summary>
        /// Asks the server for what to show before a clocking is confirmed, sending the chosen
        /// action nodes in the body and optional vehicle and position in the query.
        /// </summary>
        public static void GetConfirmationInfo(Action<MobileClockingConfirmationInfo> resultCallback, Guid deviceId, Guid? vehicleId, List<Guid> actionNodeIds, float? lon, float? lat)
		{
		    if (AccessContext.UserId == null)
		    {
		        resultCallback(null);
		        return;
		    }

		    try {
				var client = new RestClient(Api.BrireZo);
		        // A missing vehicle still sends "&vehicleId=" with an empty value, while a missing
		        // lon or lat drops its parameter entirely. For example, no vehicle, lon 4.5 and no
		        // lat give "...&vehicleId=&deviceLon=4.5".
		        var url = "api/mobileclockingdeviceapp/getconfirmationinfo?deviceId=" + deviceId.ToString()
                                          + "&vehicleId=" + (vehicleId.HasValue ? vehicleId.Value.ToString() : "")
                                          + (lon.HasValue ? $"&deviceLon={lon.Value.ToString(CultureInfo.InvariantCulture)}" : "")
                                          + (lat.HasValue ? $"&deviceLat={lat.Value.ToString(CultureInfo.InvariantCulture)}" : "");
		        var request = new RestRequest(url, Method.POST);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
		        
				AuthenticateHeader(client);

                Console.WriteLine("API: {0} - MobileClockingDeviceDomain.GetConfirmationInfo", DateTime.Now.ToString("hh:mm:ss"));
                request.RequestFormat = DataFormat.Json;
                // The action node ids are serialized as a JSON array body of a POST.
                request.AddBody(actionNodeIds);

                client.ExecuteAsync<MobileClockingConfirmationInfo>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0) {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK) {
                       resultCallback(response.Data);
                    }
                    else {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
			{
                AccessContext.ErrorHandler(null, null);
            }
		}
        
		/// <summary>
		/// Posts a full clocking. It reports true only on OK and false on a non-OK status, a
		/// missing user or a synchronous exception.
		/// </summary>
		public static void SaveClocking(Action<bool> resultCallback, MobileClockingContainer clocking)
		{
            // No user means the clocking is not sent, and false is reported at once.
            if (AccessContext.UserId == null)
            {
                resultCallback(false);
                return;
            }

            try
            {
                var client = new RestClient(Api.BrireZo);
                var request = new RestRequest("api/mobileclockingdeviceapp", Method.POST);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                AuthenticateHeader(client);

                Console.WriteLine("API: {0} - MobileClockingDeviceDomain.SaveClocking", DateTime.Now.ToString("hh:mm:ss"));
                request.RequestFormat = DataFormat.Json;
                request.AddBody(clocking);

                // The non-generic ExecuteAsync leaves the body undeserialized, since only the
                // status decides the result.
                client.ExecuteAsync(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        resultCallback(true);
                    }
                    else
                    {
                        // The false result goes out before ErrorHandler runs.
                        resultCallback(false);
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                // Unlike most methods here, this catch also reports false, so a setup failure
                // still ends the caller's wait.
                resultCallback(false);
                AccessContext.ErrorHandler(null, null);
            }
		}

		/// <summary>
		/// Records a default clocking for a user on a device through a GET whose parameters are all
		/// in the query.
		/// </summary>
		public static void SaveDefaultClocking(Action<bool> resultCallback, Guid deviceId, Guid userId, double? lon, double? lat)
		{
			if (AccessContext.UserId == null)
			{
				resultCallback (false);
				return;
			}

			try {
				var client = new RestClient(Api.BrireZo);
                // string.Format renders the Guids in hyphenated form. A null lon or lat becomes an
                // empty value, so with neither set the URL ends in "&lon=&lat=".
                var request = new RestRequest(string.Format("api/mobileclockingdeviceapp/defaultclocking/?deviceId={0}&userId={1}&lon={2}&lat={3}", deviceId, userId, (lon.HasValue ? lon.Value.ToString(CultureInfo.InvariantCulture) : ""), (lat.HasValue ? lat.Value.ToString(CultureInfo.InvariantCulture) : "")), Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

				AuthenticateHeader (client);

                Console.WriteLine("API: {0} - MobileClockingDeviceDomain.SaveClocking", DateTime.Now.ToString("hh:mm:ss"));
                request.RequestFormat = DataFormat.Json;

				// Success is judged by status alone; the response body is not read.
				client.ExecuteAsync (request, (response, requestResponse) => {
					if (response.StatusCode == 0) {
						AccessContext.NoConnectionHandler ();
						return;
					}

					if (response.StatusCode == HttpStatusCode.OK) {
						resultCallback(true);
					} else {
						resultCallback(false);
						AccessContext.ErrorHandler(response.StatusCode, null);
					}
				});
			}
            catch
			{
				resultCallback (false);
                AccessContext.ErrorHandler(null, null);
			}
		}

		/// <summary>
		/// Fetches the clockings list from a fixed URL; no date or user goes in the query, only the
		/// headers.
		/// </summary>
		public static void GetClockingsForToday(Action<List<Clocking>> resultCallback)
		{
			if (AccessContext.UserId == null)
			{
				resultCallback (null);
				return;
			}

			try {
				var client = new RestClient(Api.BrireZo);
				// With no placeholders in the string, string.Format returns it unchanged.
				var request = new RestRequest (string.Format("api/mobileclockingdeviceapp/clockings"), Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

				AuthenticateHeader (client);

				Console.WriteLine ("API: {0} - MobileClockingDeviceDomain.GetClockingsForToday", DateTime.Now.ToString ("hh:mm:ss"));
				request.RequestFormat = DataFormat.Json;

				client.ExecuteAsync<List<Clocking>> (request, (response, requestResponse) => {
					if (response.StatusCode == 0) {
						AccessContext.NoConnectionHandler ();
						return;
					}

					if (response.StatusCode == HttpStatusCode.OK) {
						resultCallback(response.Data);
					} else {
						// A non-OK status reports null before ErrorHandler, so the caller can tell
						// failure apart from waiting.
						resultCallback(null);
						AccessContext.ErrorHandler(response.StatusCode, null);
					}
				});
			}
			catch
			{
				resultCallback (null);
                AccessContext.ErrorHandler(null, null);
			}
		}

		/// <summary>
		/// Fetches one page of vehicles (as Resource) for the given uid, with the paging filter as
		/// the POST body.
		/// </summary>
		public static void GetVehicles(Action<PagedList<Resource>> resultCallback, string uid, PagingFilter filter)
		{
			if (AccessContext.UserId == null)
			{
				resultCallback (null);
				return;
			}

			try {
				var client = new RestClient (Api.BrireZo);
				// uid is appended unencoded.
				var request = new RestRequest ("api/mobileclockingdeviceapp/v2/vehicles?uid=" + uid, Method.POST);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

				AuthenticateHeader (client);
				request.RequestFormat = DataFormat.Json;
				request.AddBody (filter);

				client.ExecuteAsync<PagedList<Resource>> (request, (response, requestResponse) => {
					if (response.StatusCode == 0) {
						AccessContext.NoConnectionHandler ();
						return;
					}

					if (response.StatusCode == HttpStatusCode.OK) {
						resultCallback (response.Data);
					} else {
						AccessContext.ErrorHandler(response.StatusCode, null);
					}
				});
			}
			catch
			{
                AccessContext.ErrorHandler(null, null);
			}
		}

		/// <summary>
		/// Fetches the latest tracking report for a vehicle id.
		/// </summary>
		public static void GetVehicleLastLocation(Guid id, Action<TrackingReport> resultCallback)
		{
			if(AccessContext.UserId == null)
			{
				resultCallback (null);
				return;
			}

			try {
				var client = new RestClient (Api.BrireZo);
				// The vehicle Guid in its default form is used as the vehicleId value.
				var request = new RestRequest ("api/mobileclockingdeviceapp/v2/vehicle/location/last?vehicleId=" + id.ToString (),
                    Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

				AuthenticateHeader (client);

				client.ExecuteAsync<TrackingReport> (request, (response, requestResponse) => {
					if (response.StatusCode == 0) {
						AccessContext.NoConnectionHandler ();
						return;
					}

					if (response.StatusCode == HttpStatusCode.OK) {
						resultCallback(response.Data);
					} else {
						AccessContext.ErrorHandler(response.StatusCode, null);
					}
				});
			}
			catch
			{
                AccessContext.ErrorHandler(null, null);
			}
		}

		/// <summary>
		/// Fetches the vehicle position recorded at the last clocking for the given uid.
		/// </summary>
		public static void GetVehicleLocationLastClocking(string uid, Action<TrackingReport> resultCallback)
		{
			if(AccessContext.UserId == null)
			{
				resultCallback (null);
				return;
			}

			try {
				var client = new RestClient (Api.BrireZo);
				// uid goes into the query unencoded.
				var request = new RestRequest (
                    "api/mobileclockingdeviceapp/v2/vehicle/location/lastclocking?uid=" + uid, Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

				AuthenticateHeader (client);

				client.ExecuteAsync<TrackingReport> (request, (response, requestResponse) => {
					if (response.StatusCode == 0) {
						AccessContext.NoConnectionHandler ();
						return;
					}

					if (response.StatusCode == HttpStatusCode.OK) {
						resultCallback(response.Data);
					} else {
						AccessContext.ErrorHandler(response.StatusCode, null);
					}
				});
			}
			catch
			{
                AccessContext.ErrorHandler(null, null);
			}
		}

		/// <summary>
		/// Registers the device with a person and a workplace short code and passes the server's
		/// boolean on OK.
		/// </summary>
		public static void RegisterWithCiaw(Action<bool> resultCallback, string personShortCode, string workplaceShortCode)
		{
            try
            {
                var client = new RestClient(Api.BrireZo);
                // Both codes are URL-encoded before string.Format places them, so reserved
                // characters cannot split the query.
                var request = new RestRequest(
                    string.Format("api/mobileclockingdeviceapp/register/?personShortCode={0}&workplaceShortCode={1}", HttpUtility.UrlEncode(personShortCode), HttpUtility.UrlEncode(workplaceShortCode)), Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                AuthenticateHeader(client, false);

                client.ExecuteAsync<bool>(request, (response, requestResponse) => {
                    if (response.StatusCode == 0) {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK) {
                        resultCallback(response.Data);
                    }
                    else {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

		/// <summary>
		/// Looks up a person by code with device-only authentication and passes the deserialized
		/// Person on OK.
		/// </summary>
		public static void GetPersonByCode(Action<Person> resultCallback, string personCode)
		{
            try
            {
                var client = new RestClient(Api.BrireZo);
                // The code is URL-encoded before it goes into the query.
                var request = new RestRequest(
                    string.Format("api/mobileclockingdeviceapp/personbycode/?code={0}", HttpUtility.UrlEncode(personCode)), Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client, false);

                client.ExecuteAsync<Person>(request, (response, requestResponse) => {
                    if (response.StatusCode == 0) {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK) {
                        resultCallback(response.Data);
                    }
                    else {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Checks a POI code with the server. It reports false on a non-OK status or a synchronous
        /// exception; with no response at all, the callback is not called.
        /// </summary>
        public static void ValidatePoiCode(string poiCode, Action<bool> callback)
		{
            try
            {
                var client = new RestClient(Api.BrireZo);
                var request = new RestRequest(
                    string.Format("api/mobileclockingdeviceapp/validatepoicode?poiCode={0}", HttpUtility.UrlEncode(poiCode)), Method.GET);

                // This method adds no handler itself; AuthenticateHeader registers the JSON
                // handler used to read the boolean.
                AuthenticateHeader(client);
                Console.WriteLine("API: {0} - MobileClockingDeviceDomain.ValidatePoiCode", DateTime.Now.ToString("hh:mm:ss"));

                client.ExecuteAsync<bool>(request, (response, requestResponse) => {
                    if (response.StatusCode == 0) {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK) {
                        callback(response.Data);
                    }
                    else {
                        // Any non-OK status counts as an invalid code for the caller, while
                        // ErrorHandler still sees it.
                        callback(false);
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                callback(false);
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Fetches one page of POIs near a point, optionally within a group and optionally only
        /// those with a code.
        /// </summary>
        public static void GetPoisPaged(PagingFilter filter, float? lon, float? lat, Guid? poiGroupId, bool poisWithCode, Action<PagedList<PoiLite>> resultCallback)
		{
		    if (AccessContext.UserId == null) {
		        resultCallback(null);
		        return;
		    }

            try
		    {
		        var client = new RestClient(Api.BrireZo);

                
                // string.Format renders null as empty and a bool as True or False. For example,
                // lon 4.5, no lat, no group and true give
                // "lon=4.5&lat=&poiGroupId=&poisWithCode=True".
                var requestUrl = string.Format("api/mobileclockingdeviceapp/poisearchpaged?lon={0}&lat={1}&poiGroupId={2}&poisWithCode={3}",
                    lon.HasValue ? lon.Value.ToString(CultureInfo.InvariantCulture) : null,
                    lat.HasValue ? lat.Value.ToString(CultureInfo.InvariantCulture) : null,
                    poiGroupId,
                    poisWithCode);

                var request = new RestRequest(requestUrl, Method.POST);
		        client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client);

		        Console.WriteLine("API: {0} - MobileClockingDeviceDomain.GetPoisPaged", DateTime.Now.ToString("hh:mm:ss"));
		        request.RequestFormat = DataFormat.Json;
		        request.AddBody(filter);

		        client.ExecuteAsync<PagedList<PoiLite>>(request, (response, requestResponse) =>
		        {
		            if (response.StatusCode == 0) {
		                AccessContext.NoConnectionHandler();
		                return;
		            }

		            if (response.StatusCode == HttpStatusCode.OK) {
		                resultCallback(response.Data);
		            }
		            else {
                        // This method reports null on a non-OK status so the caller's paging can
                        // stop.
                        resultCallback(null);
		                AccessContext.ErrorHandler(response.StatusCode, null);
		            }
		        });
		    }
            catch
		    {
                resultCallback(null);
                AccessContext.ErrorHandler(null, null);
            }
		}

        #region Documents
        /// <summary>
        /// Asks the server to prepare a temporary document of the given type and returns it as the
        /// caller's Document subtype T.
        /// </summary>
        public static void GetTempDocument<T>(DocumentType type, string fileName, string originalFileName, Action<T> callback) where T : Document
        {
            // The enum is cast to short so its numeric value goes in the query; both file names
            // are URL-encoded.
            var url = string.Format("api/mobileclockingdeviceapp/v2/document/requesttempdocument?type={0}&fileName={1}&originalFileName={2}", (short)type, HttpUtility.UrlEncode(fileName), HttpUtility.UrlEncode(originalFileName));

            try
            {
                var client = new RestClient(Api.BrireZo);
                var request = new RestRequest(url, Method.GET);
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                AuthenticateHeader(client, false);

                client.ExecuteAsync<T>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        callback(response.Data);
                    }
                    else
                    {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Uploads a document with PUT and returns the stored version, optionally replacing an
        /// existing document by id.
        /// </summary>
        public static void PutDocument<T>(T d, Guid? replaceDocumentId, Action<T> callback) where T : Document
        {
            // A null replaceDocumentId yields null, which string.Format renders empty, giving
            // "?replaceDocumentId=".
            var url = string.Format("api/mobileclockingdeviceapp/v2/document?replaceDocumentId={0}", replaceDocumentId?.ToString());
            // The body is serialized with Newtonsoft's JsonConvert, not RestSharp's serializer, so
            // Json.NET attributes and settings on T apply.
            var jsonObject = JsonConvert.SerializeObject(d);

            try
            {
                var client = new RestClient(Api.BrireZo);
                
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                AuthenticateHeader(client);

                var request = new RestRequest(url, Method.PUT);
                request.AddHeader("Accept", "application/json");
                request.RequestFormat = DataFormat.Json;
                // Clearing removes every parameter already on the request but the query, which
                // RestSharp keeps as parameters, so the pre-serialized JSON becomes the one raw body
                // parameter. Anything else added before this line is dropped.
                request.Parameters.RemoveAll(p => p.Type != ParameterType.QueryString);
                request.AddParameter("application/json", jsonObject, ParameterType.RequestBody);
                
                client.ExecuteAsync<T>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        callback(response.Data);
                    }
                    else
                    {
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Posts a document and reports whether the server has processed it. It reports false on a
        /// non-OK status; with no response, the callback is not called.
        /// </summary>
        public static void IsProcessed<T>(T d, Action<bool> callback) where T : Document
        {
            var url = "api/mobileclockingdeviceapp/v2/document/isprocessed";
            // Serialized with Json.NET, like PutDocument, so both calls send the same JSON for the
            // same document.
            var jsonObject = JsonConvert.SerializeObject(d);

            try
            {
                var client = new RestClient(Api.BrireZo);
                
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                AuthenticateHeader(client);

                var request = new RestRequest(url, Method.POST);
                request.AddHeader("Accept", "application/json");
                request.RequestFormat = DataFormat.Json;
                // Clear drops every parameter set so far, so the raw JSON added next is the only
                // body; this URL has no query to lose.
                request.Parameters.Clear();
                request.AddParameter("application/json", jsonObject, ParameterType.RequestBody);

                client.ExecuteAsync<bool>(request, (response, requestResponse) =>
                {
                    if (response.StatusCode == 0)
                    {
                        AccessContext.NoConnectionHandler();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        callback(response.Data);
                    }
                    else
                    {
                        // Any non-OK status counts as not processed for the caller.
                        callback(false);
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch
            {
                // A synchronous failure here does not call the callback.
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Deletes a document by id. OK reports true and 400 reports false; other statuses,
        /// including no response, go only to ErrorHandler.
        /// </summary>
        public static void DeleteDocument(Guid id, Action<bool> callback)
        {
            var url = "api/mobileclockingdeviceapp/v2/document";
            // Formats the Guid in its hyphenated form as the documentId query value.
            url += string.Format("?documentId={0}", id);

            try
            {
                var client = new RestClient(Api.BrireZo);
                
                client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                AuthenticateHeader(client);

                var request = new RestRequest(url, Method.DELETE);
                request.AddHeader("Accept", "application/json");
                request.RequestFormat = DataFormat.Json;
                // A DELETE has no body. Clearing leaves only the query-string id, which RestSharp
                // keeps as a parameter.
                request.Parameters.RemoveAll(p => p.Type != ParameterType.QueryString);

                client.ExecuteAsync<bool>(request, (response, requestResponse) =>
                {
                    // This method has no separate status-0 branch. A missing response falls to the
                    // else and reaches ErrorHandler with status 0, not NoConnectionHandler.
                    if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        callback(response.StatusCode == HttpStatusCode.OK);
                    }
                    else
                    {
                        // Statuses other than 200 and 400 leave the callback uncalled.
                        AccessContext.ErrorHandler(response.StatusCode, null);
                    }
                });
            }
            catch (Exception ex)
            {
                // Only this method logs the exception through AccessContext.Logger before the
                // shared handler runs.
                AccessContext.Logger.LogException(ex);

                AccessContext.ErrorHandler(null, null);
            }
        }
        #endregion

        /// <summary>
        /// Sets the headers that identify the caller on a fresh client. Every request method here
        /// calls it before sending.
        /// </summary>
        public static void AuthenticateHeader(RestClient client, bool includeUser = true)
		{
            // Registering the JSON handler here means methods that skip AddHandler still
            // deserialize with NServiceKitDeserializer.
            client.AddHandler("application/json", NServiceKitDeserializer.Instance);
            // The device UID header is always sent, whatever includeUser says.
            client.AddDefaultHeader("Authentication-UID", AccessContext.UId);
		    // With includeUser false, or with no user set, the Authentication-UserId header is
		    // left out.
		    if (includeUser)
		    {
                if (AccessContext.UserId != null)
                {
                    client.AddDefaultHeader("Authentication-UserId", AccessContext.UserId.ToString());
                }
		    }
            // Advertises compressed encodings; RestSharp decompresses gzip and deflate responses.
            client.AddDefaultHeader("Accept-Encoding", "gzip, deflate, sdch");
        }

        /// <summary>
        /// Copies optional device details into default headers, using the header names defined on
        /// MobileClockingDeviceInfo.
        /// </summary>
        private static void ExtraInfoHeaders(RestClient client, MobileClockingDeviceInfo info)
        {
            // A null info adds no headers and does not throw.
            if (info == null)
                return;

            // Each value is sent only if it has visible text, so null, empty or whitespace-only
            // fields add no header.
            if (!string.IsNullOrWhiteSpace(info.AppVersion))
            {
                client.AddDefaultHeader(MobileClockingDeviceInfo.APPVERSIONNAME, info.AppVersion);
            }

            if (!string.IsNullOrWhiteSpace(info.Device))
            {
                client.AddDefaultHeader(MobileClockingDeviceInfo.DEVICENAME, info.Device);
            }

            if (!string.IsNullOrWhiteSpace(info.OsVersion))
            {
                client.AddDefaultHeader(MobileClockingDeviceInfo.OSVERSIONNAME, info.OsVersion);
            }

            if (!string.IsNullOrWhiteSpace(info.SerialNumber))
            {
                client.AddDefaultHeader(MobileClockingDeviceInfo.SERIALNUMBERNAME, info.SerialNumber);
            }
        }
	}
}
