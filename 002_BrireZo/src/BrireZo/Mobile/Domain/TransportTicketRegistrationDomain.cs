/*
 * Transport ticket registration calls to the mobile API, each passing its result to a callback
 * through the Get, Post and Put helpers it inherits from DomainBase. Covers saving registrations,
 * looking up workplaces near a position, listing a ticket's loads and start prestations, getting
 * blob storage access for a file and updating a registration's image.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using AldeVia.Mobile.Domain;
using AldeVia.Mobile.Domain.Helpers;
using RestSharp;
using static BrireZo.Mobile.Domain.TransportTicketRegistrationDomain;

namespace BrireZo.Mobile.Domain
{
    public class TransportTicketRegistrationDomain : DomainBase
    {
        /// <summary>
        /// The registration type's string form becomes the last segment of the route, so each kind
        /// is sent to its own endpoint.
        /// </summary>
        public void Save<T>(T transportTicketRegistration, TransportTicketRegistrationType type, Callback<T> callback) where T : TransportTicketRegistration
        {
            Put("api/mobile/transportticketregistration/" + type, transportTicketRegistration, callback);
        }

        public void GetWorkplaces(PagingFilter filter, double? lon, double? lat, Callback<PagedList<Workplace>> callback)
        {
            // Invariant culture keeps a decimal point in the query, so 4.35 stays "4.35" on a
            // device whose culture writes "4,35"; a null coordinate leaves its parameter empty.
            Post("api/mobile/transportticketregistration/workplaces?lon=" + lon?.ToString(CultureInfo.InvariantCulture) + "&lat=" + lat?.ToString(CultureInfo.InvariantCulture), filter, callback);
        }

        public void GetLoadEvents(Guid id, Callback<List<TransportTicketLoadRegistration>> callBack)
		{
            Get($"api/mobile/transportticketregistration/loads/{id}", callBack);
		}

        public void GetStartPrestations(Guid transportTicketId, Callback<List<TransportTicketStartPrestationRegistration>> callBack)
		{
            Get($"api/mobile/transportticketregistration/startprestations/{transportTicketId}", callBack);
        }

        public void GetConnectionString(string fileName, Callback<string> callback)
        {
            // The file name is URL-encoded so spaces and reserved characters survive in the query
            // string.
            Get("api/mobile/transportticketregistration/blobconnectionstring?fileName=" + HttpUtility.UrlEncode(fileName), callback);
		}

        /// <summary>
        /// The new URL is sent as an UpdateImageUrlRequest body, and the callback gets the updated
        /// registration.
        /// </summary>
        public void UpdateRegistrationImage(Guid id, string imageUrl, Callback<TransportTicketRegistration> regCallBack)
		{
            Post($"api/mobile/transportticketregistration/{id}/image", new UpdateImageUrlRequest() { ImageUrl = imageUrl}, regCallBack);
		}
    }
}
