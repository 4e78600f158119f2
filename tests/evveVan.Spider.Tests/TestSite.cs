/*
 * Runs an HttpListener on a free loopback port and answers each request from a path-to-handler
 * table, recording every request in Requests. Page and Handler fill the table. Serve runs on a
 * background thread and hands each context to the thread pool, which runs the matching handler or
 * returns 404. Site builds a WebSite pointed at Root. Crawl adds the sites to an HttpDataSource,
 * rewinds it and collects each document's name, display name and text in the order GetNextDoc
 * yields them. Dispose closes the listener, which ends Serve.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using evveVan.Spider;

namespace evveVan.Spider.Tests
{
    /// <summary>
    /// A web site served on 127.0.0.1 for one test: each path answers with a page, and every
    /// request is remembered.
    /// </summary>
    public sealed class TestSite : IDisposable
    {
        public readonly string Root;
        public readonly ConcurrentQueue<HttpListenerRequest> Requests = new ConcurrentQueue<HttpListenerRequest>();
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Action<HttpListenerContext>> pages = new Dictionary<string, Action<HttpListenerContext>>();

        public TestSite()
        {
            // Binding to port 0 lets the system pick a free port, and the probe is stopped right
            // away so the HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Root + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Serves body as text/html at path; status 404 for any path not added.
        /// </summary>
        public TestSite Page(string path, string body, Func<HttpListenerRequest, bool> allowed = null, int delayMillis = 0)
        {
            // The delay runs before the check, so refused requests are slowed too; a refusal sends
            // 401 with a Basic challenge and no body.
            pages[path] = context =>
            {
                Thread.Sleep(delayMillis);
                if (allowed != null && !allowed(context.Request))
                {
                    context.Response.StatusCode = 401;
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"test\"");
                    return;
                }
                Write(context, "text/html", body);
            };
            // Returning this lets calls be chained.
            return this;
        }

        public TestSite Handler(string path, Action<HttpListenerContext> handler)
        {
            // Replaces any handler already registered at path, just as Page does.
            pages[path] = handler;
            return this;
        }

        public static string Html(string title, params string[] links)
        {
            var body = new StringBuilder("<html><head><title>" + title + "</title></head><body>");
            foreach (string link in links)
            {
                // Each link is used both as the href and as the anchor text.
                body.Append("<a href=\"" + link + "\">" + link + "</a> ");
            }
            return body.Append("</body></html>").ToString();
        }

        public static void Write(HttpListenerContext context, string type, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = type;
            // The length is set before the body is written so the response is sent with that exact
            // size.
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public WebSite Site(string path = "/", int depth = 5)
        {
            // Every site from this helper starts at Root plus path and ignores robots.txt.
            return new WebSite { Url = Root + path, CrawlDepth = depth, IgnoreRobotsTxt = true };
        }

        /// <summary>
        /// Crawls the sites and returns the name, title and content of each page fed, in order.
        /// </summary>
        public static List<(string Name, string Title, string Text)> Crawl(params WebSite[] sites)
        {
            // The using declaration disposes the source after the crawl returns its list.
            using var source = new HttpDataSource();
            return Crawl(source, sites);
        }

        public static List<(string Name, string Title, string Text)> Crawl(HttpDataSource source, params WebSite[] sites)
        {
            foreach (WebSite site in sites)
            {
                source.AddWebSite(site);
            }
            var fed = new List<(string, string, string)>();
            // Rewind comes after all sites are added and before the first GetNextDoc.
            source.Rewind();
            while (source.GetNextDoc())
            {
                fed.Add((source.DocName, source.DocDisplayName, new System.IO.StreamReader(source.DocStream).ReadToEnd()));
            }
            return fed;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request arrives; once Dispose closes the listener
                    // it throws, and the loop ends.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    // The request is recorded before its handler runs, so requests that get 404 or
                    // a failing handler are still in Requests.
                    Requests.Enqueue(context.Request);
                    try
                    {
                        // Only the absolute path is looked up, so a query string does not change
                        // which page answers.
                        if (pages.TryGetValue(context.Request.Url.AbsolutePath, out var page))
                        {
                            page(context);
                        }
                        else
                        {
                            context.Response.StatusCode = 404;
                        }
                        // Close sends the response; an exception from a handler or from writing is
                        // caught so the pool thread carries on.
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
