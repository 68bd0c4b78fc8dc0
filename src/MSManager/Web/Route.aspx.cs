/*
 * Forwards straight to Default.aspx with the SubPath query value URL-encoded; the true argument
 * ends the response so nothing else on this page runs.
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
using FSManager.Components.Enums;

namespace MSManager.Web
{
    public partial class Route : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string subPath = Request.QueryString["SubPath"];
            Response.Redirect("Default.aspx?SubPath=" + Server.UrlEncode(subPath), true);
        }
    }
}
