/*
 * Sends JSON requests to the BrireZo API through RestSharp and routes each reply into a Callback
 * that separates success, validation failure and other errors. Callback<T> collects handlers
 * fluently, and each Resolve method runs the matching handlers and then the finally handlers.
 * PutOrPost and Get reserve an id from Retry and run the request inside Retry.StartAction. They
 * mark the action finished on 200, 400 or 417, while any other nonzero status goes to the error
 * handlers with that id. A status of 0 calls the no-connection handler and resolves nothing.
 */
using System.Net;
using Newtonsoft.Json;
using RestSharp;

namespace BrireZo.Mobile.Domain
{
    public class Callback<T>
    {
        private System.Action<T> _done;
        private System.Action<HttpStatusCode, ODataResult<T>> _fail;
        private System.Action<HttpStatusCode, int> _error;
        private System.Action _finally;

        /// <summary>
        /// Starts with a default error handler that reports to AccessContext.ErrorHandler; Error
        /// adds to it, while OverwriteError replaces it.
        /// </summary>
        public Callback()
        {
            _error = (statusCode, retryId) =>
            {
                AccessContext.ErrorHandler(statusCode, retryId);
            };
        }

        /// <summary>
        /// Delegates are combined with +, so each Done, Fail, Error or Finally call adds a handler,
        /// and all added handlers run in the order they were added.
        /// </summary>
        public Callback<T> Done(System.Action<T> done)
        {
            _done = _done == null ? done : _done + done;

            return this;
        }

        public Callback<T> Fail(System.Action<HttpStatusCode, ODataResult<T>> fail)
        {
            _fail = _fail == null ? fail : _fail + fail;

            return this;
        }

        public Callback<T> Error(System.Action<HttpStatusCode, int> error)
        {
            _error = _error == null ? error : _error + error;

            return this;
        }

        public Callback<T> OverwriteError(System.Action<HttpStatusCode, int> error)
        {
            _error = error;

            return this;
        }

        public Callback<T> Finally(System.Action @finally)
        {
            _finally = _finally == null ? @finally : _finally + @finally;

            return this;
        }

        /// <summary>
        /// Done handlers run before finally handlers; ResolveFailed and ResolveError keep the same
        /// order.
        /// </summary>
        public Callback<T> Resolve(T item)
        {
            _done?.Invoke(item);
            _finally?.Invoke();

            return this;
        }

        public Callback<T> ResolveFailed(HttpStatusCode statusCode, ODataResult<T> result)
        {
            _fail?.Invoke(statusCode, result);
            _finally?.Invoke();

            return this;
        }

        public Callback<T> ResolveError(HttpStatusCode statusCode, int retryId)
        {
            _error?.Invoke(statusCode, retryId);
            _finally?.Invoke();

            return this;
        }

        /// <summary>
        /// Lets an Action&lt;T&gt; be cast to a callback whose only done handler is that action;
        /// the default error handler still applies.
        /// </summary>
        public static explicit operator Callback<T>(System.Action<T> callback)
        {
            return (new Callback<T>()).Done(callback);
        }
    }

    public class DomainBase
    {
        protected void Post<T>(string endpoint, object data, Callback<T> callback)
        {
            PutOrPost<T>(Method.POST, endpoint, data, callback);
        }

        protected void Put<T>(string endpoint, object data, Callback<T> callback)
        {
            PutOrPost<T>(Method.PUT, endpoint, data, callback);
        }

        /// <summary>
        /// Adds each header from the current auth method as a default header on the client. With no
        /// auth method or no headers, the request goes out without these extra headers.
        /// </summary>
        protected virtual void Authenticate(RestClient client)
        {
            var headers = AccessContext.AuthMethod?.GetHeaders();
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    client.AddDefaultHeader(header.Key, header.Value);
                }
            }
        }

        private void PutOrPost<T>(Method method, string endpoint, object data, Callback<T> callback)
        {
            // The id is reserved before the try, so the same id reaches Retry.StartAction,
            // ActionFinished and ResolveError.
            var actionId = Retry.Reserve();
            try
            {
                // Serializing here means a serialization failure is caught below and the action is
                // never started, and every run of the action sends the same JSON.
                var jsonData = JsonConvert.SerializeObject(data);
                Retry.StartAction(() =>
                {
                    // A new client is built on each run of the action, so the headers come from
                    // the auth method as it stands at that moment.
                    var client = new RestClient(AldeVia.Api.BrireZo);
                    Authenticate(client);
                    // Replies with a JSON content type are read by NServiceKitDeserializer rather
                    // than RestSharp's default handler.
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                    var request = new RestRequest(endpoint, method);
                    request.AddHeader("Accept", "application/json");
                    request.RequestFormat = DataFormat.Json;
                    // Clears the parameters before adding the body, so the JSON body is the only
                    // parameter sent besides the query, which RestSharp keeps as parameters.
                    request.Parameters.RemoveAll(p => p.Type != ParameterType.QueryString);
                    request.AddParameter("application/json", jsonData, ParameterType.RequestBody);

                    client.ExecuteAsync<T>(request, (response, requestResponse) =>
                    {
                        // 0 means no HTTP reply arrived. The action is neither finished nor
                        // resolved, so no done, fail, error or finally handler runs.
                        if (response.StatusCode == 0)
                        {
                            AccessContext.NoConnectionHandler?.Invoke();
                            return;
                        }
                        else if (response.StatusCode == HttpStatusCode.OK)
                        {
                            Retry.ActionFinished(actionId);

                            callback.Resolve(response.Data);
                        }
                        else if ((response.StatusCode == HttpStatusCode.BadRequest) || (response.StatusCode == HttpStatusCode.ExpectationFailed))
                        {
                            Retry.ActionFinished(actionId);

                            // The body of a 400 or 417 reply is read again as ODataResult<T> and
                            // passed with the status to the fail handlers.
                            var r = NServiceKitDeserializer.Instance.Deserialize<ODataResult<T>>(response);

                            callback.ResolveFailed(response.StatusCode, r);
                        }
                        else
                            callback.ResolveError(response.StatusCode, actionId);
                    });
                }, actionId);
            }
            catch (System.Exception e)
            {
                // Errors thrown while setting up or starting the action are logged and reported
                // with no status and no retry id; the callback itself is not resolved.
                AccessContext.Logger.LogException(e);
                AccessContext.ErrorHandler(null, null);
            }
        }

        /// <summary>
        /// Same flow as PutOrPost but without a body, using RestRequest's default method. The
        /// endpoint string carries any query values, and failure bodies are read with JsonConvert
        /// from response.Content instead of the NServiceKit deserializer.
        /// </summary>
        protected void Get<T>(string endpointWithParams, Callback<T> callback)
        {
            var actionId = Retry.Reserve();
            try
            {
                Retry.StartAction(() =>
                {
                    var client = new RestClient(AldeVia.Api.BrireZo);
                    Authenticate(client);
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);

                    var request = new RestRequest(endpointWithParams);
                    request.AddHeader("Accept", "application/json");
                    request.RequestFormat = DataFormat.Json;
                    request.Parameters.RemoveAll(p => p.Type != ParameterType.QueryString);


                    client.ExecuteAsync<T>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == 0)
                        {
                            AccessContext.NoConnectionHandler?.Invoke();
                            return;
                        }
                        else if (response.StatusCode == HttpStatusCode.OK)
                        {
                            Retry.ActionFinished(actionId);

                            callback.Resolve(response.Data);
                        }
                        else if ((response.StatusCode == HttpStatusCode.BadRequest) || (response.StatusCode == HttpStatusCode.ExpectationFailed))
                        {
                            Retry.ActionFinished(actionId);

                            var r = JsonConvert.DeserializeObject<ODataResult<T>>(response.Content);

                            callback.ResolveFailed(response.StatusCode, r);
                        }
                        else
                            callback.ResolveError(response.StatusCode, actionId);
                    });
                }, actionId);
            }
            catch (System.Exception e)
            {
                AccessContext.Logger.LogException(e);
                AccessContext.ErrorHandler(null, null);
            }
        }
    }
}
