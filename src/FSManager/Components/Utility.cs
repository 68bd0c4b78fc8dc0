/*
 * Zip builds archives from paths relative to ServerDir and extracts archives into new numbered
 * folders, using SharpZipLib streams. ZipFile opens the output stream and calls AddZipEntry for
 * each listed path. AddZipEntry recurses through directories and uses ShortDir to turn absolute
 * paths back into names relative to ServerDir. Both UnZipFile overloads take a '*'-separated list
 * of archives and pick a fresh folder name for each one. They skip any entry whose resolved path
 * does not lie under that folder. User exposes static helpers for the signed-in user's space
 * capacity and used size.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Web;

using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using System.Web.SessionState;
using FSManager.Components.Utility;

namespace FSManager.Components
{
	public class Zip
	{
		/// <summary>
		/// Base directory that every relative path in this class is joined to; the zip code uses
		/// plain concatenation, so it should end with a separator.
		/// </summary>
		public string ServerDir;


		#region 取得删除文件路径的目录名

		public string ShortDir(string s)
		{
			// Removes every occurrence of ServerDir's full path from the full path of s. With
			// ServerDir "D:\s\" and s "D:\s\dir\x", the result is "dir\x".
			string str=Path.GetFullPath(s).Replace(Path.GetFullPath(ServerDir),"");
            return str;
		}
		#endregion
	
		#region 使用SharpZipLib库进行压缩,加入要压缩到的文件列表p,p格式是(path1|path2|path3|)
		public void ZipFile(string p) 
		{
			//将路径格式拆分
			String pstr=p;
			// The last element is taken as the archive name and all earlier elements as entries.
			// For example, "a.txt|dir|out.zip" creates ServerDir+"out.zip" containing a.txt and
			// dir. A trailing '|' leaves an empty last element, and then nothing is written.
			String[] zlist=pstr.Split('|');
			if (zlist[zlist.Length-1]!="")
			{
				ZipOutputStream zout=new ZipOutputStream(File.Create(ServerDir+zlist[zlist.Length-1])); 
				try
				{
					for (int i=0;i<zlist.Length-1;i++)
					{
						if (zlist[i]!="")
						{
							// The same stream is passed in and returned through the out parameter,
							// so every entry lands in one archive.
							AddZipEntry(zlist[i],zout,out zout);
						}
					}
					// Finish writes the central directory; the finally block then closes the
					// underlying file even if adding an entry threw.
					zout.Finish();
				}
				finally
				{
					zout.Close();
				}
			}
		}
		#endregion
	
		#region 将文件列表加入的压缩列表中
		
		/// <summary>
		/// p is relative to ServerDir. Directories produce entries ending in "\" and are walked
		/// recursively; files are read whole and written under their ShortDir name.
		/// </summary>
		public void AddZipEntry(string p,ZipOutputStream NzipStream,out ZipOutputStream zipStream)
		{
			string path=ServerDir+p;
			//如果是目录
			if (Directory.Exists(path))
			{
				DirectoryInfo dirinfo=new DirectoryInfo(path);
				//如果目录下没有子目录
				if (dirinfo.GetDirectories().Length<=0)
				{
					//加入目录
					ZipEntry zinfo=new ZipEntry(p+"\\");
					NzipStream.PutNextEntry(zinfo);
				}
				//遍历该目录下的所有目录，递归调用本函数直到该目录下无子目录
				foreach (DirectoryInfo di in dirinfo.GetDirectories())
				{
					// The Remove call keeps the separator before the last segment, so the entry is
					// p + "\" + subdirectory name + "\".
					ZipEntry zinfo=new ZipEntry(p+di.FullName.Remove(0,di.FullName.LastIndexOf(Path.DirectorySeparatorChar))+"\\");
					NzipStream.PutNextEntry(zinfo);
					path=ShortDir(di.FullName);
					AddZipEntry(path,NzipStream,out NzipStream);
				}
				//遍历该目录下的所有文件，递归调用本函数
				foreach (FileInfo fi in dirinfo.GetFiles())
				{
					// This builds the child file's relative path as p + "\" + file name, which the
					// recursive call resolves against ServerDir again.
					path=p+fi.FullName.Remove(0,fi.FullName.LastIndexOf(Path.DirectorySeparatorChar));
					AddZipEntry(path,NzipStream,out NzipStream);
				}
			}
			else if (File.Exists(path))//如果是文件
			{
				//设置压缩等级
				NzipStream.SetLevel(9);
				//读取文件
				using (FileStream FS=File.OpenRead(path))
				{
					byte[] b=new byte[FS.Length];
					FS.Read(b, 0, b.Length);
					//把文件添加到文件流里面
					ZipEntry zinfo=new ZipEntry(ShortDir(path));
					NzipStream.PutNextEntry(zinfo);
					NzipStream.Write(b, 0, b.Length);
					FS.Close();
				}
			}
			zipStream=NzipStream;
		}
		#endregion

		#region 使用SharpZipLib库进行解压缩
		/// <summary>
		/// 单文件在线解压
		/// </summary>
		/// <param name="p">解压文件虚拟路径</param>
		/// <returns>返回解压后存储的文件夹路径</returns>
		public string UnZipFile(string p,string type,string filetype)
		{
			string Re ="";
			string fp=p;
			string[] Sf;
			Sf=fp.Split('*');
			for (int i=0;i<Sf.Length;i++)
			{
				if (Sf[i]!="")
				{
                    int number2=1;
					// Picks the smallest n, starting at 1, for which the "(n)" folder does not
					// exist yet, so earlier extractions are never overwritten.
					while (Directory.Exists(ServerDir+"在线解压缩"+"("+number2+")"))
						number2++;
					Re=ServerDir+"在线解压缩"+"("+number2+")"+"/";
					Directory.CreateDirectory(Re);
					ZipInputStream zip = new ZipInputStream(File.OpenRead(ServerDir+Sf[i]));
					try
					{
						ZipEntry ze;//声明一个ZIP信息存储器
						while ((ze = zip.GetNextEntry()) != null)//读取下一个文件
						{					
							// Entries whose full path would resolve outside Re, for example
							// through ".." segments, are skipped rather than written.
							if (!Path.GetFullPath(Re+ze.Name).StartsWith(Path.GetFullPath(Re), StringComparison.OrdinalIgnoreCase))
								continue;
							String directoryName = Path.GetDirectoryName(ze.Name);
							String fileName = Path.GetFileName(ze.Name);
							if (directoryName != String.Empty)
								Directory.CreateDirectory(Re+directoryName);
							if (fileName != String.Empty)
							{
								FileStream streamWriter = File.Create(Re+ze.Name);//创建一个本地文件
								int size = 2048;//每次操作的字节数
								byte[] data = new byte[2048];
								try
								{
									while(true)
									{ 
										size=zip.Read(data,0,data.Length);   
										if(size > 0)
										{ 
											streamWriter.Write(data,0,size);  
										}
										else
										{ 
											break; 
										} 
									} 
								} 
								catch{ throw; }
								finally 
								{
									streamWriter.Close();//关闭对象
								}
							}
						}
					}
					catch
					{
						// Any failure while reading or writing entries is replaced by this generic
						// format exception, and the original exception is lost.
						throw new Exception("ZIP文件格式错误！");
					}
					finally
					{
						zip.Close();
					}
				}
			}
			// Returns the folder for the last non-empty archive in the list, or "" when the list
			// holds none.
			return Re;
		}
		/// <summary>
		/// 指定存储文件夹的多文件在线解压
		/// </summary>
		/// <param name="p">压缩文件路径</param>
		/// <param name="folderName">文件夹名称</param>
		public string UnZipFile(string p,string folderName,string type,string filetype)
		{
			string Re ="";
			string fp=p;
			string[] Sf;
			Sf=fp.Split('*');
			for (int i=0;i<Sf.Length;i++)
			{
				if (Sf[i]!="")
				{ 
					int number2=1;
					while (Directory.Exists(folderName+"("+number2+")"))
						number2++;
					// Unlike the other overload, folderName is used as given and is not joined to
					// ServerDir; only the archive paths are.
					Re=folderName+"("+number2+")"+@"\";
					Directory.CreateDirectory(Re);
					ZipInputStream zip = new ZipInputStream(File.OpenRead(ServerDir+Sf[i]));
					try
					{
						ZipEntry ze;//声明一个ZIP信息存储器
						while ((ze = zip.GetNextEntry()) != null)//读取下一个文件
						{					
							if (!Path.GetFullPath(Re+ze.Name).StartsWith(Path.GetFullPath(Re), StringComparison.OrdinalIgnoreCase))
								continue;
							String directoryName = Path.GetDirectoryName(ze.Name);
							String fileName = Path.GetFileName(ze.Name);
							if (directoryName != String.Empty)
								Directory.CreateDirectory(Re+directoryName);
							if (fileName != String.Empty)
							{
								FileStream streamWriter = File.Create(Re+ze.Name);//创建一个本地文件
								int size = 2048;//每次操作的字节数
								byte[] data = new byte[2048];
								try
								{
									while(true)
									{ 
										size=zip.Read(data,0,data.Length);   
										if(size > 0)
										{ 
											streamWriter.Write(data,0,size);  
										}
										else
										{ 
											break; 
										} 
									} 
								} 
								catch{ throw; }
								finally 
								{
									streamWriter.Close();//关闭对象
								}
							}
						}
					}
					catch
					{
						throw new Exception("ZIP文件格式错误！");
					}
					finally
					{
						zip.Close();
					}
				}
			}
			return Re;
		}

		#endregion 
	}

	public class User
	{
		public static double GetUserSpaceCapacity(string userID)
		{
			UserMembership.Passport passport = new FSManager.UserMembership.Passport();
			if (!passport.IsAuthenticated)
			{
				throw new Exception("用户尚未登录！");
			}
			
			UserMembership.UserData ud = new UserMembership.UserData();
			ud.ReadData();

			// The stored capacity string is parsed as a double, so a non-numeric value throws
			// FormatException.
			return double.Parse(ud.DataItem.MYSPACE_USERSPACE_CAPACITY);
		}


		public static string GetUserSpaceHomeDir(string userID)
		{
			throw new Exception("无法从cookie中检索到用户文件空间主目录！");
		}

		public static double GetUserSpaceWWWROOTDirSpaceUsed(string userSpaceWWWROOTDir)
		{
			return Helper.GetTotalFileLength(userSpaceWWWROOTDir);
		}


		public static double GetUserSpaceWWWROOTDirSpaceUsed(string userSpaceWWWROOTDir,ref long totalFsObjCount,ref long totalFileCount)
		{
			return Helper.GetTotalFileLength(userSpaceWWWROOTDir,ref totalFsObjCount,ref totalFileCount);
		}
	}
}
