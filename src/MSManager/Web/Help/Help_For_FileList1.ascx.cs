/*
 * Code-behind for the style "1" file-list help control; Page_Load does nothing, and Help/Default
 * sets its inherited user fields before adding it.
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

namespace MSManager.Web.Help
{
    public partial class Help_For_FileList1 : BasePage_UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
