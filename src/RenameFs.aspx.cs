/*
 * Renames a file or folder inside the user's web root from query-string values, then sends the
 * browser to Route.aspx with SubPath. It checks the source path and the new name, then builds the
 * target in the source's own parent folder. Both absolute paths and the type go to
 * FSOperation.RenameFs.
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
using FSManager.Components.Utility;
using FSManager.Components.Enums;

public partial class RenameFs : BasePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        #region 根据指定参数构建目录

        string fsType = Request.QueryString["FsType"];
        string srcFsPath = Request.QueryString["SrcFsPath"];
        string destFsName = Request.QueryString["DestFsName"];
        string subPath = Request.QueryString["SubPath"];

        subPath = (subPath == null) ? string.Empty : subPath;

        if (string.IsNullOrEmpty(srcFsPath) || string.IsNullOrEmpty(destFsName))
        {
            JsHelper.Alert_Back("参数错误!");
            // Response.End stops processing after each alert, so later steps can rely on both
            // values being present.
            Response.End();
        }

        #region 防路径跳转入侵

        if (srcFsPath.IndexOf("./") != -1 || srcFsPath.IndexOf("/.") != -1 || 
            srcFsPath.IndexOf("\\.") != -1 || srcFsPath.IndexOf(".\\") != -1 || srcFsPath == "..")
        {
            JsHelper.Alert_Back("非法操作!");
            Response.End();
        }

        #endregion


        // The type match ignores case; any value other than the Directory name is checked as a
        // file name.
        if (fsType.ToUpper() == FsType.Directory.ToString().ToUpper())
        {

            if (!SecurityHelper.IsValidDirectoryName(destFsName))
            {
                JsHelper.Alert_Back("文件夹名中含有非法字符!");
                Response.End();
            }
        }
        else//文件
        {          
            if (!SecurityHelper.IsValidFileName(destFsName))
            {
                JsHelper.Alert_Back("文件名中含有非法字符!");
                Response.End();
            }
        }

        // Forward slashes become backslashes so the parent folder can be found at the last
        // backslash.
        srcFsPath = srcFsPath.Replace("/", "\\");

        //获取VIRTUAL空间在服务器上的物理存放路径
        string spaceRoot = userSpaceWWWROOTDir;

        if (!spaceRoot.EndsWith("\\"))
        {
            spaceRoot += "\\";
        }

        string destFsPath = string.Empty;

        // With root R and new name "new.txt", source "old.txt" gives "R\new.txt" and "a\b\old.txt"
        // gives "R\a\b\new.txt".
        if (srcFsPath.IndexOf("\\") == -1)//文件（夹）
        {
            destFsPath = spaceRoot + destFsName;
        }
        else//文件（夹）
        {
            destFsPath = spaceRoot + srcFsPath.Substring(0, srcFsPath.LastIndexOf("\\") + 1) + destFsName;
        }

        srcFsPath = spaceRoot + srcFsPath; //构建源文件在服务器上的绝对路径


        #endregion


        try
        {
            FSOperation.RenameFs(fsType, srcFsPath, destFsPath);
        }
        catch (Exception)
        {
            JsHelper.Alert_Redirect("服务器忙，请稍后再试!", "Route.aspx?SubPath=" + Server.UrlEncode(subPath));
        }

        Response.Redirect("Route.aspx?SubPath=" + Server.UrlEncode(subPath), true);
    }
}
