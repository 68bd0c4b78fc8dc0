/*
 * Runs the site as a separate process for a whole test collection and gives each test a scripted
 * browser against it. SiteFixture finds the repository's start script, launches it on a free
 * loopback port with a fresh temporary space root, and blocks until the login page answers. xUnit
 * shares that one instance through SiteCollection and disposes it at the end. Browser wraps an
 * HttpClient with its own cookie jar, records each response's URL and body, and replays ASP.NET
 * postbacks by copying the hidden fields of the last page into the form it sends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace FSManager.Tests
{
    /// <summary>Starts the site with the README's start command on a free port and a temporary space root.</summary>
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// A new directory name per fixture; the fixture does not create it, but hands it to the
        /// start script and deletes it recursively in Dispose.
        /// </summary>
        public readonly string SpaceRoot = Path.Combine(Path.GetTempPath(), "fsm-space-" + Guid.NewGuid().ToString("N"));
        public readonly string BaseUrl;
        public readonly string SiteDir;
        private readonly Process server;

        public SiteFixture()
        {
            // Walks up from the test binaries' directory one level at a time until a directory
            // holding start.sh appears; that directory is taken as the repository top, and its
            // site folder as SiteDir.
            string top = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(top, "start.sh")))
            {
                top = Path.GetDirectoryName(top.TrimEnd('/'));
            }
            SiteDir = Path.Combine(top, "site");
            // Binding to port 0 lets the OS pick a free port; the listener is stopped at once so
            // that the server can bind that port itself.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = "http://127.0.0.1:" + port;

            // setsid starts the script in its own session and process group, so Dispose can signal
            // the whole group by the started process's id and take down the server's children too.
            ProcessStartInfo psi = new ProcessStartInfo("setsid", "bash \"" + Path.Combine(top, "start.sh") + "\" " + port + " \"" + SpaceRoot + "\"");
            psi.UseShellExecute = false;
            server = Process.Start(psi);

            using (HttpClient client = new HttpClient())
            {
                // Polls the login page up to 240 times, 500 ms apart, about two minutes in all; a
                // refused connection surfaces through .Result as an AggregateException and just
                // counts as not ready yet.
                for (int i = 0; i < 240; i++)
                {
                    try
                    {
                        if (client.GetAsync(BaseUrl + "/portal/Login.aspx").Result.StatusCode == HttpStatusCode.OK)
                        {
                            return;
                        }
                    }
                    catch (AggregateException)
                    {
                    }
                    Thread.Sleep(500);
                }
            }
            throw new Exception("the site did not start");
        }

        public void Dispose()
        {
            // The negative id after -- addresses the process group made by setsid; the script
            // itself then gets up to 10 s to exit before the space root, which holds every test
            // user's files, is deleted.
            Process.Start("kill", "-TERM -- -" + server.Id).WaitForExit();
            server.WaitForExit(10000);
            Directory.Delete(SpaceRoot, true);
        }
    }

    /// <summary>
    /// Test classes marked [Collection("site")] share one SiteFixture, so the server starts once
    /// for all of them, and tests keep their data apart by user instead.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>One user's browser: keeps cookies and the last page, and posts forms back the way the page does.</summary>
    public class Browser
    {
        public const string FS = "/MySpace/User/A/FS/";
        private readonly SiteFixture site;
        private readonly HttpClient client;
        private readonly CookieContainer cookies = new CookieContainer();
        /// <summary>
        /// Body and final URL of the most recent Get or post; Hidden compares Url to decide whether
        /// the form must be fetched first.
        /// </summary>
        public string Page;
        public string Url;
        /// <summary>
        /// A random name per Browser, so each test logs in as its own user and gets its own
        /// directory under the space root (see Home).
        /// </summary>
        public readonly string User = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public Browser(SiteFixture site)
        {
            this.site = site;
            client = new HttpClient(new HttpClientHandler { CookieContainer = cookies });
            client.Timeout = TimeSpan.FromMinutes(3);
        }

        public string SiteDir
        {
            get { return site.SiteDir; }
        }

        public string Home
        {
            get { return Path.Combine(site.SpaceRoot, User); }
        }

        public string Cookie(string name)
        {
            Cookie cookie = cookies.GetCookies(new Uri(site.BaseUrl))[name];
            return cookie == null ? null : WebUtility.UrlDecode(cookie.Value);
        }

        public string Get(string url)
        {
            return Read(client.GetAsync(site.BaseUrl + url).Result);
        }

        public byte[] GetBytes(string url)
        {
            return client.GetByteArrayAsync(site.BaseUrl + url).Result;
        }

        /// <summary>Posts the last page's form (fetched first when another page is open) with the given fields.</summary>
        public string PostBack(string url, params string[] fields)
        {
            return PostBack(url, Pairs(fields));
        }

        public string PostBack(string url, IEnumerable<KeyValuePair<string, string>> fields)
        {
            // The page's hidden fields go first and the caller's after; a caller field named like
            // a hidden one replaces it instead of duplicating it, because Hidden leaves those out.
            return Read(client.PostAsync(site.BaseUrl + url, new FormUrlEncodedContent(Hidden(url, fields).Concat(fields))).Result);
        }

        public string PostFiles(string url, IEnumerable<KeyValuePair<string, string>> fields, params string[] files)
        {
            MultipartFormDataContent content = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> field in Hidden(url, fields).Concat(fields))
            {
                content.Add(new StringContent(field.Value), field.Key);
            }
            // files holds triples of field name, file name and content; for example "files",
            // "a.txt", "aaaa" yields one part with 4 bytes of UTF-8 content.
            for (int i = 0; i < files.Length; i += 3)
            {
                // Set by hand: a browser posts a file field left empty as a part with an empty file name.
                ByteArrayContent part = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(files[i + 2]));
                part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + files[i] + "\"", FileName = "\"" + files[i + 1] + "\"" };
                part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                content.Add(part);
            }
            return Read(client.PostAsync(site.BaseUrl + url, content).Result);
        }

        public string Login()
        {
            Get("/portal/Login.aspx");
            return PostBack("/portal/Login.aspx", "txtUserID", User, "btnLogin", "登录");
        }

        /// <summary>The list's checkbox and name fields for the named items on the last page.</summary>
        public List<KeyValuePair<string, string>> Select(params string[] names)
        {
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            foreach (string name in names)
            {
                // Names are matched in their HTML-encoded form, so a&b is looked up as a&amp;b; a
                // name not on the page leaves the group empty and fails the assert.
                string index = Regex.Match(Page, "name=\"fsName(\\d+)\" value=\"" + Regex.Escape(WebUtility.HtmlEncode(name)) + "\"").Groups[1].Value;
                Assert.NotEqual("", index);
                // The checkbox value begins with the row index and a bar: index 3 matches
                // value="3|...", and the quote just before the index keeps it from matching 13|.
                fields.Add(Pair("chkBox", Regex.Match(Page, "value=\"(" + index + "\\|[^\"]*)\"").Groups[1].Value));
                fields.Add(Pair("fsName" + index, name));
            }
            return fields;
        }

        public static List<KeyValuePair<string, string>> Pairs(params string[] fields)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Length; i += 2)
            {
                list.Add(Pair(fields[i], fields[i + 1]));
            }
            return list;
        }

        public static KeyValuePair<string, string> Pair(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value);
        }

        private IEnumerable<KeyValuePair<string, string>> Hidden(string url, IEnumerable<KeyValuePair<string, string>> fields)
        {
            if (Url != site.BaseUrl + url)
            {
                Get(url);
            }
            // Only hidden inputs named with two underscores and capitals, in this exact attribute
            // order, are picked up, such as the ASP.NET state fields; values are HTML-decoded so
            // they go back as the server wrote them.
            return Regex.Matches(Page, "<input type=\"hidden\" name=\"(__[A-Z]+)\" id=\"__[A-Z]+\" value=\"([^\"]*)\"")
                .Cast<Match>().Where(m => !fields.Any(f => f.Key == m.Groups[1].Value))
                .Select(m => Pair(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value))).ToList();
        }

        private string Read(HttpResponseMessage response)
        {
            Url = response.RequestMessage.RequestUri.ToString();
            Page = response.Content.ReadAsStringAsync().Result;
            return Page;
        }
    }
}
