/*
 * Sends three POST calls to the check-in service: a paged BTW list, validation of one BTW, and
 * adding one. Each call first reserves a retry id. It then builds an action that gets an
 * authentication context, serializes its argument to JSON, and sends it with the context's token
 * as a header. An OK or BadRequest response marks the action finished and reaches the caller. Any
 * other status goes to AccessContext.ErrorHandler with the reserved id. If starting the action
 * throws, ErrorHandler is called with no status and no id.
 */
using System;
using AldeVia;
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;
using RestSharp;

namespace Checkinatwork.Mobile.Domain
{
    public static class BTWDomain
    {
        public static void GetBtwNumbers(PagingFilter filter, bool isRrn, int searchId, Action<BtwProjectLead, int> callback)
        {
            // The id is reserved before the action is built, so the closure and the response
            // handler report on the same id.
            int actionId = Retry.Reserve();

            Action action = () =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(Api.CheckInAtWork);
                    // isRrn is written with bool formatting, so the query reads True or False.
                    var request = new RestRequest(string.Format("api/ciaw/v1/btw/list?isRrn={0}", isRrn), Method.POST);
                    var restSerializedBody = request.JsonSerializer.Serialize(filter);

                    request.RequestFormat = DataFormat.Json;
                    // Existing parameters are cleared before the body is added, so the JSON body
                    // is the only parameter. The Accept header is added afterwards and is kept.
                    request.Parameters.Clear();
                    request.AddParameter("application/json", restSerializedBody, ParameterType.RequestBody);
                    request.AddHeader("Accept", "application/json");
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    // The token is set as a default header on this new client, so it applies only
                    // to this request.
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                    client.ExecuteAsync<BtwProjectLead>(request, (response, requestResponse) =>
                    {
                        // BadRequest counts as a finished call rather than an error. The caller
                        // then gets null data, and searchId is passed back so the caller can tell
                        // which search the result belongs to.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            callback(response.StatusCode == System.Net.HttpStatusCode.OK ? response.Data : null, searchId);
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

        public static void Validate(BTW btw, Action<bool, BTW> callBack)
        {
            int actionId = Retry.Reserve();
            // This sets the caller's object to an empty Id before it is serialized, so the request
            // always carries Guid.Empty.
            btw.Id = Guid.Empty;

            Action action = () =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(Api.CheckInAtWork);
                    var request = new RestRequest("api/ciaw/v1/btw/validate", Method.POST);
                    var restSerializedBody = request.JsonSerializer.Serialize(btw);

                    request.RequestFormat = DataFormat.Json;
                    request.Parameters.Clear();
                    request.AddParameter("application/json", restSerializedBody, ParameterType.RequestBody);
                    request.AddHeader("Accept", "application/json");
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                    client.ExecuteAsync<BTW>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            // The flag is true only on OK. On BadRequest it is false, and whatever
                            // the response deserialized to is passed along.
                            callBack(response.StatusCode == System.Net.HttpStatusCode.OK, response.Data);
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

        public static void Add(BTW btw, Action<bool, BTW> callback)
        {
            int actionId = Retry.Reserve();
            // As in Validate, the caller's object is changed to an empty Id before it is sent.
            btw.Id = Guid.Empty;

            Action action = () =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(Api.CheckInAtWork);
                    var request = new RestRequest("api/ciaw/v1/btw", Method.POST);
                    var restSerializedBody = request.JsonSerializer.Serialize(btw);

                    request.RequestFormat = DataFormat.Json;
                    request.Parameters.Clear();
                    request.AddParameter("application/json", restSerializedBody, ParameterType.RequestBody);
                    request.AddHeader("Accept", "application/json");
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
                    client.ExecuteAsync<BTW>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            // The caller gets true only on OK, plus the returned BTW, which may
                            // differ from the one that was sent.
                            callback(response.StatusCode == System.Net.HttpStatusCode.OK, response.Data);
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
    }
}
