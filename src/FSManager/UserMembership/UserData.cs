/*
 * Keeps a user's home directory, used space and capacity as three strings. They are stored in the
 * user data of an encrypted FormsAuthentication ticket inside a cookie. The single-field setters
 * first call ReadData, then change one field and Write the cookie again, so the other two fields
 * keep their values. ReadData prefers a cookie already written in this response over the one the
 * browser sent. That way a set followed by a read in the same request sees the new values.
 */
using System;
using System.Web;
using System.Web.Security;

namespace FSManager.UserMembership
{
    /// <summary>
    /// 用户空间数据（主目录、已用空间、空间容量），保存在经FormsAuthentication加密的cookie中
    /// </summary>
    public class UserData
    {
        public const string CookieName = "MYSPACE_USERDATA";

        /// <summary>
        /// These fields are only as current as the last ReadData or setter call. A new instance
        /// starts with all three fields null.
        /// </summary>
        private UserDataItem dataItem = new UserDataItem();
        private string userID;

        public UserDataItem DataItem
        {
            get { return dataItem; }
        }

        /// <summary>
        /// SetData overwrites all three stored values at once and does not read the existing cookie
        /// first.
        /// </summary>
        public void SetData(string userID, string phyPath, string url, string usedCapacity, string totalCapacity)
        {
            this.userID = userID;
            dataItem.MYSPACE_USERSPACE_WWWROOT_DIR = phyPath;
            dataItem.MYSPACE_USERSPACE_WWWROOT_DIR_SPACEUSED = usedCapacity;
            dataItem.MYSPACE_USERSPACE_CAPACITY = totalCapacity;
            Write();
        }

        /// <summary>
        /// ReadData comes first. Without it the space-used and capacity fields of a fresh instance
        /// would be written back as empty.
        /// </summary>
        public void SetData_MYSPACE_USERSPACE_WWWROOT_DIR(string userID, string dir)
        {
            ReadData();
            this.userID = userID;
            dataItem.MYSPACE_USERSPACE_WWWROOT_DIR = dir;
            Write();
        }

        public void SetData_MYSPACE_USERSPACE_WWWROOT_DIR_SPACEUSED(string userID, string spaceUsed)
        {
            ReadData();
            this.userID = userID;
            dataItem.MYSPACE_USERSPACE_WWWROOT_DIR_SPACEUSED = spaceUsed;
            Write();
        }

        /// <summary>
        /// 读取数据：本次请求已写入的cookie优先，否则读取请求中的cookie
        /// </summary>
        public void ReadData()
        {
            // The response collection is checked through AllKeys because reading its indexer for a
            // missing name adds an empty cookie to the response.
            HttpContext context = HttpContext.Current;
            HttpCookie cookie = null;
            if (Array.IndexOf(context.Response.Cookies.AllKeys, CookieName) != -1)
            {
                cookie = context.Response.Cookies[CookieName];
            }
            else
            {
                cookie = context.Request.Cookies[CookieName];
            }
            if (cookie == null || string.IsNullOrEmpty(cookie.Value))
            {
                return;
            }
            try
            {
                FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(cookie.Value);
                // The user data must split into at least three lines. If fewer are present,
                // indexing throws and the catch swallows it, leaving only the fields assigned
                // before the failure. For example, a single line updates the directory and nothing
                // after it.
                string[] values = ticket.UserData.Split('\n');
                userID = ticket.Name;
                dataItem.MYSPACE_USERSPACE_WWWROOT_DIR = values[0];
                dataItem.MYSPACE_USERSPACE_WWWROOT_DIR_SPACEUSED = values[1];
                dataItem.MYSPACE_USERSPACE_CAPACITY = values[2];
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clearing sends an empty cookie with a past expiry. Set replaces any user-data cookie
        /// already added to this response.
        /// </summary>
        public void ClearUserData()
        {
            HttpCookie cookie = new HttpCookie(CookieName, string.Empty);
            cookie.Expires = DateTime.Now.AddYears(-1);
            HttpContext.Current.Response.Cookies.Set(cookie);
        }

        private void Write()
        {
            // The fields are joined with newlines, which is the format ReadData splits on. Null
            // fields are written as empty lines.
            string values = string.Join("\n", new string[] { dataItem.MYSPACE_USERSPACE_WWWROOT_DIR,
                dataItem.MYSPACE_USERSPACE_WWWROOT_DIR_SPACEUSED, dataItem.MYSPACE_USERSPACE_CAPACITY });
            // The ticket is valid for a year, but the cookie gets no Expires, so the browser keeps
            // it only for the session.
            FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, userID ?? string.Empty, DateTime.Now, DateTime.Now.AddYears(1), false, values);
            HttpCookie cookie = new HttpCookie(CookieName, FormsAuthentication.Encrypt(ticket));
            cookie.HttpOnly = true;
            HttpContext.Current.Response.Cookies.Set(cookie);
        }
    }

    public class UserDataItem
    {
        public string MYSPACE_USERSPACE_WWWROOT_DIR;
        public string MYSPACE_USERSPACE_WWWROOT_DIR_SPACEUSED;
        public string MYSPACE_USERSPACE_CAPACITY;
    }
}
