/*
 * Renders the links between the file manager pages. The SubPath value from the current query
 * string is passed on to the list page and the upload page, so both open in the folder the user is
 * viewing.
 */
using System;
using System.Web;
using System.Web.UI;

namespace FSManager.Controls
{
    /// <summary>
    /// 导航条：文件管理各页面之间的链接
    /// </summary>
    public class NavBar : Control
    {
        /// <summary>
        /// This is an app-relative path, and ResolveUrl turns it into a URL that works under the
        /// site's virtual directory.
        /// </summary>
        private const string FSFolder = "~/MySpace/User/A/FS/";

        protected override void Render(HtmlTextWriter writer)
        {
            string subPath = Context.Request.QueryString["SubPath"];
            // When SubPath is missing or empty, no query string is added. Otherwise the value is
            // URL-encoded; for example /docs becomes ?SubPath=%2fdocs.
            string query = string.IsNullOrEmpty(subPath) ? string.Empty : "?SubPath=" + HttpUtility.UrlEncode(subPath);

            writer.Write("<div class=\"navBar\">");
            writer.Write("<a href=\"" + ResolveUrl(FSFolder + "Default.aspx") + query + "\">[文件管理]</a> ");
            writer.Write("<a href=\"" + ResolveUrl(FSFolder + "Upload2/Upload.aspx") + query + "\">[多文件上传]</a> ");
            // The space-refresh link and the help link take no SubPath, because those pages do not
            // depend on the current folder.
            writer.Write("<a href=\"" + ResolveUrl(FSFolder + "RefreshSpace.aspx") + "\">[刷新空间统计]</a> ");
            writer.Write("<a href=\"" + ResolveUrl(FSFolder + "Help/Default.aspx") + "\">[帮助]</a>");
            writer.Write("</div>");
        }
    }
}
