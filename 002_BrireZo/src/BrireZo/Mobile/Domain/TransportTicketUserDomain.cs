/*
 * Transport ticket user calls to the mobile API: checking a login code, fetching the users for a
 * list of login codes and a ping; each passes its result to a callback through the DomainBase
 * helpers.
 */
using System.Collections.Generic;
using AldeVia.Mobile.Domain;
using AldeVia.Mobile.Domain.Helpers;

namespace BrireZo.Mobile.Domain
{
    public class TransportTicketUserDomain : DomainBase
    {
        public void ValidateLoginCode(UidLoginVm vm, Callback<TransportTicketUser> callback)
        {
            Post("api/mobile/v2/transportticket/validatelogincode", vm, callback);
        }

        /// <summary>
        /// Sends the whole list in one request and gets the matching users back as a list.
        /// </summary>
        public void GetUsers(List<UidLoginVm> list, Callback<List<TransportTicketUser>> callback)
        {
            Post("api/mobile/v2/transportticket/getusers", list, callback);
        }

        public void Ping(Callback<string> callBack)
        {
            Get("api/mobile/transportticket/ping", callBack);
        }
    }
    
}
