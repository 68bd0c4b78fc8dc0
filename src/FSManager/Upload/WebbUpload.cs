/*
 * Reads one posted file from the current request and wraps it in UploadFile. UploadFile reports
 * its size and client-side name and can save it to disk. RegisterProgressBar only changes a
 * button's label on click; it tracks no progress.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace FSManager.Upload
{
    /// <summary>
    /// 单个大文件上传
    /// </summary>
    public class WebbUpload
    {
        /// <summary>
        /// 获取以指定表单域名称提交的文件
        /// </summary>
        public UploadFile GetUploadFile(string name)
        {
            // When no file field with this name was posted, the wrapper gets null. Its FileSize
            // then reads 0 and ClientFullPathName reads empty.
            return new UploadFile(HttpContext.Current.Request.Files[name]);
        }

        /// <summary>
        /// 点击按钮后显示正在上传的提示
        /// </summary>
        public void RegisterProgressBar(Button button)
        {
            // Setting onclick replaces any handler already on the button. The client script
            // changes only the button's text and then lets the submit continue.
            button.Attributes["onclick"] = "this.value='正在上传，请稍后...';";
        }
    }

    public class UploadFile
    {
        private HttpPostedFile postedFile;

        public UploadFile(HttpPostedFile postedFile)
        {
            this.postedFile = postedFile;
        }

        public long FileSize
        {
            // A FileSize of 0 covers two cases: no file was posted, or the posted file was empty.
            get { return postedFile == null ? 0 : postedFile.ContentLength; }
        }

        public string ClientFullPathName
        {
            get { return postedFile == null ? string.Empty : postedFile.FileName; }
        }

        public void SaveAs(string path)
        {
            // Unlike the properties, SaveAs calls the posted file with no null check. Callers
            // should confirm a file arrived, for example through FileSize, before calling it.
            postedFile.SaveAs(path);
        }
    }
}
