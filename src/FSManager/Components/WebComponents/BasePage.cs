/*
 * Base class for the file-manager pages: during Init it stops requests without a login, then fills
 * public fields that derived pages read, such as userID, siteConfig, the application paths, the
 * user's space root directory and the space already used. The root directory and the space-used
 * figure are first taken from UserData and only computed, then stored back, when missing, so later
 * requests skip that work. The directory check and space-used read run only for URLs containing
 * /fs/ or /myspacebasisinfo.aspx. During Load it rewrites the title and meta tags and inserts the
 * common stylesheet; the remaining members build HTML snippets or read and write cookies holding
 * object counts, a quota flag and a static-file error flag.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Caching;

using FSManager.UserMembership;
using FSManager.Components.Utility;
using FSManager.Components.Config;

namespace FSManager.Components.WebComponents
{
    public class BasePage : System.Web.UI.Page
    {
        #region 公共属性
        /// <summary>
        /// Root-relative theme paths; AttachImage prefixes image names with
        /// CurrentTheme_Images_AppFolder.
        /// </summary>
        public string CurrentTheme = "Default";
        public string CurrentTheme_StyleSheet_AppFolder = "/App_Themes/Default/Css/";
        public string CurrentTheme_Images_AppFolder = "/App_Themes/Default/Images/";
        public string CurrentTheme_FunctionImages_AppFolder = "/App_Themes/Default/Images/Functions/";
        /// <summary>
        /// A derived page overrides this to return false to skip the header rewriting and
        /// stylesheet insertion done in OnLoad.
        /// </summary>
        public virtual bool LoadCommonStylesheets
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region 私有属性
        private bool _IsAuthenticated;
        private byte _AuthenticationFlag;
        private string _NoteInfoForNoteAuthenticated;
        private bool _IsTestUser;
        /// <summary>
        /// Supplies the application's physical and virtual paths during OnInit.
        /// </summary>
        public ContextHelper context = new ContextHelper();
        #endregion

        #region 属性
        public bool IsAuthenticated
        {
            get
            {
                return this._IsAuthenticated;
            }
            set
            {
                this._IsAuthenticated = value;
            }
        }
        public byte AuthenticationFlag
        {
            get
            {
                return this._AuthenticationFlag;
            }
            set
            {
                this._AuthenticationFlag = value;
            }
        }
        public string NoteInfoForNoteAuthenticated
        {
            get
            {
                return this._NoteInfoForNoteAuthenticated;
            }
            set
            {
                this._NoteInfoForNoteAuthenticated = value;
            }
        }
        public bool IsTestUser
        {
            get
            {
                return this._IsTestUser;
            }
            set
            {
                this._IsTestUser = value;
            }
        }
        public System.Web.HttpBrowserCapabilities browser;
        public FSManager.Components.Config.SiteConfig siteConfig; //网站设置对象
        public string phyAppPath = string.Empty; //应用程序物理路径
        public string appPath = string.Empty;  //应用程序路径
        public string userID; //用户编号
        public string userSpaceWWWROOTDir; //空间根目录
        public string PageTitle = string.Empty;
        public string errorMsg = string.Empty;

        /// <summary>
        /// 空间已用大小（可以为负数，表示读取空间已用大小失败）
        /// </summary>
        public double spaceUsed; //空间已用大小（可以为负数，表示读取空间已用大小失败）

        /// <summary>
        /// Set only when the root directory had to be looked up through User.GetUserSpaceHomeDir;
        /// otherwise it stays null.
        /// </summary>
        public string userSpaceHomeDir; //用户个人空间主目录
        public bool hasDiskQuota; //是否配置了空间磁盘配额
        /// <summary>
        /// Status icons with fixed Default-theme paths, not built from the theme fields above.
        /// </summary>
        public string sudImg = "<img src='/App_Themes/Default/Images/ico_sud.gif' border='0' align='absmiddle'/>";
        public string errImg = "<img src='/App_Themes/Default/Images/ico_error.gif' border='0'/>";
        public string serverDomainToVisitUserSpace = string.Empty;
        #endregion

        #region 方法替代
        /// <summary>
        /// 页面初始化
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            Passport ticket = new Passport();
            if (!ticket.IsAuthenticated)
            {
                // Response.End aborts the request thread; the runtime raises the
                // ThreadAbortException again after the empty handler, so the request still stops
                // here for users without a login.
                try
                {
                    Response.Write("您尚未登录！");
                    Response.End();
                }
                catch(System.Threading.ThreadAbortException)
                {
                }
                catch (System.Exception)
                {
                    Response.Write("您尚未登录！");
                    Response.End();
                }
            }
            this.userID = ticket.Ticket.userID;
            UserData userData = new UserData();
            // Loads the stored per-user values used below: the space root directory and the saved
            // space-used figure.
            userData.ReadData();

            #region 读取网站设置
            //读取网站设置
            this.siteConfig = (FSManager.Components.Config.SiteConfig)Cache["SiteConfig"];
            // SiteConfig is cached application-wide; the CacheDependency on the root web.config
            // evicts it when that file changes, so the next request builds a fresh one.
            if (this.siteConfig == null)
            {
                this.siteConfig = new FSManager.Components.Config.SiteConfig();
                Cache.Insert("SiteConfig", siteConfig, new System.Web.Caching.CacheDependency(Server.MapPath("/web.config")));
            }
            #endregion

            #region 获取应用路径
            this.phyAppPath = context.GetAppPhyPath();
            this.appPath = context.GetAppPath();
            #endregion

            // Lower-cased once so the path tests below match regardless of URL casing.
            string strURL = Request.Url.ToString().ToLower();

            #region 支持测试用户
            this.browser = Request.Browser;
            // Exact, case-sensitive match on the role name in the login ticket; any other role
            // leaves IsTestUser false.
            if (ticket.Ticket.userRole == "测试用户")
            {
                this.IsTestUser = true;
            }
            #endregion

            #region 获取用户编号、个人空间用户ID

            // Second guard: a ticket that passed the login check but carries no user ID also ends
            // the request.
            if (string.IsNullOrEmpty(this.userID))
            {
                Response.Write("您尚未登录！");
                Response.End();
            }
            #endregion

            #region 获取用户个人空间主目录，并读取保存的当前空间使用大小
            // A stored root directory skips the lookup below entirely.
            if (!string.IsNullOrEmpty(userData.DataItem.MYSPACE_USERSPACE_WWWROOT_DIR))
            {
                this.userSpaceWWWROOTDir = userData.DataItem.MYSPACE_USERSPACE_WWWROOT_DIR;
            }
            else
            {
                #region 从数据库获取用户个人空间主目录
                try
                {
                    this.userSpaceHomeDir = FSManager.Components.User.GetUserSpaceHomeDir(userID);
                }
                catch (System.Exception)
                {
                    // ShowNote ends the response only on /fs/ pages; elsewhere execution continues
                    // with userSpaceHomeDir still empty.
                    ShowNote();
                }

                if (string.IsNullOrEmpty(this.userSpaceHomeDir))
                {
                    ShowNote();
                }

                userSpaceWWWROOTDir = FSManager.Components.Config.SpaceConfig.GetUserSpaceWWWROOTDir(this.userSpaceHomeDir);

                // Saving the derived directory lets the next request take the stored branch above.
                userData.SetData_MYSPACE_USERSPACE_WWWROOT_DIR(this.userID,
                    this.userSpaceWWWROOTDir);
                #endregion
            }

            // Only file-manager pages and the space info page pay for the existence check and the
            // space-used read.
            if ((strURL.IndexOf("/fs/") != -1)
                || (strURL.IndexOf("/myspacebasisinfo.aspx") != -1))
            {
                #region 判断空间主目录是否有效
                // A missing directory stops the request with a notice that shows the directory
                // path.
                if (!FSOperation.DirectoryExists(userSpaceWWWROOTDir))
                {
                    Response.Write("<div style='margin:10px;padding:8px;font-size:14px;color:red;font-weight:bold;text-align:left;border:solid 1px #cccccc;background-color:#fffff0;'>"
                        + "说明：您的空间主目录丢失。[主目录：" + userSpaceWWWROOTDir + "]"
                        + "</div>");
                    Response.End();
                }
                #endregion

                #region 读取保存的当前空间使用大小
                try
                {

                    // A stored figure is reused; double.Parse reads it with the current culture,
                    // as ToString wrote it.
                    if (!string.IsNullOrEmpty(userData.DataItem.MYSPACE_USERSPACE_WWWROOT_DIR_SPACEUSED))
                    {
                        this.spaceUsed = double.Parse(userData.DataItem.MYSPACE_USERSPACE_WWWROOT_DIR_SPACEUSED);
                    }
                    else
                    {
                        //获取个人空间总大小
                        this.spaceUsed = FSManager.Components.User.GetUserSpaceWWWROOTDirSpaceUsed(userSpaceWWWROOTDir);

                        // The computed total is saved so later requests parse it instead of
                        // recomputing it.
                        userData.SetData_MYSPACE_USERSPACE_WWWROOT_DIR_SPACEUSED(this.userID,
                            this.spaceUsed.ToString());
                    }
                }
                catch
                {
                    // Any failure, an unparsable stored value included, sets -1, the negative
                    // marker the spaceUsed field describes for a failed read.
                    this.spaceUsed = -1.00;
                }
                #endregion
            }
            #endregion

            // Called last so handlers of the Init event, which base.OnInit raises, already see the
            // populated fields.
            base.OnInit(e);
        }

        private void ShowNote()
        {
            // Outside /fs/ pages this writes nothing and returns, leaving the caller to carry on.
            if (Request.Url.ToString().ToLower().IndexOf("/fs/") != -1)
            {
                Response.Write("获取用户主目录失败！请联系网站管理员！");
                Response.End();
            }
        }

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            //解析设置页面标题
            try
            {
                // Exceptions from the header rewrite are swallowed, so a page without a
                // server-side head, or with a different first header control, still loads.
                if (LoadCommonStylesheets)
                {
                    RegisterHtml();
                }
            }
            catch
            {
            }

            base.OnLoad(e);
        }
        #endregion

        #region 方法重载
        /// <summary>
        /// 注册HTML内容
        /// </summary>
        private void RegisterHtml()
        {
            Literal literal = new Literal();

            //解析页面标题
            if (!Page.IsPostBack)
            {
                // Runs only on the first request; the head's first control is taken to be a
                // Literal holding the bare page title, and a failed cast skips the title work
                // without stopping the stylesheet insertion.
                try
                {
                    //截取网站设置标题
                    Literal htmlTitle = (Literal)Page.Header.Controls[0];
                    // Example: title text Files and site name X become <title>Files - X</title>,
                    // followed by keyword and description meta tags from siteConfig, each on its
                    // own line.
                    string strTitle = htmlTitle.Text;

                    //设置网站标题
                    this.Page.Title = strTitle + " - " + this.siteConfig.WebSiteName;

                    //设置完整标题
                    htmlTitle.Text = "<title>" + this.Page.Title + "</title>";

                    htmlTitle.Text += "\n";

                    //设置网站关键字
                    htmlTitle.Text += "<meta name=\"keywords\" content=\"" + this.siteConfig.WebSiteKeyWords + "\" />";

                    htmlTitle.Text += "\n";

                    //设置网站描述
                    htmlTitle.Text += "<meta name=\"description\" content=\"" + this.siteConfig.WebSiteDescription + "\" />";

                    htmlTitle.Text += "\n";
                }
                catch
                {
                }
            }

            //注册公共样式表必须加载项
            literal = new Literal();
            literal.Text = BasePageHelper.GetCommonStylesheetsMustbeLoaded();
            // Inserted at index 1, right after the title literal, on every request including
            // postbacks; a head with no controls makes AddAt throw, which the catch in OnLoad
            // absorbs.
            Page.Header.Controls.AddAt(1, literal);
        }

        public string AttachImage(string image)
        {
            // image is appended to the current images folder as given; "a.gif" gives
            // src='/App_Themes/Default/Images/a.gif' with the default field values.
            return "<img src='" + CurrentTheme_Images_AppFolder + image + "' border='0' />";
        }

        public string AttachImage(string image, string attribute)
        {
            // attribute text is placed verbatim inside the tag, just before the closing />.
            return "<img src='" + CurrentTheme_Images_AppFolder + image + "' border='0' " + attribute + " />";
        }

        public string ShowError()
        {
            return "<div style=\"border:solid 1px #eeeeee;padding:10px;font-size:14px;font-weight:bold;color:Red;margin-bottom:5px;background-color:#f9f9f9;\">"
                + "注：系统读取的数据有误，您现在看到的数据与数据库中实际存储的不一致，请谨慎操作！"
                + "</div>";
        }

        public string ShowError(string message)
        {
            // message is inserted as raw HTML inside the same styled box ShowError() uses.
            return "<div style=\"border:solid 1px #eeeeee;padding:10px;font-size:14px;font-weight:bold;color:Red;margin-bottom:5px;background-color:#f9f9f9;\">"
                + message
                + "</div>";
        }
        #endregion

        #region 记录用户空间信息

        /// <summary>
        /// 刷新保存的空间已用大小
        /// </summary>
        /// <param name="spaceUsed"></param>
        public void RefreshSpaceUsedCookie(double spaceUsed)
        {
            // The value goes through UserData keyed by userID, the same store OnInit reads the
            // space-used figure from, not a cookie.
            UserData userData = new UserData();
            userData.SetData_MYSPACE_USERSPACE_WWWROOT_DIR_SPACEUSED(this.userID, spaceUsed.ToString());
        }

        /// <summary>
        /// 刷新空间是否具有磁盘配额的对应cookie
        /// </summary>
        /// <param name="ifHaveDiskQuota"></param>
        public void RefreshUserSpaceHaveDiskQuotaFlagValue(bool ifHaveDiskQuota)
        {
            HttpCookie myCookie = Request.Cookies["MYSPACE_HASDISKQUOTA_FLAG"];
            if (myCookie == null)
            {
                myCookie = new HttpCookie("MYSPACE_HASDISKQUOTA_FLAG");
            }
            // Written as TRUE or FALSE; no Expires is set, so the browser holds it as a session
            // cookie.
            myCookie.Value = ifHaveDiskQuota.ToString().ToUpper();
            Response.Cookies.Add(myCookie);
        }
        #endregion

        #region 记录用户目录及文件总数
        /// <summary>
        /// 保存一个cookie供读取用户目录及文件总数统计值，相当于作了一个缓存
        /// </summary>
        /// <param name="totalFSObjCount"></param>
        /// <param name="totalFileCount"></param>
        public void GetFSObjCountInfo(ref int totalFSObjCount, ref int totalFileCount)
        {
            HttpCookie FSObjCountCookie
                = Request.Cookies["MYSPACE_FSOBJCOUNT_INFO"];

            if (FSObjCountCookie != null)
            {
                // Both subkeys must be non-empty, or the caller's ref values stay as passed; when
                // present but unparsable, TryParse sets the value to 0.
                if (!string.IsNullOrEmpty(FSObjCountCookie["FSOBJ_COUNT"])
                    && !string.IsNullOrEmpty(FSObjCountCookie["FILE_COUNT"]))
                {
                    // Counts beyond int range, which the long overload of RefreshFSObjCountInfo
                    // can write, also read back as 0 here.
                    int.TryParse(FSObjCountCookie["FSOBJ_COUNT"], out totalFSObjCount);
                    int.TryParse(FSObjCountCookie["FILE_COUNT"], out totalFileCount);
                }
            }
        }

        /// <summary>
        /// 检测当前空间文件数目是否已接近最大限制
        /// （接近最大限制时本人空间的“在线文件管理器”功能发挥不出各类的功能）
        /// </summary>
        public bool FSObjIsTooMuch
        {
            get
            {
                HttpCookie FSObjCountCookie
                    = Request.Cookies["MYSPACE_FSOBJCOUNT_INFO"];

                if (FSObjCountCookie != null)
                {
                    // FILE_COUNT must be present even though only FSOBJ_COUNT is compared; no
                    // cookie, a missing key or an unparsable count all return false.
                    if (!string.IsNullOrEmpty(FSObjCountCookie["FSOBJ_COUNT"])
                        && !string.IsNullOrEmpty(FSObjCountCookie["FILE_COUNT"]))
                    {
                        long totalFSObjCount;

                        // The limit is inclusive: a count equal to the configured maximum already
                        // counts as too many.
                        if (long.TryParse(FSObjCountCookie["FSOBJ_COUNT"], out totalFSObjCount)
                            && totalFSObjCount >= FSManager.Components.Config.SpaceConfig.GetMaxFSObjCountForFileManageOnline())
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 刷新保存到cookie的用户目录及文件总数统计值
        /// </summary>
        public void RefreshFSObjCountInfo(long totalFSObjCount, long totalFileCount)
        {
            HttpCookie FSObjCountCookie
                = Request.Cookies["MYSPACE_FSOBJCOUNT_INFO"];
            // The request cookie is reused when present, so it goes back with both subkeys
            // replaced; no Expires is set, making it a session cookie.
            if (FSObjCountCookie == null)
            {
                FSObjCountCookie
                = new HttpCookie("MYSPACE_FSOBJCOUNT_INFO");
            }

            FSObjCountCookie["FSOBJ_COUNT"] = totalFSObjCount.ToString();
            FSObjCountCookie["FILE_COUNT"] = totalFileCount.ToString();

            Response.Cookies.Add(FSObjCountCookie);
        }

        /// <summary>
        /// 刷新保存到cookie的用户目录及文件总数统计值
        /// </summary>
        public void RefreshFSObjCountInfo(int addedFileCount)
        {
            // Starting from 0 means a missing or incomplete cookie makes the added count the new
            // totals.
            int totalFSObjCount = 0;
            int totalFileCount = 0;

            GetFSObjCountInfo(ref totalFSObjCount, ref totalFileCount);

            // The same amount is added to both totals: stored 10 and 7 plus 3 gives 13 and 10, and
            // a negative argument lowers them.
            totalFSObjCount += addedFileCount;
            totalFileCount += addedFileCount;

            HttpCookie FSObjCountCookie
                = Request.Cookies["MYSPACE_FSOBJCOUNT_INFO"];
            if (FSObjCountCookie == null)
            {
                FSObjCountCookie
                = new HttpCookie("MYSPACE_FSOBJCOUNT_INFO");
            }

            FSObjCountCookie["FSOBJ_COUNT"] = totalFSObjCount.ToString();
            FSObjCountCookie["FILE_COUNT"] = totalFileCount.ToString();

            Response.Cookies.Add(FSObjCountCookie);
        }
        #endregion

        #region 记录空间静态文件解析状态情况
        /// <summary>
        /// 保存一个cookie记录空间静态文件解析状态情况，相当于作了几天的缓存供空间空间静态文件解析工作区参考
        /// </summary>
        public bool SpaceStaticError
        {
            get
            {
                HttpCookie spaceStaticErrorFlagCookie
                    = Request.Cookies["MYSPACE_STATIC_ERROR"];
                if (spaceStaticErrorFlagCookie == null)
                {
                    return false;
                }
                else
                {
                    // Any value other than exactly OK, empty included, means an error was
                    // recorded; with no cookie at all no error is assumed.
                    if (spaceStaticErrorFlagCookie.Value == "OK")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }
        #endregion
    }
}
