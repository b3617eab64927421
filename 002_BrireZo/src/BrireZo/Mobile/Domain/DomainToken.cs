/*
 * Authentication cookie for a domain session. The public constructor gives a logged-out token with
 * no cookie, and the internal one records a cookie and marks the token as logged in.
 */
namespace BrireZo.Mobile.Domain
{
    public class DomainToken
    {
        public string AuthCookieName { get; private set; }

        public string AuthCookieValue { get; private set; }

        public bool LoggedIn { get; set; }

        public DomainToken()
        {
            LoggedIn = false;
        }

        internal DomainToken(string authCookieName, string authCookieValue)
        {
            AuthCookieName = authCookieName;
            AuthCookieValue = authCookieValue;
            LoggedIn = true;
        }
    }
}
