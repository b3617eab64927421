// Replacement of the BrireZo web API: the seed and in-memory records it answers from, shaped as the app's clients read them.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BrireZoServer
{
    public class Seed
    {
        public List<VersionRecord> Versions { get; set; } = new List<VersionRecord>();
        public List<Company> Companies { get; set; } = new List<Company>();
        public List<User> Users { get; set; } = new List<User>();
        public List<SeedWorkplace> Workplaces { get; set; } = new List<SeedWorkplace>();
    }

    public class VersionRecord
    {
        public string App { get; set; }
        public int ApplicationType { get; set; }
        public string MinimumVersion { get; set; }
        public string LatestVersion { get; set; }
        public string AppCenterKey { get; set; }

        public bool ShouldSerializeApp() => false;
    }

    public class Company
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class User
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string VerificationCode { get; set; }
        public Company Company { get; set; }
        public TimeSpan DefaultPause { get; set; }
        public TimeSpan DefaultReturn { get; set; }
        public bool EnablePause { get; set; }
        public bool EnableReturn { get; set; }
        public string CompanyName { get; set; }
        public string PhoneNumberDesk { get; set; }
        public List<int> Types { get; set; } = new List<int>();
        // The transport ticket companies the user works for (GET api/mobile/transportticket/companies).
        public List<Guid> CompanyIds { get; set; } = new List<Guid>();

        public bool ShouldSerializeCompanyIds() => false;
    }

    public class SeedWorkplace
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string AddressLine { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Workplace
    {
        public string Name { get; set; }
        public string AddressLine { get; set; }
        public string Code { get; set; }
        public double? Distance { get; set; }
    }

    public class PagingFilter
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string SearchString { get; set; }
        public string SortString { get; set; }
        public bool SortAscending { get; set; }
    }

    public class PagedList<T>
    {
        public List<T> Items { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string Sort { get; set; }
        public bool SortAscending { get; set; }
        public string SearchString { get; set; }
        public long TotalCount { get; set; }
    }

    public class Ticket
    {
        public Guid Id { get; set; }
        public DateTime Date { get; set; }
        public Guid TransportTicketCompanyId { get; set; }
        public int TransportTicketUserType { get; set; }
        public bool IsStarted { get; set; }
        public bool IsFinished { get; set; }
        public Guid UserId { get; set; }

        public bool ShouldSerializeUserId() => false;
    }

    // A saved registration: its type name from the save URL and the JSON body as the app sent it, with its Id.
    public class Registration
    {
        public string Type { get; set; }
        public Guid TicketId { get; set; }
        public JObject Body { get; set; }
        public Guid Id => (Guid)Body["Id"];
    }

    public class Document
    {
        public Guid Id { get; set; }
        public Guid CompanyId { get; set; }
        public Guid ObjectId { get; set; }
        public short DocumentType { get; set; }
        public string Name { get; set; }
        public string FileName { get; set; }
        public string FileExtension { get; set; }
        public long FileSize { get; set; }
        public DateTimeOffset TimeStamp { get; set; }
        public string Path { get; set; }
        public string TempFile { get; set; }
    }

    public class UidLoginVm
    {
        public string LoginCode { get; set; }
    }
}
