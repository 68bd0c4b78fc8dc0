/*
 * Serves a page that lists one folder under a root folder (userSpaceWWWROOTDir) and runs file
 * operations on it: browse, keyword search, copy, cut, paste, delete, create, rename, zip and
 * unzip. Page_Load reads SubPath from the query string, cleans it and joins it to the root to get
 * currPhyDir. It then either runs a CmdName command through ActProcess or, on a first request,
 * fills a DataTable from the folder and binds it to the DataList. Button handlers post the ticked
 * items as chkBox values plus fsName fields, and each path built from them is checked with
 * IsUnderRoot before use. Copy and Cut store an item table in Session that a later Paste reads,
 * and operations that add or remove content update the space-used and object-count figures through
 * inherited members.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using FSManager.Components;
using FSManager.Components.Enums;
using FSManager.Components.Model;
using FSManager.Components.Utility;
using FSManager.Controls;

namespace MSManager.Web
{
    /// <summary>
    /// ASP.NET builds a new instance for every request, so the fields below are recomputed in
    /// Page_Load each time; only the ViewState-backed properties carry values across postbacks.
    /// </summary>
    public class FileList2 : FSManager.Components.WebComponents.BasePage_UserControl
    {
        /// <summary>
        /// Physical root of the browsable tree, taken from userSpaceWWWROOTDir and forced to end
        /// with a backslash in Page_Load; IsUnderRoot and every source and destination path are
        /// built against it.
        /// </summary>
        private string rootPhyDir;
        /// <summary>
        /// Physical folder being shown: rootPhyDir plus the cleaned subPath with '/' turned into
        /// '\', e.g. root 'D:\s\wwwroot\' and subPath 'docs/img' give 'D:\s\wwwroot\docs\img'.
        /// </summary>
        private string currPhyDir;
        /// <summary>
        /// Base URL for redirects back to this page; it already carries the W and H query values,
        /// so callers append more parameters with '&amp;'.
        /// </summary>
        public string pageName;
        /// <summary>
        /// Empty for the root; a leading '/' given in the query string is kept here, and any dot
        /// pattern checked in Page_Load clears it.
        /// </summary>
        public string subPath;//子目录路径（相对于根目录的路径）
        /// <summary>
        /// Display text for the location: '根目录' for the root, otherwise subPath without one leading
        /// '/'.
        /// </summary>
        public string currPosition;
        /// <summary>
        /// Row count after binding; it becomes the filtered count when a keyword search applies,
        /// and stays 0 when the list is not built on this request.
        /// </summary>
        public int chkNum;

        #region.....

        /// <summary>
        /// One row per folder entry, created empty from the first table of a new FsEntity on each
        /// request and filled by ShowFileSystemList.
        /// </summary>
        private DataTable dtb;//文件体系数据源表
        //用于判断编辑文件格式的哈希表
        public System.Collections.Generic.Dictionary<string, string> editFileTypes;

        #endregion......

        #region 页面控件
        /// <summary>
        /// ASP.NET assigns these protected fields by matching their names to control IDs in the
        /// page markup, so a renamed field loses its control.
        /// </summary>
        protected HtmlHead Head1;
        protected Literal title;
        protected Literal copyright;
        protected HtmlForm aspnetform;
        protected FSOprSupport_2 FSOprSupport_21;
        protected FSOprSupport_2_ForKeyboardEvents FSOprSupport_2_ForKeyboardEvents1;
        protected ScriptManager ScriptManager1;
        protected NavBar NavBar1;
        protected CurrLocation CurrLocation1;
        protected ImageButton UpBtn;
        protected ImageButton RefreshBtn;
        protected ImageButton del;
        protected ImageButton cut;
        protected ImageButton copy;
        protected ImageButton pas;
        protected ImageButton upload;
        protected Label lblInfo;
        protected DataList myDataList;
        protected Label lblHidden;
        protected HtmlTable tbFileFooter;
        protected Label lblInfo2;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlFileTemplateList;
        protected TextBox txtFileName;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected Button btnCreateNewFile;
        protected ValidationSummary ValidationSummary1;
        protected UpdateProgress UpdateProgress1;
        protected UpdatePanel UpdatePanel2;
        protected TextBox txtNewDirName;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected RegularExpressionValidator revUserPwd;
        protected Button btnCreateNewDirectory;
        protected ValidationSummary ValidationSummary2;
        protected UpdateProgress UpdateProgress2;
        protected UpdatePanel UpdatePanel3;
        protected TextBox txtFSName;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected Button btnRenameFS;
        protected ValidationSummary ValidationSummary3;
        protected UpdateProgress UpdateProgress3;
        protected UpdatePanel UpdatePanel_For_Zip;
        protected TextBox txtZipFileName;
        protected RequiredFieldValidator RequiredFieldValidator4;
        protected Button btnZip;
        protected UpdateProgress UpdateProgress4;
        protected ValidationSummary ValidationSummary4;
        protected UpdatePanel UpdatePanel_For_Unzip;
        protected RadioButtonList rbnUnzipLocation;
        protected HtmlTableRow panel_dirListForUnzip;
        protected DropDownList ddlDirListForUnzip;
        protected Button btnUnzip;
        protected UpdateProgress UpdateProgress5;
        #endregion

        #region 属性
        /// <summary>
        /// 用户是否已通过验证
        /// </summary>
        public bool IsAuthenticated
        {
            // Kept in ViewState so the value survives postbacks of this page; the cast in the
            // getter needs the entry to exist, which Page_Load ensures by writing false on the
            // first request.
            get
            {
                return (bool)ViewState["IsAuthenticated"];
            }
            set
            {
                ViewState["IsAuthenticated"] = value;
            }
        }

        /// <summary>
        /// 是否有权限查看查选路径的文件
        /// </summary>
        public FileAccessFlag FileAccessFlag
        {
            get
            {
                // Same ViewState pattern as IsAuthenticated; it is written only in Page_Load's
                // first-request branch and read by ShowFsName to choose the link format.
                return (FileAccessFlag)ViewState["FileAccessFlag"];
            }
            set
            {
                ViewState["FileAccessFlag"] = value;
            }
        }


        #endregion

        #region 页面事件

        /// <summary>
        /// Display values for the two side-panel toggles; the defaults match the 'opened' cookie
        /// state, and Page_Load swaps them when the cookie says 'closed'.
        /// </summary>
        public string openSpacePanelDisplayPropertyValue = "none";
        public string closeSpacePanelDisplayPropertyValue = "block";

        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //显示每行多少个文件夹/文件
            HttpCookie myCookie = Request.Cookies["MYSPACE_CLIENTINFO_COOKIE"];
            // Screen size comes from the client-info cookie; a missing cookie or a non-numeric
            // value throws inside the try blocks and leaves the value at 0.
            int h = 0, w = 0;
            try { h = int.Parse(myCookie["SCREEN_H"]); }
            catch { }
            try { w = int.Parse(myCookie["SCREEN_W"]); }
            catch { }
            try
            {
                // The column count is chosen only when both values are known, e.g. w=1366 passes
                // the 1280 test and lands in the 1440 band, giving 8 columns; with either value at
                // 0 the DataList keeps its markup setting.
                if (w > 0 && h > 0)
                {
                    if (w <= 800)
                        myDataList.RepeatColumns = 4;
                    else if (w <= 1024)
                        myDataList.RepeatColumns = 5;
                    else if (w <= 1280)
                        myDataList.RepeatColumns = 6;
                    else if (w <= 1440)
                        myDataList.RepeatColumns = 8;
                    else
                        myDataList.RepeatColumns = 12;
                }
            }
            catch { myDataList.RepeatColumns = 5; }

            // Width and height travel in the page URL, e.g. 'path?W=1366&H=768', which is why
            // later redirects add '&SubPath=' rather than '?SubPath='.
            pageName = Request.CurrentExecutionFilePath + "?W=" + w.ToString() + "&H=" + h.ToString();

            rootPhyDir = userSpaceWWWROOTDir; //这里的WWWROOT目录是代替了相对当前网站PhyUserFilesDir的目录
            subPath = Request.QueryString["SubPath"]; //返回值当未传输参数时subPath为null

            // Null, empty, '/' and '\' all mean the root, so subPath becomes empty and later
            // string joins never see null.
            if (string.IsNullOrEmpty(subPath) || subPath == "/" || subPath == "\\")
            {
                subPath = string.Empty;
                currPosition = "根目录";
            }
            else
            {
                //如果输入了.或..则清空
                if (subPath.IndexOf("./") != -1 || subPath.IndexOf("/.") != -1 || subPath.IndexOf("\\.") != -1 || subPath.IndexOf(".\\") != -1 || subPath == "..")
                {
                    // Any dot pattern sends the user to the root instead of failing, e.g. 'a/../b'
                    // contains '/.' and is cleared; a folder name that starts with a dot, as in
                    // 'a/.cache', is cleared the same way.
                    subPath = string.Empty;
                }

                // Only the display text loses its leading '/', while subPath keeps it for URLs and
                // the clipboard paths.
                currPosition = subPath;
                if (currPosition.StartsWith("/")) currPosition = currPosition.Remove(0, 1);
            }

            // rootPhyDir must end with "\" before the sub path is appended.
            if (!rootPhyDir.EndsWith("\\")) rootPhyDir += "\\";
            // A working copy is converted so that subPath keeps its '/' form, e.g. '/docs/img'
            // becomes 'docs\img' here.
            string subPathtmp = subPath;
            if (subPathtmp.StartsWith("/")) subPathtmp = subPathtmp.Remove(0, 1);
            subPathtmp = subPathtmp.Replace("/", @"\");

            //当前目录的物理地址
            currPhyDir = rootPhyDir + subPathtmp;
            // Each request starts from an empty table built from the FsEntity schema, so rows
            // never pile up across postbacks.
            dtb = new FsEntity().Tables[0]; //文件体系数据源表
            // YouWantTo is 1 when a CmdName query value is present; that path runs the command and
            // skips building the list.
            int YouWantTo = 0;
            string para_CmdName = Request.QueryString["CmdName"]; //获取执行的命令
            string para_SubPath = subPath; //目标目录（已清理过的子路径）
            if (!string.IsNullOrEmpty(para_CmdName))
            {
                YouWantTo = 1;
                // When a command is given in the query string, subPath keeps the value cleaned
                // above, the one currPhyDir was built from.
                subPath = para_SubPath;
            }

            if (YouWantTo == 1)
            {
                // ActProcess usually ends the response by a redirect or Response.End; when it
                // returns normally, the button attributes below are still added.
                ActProcess(para_CmdName);

            }
            else if (Page.IsPostBack == false)
            {

                copyright.Text = "\n<!*********************************************";
                copyright.Text += "\n- 本程序由 示例工作室（http://www.studio.example）开发 - ";
                copyright.Text += "\n- Email：contact@studio.example                  - ";
                copyright.Text += "\n*******************************************-->";

                if (copyright.Visible == false)
                    throw new System.Exception("The value of this control's property 'visible' must be 'true'!");

                // First-request defaults for the ViewState properties; later postbacks read these
                // values back through the getters.
                IsAuthenticated = false;
                // Enum.Parse accepts the numeric string and yields the enum value 1; ShowFsName
                // compares the stored value with 启用网络访问.
                FileAccessFlag = (FileAccessFlag)Enum.Parse(typeof(FileAccessFlag), "1", true);


                // editFileTypes is assigned only here; ShowFsName passes it to the formatting
                // helpers, so on requests that skip this branch it is still null when read.
                editFileTypes = FSManager.Components.Helper.GetEditFileTypes();

                // Only a first request without CmdName binds the list in Page_Load; postbacks do
                // not rebind it here.
                ShowFileSystemList(currPhyDir);
            }

            #region 下面的两个对话框绑定相关控件
            // confirm returns false when the user cancels, which stops the delete button from
            // posting.
            del.Attributes.Add("onclick", "return confirm('确定要删除选中项吗，删除后将不可恢复！');");

            // Each toolbar image button drops focus as soon as it gets it.
            UpBtn.Attributes.Add("onfocus", "blur()");
            RefreshBtn.Attributes.Add("onfocus", "blur()");
            del.Attributes.Add("onfocus", "blur()");
            cut.Attributes.Add("onfocus", "blur()");
            copy.Attributes.Add("onfocus", "blur()");
            pas.Attributes.Add("onfocus", "blur()");
            upload.Attributes.Add("onfocus", "blur()");

            ddlFileTemplateList.Attributes.Add("onchange", "javascript:changeFileTemplate();");

            //添加浏览器打开时，相应获取焦点的对象和提交按钮(Src="txtFileName")不一致的情况下，会破坏提交堆栈，所以必须首先获取按钮单击事件焦点(Src="btnCreateNewFile")
            txtFileName.Attributes.Add("onkeydown", "if(event.keyCode==13){ document.getElementById('" + btnCreateNewFile.ClientID + "').focus(); }");
            txtNewDirName.Attributes.Add("onkeydown", "if(event.keyCode==13){ document.getElementById('" + btnCreateNewDirectory.ClientID + "').focus(); }");
            txtZipFileName.Attributes.Add("onkeydown", "if(event.keyCode==13){ document.getElementById('" + btnZip.ClientID + "').focus(); }");
            txtFSName.Attributes.Add("onkeydown", "if(event.keyCode==13){ document.getElementById('" + btnRenameFS.ClientID + "').focus(); }");

            #endregion

            // Only the values 'opened' and 'closed' change the panel display values; any other
            // value keeps the field defaults.
            HttpCookie cookieA = Request.Cookies["MYSPACE_FSPANEL_SIDEBAR_FLAG"];
            if (cookieA != null && !string.IsNullOrEmpty(cookieA.Value))
            {
                if (cookieA.Value == "opened")
                {
                    this.openSpacePanelDisplayPropertyValue = "none";
                    this.closeSpacePanelDisplayPropertyValue = "block";
                }
                if (cookieA.Value == "closed")
                {
                    this.openSpacePanelDisplayPropertyValue = "block";
                    this.closeSpacePanelDisplayPropertyValue = "none";
                }
            }

        }

        /// <summary>
        /// 显示文件集合信息
        /// </summary>
        /// <param name="phyDirPath">物理文件夹绝路径</param>
        private void ShowFileSystemList(string phyDirPath)
        {
            // An ArgumentException from a malformed path ends the response after the alert, so dir
            // is never used while null.
            DirectoryInfo dir = null;
            try
            {
                dir = new DirectoryInfo(phyDirPath);
            }
            catch (System.ArgumentException)
            {
                JsHelper.Alert_Back("路径中具有非法字符!");
                Response.End();
            }

            FileSystemInfo[] fsArray = null;
            try
            {
                // A missing folder writes a plain message and ends the response; other IO errors,
                // such as denied access, are not caught here.
                fsArray = dir.GetFileSystemInfos();
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                Response.Write("该路径不存在，请检查输入是否正确!");
                Response.End();
            }

            int dirCount = 0, fileCount = 0; //用于计算文件夹和文件的个数
            string fullPath;   //完整文件名
            string fsName;    //文件名称
            string fsLink;    //文件链接
            DataRow drow;    //表行记录

            //先创建物理路径下的所有目录信息，再创建文件信息
            foreach (FileSystemInfo fsi in fsArray)
            {
                fullPath = fsi.FullName;
                fsName = fsi.Name;
                // FsLink is the path relative to the root, e.g. full 'D:\s\wwwroot\docs\a.txt'
                // with root 'D:\s\wwwroot\' gives 'docs\a.txt'; the Replace is case-sensitive and
                // removes every occurrence of the root text.
                fsLink = fullPath.Replace(Path.GetFullPath(rootPhyDir), "");//文件链接
                drow = dtb.NewRow();

                // Rows are added in the order GetFileSystemInfos returns; folders get the enum
                // name 'Directory' as FsType and no FsSize value.
                if (fsi is DirectoryInfo)
                {
                    //创建目录信息到文件体系数据源表　　
                    DirectoryInfo temp_dir = (DirectoryInfo)fsi;
                    drow["FsName"] = fsName;
                    drow["FsNameNoFix"] = fsName;
                    drow["FsType"] = FsType.Directory.ToString();
                    drow["FsLink"] = fsLink;
                    drow["LastUpdate"] = temp_dir.LastWriteTime;
                    dirCount++;

                }
                else
                {
                    //创建文件信息到文件体系数据源表　　
                    FileInfo temp_file = (FileInfo)fsi;
                    string extension = temp_file.Extension;
                    // FsType holds the extension without its dot, e.g. '.txt' gives 'txt'; a file
                    // without an extension gets an empty FsType.
                    if (extension.StartsWith(".")) extension = extension.Remove(0, 1);

                    string tmpFsNameNoFix = fsName;
                    // The name is cut at the last dot, e.g. 'a.b.txt' gives 'a.b'; a name that
                    // starts with a dot, such as '.config', keeps its full text because IndexOf
                    // returns 0.
                    if (tmpFsNameNoFix.IndexOf(".") > 0) tmpFsNameNoFix = tmpFsNameNoFix.Substring(0, tmpFsNameNoFix.LastIndexOf("."));

                    drow["FsName"] = fsName;//包含命名扩展
                    drow["FsNameNoFix"] = tmpFsNameNoFix;
                    drow["FsType"] = extension;//文件类型后缀名
                    drow["FsLink"] = fsLink;
                    // Length is in bytes; the keyword search later matches FsNameNoFix, not
                    // FsName.
                    drow["FsSize"] = temp_file.Length;
                    drow["LastUpdate"] = temp_file.LastWriteTime;
                    fileCount++;
                }
                dtb.Rows.Add(drow);
            }

            //dataGrid绑定数据
            chkNum = dtb.Rows.Count;
            #region.....
            // An empty folder hides both counters, shows an upload link for the same subPath and
            // returns without binding, so the DataList shows no items.
            if (chkNum == 0)
            {
                lblInfo.Visible = false;
                lblInfo2.Visible = false;

                if (subPath == string.Empty)
                    lblHidden.Text = "<div class=\"noRecord\">您的空间内暂无任何文件. <br /><br /><a href='Upload.aspx?SubPath=" + Server.UrlEncode(subPath) + "' style='text-decoration:none;'>[点此上传文件]</a></div>";
                else
                    lblHidden.Text = "<div class=\"noRecord\">该文件夹下无文件. <br /><br /><a href='Upload.aspx?SubPath=" + Server.UrlEncode(subPath) + "' style='text-decoration:none;'>[点此上传文件]</a></div>";

                return;
            }
            else
            {
                lblInfo.Visible = true;
                // Both labels get the same counts; lblInfo2 is overwritten below when a search
                // applies.
                lblInfo.Text = "共 <b>" + dirCount + "</b> 文个件夹，<b>" + fileCount + "</b> 个文件";

                lblInfo2.Visible = true;
                lblInfo2.Text = "共 <b>" + dirCount + "</b> 文个件夹，<b>" + fileCount + "</b> 个文件";

                bool needRefresh = false;
                string strFilter = string.Empty;

                //当keywords不为空时，将datagrid绑定到过滤后的视图数据 
                string keywords = Request.QueryString["KeyWords"];
                // The search filters the rows already loaded through a DataView, so only the
                // current folder is searched, by the name without its extension.
                if (!(string.IsNullOrEmpty(keywords)))
                {
                    System.Text.StringBuilder safeKeywords = new System.Text.StringBuilder();
                    foreach (char c in keywords)
                    {
                        // Escaping for RowFilter LIKE syntax: a quote is doubled and wildcard or
                        // bracket characters are wrapped in brackets, e.g. "50%'s" becomes
                        // "50[%]''s" and the filter reads FsNameNoFix like '%50[%]''s%'.
                        if (c == '\'') safeKeywords.Append("''");
                        else if (c == '*' || c == '%' || c == '[' || c == ']') safeKeywords.Append('[').Append(c).Append(']');
                        else safeKeywords.Append(c);
                    }
                    strFilter = "FsNameNoFix like '%" + safeKeywords.ToString() + "%'";
                    needRefresh = true;
                }

                if (needRefresh)
                {
                    DataView dv = new DataView(dtb);//建立一个过滤后的数据视图
                    dv.RowFilter = strFilter;
                    myDataList.DataSource = dv;
                    myDataList.DataBind();
                    // chkNum switches to the filtered count, and lblInfo2 reports it in place of
                    // the folder totals.
                    chkNum = dv.Count;
                    lblInfo2.Text = "搜索完毕，共找到 " + dv.Count.ToString() + " 个相关结果";
                }
                else
                {
                    myDataList.DataSource = dtb;
                    myDataList.DataBind();
                }
            }
            #endregion
        }

        /// <summary>
        /// 用户操作处理
        /// </summary>
        public void Act(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Each toolbar ImageButton carries its command in CommandName, so one handler routes
            // them all through ActProcess, the same method Page_Load calls for a CmdName query
            // value.
            string cmdName = ((ImageButton)sender).CommandName;
            ActProcess(cmdName);
        }

        #endregion

        #region 统计磁盘文件及处理删除--剪切--复制--粘贴操作

        /// <summary>
        /// 处理删除--剪切--复制--粘贴操作
        /// </summary>
        /// <param name="cmdName"></param>
        private void ActProcess(string cmdName)
        {
            //返回上级
            if (cmdName == "ToPrevDirectory")
            {
                // Going up: the root and a single-level subPath such as 'docs' both redirect to
                // pageName with no SubPath, which shows the root.
                if (subPath == string.Empty)
                {
                    Response.Redirect(pageName, true);
                }
                else if (subPath.IndexOf("/") == -1)
                {
                    Response.Redirect(pageName, true);
                }
                else
                {
                    string temp_subPath = subPath;
                    if (subPath.EndsWith("/"))
                        temp_subPath = subPath.Substring(0, subPath.Length - 1);

                    // One trailing '/' is dropped before cutting at the last '/', e.g. 'a/b/c/'
                    // gives 'a/b'; for '/docs' the only '/' is at index 0, so the parent is the
                    // empty string.
                    string prevSubPath = temp_subPath.Substring(0, temp_subPath.LastIndexOf("/"));

                    // Redirect with true ends the response, so nothing after this block runs for
                    // this command.
                    Response.Redirect(pageName + "&SubPath=" + Server.UrlEncode(prevSubPath), true);
                }
            }

            //刷新
            if (cmdName == "Refresh")
            {
                // Refresh reloads the folder with a fresh GET, which also drops any keyword
                // search.
                Response.Redirect(pageName + "&SubPath=" + Server.UrlEncode(subPath), true);
            }

            //点击打开上传文件窗口（Upload.aspx）
            if (cmdName == "Upload")
            {
                // Response.Redirect without a second argument also ends the response.
                Response.Redirect("Upload.aspx?SubPath=" + Server.UrlEncode(subPath) + "&FListStyle=Style1");
            }

            #region 粘贴操作
            if (cmdName == "Paste")
            {
                // Paste needs both Session entries written by Copy or Cut; without either one the
                // request ends after the alert.
                if (Session["TmpDataTable"] == null || Session["Action"] == null)
                {
                    JsHelper.Alert_Back("剪切板中的数据不存在或已丢失，请重新复制文件!");
                    Response.End();
                }

                double totalDirLength = 0;     //文件夹文件总大小
                long noUsedVariableFileCount = 0;
                long FileCount = 0;      //文件个数
                bool pasteFailed = false;//粘贴失败时显示出错提示，不再转向

                // Clipboard rows carry FsType, FsName, FsPath (relative to the root, as subPath
                // plus '\' plus name) and FsSize in bytes as measured at copy time.
                string action = Session["Action"].ToString();
                DataTable dt = (DataTable)Session["TmpDataTable"];
                int n = dt.Rows.Count;
                // An empty clipboard table returns to Page_Load with no message and no redirect.
                if (n == 0) return;

                for (int i = 0; i < n; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string type = dr["FsType"].ToString();
                    string name = dr["FsName"].ToString();
                    string path = dr["FsPath"].ToString();
                    long size = Convert.ToInt64(dr["FsSize"]);

                    // totalDirLength sums the sizes recorded at copy time, not re-measured now;
                    // failed items are subtracted again in the catch blocks.
                    totalDirLength += size;

                    //文件夹
                    if (type == FsType.Directory.ToString())
                    {
                        // The stored path is relative to the root, and the extra separator is
                        // harmless once GetFullPath or the Windows API resolves the path, so the
                        // comparisons with destDir below resolve both paths first.
                        string sourceDir = rootPhyDir + "\\" + path;
                        // destDir places the item, under its original name, in the folder now
                        // shown; both paths are then checked against the root before any
                        // comparison.
                        string destDir = rootPhyDir + @"\" + subPath + @"\" + name;
                        sourceDir = sourceDir.Replace("/", @"\");
                        destDir = destDir.Replace("/", @"\");
                        if (!IsUnderRoot(sourceDir) || !IsUnderRoot(destDir))
                        {
                            JsHelper.Alert_Back("路径中具有非法字符!");
                            Response.End();
                        }
                        // Equal strings mean pasting into the folder the item came from: a copy
                        // gets the '复件 ' prefix, e.g. 'img' becomes '复件 img', while a move there
                        // is refused.
                        if (sourceDir == destDir)
                        {
                            if (action == "Copy")
                            {
                                destDir = rootPhyDir + @"\" + subPath + @"\" + "复件 " + name;
                            }
                            else
                            {
                                JsHelper.Alert_Back("无法操作：目标文件夹和源文件夹相同!");
                                Response.End();
                            }
                        }
                        else if (Path.GetFullPath(destDir).StartsWith(Path.GetFullPath(sourceDir) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                        {
                            // A destination inside the source is refused as well, e.g. source
                            // 'R\docs' and destination 'R\docs\sub\docs', which would put a folder
                            // inside itself.
                            JsHelper.Alert_Back("无法操作：目标文件夹和源文件夹相同!");
                            Response.End();
                        }

                        try
                        {
                            long fCount = 0;
                            long dLen = 0;
                            // The folder is measured before it is copied or moved; an exception
                            // from the measuring also lands in the catch, and the two counts feed
                            // the added-object totals below.
                            Helper.GetTotalFileLength(sourceDir, ref fCount, ref dLen);
                            if (action == "Copy")
                                FSOperation.CopyFs(type, sourceDir, destDir);
                            else
                                FSOperation.MoveFs(type, sourceDir, destDir);

                            // Counts are added only after the operation succeeds, so a failed item
                            // adds nothing.
                            FileCount += dLen;
                            noUsedVariableFileCount += fCount;
                        }
                        catch (Exception err)
                        {
                            totalDirLength -= size;//未粘贴的项不计入
                            JsHelper.Alert_Back("服务器忙，操作失败，请稍后再试！");
                            // The first failure stops the loop. Items already processed stay
                            // pasted and, for a copy, are added to the space totals below.
                            pasteFailed = true;
                            break;
                        }
                    }
                    //文件
                    else
                    {
                        // Files follow the same source and destination rules as folders, except
                        // that '/' is not converted and there is no nesting check.
                        string sourcefile = rootPhyDir + "\\" + path;
                        string destfile = rootPhyDir + @"\" + subPath + @"\" + name;
                        if (!IsUnderRoot(sourcefile) || !IsUnderRoot(destfile))
                        {
                            JsHelper.Alert_Back("路径中具有非法字符!");
                            Response.End();
                        }

                        // Copying a file onto itself gives '复件 ' plus the name, e.g. 'a.txt'
                        // becomes '复件 a.txt'; a move onto itself is refused.
                        if (sourcefile == destfile)
                        {
                            if (action == "Copy")
                            {
                                destfile = rootPhyDir + @"\" + subPath + @"\" + "复件 " + name;
                            }
                            else
                            {
                                JsHelper.Alert_Back("无法移动：目标文件名和源文件名相同!");
                                Response.End();
                            }
                        }

                        try
                        {
                            if (action == "Copy")
                                FSOperation.CopyFs(type, sourcefile, destfile);
                            else
                                FSOperation.MoveFs(type, sourcefile, destfile);
                        }
                        catch (Exception err)
                        {
                            totalDirLength -= size;//未粘贴的项不计入
                            JsHelper.Alert_Back("服务器忙，操作失败，请稍后再试！");
                            pasteFailed = true;
                            break;
                        }
                        // A pasted file adds one to each of the two counts passed to
                        // RefreshFSObjCountInfoForAdded.
                        FileCount++;
                        noUsedVariableFileCount++;
                    }

                }

                //如果是复制操作，马上重新加载文件统计信息
                if (action == "Copy")
                {
                    // Only a copy adds to used space, because a move keeps the same bytes inside
                    // the root; the sum is clamped at 0 before it is stored and sent to the cookie
                    // refresh.
                    double newSpaceUsed = spaceUsed + (double)totalDirLength;
                    if (newSpaceUsed < 0) newSpaceUsed = 0;
                    spaceUsed = newSpaceUsed;
                    RefreshSpaceUsedCookie(newSpaceUsed);

                    RefreshFSObjCountInfoForAdded(noUsedVariableFileCount, FileCount);
                }
                // After a failure the alert already written stays as the response; only a full
                // success redirects to the reloaded list. The clipboard is not cleared in either
                // case.
                if (pasteFailed)
                {
                    Response.End();
                }

                //刷新浏览列表
                Response.Redirect(pageName + "&SubPath=" + Server.UrlEncode(subPath), true);



            }
            #endregion


            #region 非粘贴操作--复制操作--剪切操作
            //未排异情况下，点击全选checkbox后“提交”，chkBox为null
            if (string.IsNullOrEmpty(Request["chkBox"]))
            {
                // With no ticked item the request ends with an alert; this check runs for Copy,
                // Cut, Delete and any other command that reaches this point.
                JsHelper.Alert_Back("请选择要操作的项!");
                Response.End();
            }

            // Each chkBox value starts with a row index before the first '|' and has the type as
            // its second part; the index selects the matching fsName form field.
            string chks = Request.Form["chkBox"];
            string[] arr_chks = chks.Split(',');//长这样的数组--0|文本类型|文件总长度

            #region 复制操作(Store_chkBox)--剪切操作(Clip_chkBox)
            if (cmdName == "Copy" || cmdName == "Cut")
            {
                if (cmdName == "Copy")
                {
                    // Only Copy is blocked while the space statistics are unavailable or the
                    // object count is too high; Cut skips these checks.
                    if (SpaceStaticError == true)
                    {
                        JsHelper.Alert_Back("空间信息统计失败，该操作暂时无法使用！");
                        Response.End();
                    }

                    // This branch returns instead of ending the response, so Page_Load carries on
                    // after the alert.
                    if (FSObjIsTooMuch == true)
                    {
                        JsHelper.Alert_Back("您的空间内的文件（夹）过多，该功能暂时无法使用，请删除一些文件（夹）后重试！");
                        return;
                    }
                }

                if (arr_chks.Length == 0)
                {
                    JsHelper.Alert_Back("请选择要操作的项!");
                    Response.End();
                }

                // Paste reads this table by column name, so the columns created here and the reads
                // in Paste must stay in step.
                DataTable dt = new DataTable();//创建一个固定结构表
                DataColumnCollection dcc = dt.Columns;
                dcc.Add("FsType", Type.GetType("System.String"));
                dcc.Add("FsName", Type.GetType("System.String"));
                dcc.Add("FsPath", Type.GetType("System.String"));
                dcc.Add("FsSize", Type.GetType("System.Int64"));


                for (int i = 0; i < arr_chks.Length; i++)
                {
                    string[] s = arr_chks[i].Split(new char[] { '|' });
                    string type = s[1];
                    // The item name is not in chkBox itself but in a separate field keyed by the
                    // row index, e.g. index '3' reads fsName3.
                    string name = Request.Form["fsName" + (string)s[0]];

                    // Each name is checked against the root before anything is measured; one
                    // failing item ends the whole request.
                    if (!IsUnderRoot(currPhyDir + "\\" + name))
                    {
                        JsHelper.Alert_Back("路径中具有非法字符!");
                        Response.End();
                    }

                    DataRow dr = dt.NewRow();
                    dr["FsType"] = type;
                    dr["FsName"] = name;
                    // FsPath is relative to the root because Paste joins it after rootPhyDir.
                    dr["FsPath"] = subPath + @"\" + name;

                    // The type comparison ignores case; a file is measured with GetFileLength, a
                    // folder by summing its contents, and a failure while summing ends the
                    // request.
                    if (type.ToUpper() != FsType.Directory.ToString().ToUpper())
                    {
                        long fLen = Helper.GetFileLength(currPhyDir + "\\" + name);//文件总长度
                        dr["FsSize"] = fLen;
                    }
                    else
                    {
                        try
                        {
                            string file_dir = currPhyDir + "\\" + name;
                            double panelTotalLen = Helper.GetTotalFileLength(file_dir);//文件夹文件总长度
                            dr["FsSize"] = panelTotalLen;
                        }
                        catch
                        {
                            JsHelper.Alert_Back("服务器忙，操作失败，请稍后再试！");
                            Response.End();
                        }
                    }

                    dt.Rows.Add(dr);
                }

                // The 100-item limit is checked after every item was measured; going over it
                // returns without touching Session, so an earlier clipboard stays in place.
                if (dt.Rows.Count > 0)
                {
                    //批量操作的文件或文件夹个数不能超过100个
                    if (dt.Rows.Count > 100)
                    {
                        JsHelper.Alert_Back("每次复制/剪切的文件（夹）数量不能超过100个.");
                        return;
                    }

                    //创建一个DataTable视图，并将输入的数据存放在临时变量Session实现临时数据文件存储
                    Session["TmpDataTable"] = dt;
                    // Action tells Paste whether to copy or move; a new Copy or Cut replaces the
                    // whole clipboard.
                    Session["Action"] = cmdName;
                }

                // Cut and Copy show the same alert text; the redirect reloads the folder.
                JsHelper.Alert_Redirect("已复制到剪切板！", pageName + "&SubPath=" + Server.UrlEncode(subPath));
                return;
            }
            #endregion

            #region 删除操作(Delete_chkBox)
            if (cmdName == "Delete")
            {
                // Delete needs usable space statistics; the totals update after the loop also
                // checks them.
                if (SpaceStaticError == true)
                {
                    JsHelper.Alert_Back("空间信息统计失败，该操作暂时无法使用！");
                    Response.End();
                }

                if (arr_chks.Length == 0)
                {
                    JsHelper.Alert_Back("请选择要操作的项!");
                    Response.End();
                }

                // Running totals of what was removed, used after the loop to reduce the space and
                // object counts.
                double delTotalLen = 0;    //要删除的文件或文件夹的总大小
                long delFSObjNum = 0;   //要删除的文件或文件夹的数量
                long delFNum = 0;       //要删除的文件数量
                bool deleteFailed = false;//删除失败时显示出错提示，不再转向

                for (int i = 0; i < arr_chks.Length; i++)
                {
                    string[] s = arr_chks[i].Split(new char[] { '|' });
                    string type = s[1];
                    string name = Request.Form["fsName" + (string)s[0]];
                    string file_dir = currPhyDir + "\\" + name;
                    if (!IsUnderRoot(file_dir))
                    {
                        JsHelper.Alert_Back("路径中具有非法字符!");
                        Response.End();
                    }

                    // Totals are saved per item so a failed delete can be rolled back to the state
                    // before that item, e.g. a 2048-byte file that fails to delete leaves
                    // delTotalLen where it was.
                    double delTotalLenBefore = delTotalLen;
                    long delFSObjNumBefore = delFSObjNum, delFNumBefore = delFNum;
                    //删除的时候统计文件和文件夹的数量及总大小
                    //文件：当前文件大小，当前文件数目，当前文件和文件夹数目都增加1
                    if (type.ToUpper() != FsType.Directory.ToString().ToUpper())
                    {
                        long fLen = Helper.GetFileLength(file_dir);//文件总长度
                        delTotalLen += fLen;
                        delFNum++;
                        delFSObjNum++;
                    }
                    //文件夹：方法中会自动统计文件大小，当前文件数目，当前文件夹数目并返回文件总大小，最后文件和文件夹总数均增加1
                    else
                    {
                        try
                        {
                            long temp_fileNum = 0, temp_dirNum = 0;

                            // Folder measurement returns the byte total and fills two counts, the
                            // second of which goes to delFNum and the first to delFSObjNum; the
                            // folder itself adds one more object. A measuring error is swallowed,
                            // so the folder counts as 0 bytes.
                            double panelTotalLen = Helper.GetTotalFileLength(file_dir, ref temp_fileNum, ref temp_dirNum);
                            delTotalLen += panelTotalLen;
                            delFNum += temp_dirNum;
                            delFSObjNum += temp_fileNum;

                            delFSObjNum++;
                        }
                        catch { }
                    }

                    // Deletion is attempted even when the size count above failed. A failed delete
                    // is left out of the totals, and the loop carries on with the next item.
                    try
                    {
                        FSOperation.DeleteFs(type, file_dir);//前者用以判断是文件还是文件夹，后者用以完全限定文件或文件夹路径
                    }
                    catch (Exception err)
                    {
                        // Each failed item writes its own alert, so several failures give several
                        // alerts in one response.
                        delTotalLen = delTotalLenBefore;
                        delFSObjNum = delFSObjNumBefore;
                        delFNum = delFNumBefore;
                        JsHelper.Alert_Back("服务器忙，操作失败，请稍后再试！");
                        deleteFailed = true;
                    }

                }

                // Totals are applied only when the statistics are usable; used space is clamped at
                // 0, e.g. 100 used minus 150 deleted stores 0.
                if (FSObjIsTooMuch == false && SpaceStaticError == false)
                {
                    double newSpaceUsed = spaceUsed - delTotalLen;
                    if (newSpaceUsed < 0) newSpaceUsed = 0;
                    spaceUsed = newSpaceUsed;

                    RefreshSpaceUsedCookie(newSpaceUsed);

                    RefreshFSObjCountInfoForDelete(delFSObjNum, delFNum);
                }
                // Any failed delete leaves the alerts as the response; otherwise the list is
                // reloaded by redirect.
                if (deleteFailed)
                {
                    Response.End();
                }

                Response.Redirect(pageName + "&SubPath=" + Server.UrlEncode(subPath), true);
            }
            #endregion
            #endregion

        }

        #endregion

        #region 文件压缩和文件解压
        #region 文件压缩
        /// <summary>
        /// 文件压缩，对panel_createzip控件中的按钮btnZip的使用
        /// </summary>
        public void btnZip_Click(object sender, System.EventArgs e)
        {
            // radio_zipType must be posted with the form, since ToLower throws on a missing value
            // before any check runs; the lowered value picks the branch in Zip.
            string zipType = Request.Form["radio_zipType"].ToLower();

            // Both checks run before any file is read, and their messages are shown through the
            // zip panel's UpdatePanel instead of ending the response.
            if (SpaceStaticError == true)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "空间信息统计失败，该操作暂时无法使用！");
                return;
            }

            if (FSObjIsTooMuch == true)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "您的空间内的文件（夹）过多，该功能暂时无法使用，请删除一些文件（夹）后重试！");
                return;
            }

            Zip(zipType);
        }
        #endregion

        #region 压缩文件，zip类型使用
        /// <summary>
        /// 压缩文件，zip类型使用C#语言实现，rar类型使用WinRar实现
        /// <param name="zipType">压缩文件的类型，值为zip或rar</param>
        /// </summary>
        public void Zip(string zipType)
        {
            // Same pairing of chkBox indexes and fsName fields as in ActProcess; an empty
            // selection only alerts.
            if (string.IsNullOrEmpty(Request["chkBox"])) //未排异情况下，点击全选checkbox后“提交”，chkBox为null
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "请选择要操作的项!");
                return;
            }
            #region 获取统计文件的总大小
            string chks = Request.Form["chkBox"];
            string[] arr_chks = chks.Split(',');//长这样的数组--0|文本类型|文件总长度[如果不是文件夹的话]

            // At most 20 items per archive, checked before anything is measured.
            if (arr_chks.Length > 20)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "每次最多只能压缩20个文件/文件夹!");
                return;
            }


            // Sizes add up in bytes; a folder whose measurement throws counts as 0, and a name
            // outside the root stops the whole operation.
            double zipTotalLen = 0;//要压缩的文件或文件夹的总大小
            for (int i = 0; i < arr_chks.Length; i++)
            {
                string[] s = arr_chks[i].Split(new char[] { '|' });
                string type = s[1];
                string name = Request.Form["fsName" + (string)s[0]];
                string file_dir = currPhyDir + "\\" + name;
                if (!IsUnderRoot(file_dir))
                {
                    AjaxJsHelper.Alert(UpdatePanel_For_Zip, "路径中具有非法字符!");
                    return;
                }
                if (type.ToUpper() != FsType.Directory.ToString().ToUpper())
                {
                    long fLen = Helper.GetFileLength(file_dir);//文件总长度
                    zipTotalLen += fLen;
                }
                else
                {
                    try
                    {
                        double panelTotalLen = Helper.GetTotalFileLength(file_dir);//文件夹文件总长度
                        zipTotalLen += panelTotalLen;
                    }
                    catch { }
                }
            }

            //压缩文件大小不能大于50M
            long maxFileSize = Convert.ToInt64(50 * 1024 * 1024);
            // The limit is 50 * 1024 * 1024 = 52,428,800 bytes of source data, a product that fits
            // in int before the conversion.
            if (zipTotalLen > maxFileSize)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "由于在线压缩比较耗费服务器资源，所以每次要压缩文件的总大小不能超过50M.");
                return;
            }
            #endregion

            //获取文件名
            string zipFileName = txtZipFileName.Text.Trim() + "." + zipType;

            // The archive name is the trimmed text plus the chosen type, e.g. 'backup' and 'zip'
            // give 'backup.zip'; it must resolve under the root, and an existing file of that name
            // blocks the operation.
            if (!IsUnderRoot(currPhyDir + "\\" + zipFileName))
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "路径中具有非法字符!");
                return;
            }

            //检测文件是否已经存在
            if (System.IO.File.Exists(currPhyDir + "\\" + zipFileName))
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "文件" + zipFileName + "已经存在，请换个一名称！");
                return;
            }

            // sCurrPhyDir ends with '\' so names can be appended directly in both branches.
            string sCurrPhyDir = currPhyDir;//当前物理路径，用于文件压缩或解压的路径定位
            if (!sCurrPhyDir.EndsWith("\\"))
            {
                sCurrPhyDir += "\\";
            }

            //压缩操作
            #region wimrar.exe压缩处理
            if (zipType == "rar")
            {
                // Each item becomes a quoted absolute path with quote characters stripped from its
                // name, so a name cannot end the quoting early; the leading space is cut after the
                // loop, giving e.g. '"R\docs\a.txt" "R\docs\img"'.
                string zipStrs = string.Empty;
                for (int i = 0; i < arr_chks.Length; i++)
                {
                    string[] s = arr_chks[i].Split(new char[] { '|' });
                    string type = s[1];
                    string name = Request.Form["fsName" + (string)s[0]];

                    zipStrs += " \"" + sCurrPhyDir + name.Replace("\"", string.Empty) + "\"";
                }
                if (zipStrs.Length > 0) zipStrs = zipStrs.Remove(0, 1);
                try
                {
                    //下面，使用注册表获取WinRaR安装目录 
                    //下面的 ClassesRoot.OpenSubKey将根目录定位到名称为“HKEY_CLASSES_ROOT”，使用OpenSubKey方法来打开这个子键
                    Microsoft.Win32.RegistryKey setup = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Applications\\WinRAR.exe\\Shell\\Open\\Command");
                    // The archiver's path is read from its shell open command in the registry; a
                    // missing key leaves setup null, and the resulting exception reaches the
                    // catch, which reports failure.
                    Object setupPath = setup.GetValue("");//获取该子键的全径
                    string setup_Path = setupPath.ToString();
                    setup.Close();
                    //Command参数的结果为：　 "d:\Program Files\WinRAR\WinRAR.exe" "%1"，我们使用下面的语句可以获取它的值：
                    //setupPath.Substring(1,setupPath.Length-7)；　　WinRAR.exe执行程序所在的目录
                    setup_Path = setup_Path.Substring(1, setup_Path.Length - 7);//除去前面的一个“＂，和后面的６个字符得到执行程序的目录
                    // The 'a' command adds the listed items to the archive at its absolute path,
                    // and '-r' recurses into folders.
                    string cmdStr = " a    \"" + sCurrPhyDir + zipFileName.Replace("\"", string.Empty) + "\" " + zipStrs + " -r";

                    System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo();
                    p.FileName = setup_Path;//设置执行WinRaR.exe
                    p.Arguments = cmdStr; //设置参数
                    p.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;//隐藏 winrar运行窗口
                    // The working directory is the folder being viewed, resolved to a full path.
                    p.WorkingDirectory = Path.GetFullPath(sCurrPhyDir);
                    //创建一个进程、并附加到服务器的winrar来运行命令开始工作，执行压缩任务，这个过程是非常消耗资源的，特别是一些大文件、大目录
                    System.Diagnostics.Process proc = new System.Diagnostics.Process();
                    proc.StartInfo = p;
                    // The process runs hidden, and WaitForArchiver holds this request until it is
                    // done, so the recount below sees the finished archive.
                    proc.Start();
                    //下面两语句的作用是让在proc进程完比如文件压缩完毕后才执行下面的alert弹出压缩成功的提示语句，如果没有文件压缩操作，是不会执行后面的等待处理的
                    Helper.WaitForArchiver(proc);//超时则结束WinRAR
                    proc.Close();

                    // Used space and counts are recounted from disk, because the archive's size is
                    // only known once it exists.
                    ReloadSpaceUsed();

                    AjaxJsHelper.Alert_Redirect(UpdatePanel_For_Zip, "压缩完成！", pageName + "&SubPath=" + Server.UrlEncode(subPath));//执行完成后重定向刷新浏览文件列表
                }
                catch (Exception err)
                {
                    AjaxJsHelper.Alert(UpdatePanel_For_Zip, "压缩失败！");
                }
            }
            #endregion

            #region Zip文件处理--通过调用SharpZipLib提供的类方法
            // A zipType other than 'rar' or 'zip' passes both branches and leaves no archive and
            // no message.
            if (zipType == "zip")
            {
                string zipStr = string.Empty;
                for (int i = 0; i < arr_chks.Length; i++)
                {
                    string[] s = arr_chks[i].Split(new char[] { '|' });
                    string type = s[1];
                    string name = Request.Form["fsName" + (string)s[0]];

                    // The string passed to ZipFile lists each item name followed by '|', then the
                    // archive name last, e.g. 'a.txt|img|backup.zip'.
                    zipStr += name + "|";
                }
                if (!zipStr.EndsWith("|"))
                {
                    zipStr += "|";
                }
                zipStr += zipFileName;
                try
                {
                    // A failure here ends the response through Response.End after the alert,
                    // unlike the rar branch, which alerts through the UpdatePanel.
                    Zip zp = new Zip();
                    zp.ServerDir = sCurrPhyDir;
                    zp.ZipFile(zipStr);
                }
                catch (Exception err)
                {
                    JsHelper.Alert_Back("在线压缩失败，可能是由于文件过大或zip文件的版本问题！");
                    Response.End();
                }

                ReloadSpaceUsed();

                AjaxJsHelper.Alert_Redirect(UpdatePanel_For_Zip, "压缩完成！", pageName + "&SubPath=" + Server.UrlEncode(subPath));
            }
            #endregion
        }
        #endregion
        #endregion

        #region 文件解压缩--解压RAR文件采用winrar执行解压压缩文件，解压zip文件采用SharpZipLib类提供的方法来执行
        /// <summary>
        /// 文件解压缩，对panel_unzip控件中的按钮btnUnzip的使用
        /// </summary>
        public void btnUnzip_Click(object sender, System.EventArgs e)
        {
            // Same checks as btnZip_Click, with messages in the unzip panel, before Unzip runs.
            if (SpaceStaticError == true)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "空间信息统计失败，该操作暂时无法使用！");
                return;
            }

            if (FSObjIsTooMuch == true)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "您的空间内的文件（夹）过多，该功能暂时无法使用，请删除一些文件（夹）后重试！");
                return;
            }

            Unzip();
        }

        /// <summary>
        /// Extracts one selected archive, chosen by its extension, into a folder named after it, in
        /// either the current folder or a folder picked from ddlDirListForUnzip.
        /// </summary>
        public void Unzip()
        {
            if (string.IsNullOrEmpty(Request["chkBox"]))//未排异情况下，点击全选checkbox后“提交”，chkBox为null
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "请选择要操作的项!");
                return;
            }

            #region 获取文件的总大小
            string chks = Request.Form["chkBox"];
            string[] arr_chks = chks.Split(',');//长这样的数组--0|文本类型|文件总长度

            // Exactly one selection is accepted; arr_chks has at least one element here because
            // chkBox is not empty.
            if (arr_chks.Length > 1)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "每次只能解压一个文件！");
                return;
            }

            string[] s = arr_chks[0].Split(new char[] { '|' });
            string type = s[1];
            // The name comes from the fsName field keyed by the row index, as in Zip.
            string name = Request.Form["fsName" + (string)s[0]];
            // The limit is applied to the archive's size on the server, not to the size of
            // the extracted content.
            long unZipTotalLen = Helper.GetFileLength(currPhyDir + "\\" + name);

            string unzipType = string.Empty;
            // A name without a dot is refused; otherwise the type is the text after the last dot,
            // lowercased, e.g. 'Photos.v2.ZIP' gives 'zip'.
            if (name.IndexOf(".") == -1)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "要解压的文件既不是zip格式也不是rar格式！");
                return;
            }
            unzipType = name.Remove(0, name.LastIndexOf(".") + 1).ToLower();
            if (unzipType != "zip" && unzipType != "rar")
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "要解压的文件既不是zip格式也不是rar格式！");
                return;
            }

            //压缩文件大小不能大于50M
            long maxFileSize = Convert.ToInt64(50 * 1024 * 1024);
            // Same 52,428,800-byte limit as Zip; this alert is attached to the dropdown rather
            // than to the UpdatePanel.
            if (unZipTotalLen > maxFileSize)
            {
                AjaxJsHelper.Alert(ddlDirListForUnzip, "由于在线解压比较耗费服务器资源，所以每次要解压的文件大小不能超过50M.");
                return;
            }
            #endregion

            string sCurrPhyDir = currPhyDir; //当前路径
            if (!sCurrPhyDir.EndsWith("\\"))
            {
                sCurrPhyDir += "\\";
            }

            string unzipLocation = string.Empty;
            // 'other' takes the dropdown value, a full physical path filled in by LoadAllDirs; any
            // other choice extracts into the current folder.
            if (rbnUnzipLocation.SelectedValue == "other")
            {
                unzipLocation = ddlDirListForUnzip.SelectedValue;//目标路径
            }
            else
            {
                unzipLocation = sCurrPhyDir;//当前路径
            }
            if (!unzipLocation.EndsWith("\\"))
            {
                unzipLocation += "\\";
            }

            string filetitle = string.Empty;//获取文件名(不包括扩展名)
            if (name.IndexOf(".") != -1)
            {
                // filetitle names the output folder, e.g. 'photos.zip' gives 'photos', so a zip
                // extracts to unzipLocation plus 'photos'.
                filetitle = name.Substring(0, name.LastIndexOf("."));
            }
            else
            {
                filetitle = name;
            }

            // Both the archive and the output folder must resolve under the root, which also
            // covers a dropdown path through the output folder.
            if (!IsUnderRoot(sCurrPhyDir + name) || !IsUnderRoot(unzipLocation + filetitle))
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "路径中具有非法字符!");
                return;
            }

            #region 解压zip文件
            if (unzipType == "zip")
            {
                try
                {
                    string _basePath = unzipLocation + filetitle;//采用zip解压到的路径

                    Zip z = new Zip();	//引用FSManager.Components.Zip类
                    z.ServerDir = sCurrPhyDir;//参照当前路径
                    z.UnZipFile(name, _basePath, "", "");
                }
                catch (Exception err)
                {
                    AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "解压失败，可能是由于文件过大或zip文件的版本问题！！");
                    return;
                }

                ReloadSpaceUsed();
                AjaxJsHelper.Alert_Redirect(UpdatePanel_For_Unzip, "解压完成！", pageName + "&SubPath=" + Server.UrlEncode(subPath));
                return;
            }
            #endregion

            #region 解压rar文件

            // rar archives whose name holds a space are refused before anything is created.
            if (name.IndexOf(" ") != -1)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "要解压的rar文件名中含有空格，请重名文件以去掉空格，然后再试！");
                return;
            }

            // Extraction goes first to a sibling folder with '(1)' appended, e.g. 'photos(1)\',
            // and only the final 'photos\' must not exist yet.
            string _basePath2 = unzipLocation + filetitle + "(1)\\";
            string _dstPath = unzipLocation + filetitle + "\\";

            if (Directory.Exists(_dstPath))
            {
                // A single quote in the folder name is shown as a full-width quote in the message.
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "文件夹[ " + filetitle.Replace("'", "’") + " ]已经存在，请解压到其它目录！");
                return;
            }

            if (unzipType == "rar")
            {
                try
                {
                    // An existing temporary folder is reused.
                    if (!Directory.Exists(_basePath2))
                        Directory.CreateDirectory(_basePath2);


                    //下面，使用注册表获取WinRaR安装目录 
                    //下面的 ClassesRoot.OpenSubKey将根目录定位到名称为“HKEY_CLASSES_ROOT”，使用OpenSubKey方法来打开这个子键
                    Microsoft.Win32.RegistryKey setup = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Applications\\WinRAR.exe\\Shell\\Open\\Command");
                    Object setupPath = setup.GetValue("");//获取该子键的全径
                    string setup_Path = setupPath.ToString();
                    setup.Close();
                    //Command参数的结果为：　 "d:\Program Files\WinRAR\WinRAR.exe" "%1"，我们使用下面的语句可以获取它的值：
                    //setupPath.Substring(1,setupPath.Length-7)；　　WinRAR.exe执行程序所在的目录
                    setup_Path = setup_Path.Substring(1, setup_Path.Length - 7);//除去前面的一个“＂，和后面的６个字符得到执行程序的目录
                    // 'X' extracts with the stored paths into the temporary folder, and '-y'
                    // answers yes to the archiver's prompts.
                    string cmdStr = "X \"" + sCurrPhyDir + name.Replace("\"", string.Empty) + "\" \"" + _basePath2 + "\\\"   -y";

                    System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo();
                    p.FileName = setup_Path;//设置执行WinRaR.exe
                    p.Arguments = cmdStr; //设置参数
                    p.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;//隐藏 winrar运行窗口
                    p.WorkingDirectory = Path.GetFullPath(sCurrPhyDir); //原文件所在的路径
                    //创建一个进程、并附加到服务器的winrar来运行命令开始工作，执行解压任务，这个过程是非常消耗资源的，特别是一些大文件、大目录
                    System.Diagnostics.Process proc = new System.Diagnostics.Process();
                    proc.StartInfo = p;
                    proc.Start();
                    //下面两语句的作用是让在proc进程完比如文件解压完毕后才执行下面的alert弹出解压成功的提示语句
                    Helper.WaitForArchiver(proc);//超时则结束WinRAR
                    proc.Close();

                    // Paths are handed to WinRAR as absolute paths when this page builds a rar.
                    // The extracted tree therefore sits under the temporary folder, followed by
                    // the user root minus its path root (the drive prefix such as "D:\"). That
                    // subtree is moved to the final folder, and the temporary folder
                    // is then removed. If the subtree is absent (an archive of relative paths),
                    // the temporary folder itself becomes the final folder.
                    string tmpDir1 = _basePath2 + userSpaceWWWROOTDir.Substring(Path.GetPathRoot(userSpaceWWWROOTDir).Length);
                    // Example: with userSpaceWWWROOTDir 'D:\s\wwwroot', tmpDir1 is
                    // 'photos(1)\s\wwwroot' under the unzip location, and that folder moves to
                    // 'photos\'.
                    string tmpDir2 = _dstPath;

                    try
                    {
                        if (Directory.Exists(tmpDir1))
                        {
                            Directory.Move(tmpDir1, tmpDir2);
                            Directory.Delete(_basePath2, true);
                        }
                        else
                        {
                            Directory.Move(_basePath2, tmpDir2);
                        }
                    }
                    catch (Exception err) { throw; }

                    // The recount runs only after the move, so the totals include the extracted
                    // files.
                    ReloadSpaceUsed();

                    AjaxJsHelper.Alert_Redirect(UpdatePanel_For_Unzip, "解压完成！", pageName + "&SubPath=" + Server.UrlEncode(subPath));
                }
                catch (Exception err)
                {
                    // Every failure in this branch, from a missing registry key to a failed move,
                    // shows the same message.
                    AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "解压失败！");
                }
            }

            #endregion
        }

        /// <summary>
        /// 选择文件解压缩目录时触发的事件
        /// </summary>
        public void rbnUnzipLocation_OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Choosing 'other' rebuilds the dropdown from scratch with every folder under the
            // root; any other choice hides the row.
            string value = rbnUnzipLocation.SelectedValue;
            if (value == "other")
            {
                panel_dirListForUnzip.Visible = true;

                if (ddlDirListForUnzip.Items.Count > 0)
                {
                    ddlDirListForUnzip.Items.Clear();
                }
                try
                {
                    LoadAllDirs(userSpaceWWWROOTDir);
                }
                catch
                {
                    AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "加载文件夹路径列表失败，请解压到当前目录！");
                    // If listing fails, the choice falls back to 'current', so Unzip extracts into
                    // the folder being viewed.
                    rbnUnzipLocation.Items.FindByValue("current").Selected = true;
                }
            }
            else
            {
                panel_dirListForUnzip.Visible = false;
            }
        }

        /// <summary>
        /// 加载目标文件夹列表
        /// </summary>
        /// <param name="phyDirPath">目标物理文件夹的绝对路径</param>
        private void LoadAllDirs(string phyDirPath)
        {
            // Depth-first: each folder is added just before its own subfolders, so the dropdown
            // follows the tree in listing order, and files are skipped.
            DirectoryInfo di = new DirectoryInfo(phyDirPath);
            FileSystemInfo[] fsArray = di.GetFileSystemInfos();
            foreach (System.IO.FileSystemInfo fsi in fsArray)
            {
                string fsName = fsi.Name.Replace("\\", "/");
                //对于类型为文件夹的元素--创建文件夹链接
                if (fsi is System.IO.DirectoryInfo)     //判断是否为文件夹
                {
                    string fullPath = phyDirPath + @"\" + fsName; //完整文件夹名
                    // Display text is the path after the first 'wwwroot', with '/' separators,
                    // e.g. 'D:\s\wwwroot\docs\img' shows as '/docs/img'; without 'wwwroot',
                    // IndexOf gives -1 and only the first six characters are removed.
                    string dirToUpper = fullPath.Replace("\\", "/").Remove(0, fullPath.IndexOf("wwwroot") + "wwwroot".Length);

                    // The item value is the full physical path, which Unzip uses directly as
                    // unzipLocation.
                    ddlDirListForUnzip.Items.Add(new ListItem(dirToUpper, fullPath));
                    //递归呼唤本函数
                    LoadAllDirs(fullPath);
                }
            }
        }

        #endregion

        #region 创建文件
        /// <summary>
        /// 创建文件
        /// </summary>
        public void btnCreateNewFile_Click(object sender, System.EventArgs e)
        {
            // Only the statistics check applies here; the object-count limit used by copy and zip
            // is not checked.
            if (SpaceStaticError == true)
            {
                AjaxJsHelper.Alert(UpdatePanel1, "空间信息统计失败，该操作暂时无法使用！");
                return;
            }


            string _ddlValue = ddlFileTemplateList.SelectedValue;
            string _fileName = txtFileName.Text.Trim();



            // The typed name is joined to the current folder and must resolve under the root, so a
            // name that climbs above it is refused.
            string _filePath = currPhyDir + "\\" + _fileName;
            if (!IsUnderRoot(_filePath))
            {
                AjaxJsHelper.Alert(UpdatePanel1, "路径中具有非法字符!");
                return;
            }


            try
            {
                if (FSOperation.FileExists(_filePath))
                {
                    AjaxJsHelper.Alert(UpdatePanel1, "该文件已经存在，请换一个文件名重试！");
                }
                else
                {
                    string _srcFilePath = string.Empty;
                    string _dstFilePath = _filePath;

                    // The dropdown value picks a template: 'txt' and any unknown value create an
                    // empty file, and each other listed type copies its file from PageTemplates,
                    // resolved relative to this page by Server.MapPath.
                    switch (_ddlValue)
                    {
                        case "txt":
                            FSOperation.CreateFile(_filePath);
                            break;
                        case "html":
                            _srcFilePath = Server.MapPath("PageTemplates/html.html");
                            _dstFilePath = _filePath;
                            FSOperation.CopyFile(_srcFilePath, _dstFilePath);
                            break;
                        case "asp":
                            _srcFilePath = Server.MapPath("PageTemplates/asp.asp");
                            _dstFilePath = _filePath;
                            FSOperation.CopyFile(_srcFilePath, _dstFilePath);
                            break;
                        case "aspx":
                            _srcFilePath = Server.MapPath("PageTemplates/aspx.aspx");
                            _dstFilePath = _filePath;
                            FSOperation.CopyFile(_srcFilePath, _dstFilePath);
                            break;
                        case "css":
                            _srcFilePath = Server.MapPath("PageTemplates/css.css");
                            _dstFilePath = _filePath;
                            FSOperation.CopyFile(_srcFilePath, _dstFilePath);
                            break;
                        case "xml":
                            _srcFilePath = Server.MapPath("PageTemplates/xml.xml");
                            _dstFilePath = _filePath;
                            FSOperation.CopyFile(_srcFilePath, _dstFilePath);
                            break;
                        default:
                            FSOperation.CreateFile(_filePath);
                            break;
                    }

                    //文件创建成功后，增加相应的文件（夹）总数和文件数
                    long objCount = 1;   //文件（夹）总数加1
                    // A new file counts as one object and one file; used space is not updated
                    // here.
                    long fCount = 1;     //创建文件成功时相应的文件数加1
                    RefreshFSObjCountInfoForAdded(objCount, fCount);

                    //刷新浏览文件列表
                    AjaxJsHelper.Alert_Redirect(UpdatePanel1, "文件创建成功！", pageName + "&SubPath=" + Server.UrlEncode(subPath));
                }
            }
            catch (Exception err)
            {
                // The exception message is appended to the alert text.
                AjaxJsHelper.Alert(UpdatePanel1, "创建文件失败！" + err.Message);
            }
        }
        #endregion

        #region 创建目录
        /// <summary>
        /// 创建目录
        /// </summary>
        public void btnCreateNewDirectory_Click(object sender, System.EventArgs e)
        {
            if (SpaceStaticError == true)
            {
                AjaxJsHelper.Alert(UpdatePanel2, "空间信息统计失败，该操作暂时无法使用！");
                return;
            }

            string _dirName = txtNewDirName.Text.Trim();
            // Same root check as for new files, applied to the folder name.
            string _dirPath = currPhyDir + "\\" + _dirName;
            if (!IsUnderRoot(_dirPath))
            {
                AjaxJsHelper.Alert(UpdatePanel2, "路径中具有非法字符!");
                return;
            }

            try
            {
                // An existing folder of that name only alerts; a successful create adds one object
                // and no files.
                if (FSOperation.DirectoryExists(_dirPath))
                {
                    AjaxJsHelper.Alert(UpdatePanel2, "文件夹[" + _dirName + "]已经存在，请换一个名字重试！");
                }
                else
                {
                    FSOperation.CreateDirectory(_dirPath);

                    //文件夹创建成功后，文件（夹）总数加1，文件数不变
                    RefreshFSObjCountInfoForAdded(1, 0);

                    //刷新浏览文件列表
                    AjaxJsHelper.Alert_Redirect(UpdatePanel2, "文件夹创建成功！", pageName + "&SubPath=" + Server.UrlEncode(subPath));
                }
            }
            catch (Exception err)
            {
                AjaxJsHelper.Alert(UpdatePanel2, "创建文件夹失败！" + err.Message);
            }
        }
        #endregion

        #region 重命名文件（夹）
        /// <summary>
        /// 重命名文件（夹）
        /// </summary>
        public void btnRenameFS_Click(object sender, System.EventArgs e)
        {

            string newFSName = txtFSName.Text.Trim();
            string newFSPath = currPhyDir + "\\" + newFSName;
            // Type and old name come from hidden form fields; a missing fsTypeForRename makes
            // ToLower throw inside the try, which reports a generic rename failure.
            string fsType = Request.Form["fsTypeForRename"];
            string oldFS = Request.Form["oldFSNameForRename"];

            if (string.IsNullOrEmpty(oldFS))
            {
                AjaxJsHelper.Alert(UpdatePanel1, "重命名失败！");
                return;
            }

            // Both the old and new paths must resolve under the root; every message of this
            // handler goes through UpdatePanel1.
            if (!IsUnderRoot(newFSPath) || !IsUnderRoot(currPhyDir + "\\" + oldFS))
            {
                AjaxJsHelper.Alert(UpdatePanel1, "重命名失败！");
                return;
            }

            try
            {
                // A name clash is checked only against the same kind, e.g. renaming a file to the
                // name of an existing folder still reaches RenameFile. Counts are not changed by a
                // rename.
                if (fsType.ToLower() == FsType.Directory.ToString().ToLower())
                {
                    if (FSOperation.DirectoryExists(newFSPath))
                    {
                        AjaxJsHelper.Alert(UpdatePanel1, "文件夹[" + newFSName + "]已经存在，请换一个名称重试！");
                    }
                    else
                    {
                        string _oldFSPath = currPhyDir + "\\" + oldFS;
                        string _newFSPath = newFSPath;
                        FSOperation.RenameDirectory(_oldFSPath, _newFSPath);
                        AjaxJsHelper.Alert_Redirect(UpdatePanel1, "重命名成功！", pageName + "&SubPath=" + Server.UrlEncode(subPath));
                    }
                }
                else
                {
                    if (FSOperation.FileExists(newFSPath))
                    {
                        AjaxJsHelper.Alert(UpdatePanel1, "文件[" + newFSName + "]已经存在，请换一个名称重试！");
                    }
                    else
                    {
                        string _oldFSPath = currPhyDir + "\\" + oldFS;
                        string _newFSPath = newFSPath;
                        FSOperation.RenameFile(_oldFSPath, _newFSPath);
                        AjaxJsHelper.Alert_Redirect(UpdatePanel1, "重命名成功！", pageName + "&SubPath=" + Server.UrlEncode(subPath));
                    }
                }
            }
            catch (Exception err)
            {
                AjaxJsHelper.Alert(UpdatePanel1, "重命名失败，请检查您输入的名称是否为有效名称！");
            }
        }
        #endregion

        #region 重新计算网络文件总大小
        /// <summary>
        /// Recounts the whole root from disk and hands the size and counts to the cookie refresh
        /// methods; zip and unzip use it because the size they add is only known afterwards.
        /// </summary>
        private void ReloadSpaceUsed()
        {
            double _space = 0;
            long fCount = 0;  //文件数
            long dCount = 0;  //文件夹数
            try
            {
                // If the recount fails, the stored totals are kept.
                _space = FSManager.Components.User.GetUserSpaceWWWROOTDirSpaceUsed(userSpaceWWWROOTDir, ref fCount, ref dCount);
            }
            catch
            {
                return;
            }
            //刷新浏览器cookie中表示用户空间使用大小
            RefreshSpaceUsedCookie(_space);
            //刷新浏览器cookie中表示用户空间文件夹数和文件数
            RefreshFSObjCountInfo(fCount, dCount);
        }

        /// <summary>
        /// True only for a path strictly inside rootPhyDir once both are resolved by
        /// Path.GetFullPath, compared without regard to case.
        /// </summary>
        private bool IsUnderRoot(string phyPath)
        {
            try
            {
                string root = Path.GetFullPath(rootPhyDir);
                // The trailing separator keeps a sibling such as 'R\wwwroot2' from matching the
                // root 'R\wwwroot'.
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(phyPath);
                // Requiring a longer path excludes the root itself, e.g. 'R\docs\..' resolves to
                // 'R\' and gives false, while 'R\docs\..\a.txt' resolves to 'R\a.txt' and gives
                // true.
                return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Invalid characters or any other resolution error make the path count as outside
                // the root.
                return false;
            }
        }
        #endregion

        #region 执行模版标记
        /// <summary>
        /// Chooses the link markup for one list entry: the network-link format only when
        /// IsAuthenticated is true and FileAccessFlag equals 启用网络访问, otherwise the restricted
        /// format, which also takes fsLink.
        /// </summary>
        public string ShowFsName(string serverDomain, string userID, string fsPath, string fsType, string fsName, string fsLink)
        {
            if (IsAuthenticated)
            {
                //验证通过，且开启文件共享，否则显示受限文件格式图标
                if (FileAccessFlag == FileAccessFlag.启用网络访问)
                    return FSManager.Components.Format.ShowFsName(serverDomain, userID, fsPath, fsType, fsName, editFileTypes);
                else
                    return FSManager.Components.Format.ShowFsNameForUnAuthenticatedUser(fsPath, fsType, fsName, fsLink, editFileTypes);
            }
            else
            {
                //未通过验证或虽然通过验证但禁用了文件共享
                return FSManager.Components.Format.ShowFsNameForUnAuthenticatedUser(fsPath, fsType, fsName, fsLink, editFileTypes);
            }
        }
        #endregion

    }
}
