/*
 * Serves a per-user file browser. Page_Load turns the SubPath query value into rootPhyDir,
 * currPhyDir and subPath. It then either runs a command passed as CmdName through ActProcess or,
 * on a first GET, lists currPhyDir into the repeater through ShowFileSystemList. Act forwards an
 * ImageButton's CommandName to ActProcess, where Copy and Cut store the selection in
 * Session["TmpDataTable"] and Session["Action"], so one of them has to run before a later Paste
 * can read that clipboard back. The remaining handlers create, rename, zip and unzip items in
 * currPhyDir, checking paths built from posted names with IsInUserRoot, and afterwards adjust or
 * fully recount the base page's space-used and item-count totals.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FSManager.Components;
using FSManager.Components.Model;
using FSManager.Components.Enums;
using Enums = FSManager.Components.Enums;
using FSManager.Components.Utility;
using Microsoft.Win32;

using System.Diagnostics;
namespace MSManager.Web
{
    /// <summary>
    /// 文件、文件夹操作
    /// </summary>
    public partial class FileList1 : FSManager.Components.WebComponents.BasePage_UserControl
    {
        /// <summary>
        /// 当前用户的根目录对应的物理路径
        /// </summary>
        private string rootPhyDir;

        /// <summary>
        /// 子目录对应的物理路径
        /// </summary>
        private string currPhyDir;
        /// <summary>
        /// 当前页面的虚拟路径
        /// </summary>
        private string pageName;
        /// <summary>
        /// 子路径
        /// </summary>
        public string subPath;
        /// <summary>
        /// 当前位置
        /// </summary>
        public string currPosition;
        /// <summary>
        /// 文件项数
        /// </summary>
        public int chkNum;
        /// <summary>
        /// Listing rows built by ShowFileSystemList from the first table of a new FsEntity. They
        /// are filled with FsName, FsNameNoFix, FsType, FsLink, FsSize and LastUpdate. A fresh
        /// table is taken on each Page_Load, so rows never carry over between requests.
        /// </summary>
        private DataTable dtb;
        /// <summary>
        /// Filled from Helper.GetEditFileTypes only in the first-load branch of Page_Load and
        /// passed on to Format by ShowFsName; on other requests it stays null.
        /// </summary>
        public Dictionary<string, string> editFileTypes;
        #region 授权参数定义
        /// <summary>
        /// Kept in ViewState so the value survives postbacks. The getter unboxes the stored object,
        /// so reading it before Page_Load's first-load branch has assigned it throws a
        /// NullReferenceException.
        /// </summary>
        public bool IsAuthenticated
        {
            get { return (bool)this.ViewState["IsAuthenticated"]; }
            set { this.ViewState["IsAuthenticated"] = value; }
        }
        /// <summary>
        /// Also kept in ViewState. On first load it is set to the member whose underlying value is
        /// 1, and ShowFsName compares it with 启用网络访问 to pick the name format. As with
        /// IsAuthenticated, reading it before that assignment throws.
        /// </summary>
        public FileAccessFlag FileAccessFlag
        {
            get { return (FileAccessFlag)this.ViewState["FileAccessFlag"]; }
            set { this.ViewState["FileAccessFlag"] = value; }
        }
        #endregion
        /// <summary>
        /// 当前这个页面是用来浏览文件（以表格样式）的
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Redirects after commands reuse this path and append the current SubPath to it.
            pageName = Request.CurrentExecutionFilePath;

            //构建根目录的物理路径
            rootPhyDir = userSpaceWWWROOTDir;
            //获取SubPath参数
            subPath = Request.QueryString["SubPath"];
            //构建当前位置字符串
            if (string.IsNullOrEmpty(subPath) || subPath == "/" || subPath == "\\")
            {
                // Empty, "/" and "\" all mean the user's root folder.
                subPath = string.Empty;
                currPosition = "根目录";
            }
            else
            {
                // Any dot next to a separator, or the bare value "..", empties the whole SubPath,
                // so relative segments never reach the path below. For example, "/a/../b" contains
                // "/." and becomes empty. A folder path such as "a/.cache" is emptied in the same
                // way.
                if (subPath.IndexOf("./") != -1 || subPath.IndexOf("/.") != -1 || subPath.IndexOf("\\.") != -1 || subPath.IndexOf(".\\") != -1 || subPath == "..")
                {
                    subPath = string.Empty;
                }
                // currPosition is the display form without the leading slash, e.g. "/docs/img"
                // becomes "docs/img".
                currPosition = subPath;
                if (currPosition.StartsWith("/"))
                {
                    currPosition = currPosition.Remove(0, 1);
                }
            }

            //构建子路径物理目录
            if (!rootPhyDir.EndsWith("\\"))
            {
                // rootPhyDir has to end with a backslash so that appending tempsubPath directly
                // gives a child path.
                rootPhyDir += "\\";
            }
            string tempsubPath = subPath;
            if (tempsubPath.StartsWith("/"))
            {
                tempsubPath = tempsubPath.Remove(0, 1);
            }
            // SubPath arrives with forward slashes. For example, "/docs/img" becomes "docs\img",
            // and currPhyDir becomes rootPhyDir + "docs\img".
            tempsubPath = tempsubPath.Replace("/", "\\");

            currPhyDir = rootPhyDir + tempsubPath;
            // A path that resolves outside the root, or cannot be resolved, falls back to the root
            // listing instead of raising an error. The check is skipped for an empty tempsubPath
            // because IsInUserRoot rejects the root itself.
            if (tempsubPath.Length > 0 && !IsInUserRoot(currPhyDir))
            {
                subPath = string.Empty;
                currPosition = "根目录";
                currPhyDir = rootPhyDir;
            }
            dtb = new FsEntity().Tables[0];



            int isActOpreate = 0;//是否执行了如粘贴、创建文件等操作
            string cmdName = Request.QueryString["CmdName"];
            string tmpSubPath = subPath;//已清理过的子路径
            // A CmdName query value runs that command directly on a GET request; the listing is
            // not built in that request.
            if (!string.IsNullOrEmpty(cmdName) )
            {
                isActOpreate = 1;
                subPath = tmpSubPath;
            }            
            if (isActOpreate == 1)
            {
                ActProcess(cmdName);
            }
             
            else if (this.Page.IsPostBack == false)
            {
                //增加版权信息的注释
                copyright.Text = "\n<!*********************************************";
                copyright.Text += "\n- 本程序由 某工作室（http://www.devstudio.example）开发 - ";
                copyright.Text += "\n- Email：contact@devstudio.example                  - ";
                copyright.Text += "\n*******************************************-->";
                
                if (copyright.Visible == false)
                {
                    throw new Exception("The value of this control's property 'visible' must be 'true'!");
                }

                //---------------------------------------------------------------
                //---------为页面上的某些非服务器端控件添加某些属性或事件-------

                //---------------------授权相关参数----------------------------
                //设置默认授权方式
                IsAuthenticated = false;
                // Parsing the string "1" yields the enum member with value 1. Together with
                // IsAuthenticated = false, this is the starting state that ShowFsName reads.
                FileAccessFlag = (FileAccessFlag)Enum.Parse(typeof(FileAccessFlag), "1", true);

                // ShowFsName forwards this map to Format, so it is filled before the listing below
                // is bound.
                editFileTypes = Helper.GetEditFileTypes();
                ShowFileSystemList(currPhyDir);

            }

            // Cancelling the confirm dialog makes onclick return false, which stops the delete
            // postback.
            del.Attributes.Add("onclick", "return confirm('确定要删除选中项吗，删除后将不可恢复！');");//删除时弹出提示框
            
            // Blurring on focus keeps the toolbar image buttons from keeping keyboard focus after
            // a click.
            UpBtn.Attributes.Add("onfocus", "blur()");
            RefreshBtn.Attributes.Add("onfocus", "blur()");
            del.Attributes.Add("onfocus", "blur()");
            cut.Attributes.Add("onfocus", "blur()");
            copy.Attributes.Add("onfocus", "blur()");
            pas.Attributes.Add("onfocus", "blur()");
            upload.Attributes.Add("onfocus", "blur()");

            //添加文件的格式选择列表框的js事件
            ddlFileTemplateList.Attributes.Add("onchange", "javascript:changeFileTemplate();");
            //当在文件名输入框内输入Enter时提交表单
            txtFileName.Attributes.Add("onkeydown", "if(event.keyCode==13){ document.getElementById('" + btnCreateNewFile.ClientID + "').focus(); }");
            // Each text box targets its own button by ClientID, so Enter moves to the matching
            // action.
            txtNewDirName.Attributes.Add("onkeydown", "if(event.keyCode==13){ document.getElementById('" + btnCreateNewDirectory.ClientID + "').focus(); }");
            txtZipFileName.Attributes.Add("onkeydown", "if(event.keyCode==13){ document.getElementById('" + btnZip.ClientID + "').focus(); }");
            txtFSName.Attributes.Add("onkeydown", "if(event.keyCode==13){ document.getElementById('" + btnRenameFS.ClientID + "').focus(); }");

            //设置页面布局样式(空间面板打开还是关闭)
            HttpCookie style_value = Request.Cookies["MYSPACE_FSPANEL_SIDEBAR_FLAG"];
            // Only the exact values "opened" and "closed" change the two display values. A missing
            // cookie or any other value keeps the field defaults: open link hidden, close link
            // shown.
            if (style_value != null && !string.IsNullOrEmpty(style_value.Value))
            {
                if (style_value.Value == "opened")
                {
                    this.openSpacePanelDisplayPropertyValue = "none";
                    this.closeSpacePanelDisplayPropertyValue = "block";
                } 
                if (style_value.Value == "closed")
                {
                    this.openSpacePanelDisplayPropertyValue = "block";
                    this.closeSpacePanelDisplayPropertyValue = "none";
                }
            }

        }
        /// <summary>
        /// Public display values for the open and close panel links. The defaults are the same as
        /// the "opened" cookie state.
        /// </summary>
        public string openSpacePanelDisplayPropertyValue = "none";
        public string closeSpacePanelDisplayPropertyValue = "block";
        /// <summary>
        /// 以表格样式显示文件列表
        /// </summary>
        /// <param name="phyDirPath"></param>
        private void ShowFileSystemList(string phyDirPath)
        {
            // Reads the entries of phyDirPath into dtb while counting folders and files. It then
            // binds either the whole table or a KeyWords-filtered view to myRepeater. A path with
            // illegal characters alerts and ends the response.
            DirectoryInfo phyDir = null;
            
            try
            {
                phyDir = new DirectoryInfo(phyDirPath);
            }
            catch (ArgumentException)
            {
                JsHelper.Alert_Back("路径中具有非法字符!");
                Response.End();
            }

            FileSystemInfo[] fsArr = null;
            try
            {
                // A missing folder writes a plain message and ends the response, so fsArr is never
                // null past this point.
                fsArr = phyDir.GetFileSystemInfos();
            }
            catch (DirectoryNotFoundException)
            {
                Response.Write("该路径不存在，请检查输入是否正确!");
                Response.End();
            }

            int dirTotNum = 0;
            int fileTotNum = 0;
            // Entries are added in the order GetFileSystemInfos returns them; nothing here sorts
            // them.
            foreach (FileSystemInfo fsInfo in fsArr)
            {
                string fsPhyPath = fsInfo.FullName;
                string fsName = fsInfo.Name;
                string relativeFsPath = fsPhyPath.Replace(Path.GetFullPath(rootPhyDir), "");


                DataRow drow = dtb.NewRow();

                //文件夹类型
                if (fsInfo is DirectoryInfo)
                {
                    DirectoryInfo dirInfo = (DirectoryInfo)fsInfo;
                    drow["FsName"] = fsName;
                    drow["FsNameNoFix"] = fsName;
                    // Folders are marked with the FsType.Directory name, while files store their
                    // extension in the same column.
                    drow["FsType"] = Enums.FsType.Directory.ToString();
                    drow["FsLink"] = relativeFsPath;
                    drow["LastUpdate"] = dirInfo.LastWriteTime;
                    

                    dirTotNum++;
                }
                //文件类型
                else
                {
                    FileInfo fileInfo = (FileInfo)fsInfo;
                    string fileExtension = fileInfo.Extension;//获取文件后缀名

                    // FileInfo.Extension includes the dot, e.g. ".txt", and is empty for names
                    // without one, which gives an empty FsType.
                    if (fileExtension.StartsWith("."))
                    {
                        fileExtension = fileExtension.Remove(0, 1);
                    }

                    //去掉文件名最后的后缀名(只取出文件名名称部分)
                    string fsNameNoFix = fsName;
                    // Only the last extension is cut: "archive.tar.gz" gives "archive.tar". A
                    // leading dot as in ".config" is at index 0, so that name is kept whole.
                    if (fsNameNoFix.IndexOf(".") > 0)
                    {
                        fsNameNoFix = fsNameNoFix.Substring(0, fsNameNoFix.LastIndexOf("."));
                    }

                    drow["FsName"] = fsName;//文件全名称
                    drow["FsNameNoFix"] = fsNameNoFix;//不包括扩展名的文件名
                    drow["FsType"] = fileExtension;//文件扩展名
                    drow["FsLink"] = relativeFsPath;//相对链接URL
                    drow["FsSize"] = fileInfo.Length;//文件长度
                    drow["LastUpdate"] = fileInfo.LastWriteTime;//文件最后修改时间

                    fileTotNum++;
                }
                dtb.Rows.Add(drow);
            }

            //如果文件列表为空，则显示相关提示信息
            int totNum = dtb.Rows.Count;
            // chkNum starts as the full row count and is narrowed to the match count in search
            // mode.
            chkNum = totNum;
            // An empty folder returns before any search, so a KeyWords search in an empty folder
            // just shows the empty notice.
            if (totNum == 0)
            {
                tbFileFooter.Visible = false;
                lblInfo.Visible = false;
                // The root and a subfolder differ only in wording; both link to Upload.aspx with
                // the current SubPath.
                if (subPath == string.Empty)
                {
                    lblHidden.Text = "<div class=\"noRecord\">您的空间内暂无任何文件. <br /><br /><a href='Upload.aspx?SubPath=" + Server.UrlEncode(subPath) + "' style='text-decoration:none;'>[点此上传文件]</a></div>";
                }
                else
                {
                    lblHidden.Text = "<div class=\"noRecord\">该文件夹下无文件. <br /><br /><a href='Upload.aspx?SubPath=" + Server.UrlEncode(subPath) + "' style='text-decoration:none;'>[点此上传文件]</a></div>";
                }
                return;
            }
            else
            {
                tbFileFooter.Visible = true;
                lblInfo.Visible = true;
                lblInfo.Text = "共 <b>" + dirTotNum + "</b> 文个件夹，<b>" + fileTotNum + "</b> 个文件";
            }

            //如果通过站内搜索URL传递了关键词参数，则显示符合关键词条件的文件（搜索结果)
            bool requiredFind = false;
            string filterExpression = string.Empty;
            string kword = Request.QueryString["KeyWords"];
            if (!string.IsNullOrEmpty(kword))
            {
                // The keyword matches anywhere in the name without its extension. EscapeLikeValue
                // brackets wildcards and doubles quotes, so input like "50%" searches for the
                // literal text "50%".
                filterExpression = "FsNameNoFix like '%" + EscapeLikeValue(kword) + "%'";
                requiredFind = true;
            }

            if (requiredFind)
            {
                DataView dv = new DataView(dtb);
                // RowFilter applies only to the DataView; dtb keeps all its rows.
                dv.RowFilter = filterExpression;
                myRepeater.DataSource = dv;
                myRepeater.DataBind();

                //当处于搜索结果显示模式时
                chkNum = dv.Count;
                lblInfo.Text = "搜索完毕，共找到 " + dv.Count.ToString() + " 个相关结果";
            }
            //显示文件列表（非搜索结果时）
            else
            {
                myRepeater.DataSource = dtb;
                myRepeater.DataBind();
            }
        }

        /// <summary>
        /// 转义LIKE表达式中的特殊字符
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            // Builds a LIKE literal for a DataColumn expression. Each '[', ']', '*' and '%' is
            // wrapped in brackets and each single quote is doubled, so "a%b'c" becomes "a[%]b''c".
            // Other characters pass through unchanged. A null value throws on value.Length.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '[' || c == ']' || c == '*' || c == '%')
                {
                    sb.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 判断物理路径是否位于当前用户根目录之下
        /// </summary>
        private bool IsInUserRoot(string phyPath)
        {
            try
            {
                string root = Path.GetFullPath(rootPhyDir);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(phyPath);
                return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 文件上传、复制等操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
              
        public void Act(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // The command comes from the clicked button's CommandName. ActProcess acts on
            // ToPrevDirectory, Refresh, Upload, Paste, Copy, Cut and Delete.
            string cmdName = ((ImageButton)sender).CommandName;//命令名称
            ActProcess(cmdName);
        }
        /// <summary>
        /// 操作处理程序
        /// </summary>
        /// <param name="cmdName"></param>
        private void ActProcess(string cmdName)
        {

            // Navigation commands and a completed Paste finish with Response.Redirect(..., true),
            // which ends the request. So the selection checks further down are reached only by
            // Copy, Cut, Delete or an unrecognised name.
            if (cmdName == "ToPrevDirectory")
            {
                // An empty subPath, or one without "/", goes to the root listing. Otherwise a
                // trailing slash is trimmed and everything before the last "/" is kept. For
                // example, "/a/b/" gives "/a/b", the last slash is at index 2, and the new SubPath
                // is "/a"; "/a" gives an empty SubPath.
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
                    string tmpSubPath = subPath;
                    if (subPath.EndsWith("/"))
                    {
                        tmpSubPath = subPath.Substring(0, subPath.Length - 1);
                    }
                    int idx = tmpSubPath.LastIndexOf("/");
                    string newSubPath = tmpSubPath.Substring(0, idx);
                    Response.Redirect(pageName + "?SubPath=" + Server.UrlEncode(newSubPath), true);
                }
            }
            if (cmdName == "Refresh")
            {
                Response.Redirect(pageName + "?SubPath=" + Server.UrlEncode(subPath), true);
            }
            if (cmdName == "Upload")
            {
                Response.Redirect("Upload.aspx?SubPath=" + Server.UrlEncode(subPath) + "&FListStyle=Style1", true);
            }
            if (cmdName == "Paste")//文件移动、复制后的粘帖操作
            {
                //文件移动过程：将指定的文件或文件夹从源路径移动到目标路径。 如果源指向某一文件，则目标也必须是一个文件，而不仅仅是一个目录。
                if (Session["TmpDataTable"] == null || Session["Action"] == null)
                {
                    // Paste needs the clipboard that the Copy/Cut branch wrote into this session;
                    // without it the request alerts and ends.
                    JsHelper.Alert_Back("剪切板中的数据不存在或已丢失，请重新复制文件!");
                    Response.End();
                }
                //计算在此次操作中新增加的空间占用容量
                double incBytes_v2 = 0;//此次操作中新增加的空间占用容量
                long incSubFolderNum_v2 = 0;//文件夹新增数量
                long incFileNum_v2 = 0;//文件(不包括文件夹内的文件)新增数量
                bool pasteFailed = false;//粘贴失败时显示出错提示，不再转向
                                           
                // Holds "Copy" or "Cut"; any value other than "Copy" is handled as a move.
                string action = Session["Action"].ToString();
                DataTable tmpDtb = (DataTable)Session["TmpDataTable"];
                int n = tmpDtb.Rows.Count;

                //如果剪贴板中没有需要复制/剪切的信息则直接返回
                if (n == 0)
                {
                    // An empty clipboard returns from ActProcess without redirecting.
                    return;
                }

                for (int i = 0; i < n; i++)
                {
                    DataRow drow = tmpDtb.Rows[i];

                    string fsType = drow["FsType"].ToString();
                    string fsName = drow["FsName"].ToString();
                    string relativeFsPath = drow["FsPath"].ToString();//此文件夹相对于用户工作目录的相对路径
                    long fileTotSize = Convert.ToInt64(drow["FsSize"]);//此文件夹里(或文件)的总大小，单位字节
                    incBytes_v2 += fileTotSize;//将总大小数据添加到总计算值中


                    //并重新构建出源目录的物理路径
                    //源路径可以是根路径相对路径
                    //sourcePhyPath、destPhyPath格式相同
                    if (fsType == Enums.FsType.Directory.ToString())
                    {
                        // FsPath was stored as subPath + "\" + name, so the source is rebuilt from
                        // the root. The destination is built the same way, so equal strings mean
                        // the same location. For example, folder "img" copied in "/docs" and
                        // pasted back into "/docs" gives identical source and destination.
                        string sourcePhyPath = rootPhyDir + "\\" + relativeFsPath;

                        string destPhyPath = rootPhyDir + "\\" + subPath + "\\" + fsName;

                        sourcePhyPath = sourcePhyPath.Replace("/", "\\");
                        destPhyPath = destPhyPath.Replace("/", "\\");

                        // Pasting a copy onto its own location renames the target to "复件 " + name;
                        // a Cut onto itself is refused.
                        if (sourcePhyPath == destPhyPath)
                        {
                            if (action == "Copy")
                            {
                                destPhyPath = rootPhyDir + "\\" + subPath + "\\复件 " + fsName;
                            }
                            else
                            {
                                JsHelper.Alert_Back("无法操作：目标文件夹和源文件夹相同!");
                                Response.End();
                            }
                        }
                        else if (Path.GetFullPath(destPhyPath).StartsWith(Path.GetFullPath(sourcePhyPath) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                        {
                            JsHelper.Alert_Back("无法操作：目标文件夹和源文件夹相同!");
                            Response.End();
                        }
                        // Both ends are checked after the name adjustment, so the final paths, not
                        // the stored ones, must lie inside the root.
                        if (!IsInUserRoot(sourcePhyPath) || !IsInUserRoot(destPhyPath))
                        {
                            JsHelper.Alert_Back("无法操作：路径无效!");
                            Response.End();
                        }
                        try
                        {
                            long subFolderNum_v3 = 0;
                            long fileNum_v3 = 0;
                            // Counts the folder's subfolders and files before the copy or move,
                            // because after a move the source is gone.
                            Helper.GetTotalFileLength(sourcePhyPath, ref subFolderNum_v3, ref fileNum_v3);
                            if (action == "Copy")
                            {
                                FSOperation.CopyFs(fsType, sourcePhyPath, destPhyPath);
                            }
                            else
                            {
                                FSOperation.MoveFs(fsType, sourcePhyPath, destPhyPath);
                            }
                            incFileNum_v2 += fileNum_v3;
                            incSubFolderNum_v2 += subFolderNum_v3;
                        }
                        catch (Exception)
                        {
                            // The failed item's size is taken back out and the loop stops; items
                            // pasted before it stay counted.
                            incBytes_v2 -= fileTotSize;//未粘贴的项不计入
                            JsHelper.Alert_Back("服务器忙，操作失败，请稍后再试！");
                            pasteFailed = true;
                            break;
                        }
                    }
                    else
                    {
                        string sourcePhyPath = rootPhyDir + "\\" + relativeFsPath;
                        string destPhyPath = rootPhyDir + "\\" + subPath + "\\" + fsName;

                        //如果是文件则需要判断目标文件和源文件是否相同
                        if (sourcePhyPath == destPhyPath)
                        {
                            if (action == "Copy")
                            {
                                destPhyPath = rootPhyDir + "\\" + subPath + "\\复件 " + fsName;
                            }
                            else
                            {
                                JsHelper.Alert_Back("无法移动：目标文件名和源文件名相同!");
                                Response.End();
                            }
                        }
                        if (!IsInUserRoot(sourcePhyPath) || !IsInUserRoot(destPhyPath))
                        {
                            JsHelper.Alert_Back("无法操作：路径无效!");
                            Response.End();
                        }
                        try
                        {
                            if (action == "Copy")
                            {
                                FSOperation.CopyFs(fsType, sourcePhyPath, destPhyPath);
                            }
                            else
                            {
                                FSOperation.MoveFs(fsType, sourcePhyPath, destPhyPath);
                            }
                        }
                        catch (Exception)
                        {
                            incBytes_v2 -= fileTotSize;//未粘贴的项不计入
                            JsHelper.Alert_Back("服务器忙，操作失败，请稍后再试！");
                            pasteFailed = true;
                            break;
                        }
                       
                        incFileNum_v2++;
                        incSubFolderNum_v2++;
                    }
                }
                // Totals move only on Copy. The sum is clamped at zero and written to both
                // spaceUsed and the cookie. This runs before the failure check, so a partly
                // completed paste is still recorded.
                if (action == "Copy")
                {
                    //计算新增加的空间容量并赋值到母版页上的Label控件
                    double tmpTotSpace_v2 = spaceUsed + incBytes_v2;
                    if (tmpTotSpace_v2 < 0)
                    {
                        tmpTotSpace_v2 = 0;
                    }
                    spaceUsed = tmpTotSpace_v2;
                    RefreshSpaceUsedCookie(tmpTotSpace_v2);

                    //刷新当前文件（夹）总数信息
                    RefreshFSObjCountInfoForAdded(incSubFolderNum_v2, incFileNum_v2);
                }
                // After a failed item the alert has already been written, so the response ends
                // here instead of redirecting away from it.
                if (pasteFailed)
                {
                    Response.End();
                }



                Response.Redirect(pageName + "?SubPath=" + Server.UrlEncode(subPath), true);
            }

            //如果没有选择任何文件或者文件夹，则返回
            if (string.IsNullOrEmpty(Request["chkBox"]))
            {
                // Everything below needs the posted chkBox list; without a selection the request
                // alerts and ends.
                JsHelper.Alert_Back("请选择要操作的项!");
                Response.End();
            }

            string chkBoxValue = Request.Form["chkBox"];
            // Each entry starts with "index|type". The index picks the hidden form field
            // "fsName"+index that holds the item's name, so "11|File|121032222" reads
            // Request.Form["fsName11"] as a file.
            string[] fsInfoArr = chkBoxValue.Split(',');//各元素格式如下： "11|File|121032222"     


            #region 复制、剪切
            if (cmdName == "Copy" || cmdName == "Cut")
            {
                // Copy is blocked when the base page failed to compute space statistics or reports
                // too many items, since pasting a copy adds to those totals. Cut is not checked.
                if (cmdName == "Copy")
                {
                    //获取一个用户的磁盘空间设置，通过复写的方法可实现多鉴权
                    if (SpaceStaticError)
                    {
                        JsHelper.Alert_Back("空间信息统计失败，该操作暂时无法使用！");
                        Response.End();
                    }
                    if (FSObjIsTooMuch)
                    {
                        JsHelper.Alert_Back("您的空间内的文件（夹）过多，该功能暂时无法使用，请删除一些文件（夹）后重试！");
                        return;
                    }
                }

                if (fsInfoArr.Length == 0)
                {
                    JsHelper.Alert_Back("请选择要操作的项!");
                    Response.End();
                }

                // The clipboard table holds one row per selected item. Each row has the type, the
                // name, the path relative to the root (subPath + "\" + name) and the size in
                // bytes. Paste reads exactly these four columns.
                DataTable tmpDtb = new DataTable();
                DataColumnCollection cols = tmpDtb.Columns;
                cols.Add("FsType", System.Type.GetType("System.String"));
                cols.Add("FsName", System.Type.GetType("System.String"));
                cols.Add("FsPath", System.Type.GetType("System.String"));
                cols.Add("FsSize", System.Type.GetType("System.Int64"));
                //此过程主要是将复选框(chkBox)值和表单里隐藏域的数据构造成DataTable
                for (int i = 0; i < fsInfoArr.Length; i++)
                {
                    //提取复选框的value值(各元素格式如下： "11|File|121032222")
                    string[] detail = fsInfoArr[i].Split('|');
                    string fsType = detail[1];
                    string fsName = Request.Form["fsName" + detail[0]];
                    // Each selected name is checked against the root before its size is read. A
                    // name that resolves outside the user root ends the request.
                    if (!IsInUserRoot(currPhyDir + "\\" + fsName))
                    {
                        JsHelper.Alert_Back("无法操作：路径无效!");
                        Response.End();
                    }
                    //向tmpDtb添加数据
                    DataRow drow = tmpDtb.NewRow();

                    drow["FsType"] = fsType;
                    drow["FsName"] = fsName;
                    drow["FsPath"] = subPath + "\\" + fsName;

                    if (fsType.ToUpper() != Enums.FsType.Directory.ToString().ToUpper())
                    {
                        // Folder sizes are summed recursively by Helper. A failure there ends the
                        // request, so no partial clipboard is stored.
                        long fsNum = Helper.GetFileLength(currPhyDir + "\\" + fsName);
                        drow["FsSize"] = fsNum;
                    }
                    else
                    {
                        try
                        {
                            string dirPhyPath = currPhyDir + "\\" + fsName;
                            double fsNum = Helper.GetTotalFileLength(dirPhyPath);
                            drow["FsSize"] = fsNum;
                        }
                        catch
                        {
                            JsHelper.Alert_Back("服务器忙，操作失败，请稍后再试！");
                            Response.End();
                        }
                    }
                    tmpDtb.Rows.Add(drow);
                }

                if (tmpDtb.Rows.Count > 0)
                {
                    //对一次复制过程所允许复制的文件(夹)数量有限制
                    if (tmpDtb.Rows.Count > 100)
                    {
                        JsHelper.Alert_Back("每次复制/剪切的文件（夹）数量不能超过100个.");
                        return;
                    }
                    // Replaces any previous clipboard. ActProcess does not clear it after a Paste,
                    // so the same clipboard can be pasted again.
                    Session["TmpDataTable"] = tmpDtb;                   

                    Session["Action"] = cmdName;
                }

                //弹出提示信息
                JsHelper.Alert_Redirect("已复制到剪切板！", pageName + "?SubPath=" + Server.UrlEncode(subPath));
            }
            #endregion          

            #region 删除文件和文件夹
            if (cmdName == "Delete")
            {
                // Delete is refused while space statistics are in error, because the totals are
                // adjusted afterwards.
                if (this.SpaceStaticError)
                {
                    JsHelper.Alert_Back("空间信息统计失败，该操作暂时无法使用！");
                    Response.End();
                }
                if (fsInfoArr.Length == 0)
                {
                    JsHelper.Alert_Back("请选择要操作的项!");
                    Response.End();
                }
                //类型、名称都为必填项
                double deleteTotBytes = 0;//本次删除操作所减轻的磁盘负担（其实就是所删除的全部文件的大小)，单位字节
                long deleteFileNum = 0;
                long deleteDirNum = 0;
                bool deleteFailed = false;//删除失败时显示出错提示，不再转向
                for (int i = 0; i < fsInfoArr.Length; i++)
                {
                    string[] detail = fsInfoArr[i].Split('|');
                    string fsType = detail[1];
                    string fsName = Request.Form["fsName" + detail[0]];

                    string fsPath = currPhyDir + "\\" + fsName;
                    if (!IsInUserRoot(fsPath))
                    {
                        JsHelper.Alert_Back("无法操作：路径无效!");
                        Response.End();
                    }
                    // Snapshots the running totals so that a failed delete can undo exactly this
                    // item's share.
                    double deleteTotBytesBefore = deleteTotBytes;
                    long deleteFileNumBefore = deleteFileNum, deleteDirNumBefore = deleteDirNum;
                    //此文件夹和其内的文件的文件的总大小
                    if (fsType.ToUpper() != Enums.FsType.Directory.ToString().ToUpper())
                    {
                        long deleteFileSize = Helper.GetFileLength(fsPath);
                        deleteTotBytes += deleteFileSize;//累加删除的文件大小
                        ++deleteFileNum;//删除的文件数量加1
                        ++deleteDirNum;
                    }
                    else//对于文件夹采用此动态方式计算大小
                    {
                        try
                        {
                            long tmpSubFolderNum = 0;
                            long tmpFileNum = 0;
                            // A folder adds its recursive size, nested folder count and file
                            // count, plus one for itself. If measuring throws, the empty catch
                            // leaves the totals unchanged, but the delete is still attempted.
                            double dirSize = Helper.GetTotalFileLength(fsPath, ref tmpSubFolderNum, ref tmpFileNum);
                            deleteTotBytes += dirSize;
                            deleteDirNum += tmpSubFolderNum;
                            deleteFileNum += tmpFileNum;
                            ++deleteDirNum;//当前文件夹也计算在内
                        }
                        catch
                        {
                        }
                    }

                    //删除指定的文件系统对像
                    try
                    {
                        // Unlike Paste, a failure here does not stop the loop: the alert is
                        // written and the remaining items are still deleted.
                        FSOperation.DeleteFs(fsType, fsPath);
                    }
                    catch (Exception)
                    {
                        deleteTotBytes = deleteTotBytesBefore;//未删除的项不计入
                        deleteFileNum = deleteFileNumBefore;
                        deleteDirNum = deleteDirNumBefore;
                        JsHelper.Alert_Back("服务器忙，操作失败，请稍后再试！");
                        deleteFailed = true;
                    }


                }//循环结束

                //计算新空间容量
                if (!FSObjIsTooMuch && !this.SpaceStaticError)
                {
                    // Totals are adjusted only when neither flag is set. The result is clamped at
                    // zero, e.g. 1,000 bytes used minus 1,500 measured gives 0.
                    double tmpTotSpace = spaceUsed - deleteTotBytes;
                    if (tmpTotSpace < 0)
                    {
                        tmpTotSpace = 0;
                    }
                    spaceUsed = tmpTotSpace;
                    RefreshSpaceUsedCookie(tmpTotSpace);

                    RefreshFSObjCountInfoForDelete(deleteDirNum, deleteFileNum);
                }
                // Ends the response so that an alert written inside the loop is shown instead of
                // being lost to the redirect.
                if (deleteFailed)
                {
                    Response.End();
                }

                Response.Redirect(pageName + "?SubPath=" + Server.UrlEncode(subPath), true);
            }
            #endregion         
        }
        /// <summary>
        /// 压缩文件或文件夹
        /// </summary>
        public void btnZip_Click(object sender, System.EventArgs e)
        {
            // Zip acts only on the lower-cased values "zip" and "rar"; any other value produces
            // neither an archive nor a message. A missing radio field makes ToLower throw.
            string zipType = Request.Form["radio_zipType"].ToLower();

            if (SpaceStaticError)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "空间信息统计失败，该操作暂时无法使用！");
                return;
            }
            if (FSObjIsTooMuch)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "您的空间内的文件（夹）过多，该功能暂时无法使用，请删除一些文件（夹）后重试！");
                return;
            }
            
            Zip(zipType);
        }

        /// <summary>
        /// 解压zip文件
        /// </summary>
        public void btnUnzip_Click(object sender, System.EventArgs e)
        {
            // Applies the same pair of guards as btnZip_Click, reported in the unzip panel.
            if (this.SpaceStaticError)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "空间信息统计失败，该操作暂时无法使用！");
                return;
            }
            if (FSObjIsTooMuch)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "您的空间内的文件（夹）过多，该功能暂时无法使用，请删除一些文件（夹）后重试！");
                return;
            }
            Unzip();
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        public void Zip(string zipType)
        {
            // Applies a 20-item limit and a 50 MB limit to the selection, then builds the archive
            // name from txtZipFileName plus zipType. For "rar" it runs the archiver registered in
            // the registry as a hidden process; for "zip" it hands a pipe-separated name list to
            // Zip. On success both branches recount space with ReloadSpaceUsed and redirect back.
            if (string.IsNullOrEmpty(Request["chkBox"]))
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "请选择要操作的项!");
                return;
            }


            string chkBoxValue = Request.Form["chkBox"];
            string[] fsInfoArr = chkBoxValue.Split(',');
            //在线压缩的文件（夹）数最多达20个
            if (fsInfoArr.Length > 20)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "由于在线压缩比较耗费服务器资源，每次最多只允许压缩20个以内的文件/文件夹!");
                return;
            }
            //在线压缩的文件（夹）总容量不能超过 50M
            double totSize = 0;
            // Folders are sized recursively. A folder whose size cannot be read adds nothing but
            // stays in the selection.
            for (int i = 0; i < fsInfoArr.Length; i++)
            {
                string[] detail = fsInfoArr[i].Split('|');
                string fsType = detail[1];
                string fsName = Request.Form["fsName" + detail[0]];

                string fsPhyPath = currPhyDir + "\\" + fsName;
                if (!IsInUserRoot(fsPhyPath))
                {
                    AjaxJsHelper.Alert(UpdatePanel_For_Zip, "压缩失败！");
                    return;
                }
                if (fsType.ToUpper() != Enums.FsType.Directory.ToString().ToUpper())
                {
                    long fsSize = Helper.GetFileLength(fsPhyPath);
                    totSize += fsSize;
                }
                else
                {
                    try
                    {
                        double dirSize = Helper.GetTotalFileLength(fsPhyPath);
                        totSize += dirSize;
                    }
                    catch
                    {
                    }
                }
            }
            // 50 × 2^20 = 52,428,800 bytes.
            long allowSize = Convert.ToInt64(50 * Math.Pow(2, 20));
            if (totSize > allowSize)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "由于在线压缩比较耗费服务器资源，所以每次要压缩文件的总大小不能超过50M.");
                return;
            }

            //构建压缩文件名
            string zipFileName = txtZipFileName.Text.Trim() + "." + zipType;
            // The archive name comes from a text box, so it is checked against the root and for an
            // existing file before anything is written.
            if (!IsInUserRoot(currPhyDir + "\\" + zipFileName))
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "压缩失败！");
                return;
            }
            //判断要创建的zip文件名是否已存在
            if (System.IO.File.Exists(currPhyDir + "\\" + zipFileName))
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Zip, "文件" + zipFileName + "已经存在，请换个一名称！");
                return;
            }

            string serverDir = currPhyDir;
            if (!serverDir.EndsWith("\\"))
            {
                serverDir += "\\";
            }

            //-------------------------rar压缩格式-------------------------
            if (zipType == "rar")
            {
                //构建rar压缩命令
                string fsNames = string.Empty;
                for (int i = 0; i < fsInfoArr.Length; i++)
                {
                    string[] detail = fsInfoArr[i].Split('|');
                    string fsType_v4 = detail[1];
                    string fsName_v4 = Request.Form["fsName" + detail[0]];
                    fsNames += " \"" + serverDir + fsName_v4.Replace("\"", "") + "\"";
                }
                if (fsNames.Length > 0)
                {
                    fsNames = fsNames.Remove(0, 1);
                }

                try
                {
                    //使用WinRAR的命令参数功能动态生成rar文件
                    //第一步：从注册表获取前插件程序的安装路径
                    //如 C:\\Program Files\\WinRAR\\WinRAR.exe
                    RegistryKey Reg;
                    // The archiver's path is read from its open command under HKEY_CLASSES_ROOT. A
                    // missing key leaves Reg null, and the resulting exception lands in the catch
                    // as "压缩失败！".
                    Reg = Registry.ClassesRoot.OpenSubKey("Applications\\WinRAR.exe\\Shell\\Open\\Command");
                    object objCommand;
                    objCommand = Reg.GetValue("");
                    string sCommand;
                    sCommand = objCommand.ToString();
                    //关闭注册表
                    Reg.Close();
                    sCommand = sCommand.Substring(1, sCommand.Length - 7);


                    //第二步：构建相关参数
                    string cmdArgs = " a    \"" + serverDir + zipFileName.Replace("\"", "") + "\" " + fsNames + " -r";

                    // The arguments name the archive, the quoted sources and -r. The process runs
                    // hidden with the current folder's full path as its working directory.
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = sCommand;
                    startInfo.Arguments = cmdArgs;
                    //设置不在新窗口中启动新的进程
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    //设置要启动的应用程序的工作目录
                    startInfo.WorkingDirectory = Path.GetFullPath(serverDir);

                    Process p = new Process();
                    p.StartInfo = startInfo;
                    //启动进程
                    p.Start();
                    //等待进程直到直到退出，超时则结束它
                    Helper.WaitForArchiver(p);
                    //释放WinRAR进程及其所有资源
                    p.Close();
                     
                   
                    // The archive's size is not known in advance, so the whole space is recounted
                    // instead of adjusted.
                    ReloadSpaceUsed();
                    AjaxJsHelper.Alert_Redirect(UpdatePanel_For_Zip, "压缩完成！", pageName + "?SubPath=" + Server.UrlEncode(subPath));
                }
                catch (Exception)
                {
                    AjaxJsHelper.Alert(UpdatePanel_For_Zip, "压缩失败！");
                }
                return;

            }

            //------------------------zip压缩格式-------------------------
            //此部分功能由Zip.cs类实现
            if (zipType == "zip")
            {
                // Builds "name1|name2|...|archive", with each selected name followed by "|" and
                // the archive name last, e.g. "a.txt|img|out.zip".
                string fileNames = string.Empty;
                for (int i = 0; i < fsInfoArr.Length; i++)
                {
                    string[] detail = fsInfoArr[i].Split('|');
                    string fsType_v5 = detail[1];
                    string fsName_v5 = Request.Form["fsName" + detail[0]];

                    fileNames += fsName_v5 + "|";
                }
                if (!fileNames.EndsWith("|"))
                {
                    fileNames += "|";
                }
                fileNames += zipFileName;
                try
                {
                    FSManager.Components.Zip zip = new Zip();
                    zip.ServerDir = serverDir;
                    zip.ZipFile(fileNames);
                }
                catch (Exception)
                {
                    JsHelper.Alert_Back("在线压缩失败，可能是由于文件过大或zip文件的版本问题！");
                    Response.End();
                }
                ReloadSpaceUsed();
                AjaxJsHelper.Alert_Redirect(UpdatePanel_For_Zip, "压缩完成！", pageName + "?SubPath=" + Server.UrlEncode(subPath));
            }
        }
        /// <summary>
        /// 解压文件
        /// </summary>
        public void Unzip()
        {

            // Extracts one selected .zip or .rar file into a folder named after it. That folder
            // goes either beside the archive or into a folder picked from ddlDirListForUnzip. Zip
            // archives go through Zip.UnZipFile. Rar archives are extracted by the registered
            // archiver into a temporary "(1)" folder, which is then moved to the final name.
            if (string.IsNullOrEmpty(Request["chkBox"]))
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "请选择要操作的项!");
                return;
            }

            string chkBoxValue = Request.Form["chkBox"];
            string[] fsInfoArr = chkBoxValue.Split(',');
            //由于每次只允许解压一个文件，所以只取第一个值
            string[] detail = fsInfoArr[0].Split('|');
            string fsType = detail[1];
            string oldUnzipFileName = Request.Form["fsName" + detail[0]];
            // The size is read before the extension and count checks, so it always comes from the
            // first selected item, even when more than one is posted.
            long oldUnzipFileSize = Helper.GetFileLength(currPhyDir + "\\" + oldUnzipFileName);
            string fileExtension = string.Empty;
            if (oldUnzipFileName.IndexOf(".") == -1)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "要解压的文件既不是zip格式也不是rar格式！");
                return;
            }
            else
            {
                // The extension is everything after the last dot, lower-cased, so "Data.ZIP" is
                // accepted as "zip".
                fileExtension = oldUnzipFileName.Remove(0, oldUnzipFileName.LastIndexOf(".") + 1).ToLower();
                //所谓合法的文件名就是文件扩展名为zip或者rar，不区分大小写
                if (fileExtension != "zip" && fileExtension != "rar")
                {
                    AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "要解压的文件既不是zip格式也不是rar格式！");
                    return;
                }

            }
            //根据zip或rar文件后缀名调应不同的解压方法
            bool isZipFile = (fileExtension == "zip");
            bool isRarFile = (fileExtension == "rar");

            //每次只能解压一个文件，且在线解压的文件不能超过50M
            if (fsInfoArr.Length > 1)
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "每次只能解压一个文件！");
                return;
            }
            long allowSize = Convert.ToInt64(50 * Math.Pow(2, 20));
            // Uses the same 50 MB limit as Zip, measured on the archive file itself rather than on
            // its unpacked size.
            if (oldUnzipFileSize > allowSize)
            {
                AjaxJsHelper.Alert(ddlDirListForUnzip, "由于在线解压比较耗费服务器资源，所以每次要解压的文件大小不能超过50M.");
                return;
            }

            //服务器目录，指包含要解压的zip文件的目录
            string serverDir = currPhyDir;
            if (!serverDir.EndsWith("\\"))
            {
                serverDir += "\\";
            }

            //解压到当前目录(相对于要解压的zip或rar文件来说)还是其它目录
            string zipFileDir = string.Empty;
            // The "other" option uses the dropdown's selected value, which LoadAllDirs fills with
            // full physical paths.
            if (rbnUnzipLocation.SelectedValue == "other")
            {
                zipFileDir = ddlDirListForUnzip.SelectedValue;
            }
            else
            {
                zipFileDir = serverDir;
            }
            if (!zipFileDir.EndsWith("\\"))
            {
                zipFileDir += "\\";
            }

            //截取压缩文件中不包含扩展名的文件名，如如将x.zip文件压缩为x时就截取x
            string dirNameByOldUnzipFile = string.Empty;
            if (oldUnzipFileName.IndexOf(".") != -1)
            {
                // The output folder name is the archive name without its last extension, e.g.
                // "abc.rar" gives "abc".
                dirNameByOldUnzipFile = oldUnzipFileName.Substring(0, oldUnzipFileName.LastIndexOf("."));
            }
            else
            {
                dirNameByOldUnzipFile = oldUnzipFileName;
            }
            // Both the archive and the output folder must lie inside the root. This matters when
            // the destination comes from the dropdown.
            if (!IsInUserRoot(serverDir + oldUnzipFileName) || !IsInUserRoot(zipFileDir + dirNameByOldUnzipFile))
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "解压失败！");
                return;
            }
            //------------------在线解zip包------------------ 
            //此部分功能由Zip.cs类实现
            if (isZipFile)
            {
                try
                {
                    // Zip archives are extracted straight to zipFileDir + name; the
                    // existing-folder check further down applies only to rar files.
                    string unzipedDirPath = zipFileDir + dirNameByOldUnzipFile;
                    FSManager.Components.Zip zip = new Zip();
                    zip.ServerDir = serverDir;
                    zip.UnZipFile(oldUnzipFileName, unzipedDirPath, "", "");
                }
                catch (Exception exp)
                {
                    AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "解压失败：" + exp.Message);
                    return;
                }
                ReloadSpaceUsed();
                AjaxJsHelper.Alert_Redirect(UpdatePanel_For_Unzip, "解压完成！", pageName + "?SubPath=" + Server.UrlEncode(subPath));

                return;
            }

            //------------------在线解rar包------------------ 
            //注意：微软一直没有开放rar格式压缩MIME类型插件的SDK，所以要获得WinRAR对rar格式文件的解压功能，
            //服务器上仍然需要WinRAR.exe的支持，关于rar格式的解压程序采用的是WinRar的命令参数，用到了System.Diagnostics.Process进程类
            if (oldUnzipFileName.IndexOf(" ") != -1)
            {
                // Rar names containing a space are refused before any folder is created.
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "要解压的rar文件名中含有空格，请重名文件以去掉空格，然后再试！");
                return;
            }

            //用于临时存放解压文件的目录。存放要解压的文件名称为“文件名”的文件文件夹如：abc.rar，则存放目录为：原压缩包目录/abc(1)
            string tmpDirPath = zipFileDir + dirNameByOldUnzipFile + "(1)\\";
            //真正存放要解压的目的文件的文件夹如：原压缩包目录/abc
            string realDirPath = zipFileDir + dirNameByOldUnzipFile + "\\";

            // The final folder must not exist yet, since Directory.Move throws when its
            // destination already exists.
            if (Directory.Exists(realDirPath))
            {
                AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "文件夹[ " + dirNameByOldUnzipFile.Replace("'", "’") + " ]已经存在，请解压到其它目录！");
                return;
            }
            if (isRarFile)
            {
                try
                {
                    //如果用于存放解压文件的目录不存在则创建
                    if (!Directory.Exists(tmpDirPath))
                    {
                        Directory.CreateDirectory(tmpDirPath);
                    }
                    RegistryKey Reg;
                    Reg = Registry.ClassesRoot.OpenSubKey("Applications\\WinRAR.exe\\Shell\\Open\\Command");
                    object objCommand;
                    objCommand = Reg.GetValue("");
                    string sCommand;
                    sCommand = objCommand.ToString();
                    //关闭注册表
                    Reg.Close();
                    sCommand = sCommand.Substring(1, sCommand.Length - 7);

                    // Both the archive and the target are quoted absolute paths, with double
                    // quotes removed from the archive name.
                    string cmdArgs = "X \"" + serverDir + oldUnzipFileName.Replace("\"", "") + "\" \"" + Path.GetFullPath(tmpDirPath) + "\"   -y";

                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = sCommand;
                    startInfo.Arguments = cmdArgs;
                    //设置不在新窗口中启动新的进程
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    //设置要启动的应用程序的工作目录
                    startInfo.WorkingDirectory = Path.GetFullPath(serverDir);

                    Process p = new Process();
                    p.StartInfo = startInfo;
                    //启动进程
                    p.Start();
                    //等待进程直到直到退出，超时则结束它
                    Helper.WaitForArchiver(p);
                    //释放WinRAR进程及其所有资源
                    p.Close();

                    //重命名Realdirpath目录下的相应文件
                    string tmpDirPath_v2 = tmpDirPath + userSpaceWWWROOTDir.Substring(Path.GetPathRoot(userSpaceWWWROOTDir).Length);
                    string realDirPath_v2 = realDirPath;

                    //使用Directory.Move()方法须对目标目录的访问（读写）权限以及对源目录的“删除”权限，要不然会报“拒绝访问”错误。
                    try
                    {
                        if (Directory.Exists(tmpDirPath_v2))
                        {
                            Directory.Move(tmpDirPath_v2, realDirPath_v2);
                            Directory.Delete(tmpDirPath, true);//删除临时文件夹
                        }
                        else//压缩包内是相对路径时，临时文件夹即是解压出的内容
                        {
                            Directory.Move(tmpDirPath, realDirPath_v2);
                        }
                    }
                    catch (Exception)
                    {
                        // Rethrown so that the outer catch reports "解压失败！".
                        throw;
                    }
                    ReloadSpaceUsed();
                    AjaxJsHelper.Alert_Redirect(UpdatePanel_For_Unzip, "解压完成！", pageName + "?SubPath=" + Server.UrlEncode(subPath));
                }
                catch (Exception)
                {
                    AjaxJsHelper.Alert(UpdatePanel_For_Unzip, "解压失败！");
                }
            }


        }
        /// <summary>
        /// 将文件解压到当前目录与解压到其它目录选择改变时触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void rbnUnzipLocation_OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Each switch to "other" clears the folder list and refills it from the whole user
            // space. If loading fails, the selection falls back to the "current" option.
            string location = rbnUnzipLocation.SelectedValue;
            if (location == "other")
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
                    rbnUnzipLocation.Items.FindByValue("current").Selected = true;
                }
            }
            else
            {
                panel_dirListForUnzip.Visible = false;
            }
        }
        /// <summary>
        /// 递归加载当前用户空间下的所有子目录
        /// </summary>
        /// <param name="phyDirPath"></param>
        private void LoadAllDirs(string phyDirPath)
        {
            // Walks the folder tree depth first, adding each folder before its subfolders and
            // skipping files. The first ListItem argument is the displayed text. So the variable
            // named value, which is the path with Server.MapPath("/") removed and forward slashes,
            // is what users see. The variable named text, the physical path, is what Unzip reads
            // as SelectedValue.
            DirectoryInfo phyDir = new DirectoryInfo(phyDirPath);


            FileSystemInfo[] fsArr = phyDir.GetFileSystemInfos();

            foreach (FileSystemInfo fsInfo in fsArr)
            {
                string temp_fsName = fsInfo.Name.Replace("\\", "/");
                //只处理文件夹
                if (fsInfo is DirectoryInfo)
                {
                    string text = phyDirPath + "\\" + temp_fsName;
                    string root = Server.MapPath("/");
                    string tt = text;
                    // If the site root is not a prefix of the path, Replace leaves the path whole,
                    // and the displayed text is the full physical path with forward slashes.
                    string value = tt.Replace(root, "").Replace("\\", "/");//视在用户空间内处理
                    //向文件夹下拉列表中添加数据项
                    this.ddlDirListForUnzip.Items.Add(new ListItem(value, text));
                    LoadAllDirs(text);

                }
            }
        }
        //----------------以下方法为文件属性管理方法---------------------------

        /// <summary>
        /// 创建文件
        /// </summary>
        public void btnCreateNewFile_Click(object sender, System.EventArgs e)
        {
            //获取一个用户的磁盘空间设置，通过复写的方法可实现多鉴权
            if (this.SpaceStaticError)
            {
                AjaxJsHelper.Alert(UpdatePanel1, "空间信息统计失败，该操作暂时无法使用！");
                return;
            }

            // The selected template decides the content. "txt" and unknown values create an empty
            // file; the other values copy the matching PageTemplates file to the new name.
            string fileTemplate = ddlFileTemplateList.SelectedValue;
            //文件名
            string fileName = txtFileName.Text.Trim();

            //文件路径
            string finalFilePath = currPhyDir + "\\" + fileName;
            // A name that resolves outside the user root is refused before the existence check.
            if (!IsInUserRoot(finalFilePath))
            {
                AjaxJsHelper.Alert(UpdatePanel1, "创建文件失败！");
                return;
            }
            try
            {
                //判断要创建的文件是否已存在
                if (FSOperation.FileExists(finalFilePath))
                {
                    AjaxJsHelper.Alert(UpdatePanel1, "文件[" + fileName + "]已经存在，请换一个文件名重试！");
                    return;
                }
                string sourceFilePath = string.Empty;//创建的空文件将要复制的模板文件路径
                string destFilePath = finalFilePath;//被复制生成的最终文件路径
                switch (fileTemplate)
                {
                    case "txt":
                        FSOperation.CreateFile(finalFilePath);
                        break;
                    case "html":
                        sourceFilePath = Server.MapPath("PageTemplates/html.html");
                        destFilePath = finalFilePath;
                        FSOperation.CopyFile(sourceFilePath, destFilePath);
                        break;
                    case "asp":
                        sourceFilePath = Server.MapPath("PageTemplates/asp.asp");
                        destFilePath = finalFilePath;
                        FSOperation.CopyFile(sourceFilePath, destFilePath);
                        break;
                    case "aspx":
                        sourceFilePath = Server.MapPath("PageTemplates/aspx.aspx");
                        destFilePath = finalFilePath;
                        FSOperation.CopyFile(sourceFilePath, destFilePath);
                        break;
                    case "css":
                        sourceFilePath = Server.MapPath("PageTemplates/css.css");
                        destFilePath = finalFilePath;
                        FSOperation.CopyFile(sourceFilePath, destFilePath);
                        break;
                    case "xml":
                        sourceFilePath = Server.MapPath("PageTemplates/xml.xml");
                        destFilePath = finalFilePath;
                        FSOperation.CopyFile(sourceFilePath, destFilePath);
                        break;
                    default://创建文本文件
                        FSOperation.CreateFile(finalFilePath);
                        break;
                }




                //刷新当前文件（夹）总数信息
                long modifiedSubFolderNum = 1;//此功能表示增加了一个文件夹
                long modifiedFileNum = 1;//此功能表示增加了一个文件
                RefreshFSObjCountInfoForAdded(modifiedSubFolderNum, modifiedFileNum);

                AjaxJsHelper.Alert_Redirect(UpdatePanel1, "文件创建成功！", pageName + "?SubPath=" + Server.UrlEncode(subPath));
            }
            catch (Exception)
            {
                AjaxJsHelper.Alert(UpdatePanel1, "创建文件失败！");
            }
        }
        /// <summary>
        /// 创建新的子文件夹
        /// </summary>
        public void btnCreateNewDirectory_Click(object sender, System.EventArgs e)
        {
            //获取一个用户的磁盘空间设置，通过复写的方法可实现多鉴权
            if (this.SpaceStaticError)
            {
                AjaxJsHelper.Alert(UpdatePanel2, "空间信息统计失败，该操作暂时无法使用！");
                return;
            }

            //文件夹名
            string newDirName = txtNewDirName.Text.Trim();

            //构建新建文件夹的物理目录
            string physicalURL = currPhyDir + "\\" + newDirName;
            // The new folder's path is checked against the root before creation. An existing
            // folder only alerts and leaves the totals unchanged.
            if (!IsInUserRoot(physicalURL))
            {
                AjaxJsHelper.Alert(UpdatePanel2, "创建文件夹失败，请检查您输入的文件夹名是否为有效名称！");
                return;
            }
            try
            {
                //判断要创建的文件夹是否已存在
                if (FSOperation.DirectoryExists(physicalURL))
                {
                    AjaxJsHelper.Alert(UpdatePanel2, "文件夹[" + newDirName + "]已经存在，请换一个名字重试！");
                }
                else
                {
                    FSOperation.CreateDirectory(physicalURL);



                    //刷新当前文件（夹）总数信息
                    long modifiedSubFolderNum = 1;//此功能表示增加了一个文件夹
                    long modifiedFileNum = 0;//此功能表示此次没有增加文件
                    RefreshFSObjCountInfoForAdded(modifiedSubFolderNum, modifiedFileNum);


                    AjaxJsHelper.Alert_Redirect(UpdatePanel2, "文件夹创建成功！", pageName + "?SubPath=" + Server.UrlEncode(subPath));
                }
            }
            catch (Exception exp)
            {
                AjaxJsHelper.Alert(UpdatePanel2, "创建文件夹失败，请检查您输入的文件夹名是否为有效名称！" + exp.Message);
            }
        }

        /// <summary>
        /// 重命名文件系统对象（可能是文件夹也可能是文件）
        /// </summary>
        public void btnRenameFS_Click(object sender, System.EventArgs e)
        {
            //类型、新名称都为必填项
            string newFSName = txtFSName.Text.Trim();//新名称

            //构建新建文件夹的物理路径
            string fsNewPhyPath = currPhyDir + "\\" + newFSName;

            //获取文件系统对象类型和旧名称（使用update－Panel时，用这种隐藏文本框的方法来实现一些值的传递）
            string fsType = Request.Form["fsTypeForRename"];
            // The type and the old name come from hidden form fields rather than from controls.
            // Both the old and the new paths are checked against the root. A missing
            // fsTypeForRename makes ToLower throw, which the catch reports as a failed rename.
            string oldFSName = Request.Form["oldFSNameForRename"];
            if (string.IsNullOrEmpty(oldFSName))
            {
                AjaxJsHelper.Alert(UpdatePanel1, "重命名失败！");
                return;
            }
            if (!IsInUserRoot(fsNewPhyPath) || !IsInUserRoot(currPhyDir + "\\" + oldFSName))
            {
                AjaxJsHelper.Alert(UpdatePanel1, "重命名失败，请检查您输入的名称是否为有效名称！");
                return;
            }

            try
            {

                //当要重命名以文件夹时
                if (fsType.ToLower() == Enums.FsType.Directory.ToString().ToLower())
                {
                    //判断指定文件夹是否存在
                    if (FSOperation.DirectoryExists(fsNewPhyPath))
                    {
                        AjaxJsHelper.Alert(UpdatePanel1, "文件夹[" + newFSName + "]已经存在，请换一个名称重试！");
                    }
                    else
                    {

                        //构建原名称的物理路径
                        string fsOldPhyPath_v2 = currPhyDir + "\\" + oldFSName;

                        //开始重命名
                        string originalDirPath = fsOldPhyPath_v2;
                        string newDirPath = fsNewPhyPath;
                        FSOperation.RenameDirectory(originalDirPath, newDirPath);

                        AjaxJsHelper.Alert_Redirect(UpdatePanel1, "重命名成功！", pageName + "?SubPath=" + Server.UrlEncode(subPath));
                    }
                }

                //当要重命名以文件时
                else
                {
                    //判断要重命名的指定文件是否存在
                    if (FSOperation.FileExists(fsNewPhyPath))
                    {
                        AjaxJsHelper.Alert(UpdatePanel1, "文件[" + newFSName + "]已经存在，请换一个名称重试！");
                    }
                    else
                    {
                        //构建原名称的物理路径
                        string fsOldPhyPath_v3 = currPhyDir + "\\" + oldFSName;

                        //开始重命名
                        string originalFilePath = fsOldPhyPath_v3;
                        string newFilePath = fsNewPhyPath;
                        FSOperation.RenameFile(originalFilePath, newFilePath);

                        AjaxJsHelper.Alert_Redirect(UpdatePanel1, "重命名成功！", pageName + "?SubPath=" + Server.UrlEncode(subPath));
                    }
                }
            }
            catch (Exception)
            {
                AjaxJsHelper.Alert(UpdatePanel1, "重命名失败，请检查您输入的名称是否为有效名称！");
            }
        }

        /// <summary>
        /// 当进行了文件操作(Zip、Unzip)后需重新计算空间占用值并刷新Cookie和页面值
        /// </summary>
        private void ReloadSpaceUsed()
        {
            // Recounts the size, folders and files of the whole user space and overwrites the
            // cookie and the counts with the results. If counting throws, the previous values are
            // kept. Unlike the incremental updates in ActProcess, it does not assign spaceUsed.
            double tmpTotSpace = 0;
            
            long subFolderNum = 0;
            long fileNum = 0;
            try
            {
                tmpTotSpace = FSManager.Components.User.GetUserSpaceWWWROOTDirSpaceUsed(userSpaceWWWROOTDir, ref subFolderNum, ref fileNum);
            }
            catch
            {
                return;//统计失败时保留原有的值
            }

            RefreshSpaceUsedCookie(tmpTotSpace);
            RefreshFSObjCountInfo(subFolderNum, fileNum);
        }

        //当用户通过非授权方式（即没有使用系统中已设置过的用户名登陆）登陆系统后，需锁定一些功能（限制一些对文件的操作）
        /// <summary>
        /// 绑定打开和下载文件的格式
        /// </summary>
        /// <param name="serverDomain"></param>
        /// <param name="userID"></param>
        /// <param name="fsPath"></param>
        /// <param name="fsType"></param>
        /// <param name="fsName"></param>
        /// <param name="fsLink"></param>
        /// <returns></returns>
        public string ShowFsName(string serverDomain, string userID, string fsPath, string fsType, string fsName, string fsLink)
        {
            // Only an authenticated user with the 启用网络访问 flag gets the Format.ShowFsName variant,
            // which is built from serverDomain and userID. The other two cases use the
            // unauthenticated variant, which takes fsLink instead. Both variants receive
            // editFileTypes.
            if (IsAuthenticated)
            {
                if (FileAccessFlag == FileAccessFlag.启用网络访问)
                {
                    return Format.ShowFsName(serverDomain, userID, fsPath, fsType, fsName, editFileTypes);
                }
                return Format.ShowFsNameForUnAuthenticatedUser(fsPath, fsType, fsName, fsLink, editFileTypes);
            }
            return Format.ShowFsNameForUnAuthenticatedUser(fsPath, fsType, fsName, fsLink, editFileTypes);
        }
    }
}
