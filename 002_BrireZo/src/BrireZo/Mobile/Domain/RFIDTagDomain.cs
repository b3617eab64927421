/*
 * Looks up an RFID tag by a passive value through the same Retry and AccessContext flow the asset
 * finds use.
 */
using System;
using AldeVia;
using RestSharp;

namespace BrireZo.Mobile.Domain
{
	public class RFIDTagDomain
	{
		public static void GetByValue(string value, Action<RFIDTag> callback)
		{
			var actionId = Retry.Reserve();
			try
			{
				Retry.StartAction(() => {
					AccessContext.GetAuthenticationCaller(ac =>
					{
						var client = new RestClient(Api.BrireZo);
						client.AddHandler("application/json", NServiceKitDeserializer.Instance);
						
						var request = new RestRequest("api/assetmanagement/v1/rfid/bypassivevalue?value=" + value, Method.GET);
						client.AddHandler("application/json", NServiceKitDeserializer.Instance);
						client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
						
						request.RequestFormat = DataFormat.Json;
						client.ExecuteAsync<RFIDTag>(request, (response, requestResponse) =>
						{
							// A 400 is handled like a 200: the action is finished and the callback
							// receives whatever Data was deserialized. Other statuses go to
							// ErrorHandler without a callback.
							if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.BadRequest)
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
			catch
			{
				// Only exceptions raised before StartAction returns land here, reported without a
				// status or action id.
				AccessContext.ErrorHandler(null, null);
			}
		}
	}
}
