/*
 * Checks that WebSite's copy constructor gives the clone its own Proxy, Authentication and
 * FormAuthentication objects, while still copying their values and plain settings such as
 * CrawlDepth.
 */
using evveVan.Spider;
using Xunit;

namespace evveVan.Spider.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void CloneOwnsItsNestedSettings()
        {
            var site = new WebSite { Url = "http://127.0.0.1/", CrawlDepth = 2 };
            site.Proxy.ProxyUrl = "proxy";
            site.Proxy.ProxyPort = 3128;
            site.Authentication.User = "reader";
            site.FormAuthentication.FormAuthenticationUrl = "/login";

            // Changes to the clone's nested settings must leave site unchanged, which would fail
            // if the two shared those objects.
            var clone = new WebSite(site);
            clone.Proxy.ProxyPort = 8080;
            clone.Authentication.User = "writer";
            clone.FormAuthentication.FormAuthenticationUrl = "/other";

            Assert.Equal(3128, site.Proxy.ProxyPort);
            Assert.Equal("reader", site.Authentication.User);
            Assert.Equal("/login", site.FormAuthentication.FormAuthenticationUrl);
            Assert.Equal("proxy", clone.Proxy.ProxyUrl);
            Assert.Equal(2, clone.CrawlDepth);
        }
    }
}
