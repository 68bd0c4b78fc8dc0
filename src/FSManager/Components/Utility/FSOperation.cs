/*
 * Static wrappers around System.IO for creating, deleting, renaming, copying, moving, reading and
 * writing files and directories. The ...Fs methods compare a type string with the name of
 * FSType.Directory to choose the directory helper or the file helper. Any other string, including
 * null, is treated as a file. Many methods check existence first and quietly do nothing when the
 * target is missing. Failures are rethrown as a plain Exception whose message starts with the
 * method name, so nested calls stack these prefixes. MoveFs is CopyFs followed by a delete, and
 * CopyFs recurses through CreateDirectory and CopyFile.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// FSOperation 文件系统操作类
/// </summary>
namespace FSManager.Components.Utility
{
    /// <summary>
    /// Has no fields and every member is static, so callers share nothing but the file system
    /// itself.
    /// </summary>
    public class FSOperation
    {
        //创建目录
        public static void CreateDirectory(string dirPath)
        {
            try
            {
                // Directory.CreateDirectory also creates any missing parent folders, so "a\b\c"
                // succeeds when only "a" exists. An existing directory makes the call a no-op.
                if (!System.IO.Directory.Exists(dirPath))
                {
                    System.IO.Directory.CreateDirectory(dirPath);
                }

            }
            catch (Exception e)
            {
                // Only the message is carried over. The original exception type and stack trace
                // are not attached to the new Exception, so callers can match on the text prefix
                // but not on the type.
                throw new Exception("BLL.FSOperation.CreateDirectory : " + e.Message);
            }
        }
        //删除文件系统
        public static void DeleteFs(string strFSType, string objPath)
        {
            try
            {
                // An enum's ToString yields the member name, so only the exact, case-sensitive
                // string "Directory" picks the directory branch. Everything else is deleted as a
                // file.
                if (strFSType == FSType.Directory.ToString())
                {
                    DeleteDirectory(objPath);
                }
                else
                {
                    DeleteFile(objPath);
                }
            }
            catch (Exception e)
            {
                // The helper's message arrives already prefixed, so a failure reads
                // "BLL.FSOperation.DeleteFs : BLL.FSOperation.DeleteFile : <reason>".
                throw new Exception("BLL.FSOperation.DeleteFs : " + e.Message);
            }
        }
        //重命名文件系统
        public static void RenameFs(string strFSType, string srcObjPath, string destObjPath)
        {
            try
            {
                // Routing works as in DeleteFs: only "Directory" selects RenameDirectory.
                if (strFSType == FSType.Directory.ToString())
                {
                    RenameDirectory(srcObjPath, destObjPath);
                }
                else
                {
                    RenameFile(srcObjPath, destObjPath);
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.RenameFs : " + e.Message);
            }
        }
        //删除目录
        public static void DeleteDirectory(string dirPath)
        {
            try
            {
               
                if (System.IO.Directory.Exists(dirPath))
                {
                    // Passing true removes the whole tree. Without it, a non-empty directory would
                    // make Delete throw.
                    System.IO.Directory.Delete(dirPath, true);
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.DeleteDirectory : " + e.Message);
            }
        }
        //移动目录
        public static void MoveDirectory(string srcDirPath, string destDirPath)
        {
            try
            {
                // A missing source makes the whole call a no-op and leaves any existing
                // destination untouched.
                if (System.IO.Directory.Exists(srcDirPath))
                {
                    if (System.IO.Directory.Exists(destDirPath))
                    {
                        // An existing destination tree is removed first because Directory.Move
                        // will not move onto an existing path. Its contents are gone even if the
                        // Move below then fails.
                        System.IO.Directory.Delete(destDirPath, true);
                    }
                    System.IO.Directory.Move(srcDirPath, destDirPath);
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.MoveDirectory : " + e.Message);
            }
        }
        //重命名目录
        public static void RenameDirectory(string srcDirPath, string destDirPath)
        {
            try
            {
                if (System.IO.Directory.Exists(srcDirPath))
                {
                    // Unlike MoveDirectory, an existing destination is not removed first.
                    // Directory.Move then throws, and the error comes back wrapped.
                    System.IO.Directory.Move(srcDirPath, destDirPath);
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.RenameDirectory : " + e.Message);
            }
        }
        //判断目录是否存在
        public static bool DirectoryExists(string dirPath)
        {
            try
            {
                bool checkValue = false;
                // Gives the same answer as Directory.Exists, so a path that names a file yields
                // false.
                if (System.IO.Directory.Exists(dirPath))
                {
                    checkValue = true;
                }
                return checkValue;
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.DirectoryExists : " + e.Message);
            }
        }



        //判断文件是否存在
        public static bool FileExists(string filePath)
        {
            try
            {
                bool checkValue = false;
                // File.Exists returns false for a path that names a directory. DeleteFsInDirectory
                // relies on this to route entries.
                if (File.Exists(filePath))
                {
                    checkValue = true;
                }
                return checkValue;
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.FileExists : " + e.Message);
            }
        }
        //创建文件
        public static void CreateFile(string filePath)
        {
            try
            {
                // An existing file is left as it is, contents included.
                if (!File.Exists(filePath))
                {
                    // CreateNew requires that the path does not exist yet. Writing "" and closing
                    // leaves a new file with no text.
                    FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.ReadWrite,
                        FileShare.ReadWrite);
                    StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
                    sw.Write("");
                    sw.Close();
                    fs.Close();
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.CreateFile : " + e.Message);
            }
        }
        //创建文件
        public static void CreateFile(string filePath, bool overWrite)
        {
            try
            {
                // With overWrite true, both branches end in a fresh empty file. An existing file
                // is deleted first because CreateNew would throw on it. With false, this behaves
                // like the one-argument overload.
                if (overWrite == true)
                {
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                        FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.ReadWrite,
                            FileShare.ReadWrite);
                        StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
                        sw.Write("");
                        sw.Close();
                        fs.Close();
                    }
                    else
                    {
                        FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.ReadWrite,
                            FileShare.ReadWrite);
                        StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
                        sw.Write("");
                        sw.Close();
                        fs.Close();
                    }
                }
                else
                {
                    if (!File.Exists(filePath))
                    {
                        FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.ReadWrite,
                            FileShare.ReadWrite);
                        StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
                        sw.Write("");
                        sw.Close();
                        fs.Close();
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.CreateFile : " + e.Message);
            }
        }
        //删除文件
        public static void DeleteFile(string filePath)
        {
            try
            {
                // A missing file is a no-op rather than an error.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.DeleteFile : " + e.Message);
            }
        }
        //重命名文件
        public static void RenameFile(string srcFilePath, string destFilePath)
        {
            try
            {
                if (File.Exists(srcFilePath))
                {
                    // File.Move throws if destFilePath already exists, so renaming onto a taken
                    // name fails. A missing source is a no-op.
                    File.Move(srcFilePath, destFilePath);
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.RenameFile : " + e.Message);
            }
        }
        //复制文件
        public static void CopyFile(string srcFilePath, string destFilePath)
        {
            try
            {
                if (File.Exists(srcFilePath))
                {
                    // Passing true overwrites an existing destination file. This is what lets
                    // CopyFs and MoveFs replace files already present at the target.
                    File.Copy(srcFilePath, destFilePath, true);
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.CopyFile : " + e.Message);
            }
        }
        //复制文件系统
        public static void CopyFs(string strFSType, string srcObjPath, string destObjPath)
        {
            try
            {
                if (strFSType == FSType.Directory.ToString())
                {
                    // The target is created first and is left alone if present, so copying into an
                    // existing folder merges: same-named files are overwritten and other files are
                    // kept.
                    CreateDirectory(destObjPath);
                    // Returns full paths of files and subfolders one level deep; depth comes from
                    // the recursive call below. A missing source directory throws here, after the
                    // destination has already been created.
                    string[] fsEntries = System.IO.Directory.GetFileSystemEntries(srcObjPath);
                    foreach (string fsObj in fsEntries)
                    {
                        string objName = Path.GetFileName(fsObj);
                        if (System.IO.Directory.Exists(fsObj))
                        {
                            // Child paths are rebuilt from the parent path, a backslash and the
                            // entry name. For srcObjPath "C:\a" with entry "C:\a\img", the source
                            // is "C:\a\img" and the target is destObjPath + "\img".
                            string subSrcDirPath = srcObjPath + @"\" + objName;
                            string subDestDirPath = destObjPath + @"\" + objName;
                            CopyFs(FSType.Directory.ToString(), subSrcDirPath, subDestDirPath);
                        }
                        else
                        {
                            string srcFilePath = srcObjPath + @"\" + objName;
                            string destFilePath = destObjPath + @"\" + objName;
                            CopyFile(srcFilePath, destFilePath);
                        }
                    }
                }
                else
                {
                    // Anything not named "Directory" is copied as a single file, overwriting the
                    // destination.
                    CopyFile(srcObjPath, destObjPath);
                }
            }
            catch (Exception e)
            {
                // Each recursion level adds its own prefix, so an error two folders deep carries
                // the CopyFs prefix three times before the CopyFile one.
                throw new Exception("BLL.FSOperation.CopyFs : " + e.Message);
            }
        }
        //移动文件系统
        public static void MoveFs(string strFSType, string srcObjPath, string destObjPath)
        {
            try
            {
                // The copy must succeed before anything is deleted. If it throws, the source stays
                // in place, possibly with a partial copy at the destination. Unlike MoveDirectory,
                // an existing destination directory is merged into, not replaced.
                CopyFs(strFSType, srcObjPath, destObjPath);
                if (strFSType == FSType.Directory.ToString())
                {
                    DeleteDirectory(srcObjPath);
                }
                else
                {
                    DeleteFile(srcObjPath);
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.MoveFs : " + e.Message);
            }
        }
        //读取文件内容
        public static string ReadFile(string filePath, string fileEncoding)
        {
            try
            {
                // A missing file returns string.Empty, the same value as an existing empty file,
                // so the result cannot tell the two apart.
                if (System.IO.File.Exists(filePath))
                {
                    StringBuilder sb = new StringBuilder();
                    string str = string.Empty;
                    // GetEncoding throws for an unknown encoding name, and that surfaces as the
                    // wrapped exception below. The reader still honours a byte-order mark if the
                    // file has one.
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(filePath, System.Text.Encoding.GetEncoding(fileEncoding)))
                    {
                        // Reading line by line and appending Environment.NewLine normalises line
                        // endings and ends a non-empty result with a newline. On Windows, "a\nb"
                        // comes back as "a\r\nb\r\n".
                        while ((str = sr.ReadLine()) != null)
                        {
                            sb.AppendLine(str);
                        }
                        sr.Close();
                    }
                    return sb.ToString();
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.ReadFile : " + e.Message);
            }
        }
        //读取文件内容
        public static string ReadFile(string filePath)
        {
            try
            {
                if (System.IO.File.Exists(filePath))
                {
                    StringBuilder sb = new StringBuilder();
                    string str = string.Empty;
                    // Encoding.Default is the system ANSI code page on .NET Framework, so the
                    // decoded text depends on the server's regional settings. Pair this with the
                    // two-argument WriteFile.
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(filePath, Encoding.Default))
                    {
                        while ((str = sr.ReadLine()) != null)
                        {
                            sb.AppendLine(str);
                        }
                        sr.Close();
                    }
                    return sb.ToString();
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.ReadFile : " + e.Message);
            }
        }
        //读取文件内容
        public static string ReadFile(string filePath,System.Text.Encoding encoding)
        {
            try
            {
                if (System.IO.File.Exists(filePath))
                {
                    StringBuilder sb = new StringBuilder();
                    string str = string.Empty;
                    // Line handling matches the other overloads. A null encoding makes the
                    // StreamReader constructor throw.
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(filePath, encoding))
                    {
                        while ((str = sr.ReadLine()) != null)
                        {
                            sb.AppendLine(str);
                        }
                        sr.Close();
                    }
                    return sb.ToString();
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.ReadFile : " + e.Message);
            }
        }
        //写入文件内容
        public static void WriteFile(string filePath, string fileSrcCode,string fileEncoding)
        {
            try
            {
                // append=false truncates an existing file or creates a new one, but the folder
                // must already exist. The text is written exactly as given, so reading with
                // ReadFile and writing back adds a trailing line ending if the file lacked one.
                using (StreamWriter sw = new StreamWriter(filePath, false, System.Text.Encoding.GetEncoding(fileEncoding)))
                {
                    sw.Write(fileSrcCode);
                    sw.Close();
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.WriteFile : " + e.Message);
            }
        }
        //写入文件内容
        public static void WriteFile(string filePath, string fileSrcCode)
        {
            try
            {
                // Uses the same Encoding.Default as the one-argument ReadFile, so the two
                // round-trip on the same machine.
                using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.Default))
                {
                    sw.Write(fileSrcCode);
                    sw.Close();
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.WriteFile : " + e.Message);
            }
        }
        //写入文件内容
        public static void WriteFile(string filePath, string fileSrcCode, Encoding encoding)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(filePath, false, encoding))
                {
                    sw.Write(fileSrcCode);
                    sw.Close();
                }
            }
            catch (Exception e)
            {
                throw new Exception("BLL.FSOperation.WriteFile : " + e.Message);
            }
        }
        //获取文件系统列表
        public static FileSystemInfo[] GetFileSystemInfos(string dirPath)
        {
            // There is no try/catch here, so a missing directory throws DirectoryNotFoundException
            // to the caller unwrapped. Only immediate children are returned, files and
            // subdirectories mixed.
            DirectoryInfo di = new DirectoryInfo(dirPath);
            FileSystemInfo[] fileSystemInfos = di.GetFileSystemInfos();
            return fileSystemInfos;
        }
        //删除目录下所有的文件系统(文件和目录)
        public static void DeleteFsInDirectory(string dirPath)
        {
            DirectoryInfo di = new DirectoryInfo(dirPath);
            // Empties dirPath but keeps the directory itself. A missing dirPath throws unwrapped,
            // as in GetFileSystemInfos.
            FileSystemInfo[] fileSystemInfos = di.GetFileSystemInfos();
            foreach (FileSystemInfo fs in fileSystemInfos)
            {
                string fsPath = fs.FullName;
                string fsName = fs.Name;
                // Each entry is routed by its runtime type. The Exists checks skip entries that
                // are already gone, and DeleteDirectory removes subfolders recursively. If one
                // deletion throws, the loop stops and entries deleted so far stay deleted.
                if (fs is DirectoryInfo)
                {
                    if (DirectoryExists(fsPath))
                    {
                        DeleteDirectory(fsPath);
                    }
                }
                else
                {
                    if (FileExists(fsPath))
                    {
                        DeleteFile(fsPath);
                    }
                }
            }
        }
    }
}
