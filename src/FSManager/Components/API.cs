/*
 * Sets up a signed-in user's session state and tears it down again. Prepare passes the user ID to
 * Passport.SetAuthCookie and stores the space path and the used and total sizes through
 * UserData.SetData. It also writes the object and file counts into a cookie on the current
 * response. GetSpaceUsed supplies those sizes and counts by walking the space folder, and Logout
 * calls Passport.Logout and UserData.ClearUserData.
 */
using System;
using FSManager.UserMembership;
using System.Web;
using FSManager.Components;

namespace FSManager.Components
{
    public class API
    {
        /// <summary>
        /// Needs HttpContext.Current, since the count cookie is added to its response. It returns
        /// true on every path that doesn't throw.
        /// </summary>
        public static bool Prepare(string userID, string userspacePhyPath, double spaceCapacity, double spaceUsed,long fsObjCount,long fileCount)
        {
             
            Passport passport = new Passport();
            string webSite = string.Empty;
            string cookiePath = string.Empty;
            string serverDNSName = string.Empty;
            System.DateTime expireDate=System.DateTime.MaxValue;
            bool cookieCreatePersistent = false; 

            passport.SetAuthCookie(userID, webSite,
                                   cookiePath, serverDNSName, expireDate,
                                   cookieCreatePersistent);

            string _phyPath=userspacePhyPath;
            string _url=string.Empty;
            string _usedCapacity = spaceUsed.ToString();
            string _totalCapacity = spaceCapacity.ToString();
            
            UserData userdata = new UserData();
            userdata.SetData(userID, _phyPath, _url, _usedCapacity,
                             _totalCapacity);


            HttpCookie cookie = new HttpCookie(Cookies.MYSPACE_FSOBJCOUNT_INFO);
            cookie["FSOBJ_COUNT"] = fsObjCount.ToString();
            cookie["FILE_COUNT"] = fileCount.ToString();
            HttpContext.Current.Response.Cookies.Add(cookie);
            

            return true;
        }

        /// <summary>
        /// 获取指定目录下所有文件的总大小
        /// </summary>
        public static double GetSpaceUsed(string userspacePhyPath,ref long totalFSObjCount,ref long totalFileCount)
        {
            // Returns -1 once the object count reaches Helper.FileCountLimit, and the ref counters
            // then hold the counts taken so far.
            return  FSManager.Components.Helper.GetTotalFileLength(userspacePhyPath, ref totalFSObjCount, ref totalFileCount);
             
        }

        public static void Logout()
        {
            new FSManager.UserMembership.Passport().Logout("");
            new FSManager.UserMembership.UserData().ClearUserData();
        }

        
    }

}
