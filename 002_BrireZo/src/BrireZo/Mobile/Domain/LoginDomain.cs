/*
 * Handles sign-in against the REST API. PrepareLoginRequest builds a POST of a LoginVm from
 * trimmed credentials, and Login sends it and hands the deserialized AuthenticationCaller to its
 * callback. The two test methods use the stored credentials to set shared state in AccessContext.
 * TestLogin tries the current API, falls back to V3 and records which version answered.
 * TestCIAWLogin stores a second caller and reports AccessContext.CheckInAtWorkEnabled for it.
 * CheckConnection pings the API without credentials.
 */
using BrireZo.Mobile.Domain;
using System;
using RestSharp;
using RestSharp.Deserializers;

namespace BrireZo.Mobile.Domain
{
    /// <summary>
    /// Body of the login request; PrepareLoginRequest always sends SavePassword as false and leaves
    /// Source unset.
    /// </summary>
    public class LoginVm
    {
        //
        // Summary:
        //     Company-Name
        public string CompanyName { get; set; }
        //
        // Summary:
        //     User-Name
        public string LoginName { get; set; }
        //
        // Summary:
        //     Password
        public string Password { get; set; }
        //
        // Summary:
        //     Save password on this PC
        public bool SavePassword { get; set; }
        //
        // Summary:
        //     Towhat device should the login go
        public string Source { get; set; }
    }

    public static class LoginDomain
    {
        public static void TestCIAWLogin(Action<bool> completed)
        {
            // Missing stored credentials give false at once, with no network call.
            if (string.IsNullOrEmpty(AccessContext.CIAWLogin.CompanyName) || string.IsNullOrEmpty(AccessContext.CIAWLogin.UserName) || string.IsNullOrEmpty(AccessContext.CIAWLogin.Password))
            {
                completed(false);
                return;
            }
            // On a non-200 answer Login reports to ErrorHandler and does not call back, so
            // completed is not called either.
            Login(AccessContext.CIAWLogin.CompanyName, AccessContext.CIAWLogin.UserName, AccessContext.CIAWLogin.Password, ac =>
                {
                    if (ac == null)
                    {
                        completed(false);                  
                        return;
                    }
                    // Kept apart from _authenticationCaller, so this login does not replace the
                    // main one.
                    AccessContext._authenticationCIAWCaller = ac;
                    completed(AccessContext.CheckInAtWorkEnabled(ac));
                });
        }

        public static void TestLogin(Action<bool> completed)
        {
            if (string.IsNullOrEmpty(AccessContext.CompanyName) || string.IsNullOrEmpty(AccessContext.UserName) || string.IsNullOrEmpty(AccessContext.Password))
            {
                completed(false);
                return;
            }
            // A null caller makes this fall back to V3.LoginDomain.TestLogin; completed gets false
            // only if that also gives null.
            AccessContext.GetAuthenticationCaller(ac =>
                {
                    if (ac == null)
                    {
                        //V3
                        V3.LoginDomain.TestLogin(v3Ac =>
                            {
                                if (v3Ac != null)
                                {
                                    // Version is set only on success, so after a failed V3 attempt
                                    // it keeps its earlier value.
                                    AccessContext.Version = AccessContext.VersionEnum.V3;
                                    AccessContext._authenticationCaller = v3Ac;
                                }
                                completed(v3Ac != null);
                            });
                        return;
                    }
                    AccessContext._authenticationCaller = ac;
                    // With Version V5, the other domain classes take their default, Retry-based
                    // path.
                    AccessContext.Version = AccessContext.VersionEnum.V5;
                    completed(true);
                }, false);
        }

        public static void Logout()
        {
            AccessContext.DeleteAuthenticationCaller();
        }

        private static void PrepareLoginRequest(string companyName, string userName, string password, out RestClient client, out RestRequest request)
        {
            client = new RestClient(AldeVia.Api.BrireZo);
            request = new RestRequest("api/login", Method.POST);
            client.AddHandler("application/json", NServiceKitDeserializer.Instance);

            // Surrounding spaces are trimmed from all three values, password included, so " secret
            // " is sent as "secret". Null or empty values are sent unchanged.
            if (!string.IsNullOrEmpty(companyName))
            {
                companyName = companyName.Trim();
            }
            if (!string.IsNullOrEmpty(userName))
            {
                userName = userName.Trim();
            }
            if (!string.IsNullOrEmpty(password))
            {
                password = password.Trim();
            }

            request.RequestFormat = DataFormat.Json;
            request.AddBody(new LoginVm
                {
                    CompanyName = companyName,
                    LoginName = userName,
                    Password = password,
                    SavePassword = false
                });
        }

        internal static void Login(string companyName, string userName, string password, Action<AuthenticationCaller> loginFinished)
        {
            RestClient client;
            RestRequest request;
            PrepareLoginRequest(companyName, userName, password, out client, out request);
            try
            {
                // The catch covers only throws while the call is being started; the answer arrives
                // later in this handler.
                client.ExecuteAsync<AuthenticationCaller>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var result = response.Data;
                            // A 200 whose body deserializes to null is passed on as null, which
                            // both test methods treat as a failed login.
                            if (result != null)
                            {
                                loginFinished(result);
                            }
                            else
                            {
                                loginFinished(null);
                            }
                        }
                        else
                        {
                            // Login is not registered with Retry, so ErrorHandler gets a null
                            // action id.
                            AccessContext.ErrorHandler(response.StatusCode, null);
                        }
                    });
            }
            catch
            {
                AccessContext.ErrorHandler(null, null);
            }
        }

        public static void CheckConnection(Action<bool> isConnected)
        {
            var client = new RestClient(AldeVia.Api.BrireZo);
            client.AddHandler("application/json", NServiceKitDeserializer.Instance);
            var request = new RestRequest("api/ping", Method.GET);
            request.RequestFormat = DataFormat.Json;
            try
            {
                client.ExecuteAsync<string>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // Connected means status 200 with a non-empty body. Any other status,
                            // or a throw on starting, gives false.
                            isConnected(!string.IsNullOrEmpty(response.Data));
                        }
                        else
                        {
                            isConnected(false);
                        }
                    });
            }
            catch
            {
                isConnected(false);
            }
        }
    }
}
