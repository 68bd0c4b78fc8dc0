/*
 * Upload page that saves one posted file into the user's web space and keeps a quota bar current.
 * Page_Load resolves the target folder from the SubPath query value. LoadSpaceInfo then fetches
 * capacity on the first request and carries it through ViewState on postbacks. btnUpload_Click
 * checks the quota, saves the file, adds its size to the inherited spaceUsed and redraws the bar.
 * lbnReUpload_Click undoes that upload using the name kept in txtUploadedFileName. Both handlers
 * push the new usage through RefreshSpaceUsedCookie and shift the object count by one.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FSManager.Components.WebComponents;
using FSManager.Upload;
using FSManager.Components;
using FSManager.Components.Utility;
namespace MSManager.Web.Upload3
{
    public partial class Upload : BasePage
    {
        /// <summary>
        /// 当前文件或文件夹路径的物理路径
        /// </summary>
        private string currPhyDir = null;
        /// <summary>
        /// 子文件夹路径
        /// </summary>
        public string subPath = null;
        //上传前空间容量
        public double spaceCapacity;
        /// <summary>
        /// Folder that uploads are written to and deleted from; Page_Load sets it to currPhyDir, so
        /// it ends with a backslash.
        /// </summary>
        private string fileSavedFolder = string.Empty;

        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            subPath = Request.QueryString["SubPath"];
            // 异常处理  
            if (subPath == null)
            {
                subPath = string.Empty;
            }
            // 异常处理   
            else if (subPath.IndexOf("./") != -1 || subPath.IndexOf("/.") != -1 || subPath.IndexOf("\\.") != -1 || subPath.IndexOf(".\\") != -1 || subPath == "..")
            {
                // Any SubPath with a dot next to a slash or backslash, or equal to "..", is
                // dropped and the target falls back to the web root; e.g. "docs/../x" contains
                // "/." and resets to empty.
                subPath = string.Empty;
            }
            string wwwRootDir = this.userSpaceWWWROOTDir;
            if (!(wwwRootDir.EndsWith("\\")))
            {
                wwwRootDir += "\\";
            }
            this.currPhyDir = wwwRootDir + subPath;
            if (!(this.currPhyDir.EndsWith("\\")))
            {
                this.currPhyDir += "\\";
            }
            this.fileSavedFolder = this.currPhyDir;
            LoadSpaceInfo();
        }

        /// <summary>
        /// 加载空间信息
        /// </summary>
        private void LoadSpaceInfo()
        {
            if (!Page.IsPostBack)   //不是回发
            {
                // Capacity is fetched only on the first request and cached in ViewState; postbacks
                // read it back, so the cast below relies on that first load having run.
                spaceCapacity = FSManager.Components.User.GetUserSpaceCapacity(userID);
                ViewState["SpaceCapacity"] = spaceCapacity;
            }
            else
            {
                spaceCapacity = (double)ViewState["SpaceCapacity"];
            }

            // A spaceUsed of -1 marks a failed usage count, which is shown as unknown with no
            // percentages.
            if (spaceUsed == -1)
            {
                this.literal1.Text = "<td style='border:solid 1px #ffffff;text-align:center;'>统计失败...</td>";
                this.literalSpaceUsedInfo.Text = "未知";
                this.literalSpaceRemanent.Text = "未知";
            }
            else
            {
                //已用占
                float usedWidth = Convert.ToSingle(Convert.ToDouble(spaceUsed) / Convert.ToDouble(spaceCapacity));
                //剩余占
                float remanentWidth = 1 - usedWidth;
                // Example: 30 used of 100 gives usedWidth 0.3 and remanentWidth 0.7. Below half,
                // the percentage label goes in the wide empty cell; otherwise it goes inside the
                // filled cell.
                if (usedWidth < 0.5) //used 小于50%
                {
                    this.literal1.Text = "<td style='border:solid 1px #ffffff;background-color:#c7e091;' width='" + usedWidth.ToString("p") + "'></td>" +
                        "<td width='" + remanentWidth.ToString("p") + "' align='left'>" + usedWidth.ToString("p") + "</td>";
                }
                else if (usedWidth > 0.5 && usedWidth < 1)
                {
                    this.literal1.Text = "<td style='border:solid 1px #ffffff;background-color:#c7e091;text-align:center;' width='" + usedWidth.ToString("p") + "'>" + usedWidth.ToString("p") + "</td>" +
                        "<td width='" + remanentWidth.ToString("p") + "'></td>";
                }
                else
                {
                    this.literal1.Text = "<td style='border:solid 1px #ffffff;background-color:#c7e091;text-align:center;' width='" + usedWidth.ToString("p") + "'>" + usedWidth.ToString("p") + "</td>";
                    //占满空间
                }


                this.literalSpaceCapacity.Text = Format.FormatFileLength(spaceCapacity);
                this.literalSpaceRemanent.Text = Format.FormatFileLength(spaceCapacity - spaceUsed);
                this.literalSpaceUsedInfo.Text = Format.FormatFileLength(spaceUsed);
                // Reaching or passing capacity disables the upload button until space is freed.
                if (spaceUsed >= spaceCapacity) //超过分配的存储空间了
                {
                    this.literalNote.Visible = true;
                    this.literalNote.Text = "<div style='margin-top:3px;color:red;font-weight:bold;font-size:14px;'>您的空间已满，请清除一些不必要的文件，然后才能上传新的文件:-）</div>";
                    this.btnUpload.Enabled = false;
                }
                else
                {
                    this.literalNote.Visible = false;
                    this.btnUpload.Enabled = true;
                }
            }
        }

        /// <summary>
        /// 重载空间信息
        /// </summary>
        private void ReloadSpaceInfo()
        {
            LoadSpaceInfo();
        }
        /// <summary>
        /// btnUpload_Click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        public void btnUpload_Click(object sender, System.EventArgs e)
        {
            string horizontalPathFilename = string.Empty;
            WebbUpload webUp = new WebbUpload();
            UploadFile upFile = webUp.GetUploadFile(this.fileUpload.ClientID);
            // The quota test uses the posted size before anything is written, and a total equal to
            // capacity passes; e.g. 90 used plus 10 against 100 is accepted.
            if (this.spaceUsed +upFile.FileSize > this.spaceCapacity)
            {
                JsHelper.Alert_Redirect("空间不足！", Request.Url.ToString());
                return;
            }

            // Keeps only the part after the last slash or backslash of the client path, e.g.
            // "C:\docs\a.txt" becomes "a.txt"; with no separator, index -1 plus one removes
            // nothing.
            string strFilename = upFile.ClientFullPathName.Remove(0, upFile.ClientFullPathName.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            string strFileExtension = strFilename.Remove(0, strFilename.LastIndexOf(".") + 1);

            if (string.IsNullOrEmpty(strFilename))
            {
                lblUploadInfo.Visible = true;
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }
            horizontalPathFilename = this.fileSavedFolder; //注意它是MapPath方式的路径
            //检查目录是否存在，如果不存在就创建
            try
            {
                if (!Directory.Exists(horizontalPathFilename))
                {
                    Directory.CreateDirectory(horizontalPathFilename);
                }
            }
            catch (Exception ex)
            {
                // A folder creation failure is rethrown with the original message appended, while
                // save failures below are only reported on the label.
                throw new Exception("创建文件夹失败！" + ex.Message);
            }
            string strSaveFilePath = System.IO.Path.Combine(horizontalPathFilename, strFilename);
            #region 3.保存文件
            try
            {
                upFile.SaveAs(strSaveFilePath);
            }
            catch (Exception ex)
            {
                lblUploadInfo.Visible = true;
                lblUploadInfo.Text = "服务器忙,上传失败!" + ex.Message;
                return;
            }
            #endregion

            lblUploadInfo.Text = "<div style='font-size:14px;margin-top:5px;'><font color='green'>上传成功!</font>" +
               "请 <a href='" + "../Route.aspx?SubPath=" + Server.UrlEncode(subPath) +
               "'><font color='blue'>[点此返回]</font></a>；</div>";

            #region 更新空间使用情况

            // The button stays disabled after success. The stored name lets lbnReUpload_Click find
            // and remove this same file.
            this.btnUpload.Enabled = false;
            this.txtUploadedFileName.Text = strFilename;
            // Usage grows by the uploaded size, both locally and in the cookie, and the object
            // count goes up by one.
            double d=spaceUsed + upFile.FileSize;
            this.spaceUsed = d;
            RefreshSpaceUsedCookie(d);
            //刷新“我的空间”中的文件和文件夹数
            int n = 1;
            RefreshFSObjCountInfo(n);
            #endregion

            //显示空间信息
            ReloadSpaceInfo();
        }

        protected void btnUpload_Load(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            WebbUpload webUp = new WebbUpload();
            // Registers the progress bar against the button each time the button loads.
            webUp.RegisterProgressBar(btn);
        }
        //重新上传文件
        protected void lbnReUpload_Click(object sender, EventArgs e)
        {
            this.btnUpload.Enabled = true;
            this.divHidden.Visible = false;
            string uploadedFileName = this.txtUploadedFileName.Text;
            // Path parts are stripped again and "." or ".." are rejected, because the text box
            // value comes back from the client.
            uploadedFileName = uploadedFileName.Remove(0, uploadedFileName.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            if (string.IsNullOrEmpty(uploadedFileName) || uploadedFileName == "." || uploadedFileName == "..")
            {
                return;
            }
            string delFilePath = this.fileSavedFolder +"\\"+ uploadedFileName;
            try
            {
                string folderFullPath = Path.GetFullPath(this.fileSavedFolder);
                if (!folderFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    folderFullPath += Path.DirectorySeparatorChar;
                }
                // Both paths are normalised. The folder gets a trailing separator so the prefix
                // test cannot match a sibling such as "img2" for "img".
                string delFileFullPath = Path.GetFullPath(delFilePath);
                if (delFileFullPath.StartsWith(folderFullPath, StringComparison.OrdinalIgnoreCase) && File.Exists(delFileFullPath))
                {
                    // The length is read before deletion, since the file is gone afterwards. If
                    // deletion throws, the empty catch leaves spaceUsed and the counts unchanged.
                    double d = spaceUsed - Helper.GetFileLength(delFileFullPath);
                    File.Delete(delFileFullPath);
                    this.spaceUsed = d;
                    RefreshSpaceUsedCookie(d);
                    RefreshFSObjCountInfo(-1);
                    ReloadSpaceInfo();
                }
            }
            catch { }
        }
    }
}
