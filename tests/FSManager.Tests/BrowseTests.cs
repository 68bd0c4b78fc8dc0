/*
 * Checks the browsing pages end to end through a Browser driven against the shared site fixture.
 * The pages covered are login and logout, the table and thumbnail lists with folder navigation,
 * the sidebar, space figures, search, help and download. Most tests start from LoginWithTree,
 * which puts a known tree into the user's home before logging in, so the counts and sizes asserted
 * are derived from that tree.
 */
using System.IO;
using System.Text;
using Xunit;

namespace FSManager.Tests
{
    /// <summary>
    /// Tests in the site collection share one SiteFixture and do not run in parallel with each
    /// other.
    /// </summary>
    [Collection("site")]
    public class BrowseTests
    {
        private readonly Browser browser;
        private const string FS = Browser.FS;

        public BrowseTests(SiteFixture site)
        {
            // Every test gets a fresh Browser, so cookies and login state do not carry over
            // between tests.
            browser = new Browser(site);
        }

        /// <summary>
        /// At the top level of the home the tree has one folder, docs, and one file, readme.txt.
        /// readme.txt holds 11 bytes; docs holds plan.txt and the subfolder old with v1.txt.
        /// </summary>
        private void LoginWithTree()
        {
            Directory.CreateDirectory(Path.Combine(browser.Home, "docs", "old"));
            File.WriteAllText(Path.Combine(browser.Home, "readme.txt"), "hello world");
            File.WriteAllText(Path.Combine(browser.Home, "docs", "plan.txt"), "plan");
            File.WriteAllText(Path.Combine(browser.Home, "docs", "old", "v1.txt"), "v1");
            browser.Login();
        }

        [Fact]
        public void SignInOpensTheListAndSignOutClosesIt()
        {
            Assert.Contains("您尚未登录！", browser.Get(FS + "Default.aspx"));
            // Posting the login form with an empty user ID must be refused before any session is
            // created.
            Assert.Contains("请输入有效的用户名！", browser.PostBack("/portal/Login.aspx", "txtUserID", "", "btnLogin", "登录"));

            // Logging in with nothing on disk creates the home directory and shows the empty-list
            // message.
            Assert.Contains("您的空间内暂无任何文件", browser.Login());
            Assert.True(Directory.Exists(browser.Home));

            browser.Get("/portal/Login.aspx?act=logout");
            Assert.Contains("您尚未登录！", browser.Get(FS + "Default.aspx"));
        }

        [Fact]
        public void TableListShowsFoldersAndFilesAndNavigates()
        {
            LoginWithTree();
            string page = browser.Get(FS + "Default.aspx");
            // Only top-level items are counted, so the tree gives one folder and one file. The
            // expected text is copied exactly as the page writes it.
            Assert.Contains("共 <b>1</b> 文个件夹，<b>1</b> 个文件", page);
            Assert.Contains("readme.txt", page);
            // "hello world" is 11 bytes, which stays below 1024 and so is shown in Bytes.
            Assert.Contains("11Bytes", page);
            // Folder links carry SubPath URL-encoded, so /docs appears as %2fdocs.
            Assert.Contains("href=\"Default.aspx?SubPath=%2fdocs\"", page);

            page = browser.Get(FS + "Default.aspx?SubPath=/docs");
            Assert.Contains("plan.txt", page);
            Assert.Contains("href=\"Default.aspx?SubPath=%2fdocs%2fold\"", page);

            page = browser.Get(FS + "Default.aspx?SubPath=/docs/old");
            Assert.Contains("v1.txt", page);
            // An image button is clicked by posting its name with .x and .y coordinates. Clicking
            // UpBtn from /docs/old must list /docs.
            page = browser.PostBack(FS + "Default.aspx?SubPath=/docs/old", "ctl00$UpBtn.x", "1", "ctl00$UpBtn.y", "1");
            Assert.Contains("plan.txt", page);
            Assert.DoesNotContain("v1.txt", page);

            File.WriteAllText(Path.Combine(browser.Home, "docs", "new.txt"), "n");
            // The file is written straight to disk, so only the Refresh postback can make it
            // appear in the list.
            Assert.Contains("new.txt", browser.PostBack(FS + "Default.aspx?SubPath=/docs", "ctl00$RefreshBtn.x", "1", "ctl00$RefreshBtn.y", "1"));

            Assert.Contains("v1.txt", browser.Get(FS + "Route.aspx?SubPath=/docs/old"));
        }

        [Fact]
        public void SwitcherChangesTheListStyle()
        {
            LoginWithTree();
            // Style=2 switches to the thumbnail list. Style=1 in the next request switches back to
            // the table, whose list has class fileList.
            string page = browser.Get(FS + "Switcher.aspx?Style=2");
            Assert.Contains("thumbList", page);
            Assert.Contains("readme.txt", page);
            Assert.Contains("共 <b>1</b> 文个件夹，<b>1</b> 个文件", page);

            page = browser.Get(FS + "Switcher.aspx?Style=1");
            Assert.DoesNotContain("thumbList", page);
            Assert.Contains("class=\"fileList\"", page);
        }

        [Fact]
        public void SideBarOpensAndCloses()
        {
            browser.Login();
            // The close request hides the spacePanel element. The open request shows it again,
            // with its content loaded from SpaceInfo.aspx.
            string page = browser.Get(FS + "SetFSSideBar.aspx?act=close&URL=Default.aspx");
            Assert.Contains("id=\"spacePanel\" style=\"display:none;", page);

            page = browser.Get(FS + "SetFSSideBar.aspx?act=open&URL=Default.aspx");
            Assert.Contains("id=\"spacePanel\" style=\"display:block;", page);
            Assert.Contains("SpaceInfo.aspx", page);
            // Without a URL parameter, closing the sidebar must still return a page showing the
            // hidden panel.
            Assert.Contains("id=\"spacePanel\" style=\"display:none;", browser.Get(FS + "SetFSSideBar.aspx?act=close"));
        }

        [Fact]
        public void SpaceInfoShowsCapacityUsedAndRemaining()
        {
            // A 2048-byte file is shown as 2KB used. The test expects the remaining space, 2KB
            // less than 100MB, to still be formatted as 100MB.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(browser.Home).FullName, "k.bin"), new string('x', 2048));
            browser.Login();
            string page = browser.Get(FS + "SpaceInfo.aspx");
            Assert.Contains("空间容量：100MB", page);
            Assert.Contains("已用空间：2KB", page);
            Assert.Contains("剩余空间：100MB", page);
        }

        [Fact]
        public void SearchShowsOnlyMatchingItems()
        {
            LoginWithTree();
            // The search box on the space page leads to a list URL that carries the keywords, with
            // an empty SubPath meaning the home folder.
            string page = browser.PostBack(FS + "SpaceInfo.aspx", "txtFileName", "read", "btnSearch", "搜索");
            Assert.Contains("Default.aspx?SubPath=&KeyWords=read", page);

            page = browser.Get(FS + "Default.aspx?SubPath=&KeyWords=read");
            // Only readme.txt contains "read", so the search reports exactly one result.
            Assert.Contains("搜索完毕，共找到 1 个相关结果", page);
            Assert.Contains("readme.txt", page);
            Assert.DoesNotContain("fsName1", page);
        }

        [Fact]
        public void HelpFollowsTheListStyle()
        {
            browser.Login();
            // The help page shows the instructions for whichever list style is currently selected.
            Assert.Contains("表格列表的用法", browser.Get(FS + "Help/Default.aspx"));
            browser.Get(FS + "Switcher.aspx?Style=2");
            Assert.Contains("缩略图列表的用法", browser.Get(FS + "Help/Default.aspx"));
        }

        [Fact]
        public void DownloadSendsTheFileOrSaysItIsGone()
        {
            LoginWithTree();
            // Download links give the file path relative to the home directory, URL-encoded.
            Assert.Contains("DownLoad.aspx?FsLink=docs%2fplan.txt", browser.Get(FS + "Default.aspx?SubPath=/docs"));
            Assert.Equal("plan", Encoding.UTF8.GetString(browser.GetBytes(FS + "DownLoad.aspx?FsLink=docs%2fplan.txt")));
            // Asking for a file that does not exist returns a message instead of file bytes.
            Assert.Contains("该文件不存在或者已经被删除!", browser.Get(FS + "DownLoad.aspx?FsLink=gone.txt"));
            File.WriteAllText(Path.Combine(browser.Home, "docs", "a+b.txt"), "ab");
            // A plus sign in a file name is encoded as %2b, so the server does not read it back as
            // a space.
            Assert.Contains("DownLoad.aspx?FsLink=docs%2fa%2bb.txt", browser.Get(FS + "Default.aspx?SubPath=/docs"));
            Assert.Equal("ab", Encoding.UTF8.GetString(browser.GetBytes(FS + "DownLoad.aspx?FsLink=docs%2fa%2bb.txt")));
        }
    }
}
