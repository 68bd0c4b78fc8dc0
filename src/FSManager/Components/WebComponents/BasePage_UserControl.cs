/*
 * BasePage_UserControl is the base for user controls that need the signed-in user's file-space
 * context. OnInit ends the response for requests that are not logged in. It then fills userID, the
 * disk-quota flag, the cached SiteConfig and the application paths. OnLoad can inject the page
 * title, meta tags and common stylesheets into the page header. Three cookies carry per-user state
 * between requests: MYSPACE_HASDISKQUOTA_FLAG, MYSPACE_FSOBJCOUNT_INFO with its FSOBJ_COUNT and
 * FILE_COUNT subkeys, and MYSPACE_STATIC_ERROR. Helper methods read and rewrite these cookies.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using FSManager.Components.Config;
using FSManager.Components.Utility;
using FSManager.UserMembership;

namespace FSManager.Components.WebComponents
{
	public class BasePage_UserControl : UserControl
	{		
		public string CurrentTheme = "Default";
		public string CurrentTheme_StyleSheet_AppFolder = "/App_Themes/Default/Css/";
		public string CurrentTheme_Images_AppFolder = "/App_Themes/Default/Images/";
		public string CurrentTheme_FunctionImages_AppFolder = "/App_Themes/Default/Images/Functions/";
		/// <summary>
		/// Supplies the physical and virtual application paths that OnInit reads.
		/// </summary>
		public ContextHelper context = new ContextHelper();
		public string phyAppPath = string.Empty;
		public string appPath = string.Empty;
		public string PageTitle = string.Empty;
		public string errorMsg = string.Empty;
		public string sudImg = "<img src='/App_Themes/Default/Images/ico_sud.gif' border='0' align='absmiddle'/>";
		public string errImg = "<img src='/App_Themes/Default/Images/ico_error.gif' border='0'/>";
		public string userID = string.Empty;
		public System.Web.HttpBrowserCapabilities browser;

		
		/// <summary>
		/// 通过SiteConfig类检索出的网站配置信息
		/// </summary>
		public SiteConfig siteConfig;


		/*为满足本应用程序的需要而定义的变量或属性》 Begin*/

		/// <summary>
		/// 用户空间WWWROOT物理路径
		/// </summary>
		public string userSpaceWWWROOTDir;


		/// <summary>
		/// 用户空间的“家＂
		/// </summary>
		public string userSpaceHomeDir;


		/// <summary>
		/// 用户空间WWWROOT目录大小
		/// </summary>
		public double spaceUsed;

		/// <summary>
		/// 用户空间是否有磁盘配额限制
		/// </summary>
		public bool hasDiskQuota;
		

		/// <summary>
		/// 要访问用户空间目录的域名
		/// </summary>
		public string serverDomainToVisitUserSpace = string.Empty;

		/// <summary>
		/// Read by OnLoad; when it is true, RegisterHtml adds the header markup.
		/// </summary>
		private bool _LoadCommonStylesheets;

		/// <summary>
		/// 是否自动加载要应用的用户界面样式表
		/// </summary>
		public virtual bool LoadCommonStylesheets
		{
			get { return _LoadCommonStylesheets;}
			set { _LoadCommonStylesheets = value;}
		}

		/// <summary>
		/// Holds whatever value the hosting page copies in; this class only stores it.
		/// </summary>
		private byte _AuthenticationFlag = 0;

		/// <summary>
		/// 身份认证方式
		/// </summary>
		public byte AuthenticationFlag
		{
			get { return _AuthenticationFlag;}
			set { _AuthenticationFlag = value;}
		}

		private bool _IsTestUser = false;
		/// <summary>
		/// 当前用户是否为测试用户
		/// </summary>
		public bool IsTestUser
		{

			get { return _IsTestUser;}
			set { _IsTestUser = value;}
		}

		/*为满足本应用程序的需要而定义的变量或属性》 End*/



		/// <summary>
		/// 在页面初始化时获取用户空间信息及判断用户身份是否有效等
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			Passport passport = new Passport();
			if (!passport.IsAuthenticated)
			{
				try
				{
					Response.Write("您尚未登录！");
					// Response.End raises ThreadAbortException; the catch below absorbs it, but
					// the runtime re-raises it when the catch ends, so the request still stops.
					Response.End();
				}
				catch(System.Threading.ThreadAbortException)
				{

				}
				catch
				{
					Response.Write("您尚未登录！");
					Response.End();
					
				}
			}
			userID = passport.Ticket.userID;

			UserData ud = new UserData();
			ud.ReadData();

			

			//检查是否具有磁盘配额限制
			HttpCookie cookie = Request.Cookies["MYSPACE_HASDISKQUOTA_FLAG"];
			// Only the exact value "TRUE" sets the flag, which matches the upper-cased bool
			// written by RefreshUserSpaceHaveDiskQuotaFlagValue.
			if(cookie!=null && !string.IsNullOrEmpty(cookie.Value))
			{
				if(cookie.Value=="TRUE")
				{
					hasDiskQuota = true;
				}
			}
			//读取配置文件

			siteConfig = (SiteConfig)Cache["SiteConfig"];
			if(siteConfig==null)
			{
				siteConfig = new SiteConfig();
				// The cache entry depends on web.config, so editing that file evicts it and the
				// next request builds a fresh SiteConfig.
				Cache.Insert("SiteConfig", siteConfig,new CacheDependency(Server.MapPath("/web.config")));
			}
			
			phyAppPath = context.GetAppPhyPath();
			appPath = context.GetAppPath();
		

			// The role is compared with a fixed literal; any other role leaves IsTestUser false.
			if(passport.Ticket.userRole=="测试用户")
			{
				IsTestUser = true;
			}

			if(string.IsNullOrEmpty(userID))
			{
				Response.Write("您尚未登录！");
				Response.End();
			}

			browser = Request.Browser;

			base.OnInit(e);
		}

		
		/// <summary>
		/// 在页面载入时要进行的处理
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			try
			{
				if(LoadCommonStylesheets)
				{
					// Any exception from the header rewrite is swallowed, so a page without the
					// expected header still loads.
					RegisterHtml();
				}
			}
			catch
			{

			}
			base.OnLoad(e);
		}



		private void RegisterHtml()
		{
			Literal lt = new Literal();

			//Title控制
			if(!this.Page.IsPostBack)
			{
				try
				{
					// This assumes the first header control is a Literal holding the bare title
					// text. It is rewritten into a <title> tag plus keyword and description meta
					// tags, and it changes only on the first request because a postback would
					// append the site name again.
					Literal ltt = (Literal)this.Page.Header.Controls[0];
					string title = ltt.Text;

					this.Page.Title = title + " - " + siteConfig.WebSiteName;
					ltt.Text = "<title>" + this.Page.Title + "</title>";
					ltt.Text += "\n";
					ltt.Text+= "<meta name=\"keywords\" content=\"" + siteConfig.WebSiteKeyWords + "\" />";
					ltt.Text += "\n";
					ltt.Text+= "<meta name=\"description\" content=\"" + siteConfig.WebSiteDescription + "\" />";
					ltt.Text += "\n";
				}
				catch
				{
				}
			}


			
			lt = new Literal();
			lt.Text = BasePageHelper.GetCommonStylesheetsMustbeLoaded();
			// Inserted at index 1, right after the title literal, so the stylesheets follow the
			// meta tags in the head.
			this.Page.Header.Controls.AddAt(1,lt);

        }


		/// <summary>
		/// 获取图片标记
		/// </summary>
		/// <param name="image">图片文件名</param>
		public string AttachImage(string image)
		{
			return "<img src='" + CurrentTheme_Images_AppFolder + image + "' align='absmiddle' border='0' />";
		}


		/// <summary>
		/// 输出数据出现错误警告
		/// </summary>
		public string ShowError()
		{
			return "<div style=\"border:solid 1px #eeeeee;padding:10px;font-size:14px;font-weight:bold;color:Red;margin-bottom:5px;background-color:#f9f9f9;\">注：系统读取的数据有误，您现在看到的数据与数据库中实际存储的不一致，请谨慎操作！</div>";
		}


		/// <summary>
		/// 输出指定信息
		/// </summary>
		public string ShowError(string message)
		{
			// The message is concatenated into the markup without encoding.
			return "<div style=\"border:solid 1px #eeeeee;padding:10px;font-size:14px;font-weight:bold;color:Red;margin-bottom:5px;background-color:#f9f9f9;\">" + message + "</div>";
		}
		
		
		/// <summary>
		/// 刷新用户空间WWWROOT目录已用大小
		/// </summary>
		public void RefreshSpaceUsedCookie(double spaceUsed)
		{
			UserData ud = new UserData();
			// The value is stored through UserData for the current userID; the spaceUsed field is
			// not changed.
			ud.SetData_MYSPACE_USERSPACE_WWWROOT_DIR_SPACEUSED(userID,spaceUsed.ToString());

		}



		/// <summary>
		/// 更新用户空间有无磁盘配额限制项的cookie值
		/// </summary>
		public void RefreshUserSpaceHaveDiskQuotaFlagValue(bool ifHaveDiskQuota)
		{
			HttpCookie cookie = Request.Cookies["MYSPACE_HASDISKQUOTA_FLAG"];
			if(cookie ==null)
			{
				cookie = new HttpCookie("MYSPACE_HASDISKQUOTA_FLAG");
			}
			// Writes "TRUE" or "FALSE", the form that OnInit compares against.
			cookie.Value = ifHaveDiskQuota.ToString().ToUpper();

			Response.Cookies.Add(cookie);
		}



		/// <summary>
		/// 当前用户主目录下的文件系统对象集合的总数
		/// </summary>
		public void GetFSObjCountInfo(ref long totalFSObjCount,ref long totalFileCount)
		{
			HttpCookie cookie = Request.Cookies["MYSPACE_FSOBJCOUNT_INFO"];
			// If the cookie or either subkey is missing, the ref arguments keep their incoming
			// values. Values are parsed as int, so non-numeric or out-of-range text throws.
			if(cookie!=null && !string.IsNullOrEmpty(cookie["FSOBJ_COUNT"]) && !string.IsNullOrEmpty(cookie["FILE_COUNT"])) 
			{
				totalFSObjCount = int.Parse(cookie["FSOBJ_COUNT"]);
				totalFileCount = int.Parse(cookie["FILE_COUNT"]);
			}

		}

		public bool FSObjIsTooMuch
		{
			get
			{
				HttpCookie cookie = Request.Cookies["MYSPACE_FSOBJCOUNT_INFO"];
				if(cookie == null)
				{
					return false;
				}
				else
				{
					if(string.IsNullOrEmpty(cookie["FSOBJ_COUNT"]) || string.IsNullOrEmpty(cookie["FILE_COUNT"])) 
					{
						return false;
					}
					else
					{
						long fsobjCount = long.Parse(cookie["FSOBJ_COUNT"]);
						// Reports too many objects once the stored count reaches the configured
						// maximum, including when it is exactly equal to it.
						if(fsobjCount>=SpaceConfig.GetMaxFSObjCountForFileManageOnline())
						{
							return true;
						}
					}
				}

				return false;

			}
		}

		public void RefreshFSObjCountInfo(long totalFSObjCount,long totalFileCount)
		{
			HttpCookie cookie = Request.Cookies["MYSPACE_FSOBJCOUNT_INFO"];
			if(cookie==null)
			{
				cookie = new HttpCookie("MYSPACE_FSOBJCOUNT_INFO");
			}
			
			cookie["FSOBJ_COUNT"] = totalFSObjCount.ToString();
			cookie["FILE_COUNT"] = totalFileCount.ToString();
			Response.Cookies.Add(cookie);
		}


		public void RefreshFSObjCountInfoForDelete(long deletedFSObjCount,long deletedFileCount)
		{
			long totalFSObjCount = 0;
			long totalFileCount = 0;

			// Starts from the cookie totals, or from 0 when the cookie is absent. For example,
			// FSOBJ_COUNT 10 minus 3 deleted gives 7.
			GetFSObjCountInfo(ref totalFSObjCount,ref totalFileCount);
			
			totalFSObjCount -= deletedFSObjCount;
			totalFileCount -= deletedFileCount;


			HttpCookie cookie = Request.Cookies["MYSPACE_FSOBJCOUNT_INFO"];
			if(cookie==null)
			{
				cookie = new HttpCookie("MYSPACE_FSOBJCOUNT_INFO");
			}

			cookie["FSOBJ_COUNT"] = totalFSObjCount.ToString();
			cookie["FILE_COUNT"] = totalFileCount.ToString();
			Response.Cookies.Add(cookie);
		}


		public void RefreshFSObjCountInfoForAdded(long addedFSObjCount,long addedFileCount)
		{
			long totalFSObjCount = 0;
			long totalFileCount = 0;

			// Same read-modify-write as the delete case, but adding; it does not recount the
			// directory.
			GetFSObjCountInfo(ref totalFSObjCount,ref totalFileCount);
			
			totalFSObjCount += addedFSObjCount;
			totalFileCount += addedFileCount;


			HttpCookie cookie = Request.Cookies["MYSPACE_FSOBJCOUNT_INFO"];
			if(cookie==null)
			{
				cookie = new HttpCookie("MYSPACE_FSOBJCOUNT_INFO");
			}

			cookie["FSOBJ_COUNT"] = totalFSObjCount.ToString();
			cookie["FILE_COUNT"] = totalFileCount.ToString();
			Response.Cookies.Add(cookie);
		}

		/// <summary>
		/// 用户空间是否静态化成功
		/// </summary>
		public bool SpaceStaticError
		{
			get
			{
				HttpCookie cookie = Request.Cookies["MYSPACE_STATIC_ERROR"];
				if(cookie==null)
				{
					return false;
				}
				// A missing cookie or the value "OK" means no error; any other value counts as a
				// failed static build.
				if(cookie.Value=="OK")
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
}
