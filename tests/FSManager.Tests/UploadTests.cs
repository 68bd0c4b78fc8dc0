/*
 * Checks the three upload pages and the space-refresh page end to end against the running site.
 * xUnit builds a new instance for each test, so each test gets a fresh Browser, hence a new user
 * whose home already holds an empty docs folder at login. Tests post real multipart forms, then
 * assert both on the returned HTML and on the files on disk.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace FSManager.Tests
{
    [Collection("site")]
    public class UploadTests
    {
        private readonly Browser browser;
        private const string FS = Browser.FS;

        public UploadTests(SiteFixture site)
        {
            browser = new Browser(site);
            // CreateDirectory also creates the user's home folder, and it runs before Login, so
            // docs already exists when this user first logs in.
            Directory.CreateDirectory(Path.Combine(browser.Home, "docs"));
            browser.Login();
        }

        [Fact]
        public void UploadPageSavesSeveralFiles()
        {
            string page = browser.Get(FS + "Upload.aspx?SubPath=%2fdocs");
            Assert.Contains("Upload3/Upload.aspx?SubPath=%2fdocs", page);
            Assert.Single(Regex.Matches(page, "<input type=\"file\"").Cast<Match>());
            Assert.Contains("<input type=\"file\" name=\"files\" multiple=\"multiple\" />", page);
            // Two files of 4 and 2 bytes, so the usage expected below is 6 bytes.
            page = browser.PostFiles(FS + "Upload.aspx?SubPath=%2fdocs", Browser.Pairs("btnUpload", "上传"), "files", "a.txt", "aaaa", "files", "b.txt", "bb");
            Assert.DoesNotContain("alert(", page);
            Assert.Contains("上传成功", page);
            Assert.Contains("已用：6Bytes", page);
            Assert.Equal("aaaa", File.ReadAllText(Path.Combine(browser.Home, "docs", "a.txt")));
            Assert.Contains("b.txt", browser.Get(FS + "Default.aspx?SubPath=/docs"));
        }

        [Fact]
        public void UploadWithNoFileOrPastTheCapacityIsRefusedAndAFullSpaceHidesTheForm()
        {
            // An empty file name with empty content mimics a file input left untouched.
            Assert.Contains("alert(\"请指定要上传的文件！\")", browser.PostFiles(FS + "Upload.aspx", Browser.Pairs("btnUpload", "上传"), "files", "", ""));

            // One character over 100 MiB, i.e. 104,857,601 ASCII bytes, posted to an empty space.
            string big = new string('x', 100 * 1024 * 1024 + 1);
            string page = browser.PostFiles(FS + "Upload.aspx", Browser.Pairs("btnUpload", "上传"), "files", "big.txt", big);
            Assert.Contains("空间不足！", page);
            Assert.False(File.Exists(Path.Combine(browser.Home, "big.txt")));

            // Written straight to disk, bypassing the upload pages; after logging in again, the
            // upload page is expected to report a full space and leave out the upload form.
            File.WriteAllText(Path.Combine(browser.Home, "full.bin"), big);
            browser.Get("/portal/Login.aspx");
            browser.PostBack("/portal/Login.aspx", "txtUserID", browser.User, "btnLogin", "登录");
            page = browser.Get(FS + "Upload.aspx");
            Assert.Contains("您的空间已满", page);
            Assert.DoesNotContain("divShowUpload", page);
        }

        [Fact]
        public void UploadServiceSavesOneFileAPost()
        {
            Assert.Contains("UploadService.aspx?SubPath=%2fdocs", browser.Get(FS + "Upload2/Upload.aspx?SubPath=%2fdocs"));
            Assert.Contains("请勿直接访问本文件", browser.Get(FS + "Upload2/UploadService.aspx"));
            // Each post carries one file, with its name also sent as a separate field; 3 plus 4
            // bytes gives the 7 bytes checked below.
            browser.PostFiles(FS + "Upload2/UploadService.aspx?SubPath=%2fdocs", Browser.Pairs("fileName", "one.txt"), "file", "one.txt", "111");
            browser.PostFiles(FS + "Upload2/UploadService.aspx?SubPath=%2fdocs", Browser.Pairs("fileName", "two.txt"), "file", "two.txt", "2222");
            Assert.Equal("2222", File.ReadAllText(Path.Combine(browser.Home, "docs", "two.txt")));
            Assert.Contains("已用空间：7Bytes", browser.Get(FS + "SpaceInfo.aspx"));
            // Exactly 100 MiB, expected to be refused with 7 bytes already used.
            Assert.Contains("空间不足！", browser.PostFiles(FS + "Upload2/UploadService.aspx", Browser.Pairs("fileName", "big.txt"), "file", "big.txt", new string('x', 100 * 1024 * 1024)));
        }

        [Fact]
        public void BigFileUploadAndReUpload()
        {
            string url = FS + "Upload3/Upload.aspx?SubPath=%2fdocs";
            Assert.Contains("正在上传，请稍后...", browser.Get(url));
            string page = browser.PostFiles(url, Browser.Pairs("btnUpload", "上传"), "fileUpload", "big.txt", "content");
            Assert.Contains("上传成功!", page);
            Assert.Contains("../Route.aspx?SubPath=%2fdocs", page);
            Assert.Equal("content", File.ReadAllText(Path.Combine(browser.Home, "docs", "big.txt")));

            // The caller's __EVENTTARGET replaces the page's hidden one and fires the re-upload
            // link's postback, which is expected to delete the uploaded file and leave the form
            // enabled.
            browser.PostBack(url, "txtUploadedFileName", "big.txt", "__EVENTTARGET", "lbnReUpload");
            Assert.False(File.Exists(Path.Combine(browser.Home, "docs", "big.txt")));
            Assert.DoesNotContain("disabled", browser.Page);

            Assert.Contains("空间不足！", browser.PostFiles(url, Browser.Pairs("btnUpload", "上传"), "fileUpload", "huge.txt", new string('x', 100 * 1024 * 1024 + 1)));
        }

        [Fact]
        public void RefreshSpaceNeedsTheCodeFromTheImage()
        {
            byte[] image = browser.GetBytes("/MySpace/Sys/Web/VfyCode/VfyCodeForRefreshSpace.aspx");
            // The first four bytes must be the PNG signature: 0x89, then P, N and G.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { image[0], image[1], image[2], image[3] });

            // Five bytes written outside the site; with the wrong code 0 the refresh is refused,
            // so the reported usage stays at zero.
            File.WriteAllText(Path.Combine(browser.Home, "outside.txt"), "12345");
            Assert.Contains("VfyCodeForRefreshSpace.aspx", browser.Get(FS + "RefreshSpace.aspx"));
            Assert.Contains("验证码填写错误！", browser.PostBack(FS + "RefreshSpace.aspx", "txtVfyCode", "0", "btnRefresh", "刷新"));
            Assert.Contains("已用空间：0 Bytes", browser.Get(FS + "SpaceInfo.aspx"));
        }
    }
}
