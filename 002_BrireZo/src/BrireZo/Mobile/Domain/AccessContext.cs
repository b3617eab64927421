/*
 * Holds the app's process-wide sign-in state as static members: the login credentials, the
 * detected server version, the cached authenticated caller (plus a separate one for
 * check-in-at-work on V3), pluggable handlers and a small metadata store. GetAuthenticationCaller
 * either returns the cached caller or logs in through LoginDomain and caches the result. A company
 * name prefixed "v3." instead switches to V3 mode, where no caller is cached and each request
 * carries the credentials as headers through AuthenticateRequest. DefaultErrorHandler drops the
 * cached caller on auth-type HTTP failures, so the next GetAuthenticationCaller logs in again.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using AldeVia.Mobile.Domain.Helpers;
using RestSharp;

namespace BrireZo.Mobile.Domain
{
    public class CIAWLogin
    {
        public string CompanyName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public static class AccessContext
    {
        /// <summary>
        /// Backing value for the CIAWLogin property; under V5 the getter overwrites it on every
        /// read.
        /// </summary>
        private static CIAWLogin _ciawLogin;
        private static object _lock = new object();

        internal static AuthenticationCaller _authenticationCaller;
        internal static AuthenticationCaller _authenticationCIAWCaller;

        /// <summary>
        /// Created lazily by AddMetaData and nulled by Dispose; every access goes through _lock.
        /// </summary>
        private static Dictionary<string, object> _metaData { get; set; }

        public static VersionEnum? Version { get; internal set; }

        public static AuthenticationCaller Caller => _authenticationCaller;

        /// <summary>
        /// On V3 check-in-at-work uses its own caller, filled by GetAuthenticationCaller with
        /// ciawRelated set; every other version shares the main caller.
        /// </summary>
        public static AuthenticationCaller CIAWCaller
        {
            get
            {
                if(Version == VersionEnum.V3)
                {
                    return _authenticationCIAWCaller;
                }
                else
                {
                    return _authenticationCaller;
                }
            }
        }
        /// <summary>
        /// Returns false when nobody is logged in, true for any privilege when the caller is a
        /// super admin, and otherwise true only if the privilege is in the caller's list.
        /// </summary>
        public static bool HasPrivilege(PrivilegeEnum privilege)
        {
            if (_authenticationCaller == null || _authenticationCaller.Caller == null) return false;

            var caller = _authenticationCaller.Caller;

            if (caller.IsSuperAdmin)
            {
                return true;
            }
            else
            {
                return caller.PrivilegeEnums.Any(p => p == privilege);
            }
        }

        public static string CompanyName { get; set; }
        public static string UserName { get; set; }
        public static string Password { get; set; }
        public static CIAWLogin CIAWLogin
        {
            get
            {
                // Under V5 the check-in-at-work login is rebuilt from the main credentials on
                // every read, so any value assigned through the setter is ignored.
                if (Version.HasValue && Version.Value == VersionEnum.V5)
                {
                    _ciawLogin = new CIAWLogin()
                    {
                        CompanyName = CompanyName,
                        UserName = UserName,
                        Password = Password
                    };
                }
                return _ciawLogin;
            }
            set
            {
                _ciawLogin = value;
            }
        }

        public static void DefaultErrorHandler(System.Net.HttpStatusCode? statuscode, int? actionid)
        {
            // Only 401, 403 and 404 are handled; a null status or any other code is ignored.
            if (statuscode.HasValue && (statuscode.Value == System.Net.HttpStatusCode.Unauthorized || statuscode.Value == System.Net.HttpStatusCode.Forbidden || statuscode.Value == System.Net.HttpStatusCode.NotFound))
            {
                // Clearing the cached caller makes the next GetAuthenticationCaller log in again
                // before the action is retried.
                _authenticationCaller = null;
                if (actionid.HasValue) Retry.ExecuteAction(actionid.Value);
            }
        }

        public static event Action PrivilegesChanged;

        /// <summary>
        /// Installs a default error handler, a no-op connection handler and an empty logger, so
        /// these can be invoked without null checks.
        /// </summary>
        static AccessContext()
        {
            CIAWLogin = new CIAWLogin();
            ErrorHandler = DefaultErrorHandler;
            NoConnectionHandler = () => { };

            Logger = new EmptyLogger();
        }

        /// <summary>
        /// Clears the cached caller and the metadata but keeps the credentials and Version, so a
        /// later GetAuthenticationCaller can log in again.
        /// </summary>
        public static void Dispose()
        {
            _authenticationCaller = null;
            lock (_lock) _metaData = null;
        }

        public static ILogger Logger { get; set; }

        public static IAuthMethod AuthMethod { get; set; }

        public static Action<System.Net.HttpStatusCode?, int?> ErrorHandler { get; set; }

        public static Action NoConnectionHandler { get; set; }

        /// <summary>
        /// Hands the caller to the callback instead of returning it; the callback receives null
        /// when V3 mode is detected or no check-in-at-work login is set.
        /// </summary>
        public static void GetAuthenticationCaller(Action<AuthenticationCaller> resultCallback, bool ciawRelated = false)
        {
            if (ciawRelated && Version == VersionEnum.V3)
            {
                // Reached only if CIAWLogin was set to null explicitly, because the static
                // constructor and DeleteAuthenticationCaller both install an empty instance.
                if (CIAWLogin == null)
                {
                    resultCallback.Invoke(null);
                    return;
                }

                LoginDomain.Login(CIAWLogin.CompanyName, CIAWLogin.UserName, CIAWLogin.Password, new Action<AuthenticationCaller>((ac) =>
                {
                    _authenticationCIAWCaller = ac;
                    resultCallback.Invoke(ac);
                }));
            }
            else
            {
                // The match ignores case: a company name of "V3.Example" sets V3 and skips the
                // login, because V3 requests send the credentials themselves.
                if (CompanyName?.ToLower().StartsWith("v3.") == true)
                {
                    Version = VersionEnum.V3;
                    resultCallback.Invoke(null);
                    return;
                }

                // The cache check and the start of the login both run under a lock on the type;
                // after a successful login later calls receive the cached caller.
                lock (typeof(AccessContext))
                {
                    if (_authenticationCaller == null)
                    {
                        LoginDomain.Login(CompanyName, UserName, Password, new Action<AuthenticationCaller>((ac) =>
                        {
                            _authenticationCaller = ac;
                            resultCallback.Invoke(ac);
                        }));
                    }
                    else
                    {
                        resultCallback.Invoke(_authenticationCaller);
                    }
                }
            }
        }

        public static void ReAuthenticated()
        {
            PrivilegesChanged?.Invoke();
        }

        /// <summary>
        /// Throws unless V3 mode is active. Example: company "V3.Example" is sent as "example",
        /// followed by the login name and the password as plain header values.
        /// </summary>
        public static void AuthenticateRequest(RestRequest request)
        {
            if (Version != VersionEnum.V3)
                throw new InvalidOperationException();

            var companyName = CompanyName.ToLower().Replace("v3.", string.Empty);
            request.AddHeader("x-brirezo-company", companyName);
            request.AddHeader("x-brirezo-login", UserName);
            request.AddHeader("x-brirezo-clearpassword", Password);
        }

        /// <summary>
        /// A full sign-out: clears the credentials and the version and installs an empty
        /// check-in-at-work login, but leaves the metadata in place.
        /// </summary>
        public static void DeleteAuthenticationCaller()
        {
            _authenticationCaller = null;
            CompanyName = null;
            UserName = null;
            Password = null;
            Version = null;
            CIAWLogin = new CIAWLogin();
        }

        /// <summary>
        /// Defaults to the cached caller. V3 always allows it; V5 needs a caller that is a super
        /// admin or holds the create or view registrations privilege; a null Version gives false.
        /// </summary>
        public static bool CheckInAtWorkEnabled(AuthenticationCaller caller = null)
        {
            if (caller == null) caller = Caller;

            if (Version == VersionEnum.V3)
            {
                return true;
            }

            if (Version == VersionEnum.V5 && caller != null && caller.Caller != null)
            {
                if (caller.Caller.IsSuperAdmin || caller.Caller.PrivilegeEnums.Contains(PrivilegeEnum.CheckinAtWork_App_CreateRegistrations) || caller.Caller.PrivilegeEnums.Contains(PrivilegeEnum.CheckinAtWork_App_ViewRegistrations))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null both for a missing key and after Dispose has cleared the store.
        /// </summary>
        public static object GetMetaData(string key)
        {
            lock (_lock)
            {
                if (_metaData != null && _metaData.ContainsKey(key))
                {
                    return _metaData[key];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Creates the store on first use; storing under an existing key replaces the old value.
        /// </summary>
        public static void AddMetaData(string key, object data)
        {
            lock (_lock)
            {
                if(_metaData == null)
                {
                    _metaData = new Dictionary<string, object>();
                }

                if (_metaData.ContainsKey(key))
                {
                    _metaData[key] = data;
                }
                else
                {
                    _metaData.Add(key, data);
                }
            }
        }

        public static string UId { get; set; } = null;

        public static Guid? UserId { get; set; } = null;

        public static string Language { get; set; } = null;

        public enum VersionEnum
        {
            V3,
            V5
        }
    }   
}
