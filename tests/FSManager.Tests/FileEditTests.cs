/*
 * Checks the text editor page against docs/note.txt. The test covers opening the file in its
 * detected encoding and saving in the same encoding. It also covers the confirm step before saving
 * in a different encoding, reloading with another read encoding, save-as with name checks, and the
 * auto-wrap switch. The constructor rebuilds the file and logs in before each test, so every test
 * starts from the same single line.
 */
using System.IO;
using System.Text;
using Xunit;

namespace FSManager.Tests
{
    [Collection("site")]
    public class FileEditTests
    {
        private readonly Browser browser;
        /// <summary>
        /// FilePath is URL-encoded; it stands for /docs/note.txt under the user's home.
        /// </summary>
        private const string Edit = Browser.FS + "FileEdit.aspx?FilePath=%2fdocs%2fnote.txt";

        public FileEditTests(SiteFixture site)
        {
            browser = new Browser(site);
            Directory.CreateDirectory(Path.Combine(browser.Home, "docs"));
            // The file is UTF-8 without a byte order mark and ends in CRLF. From this the page is
            // expected to preselect utf-8.
            File.WriteAllText(Path.Combine(browser.Home, "docs", "note.txt"), "第一行\r\n", new UTF8Encoding(false));
            browser.Login();
        }

        private string Note
        {
            get { return Path.Combine(browser.Home, "docs", "note.txt"); }
        }

        [Fact]
        public void EditLinkOpensTheTextInItsEncodingAndSaveWritesIt()
        {
            Assert.Contains("FileEdit.aspx?FilePath=%2fdocs%2fnote.txt", browser.Get(Browser.FS + "Default.aspx?SubPath=/docs"));
            string page = browser.Get(Edit);
            Assert.Contains("第一行", page);
            Assert.Contains("<option selected=\"selected\" value=\"utf-8\">", page);
            Assert.Contains("value=\"gb2312\"", page);

            // A save posts the textarea content, the read encoding, the write encoding and the
            // clicked button.
            page = browser.PostBack(Edit, "txtFileContent", "改过了", "ddlFileEncodingList", "utf-8", "ddlWriteFileEncodingList", "utf-8", "btnSave", "x");
            Assert.Contains("已保存!", page);
            // TrimEnd allows for a line ending that the save may add after the text.
            Assert.Equal("改过了", File.ReadAllText(Note, Encoding.UTF8).TrimEnd());
        }

        [Fact]
        public void AnotherWriteEncodingAsksFirstAndAnotherReadEncodingReloads()
        {
            browser.Get(Edit);
            // When the write encoding differs from the read encoding, the page offers btnConfirm
            // instead of saving. The file must still hold its old content.
            string page = browser.PostBack(Edit, "txtFileContent", "编码", "ddlFileEncodingList", "utf-8", "ddlWriteFileEncodingList", "gb2312", "btnSave", "x");
            Assert.Contains("btnConfirm", page);
            Assert.Contains("第一行", File.ReadAllText(Note));

            page = browser.PostBack(Edit, "txtFileContent", "编码", "ddlFileEncodingList", "utf-8", "ddlWriteFileEncodingList", "gb2312", "btnConfirm", "x");
            Assert.Contains("已保存!", page);
            // Confirming writes the new text in gb2312, so reading the file back needs that same
            // encoding.
            Assert.Equal("编码", File.ReadAllText(Note, Encoding.GetEncoding("gb2312")).TrimEnd());

            browser.Get(Edit);
            // Posting __EVENTTARGET as ddlFileEncodingList fires the dropdown's change handler.
            // The page must then reload the file as gb2312 and keep that option selected.
            page = browser.PostBack(Edit, "ddlFileEncodingList", "gb2312", "ddlWriteFileEncodingList", "utf-8", "txtFileContent", "", "__EVENTTARGET", "ddlFileEncodingList");
            Assert.Contains("编码", page);
            Assert.Contains("<option selected=\"selected\" value=\"gb2312\">", page);
        }

        [Fact]
        public void SaveAsWritesANewFileAndRejectsABadName()
        {
            browser.Get(Edit);
            // A slash in the save-as name is rejected, and no new file is written.
            Assert.Contains("文件名中含有非法字符或文件名格式不正确!", browser.PostBack(Edit, "txtFileContent", "副本", "ddlFileEncodingList", "utf-8", "ddlWriteFileEncodingList", "utf-8", "txtSaveAs", "a/b", "btnSaveAs", "x"));

            browser.Get(Edit);
            string page = browser.PostBack(Edit, "txtFileContent", "副本", "ddlFileEncodingList", "utf-8", "ddlWriteFileEncodingList", "utf-8", "txtSaveAs", "copy.txt", "btnSaveAs", "x");
            Assert.Contains("另存成功！", page);
            // After a successful save-as, the page links back to the folder that holds the new
            // file.
            Assert.Contains("Route.aspx?SubPath=%2fdocs%2f", page);
            Assert.Equal("副本", File.ReadAllText(Path.Combine(browser.Home, "docs", "copy.txt")).TrimEnd());
        }

        [Fact]
        public void AutoWrapToggles()
        {
            browser.Get(Edit);
            // A checkbox that is cleared is not posted at all. Firing its change event without a
            // chkAutoWrap value therefore turns wrapping off.
            string page = browser.PostBack(Edit, "txtFileContent", "x", "ddlFileEncodingList", "utf-8", "ddlWriteFileEncodingList", "utf-8", "__EVENTTARGET", "chkAutoWrap");
            Assert.Contains("wrap=\"off\"", page);
            // Posting chkAutoWrap as on turns wrapping back on, so the wrap="off" attribute goes
            // away.
            page = browser.PostBack(Edit, "txtFileContent", "x", "ddlFileEncodingList", "utf-8", "ddlWriteFileEncodingList", "utf-8", "chkAutoWrap", "on", "__EVENTTARGET", "chkAutoWrap");
            Assert.DoesNotContain("wrap=\"off\"", page);
        }
    }
}
