/*
 * Calls the mobile API's transport-ticket endpoints. Each method builds a URL under
 * api/mobile/transportticket and writes its query values into that string. It then hands the URL,
 * any body object and the caller's callback to the Get, Post or Put inherited from DomainBase, so
 * results reach the caller only through that callback. TransportTicket is the body that Add sends
 * and the date-and-company lookup returns. The company and document classes follow the same
 * pattern on their own sub-paths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;

namespace BrireZo.Mobile.Domain
{
    public class TransportTicket
    {
        public Guid Id { get; set; }
        public DateTime Date { get; set; }
        public Guid TransportTicketCompanyId { get; set; }
        public TransportTicketUserType TransportTicketUserType { get; set; }
        public bool IsStarted { get; set; }
        public bool IsFinished { get; set; }
    }

    public class TransportTicketDomain : DomainBase
    {
        public void GetByDateAndCompanyId(DateTime date, Guid companyId, TransportTicketUserType type, Callback<TransportTicket> callback)
        {
            // The date always goes in the invariant yyyy-MM-dd form, whatever the device culture.
            // The Guid goes in its default hyphenated form and the user type as its integer value,
            // so none of the three needs URL encoding.
            Get("api/mobile/transportticket?date=" + date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "&companyId=" + companyId + "&userType=" + (int)type, callback);
        }

        public void Add(TransportTicket transportTicket, Callback<TransportTicket> callback)
        {
            Post("api/mobile/transportticket", transportTicket, callback);
        }
    }

    public class TransportTicketCompanyDomain : DomainBase
    {
        public void GetCompanies(Callback<List<TransportTicketCompany>> callback)
        {
            Get("api/mobile/transportticket/companies", callback);
        }
    }

    public class TransportTicketDocumentDomain : DomainBase
    {
        public void GetTempDocument<T>(DocumentType type, string fileName, string originalFileName, Action<T> callback) where T : Document
        {
            // The document type is sent as its numeric value. Both file names are URL-encoded
            // because they are free text and may hold spaces, '&' or '=', which would otherwise
            // break the query.
            Get(string.Format("api/mobile/transportticket/document/requesttempdocument?type={0}&fileName={1}&originalFileName={2}", (short)type, HttpUtility.UrlEncode(fileName), HttpUtility.UrlEncode(originalFileName)), (Callback<T>)callback);
        }

        public void PutDocument<T>(T d, Guid? replaceDocumentId, Action<T> callback) where T : Document
        {
            // A null replaceDocumentId concatenates as an empty string, so the query then ends in
            // "replaceDocumentId=" with no value.
            Put("api/mobile/transportticket/document?replaceDocumentId=" + replaceDocumentId, d, (Callback<T>)callback);
        }

        public void IsProcessed<T>(T d, Action<bool> callback) where T : Document
        {
            Post("api/mobile/transportticket/document/isprocessed", d, (Callback<bool>)callback);
        }
    }
}
