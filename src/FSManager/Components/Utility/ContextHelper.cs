/*
 * Reads request data from the HttpContext that is current when the instance is made. It gives the
 * client address, integer and string query-string values, and the application's physical and
 * virtual root paths. The context is captured once, so an instance belongs to one request.
 */
using System;
using System.Web;
using System.Web.UI;

namespace FSManager.Components.Utility
{
    public class ContextHelper
    {
        private HttpContext context;
        public ContextHelper()
        {
            context = HttpContext.Current;
        }

        public HttpContext Context
        {
            get { return context; }
        }
        /// <summary>
        /// Returns the raw X-Forwarded-For value, which can list several addresses, when a Via
        /// header is present as well; otherwise it returns REMOTE_ADDR.
        /// </summary>
        public string GetRealIPAddr()
        {
            string ip = string.Empty;
            HttpContext context = this.context;
            if (context.Request.ServerVariables["HTTP_VIA"] != null && context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"] != null)
            {
                ip = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"].ToString();
            }
            else
            {
                if (context.Request.ServerVariables["HTTP_VIA"] != null && context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"] != null)
                {
                    ip = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"].ToString();
                }
                else
                {
                    ip = context.Request.ServerVariables["REMOTE_ADDR"].ToString();
                }
            }

            return ip;

        }

        /// <summary>
        /// Gives -1 when the key is missing or the value isn't an int, so a real -1 can't be told
        /// apart. Text from a "#" past the first character is cut, so "12#top" gives 12.
        /// </summary>
        public int GetIntFromQueryString(string key)
        {
            int ret = -1;
            string tmp = context.Request.QueryString[key];
            if (tmp == null)
            {
                return ret;
            }
            try
            {
                if (tmp.IndexOf("#") > 0)
                {
                    tmp = tmp.Substring(0, tmp.IndexOf("#"));
                }
                ret = Convert.ToInt32(tmp);
            }
            catch
            {
            }

            return ret;

        }


        /// <summary>
        /// Gives null for a missing key. The same "#" cut applies, so "a#b" gives "a".
        /// </summary>
        public string GetStringFromQueryString(string key)
        {
            string ret = null;
            string tmp = context.Request.QueryString[key];
            if (tmp == null)
            {
                return ret;
            }
            try
            {
                if (tmp.IndexOf("#") > 0)
                {
                    tmp = tmp.Substring(0, tmp.IndexOf("#"));
                }
                ret = Convert.ToString(tmp);
            }
            catch
            {
            }

            return ret;
        }

        public string GetAppPhyPath()
        {
            string ret = Context.Request.PhysicalApplicationPath;
            // Ensures one trailing backslash so file names can be appended; "C:\site" becomes
            // "C:\site\".
            if (!ret.EndsWith("\\"))
                ret += "\\";

            return ret;
        }

        public string GetAppPath()
        {
            string ret = Context.Request.ApplicationPath;
            // The root "/" stays as it is, and "/app" becomes "/app/".
            if (!ret.EndsWith("/"))
                ret += "/";

            return ret;
        }
         
    }
}
