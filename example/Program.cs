// Uses the library as a caller does: builds site settings, clones them, then crawls a site and
// reads its pages the way the indexing engine walks a data source.
using System;
using evveVan.Spider;

public static class Program
{
    public static int Main(string[] args)
    {
        // Without an argument the example crawls a local address, so pages appear only if
        // something is serving there.
        string url = args.Length > 0 ? args[0] : "http://127.0.0.1:8000/index.html";

        WebSite site = new WebSite { Url = url, CrawlDepth = 3, PageTimeoutSeconds = 10, UserAgent = "evveVanExample" };
        site.Proxy.ProxyUrl = "proxy.example";
        site.Proxy.ProxyPort = 3128;
        site.Authentication.User = "reader";
        site.Authentication.Password = "secret";
        site.Authentication.AllowBasicAuthentication = true;
        // The clone is built from site and then only its proxy port is changed, so the two Print
        // lines show whether that change also reached site.
        WebSite clone = new WebSite(site);
        clone.Proxy.ProxyPort = 8080;
        Print("original", site);
        Print("clone", clone);

        // Initialize runs before any data source exists, and Terminate runs only after the using
        // block has disposed the source.
        Console.WriteLine("Initialize: " + SpiderInit.Initialize());
        using (HttpDataSource source = new HttpDataSource())
        {
            source.AddWebSite(site);
            source.Rewind();
            Console.WriteLine("crawling: " + source.IsCrawling());
            int pages = 0;
            long bytes = 0;
            // GetNextDoc returns false once no page is left, and each true result exposes one page
            // through DocName, DocDisplayName, DocModifiedDate and DocStream.
            while (source.GetNextDoc())
            {
                pages++;
                bytes += source.DocStream.Length;
                Console.WriteLine("{0}  \"{1}\"  {2:u}  {3} bytes", source.DocName, source.DocDisplayName, source.DocModifiedDate, source.DocStream.Length);
            }
            // The status is read while the source is still open, so its totals can be printed
            // beside the page and byte counts summed in the loop.
            CrawlStatus status = source.GetCrawlStatus();
            Console.WriteLine("fed {0} pages, {1} bytes; status: {2} pages, {3} bytes, crawling: {4}", pages, bytes, status.TotalItemsDownloaded, status.TotalBytesDownloaded, status.IsCrawling);
        }
        Console.WriteLine("Terminate: " + SpiderInit.Terminate());
        return 0;
    }

    private static void Print(string name, WebSite site)
    {
        Console.WriteLine("{0}: {1}, depth {2}, proxy {3}:{4} (in use: {5}), login {6}, basic allowed: {7}", name, site.Url, site.CrawlDepth, site.Proxy.ProxyUrl, site.Proxy.ProxyPort, site.Proxy.HaveData, site.Authentication.User, site.Authentication.AllowBasicAuthentication);
    }
}
