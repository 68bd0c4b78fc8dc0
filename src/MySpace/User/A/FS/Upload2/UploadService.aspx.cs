/*
 * Accepts one posted file into the user's current folder, then updates the stored space use and
 * file count. It rebuilds the folder from SubPath the way the upload pages do. It stops with a
 * plain-text reply when the space is full or no file was posted. Only the first file is saved,
 * under the name sent in the fileName form field.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using FSManager.Components;
using FSManager.Components.WebComponents;

namespace MySpace.User.A.FS.Upload2
{
    public partial class UploadService : BasePage
    {
        private string currPhyDir;//当前目录的物理路径
        public string subPath;
        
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
            #region 验证空间使用情况

            double spaceCapacity = FSManager.Components.User.GetUserSpaceCapacity(userID);

            if (spaceUsed >= spaceCapacity)
            {
                Response.Write("空间已满！");
                // Response.End stops the request here, so the steps below run only when there is
                // room.
                Response.End();
            }

            #endregion

            long fileSizeUploaded = 0;

            HttpFileCollection filesToUpload = Request.Files;

            if (filesToUpload.Count == 0)
            {
                Response.Write("请勿直接访问本文件");
                Response.End();
            }
            string fileSavedFolder = currPhyDir;

            HttpPostedFile fileToSave = filesToUpload[0];

            // A missing or empty first file ends the request with no reply text and no changes.
            if (fileToSave != null && fileToSave.ContentLength > 0)
              {

                  // The check is strict: with 900 used of 1000, a 100-byte file sums to 1000,
                  // which is not below 1000, so it is refused.
                  if (spaceUsed + fileToSave.ContentLength < spaceCapacity)
                  {
                      // GetFileName keeps only the last path segment of the client-supplied name,
                      // so any directory parts are dropped.
                      string filenameSaved = fileSavedFolder + System.IO.Path.GetFileName(Request.Form["fileName"]);
                      fileToSave.SaveAs(filenameSaved);

                      fileSizeUploaded += fileToSave.ContentLength;

                      double spaceUsedCurr = spaceUsed + fileSizeUploaded;

                      spaceUsed = spaceUsedCurr;

                      RefreshSpaceUsedCookie(spaceUsedCurr);

                      // Each request carries a single file, so the file count rises by one per
                      // call.
                      int newFsCount = 1;//多文件上传

                      RefreshFSObjCountInfo(newFsCount);
                  }
                  else
                  {
                      Response.Write("空间不足！");
                      Response.End();
                  }
            }
            
              
        }   
    }
}
