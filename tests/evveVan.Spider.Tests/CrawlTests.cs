/*
 * Checks what a crawl feeds and counts, and how Rewind, GetNextDoc, IsCrawling and Dispose behave
 * while a crawl runs in the background and after it ends.
 */
using System.Linq;
using System.Text;
using System.Threading;
using evveVan.Spider;
using Xunit;

namespace evveVan.Spider.Tests
{
    public class CrawlTests
    {
        [Fact]
        public void CrawlFeedsEachLinkedPageOnceWithItsTitleAndContent()
        {
            using var other = new TestSite().Page("/x.html", TestSite.Html("Elsewhere"));
            using var site = new TestSite();
            // a.html is linked twice, once with a fragment, and is still fed once; the missing
            // page and the other server's page are not fed.
            string home = TestSite.Html("Home", "a.html", "b/c.html", "a.html#part", "missing.html", other.Root + "/x.html");
            // Only href is followed; the data-href and hreflang values must not become requests,
            // as checked below.
            string a = TestSite.Html("Page A", "/", "b/c.html") + "<link hreflang=\"de\" data-href=\"wrong.html\" href=\"d.html\">";
            // The title " Page\n C " is fed as "Page C", and both relative links resolve to pages
            // already seen.
            string c = TestSite.Html(" Page\n C ", "../a.html", "./c.html");
            string d = TestSite.Html("Page D");
            site.Page("/", home).Page("/a.html", a).Page("/b/c.html", c).Page("/d.html", d);
            using var source = new InspectableSource();

            var fed = TestSite.Crawl(source, site.Site());
            CrawlStatus status = source.GetCrawlStatus();

            Assert.Equal(new[] { site.Root + "/", site.Root + "/a.html", site.Root + "/b/c.html", site.Root + "/d.html" }, fed.Select(page => page.Name));
            Assert.Equal(new[] { "Home", "Page A", "Page C", "Page D" }, fed.Select(page => page.Title));
            Assert.Equal(new[] { home, a, c, d }, fed.Select(page => page.Text));
            Assert.Equal(4, status.TotalItemsDownloaded);
            // Only the four fed pages count; the 404 for missing.html adds no item.
            Assert.Equal(Encoding.UTF8.GetByteCount(home + a + c + d), status.TotalBytesDownloaded);
            Assert.DoesNotContain(site.Requests, request => request.Url.AbsolutePath.Contains("wrong") || request.Url.AbsolutePath.Contains("de"));
            Assert.Empty(other.Requests);
            // ErrorOf gives the HTTP status of a failed page and 0 for one fed normally.
            Assert.Equal(404, source.ErrorOf(site.Root + "/missing.html"));
            Assert.Equal(0, source.ErrorOf(site.Root + "/a.html"));
        }

        [Fact]
        public void IsCrawlingHoldsUntilTheLastPageAndRewindDoesNotRestartARunningCrawl()
        {
            using var site = new TestSite().Page("/", TestSite.Html("Home", "slow.html")).Page("/slow.html", TestSite.Html("Slow"), delayMillis: 1500);
            var source = new HttpDataSource();
            source.AddWebSite(site.Site());

            // Rewind starts the crawl in the background; waiting for the slow.html request catches
            // it inside that page's 1.5-second delay.
            source.Rewind();
            SpinWait.SpinUntil(() => site.Requests.Any(request => request.Url.AbsolutePath == "/slow.html"), 10000);
            bool during = source.IsCrawling();
            CrawlStatus running = source.GetCrawlStatus();
            // A Rewind during a crawl must not restart it: the server still sees two requests and
            // GetNextDoc yields two pages.
            source.Rewind();
            int pages = 0;
            while (source.GetNextDoc())
            {
                pages++;
            }

            Assert.True(during);
            Assert.True(running.IsCrawling);
            Assert.Equal(site.Root + "/slow.html", running.CurrentUrl);
            Assert.False(source.IsCrawling());
            Assert.False(source.GetCrawlStatus().IsCrawling);
            Assert.Equal(2, pages);
            Assert.Equal(2, site.Requests.Count);
            source.Dispose();
            // A second Dispose must not throw.
            source.Dispose();
        }

        [Fact]
        public void DisposeStopsARunningCrawl()
        {
            using var site = new TestSite().Page("/", TestSite.Html("Home", "1.html", "2.html", "3.html"));
            for (int i = 1; i <= 3; i++)
            {
                site.Page("/" + i + ".html", TestSite.Html("Page " + i), delayMillis: 400);
            }
            var source = new HttpDataSource();
            source.AddWebSite(site.Site());
            source.Rewind();
            SpinWait.SpinUntil(() => site.Requests.Count >= 2, 10000);

            source.Dispose();
            // A finished crawl makes four requests, the home page plus three pages; fewer than
            // four after the pause shows Dispose stopped it.
            Thread.Sleep(1500);

            Assert.True(site.Requests.Count < 4);
        }

        [Fact]
        public void RewindAfterACrawlCrawlsEverySiteAgain()
        {
            using var first = new TestSite().Page("/", TestSite.Html("First", "a.html")).Page("/a.html", TestSite.Html("A"));
            using var second = new TestSite().Page("/", TestSite.Html("Second", "b.html", first.Root + "/a.html")).Page("/b.html", TestSite.Html("B"));
            using var source = new HttpDataSource();

            // Second links first's a.html, which is on another server and not followed from it, so
            // the order is First, A, Second, B.
            var once = TestSite.Crawl(source, first.Site(), second.Site()).Select(page => page.Title).ToList();
            source.Rewind();
            var again = new System.Collections.Generic.List<string>();
            while (source.GetNextDoc())
            {
                again.Add(source.DocDisplayName);
            }

            Assert.Equal(new[] { "First", "A", "Second", "B" }, once);
            Assert.Equal(once, again);
            // The total after the second pass is 4, not 8, so the counts start over with each
            // crawl.
            Assert.Equal(4, source.GetCrawlStatus().TotalItemsDownloaded);
        }
    }
}
