using System;
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;
using Newtonsoft.Json;
using RestSharp;
using System.Net;

namespace Checkinatwork.Mobile.Domain
{
    public class Badge
    {
        public Guid Id { get; set; }
        public string Number { get; set; }
    }

    public class BadgeDomain
    {
        public static void AssociateBadgeWithPerson(string badgeNumber, Guid personId, Action<Badge> resultCallback)
        {
            var actionId = Retry.Reserve();
            Action action = new Action(() =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(AldeVia.Api.CheckInAtWork);
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    var request = new RestRequest(String.Format("api/ciaw/v1/badge/associateperson?number={0}&personId={1}", System.Web.HttpUtility.UrlEncode(badgeNumber), personId.ToString()),
                              Method.GET);
#if BROWSER
                    client.AddDefaultHeader("Authentication-Token", JsonConvert.SerializeObject(ac.Token));
#else
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
#endif
                    client.ExecuteAsync<Guid>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                        {

                            Retry.ActionFinished(actionId);
                            Badge badge = response.StatusCode == HttpStatusCode.OK ? new Badge { Id = response.Data, Number = badgeNumber } : null;
                            resultCallback(badge);
                        }
                        else
                        {
                            AccessContext.ErrorHandler(response.StatusCode, actionId);
                        }
                    });
                }, true);
            });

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
