/*
 * Runs each file operation through both list styles, passing the style as a theory argument. Login
 * builds a fixed tree and picks the style, and Act and Click post the form with item checkboxes
 * selected. The assertions then check the page text, the files on disk and, in two tests, the
 * count cookie. Each theory case uses a fresh Browser and rebuilds the same tree, so figures such
 * as 17 bytes and the object counts come from that tree.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace FSManager.Tests
{
    /// <summary>The file operations of both list styles: FileList1 (table) and FileList2 (thumbnails).</summary>
    [Collection("site")]
    public class FileOperationTests
    {
        private readonly Browser browser;
        private const string List = Browser.FS + "Default.aspx";

        public FileOperationTests(SiteFixture site)
        {
            browser = new Browser(site);
        }

        /// <summary>
        /// Builds a path under the user's home from any number of parts, for example Home("docs",
        /// "old") gives home\docs\old.
        /// </summary>
        private string Home(params string[] parts)
        {
            return Path.Combine(new[] { browser.Home }.Concat(parts).ToArray());
        }

        /// <summary>
        /// The tree holds three folders (docs, docs\old, target) and three files of 11, 4 and 2
        /// bytes, which is 17 bytes in all. The style switch comes after login, so it applies to
        /// this user's session.
        /// </summary>
        private void Login(int style)
        {
            Directory.CreateDirectory(Home("docs", "old"));
            Directory.CreateDirectory(Home("target"));
            File.WriteAllText(Home("readme.txt"), "hello world");
            File.WriteAllText(Home("docs", "plan.txt"), "plan");
            File.WriteAllText(Home("docs", "old", "v1.txt"), "v1");
            browser.Login();
            browser.Get(Browser.FS + "Switcher.aspx?Style=" + style);
        }

        /// <summary>
        /// Act gets the page first and then posts back to it with the given items selected. It
        /// clicks an image button, which is posted as its .x and .y coordinates.
        /// </summary>
        private string Act(string url, string button, params string[] names)
        {
            browser.Get(url);
            return browser.PostBack(url, browser.Select(names).Concat(Browser.Pairs("ctl00$" + button + ".x", "1", "ctl00$" + button + ".y", "1")));
        }

        /// <summary>
        /// Click posts a normal button, named with the ctl00$ prefix and the value x, along with
        /// the selected items and any extra form fields.
        /// </summary>
        private string Click(string url, string button, string[] names, params string[] fields)
        {
            browser.Get(url);
            return browser.PostBack(url, browser.Select(names).Concat(Browser.Pairs(fields)).Concat(Browser.Pairs("ctl00$" + button, "x")));
        }

        /// <summary>
        /// Each style reports a duplicate name with its own message, so the expected text is passed
        /// in with the style number.
        /// </summary>
        [Theory]
        [InlineData(1, "文件[a.txt]已经存在，请换一个文件名重试！")]
        [InlineData(2, "该文件已经存在，请换一个文件名重试！")]
        public void NewFileFromEachTemplate(int style, string existsMessage)
        {
            Login(style);
            string templates = Path.Combine(browser.SiteDir, "MySpace", "User", "A", "FS", "PageTemplates");
            foreach (string type in new[] { "txt", "html", "asp", "aspx", "css", "xml" })
            {
                // Each type uses its template and the name a.<type>, all created in the home
                // folder.
                string page = Click(List, "btnCreateNewFile", new string[0], "ctl00$ddlFileTemplateList", type, "ctl00$txtFileName", "a." + type);
                Assert.Contains("文件创建成功！", page);
                // A txt file starts empty. Every other type must match the template file named
                // <type>.<type> byte for byte.
                string expected = type == "txt" ? "" : File.ReadAllText(Path.Combine(templates, type + "." + type));
                Assert.Equal(expected, File.ReadAllText(Home("a." + type)));
            }
            // The tree's 6 objects, 3 of them files, plus the 6 new files give 12 objects and 9
            // files.
            Assert.Contains("FSOBJ_COUNT=12&FILE_COUNT=9", browser.Cookie("MYSPACE_FSOBJCOUNT_INFO"));
            Assert.Contains("a.xml", browser.Get(List));
            // Creating a.txt a second time must be refused.
            Assert.Contains(existsMessage, Click(List, "btnCreateNewFile", new string[0], "ctl00$ddlFileTemplateList", "txt", "ctl00$txtFileName", "a.txt"));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void NewFolder(int style)
        {
            Login(style);
            // The new folder is created inside the folder named by SubPath, here /docs.
            Assert.Contains("文件夹创建成功！", Click(List + "?SubPath=/docs", "btnCreateNewDirectory", new string[0], "ctl00$txtNewDirName", "新建"));
            Assert.True(Directory.Exists(Home("docs", "新建")));
            // Creating the same folder name again is refused.
            Assert.Contains("文件夹[新建]已经存在，请换一个名字重试！", Click(List + "?SubPath=/docs", "btnCreateNewDirectory", new string[0], "ctl00$txtNewDirName", "新建"));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void RenameFileAndFolder(int style)
        {
            Login(style);
            // The rename form takes the item's type and old name from plain fields, with no ctl00$
            // prefix, and the new name from a textbox. Folders are marked with the type Directory.
            Assert.Contains("重命名成功！", Click(List, "btnRenameFS", new string[0], "fsTypeForRename", "txt", "oldFSNameForRename", "readme.txt", "ctl00$txtFSName", "intro.txt"));
            Assert.Equal("hello world", File.ReadAllText(Home("intro.txt")));
            Assert.Contains("重命名成功！", Click(List, "btnRenameFS", new string[0], "fsTypeForRename", "Directory", "oldFSNameForRename", "docs", "ctl00$txtFSName", "papers"));
            Assert.True(File.Exists(Home("papers", "plan.txt")));

            // RenameFs.aspx can also be called with a GET. It renames the item and then lists the
            // folder given in SubPath.
            Assert.Contains("v1.txt", browser.Get(Browser.FS + "RenameFs.aspx?FsType=Directory&SrcFsPath=/papers/old&DestFsName=older&SubPath=/papers/older"));
            Assert.True(File.Exists(Home("papers", "older", "v1.txt")));
            // A name containing * is refused, and the original file stays where it was.
            Assert.Contains("文件名中含有非法字符!", browser.Get(Browser.FS + "RenameFs.aspx?FsType=txt&SrcFsPath=/intro.txt&DestFsName=a*b&SubPath="));
            Assert.True(File.Exists(Home("intro.txt")));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void DeleteSelectedItems(int style)
        {
            Login(style);
            Assert.Contains("已用空间：17Bytes", browser.Get(Browser.FS + "SpaceInfo.aspx"));
            // Deleting docs and readme.txt leaves only the target folder, so the list shows 1
            // folder and 0 files.
            string page = Act(List, "del", "docs", "readme.txt");
            Assert.Contains("共 <b>1</b> 文个件夹，<b>0</b> 个文件", page);
            Assert.False(Directory.Exists(Home("docs")));
            Assert.False(File.Exists(Home("readme.txt")));
            // Zero bytes are formatted with a space, as "0 Bytes". The count cookie is also
            // updated, to 1 object and 0 files.
            Assert.Contains("已用空间：0 Bytes", browser.Get(Browser.FS + "SpaceInfo.aspx"));
            Assert.Contains("FSOBJ_COUNT=1&FILE_COUNT=0", browser.Cookie("MYSPACE_FSOBJCOUNT_INFO"));

            browser.Get(List);
            // Posting the delete button with no checkbox selected gives a warning.
            Assert.Contains("请选择要操作的项!", browser.PostBack(List, "ctl00$del.x", "1", "ctl00$del.y", "1"));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void CopyOrCutThenPaste(int style)
        {
            Login(style);
            browser.Get(List);
            // Pasting before anything has been copied reports an empty clipboard.
            Assert.Contains("剪切板中的数据不存在或已丢失，请重新复制文件!", browser.PostBack(List, "ctl00$pas.x", "1", "ctl00$pas.y", "1"));

            Assert.Contains("已复制到剪切板！", Act(List, "copy", "docs", "readme.txt"));
            // Pasting into /target copies the whole docs subtree as well as readme.txt, and the
            // source files stay in place.
            Assert.Contains("readme.txt", Act(List + "?SubPath=/target", "pas"));
            Assert.Equal("v1", File.ReadAllText(Home("target", "docs", "old", "v1.txt")));
            Assert.Equal("hello world", File.ReadAllText(Home("target", "readme.txt")));
            Assert.True(File.Exists(Home("readme.txt")));

            // Pasting into the home, where the same names already exist, gives the copies the
            // prefix "复件 ".
            Act(List, "pas");
            Assert.Equal("hello world", File.ReadAllText(Home("复件 readme.txt")));
            Assert.True(File.Exists(Home("复件 docs", "plan.txt")));

            // Cut followed by paste moves plan.txt, so it disappears from docs.
            Act(List + "?SubPath=/docs", "cut", "plan.txt");
            Act(List + "?SubPath=/target", "pas");
            Assert.Equal("plan", File.ReadAllText(Home("target", "plan.txt")));
            Assert.False(File.Exists(Home("docs", "plan.txt")));

            Directory.CreateDirectory(Home("docs2"));
            Act(List, "copy", "docs");
            Act(List + "?SubPath=/docs2", "pas");
            Assert.True(Directory.Exists(Home("docs2", "docs", "old")));
            // Pasting docs into its own subfolder docs/old is refused, and nothing is created
            // inside it.
            Assert.Contains("无法操作：目标文件夹和源文件夹相同!", Act(List + "?SubPath=/docs/old", "pas"));
            Assert.False(Directory.Exists(Home("docs", "old", "docs")));
        }
    
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void ZipThenUnzipHereAndElsewhere(int style)
        {
            Login(style);
            // The archive format comes from the radio_zipType field. The name pack gets the .zip
            // extension.
            Assert.Contains("压缩完成！", Click(List, "btnZip", new[] { "docs", "readme.txt" }, "radio_zipType", "zip", "ctl00$txtZipFileName", "pack"));
            // A second zip with the same name is refused even though the selection is different.
            Assert.Contains("文件pack.zip已经存在，请换个一名称！", Click(List, "btnZip", new[] { "readme.txt" }, "radio_zipType", "zip", "ctl00$txtZipFileName", "pack"));

            // Unzipping here is expected to extract into a new folder named pack(1) inside the
            // current folder.
            Assert.Contains("解压完成！", Click(List, "btnUnzip", new[] { "pack.zip" }, "ctl00$rbnUnzipLocation", "current"));
            Assert.Equal("v1", File.ReadAllText(Home("pack(1)", "docs", "old", "v1.txt")));
            Assert.Equal("hello world", File.ReadAllText(Home("pack(1)", "readme.txt")));

            browser.Get(List);
            // Firing the change event of the second radio option, "other", fills the target
            // dropdown. Its options are full folder paths with backslashes.
            string page = browser.PostBack(List, "ctl00$rbnUnzipLocation", "other", "__EVENTTARGET", "ctl00$rbnUnzipLocation$1");
            Assert.Contains("<option value=\"" + browser.Home + "\\docs\\old\">", page);
            string target = browser.Home + "\\target";
            Assert.Contains("<option value=\"" + target + "\">", page);
            // Choosing target as the destination extracts into target\pack(1).
            page = browser.PostBack(List, browser.Select("pack.zip").Concat(Browser.Pairs("ctl00$rbnUnzipLocation", "other", "ctl00$ddlDirListForUnzip", target, "ctl00$btnUnzip", "x")));
            Assert.Contains("解压完成！", page);
            Assert.Equal("plan", File.ReadAllText(Home("target", "pack(1)", "docs", "plan.txt")));

            // A file that is neither zip nor rar is refused.
            Assert.Contains("要解压的文件既不是zip格式也不是rar格式！", Click(List, "btnUnzip", new[] { "readme.txt" }, "ctl00$rbnUnzipLocation", "current"));
        }
    
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void RarThenUnrarHere(int style)
        {
            Login(style);
            // Choosing rar creates pack.rar from the same selection.
            Assert.Contains("压缩完成！", Click(List, "btnZip", new[] { "docs", "readme.txt" }, "radio_zipType", "rar", "ctl00$txtZipFileName", "pack"));
            Assert.True(File.Exists(Home("pack.rar")));

            // Unrar extracts into a folder named pack, not pack(1), and keeps the nested docs\old
            // structure.
            Assert.Contains("解压完成！", Click(List, "btnUnzip", new[] { "pack.rar" }, "ctl00$rbnUnzipLocation", "current"));
            Assert.Equal("v1", File.ReadAllText(Home("pack", "docs", "old", "v1.txt")));
            Assert.Equal("plan", File.ReadAllText(Home("pack", "docs", "plan.txt")));
            Assert.Equal("hello world", File.ReadAllText(Home("pack", "readme.txt")));
            Assert.False(Directory.Exists(Home("pack(1)")));

            // A second unrar into the same place is refused because the folder pack already
            // exists.
            Assert.Contains("文件夹[ pack ]已经存在，请解压到其它目录！", Click(List, "btnUnzip", new[] { "pack.rar" }, "ctl00$rbnUnzipLocation", "current"));
        }
    }
}
