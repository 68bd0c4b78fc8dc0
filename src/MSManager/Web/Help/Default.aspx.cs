/*
 * Shows the file-list help control that matches the user's list style. The MYSPACE_FILELIST_STYLE
 * cookie, which Switcher writes, selects Help_For_FileList1.ascx or Help_For_FileList2.ascx. The
 * chosen control gets the base page's user context and is then added to the page.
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
    public partial class Default : BasePage
    {
        public override bool LoadCommonStylesheets
        {
            get { return false; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //存储列表样式的Cookie名称，"1" 或 "2"
            const string cookiesNameOfStyle = "MYSPACE_FILELIST_STYLE";

            string filelistStyle = "1";//默认为列表样式：1
            HttpCookie cookieFileListStyle = Request.Cookies[cookiesNameOfStyle];

            // A missing cookie or any value other than exactly "2" falls back to "1", so only
            // those two control names can be built.
            if (cookieFileListStyle == null || cookieFileListStyle.Value != "2")
            {
                filelistStyle = "1";
            }
            else
            {
                filelistStyle = cookieFileListStyle.Value;
            }

            // The fields are set before Add because a control added during Load runs its own Load
            // at that moment and would otherwise see them unset.
            Control UCHelpforFilelist = Page.LoadControl("Help_For_FileList" + filelistStyle + ".ascx");
            ((BasePage_UserControl)UCHelpforFilelist).siteConfig = siteConfig;
            ((BasePage_UserControl)UCHelpforFilelist).userID = userID;
            ((BasePage_UserControl)UCHelpforFilelist).userSpaceWWWROOTDir = userSpaceWWWROOTDir;
            ((BasePage_UserControl)UCHelpforFilelist).spaceUsed = spaceUsed;
            ((BasePage_UserControl)UCHelpforFilelist).serverDomainToVisitUserSpace = serverDomainToVisitUserSpace;

            Page.Controls.Add(UCHelpforFilelist);
        }

    }
}
