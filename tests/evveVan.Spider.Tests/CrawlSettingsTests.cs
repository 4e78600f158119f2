/*
 * Checks how each WebSite setting changes which pages a crawl feeds, by crawling local test sites
 * and comparing the fed page names, titles or the requests the server saw. Most tests crawl a
 * configured site next to a default one, and the difference between the two results is what the
 * setting proves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using evveVan.Spider;
using Xunit;

namespace evveVan.Spider.Tests
{
    public class CrawlSettingsTests
    {
        private static string[] Fed(WebSite site)
        {
            return TestSite.Crawl(site).Select(page => page.Name.Substring(page.Name.LastIndexOf('/') + 1)).ToArray();
        }

        [Fact]
        public void DepthFollowsLinksOnlyThatManyLevels()
        {
            using var site = new TestSite().Page("/", TestSite.Html("Home", "one.html")).Page("/one.html", TestSite.Html("One", "two.html")).Page("/two.html", TestSite.Html("Two"));

            // Depth 1 feeds the start page and its direct links; two.html, two links away, first
            // appears at depth 2.
            Assert.Equal(new[] { "", "one.html" }, Fed(site.Site(depth: 1)));
            Assert.Equal(new[] { "", "one.html", "two.html" }, Fed(site.Site(depth: 2)));
        }

        [Fact]
        public void FiltersChooseTheFilesAndServersThatAreCrawled()
        {
            using var other = new TestSite().Page("/shared.html", TestSite.Html("Shared"));
            using var site = new TestSite().Page("/index.html", TestSite.Html("Index", "page.html", "notes.txt", "private/secret.html", other.Root + "/shared.html"))
                .Page("/page.html", TestSite.Html("Page")).Page("/notes.txt", "notes").Page("/private/secret.html", TestSite.Html("Secret"));
            WebSite filtered = site.Site("/index.html");
            filtered.IncludeFilters = "*.html";
            filtered.ExcludeFilters = "*/private/*";
            filtered.ServerFilters = other.Root.Substring(7);

            // The include filter drops notes.txt, the exclude filter drops the private page, and
            // the server filter admits shared.html; the unfiltered crawl below shows that links to
            // another server are not followed by default.
            Assert.Equal(new[] { "index.html", "page.html", "shared.html" }, Fed(filtered));
            Assert.Equal(new[] { "index.html", "page.html", "notes.txt", "secret.html" }, Fed(site.Site("/index.html")));
        }

        [Fact]
        public void APageOverTheSizeLimitIsNotFed()
        {
            using var site = new TestSite().Page("/", TestSite.Html("Home", "big.html")).Page("/big.html", TestSite.Html("Big" + new string('x', 5000)));
            WebSite limited = site.Site();
            // The big page is over 5000 characters against a limit of 1000, so only the start page
            // is fed.
            limited.MaxSizeToIndex = 1000;

            Assert.Equal(new[] { "" }, Fed(limited));
            Assert.Equal(new[] { "", "big.html" }, Fed(site.Site()));
        }

        [Fact]
        public void RobotsTxtIsObeyedForTheUserAgentUnlessIgnored()
        {
            using var site = new TestSite().Page("/", TestSite.Html("Home", "private/a.html", "mine/b.html", "open.html"))
                .Page("/private/a.html", TestSite.Html("A")).Page("/mine/b.html", TestSite.Html("B")).Page("/open.html", TestSite.Html("Open"))
                .Handler("/robots.txt", context => TestSite.Write(context, "text/plain", "User-agent: *\nDisallow: /private/\n\nUser-agent: OtherBot\nDisallow: /\n\nUser-agent: TestBot\nUser-agent: ThirdBot\nDisallow: /mine/ # comment\n"));
            // The robots.txt bans /private/ for "*", everything for OtherBot, and /mine/ for a
            // group naming both TestBot and ThirdBot, with a trailing comment.
            WebSite everyone = site.Site();
            everyone.IgnoreRobotsTxt = false;
            WebSite named = site.Site();
            named.IgnoreRobotsTxt = false;
            named.UserAgent = "TestBot/1.0";

            Assert.Equal(new[] { "", "b.html", "open.html" }, Fed(everyone));
            // "TestBot/1.0" matches the TestBot group, and only that group applies: b.html under
            // /mine/ is skipped, yet a.html under /private/ is fed, so the "*" rules are not added
            // on top.
            Assert.Equal(new[] { "", "a.html", "open.html" }, Fed(named));
            Assert.Equal(new[] { "", "a.html", "b.html", "open.html" }, Fed(site.Site()));
            Assert.Contains(site.Requests, request => request.UserAgent == "TestBot/1.0");
        }

        [Fact]
        public void BasicAuthenticationAnswersAChallengeWhenAllowed()
        {
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("reader:secret"));
            // members.html is served only when the Authorization header equals the Basic value for
            // reader:secret.
            using var site = new TestSite().Page("/", TestSite.Html("Home", "members.html")).Page("/members.html", TestSite.Html("Members"), request => request.Headers["Authorization"] == expected);
            WebSite Login(string password, bool allowBasic)
            {
                WebSite login = site.Site();
                login.Authentication.User = "reader";
                login.Authentication.Password = password;
                login.Authentication.HaveData = true;
                login.Authentication.AllowBasicAuthentication = allowBasic;
                return login;
            }

            // A wrong password, a disallowed Basic scheme and a site with no credentials all leave
            // members.html unfed.
            Assert.Equal(new[] { "", "members.html" }, Fed(Login("secret", true)));
            Assert.Equal(new[] { "" }, Fed(Login("wrong", true)));
            Assert.Equal(new[] { "" }, Fed(Login("secret", false)));
            Assert.Equal(new[] { "" }, Fed(site.Site()));
        }

        /// <summary>
        /// Runs once with the login data posted as a form body and once with it sent as the query
        /// string of a GET.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FormLoginCookieIsKeptForTheCrawl(bool viaPost)
        {
            using var site = new TestSite().Page("/", TestSite.Html("Home", "members.html"))
                .Page("/members.html", TestSite.Html("Members"), request => request.Cookies["session"]?.Value == "granted")
                .Handler("/login", context =>
                {
                    string data = viaPost ? new System.IO.StreamReader(context.Request.InputStream).ReadToEnd() : context.Request.Url.Query.TrimStart('?');
                    // The cookie is set only for the exact data and the expected method, so a
                    // login sent the other way leaves members.html closed.
                    if (data == "user=reader&password=secret" && context.Request.HttpMethod == (viaPost ? "POST" : "GET"))
                    {
                        context.Response.AppendHeader("Set-Cookie", "session=granted; Path=/");
                    }
                    TestSite.Write(context, "text/html", "ok");
                });
            WebSite login = site.Site();
            login.FormAuthentication.HaveData = true;
            login.FormAuthentication.AuthenticateViaPost = viaPost;
            login.FormAuthentication.FormAuthenticationUrl = site.Root + "/login";
            login.FormAuthentication.FormAuthenticationData = "user=reader&password=secret";

            // members.html is fed only if the cookie from the login request goes with the later
            // page requests of the same crawl.
            Assert.Equal(new[] { "", "members.html" }, Fed(login));
            Assert.Equal(new[] { "" }, Fed(site.Site()));
        }

        [Fact]
        public void MaxItemsToIndexStopsTheCrawlAtThatCount()
        {
            using var site = new TestSite().Page("/", TestSite.Html("Home", "1.html", "2.html", "3.html"));
            for (int i = 1; i <= 3; i++)
            {
                site.Page("/" + i + ".html", TestSite.Html("Page " + i));
            }
            WebSite limited = site.Site();
            limited.MaxItemsToIndex = 2;

            // With a limit of 2, only two requests reach the server, so 2.html and 3.html are not
            // even fetched.
            Assert.Equal(new[] { "", "1.html" }, Fed(limited));
            Assert.Equal(2, site.Requests.Count);
        }

        [Fact]
        public void TimeoutsEndASlowPageAndASlowSite()
        {
            using var site = new TestSite().Page("/", TestSite.Html("Home", "slow.html", "after.html")).Page("/slow.html", TestSite.Html("Slow"), delayMillis: 3000).Page("/after.html", TestSite.Html("After"));
            WebSite pageTimeout = site.Site();
            pageTimeout.PageTimeoutSeconds = 1;
            WebSite siteTimeout = site.Site();
            siteTimeout.SiteTimeoutSeconds = 2;
            using var source = new InspectableSource();

            // A 1-second page timeout fails slow.html, which takes 3 seconds, and the crawl goes
            // on to after.html; the failure is recorded as 12002, the timeout error.
            Assert.Equal(new[] { site.Root + "/", site.Root + "/after.html" }, TestSite.Crawl(source, pageTimeout).Select(page => page.Name));
            Assert.Equal(12002, source.ErrorOf(site.Root + "/slow.html"));
            // With a 2-second site budget, slow.html is still fed, but its 3 seconds use up the
            // budget, so after.html is never crawled.
            Assert.Equal(new[] { "", "slow.html" }, Fed(siteTimeout));
        }

        [Fact]
        public void WaitBetweenPagesSpacesTheRequests()
        {
            using var site = new TestSite().Page("/", TestSite.Html("Home", "1.html")).Page("/1.html", TestSite.Html("One"));
            WebSite slow = site.Site();
            slow.WaitBetweenPagesMillis = 800;
            var clock = System.Diagnostics.Stopwatch.StartNew();

            Fed(slow);

            // Two pages mean at least one 800 ms wait, so the crawl cannot take less.
            Assert.True(clock.ElapsedMilliseconds >= 800);
        }

        [Fact]
        public void RequestsGoThroughTheProxy()
        {
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            var seen = new List<string>();
            // Serves one connection: records the request line, reads headers up to the blank line,
            // then answers with a fixed page and Connection: close.
            new Thread(() =>
            {
                using TcpClient client = proxy.AcceptTcpClient();
                var stream = client.GetStream();
                var reader = new System.IO.StreamReader(stream);
                seen.Add(reader.ReadLine());
                while (reader.ReadLine() is string line && line.Length > 0)
                {
                }
                byte[] page = Encoding.UTF8.GetBytes(TestSite.Html("Through the proxy"));
                byte[] head = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + page.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head);
                stream.Write(page);
            }) { IsBackground = true }.Start();
            // site.invalid uses a reserved top-level domain that does not resolve, so the page can
            // only arrive through the proxy.
            WebSite site = new WebSite { Url = "http://site.invalid/", IgnoreRobotsTxt = true };
            site.Proxy.HaveData = true;
            site.Proxy.ProxyUrl = "127.0.0.1";
            site.Proxy.ProxyPort = ((IPEndPoint)proxy.LocalEndpoint).Port;

            var fed = TestSite.Crawl(site);
            proxy.Stop();

            Assert.Equal("Through the proxy", Assert.Single(fed).Title);
            // A request sent through an HTTP proxy names the absolute URL in its request line.
            Assert.Equal("GET http://site.invalid/ HTTP/1.1", Assert.Single(seen));
        }
    }
}
