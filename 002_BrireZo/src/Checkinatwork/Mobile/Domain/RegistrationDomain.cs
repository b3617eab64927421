/*
 * Wraps each registration call to the check-in REST API in one shared pattern: reserve an action
 * id from Retry, build a lambda that gets an authentication context from AccessContext, creates a
 * fresh RestSharp client with the NServiceKit JSON handler and an Authentication-Token header, and
 * sends one asynchronous request, then hand that lambda to Retry.StartAction under the reserved
 * id. Results reach the caller only through the callback, never as a return value. An OK or
 * BadRequest response ends the action with Retry.ActionFinished and invokes the callback. Any
 * other status goes, with the id, to AccessContext.ErrorHandler, and the callback is not invoked
 * from here. Exceptions raised while reserving or starting are passed to ErrorHandler with null
 * arguments.
 */
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;

namespace Checkinatwork.Mobile.Domain
{
    /// <summary>
    /// Only static methods and no fields. Each call builds its own client and request, so calls
    /// share nothing except the state that Retry and AccessContext hold.
    /// </summary>
    public class RegistrationDomain
    {
        #region Post
        /// <summary>
        /// Submits a scanned code as a registration. The outcome is reported by setting code.Status
        /// and passing the same instance back. The callback receives the mutated code on OK and
        /// also when starting the request throws. It receives null on BadRequest.
        /// </summary>
        public static void Register(
            RegistrationCode code,
            Action<RegistrationCode> resultCallback = null)
        {
            // The id is reserved before the lambda exists because the response handler, captured
            // in the closure, needs it to report completion or hand the failure to the error
            // handler.
            var actionId = Retry.Reserve();

            Action action = () => {
                AccessContext.GetAuthenticationCaller((ac) =>
                {
                    // This is the only call here that uses the CheckInAtWork base address. All the
                    // others use BrireZo.
                    var restClient = new RestClient(AldeVia.Api.CheckInAtWork);
                    // With this handler registered for application/json, ExecuteAsync<T> uses the
                    // NServiceKit deserializer to turn the response body into T.
                    restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    // Added as a default header, so it goes out on every request from this client.
                    // The client is created fresh per call, so the token is always the one just
                    // handed in by the authentication context.
                    restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());

                    // Captured once, inside the action, so the "today" test is made against the
                    // moment the action runs, not the moment Register was called.
                    var now = DateTimeOffset.Now;

                    // An unset timestamp (DateTime.MinValue) counts as today. Otherwise the
                    // timestamp, converted to a local offset, is compared by calendar day with
                    // now. For example, a code scanned late yesterday and sent this morning gives
                    // istoday=False in the query, since a bool formats as True or False.
                    var istoday = code.Timestamp > DateTime.MinValue ? code.Timestamp.LocalAsOffset().IsOnSameDay(now) : true;

                    var resource = string.Empty;

                    // A non-empty person short code always wins, even when a badge number is also
                    // set. The badge path is used only when the short code is null or empty.
                    if (!string.IsNullOrEmpty(code.PersonShortCode))
                    {
                        // The type parameter is left empty. The codes are placed into the query as
                        // given, without URL encoding.
                        resource = string.Format("api/ciaw/v1/registration/shortcode/?personShortCode={0}&workplaceShortCode={1}&istoday={2}&type=",
                            code.PersonShortCode,
                            code.WorkPlaceShortCode,
                            istoday);
                    }
                    else
                    {
                        resource = string.Format("api/ciaw/v1/registration/addbybadgenr/?badgeNr={0}&workplaceShortCode={1}&istoday={2}&type=",
                            code.BadgeNr,
                            code.WorkPlaceShortCode,
                            istoday);
                    }

                    // All inputs travel in the query string, and the request has no body.
                    var request = new RestRequest(resource, Method.GET);

                    try
                    {
                            // The try around this call only covers exceptions thrown synchronously
                            // while starting the request. Anything thrown later inside this
                            // handler is not caught by the catch below.
                            restClient.ExecuteAsync<Registration>(request, (response, requestResponse) =>
                            {
                                if (response.StatusCode == HttpStatusCode.OK)
                                {
                                    // Failed is the starting value. A null body, or any status not
                                    // matched below, leaves it Failed while still ending the
                                    // action and calling back.
                                    code.Status = CodeStatus.Failed;
                                    var registration = response.Data;
                                    
                                    if (registration != null)
                                    {
                                        // The order of these tests matters: Pending with
                                        // NotApproved set must be tested before plain Pending, or
                                        // a not-approved registration would be reported as
                                        // Pending. For example, Status=Pending with
                                        // NotApproved=true gives CodeStatus.NotApproved, and
                                        // Status=Pending with NotApproved=false gives
                                        // CodeStatus.Pending.
                                        if (registration.Status == RegistrationStatus.SuccessFull)
                                        {
                                            code.Status = CodeStatus.Success;
                                        }
                                        else if(registration.Status == RegistrationStatus.Duplicate)
                                        {
                                            code.Status = CodeStatus.Duplicate;
                                        }
                                        else if (registration.Status == RegistrationStatus.Pending && registration.NotApproved)
                                        {
                                            code.Status = CodeStatus.NotApproved;
                                        }
                                        else if (registration.Status == RegistrationStatus.Pending)
                                        {
                                            code.Status = CodeStatus.Pending;
                                        }
                                    }

                                    // Completion is reported before the callback runs, so the
                                    // action is already finished if the callback throws.
                                    Retry.ActionFinished(actionId);

                                    if (resultCallback != null)
                                    {
                                        resultCallback(code);
                                    }
                                }
                                else if (response.StatusCode == HttpStatusCode.BadRequest)
                                {
                                    // BadRequest is treated as a final answer rather than an error
                                    // to hand on. The action ends and the callback gets null
                                    // instead of the code, so callers must handle a null argument.
                                    Retry.ActionFinished(actionId);

                                    if (resultCallback != null)
                                    {
                                        resultCallback(null);
                                    }
                                }
                                else
                                {
                                    // Every other status is handed to the error handler together
                                    // with the id. Status is left untouched and the callback is
                                    // not called here.
                                    AccessContext.ErrorHandler(response.StatusCode, actionId);
                                }
                            });
                    }
                    catch
                    {
                        // Reached only if ExecuteAsync throws while starting. The code is stamped
                        // with the current UTC time and sent back as Failed.
                        code.Timestamp = DateTime.UtcNow;
                        code.Status = CodeStatus.Failed;

                        if (resultCallback != null)
                        {
                            resultCallback(code);
                        }
                    }
                }, true);
            };

            try
            {
                // In Register, Reserve sits outside any try, so an exception from it reaches the
                // caller. Only StartAction failures are routed to the error handler here, with
                // null instead of actionId.
                Retry.StartAction(action, actionId);
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }
        #endregion

        #region Cancel
        /// <summary>
        /// Asks the server to cancel a registration for the given reason. The callback gets the
        /// server's boolean on OK and false on BadRequest, so false cannot tell a refusal from a
        /// rejected request. The enum reason is written into the query by string.Format, which uses
        /// the enum's name.
        /// </summary>
        public static void Cancel(Guid registrationId, RegistrationCancelationReason cancelReason, Action<bool> resultCallback)
        {
            // The outer try catches failures from Retry.Reserve and from building the lambda, and
            // the inner try catches failures from StartAction. Both report to the error handler
            // with null arguments. Every method below repeats this nesting.
            try
            {
                var actionId = Retry.Reserve();

                Action action = () => {
                    AccessContext.GetAuthenticationCaller((ac) =>
                    {
                        var restClient = new RestClient(AldeVia.Api.BrireZo);
                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        // Guid.ToString gives the hyphenated hex form, which needs no URL
                        // encoding.
                        var request = new RestRequest(string.Format("/api/ciaw/v1/registration/cancel?registrationId={0}&cancelReason={1}", registrationId.ToString(), cancelReason), Method.GET);
                        request.RequestFormat = DataFormat.Json;
                        request.AddHeader("Accept", "application/json");
                        // The token header is set on the client after the request is built.
                        // Default headers are merged in when the request executes, so the order
                        // does not matter.
                        restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());

                        restClient.ExecuteAsync<bool>(request, (response, requestResponse) =>
                        {
                            // OK and BadRequest are both final answers. Only OK reads the body,
                            // and BadRequest is turned into false without looking at it.
                            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                Retry.ActionFinished(actionId);
                                resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : false);
                            }
                            else
                            {
                                AccessContext.ErrorHandler(response.StatusCode, actionId);
                            }
                        });
                    }, true);
                };

                try
                {
                    // StartAction receives the lambda but not the callback. The callback is
                    // reached only from inside the response handler.
                    Retry.StartAction(action, actionId);
                }
                catch
                {
                    AccessContext.ErrorHandler(null, null);
                }
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }
        #endregion

        #region Reject
        /// <summary>
        /// Same request and result mapping as Cancel, but the registration id is part of the path
        /// and there is no reason parameter.
        /// </summary>
        public static void Reject(Guid registrationId, Action<bool> resultCallback)
        {
            try
            {
                var actionId = Retry.Reserve();

                Action action = () => {
                    AccessContext.GetAuthenticationCaller((ac) =>
                    {
                        var restClient = new RestClient(AldeVia.Api.BrireZo);
                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        // Sent as GET with no body. The server's answer is read as a single
                        // boolean.
                        var request = new RestRequest(string.Format("/api/ciaw/v1/registration/reject/{0}",registrationId.ToString()), Method.GET);
                        request.RequestFormat = DataFormat.Json;
                        request.AddHeader("Accept", "application/json");
                        restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());

                        restClient.ExecuteAsync<bool>(request, (response, requestResponse) =>
                        {
                            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                Retry.ActionFinished(actionId);
                                resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : false);
                            }
                            else
                            {
                                AccessContext.ErrorHandler(response.StatusCode, actionId);
                            }
                        });
                    }, true);
                };

                try
                {
                    Retry.StartAction(action, actionId);
                }
                catch
                {
                    AccessContext.ErrorHandler(null, null);
                }
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }
        #endregion

		#region Reportbtw
		/// <summary>
		/// Same pattern as Reject against the reportbtw path. The callback gets true only when the
		/// server answers OK with a true body.
		/// </summary>
		public static void ReportBTW(Guid registrationId, Action<bool> resultCallback)
		{
			try
			{
				var actionId = Retry.Reserve();
			
				Action action = () => {
					AccessContext.GetAuthenticationCaller((ac) =>
					{
						var restClient = new RestClient(AldeVia.Api.BrireZo);
						restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);

						// Only the id is sent, as a path segment.
						var request = new RestRequest(string.Format("/api/ciaw/v1/registration/reportbtw/{0}",registrationId.ToString()), Method.GET);
						request.RequestFormat = DataFormat.Json;
						request.AddHeader("Accept", "application/json");
						restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
						
						restClient.ExecuteAsync<bool>(request, (response, requestResponse) =>
						{
							if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
							{
								Retry.ActionFinished(actionId);
								resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : false);
							}
							else
							{
								AccessContext.ErrorHandler(response.StatusCode, actionId);
							}
						});
					}, true);
				};
			
				try
				{
					Retry.StartAction(action, actionId);
				}
				catch
				{
					AccessContext.ErrorHandler(null, null);
				}
			}
			catch
			{
				AccessContext.ErrorHandler(null, null);
			}
		}
		#endregion

		#region Approve
		/// <summary>
		/// Same pattern as Reject against the approve path: OK passes the server's boolean through,
		/// and BadRequest gives false.
		/// </summary>
		public static void Approve(Guid registrationId, Action<bool> resultCallback)
		{
			try
			{
				var actionId = Retry.Reserve();
			
				Action action = () => {
					AccessContext.GetAuthenticationCaller((ac) =>
					{
						var restClient = new RestClient(AldeVia.Api.BrireZo);
						restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);

						// The approval is sent as a GET with the id in the path and no body.
						var request = new RestRequest(string.Format("/api/ciaw/v1/registration/approve/{0}",registrationId.ToString()), Method.GET);
						request.RequestFormat = DataFormat.Json;
						request.AddHeader("Accept", "application/json");
						restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
						
						restClient.ExecuteAsync<bool>(request, (response, requestResponse) =>
						{
							if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
							{
								Retry.ActionFinished(actionId);
								resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : false);
							}
							else
							{
								AccessContext.ErrorHandler(response.StatusCode, actionId);
							}
						});
					}, true);
				};
			
				try
				{
					Retry.StartAction(action, actionId);
				}
				catch
				{
					AccessContext.ErrorHandler(null, null);
				}
			}
			catch
			{
				AccessContext.ErrorHandler(null, null);
			}
		}
		#endregion
		
		#region Resend
		/// <summary>
		/// Calls the resend endpoint for an existing registration. The result mapping matches
		/// Cancel: the server's boolean on OK and false on BadRequest.
		/// </summary>
		public static void RenewRegistration(Guid registrationId, Action<bool> resultCallback)
		{
			try
			{
				var actionId = Retry.Reserve();
			
				Action action = () => {
					AccessContext.GetAuthenticationCaller((ac) =>
					{
						var restClient = new RestClient(AldeVia.Api.BrireZo);
						restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);

						var request = new RestRequest(string.Format("/api/ciaw/v1/registration/resend/{0}",registrationId.ToString()), Method.GET);
						request.RequestFormat = DataFormat.Json;
						request.AddHeader("Accept", "application/json");
						restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
						
						restClient.ExecuteAsync<bool>(request, (response, requestResponse) =>
						{
							if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
							{
								Retry.ActionFinished(actionId);
								resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : false);
							}
							else
							{
								AccessContext.ErrorHandler(response.StatusCode, actionId);
							}
						});
					}, true);
				};
			
				try
				{
					Retry.StartAction(action, actionId);
				}
				catch
				{
					AccessContext.ErrorHandler(null, null);
				}
			}
			catch
			{
				AccessContext.ErrorHandler(null, null);
			}
		}
		#endregion

		#region Retry
		/// <summary>
		/// Retries a registration for a given person, workplace and date. The callback gets the
		/// server's boolean on OK and false on BadRequest.
		/// </summary>
		public static void RetryRegistration(Guid registrationId, Guid personId, Guid workplaceId, DateTimeOffset date, Action<bool> resultCallback)
		{
			try
			{
				var actionId = Retry.Reserve();
			
				Action action = () => {
					AccessContext.GetAuthenticationCaller((ac) =>
					{
						var restClient = new RestClient(AldeVia.Api.BrireZo);
						
						// The date is written in round-trip ("o") format and URL-encoded. Its
						// offset contains '+' and ':', and an unencoded '+' in a query string is
						// read as a space, which would change the time.
						var request = new RestRequest(string.Format("/api/ciaw/v1/registration/retry/{0}?personId={1}&workplaceId={2}&date={3}",registrationId.ToString(),personId.ToString(),workplaceId.ToString(),HttpUtility.UrlEncode(date.ToString("o"))), Method.GET);
						request.RequestFormat = DataFormat.Json;
						// Clearing runs before the Accept header is added, so that header
						// survives. Anything attached to the request before this line would be
						// discarded.
						request.Parameters.Clear();
						request.AddHeader("Accept", "application/json");
						
						// The handler is registered after the request is built. It only has to be
						// on the client before ExecuteAsync runs.
						restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);
						restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
						restClient.ExecuteAsync<bool>(request, (response, requestResponse) =>
						{
							if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
							{
								Retry.ActionFinished(actionId);
								resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : false);
							}
							else
							{
								AccessContext.ErrorHandler(response.StatusCode, actionId);
							}
						});
					}, true);
				};
			
				try
				{
					Retry.StartAction(action, actionId);
				}
				catch
				{
					AccessContext.ErrorHandler(null, null);
				}
			}
			catch
			{
				AccessContext.ErrorHandler(null, null);
			}
		}
		#endregion
		
		#region Get
		/// <summary>
		/// Fetches one page of grouped registrations between two dates. The dates go into the query
		/// and the paging filter goes into a JSON POST body. The callback gets the page on OK and
		/// null on BadRequest.
		/// </summary>
		public static void GetGrouped(PagingFilter filter, DateTimeOffset fromDate, DateTimeOffset toDate, Action<PagedList<RegistrationGrouping>> resultCallback)
        {
            try
            {
                var actionId = Retry.Reserve();

                Action action = () => {
                    AccessContext.GetAuthenticationCaller((ac) =>
                    {
                        var restClient = new RestClient(AldeVia.Api.BrireZo);
                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        // Both dates are URL-encoded round-trip strings so their '+' offset signs
                        // reach the server intact.
                        var request = new RestRequest(string.Format("/api/ciaw/v1/registration/grouped?fromDate={0}&toDate={1}", HttpUtility.UrlEncode(fromDate.ToString("o")), HttpUtility.UrlEncode(toDate.ToString("o"))), Method.POST);
                        // The filter is serialized by the request's own JSON serializer into a
                        // string first. It is then attached below as a raw body parameter, so the
                        // body is exactly this string.
                        var jsonString = request.JsonSerializer.Serialize(filter);
                        request.RequestFormat = DataFormat.Json;
                        // Clearing before adding the body leaves the request with just the JSON
                        // body and the Accept header added after it.
                        request.Parameters.Clear();
                        request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
                        request.AddHeader("Accept", "application/json");

                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);
                        restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        // The body is deserialized into a PagedList of RegistrationGrouping by the
                        // handler registered on the client.
                        restClient.ExecuteAsync<PagedList<RegistrationGrouping>>(request, (response, requestResponse) =>
                        {
                            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                Retry.ActionFinished(actionId);
                                resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);
                            }
                            else
                            {
                                AccessContext.ErrorHandler(response.StatusCode, actionId);
                            }
                        });
                    }, true);
                };

                try
                {
                    Retry.StartAction(action, actionId);
                }
                catch
                {
                    AccessContext.ErrorHandler(null, null);
                }
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Lists registration overviews for a date range, optionally narrowed by workplace and
        /// btwId, with paging in the POST body. A null id and Guid.Empty are both sent as an empty
        /// value. For example, workplaceId=null or Guid.Empty yields "workplaceId=&amp;" in the
        /// query.
        /// </summary>
        public static void GetList(PagingFilter filter, Guid? workplaceId, Guid? btwId, DateTimeOffset fromDate, DateTimeOffset toDate, Action<PagedList<RegistrationOverview>> resultCallback)
        {
            try
            {
                var actionId = Retry.Reserve();

                Action action = () => {
                    AccessContext.GetAuthenticationCaller((ac) =>
                    {
                        var restClient = new RestClient(AldeVia.Api.BrireZo);
                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        // The two optional ids are decided independently, so one can be filled
                        // while the other is empty.
                        var request = new RestRequest(string.Format("/api/ciaw/v1/registration/list?workplaceId={0}&btwId={1}&fromDate={2}&toDate={3}",
                            workplaceId.HasValue && workplaceId.Value != Guid.Empty ? workplaceId.Value.ToString() : string.Empty, 
                            btwId.HasValue && btwId.Value != Guid.Empty ? btwId.Value.ToString() : string.Empty,
                            HttpUtility.UrlEncode(fromDate.ToString("o")),
                            HttpUtility.UrlEncode(toDate.ToString("o"))
                            ), Method.POST);
                        // Paging travels in the body, while the filters and the date range travel
                        // in the query.
                        var jsonString = request.JsonSerializer.Serialize(filter);
                        request.RequestFormat = DataFormat.Json;
                        request.Parameters.Clear();
                        request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
                        request.AddHeader("Accept", "application/json");

                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);
                        restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        restClient.ExecuteAsync<PagedList<RegistrationOverview>>(request, (response, requestResponse) =>
                        {
                            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                Retry.ActionFinished(actionId);
                                resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);
                            }
                            else
                            {
                                AccessContext.ErrorHandler(response.StatusCode, actionId);
                            }
                        });
                    }, true);
                };

                try
                {
                    Retry.StartAction(action, actionId);
                }
                catch
                {
                    AccessContext.ErrorHandler(null, null);
                }
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Same request as GetList, but sent to list/byworkplace, and only a null id becomes an
        /// empty value. Guid.Empty is sent as its formatted text, not as an empty value.
        /// </summary>
        public static void GetListByWorkplace(PagingFilter filter, Guid? workplaceId, Guid? btwId, DateTimeOffset fromDate, DateTimeOffset toDate, Action<PagedList<RegistrationOverview>> resultCallback)
        {
            try
            {
                var actionId = Retry.Reserve();

                Action action = () => {
                    AccessContext.GetAuthenticationCaller((ac) =>
                    {
                        var restClient = new RestClient(AldeVia.Api.BrireZo);
                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        // Unlike GetList, there is no Guid.Empty check, so an empty Guid reaches
                        // the server as a real id value.
                        var request = new RestRequest(string.Format("/api/ciaw/v1/registration/list/byworkplace?workplaceId={0}&btwId={1}&fromDate={2}&toDate={3}",
                            workplaceId.HasValue ? workplaceId.Value.ToString() : string.Empty, 
                            btwId.HasValue ? btwId.Value.ToString() : string.Empty,
                            HttpUtility.UrlEncode(fromDate.ToString("o")),
                            HttpUtility.UrlEncode(toDate.ToString("o"))
                            ), Method.POST);
                        var jsonString = request.JsonSerializer.Serialize(filter);
                        request.RequestFormat = DataFormat.Json;
                        request.Parameters.Clear();
                        request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
                        request.AddHeader("Accept", "application/json");

                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);
                        restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        restClient.ExecuteAsync<PagedList<RegistrationOverview>>(request, (response, requestResponse) =>
                        {
                            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                Retry.ActionFinished(actionId);
                                resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);
                            }
                            else
                            {
                                AccessContext.ErrorHandler(response.StatusCode, actionId);
                            }
                        });
                    }, true);
                };

                try
                {
                    Retry.StartAction(action, actionId);
                }
                catch
                {
                    AccessContext.ErrorHandler(null, null);
                }
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Looks up registration overviews matching a badge number or short code on one date. The
        /// result is a plain list with no paging. The callback gets the list on OK and null on
        /// BadRequest.
        /// </summary>
        public static void GetByBadgeOrShortcode(string badgeNr, string shortCode, DateTimeOffset date, Guid? workplaceId, Action<List<RegistrationOverview>> resultCallback)
        {
            try
            {
                var actionId = Retry.Reserve();

                Action action = () => {
                    AccessContext.GetAuthenticationCaller((ac) =>
					{
						var restClient = new RestClient(AldeVia.Api.BrireZo);
						restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);
						
						// badgeNr and shortCode go into the query as given, and only the date is
						// URL-encoded. string.Format writes a null argument as an empty string, so
						// a null workplaceId, badgeNr or shortCode is sent as an empty value.
						var request = new RestRequest(string.Format("/api/ciaw/v1/registration/listbybadgeshortcode?badgeNr={0}&shortCode={1}&date={2}&workplaceId={3}",
                            badgeNr,
                            shortCode,
                            HttpUtility.UrlEncode(date.ToString("o")),
                            workplaceId
                            ), Method.GET);
						request.RequestFormat = DataFormat.Json;
						request.AddHeader("Accept", "application/json");
						
						restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
						// Unlike the paged calls, this one is a GET with no body, and the response
						// is read as a List of RegistrationOverview.
						restClient.ExecuteAsync<List<RegistrationOverview>>(request, (response, requestResponse) =>
						{
							if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
							{
								Retry.ActionFinished(actionId);
								resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);
							}
							else
							{
								AccessContext.ErrorHandler(response.StatusCode, actionId);
							}
						});
					}, true);
				};

                try
                {
                    Retry.StartAction(action, actionId);
                }
                catch
                {
                    AccessContext.ErrorHandler(null, null);
                }
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Loads the full detail of one registration by id. The callback gets the detail on OK and
        /// null on BadRequest. This method passes false as the second argument to
        /// GetAuthenticationCaller, where every other method here passes true.
        /// </summary>
        public static void GetById(Guid id, Action<RegistrationDetail> resultCallback)
        {
            try
            {
                var actionId = Retry.Reserve();

                Action action = () =>
                {
                    AccessContext.GetAuthenticationCaller((ac) =>
                    {
                        var restClient = new RestClient(AldeVia.Api.BrireZo);
                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        var request = new RestRequest(string.Format("api/ciaw/v1/registration/{0}", id), Method.GET);
                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);
                        restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        request.RequestFormat = DataFormat.Json;

                        // The body is deserialized into a RegistrationDetail. Only the OK branch
                        // passes it on.
                        restClient.ExecuteAsync<RegistrationDetail>(request, (response, requestResponse) =>
                        {
                            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                Retry.ActionFinished(actionId);
                                resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);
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
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }
        #endregion

        /// <summary>
        /// Retries a registration after coupling a new badge number to it. The server answers with
        /// a Guid, and the callback gets a bool derived from it rather than the Guid itself.
        /// </summary>
        public static void RetryRegistrationWithNewCoupledBadge(Guid registrationId, string badgeNumber, Action<bool> resultCallback)
        {
            try
            {
                var actionId = Retry.Reserve();

                Action action = () =>
                {
                    AccessContext.GetAuthenticationCaller((ac) =>
                    {
                        var restClient = new RestClient(AldeVia.Api.BrireZo);
                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);
                        
                        // badgeNumber goes into the query as given, with no URL encoding.
                        var request = new RestRequest(string.Format("api/ciaw/v1/registration/retrywithnewcoupledbadge/{0}?badgeNumber={1}", registrationId.ToString(), badgeNumber), Method.GET);
                        restClient.AddHandler("application/json", NServiceKitDeserializer.Instance);
						restClient.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        request.RequestFormat = DataFormat.Json;

                        // The response is read as a Guid, not a bool, unlike the other retry
                        // calls.
                        restClient.ExecuteAsync<Guid>(request, (response, requestResponse) =>
                        {
							if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
							{
								Retry.ActionFinished(actionId);
								// For example, OK with Guid.Empty gives false and OK with any
								// other Guid gives true. BadRequest gives false without reading
								// the body.
								resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data != Guid.Empty : false);
							}
							else
							{
								AccessContext.ErrorHandler(response.StatusCode, actionId);
							}
						});
					}, true);
				};

                try
                {
                    Retry.StartAction(action, actionId);
                }
                catch
                {
                    AccessContext.ErrorHandler(null, null);
                }
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }
    }
}
