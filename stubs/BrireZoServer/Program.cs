// Replacement of the BrireZo web API: the endpoints TransportTicketApp calls, answered from seed.json and in-memory tickets, registrations and documents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrireZoServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

var builder = WebApplication.CreateBuilder(args);
if (builder.Configuration["urls"] == null) builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.AddFilter("Microsoft.AspNetCore", Microsoft.Extensions.Logging.LogLevel.Warning);
// The seed file: `--seed <path>`, else BRIREZO_SEED, else seed.json beside the program.
var seedPath = builder.Configuration["seed"] ?? Environment.GetEnvironmentVariable("BRIREZO_SEED") ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath));
var app = builder.Build();

var db = new object();
var tickets = new List<Ticket>();
var registrations = new List<Registration>();
var documents = new Dictionary<Guid, Document>();
var blobs = CloudStorageAccount.Parse("UseDevelopmentStorage=true").CreateCloudBlobClient().GetContainerReference("documents");
var registrationTypes = new[] { "StartDay", "StartPrestation", "StopPrestation", "LastRegistration", "Defect", "LoadRegistration", "Unload" };

IResult Json(object value, int status = 200) => Results.Content(JsonConvert.SerializeObject(value), "application/json", null, status);
IResult Invalid(params (string Member, string Message)[] errors) => Json(new
{
    Entity = (object)null,
    ValidationResult = errors.Select(e => new { e.Message, SourceMemberNames = new[] { e.Member } })
}, 400);
async Task<T> Body<T>(HttpRequest request) => JsonConvert.DeserializeObject<T>(await new StreamReader(request.Body).ReadToEndAsync(),
    new JsonSerializerSettings { DateParseHandling = DateParseHandling.DateTimeOffset });
string Query(HttpRequest request, string key) => request.Query[key].ToString();
// The user of a call: the one whose login code is in the Authentication-UId header.
User Caller(HttpRequest request)
{
    var code = request.Headers["Authentication-UId"].ToString();
    return code == "" ? null : seed.Users.FirstOrDefault(u => string.Equals(u.VerificationCode, code, StringComparison.OrdinalIgnoreCase));
}
Guid? IdOf(JToken token) => (token as JObject)?["Id"]?.ToObject<Guid?>();
Ticket Show(Ticket ticket)
{
    ticket.IsStarted = registrations.Any(r => r.TicketId == ticket.Id && r.Type == "StartDay");
    ticket.IsFinished = registrations.Any(r => r.TicketId == ticket.Id && r.Type == "LastRegistration");
    return ticket;
}
IEnumerable<Registration> Of(Guid ticketId, string type) => registrations.Where(r => r.TicketId == ticketId && r.Type == type);
double Remaining(Registration load) => ((double?)load.Body["Quantity"] ?? 0)
    - registrations.Where(r => r.Type == "Unload" && IdOf(r.Body["StartReference"]) == load.Id).Sum(r => (double?)r.Body["Quantity"] ?? 0);
TimeSpan Span(JToken token) => token == null || token.Type == JTokenType.Null ? TimeSpan.Zero : TimeSpan.Parse((string)token, CultureInfo.InvariantCulture);
double Km(double lat1, double lon1, double lat2, double lon2)
{
    double Rad(double d) => d * Math.PI / 180;
    var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
    return 6371 * 2 * Math.Asin(Math.Sqrt(a));
}

app.MapGet("api/version", (HttpRequest req) => Json(seed.Versions.Where(v => string.Equals(v.App, Query(req, "app"), StringComparison.OrdinalIgnoreCase))));

app.MapGet("api/mobile/transportticket/ping", () => Json("pong"));

app.MapPost("api/mobile/v2/transportticket/validatelogincode", async (HttpRequest req) =>
{
    var code = (await Body<UidLoginVm>(req))?.LoginCode;
    if (string.IsNullOrWhiteSpace(code)) return Invalid(("LoginCode", "Enter your login code."));
    var user = seed.Users.FirstOrDefault(u => string.Equals(u.VerificationCode, code.Trim(), StringComparison.OrdinalIgnoreCase));
    return user == null ? Invalid(("LoginCode", "This login code is unknown.")) : Json(user);
});

app.MapPost("api/mobile/v2/transportticket/getusers", async (HttpRequest req) =>
{
    var codes = (await Body<List<UidLoginVm>>(req) ?? new List<UidLoginVm>()).Select(c => c?.LoginCode).ToList();
    return Json(seed.Users.Where(u => codes.Any(c => string.Equals(c, u.VerificationCode, StringComparison.OrdinalIgnoreCase))));
});

app.MapGet("api/mobile/transportticket/companies", (HttpRequest req) =>
{
    var user = Caller(req);
    return user == null ? Results.Unauthorized() : Json(seed.Companies.Where(c => user.CompanyIds.Contains(c.Id)));
});

app.MapGet("api/mobile/transportticket", (HttpRequest req) =>
{
    var user = Caller(req);
    if (user == null) return Results.Unauthorized();
    if (!DateTime.TryParseExact(Query(req, "date"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
        return Invalid(("Date", "The date is not valid."));
    Guid.TryParse(Query(req, "companyId"), out var companyId);
    int.TryParse(Query(req, "userType"), out var userType);
    lock (db)
    {
        var ticket = tickets.FirstOrDefault(t => t.UserId == user.Id && t.Date == date && t.TransportTicketCompanyId == companyId && t.TransportTicketUserType == userType);
        return Json(ticket == null ? null : Show(ticket));
    }
});

app.MapPost("api/mobile/transportticket", async (HttpRequest req) =>
{
    var user = Caller(req);
    if (user == null) return Results.Unauthorized();
    var body = await Body<JObject>(req);
    var ticket = body.ToObject<Ticket>();
    // The day as the app sees it: the date in the app's own offset.
    ticket.Date = ((DateTimeOffset?)body["Date"] ?? DateTimeOffset.MinValue).Date;
    var errors = new List<(string, string)>();
    if (!user.CompanyIds.Contains(ticket.TransportTicketCompanyId)) errors.Add(("TransportTicketCompanyId", "You do not work for this company."));
    if (!user.Types.Contains(ticket.TransportTicketUserType)) errors.Add(("TransportTicketUserType", "This user type is not yours."));
    if (errors.Any()) return Invalid(errors.ToArray());
    lock (db)
    {
        // One ticket per user, day, company and user type: adding it again gives the one there is.
        var existing = tickets.FirstOrDefault(t => t.UserId == user.Id && t.Date == ticket.Date
            && t.TransportTicketCompanyId == ticket.TransportTicketCompanyId && t.TransportTicketUserType == ticket.TransportTicketUserType);
        if (existing != null) return Json(Show(existing));
        ticket.Id = Guid.NewGuid();
        ticket.UserId = user.Id;
        tickets.Add(ticket);
        return Json(Show(ticket));
    }
});

app.MapPut("api/mobile/transportticketregistration/{type}", async (HttpRequest req, string type) =>
{
    var user = Caller(req);
    if (user == null) return Results.Unauthorized();
    type = registrationTypes.FirstOrDefault(t => string.Equals(t, type, StringComparison.OrdinalIgnoreCase));
    if (type == null) return Results.NotFound();
    var body = await Body<JObject>(req);
    string Text(string name) => (string)body[name];
    lock (db)
    {
        var ticket = tickets.FirstOrDefault(t => t.Id == ((Guid?)body["TransportTicketId"] ?? Guid.Empty) && t.UserId == user.Id);
        if (ticket == null) return Invalid(("TransportTicketId", "There is no transport ticket for this registration."));
        if (Show(ticket).IsFinished) return Invalid(("TransportTicketId", "The day of this transport ticket is already finished."));
        var errors = new List<(string, string)>();
        switch (type)
        {
            case "StartDay":
                if (ticket.IsStarted) errors.Add(("TimeStamp", "The day has already started."));
                // Mileage is asked of the competition-company user type (3) only.
                if (ticket.TransportTicketUserType == 3 && body["Mileage"]?.Type is null or JTokenType.Null) errors.Add(("Mileage", "Enter the mileage."));
                break;
            case "LoadRegistration":
                if (string.IsNullOrWhiteSpace(Text("TicketNumber"))) errors.Add(("TicketNumber", "Enter the ticket number."));
                if (string.IsNullOrWhiteSpace(Text("WorkplaceNumber"))) errors.Add(("WorkplaceNumber", "Enter the workplace."));
                if (((double?)body["Quantity"] ?? 0) <= 0) errors.Add(("Quantity", "The quantity must be more than 0."));
                break;
            case "Unload":
                var load = Of(ticket.Id, "LoadRegistration").FirstOrDefault(l => l.Id == IdOf(body["StartReference"]));
                var quantity = (double?)body["Quantity"] ?? 0;
                if (load == null || Remaining(load) <= 0) errors.Add(("StartReference", "Choose an open load of this ticket."));
                else if (quantity <= 0 || quantity > Remaining(load)) errors.Add(("Quantity", $"The quantity must be more than 0 and at most {Remaining(load).ToString(CultureInfo.InvariantCulture)}."));
                break;
            case "StartPrestation":
                if (string.IsNullOrWhiteSpace(Text("WorkplaceNumber"))) errors.Add(("WorkplaceNumber", "Enter the workplace."));
                break;
            case "StopPrestation":
                var start = IdOf(body["StartPrestation"]);
                if (!Of(ticket.Id, "StartPrestation").Any(s => s.Id == start) || Of(ticket.Id, "StopPrestation").Any(s => IdOf(s.Body["StartPrestation"]) == start))
                    errors.Add(("StartPrestation", "Choose a started prestation of this ticket."));
                break;
            case "LastRegistration":
                // A pause or return that differs from the user's default needs a remark.
                var pauseEnabled = (bool?)body["PauseEnabled"] ?? false;
                if ((pauseEnabled != user.EnablePause || pauseEnabled && Span(body["Pause"]) != user.DefaultPause) && string.IsNullOrWhiteSpace(Text("PauseRemark")))
                    errors.Add(("PauseRemark", "Give the reason for the changed pause."));
                if (((bool?)body["ReturnEnabled"] ?? false) && (!user.EnableReturn || Span(body["Return"]) != user.DefaultReturn) && string.IsNullOrWhiteSpace(Text("ReturnRemark")))
                    errors.Add(("ReturnRemark", "Give the reason for the changed return."));
                break;
            case "Defect":
                if ((DateTimeOffset?)body["Departure"] < (DateTimeOffset?)body["Arrival"]) errors.Add(("Departure", "The departure cannot be before the arrival."));
                break;
        }
        if (errors.Any()) return Invalid(errors.ToArray());
        if (((Guid?)body["Id"] ?? Guid.Empty) == Guid.Empty) body["Id"] = Guid.NewGuid();
        registrations.RemoveAll(r => r.Id == (Guid)body["Id"]);
        registrations.Add(new Registration { Type = type, TicketId = ticket.Id, Body = body });
        return Json(body);
    }
});

app.MapPost("api/mobile/transportticketregistration/workplaces", async (HttpRequest req) =>
{
    var filter = await Body<PagingFilter>(req) ?? new PagingFilter();
    var size = filter.PageSize > 0 ? filter.PageSize : 50;
    var search = filter.SearchString ?? "";
    var hasPosition = double.TryParse(Query(req, "lon"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lon)
        & double.TryParse(Query(req, "lat"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat);
    var found = seed.Workplaces
        .Where(w => new[] { w.Name, w.Code, w.AddressLine }.Any(f => f != null && f.Contains(search, StringComparison.OrdinalIgnoreCase)))
        .Select(w => new Workplace { Name = w.Name, AddressLine = w.AddressLine, Code = w.Code, Distance = hasPosition ? Km(lat, lon, w.Latitude, w.Longitude) : null })
        .OrderBy(w => w.Distance).ThenBy(w => w.Name).ToList();
    return Json(new PagedList<Workplace>
    {
        Items = found.Skip(Math.Max(filter.PageIndex, 0) * size).Take(size).ToList(),
        PageIndex = filter.PageIndex,
        PageSize = size,
        Sort = filter.SortString,
        SortAscending = filter.SortAscending,
        SearchString = filter.SearchString,
        TotalCount = found.Count
    });
});

app.MapGet("api/mobile/transportticketregistration/loads/{ticketId}", (HttpRequest req, Guid ticketId) =>
{
    var user = Caller(req);
    if (user == null) return Results.Unauthorized();
    lock (db)
    {
        if (!tickets.Any(t => t.Id == ticketId && t.UserId == user.Id)) return Results.NotFound();
        return Json(Of(ticketId, "LoadRegistration").Where(l => Remaining(l) > 0).Select(l =>
        {
            var open = (JObject)l.Body.DeepClone();
            open["RemainingQuantity"] = Remaining(l);
            return open;
        }).ToList());
    }
});

app.MapGet("api/mobile/transportticketregistration/startprestations/{ticketId}", (HttpRequest req, Guid ticketId) =>
{
    var user = Caller(req);
    if (user == null) return Results.Unauthorized();
    lock (db)
    {
        if (!tickets.Any(t => t.Id == ticketId && t.UserId == user.Id)) return Results.NotFound();
        var stopped = Of(ticketId, "StopPrestation").Select(s => IdOf(s.Body["StartPrestation"])).ToList();
        return Json(Of(ticketId, "StartPrestation").Where(s => !stopped.Contains(s.Id)).Select(s => s.Body).ToList());
    }
});

app.MapGet("api/mobile/transportticket/document/requesttempdocument", async (HttpRequest req) =>
{
    var user = Caller(req);
    if (user == null) return Results.Unauthorized();
    var fileName = Query(req, "fileName");
    var originalFileName = Query(req, "originalFileName");
    if (!short.TryParse(Query(req, "type"), out var type)) return Invalid(("DocumentType", "The document type is not valid."));
    if (fileName == "" || fileName.Contains('/')) return Invalid(("FileName", "The file name is not valid."));
    await blobs.CreateIfNotExistsAsync();
    var blob = blobs.GetBlockBlobReference(fileName);
    var sas = blob.GetSharedAccessSignature(new SharedAccessBlobPolicy
    {
        Permissions = SharedAccessBlobPermissions.Create | SharedAccessBlobPermissions.Write,
        SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddHours(1)
    });
    var document = new Document
    {
        Id = Guid.NewGuid(),
        CompanyId = user.Company?.Id ?? Guid.Empty,
        DocumentType = type,
        Name = originalFileName,
        FileName = Path.GetFileNameWithoutExtension(originalFileName),
        FileExtension = Path.GetExtension(originalFileName).TrimStart('.'),
        TimeStamp = DateTimeOffset.Now,
        TempFile = fileName,
        Path = blob.Uri + sas
    };
    lock (db) documents[document.Id] = document;
    return Json(document);
});

app.MapPut("api/mobile/transportticket/document", async (HttpRequest req) =>
{
    var user = Caller(req);
    if (user == null) return Results.Unauthorized();
    var document = await Body<Document>(req);
    Document temp;
    Registration registration;
    lock (db)
    {
        documents.TryGetValue(document.Id, out temp);
        registration = registrations.FirstOrDefault(r => r.Id == document.ObjectId && tickets.Any(t => t.Id == r.TicketId && t.UserId == user.Id));
    }
    if (temp == null) return Invalid(("Id", "This document was not requested."));
    if (registration == null) return Invalid(("ObjectId", "There is no registration for this document."));
    var blob = blobs.GetBlockBlobReference(temp.TempFile);
    if (!await blob.ExistsAsync()) return Invalid(("TempFile", "The file has not been uploaded."));
    document.TempFile = temp.TempFile;
    document.DocumentType = temp.DocumentType;
    document.CompanyId = temp.CompanyId;
    document.FileSize = blob.Properties.Length;
    document.Path = blob.Uri.ToString();
    lock (db)
    {
        if (Guid.TryParse(Query(req, "replaceDocumentId"), out var replaced) && replaced != document.Id) documents.Remove(replaced);
        documents[document.Id] = document;
        registration.Body["Attachment"] = JObject.FromObject(document);
    }
    return Json(document);
});

app.MapPost("api/mobile/transportticket/document/isprocessed", async (HttpRequest req) =>
{
    var document = await Body<Document>(req);
    lock (db) return Json(registrations.Any(r => IdOf(r.Body["Attachment"]) == document?.Id));
});

app.Run();
