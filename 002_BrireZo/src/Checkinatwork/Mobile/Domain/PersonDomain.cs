using System;

using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;
using Newtonsoft.Json;
using RestSharp;
using System.Net;




namespace Checkinatwork.Mobile.Domain
{
    public class Person
    {
        public Guid Id { get; set; }
        public string ShortCode { get; set; }
        public string RRNNumber { get; set; }
        public BTW BTW { get; set; }
        public string Notes { get; set; }
        public string Label { get; set; }
        public string FormattedRRNumber { get; set; }
        public string FormattedBTWNumber { get; set; }
        public string LimosaNumber { get; set; }
        public PersonType Type { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public GSM RegisterGSM { get; set; }
        public StaffType StaffType { get; set; }
        public bool Inactive { get; set; }
        public User User { get; set; }
        public bool Notifiable { get; set; }
        public DateTime? A1ExpirationDate { get; set; }
        public DateTime? LimosaExpirationDate { get; set; }
        public string InputRRNumber { get; set; }
        public string InputLimosaNumber { get; set; }
    }

    public class PersonPhoto
    {
        public Guid PersonId { get; set; }
        public string Url { get; set; }
    }

    public class GSM
    {
        public Guid Id { get; set; }
        public string GsmNumber { get; set; }
    }


    public class PersonDomain
    {
        public static void GetAll(Action<PagedList<Person>> resultCallback)
        {
            var actionId = Retry.Reserve();
            Action action = new Action(() =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(AldeVia.Api.CheckInAtWork);
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    var request = new RestRequest("api/ciaw/v1/person/list", Method.GET);
#if BROWSER
                    client.AddDefaultHeader("Authentication-Token", JsonConvert.SerializeObject(ac.Token));
#else
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
#endif
                    client.ExecuteAsync<PagedList<Person>>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);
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

        public static void GetPaged(PagingFilter filter, int searchId, Action<PagedList<Person>, int> resultCallback)
        {
            var actionId = Retry.Reserve();
            Action action = new Action(() =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(AldeVia.Api.CheckInAtWork);
                    var request = new RestRequest("api/ciaw/v1/person/list", Method.POST);
                    var json = request.JsonSerializer.Serialize(filter);
                    request.RequestFormat = DataFormat.Json;
                    request.Parameters.Clear();
                    request.AddParameter("application/json", json, ParameterType.RequestBody);
                    request.AddHeader("Accept", "application/json");
#if BROWSER
                client.AddDefaultHeader("Authentication-Token", JsonConvert.SerializeObject(ac.Token));
#else
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
#endif
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    client.ExecuteAsync<PagedList<Person>>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null, searchId);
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

        public static void Get(Action<Person> resultCallback, Code code)
        {
            switch (code.CodeType)
            {
                case CodeType.RrnOriginal:
                    var rnn = code as RrnCode;
                    GetByRrnBtw(resultCallback, rnn.Rrn, rnn.Btw);
                    break;
                case CodeType.LimosaOfficial:
                    var limosaOfficial = code as LimosaCode;
                    GetByLimosaWithCreate(resultCallback, limosaOfficial.LimosaNumber, limosaOfficial.Name,
                        limosaOfficial.VAT, limosaOfficial.VATName, limosaOfficial.ExpirationDate);
                    break;
                case CodeType.LimosaOriginal:
                    var limosa = code as LimosaCode;
                    GetByLimosa(resultCallback, limosa.LimosaNumber);
                    break;
                case CodeType.PersonShortCode:
                    var shortCode = code as ShortCode;
                    GetByShortCode(resultCallback, shortCode.Code);
                    break;
                case CodeType.BadgeCode:
                    var badgeCode = code as BadgeCode;
                    GetByBadgeNr(resultCallback, badgeCode.BadgeNr);
                    break;
            }
        }

        public static void GetByRrnBtw(Action<Person> resultCallback, long rrn, long btw)
        {
            var actionId = Retry.Reserve();
            Action action = new Action(() =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(AldeVia.Api.CheckInAtWork);
                    var request = new RestRequest(String.Format("api/ciaw/v1/person/byrrnbtw/?rrn={0}&btw={1}", rrn, btw), Method.GET);
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
#if BROWSER
                    client.AddDefaultHeader("Authentication-Token", JsonConvert.SerializeObject(ac.Token));
#else
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
#endif
                    client.ExecuteAsync<Person>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);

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

        public static void Save(Person person, Action<ODataResult<Person>> resultCallback)
        {
            var actionId = Retry.Reserve();
            Action action = new Action(() =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(AldeVia.Api.CheckInAtWork);
                    var request = new RestRequest("api/ciaw/v1/person", Method.PUT);
                    var json = request.JsonSerializer.Serialize(person);
                    request.RequestFormat = DataFormat.Json;
                    request.Parameters.Clear();
                    request.AddParameter("application/json", json, ParameterType.RequestBody);
                    request.AddHeader("Accept", "application/json");
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
#if BROWSER
                    client.AddDefaultHeader("Authentication-Token", JsonConvert.SerializeObject(ac.Token));
#else
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
#endif
                    client.ExecuteAsync<ODataResult<Person>>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            resultCallback(response.Data);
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

        public static void GetByLimosaWithCreate(Action<Person> resultCallback, long limosa, string name = null, string vat = null, string vatName = null, DateTime? expirationDate = null)
        {
            var actionId = Retry.Reserve();
            Action action = new Action(() =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(AldeVia.Api.CheckInAtWork);
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    var request = new RestRequest(String.Format("api/ciaw/v1/person/bylimosawithcreate/?limosa={0}&name={1}&vat={2}&vatname={3}&expirationDate={4}",
                       limosa,
                       String.IsNullOrEmpty(name) ? "" : System.Web.HttpUtility.UrlEncode(name),
                       String.IsNullOrEmpty(vat) ? "" : System.Web.HttpUtility.UrlEncode(vat),
                       String.IsNullOrEmpty(vatName) ? "" : System.Web.HttpUtility.UrlEncode(vatName),
                       expirationDate == null ? "" : System.Web.HttpUtility.UrlEncode(expirationDate.Value.ToString("yyyy-MM-dd"))),
                   Method.GET);
#if BROWSER
                    client.AddDefaultHeader("Authentication-Token", JsonConvert.SerializeObject(ac.Token));
#else
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
#endif
                    client.ExecuteAsync<Person>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);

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

        public static void GetByLimosa(Action<Person> resultCallback, long limosa)
        {
            var actionId = Retry.Reserve();
            Action action = new Action(() =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(AldeVia.Api.CheckInAtWork);
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    var request = new RestRequest(String.Format("api/ciaw/v1/person/bylimosa/?limosa={0}",
                        limosa),
                        Method.GET);
#if BROWSER
                    client.AddDefaultHeader("Authentication-Token", JsonConvert.SerializeObject(ac.Token));
#else
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
#endif
                    client.ExecuteAsync<Person>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);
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

        public static void GetByShortCode(Action<Person> resultCallback, string shortCode)
        {
            var actionId = Retry.Reserve();
            Action action = new Action(() =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(AldeVia.Api.CheckInAtWork);
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    var request = new RestRequest(String.Format("api/ciaw/v1/person/byshortcode/?shortCode={0}",
                        System.Web.HttpUtility.UrlEncode(shortCode)), 
                        Method.GET);
#if BROWSER
                    client.AddDefaultHeader("Authentication-Token", JsonConvert.SerializeObject(ac.Token));
#else
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
#endif
                    client.ExecuteAsync<Person>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);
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

        public static void GetById(Action<Person> resultCallback, Guid id)
        {
            var actionId = Retry.Reserve();
            Action action = new Action(() =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(AldeVia.Api.CheckInAtWork);
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    var request = new RestRequest(String.Format("api/ciaw/v1/person/{0}",
                        id),
                        Method.GET);
#if BROWSER
                    client.AddDefaultHeader("Authentication-Token", JsonConvert.SerializeObject(ac.Token));
#else
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
#endif
                    client.ExecuteAsync<Person>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);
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

        public static void GetByBadgeNr(Action<Person> resultCallback, string badgeNr)
        {
            var actionId = Retry.Reserve();
            Action action = new Action(() =>
            {
                AccessContext.GetAuthenticationCaller(ac =>
                {
                    var client = new RestClient(AldeVia.Api.CheckInAtWork);
                    client.AddHandler("application/json", NServiceKitDeserializer.Instance);
                    var request = new RestRequest(String.Format("api/ciaw/v1/person/bybadgenr/?badgeNr={0}",
                        System.Web.HttpUtility.UrlEncode(badgeNr)),
                        Method.GET);
#if BROWSER
                    client.AddDefaultHeader("Authentication-Token", JsonConvert.SerializeObject(ac.Token));
#else
                    client.AddDefaultHeader("Authentication-Token", ac.Token.ToString());
#endif
                    client.ExecuteAsync<Person>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            Retry.ActionFinished(actionId);
                            resultCallback(response.StatusCode == HttpStatusCode.OK ? response.Data : null);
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
