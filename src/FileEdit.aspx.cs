/*
 * FileEdit lets the user edit a text file in their space online. Page_Load reads FilePath from the
 * query, rejects paths containing "./", "/.", ".\" or "\.", and normalizes separators to
 * backslashes. It then joins the path to userSpaceWWWROOTDir and works out the encoding: the
 * FileEncoding query value is used if present, otherwise the file's byte-order mark is checked. On
 * the first request it fills both encoding lists and loads the content. Saving writes the text
 * back in the chosen write encoding, asking for confirmation when the read and write encodings
 * differ. Save-as writes a new file beside the original.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FSManager.Components.Utility;
using FSManager.Components.WebComponents;

/// <summary>
/// 文件在线编辑页面
/// </summary>
public class FileEdit : BasePage
{
	private string filePath;
	private string fileEncodeing;
	private string phyFilePath;
	public string subPath;

	protected System.Web.UI.HtmlControls.HtmlForm Form1;

	protected FSManager.Controls.NavBar NavBar1;
	protected FSManager.Controls.CurrLocation CurrLocation1;
	protected System.Web.UI.WebControls.DropDownList ddlFileEncodingList;
	protected System.Web.UI.WebControls.CheckBox chkAutoWrap;
	protected System.Web.UI.WebControls.TextBox txtFileContent;
	protected System.Web.UI.WebControls.DropDownList ddlWriteFileEncodingList;
	protected System.Web.UI.WebControls.Button btnSave;
	protected System.Web.UI.WebControls.Panel panelConfirm;
	protected System.Web.UI.WebControls.Label lblConfirm;
	protected System.Web.UI.WebControls.Button btnConfirm;
	protected System.Web.UI.WebControls.Button btnCancel;
	protected System.Web.UI.WebControls.TextBox txtSaveAs;
	protected System.Web.UI.WebControls.Button btnSaveAs;
	protected System.Web.UI.WebControls.Label lblResult;

	protected void Page_Load(object sender, System.EventArgs e)
	{
		// 在此处放置用户代码以初始化页面

		filePath = Request.QueryString["FilePath"];
		if (String.IsNullOrEmpty(filePath))
		{
			JsHelper.Alert_Back("参数错误!");
			Response.End();
		}
		if (filePath.IndexOf("./") != -1 || filePath.IndexOf("/.") != -1 || filePath.IndexOf("\\.") != -1 || filePath.IndexOf(".\\") != -1)
		{
			JsHelper.Alert_Back("非法操作!");
			Response.End();
		}

		filePath = filePath.Replace("/", @"\");
		filePath = filePath.Replace(@"\\\", "\\");
		// These collapse the doubled separators that remain after '/' becomes '\'. For example,
		// "/dir//x.txt" becomes "\dir\x.txt".
		filePath = filePath.Replace(@"\\", "\\");

		this.CurrLocation1.InnerText = "文件管理/在线编辑文件" + filePath.Replace("\\", "/");
		
		// Keeps everything up to and including the last backslash, using forward slashes. For
		// example, "\dir\x.txt" gives "/dir/".
		subPath = filePath.Substring(0, filePath.LastIndexOf("\\")+1).Replace("\\", "/");
		
		string phyUserSpaceDir = this.userSpaceWWWROOTDir;
		if (!phyUserSpaceDir.EndsWith(@"\"))
		{
			phyUserSpaceDir += @"\";
		}
		phyFilePath = phyUserSpaceDir + filePath;

		fileEncodeing = Request.QueryString["FileEncoding"];
		if (String.IsNullOrEmpty(fileEncodeing))
		{
			using (System.IO.StreamReader sr = new StreamReader(phyFilePath, System.Text.Encoding.Default))
			{
				String line, strTmp=null;
				// The loop always stops after the first line, because strTmp then holds at least
				// "\r\n". Reading that first line is enough for the StreamReader to look for a
				// byte-order mark; if none is found, CurrentEncoding stays the system default.
				while ((line = sr.ReadLine()) != null)
				{
					strTmp = strTmp + line + "\r\n";
					if (strTmp.Length > 0)
						break;
				}
				fileEncodeing = sr.CurrentEncoding.BodyName;
			}
		}
		if (!this.Page.IsPostBack)
		{
			LoadAllEncodings();

			try
			{
				this.txtFileContent.Text = FSOperation.ReadFile(phyFilePath, fileEncodeing);
			}
			catch (Exception ex)
			{
				this.lblResult.Text = "读取文件失败... " + ex.Message;
				// Saving is disabled when the read failed, so an unread file is not overwritten
				// with empty content.
				this.btnSave.Enabled = false;//未读出的文件不能保存
			}
			
			try
			{
				this.ddlFileEncodingList.ClearSelection();
				// FindByValue returns null when the encoding name is not in the list; the
				// resulting exception is swallowed and nothing is selected.
				this.ddlFileEncodingList.Items.FindByValue(fileEncodeing).Selected = true; //选中文件的当前编码
			}
			catch
			{

			}

			try
			{
				this.ddlWriteFileEncodingList.ClearSelection();
				this.ddlWriteFileEncodingList.Items.FindByValue(fileEncodeing).Selected = true; //选中文件的当前编码
			}
			catch
			{

			}
		}
	}

	public void btnSave_Click(System.Object sender, System.EventArgs e)
	{
		//如果选择的编码和选择要写入的新编码不一样，则弹出确认写入新编码窗口
		if (this.ddlFileEncodingList.SelectedValue.ToLower() != this.ddlWriteFileEncodingList.SelectedValue.ToLower())
		{
			this.panelConfirm.Visible = true;
			return;
		}

		Save();
	}


	private void Save()
	{
		try
		{
			// After a successful save, the redirect reloads the page without FileEncoding, so the
			// encoding is detected again from the saved file.
			FSOperation.WriteFile(phyFilePath, this.txtFileContent.Text, this.ddlWriteFileEncodingList.SelectedValue);
			JsHelper.Alert_Redirect("已保存!", Request.CurrentExecutionFilePath + "?FilePath=" + Server.UrlEncode(filePath.Replace("\\", "/")));
		}
		catch (Exception ex)
		{
			this.lblResult.Text = "<span style='color:red;'>保存文件失败！ " + ex.Message + "</span>";
		}
	}

	public void btnSaveAs_Click(System.Object sender, System.EventArgs e)
	{
		try
		{
			string newFileName = this.txtSaveAs.Text.Trim();
			
			if(!SecurityHelper.IsValidFileName(newFileName))
			{
				JsHelper.Alert_Back("文件名中含有非法字符或文件名格式不正确!");
				Response.End();
			}
			if (newFileName.Length > 50)
			{
				JsHelper.Alert_Back("文件名过长!");
				Response.End();
			}
			// The new name replaces only the last segment of the physical path, so the copy stays
			// in the same folder as the original.
			phyFilePath = phyFilePath.Substring(0, phyFilePath.LastIndexOf(@"\") + 1) + newFileName;
			FSOperation.WriteFile(phyFilePath, this.txtFileContent.Text, this.ddlWriteFileEncodingList.SelectedValue);
			JsHelper.Alert_Redirect("另存成功！", "Route.aspx?SubPath=" + Server.UrlEncode(subPath));
		}
		catch (Exception ex)
		{
			this.lblResult.Text = "写入文件失败... " + ex.Message;
		}
	}

	public void chkAutoWrap_OnCheckedChanged(System.Object sender, System.EventArgs e)
	{
		if (this.chkAutoWrap.Checked)
			this.txtFileContent.Wrap = true;
		else
			this.txtFileContent.Wrap = false;
	}

	public void ddlFileEncodingList_OnSelectedIndexChanged(System.Object sender, System.EventArgs e)
	{
		// Passing true to Redirect ends the response, so the page reloads with the chosen encoding
		// in the query string and the file is reread with it.
		Response.Redirect(Request.CurrentExecutionFilePath + "?FilePath=" + Server.UrlEncode(filePath.Replace("\\", "/")) + "&FileEncoding=" +
			Server.UrlEncode(this.ddlFileEncodingList.SelectedValue), true);
		try
		{
			this.ddlWriteFileEncodingList.ClearSelection();
			this.ddlWriteFileEncodingList.Items.FindByValue(Request.QueryString["FileEncoding"]).Selected = true; //选中文件的当前编码
		}
		catch
		{

		}

	}

	public void btnConfirm_Click(System.Object sender, System.EventArgs e)
	{
		Save();
	}

	public void btnCancel_Click(System.Object sender, System.EventArgs e)
	{
		this.panelConfirm.Visible = false;
	}


	private void LoadAllEncodings()
	{
		//加载文件目录所有编码
		EncodingInfo[] oEncoding = Encoding.GetEncodings();
		ListItem li;
		foreach (EncodingInfo item in oEncoding)
		{
			li = new ListItem();
			li.Text = item.DisplayName;
			li.Value = item.Name;
			this.ddlFileEncodingList.Items.Add(li);
			// The same ListItem instance is added to both lists.
			this.ddlWriteFileEncodingList.Items.Add(li);
		}
	}
}
