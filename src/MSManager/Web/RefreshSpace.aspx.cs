/*
 * Recounts the space used and the file and folder totals under the user's web-root folder after a
 * verification code check. A successful click stores the used size through RefreshSpaceUsedCookie
 * and the counts through RefreshFSObjCountInfo. It then alerts and reloads the page through
 * AjaxJsHelper and UpdatePanel1, while failures appear in lblRefreshInfo.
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

namespace MSManager.Web
{
    public partial class RefreshSpace : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnRefresh_Click(object sender, EventArgs e)
        {
            // A missing session code is reported as invalid, and a mismatch with the trimmed input
            // is reported as wrong; the comparison is exact and case-sensitive.
            if (Session["MYSPACE_VFYCODE_FOR_REFRESHSPACE"] == null)
            {
                AjaxJsHelper.Alert_Redirect(UpdatePanel1, "验证码无效！", Request.Url.ToString());
                return;
            }
            string inputVfyCode = txtVfyCode.Text.Trim();
            if (Session["MYSPACE_VFYCODE_FOR_REFRESHSPACE"].ToString() != inputVfyCode)
            {
                AjaxJsHelper.Alert_Redirect(UpdatePanel1, "验证码填写错误！", Request.Url.ToString());
                return;
            }

            try
            {
                double cntUsedSpace = 0;
                long cntFsCount = 0L;
                long cntFolderCount = 0L;
                
                #region 统计空间已使用大小及文件数量
                
                try
                {
                    cntUsedSpace = FSManager.Components.User.GetUserSpaceWWWROOTDirSpaceUsed(userSpaceWWWROOTDir, ref cntFsCount, ref cntFolderCount);
                }
                catch
                {
                    // Any counting error becomes this fixed message, which the outer catch appends
                    // to the red failure text.
                    throw new Exception("统计空间已使用大小及文件（夹）数量失败！");
                }


                #endregion

                #region 写Cookie

                RefreshSpaceUsedCookie(cntUsedSpace);

                #endregion

                #region 刷新文件（夹）数量信息到数据表

                RefreshFSObjCountInfo(cntFsCount, cntFolderCount);

                #endregion

                AjaxJsHelper.Alert_Redirect(UpdatePanel1, "刷新完毕！", Request.Url.ToString());
            }
            catch (Exception ex)
            {
                this.lblRefreshInfo.Text = "<span style='color:red;'>刷新失败！" + ex.Message + "</span>";
            }
        }
    }
}
