using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml;
using System.Web.Caching;
using FSManager.Components.Config;

namespace FSManager.Components
{
    public class Helper
    {
        /// <summary>
        /// 在线压缩、解压时等待WinRAR的最长时间（毫秒）
        /// </summary>
        private const int ArchiverTimeout = 10 * 60 * 1000;

        /// <summary>
        /// 等待WinRAR进程退出，超时则结束它并抛出异常
        /// </summary>
        public static void WaitForArchiver(System.Diagnostics.Process process)
        {
            if (!process.WaitForExit(ArchiverTimeout))
            {
                process.Kill();
                throw new TimeoutException("WinRAR");
            }
        }

        /// <summary>
        /// 获取服务器上文件的大小，文件不存在时为0
        /// </summary>
        public static long GetFileLength(string phyFilePath)
        {
            return File.Exists(phyFilePath) ? new FileInfo(phyFilePath).Length : 0;
        }

        /// <summary>
        /// 文件个数限制
        /// </summary>
        public static long FileCountLimit
        {
            // The value is read again on every access, and the counting loops check it on every
            // entry they visit.
            get
            {
                return  SpaceConfig.GetMaxFSObjCountForFileManageOnline();
            }
        }

        /// <summary>
        /// 获取指定目录下所有文件的总大小
        /// </summary>
        public static double GetTotalFileLength(string phyDirPath)
        {
            double totalLength = 0;
            long fsCount = 0;
            long fileCount = 0;


            DirectoryInfo dir = new DirectoryInfo(phyDirPath);
            FileSystemInfo[] fileAndDir = dir.GetFileSystemInfos();
            string fileOrDirName;
            
            FileInfo file;
            foreach (FileSystemInfo fd in fileAndDir)
            {
                if (fsCount > FileCountLimit)
                {
                    return -1;//total FSObject count beyond the limit,then,force to return -1;
                }

                fileOrDirName = fd.Name;

                if (fd is DirectoryInfo)//sub directory
                {

                    // The sub-folder is counted into the same totals, and the folder itself is
                    // counted by fsCount++ below; a count past the limit after the loop gives -1.
                    SubGetTotalFileLength(phyDirPath + "\\" + fileOrDirName, ref totalLength, ref fsCount, ref fileCount);
                }
                else//file
                {
                    file = (FileInfo)fd;
                    totalLength += file.Length;
                    fileCount++;

                }
                fsCount++;
            }

            if (fsCount > FileCountLimit)
            {
                return -1;//the limit was reached inside the last sub directory
            }
            return totalLength;


        }


        /// <summary>
        /// Returns -1 once fsCount reaches FileCountLimit. Because the recursion adds to the same
        /// counters, the limit is on the whole tree, not on one folder.
        /// </summary>
        public static double GetTotalFileLength(string phyDirPath, ref long totalFSObjCount, ref long totalFileCount)
        {
            double totalLength = 0;
            long fsCount = 0;
            long fileCount=0;


            DirectoryInfo dir = new DirectoryInfo(phyDirPath);
            FileSystemInfo[] fileAndDir = dir.GetFileSystemInfos();
            string fileOrDirName;
            
            FileInfo file;
            foreach (FileSystemInfo fd in fileAndDir)
            {
                if (fsCount >= FileCountLimit)
                {
                    totalFileCount = fileCount;
                    totalFSObjCount = fsCount;
                    return -1;//total FSObject count beyond the limit,then,force to return -1;
                }

                fileOrDirName = fd.Name;

                if (fd is DirectoryInfo)//sub directory
                {

                    SubGetTotalFileLength(phyDirPath + "\\" + fileOrDirName, ref totalLength, ref fsCount, ref fileCount);
                }
                else//file
                {
                    file = (FileInfo)fd;
                    totalLength += file.Length;
                    fileCount++;
                    
                }
                fsCount++;
            }

            totalFileCount = fileCount;
            totalFSObjCount = fsCount;
            if (fsCount > FileCountLimit)
            {
                return -1;//the limit was reached inside the last sub directory
            }
            return totalLength;

            
        }

        
        /// <summary>
        /// Adds this folder's files and sub-folders into the totals the caller passes in. When the
        /// limit is hit it stops without marking the result; the caller sees the limit on its next
        /// check or after its loop, as the count then passes the limit.
        /// </summary>
        private static void SubGetTotalFileLength(string phyDirPath,ref double totalLength,ref long fsCount,ref long fileCount)
        {
            double length = 0;
           
            DirectoryInfo dir = new DirectoryInfo(phyDirPath);
            FileSystemInfo[] fileAndDir = dir.GetFileSystemInfos();
            string fileOrDirName;
            
            FileInfo file;
            foreach (FileSystemInfo fd in fileAndDir)
            {
                if (fsCount >= FileCountLimit)
                { 
                    return ;
                }

                fileOrDirName = fd.Name;
                // Reset so that a sub-folder adds no length of its own; its files were already
                // added inside the recursive call.
                length = 0;

                if (fd is DirectoryInfo)//sub directory
                {

                    SubGetTotalFileLength(phyDirPath + "\\" + fileOrDirName, ref totalLength,ref fsCount,ref fileCount);
                }
                else//file
                {
                    file = (FileInfo)fd;
                    length = file.Length;
                    fileCount++;
                    

                }
                fsCount++;
                totalLength += length;
            }

             return;
        }



        /// <summary>
        /// Reads the type, editpage and target attributes of each item into a "page|target" value.
        /// The result is cached until EditFileTypes.config changes. The same dictionary instance is
        /// returned to every caller, so callers must not change it.
        /// </summary>
        public static Dictionary<string, string> GetEditFileTypes()
        {

            //创建一个HttpContext类型的对象
            HttpContext currentContext = HttpContext.Current;

            //获取EditFileTypes.config的文件路径
            string filePath = HttpContext.Current.Server.MapPath("EditFileTypes.config");

            Dictionary<string, string> ret = null;
            string CACHE_KEY = "FS_EDITFILE_DICT";

            if (currentContext.Cache[CACHE_KEY] != null)
            {
                return (Dictionary<string, string>)currentContext.Cache[CACHE_KEY];
            }
            
            ret = new Dictionary<string, string>();
            using (XmlTextReader reader = new XmlTextReader(filePath))
            {
                // With no resolver, external DTDs and entities in the config file are not loaded.
                reader.XmlResolver = null;
                reader.MoveToContent();

                //形成一段循环，循环一次获取一个结点信息
                while (reader.Read())
                {
                    string str = reader.Name.ToLower();
                    if (str != string.Empty)
                    {
                        if ((str == "item") && (reader.NodeType == XmlNodeType.Element))
                        {

                            string type = reader.GetAttribute("type");
                            string editPage= reader.GetAttribute("editpage");
                            string target = reader.GetAttribute("target");

                            // A duplicate or missing type attribute makes Add throw, and the
                            // reader is closed. A missing editpage attribute gives a value starting
                            // with "|", which is not empty, so ShowFsName would use an empty page name.
                            ret.Add(type, editPage+"|"+target);
                        }
                        if ((str != "item") && (reader.NodeType == XmlNodeType.EndElement))
                        {
                            // Reading stops at the closing tag of the list; closing item tags
                            // do not stop it.
                            break;
                        }
                    }
                }


                reader.Close();
            }


            CacheDependency cd = new CacheDependency(filePath);
            currentContext.Cache.Insert(CACHE_KEY, ret, cd);

            return ret;

        }
    }
}
