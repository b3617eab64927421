/*
 * Fetches one mobile clocking menu folder by id, sending the device authentication headers and the
 * user's language, and hands the result to the callback only on HTTP 200. Unlike the Retry-based
 * calls, it reserves no action id, so errors reach AccessContext.ErrorHandler with a null id.
 */
using System;
using System.Net;
using MobileClocking.Domain;
using AldeVia;
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;
using RestSharp;

namespace BrireZo.Mobile.Domain
{
	public static class MobileClockingMenuDomain
	{
		public static void GetById(Action<MenuFolder> resultCallback, Guid id)
		{
			// With no user, the callback gets null and no request is sent.
			if (AccessContext.UserId == null)
			{
				resultCallback(null);
				return;
			}

			try
			{
				const string url = "api/mobileclockingmenuapp/?id=";

				var client = new RestClient(Api.BrireZo);
				var request = new RestRequest(url + id, Method.GET);
				client.AddHandler("application/json", NServiceKitDeserializer.Instance);
				MobileClockingDeviceDomain.AuthenticateHeader(client, true);

				var language = AccessContext.Language;
				if (!string.IsNullOrEmpty(language))
				{
					// The language is sent in lowercase with hyphens, so "nl_BE" becomes "nl-be".
					client.AddDefaultHeader("Language", language.ToLower().Replace("_", "-"));
				}

				Console.WriteLine ( $"API: {DateTime.Now.ToString ( "hh:mm:ss" )} - MobileClockingMenuDomain.GetById" );
				client.ExecuteAsync<MenuFolder>(request, (response, requestResponse) =>
				{
					if (response.StatusCode == HttpStatusCode.OK)
					{
						resultCallback(response.Data);
					}
					else
					{
						// The callback is not called on any other status.
						AccessContext.ErrorHandler(response.StatusCode, null);
					}
				});
			}
			catch
			{
                AccessContext.ErrorHandler ( null, null );
            }
		}
	}
}
