/*
 * The default page chooses a file-list user control from the MYSPACE_FILELIST_STYLE cookie and
 * copies the user context from this page into it. The cookie value must be letters and digits
 * only; otherwise style "1" is used. For example, "2" loads FileList2.ascx.
 */
using System;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;

using FSManager.Components;
using FSManager.Components.Config;
using FSManager.Components.Utility;
using FSManager.Components.WebComponents;
using FSManager.Controls;

namespace MSManager.Web
{
	public class Default : BasePage
	{
		/// <summary>
		/// Returns false so that this page does not add the common stylesheets; the loaded control
		/// is told to add them instead.
		/// </summary>
		public override bool LoadCommonStylesheets
		{
			get
			{
				return false;
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			string fileListStyle = "1";
			string cookieName =  "MYSPACE_FILELIST_STYLE";
			//从cookie中检索用户空间的文件列表显示方式
			HttpCookie myCook = Request.Cookies[cookieName]; 
			if(myCook==null || string.IsNullOrEmpty(myCook.Value) || !IsPlainStyleName(myCook.Value))
			{
				fileListStyle  = "1";
			}
			else
			{
				fileListStyle = myCook.Value;
			}
			// The cast below requires every FileList control to derive from BasePage_UserControl.
			// The control is created dynamically, so its fields must be copied explicitly from
			// this page's state.
			Control ctrl = this.Page.LoadControl("FileList" + fileListStyle + ".ascx");
			((BasePage_UserControl)ctrl).siteConfig = this.siteConfig;
			((BasePage_UserControl)ctrl).userID = this.userID;
			((BasePage_UserControl)ctrl).userSpaceHomeDir = this.userSpaceHomeDir;
			((BasePage_UserControl)ctrl).userSpaceWWWROOTDir = this.userSpaceWWWROOTDir;
			((BasePage_UserControl)ctrl).spaceUsed = this.spaceUsed;
			((BasePage_UserControl)ctrl).serverDomainToVisitUserSpace = this.serverDomainToVisitUserSpace;
			((BasePage_UserControl)ctrl).IsTestUser = this.IsTestUser;
			((BasePage_UserControl)ctrl).LoadCommonStylesheets = true;

			((BasePage_UserControl)ctrl).hasDiskQuota = this.hasDiskQuota;
			((BasePage_UserControl)ctrl).AuthenticationFlag = this.AuthenticationFlag;

			Page.Controls.Add(ctrl);



		}

		private static bool IsPlainStyleName(string value)
		{
			foreach(char c in value)
			{
				// Any character that is not a letter or digit, such as '.' or '/', rejects the
				// value, so the control name can only be "FileList" plus alphanumerics. An empty
				// string would pass, but the caller checks for it first.
				if(!char.IsLetterOrDigit(c))
				{
					return false;
				}
			}
			return true;
		}
	}
}
