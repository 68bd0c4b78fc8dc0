/*
 * Carries the login state of a request in a cookie that holds a FormsAuthentication-encrypted
 * ticket. The constructor decrypts the incoming cookie and fills in Ticket and IsAuthenticated.
 * SetAuthCookie issues a new cookie and Logout overwrites it with an expired one. Both write to
 * the response, so their changes become visible only from the next request on.
 */
using System;
using System.Web;
using System.Web.Security;

namespace FSManager.UserMembership
{
    /// <summary>
    /// 用户登录票据，保存在经FormsAuthentication加密的cookie中
    /// </summary>
    public class Passport
    {
        public const string CookieName = "MYSPACE_PASSPORT";

        /// <summary>
        /// Ticket is never null. Its fields stay null when the request carries no valid cookie.
        /// </summary>
        private PassportTicket ticket = new PassportTicket();
        private bool isAuthenticated;

        public Passport()
        {
            // With no cookie, or an empty one, the constructor returns early and the passport
            // stays unauthenticated.
            HttpCookie cookie = HttpContext.Current.Request.Cookies[CookieName];
            if (cookie == null || string.IsNullOrEmpty(cookie.Value))
            {
                return;
            }
            try
            {
                // Decrypt throws on a malformed or tampered value, and the empty catch leaves the
                // passport unauthenticated. An expired ticket is likewise ignored.
                FormsAuthenticationTicket authTicket = FormsAuthentication.Decrypt(cookie.Value);
                if (authTicket != null && !authTicket.Expired)
                {
                    ticket.userID = authTicket.Name;
                    // The role comes from the ticket's user data. SetAuthCookie stores an empty
                    // string there, so tickets issued by this class always give an empty role.
                    ticket.userRole = authTicket.UserData;
                    isAuthenticated = true;
                }
            }
            catch
            {
            }
        }

        public bool IsAuthenticated
        {
            get { return isAuthenticated; }
        }

        public PassportTicket Ticket
        {
            get { return ticket; }
        }

        /// <summary>
        /// 写入登录票据
        /// </summary>
        public void SetAuthCookie(string userID, string webSite, string cookiePath, string serverDNSName, DateTime expireDate, bool persistent)
        {
            // The ticket carries its own expiry. Its user data is left empty, so no role is
            // stored.
            FormsAuthenticationTicket authTicket = new FormsAuthenticationTicket(1, userID, DateTime.Now, expireDate, persistent, string.Empty);
            HttpCookie cookie = new HttpCookie(CookieName, FormsAuthentication.Encrypt(authTicket));
            cookie.HttpOnly = true;
            if (!string.IsNullOrEmpty(cookiePath))
            {
                cookie.Path = cookiePath;
            }
            if (!string.IsNullOrEmpty(serverDNSName))
            {
                cookie.Domain = serverDNSName;
            }
            // A non-persistent cookie gets no Expires and ends with the browser session. The
            // ticket inside it still stops being accepted after expireDate.
            if (persistent)
            {
                cookie.Expires = expireDate;
            }
            HttpContext.Current.Response.Cookies.Add(cookie);
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        public void Logout(string serverDNSName)
        {
            // Logout sends an empty cookie dated a year in the past. For the browser to drop the
            // login cookie, the domain must match the one used when it was set.
            HttpCookie cookie = new HttpCookie(CookieName, string.Empty);
            if (!string.IsNullOrEmpty(serverDNSName))
            {
                cookie.Domain = serverDNSName;
            }
            cookie.Expires = DateTime.Now.AddYears(-1);
            HttpContext.Current.Response.Cookies.Add(cookie);
        }
    }

    public class PassportTicket
    {
        public string userID;
        public string userRole;
    }
}
