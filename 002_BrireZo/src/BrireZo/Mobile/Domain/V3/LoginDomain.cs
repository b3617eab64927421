/*
 * Authenticates against the V3 API and adapts the reply into the mobile AuthenticationCaller
 * model. Login sends company, login and password as headers and deserializes a
 * V3AuthenticationCaller. It then maps that reply's server privileges to PrivilegeEnum ints
 * through ConvertPrivileges and ConvertPrivilege. TestLogin replays the credentials stored in
 * AccessContext through Login, and Logout only clears the stored caller locally. Every Login
 * outcome is reported to loginFinished, which receives null on any failure.
 */
namespace BrireZo.Mobile.Domain.V3
{
    using AldeVia;
    using RestSharp;
    using System;
    using System.Collections.Generic;
    using System.Net;

    /// <summary>
    /// Log in domain.
    /// </summary>
    public static class LoginDomain
    {
        /// <summary>
        /// Shape of the login response body, which is only used to build an AuthenticationCaller.
        /// </summary>
        public class V3AuthenticationCaller
        {
            public string Login { get; set; }
            public string Company { get; set; }
            /// <summary>
            /// Server-side privileges. Values without a mobile mapping are dropped during
            /// conversion.
            /// </summary>
            public List<Privilege> Privileges { get; set; }
            public bool IsSuperAdmin { get; set; } 
        }
        /// <summary>
        /// Checks login with the stored credentials.
        /// </summary>
        /// <param name="completed">Callback receiving the authenticated caller, or null if the login failed.</param>
        public static void TestLogin(Action<AuthenticationCaller> completed)
        {
            // Repeats a full server login with the stored credentials rather than checking any
            // cached state.
            LoginDomain.Login(AccessContext.CompanyName, AccessContext.UserName, AccessContext.Password, completed);
        }

        public static void Logout()
        {
            // Clears the locally stored caller only, without any server call.
            AccessContext.DeleteAuthenticationCaller();
        }

        /// <summary>
        /// Initializes the specified company name.
        /// </summary>
        /// <param name="companyName">Name of the company.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        public static void Login(string companyName, string userName, string password, Action<AuthenticationCaller> loginFinished)
        {
            // This line and the header trims run before the try, so a null companyName, userName
            // or password throws to the caller instead of reaching loginFinished. For example,
            // "V3.Demo " becomes "demo " here and "demo" after the trim below.
            companyName = companyName.ToLower().Replace("v3.", string.Empty);
            var client = new RestClient(Api.BrireZoV3);
            client.AddHandler("application/json", NServiceKitDeserializer.Instance);
            var request = new RestRequest("login", Method.GET);
            request.AddHeader("x-brirezo-company", companyName.Trim());
            request.AddHeader("x-brirezo-login", userName.Trim());
            request.AddHeader("x-brirezo-clearpassword", password.Trim());

            try
            {
                // This overload's lambda receives the typed response plus the request handle, and
                // the handle is not used.
                client.ExecuteAsync<V3AuthenticationCaller>(request, (response, requestResponse) =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            var v3Caller = response.Data;
                            if (v3Caller != null)
                            {
                                // The privileges are a fresh list built by ConvertPrivileges, so
                                // the Add below does not alter v3Caller.Privileges.
                                var caller = new AuthenticationCaller
                                {
                                    Caller = new Caller() {IsSuperAdmin = v3Caller.IsSuperAdmin, LoginName = v3Caller.Login, CompanyName = v3Caller.Company, Privileges = ConvertPrivileges(v3Caller.Privileges)}
                                };
                                // Privileges holds converted PrivilegeEnum values as ints;
                                // either one of these also grants Manage_AccessControl.
                                if (caller.Caller.Privileges.Contains((int)PrivilegeEnum.DayOverview)|| caller.Caller.Privileges.Contains((int)PrivilegeEnum.Location_DayOverview_Advanced)) // adding DayOverviewAdvanced if DayOverview is appended, same for trips
                                {
                                    // Add does not check for duplicates, so Manage_AccessControl
                                    // can appear twice if the server already granted it.
                                    caller.Caller.Privileges.Add((int)PrivilegeEnum.Manage_AccessControl);
                                }
                                loginFinished(caller);
                            }
                            else
                            {
                                // A 200 with an empty body reports failure without calling the
                                // error handler.
                                loginFinished(null);
                            }
                        }
                        else
                        {
                            // The error handler runs first, then the callback receives null.
                            AccessContext.ErrorHandler(response.StatusCode, null);
                            loginFinished(null);
                        }
                    });
            }
            catch
            {
                // Setup failures also report null so that the caller's completion path always
                // runs.
                AccessContext.ErrorHandler(null, null);
                loginFinished(null);
            }
        }

        /// <summary>
        /// Maps server privileges to ints, keeping input order and dropping unmapped values. For
        /// example, [Location_DayOverview, Location_TripOverview, an unmapped value] becomes
        /// [(int)DayOverview, (int)TripOverview]. A null list yields an empty list.
        /// </summary>
        private static List<int> ConvertPrivileges(List<Privilege> privileges)
        {
            List<int> result = new List<int>();

            if (privileges == null)
            {
                return result;
            }

            privileges.ForEach(p =>
            {
                var mobilePrivilege = ConvertPrivilege(p);
                if (mobilePrivilege != null)
                {
                    result.Add((int)mobilePrivilege.Value);
                }
            });

            return result;
        }

        /// <summary>
        /// Six server privileges have a mobile equivalent, and every other value returns null.
        /// </summary>
        private static PrivilegeEnum? ConvertPrivilege(Privilege privilege)
        {
            switch (privilege)
            {
                case Privilege.Location_DayOverview:
                    // The rename to DayOverview is the value Login checks when deciding to add
                    // Manage_AccessControl.
                    return PrivilegeEnum.DayOverview;
                case Privilege.Location_DayOverview_Advanced:
                    return PrivilegeEnum.Location_DayOverview_Advanced;
                case Privilege.Location_RealtimeTracking:
                    return PrivilegeEnum.RealtimeTracking;
                case Privilege.Location_StartStopOverviewPerDay:
                    return PrivilegeEnum.StatusPerDay;
                case Privilege.Location_StartStopOverviewPerMonth:
                    return PrivilegeEnum.StatusPerMonth;
                case Privilege.Location_TripOverview:
                    return PrivilegeEnum.TripOverview;
                default:
                    return null;
            }
        }
    }
}
