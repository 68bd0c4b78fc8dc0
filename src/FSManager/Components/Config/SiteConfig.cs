/*
 * Holds the site's name, short name, keywords and description, read from appSettings each time an
 * instance is built, plus a shared site domain.
 */
using System.Configuration;

namespace FSManager.Components.Config
{
    public class SiteConfig
    {
        public SiteConfig()
        {
            // A missing key gives null rather than an exception. If reading fails, the catch
            // leaves the remaining properties null.
            try
            {
                WebSiteName = ConfigurationManager.AppSettings["WebSiteName"];
                SimpleWebSiteName = ConfigurationManager.AppSettings["SimpleWebSiteName"];
                WebSiteKeyWords = ConfigurationManager.AppSettings["WebSiteKeyWords"];
                WebSiteDescription = ConfigurationManager.AppSettings["WebSiteDescription"];
            }
            catch
            {
                
            }

        }

        private string webSiteName;

        public string WebSiteName
        {
            get { return webSiteName; }
            set { webSiteName = value; }
        }
        private string simpleWebSiteName;

        public string SimpleWebSiteName
        {
            get { return simpleWebSiteName; }
            set { simpleWebSiteName = value; }
        }

        private string webSiteKeyWords;

        public string WebSiteKeyWords
        {
            get { return webSiteKeyWords; }
            set { webSiteKeyWords = value; }
        }
        private string webSiteDescription;

        public string WebSiteDescription
        {
            get { return webSiteDescription; }
            set { webSiteDescription = value; }
        }
        /// <summary>
        /// This is a static field rather than a constant, so an assignment anywhere changes it for
        /// every caller in the process.
        /// </summary>
        public static string SiteDomain="http://www.filespace.example";
    }
}
