/*
 * Uploads one or more posted files into the user's current folder and shows how much space is
 * used. Page_Load builds the physical folder from SubPath and renders the usage bar. On an upload
 * postback it runs before btnUpload_Click. The click handler checks the combined size against the
 * capacity kept in ViewState and saves each file. It then updates the file count and the space
 * cookie and redraws the bar with the new total.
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

public partial class Upload : BasePage
{
    /// <summary>
    /// Physical path of the current folder, which ends in a backslash once Page_Load has run.
    /// </summary>
    private string currPhyDir;//当前目录的物理路径

    public string subPath;
    public double spaceCapacity;

    protected void Page_Load(object sender, EventArgs e)
    {
        #region 根据ROUTE参数构建目录

        subPath = Request.QueryString["SubPath"];

        if (subPath == null)
        {
            subPath = string.Empty;
        }
        else
        {
            // Any dot next to a slash or backslash, or a bare "..", sends the user back to the
            // root folder.
            if (subPath.IndexOf("./") != -1 || subPath.IndexOf("/.") != -1 || 
                subPath.IndexOf("\\.") != -1 || subPath.IndexOf(".\\") != -1 || subPath == "..")//防止恶意跳转
            {
                subPath = string.Empty;
            }
        }
        
        //获取当前磁盘上的VIRTUALSPACE目录
        string spaceRoot = userSpaceWWWROOTDir;

        if (!spaceRoot.EndsWith("\\"))
        {
            spaceRoot += "\\";
        }

        currPhyDir = spaceRoot + subPath;

        if (!currPhyDir.EndsWith("\\"))
        {
            currPhyDir += "\\";
        }

        #endregion

        // On the client, the click writes an uploading message into lblResult before the post
        // starts.
        this.btnUpload.Attributes.Add("onclick","document.all.lblResult.innerHTML='正在上传，请稍后...';");

        LoadSpaceInfo();

        if (!this.Page.IsPostBack)
        {
            // The link is set only on the first request; the literal's view state keeps it on
            // postbacks.
            this.literalForBigFileUploadByWeb.Text = "<a href='Upload3/Upload.aspx?SubPath=" + Server.UrlEncode(subPath) + "' target='_self'>[点此进入上传页面]</a>";
        }
    }

    private void LoadSpaceInfo()
    {
        if (!this.Page.IsPostBack)
        {
            spaceCapacity = FSManager.Components.User.GetUserSpaceCapacity(userID);
            this.ViewState["SpaceCapacity"] = spaceCapacity;
        }
        else
        {
            spaceCapacity = (double)this.ViewState["SpaceCapacity"];
        }

        // A used size of -1 means it was not counted; only the bar and the used and remaining
        // texts change then.
        if (spaceUsed == -1)
        {
            this.literal1.Text = "<td style='border:solid 1px #ffffff;text-align:center;'>统计失败...</td>";
            this.literalSpaceUsedInfo.Text = "未知";
            this.literalSpaceRemanent.Text = "未知";

            return;
        }

        // With 250 of 1000 the ratio is 0.25, and the percentage goes to the right of a 25% green
        // cell. From 0.5 to below 1 it goes inside the cell, and at 1 or more the cell fills the
        // row.
        float usedRate = Convert.ToSingle(Convert.ToDouble(spaceUsed) / Convert.ToDouble(spaceCapacity));
        float completementaryRate = 1 - usedRate;

        if (usedRate < 0.5)
        {
            this.literal1.Text = "<td style='border:solid 1px #ffffff;background-color:#c7e091;' width='" +
                usedRate.ToString("p") + "'></td><td width='" + completementaryRate.ToString("p") +
                "' align='left'>" + usedRate.ToString("p") + "</td>";
        }
        else if (usedRate >= 0.5 && usedRate < 1)
        {
            this.literal1.Text = "<td style='border:solid 1px #ffffff;background-color:#c7e091;text-align:center;' width='" +
                usedRate.ToString("p") + "'>" + usedRate.ToString("p") + "</td><td width='" + completementaryRate.ToString("p") + "'></td>";
        }
        else
        {
            this.literal1.Text = "<td style='border:solid 1px #ffffff;background-color:#c7e091;text-align:center;' width='" +
                usedRate.ToString("p") + "'>" + usedRate.ToString("p") + "</td>";
        }

        this.literalSpaceCapacity.Text = FSManager.Components.Format.FormatFileLength(spaceCapacity);
        this.literalSpaceRemanent.Text = FSManager.Components.Format.FormatFileLength(spaceCapacity - spaceUsed);
        this.literalSpaceUsedInfo.Text = FSManager.Components.Format.FormatFileLength(spaceUsed);

        if (spaceUsed >= spaceCapacity)
        {
            this.literalNote.Visible = true;
            this.literalNote.Text = "<div style='margin-top:3px;color:red;font-weight:bold;font-size:14px;'>" +
                "您的空间已满，请清除一些不必要的文件，然后才能上传新的文件:-）</div>";

            this.divShowUpload.Visible = false;
        }
        else
        {
            this.literalNote.Visible = false;
            this.divShowUpload.Visible = true;
        }
    }

    /// <summary>
    /// Runs LoadSpaceInfo again after spaceUsed changes; on a postback the capacity comes from
    /// ViewState, not a new lookup.
    /// </summary>
    private void ReloadSpaceInfo()
    {
        LoadSpaceInfo();
    }

    public void btnUpload_Click(object sender, EventArgs e)
    {
        try
        {
            long sizeOfFilesUploaded = 0;
            int filesUploaded = 0;
            string saveError = null;

            HttpFileCollection filesToUpload = Request.Files;

            #region 检查是否满足要求的大小

            // All input sizes are summed first, so a batch that would overflow is refused as a
            // whole. With 900 used of 1000, files of 60 and 50 sum to 1010 and nothing is saved,
            // while a total of exactly 1000 is allowed.
            long totalFilesSize = 0;
            for (int i = 0; i < filesToUpload.Count; i++)
            {
                HttpPostedFile singleFile = filesToUpload[i];

                totalFilesSize += singleFile.ContentLength;
            }

            if (spaceUsed + totalFilesSize > spaceCapacity)
            {
                FSManager.Components.Utility.JsHelper.Alert_Redirect("空间不足！", Request.Url.ToString());
                return;
            }

            #endregion

            for (int i = 0; i < filesToUpload.Count; i++)
            {
                HttpPostedFile singleFile = filesToUpload[i];

                string fileName = System.IO.Path.GetFileName(singleFile.FileName);
                string phyDestFile = System.IO.Path.Combine(currPhyDir, fileName);
               
                // An empty file input stops the loop; files saved before it stay saved and are
                // still counted below.
                if (fileName.Trim() == string.Empty)
                {
                    FSManager.Components.Utility.JsHelper.Alert_Back("请指定要上传的文件！");
                    break;
                }

                try
                {
                    singleFile.SaveAs(phyDestFile);
                    sizeOfFilesUploaded += singleFile.ContentLength;
                    filesUploaded++;
                }
                catch (Exception ex)//记下失败原因，继续上传其余的文件
                {
                    // Only the last failure message is kept.
                    saveError = ex.Message;
                }
            }

            // One failed save shows the failure text even though other files may have been saved.
            this.lblResult.Text = saveError != null ? "服务器忙,上传失败,请稍后再试!" + saveError :
                "上传成功，<a href=\"Route.aspx?SubPath=" + Server.UrlEncode(subPath) + "\">[返回查看]</a>";

            #region 写Cookie

            // Only bytes actually saved are added. The new total is stored in spaceUsed so that
            // ReloadSpaceInfo draws it.
            double spaceUsedCurr = spaceUsed + sizeOfFilesUploaded;

            this.spaceUsed = spaceUsedCurr;

            RefreshFSObjCountInfo(filesUploaded);

            RefreshSpaceUsedCookie(spaceUsedCurr);
            #endregion

            //已使用的空间数量有变化，刷新显示统计信息
            ReloadSpaceInfo();

        }
        catch (Exception ex)
        {
            // Errors outside the per-file try, such as from the count or cookie update, are shown
            // here.
            lblResult.Text = "服务器忙,上传失败,请稍后再试!" + ex.Message;
        }
    }
}
