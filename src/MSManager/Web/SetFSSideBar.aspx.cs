/*
 * Records in a cookie whether the file-system sidebar is open or closed, then redirects to the URL
 * given in the query string.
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
    public partial class SetFSSideBar : BasePage
    {
        public override bool LoadCommonStylesheets
        {
            get { return false; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string url = Request.QueryString["URL"];
            string switcher = Request.QueryString["act"];

            HttpCookie cookieSideBarState = new HttpCookie("MYSPACE_FSPANEL_SIDEBAR_FLAG");
            // Only "open" or "close" writes the cookie; any other act value leaves it as it was.
            // DateTime.MaxValue keeps the cookie from expiring.
            if (switcher == "open")
            {
                cookieSideBarState.Value = "opened";
                cookieSideBarState.Expires = DateTime.MaxValue;
                Response.Cookies.Add(cookieSideBarState);
            }

            if (switcher == "close")
            {
                cookieSideBarState.Value = "closed";
                cookieSideBarState.Expires = DateTime.MaxValue;
                Response.Cookies.Add(cookieSideBarState);
            }

            if (url == null || System.Text.RegularExpressions.Regex.IsMatch(url, @"^([/\\]{2}|[^/?#]*:)"))
            {
                url = "Default.aspx";//只转向本站内的地址
            }

            Response.Redirect(url, true);

        }
    }
}
