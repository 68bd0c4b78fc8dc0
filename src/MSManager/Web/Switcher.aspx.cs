/*
 * Saves the chosen file-list style in the MYSPACE_FILELIST_STYLE cookie and returns to
 * Default.aspx with the current SubPath.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using FSManager.Components;
using FSManager.Components.WebComponents;

namespace MSManager.Web
{
    public partial class Switcher : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //存储当前目录
            string CurrSubPath = Request.QueryString["SubPath"];
            //存储列表样式的Cookie名称，"1" 或 "2"
            const string cookiesNameOfStyle = "MYSPACE_FILELIST_STYLE";

            HttpCookie cookieFileListStyle = new HttpCookie(cookiesNameOfStyle);

            string filelistStyle = Request.QueryString["Style"];
            // Only "1" or "2" is stored; a missing, empty or other Style value becomes "1", so
            // Style=3 stores "1".
            if (!string.IsNullOrEmpty(filelistStyle))
            {
                if (filelistStyle != "1" && filelistStyle != "2")
                {
                    filelistStyle = "1";
                }
            }
            else
            {
                filelistStyle = "1";
            }

            cookieFileListStyle.Value = filelistStyle;
            // No expiry is set, so the cookie lasts only for the browser session.
            Response.Cookies.Add(cookieFileListStyle);

            Response.Redirect("Default.aspx?SubPath=" + Server.UrlEncode(CurrSubPath), true);
        }
    }
}
