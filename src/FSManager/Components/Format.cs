/*
 * Turns file-system entries into display text and HTML for file lists. FormatFileLength scales a
 * byte count to Bytes, KB, MB or GB, and the icon methods pick an image base name from the theme's
 * file-type folders. The ShowFsName methods build the name links and use the type-to-edit-page
 * dictionary from Helper.GetEditFileTypes to add an edit link. Each method that touches
 * HttpContext.Current needs a live request. Directories are recognised by comparing the type text,
 * case-insensitively, with the name of FsType.Directory.
 */
using System;
using System.Collections.Generic;
using FSManager.Components.Enums;
using FSManager.Components;
using FSManager.Components.Config;
using System.IO;
using System.Web;

namespace FSManager.Components
{
    public class Format
    {
        /// <summary>
        /// 格式化文件大小
        /// </summary>
        public static string FormatFileLength(string fsType, string fileLength)
        {
            string strRet = string.Empty;

            if (fsType.ToUpper() == FsType.Directory.ToString().ToUpper())//目录为空请求
            {
                return string.Empty;
            }

            double file_Length = double.Parse(fileLength);
            try
            {
                if (file_Length < 0)
                {
                    // Negative sizes format their absolute value and gain a leading minus, so
                    // -2048 gives "-2KB".
                    strRet = "-" + (FormatFileLength(Abs(file_Length))).ToString();
                }
                else if (file_Length == 0)
                {
                    strRet = "0 Bytes";
                }
                else if (file_Length > 0 && file_Length < 1024)
                {
                    // No space goes before the unit here, so 512 gives "512Bytes", while zero
                    // gives "0 Bytes".
                    strRet = file_Length + "Bytes";

                }
                else if (file_Length >= 1024 && file_Length < 1024 * 1024)
                {
                    // Rounded to two decimals and printed with the current culture: 1536 gives 1.5
                    // and so "1.5KB".
                    strRet = Math.Round(((System.Convert.ToDouble(file_Length) / 1024)), 2) + "KB";
                }
                else if (file_Length >= 1024 * 1024 && file_Length < 1024 * 1024 * 1024)
                {
                    strRet = Math.Round(((System.Convert.ToDouble(file_Length) / (1024 * 1024))), 2) + "MB";
                }
                else if (file_Length >= 1024 * 1024 * 1024)
                {
                    // The divisor 1073741824 still fits in an int. For example, 3221225472 bytes
                    // gives "3GB".
                    strRet = Math.Round((System.Convert.ToDouble(file_Length) / (1024 * 1024 * 1024)), 2) + "GB";
                }
            }
            catch
            {
                strRet = "未知";
            }

            return strRet;
        }

        /// <summary>
        /// 格式化文件大小
        /// </summary>
        public static string FormatFileLength(double fileLength)
        {
            string strRet = string.Empty;

            double file_Length = fileLength;
            try
            {
                if (file_Length < 0)
                {
                    strRet = "-" + (FormatFileLength(Abs(file_Length))).ToString();
                }
                else if (file_Length == 0)
                {
                    strRet = "0 Bytes";
                }
                else if (file_Length > 0 && file_Length < 1024)
                {
                    strRet = file_Length + "Bytes";

                }
                else if (file_Length >= 1024 && file_Length < 1024 * 1024)
                {
                    strRet = Math.Round(((System.Convert.ToDouble(file_Length) / 1024)), 2) + "KB";
                }
                else if (file_Length >= 1024 * 1024 && file_Length < 1024 * 1024 * 1024)
                {
                    strRet = Math.Round(((System.Convert.ToDouble(file_Length) / (1024 * 1024))), 2) + "MB";
                }
                else if (file_Length >= 1024 * 1024 * 1024)
                {
                    strRet = Math.Round((System.Convert.ToDouble(file_Length) / (1024 * 1024 * 1024)), 2) + "GB";
                }
            }
            catch
            {
                strRet = "未知";
            }

            return strRet;
        }


        /// <summary>
        /// 取绝对值（守卫语句）
        /// </summary>
        static double Abs(double obj)
        {
            if (obj > 0)
            {
                return obj;
            }

            return -1 * obj;
        }

        /// <summary>
        /// 拿到文件类型图标
        /// </summary>
        public static string GetFsTypeIcon(string fsType)
        {
            string ret = fsType;
            if (fsType.ToUpper() == FsType.Directory.ToString().ToUpper())
            {
                ret = "folder";
            }
            else
            {
                // The relative path is mapped from the current request's folder, so the result
                // depends on which page calls this.
                if (!System.IO.File.Exists(HttpContext.Current.Server.MapPath("App_Themes/Default/Images/filetype/" + fsType + ".gif")))
                {
                    ret = "unknown";
                }
            }

            return ret;
        }

        /// <summary>
        /// Same choice against the filetype2 folder with a "_2" suffix: "zip" becomes "zip_2" when
        /// filetype2/zip_2.gif exists, otherwise "unknown_2". Directories give "folder_2".
        /// </summary>
        public static string GetFsTypeIcon_2(string fsType)
        {
            string ret = fsType;
            if (fsType.ToUpper() == FsType.Directory.ToString().ToUpper())
            {
                ret = "folder_2";
            }
            else
            {
                if (System.IO.File.Exists(HttpContext.Current.Server.MapPath("App_Themes/Default/Images/filetype2/" + fsType + "_2.gif")))
                {
                    ret += "_2";
                }
                else
                {
                    ret = "unknown_2";
                }
            }

            return ret;
        }

        #region 根据类型字符串获取可以编辑的文件类型数组

        /// <summary>
        /// 27 lower-case extensions without the dot. The array size has to grow with any entry
        /// added.
        /// </summary>
        public static string[] GetEditableFileTypeArray()
        {
            string[] str = new string[27];
            str[0] = "txt";
            str[1] = "html";
            str[2] = "htm";
            str[3] = "shtml";
            str[4] = "shtm";
            str[5] = "asp";
            str[6] = "aspx";
            str[7] = "jsp";
            str[8] = "php";
            str[9] = "js";
            str[10] = "css";
            str[11] = "resx";
            str[12] = "ascx";
            str[13] = "ashx";
            str[14] = "asmx";
            str[15] = "mspx";
            str[16] = "asax";
            str[17] = "asa";
            str[18] = "config";

            str[19] = "cs";
            str[20] = "java";
            str[21] = "xml";
            str[22] = "xsl";
            str[23] = "wml";
            str[24] = "mxml";
            str[25] = "axml";
            str[26] = "inc";

            return str;
        }

        /// <summary>
        /// 获取可编辑文件类型字符串
        /// </summary>
        /// <returns>以 , 分隔的字符串</returns>
        public static string GetEditableFileTypeArrayStr()
        {

            string[] fileTypes = Format.GetEditableFileTypeArray();

            // Gives "txt,html,htm,...,inc" in array order.
            return string.Join(",", fileTypes);
              
                
        }
        #endregion

        /// <summary>
        /// Directories get an empty string. Files get a grey [下载] link to DownLoad.aspx carrying
        /// the URL-encoded link value.
        /// </summary>
        public static string ShowDownLink(string fsType, string fsLink)
        {

            string ret = string.Empty;
            HttpContext currentContext = HttpContext.Current;

            if (fsType.ToUpper() != FsType.Directory.ToString().ToUpper())
            {
                ret = "<a href=\"DownLoad.aspx?FsLink=" + currentContext.Server.UrlEncode(fsLink) + "\" title=\"下载\"><font color=\"#aaaaaa\">[下载]</font></a>";
            }

            return ret;
        }

        /// <summary>
        /// 根据类型显示文件名
        /// </summary>
        public static string ShowFsName(string serverDomain,string userID,string fsPath, string fsType, string fsName,Dictionary<string,string> editFileTypes)
        {
            string ret = string.Empty;

            HttpContext currentContext = HttpContext.Current;

            // Backslashes become slashes and a leading slash is added, so "docs\a.txt" becomes
            // "/docs/a.txt" and joins the base URL below.
            fsPath = fsPath.Replace("\\", "/");
            if (!fsPath.StartsWith("/"))
            {
                fsPath = "/" + fsPath; 
            }

                if (fsType.ToUpper() == FsType.Directory.ToString().ToUpper())
                {
                    ret = "<a href=\"Default.aspx?SubPath=" + currentContext.Server.UrlEncode(fsPath) + "\">" + currentContext.Server.HtmlEncode(fsName) + "</a>";
                }
                else//是文件的话，则判断是否可编辑
                {
                    string filetypeAccessUrl= string.Empty;
                    if (!serverDomain.EndsWith("/"))
                    {
                        serverDomain += "/";
                    }

                    filetypeAccessUrl = serverDomain + userID;
                    // Only a user ID that is empty or ends in a slash leaves a trailing slash
                    // here. Dropping it keeps the path's own slash from doubling.
                    if (filetypeAccessUrl.EndsWith("/"))
                    {
                        filetypeAccessUrl = filetypeAccessUrl.Substring(0, filetypeAccessUrl.Length - 1);
                    }





                    // The lookup uses the dictionary's comparer, and the one from
                    // Helper.GetEditFileTypes is case-sensitive, so its keys must be lower-case to
                    // match.
                    fsType = fsType.ToLower();


                    if (editFileTypes.ContainsKey(fsType))
                    {

                        string filePath = fsPath;
                        // Only the path is URL-encoded. The joined URL is then attribute-encoded
                        // and the shown name HTML-encoded.
                        ret = "<a href=\"" + HttpUtility.HtmlAttributeEncode(filetypeAccessUrl + currentContext.Server.UrlPathEncode(fsPath)) + "\" target=\"_blank\" >" + currentContext.Server.HtmlEncode(fsName) + "</a>";

                        string name1 = string.Empty;//编辑页
                        string name2 = "_self";//编辑页打开目标
                       
                        string editPageInfo= string.Empty;//编辑页|
                        // Values from Helper.GetEditFileTypes have the form "editpage|target". A
                        // value without "|" makes editPages[1] throw. Only an empty value falls
                        // back to FileEdit.aspx in the same window.
                        editFileTypes.TryGetValue(fsType, out editPageInfo);

                        if (editPageInfo.Length > 0)
                        {
                            string[] editPages = editPageInfo.Split('|');

                             name1 = editPages[0];
                             name2=editPages[1];
                        }
                        else
                        {
                            name1 = "FileEdit.aspx";
                             name2= "_self";
                        }

                        // The edit link passes the URL-encoded path, for example
                        // FilePath=%2fdocs%2fa.txt, to the configured page in the configured
                        // target.
                        ret += " <a href=\"" + name1 + "?FilePath=" + currentContext.Server.UrlEncode(filePath) + "\" target=\"" + name2 + "\" ><img src=\"App_Themes/Default/Images/fsAction/edit.gif\" border=\"0\" align=\"absmiddle\" alt=\"在线编辑源码\"></a>&nbsp;";
                    }
                    else
                    {

                        ret = "<a href=\"" + HttpUtility.HtmlAttributeEncode(filetypeAccessUrl + currentContext.Server.UrlPathEncode(fsPath)) + "\"  target=\"_blank\" >" + currentContext.Server.HtmlEncode(fsName) + "</a>";
                    }
                }
           

            return ret;
        }


        /// <summary>
        /// Gives the same links as ShowFsName for directories and file URLs, with no edit link.
        /// </summary>
        public static string ShowFsName2(string serverDomain, string userID, string fsPath, string fsType, string fsName)
        {
            string ret = string.Empty;

            HttpContext currentContext = HttpContext.Current;

            fsPath = fsPath.Replace("\\", "/");
            if (!fsPath.StartsWith("/"))
            {
                fsPath = "/" + fsPath;
            }

            if (fsType.ToUpper() == FsType.Directory.ToString().ToUpper())
            {
                ret = "<a href=\"Default.aspx?SubPath=" + currentContext.Server.UrlEncode(fsPath) + "\">" + currentContext.Server.HtmlEncode(fsName) + "</a>";
            }
            else
            {
                string filetypeAccessUrl = string.Empty;
                if (!serverDomain.EndsWith("/"))
                {
                    serverDomain += "/";
                }

                filetypeAccessUrl = serverDomain + userID;
                if (filetypeAccessUrl.EndsWith("/"))
                {
                    filetypeAccessUrl = filetypeAccessUrl.Substring(0, filetypeAccessUrl.Length - 1);
                }


                fsType = fsType.ToLower();


                ret = "<a href=\"" + HttpUtility.HtmlAttributeEncode(filetypeAccessUrl + currentContext.Server.UrlPathEncode(fsPath)) + "\"  target=\"_blank\" >" + currentContext.Server.HtmlEncode(fsName) + "</a>";
            }


            return ret;
        }

        /// <summary>
        /// Variant for visitors who are not signed in. A file's name links to DownLoad.aspx with
        /// fsLink instead of to the public URL, and editable types still get the edit link built
        /// the same way.
        /// </summary>
        public static string ShowFsNameForUnAuthenticatedUser(string fsPath, string fsType, string fsName,string fsLink, Dictionary<string, string> editFileTypes)
        {
            string ret = string.Empty;

            HttpContext currentContext = HttpContext.Current;

            fsPath = fsPath.Replace("\\", "/");
            if (!fsPath.StartsWith("/"))
            {
                fsPath = "/" + fsPath;
            }

            if (fsType.ToUpper() == FsType.Directory.ToString().ToUpper())
            {
                ret = "<a href=\"Default.aspx?SubPath=" + currentContext.Server.UrlEncode(fsPath) + "\">" + currentContext.Server.HtmlEncode(fsName) + "</a>";
            }
            else//是文件的话，则判断是否可编辑
            {

                fsType = fsType.ToLower();
                ret = "<a href=\"DownLoad.aspx?FsLink=" +
                      currentContext.Server.UrlEncode(fsLink) +
                      "\" title=\"下载\">" + currentContext.Server.HtmlEncode(fsName) + "</a>";
              if (editFileTypes.ContainsKey(fsType))
                    {

                        string filePath = fsPath;
                       

                        string name1 = string.Empty;//编辑页
                        string name2 = "_self";//编辑页打开目标

                        string editPageInfo = string.Empty;//编辑页|
                        editFileTypes.TryGetValue(fsType, out editPageInfo);

                        if (editPageInfo.Length > 0)
                        {
                            string[] editPages = editPageInfo.Split('|');

                            name1 = editPages[0];
                            name2 = editPages[1];
                        }
                        else
                        {
                            name1 = "FileEdit.aspx";
                            name2 = "_self";
                        }

                        ret += " <a href=\"" + name1 + "?FilePath=" + currentContext.Server.UrlEncode(filePath) + "\" target=\"" + name2 + "\" ><img src=\"App_Themes/Default/Images/fsAction/edit.gif\" border=\"0\" align=\"absmiddle\" alt=\"在线编辑源码\"></a>&nbsp;";
                    }
               
            }


            return ret;
        }
    }
}
