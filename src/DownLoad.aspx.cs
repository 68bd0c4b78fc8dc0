/*
 * Sends one file from the user's space as a download attachment, using the path given in the
 * FsLink query value. The last path segment after any '/' or '\' becomes the suggested file name.
 * A link containing "../" or "..\" is refused with an alert. Otherwise the link is appended to
 * userSpaceWWWROOTDir and, if that file exists, its bytes are written raw to the response.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using FSManager.Components.Utility;
using FSManager.Components.WebComponents;

/// <summary>
/// 文件下载
/// </summary>
public class DownLoad : BasePage
{
	protected System.Web.UI.HtmlControls.HtmlForm form1;
	
	protected void Page_Load(object sender, System.EventArgs e)
	{
		// 在此处放置用户代码以初始化页面
		string fsLink = Request.QueryString["FsLink"];
		string fileName = string.Empty;


		if(fsLink.IndexOf("/") != -1) 
		{
			// Example: "docs/a/b.txt" gives a fileName of "b.txt".
			fileName = fsLink.Remove(0,fsLink.LastIndexOf("/") + 1);
		}
		else 
		{
			fileName = fsLink;
		}


		if(fileName.IndexOf("\\") != -1) 
		{
			fileName = fileName.Remove(0, fileName.LastIndexOf("\\") + 1);
		}

		if(fsLink.IndexOf("..\\") != -1 || fsLink.IndexOf("../") != -1)
		{
			JsHelper.Alert_Back("非法操作!");
			return;
		}

		// The link is prefixed with a backslash so it joins the root cleanly. For example,
		// "docs/a.txt" becomes "\docs/a.txt" before it is appended.
		if(!fsLink.StartsWith(@"\"))
		{
			fsLink = @"\" + fsLink;
		}
		string file = this.userSpaceWWWROOTDir + fsLink;

		if(File.Exists(file))
		{
			Response.Clear(); 
			Response.ContentType = "application/octet-stream";
			Response.ContentEncoding = System.Text.Encoding.UTF8;

			// The name is URL-path-encoded so that non-ASCII names survive in the header.
			Response.AppendHeader("Content-Disposition","attachment;filename=" + Server.UrlPathEncode(fileName)); 
            FileStream FS=File.OpenRead(file);   
            byte[] fb =new byte[FS.Length];   
            FS.Read(fb,0,(int)FS.Length);  
            FS.Close();   
            Response.BinaryWrite(fb);  
            // Response.End stops the page here, so nothing else is appended to the file bytes.
            Response.End();  
            return;
		}
		else
		{
			JsHelper.Alert_Back("该文件不存在或者已经被删除!");
		}
	}
}
