/*
 * Names of the cookies the site reads and writes, each equal to its constant's name. API.Prepare
 * writes MYSPACE_FSOBJCOUNT_INFO with the subkeys FSOBJ_COUNT and FILE_COUNT.
 */
namespace FSManager.Components
{
    public class Cookies
    {
        public const string MYSPACE_HASDISKQUOTA_FLAG = "MYSPACE_HASDISKQUOTA_FLAG";
        /// <summary>
        /// 用户是否需要升级
        /// </summary>
        public const string MYSPACE_NEEDUPGRADE_FLAG = "MYSPACE_NEEDUPGRADE_FLAG";

        public const string MYSPACE_CLIENTINFO_COOKIE = "MYSPACE_CLIENTINFO_COOKIE";
        public const string MYSPACE_FILELIST_STYLE = "MYSPACE_FILELIST_STYLE";
        public const string MYSPACE_FSOBJCOUNT_INFO = "MYSPACE_FSOBJCOUNT_INFO";
        public const string MYSPACE_STATIC_ERROR = "MYSPACE_STATIC_ERROR";
        public const string MYSPACE_FSPANEL_SIDEBAR_FLAG = "MYSPACE_FSPANEL_SIDEBAR_FLAG";
    }
}
