/*
 * Runs every HTTP call of the domain classes. Each request method reserves a Retry action id and
 * serializes any body once. Inside Retry.StartAction it asks AccessContext for an authenticated
 * caller, builds a RestClient carrying that token and sends the request asynchronously. The typed
 * overloads judge the status: 200 or 400 finishes the action and passes on the deserialized data,
 * while other statuses go to AccessContext.ErrorHandler with the action id. The raw overloads give
 * the caller the action id and the full response instead. Exceptions raised before a method
 * returns are logged and reported through ErrorHandler(null, null).
 */
using System;
using System.Net;
using Newtonsoft.Json;
using RestSharp;

namespace BrireZo.Mobile.Domain
{
    /// <summary>
    /// Base for the domain classes. Every call reserves a retry action id, authenticates, sends
    /// JSON to the BrireZo API and reports back through a callback.
    /// </summary>
    public class BaseDomain
    {
        /// <summary>
        /// POST whose callback gets only the deserialized body; status handling is that of the
        /// typed PutOrPost.
        /// </summary>
        protected static void Post<T>(string endpoint, object data, Action<T> callback, bool returnToUi = false)
        {
            PutOrPost(Method.POST, endpoint, data, callback, returnToUi);
        }

        /// <summary>
        /// POST whose callback gets the action id and the raw response, so the caller judges the
        /// status; nothing here marks the action finished.
        /// </summary>
        protected static void Post<T>(string endpoint, object data, Action<int, IRestResponse<T>> callback)
        {
            PutOrPost(Method.POST, endpoint, data, callback);
        }

        /// <summary>
        /// PUT counterpart of the typed Post; returnToUi has the same meaning.
        /// </summary>
        protected static void Put<T>(string endpoint, object data, Action<T> callback, bool returnToUi = false)
        {
            PutOrPost(Method.PUT, endpoint, data, callback, returnToUi);
        }

        /// <summary>
        /// PUT counterpart of the raw Post.
        /// </summary>
        protected static void Put<T>(string endpoint, object data, Action<int, IRestResponse<T>> callback)
        {
            PutOrPost(Method.PUT, endpoint, data, callback);
        }

        /// <summary>
        /// Shared body of the typed POST and PUT calls. A 400 counts as an answer, not a failure:
        /// the action is finished and whatever the error body deserialized to is passed on. For any
        /// other status, returnToUi chooses between two paths: giving the callback default(T),
        /// which is null for reference types, or handing the status and action id to
        /// AccessContext.ErrorHandler.
        /// </summary>
        private static void PutOrPost<T>(Method method, string endpoint, object data, Action<T> callback, bool returnToUi = false)
        {
            // Reserved before anything can throw; the response handler below refers to this id.
            var actionId = Retry.Reserve();
            try
            {
                // Serialized once, outside the action, so every run of the action sends this same
                // text even if data is changed later.
                var jsonData = JsonConvert.SerializeObject(data);

                Retry.StartAction(() =>
                {

                    AccessContext.GetAuthenticationCaller(ac =>
                    {
                        // A new client is built on each run, carrying the token that the
                        // authentication caller supplies for that run.
                        var client = new RestClient(AldeVia.Api.BrireZo);
                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        // JSON responses are deserialized by NServiceKitDeserializer.Instance
                        // instead of RestSharp's default handler.
                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        var request = new RestRequest(endpoint, method);
                        request.AddHeader("Accept", "application/json");
                        request.RequestFormat = RestSharp.DataFormat.Json;
                        // Clearing leaves the JSON text as the request's only parameter; RestSharp
                        // uses a RequestBody parameter's name as its content type.
                        request.Parameters.Clear();
                        request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
                        // The lambda runs when the response arrives, not before ExecuteAsync
                        // returns.
                        client.ExecuteAsync<T>(request,
                            (response, requestResponse) =>
                            {
                                // Example: a 400 with an error body still reaches the callback,
                                // with Data filled from that body, while a 500 takes the else
                                // branch.
                                if (response.StatusCode == HttpStatusCode.OK ||
                                    response.StatusCode == HttpStatusCode.BadRequest)
                                {
                                    Retry.ActionFinished(actionId);
                                    callback(response.Data);
                                }
                                else
                                {
                                    if (returnToUi)
                                        callback(default(T));
                                    else
                                        AccessContext.ErrorHandler(response.StatusCode, actionId);
                                }
                            });
                    }, false);
                }, actionId);

            }
            catch (Exception e)
            {
                // Only exceptions thrown before this method returns land here, for example from
                // serialization; failures inside the asynchronous callbacks do not. The handler
                // gets no status and no action id.
                AccessContext.Logger.LogException(e);
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Shared body of the raw POST and PUT calls. It builds the same request as the typed
        /// version, but every response is passed with the action id to the callback, whatever its
        /// status, and Retry.ActionFinished is not called here.
        /// </summary>
        private static void PutOrPost<T>(Method method, string endpoint, object data, Action<int, IRestResponse<T>> callback)
        {
            var actionId = Retry.Reserve();
            try
            {
                var jsonData = JsonConvert.SerializeObject(data);

                Retry.StartAction(() =>
                {

                    AccessContext.GetAuthenticationCaller(ac =>
                    {
                        var client = new RestClient(AldeVia.Api.BrireZo);
                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        var request = new RestRequest(endpoint, method);
                        request.AddHeader("Accept", "application/json");
                        request.RequestFormat = RestSharp.DataFormat.Json;
                        request.Parameters.Clear();
                        request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
                        client.ExecuteAsync<T>(request,
                            (response, requestResponse) =>
                            {
                                callback(actionId, response);
                            });
                    }, false);
                }, actionId);

            }
            catch (Exception e)
            {
                AccessContext.Logger.LogException(e);
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// GET with its parameters already written into the endpoint string, and no body. Status
        /// handling matches the typed PutOrPost without the returnToUi choice, so a failed status
        /// always goes to AccessContext.ErrorHandler.
        /// </summary>
        protected static void Get<T>(string endpointWithParams, Action<T> callback)
        {
            var actionId = Retry.Reserve();
            try
            {
                Retry.StartAction(() =>
                {

                    AccessContext.GetAuthenticationCaller(ac =>
                    {
                        var client = new RestClient(AldeVia.Api.BrireZo);
                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        var request = new RestRequest(endpointWithParams, Method.GET);
                        request.AddHeader("Accept", "application/json");
                        request.RequestFormat = RestSharp.DataFormat.Json;
                        // Clearing removes any parameters the request holds, so only what is
                        // written in the endpoint string is sent.
                        request.Parameters.Clear();

                        client.ExecuteAsync<T>(request,
                            (response, requestResponse) =>
                            {
                                if (response.StatusCode == HttpStatusCode.OK ||
                                    response.StatusCode == HttpStatusCode.BadRequest)
                                {
                                    Retry.ActionFinished(actionId);
                                    callback(response.Data);
                                }
                                else
                                {
                                    AccessContext.ErrorHandler(response.StatusCode, actionId);
                                }
                            });
                    }, false);
                }, actionId);
            }
            catch (Exception e)
            {
                // Logged and reported with no status and no action id, as in the other request
                // methods.
                AccessContext.Logger.LogException(e);
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Raw GET: every response goes to the callback with the action id, whatever its status.
        /// </summary>
        protected static void Get<T>(string endpointWithParams, Action<int, IRestResponse<T>> callback)
        {
            var actionId = Retry.Reserve();
            try
            {
                Retry.StartAction(() =>
                {

                    AccessContext.GetAuthenticationCaller(ac =>
                    {
                        var client = new RestClient(AldeVia.Api.BrireZo);
                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        var request = new RestRequest(endpointWithParams, Method.GET);
                        request.AddHeader("Accept", "application/json");
                        request.RequestFormat = RestSharp.DataFormat.Json;
                        request.Parameters.Clear();

                        client.ExecuteAsync<T>(request,
                            (response, requestResponse) =>
                            {
                                callback(actionId, response);
                            });
                    }, false);
                }, actionId);
            }
            catch (Exception e)
            {
                AccessContext.Logger.LogException(e);
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// DELETE with the same status handling as the typed Get: 200 or 400 finishes the action
        /// and passes on the data, and other statuses go to AccessContext.ErrorHandler.
        /// </summary>
        protected static void Delete<T>(string endpointWithParams, Action<T> callback)
        {
            var actionId = Retry.Reserve();
            try
            {
                Retry.StartAction(() =>
                {

                    AccessContext.GetAuthenticationCaller(ac =>
                    {
                        var client = new RestClient(AldeVia.Api.BrireZo);
                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        var request = new RestRequest(endpointWithParams, Method.DELETE);
                        request.AddHeader("Accept", "application/json");
                        request.RequestFormat = RestSharp.DataFormat.Json;
                        request.Parameters.Clear();

                        client.ExecuteAsync<T>(request,
                            (response, requestResponse) =>
                            {
                                if (response.StatusCode == HttpStatusCode.OK ||
                                    response.StatusCode == HttpStatusCode.BadRequest)
                                {
                                    Retry.ActionFinished(actionId);
                                    callback(response.Data);
                                }
                                else
                                {
                                    AccessContext.ErrorHandler(response.StatusCode, actionId);
                                }
                            });
                    }, false);
                }, actionId);
            }
            catch (Exception e)
            {
                AccessContext.Logger.LogException(e);
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Raw DELETE: the callback gets the action id and the unfiltered response.
        /// </summary>
        protected static void Delete<T>(string endpointWithParams, Action<int, IRestResponse<T>> callback)
        {
            var actionId = Retry.Reserve();
            try
            {
                Retry.StartAction(() =>
                {

                    AccessContext.GetAuthenticationCaller(ac =>
                    {
                        var client = new RestClient(AldeVia.Api.BrireZo);
                        client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                        client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                        var request = new RestRequest(endpointWithParams, Method.DELETE);
                        request.AddHeader("Accept", "application/json");
                        request.RequestFormat = RestSharp.DataFormat.Json;
                        request.Parameters.Clear();

                        client.ExecuteAsync<T>(request,
                            (response, requestResponse) =>
                            {
                                callback(actionId, response);
                            });
                    }, false);
                }, actionId);
            }
            catch (Exception e)
            {
                AccessContext.Logger.LogException(e);
                AccessContext.ErrorHandler(null, null);
            }
        }
    }
}
