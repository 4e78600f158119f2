/*
 * Settings and status classes for crawling web sites, plus the HTTP data source that feeds crawled
 * pages to the indexer. WebSite gathers per-site limits and filters and holds one ProxyInfo,
 * AuthenticationInfo and FormAuthenticationInfo, each copied field by field through its Copy
 * method. The static constructor of HttpDataSource runs SpiderInit.Initialize before the class is
 * first used. Rewind starts a crawl only when none is running, and IsCrawling reads a native flag
 * under the instance lock.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using evveVan.Engine;
using Microsoft.VisualC;

namespace evveVan.Spider
{
	[Serializable]
	[MiscellaneousBits(1)]
	public class ProxyInfo
	{
		public string ProxyUrl;

		public int ProxyPort;

		public bool HaveData;

		/// <summary>
		/// Copy constructor; a null other throws NullReferenceException inside Copy.
		/// </summary>
		public ProxyInfo(ProxyInfo other)
		{
			Copy(other);
		}

		public ProxyInfo()
		{
			HaveData = false;
		}

		public void Copy(ProxyInfo other)
		{
			ProxyUrl = other.ProxyUrl;
			ProxyPort = other.ProxyPort;
			HaveData = other.HaveData;
		}
	}

	[MiscellaneousBits(1)]
	[Serializable]
	public class FormAuthenticationInfo
	{
		public string FormAuthenticationUrl;

		public string FormAuthenticationData;

		public bool AuthenticateViaPost;

		public bool HaveData;

		public FormAuthenticationInfo(FormAuthenticationInfo other)
		{
			Copy(other);
		}

		public FormAuthenticationInfo()
		{
			AuthenticateViaPost = false;
			HaveData = false;
		}

		public void Copy(FormAuthenticationInfo other)
		{
			FormAuthenticationUrl = other.FormAuthenticationUrl;
			FormAuthenticationData = other.FormAuthenticationData;
			AuthenticateViaPost = other.AuthenticateViaPost;
			HaveData = other.HaveData;
		}
	}

	[MiscellaneousBits(1)]
	[Serializable]
	public class AuthenticationInfo
	{
		public string User;

		public string Domain;

		public string Password;

		public bool HaveData;

		public bool AllowBasicAuthentication;

		public bool AllowIntranetAutologon;

		public AuthenticationInfo(AuthenticationInfo other)
		{
			Copy(other);
		}

		public AuthenticationInfo()
		{
			HaveData = false;
		}

		public void Copy(AuthenticationInfo other)
		{
			User = other.User;
			Password = other.Password;
			Domain = other.Domain;
			HaveData = other.HaveData;
			AllowBasicAuthentication = other.AllowBasicAuthentication;
			AllowIntranetAutologon = other.AllowIntranetAutologon;
		}
	}

	[Serializable]
	[MiscellaneousBits(1)]
	public class WebSite
	{
		public string Url;

		public bool IgnoreRobotsTxt;

		public int CrawlDepth;

		public int MaxItemsToIndex;

		public int MaxSizeToIndex;

		public int SiteTimeoutSeconds;

		public int PageTimeoutSeconds;

		public int WaitBetweenPagesMillis;

		public string IncludeFilters;

		public string ExcludeFilters;

		public string ServerFilters;

		public string UserAgent;

		public ProxyInfo Proxy;

		public AuthenticationInfo Authentication;

		public FormAuthenticationInfo FormAuthentication;

		/// <summary>
		/// A site with no settings yet: the nested settings objects are created, nothing else is set.
		/// </summary>
		public WebSite()
		{
			Proxy = new ProxyInfo();
			Authentication = new AuthenticationInfo();
			FormAuthentication = new FormAuthenticationInfo();
		}

		/// <summary>
		/// The nested objects are created before Copy because Copy fills them through their own
		/// Copy methods, so the clone gets its own ProxyInfo, AuthenticationInfo and
		/// FormAuthenticationInfo instead of sharing other's; a null nested object in other throws.
		/// </summary>
		public WebSite(WebSite other)
		{
			Proxy = new ProxyInfo();
			Authentication = new AuthenticationInfo();
			FormAuthentication = new FormAuthenticationInfo();
			Copy(other);
		}

		/// <summary>
		/// Nested settings are copied into the existing Proxy, Authentication and
		/// FormAuthentication objects rather than replacing them, so those objects must already
		/// exist.
		/// </summary>
		public void Copy(WebSite other)
		{
			Url = other.Url;
			IgnoreRobotsTxt = other.IgnoreRobotsTxt;
			CrawlDepth = other.CrawlDepth;
			MaxItemsToIndex = other.MaxItemsToIndex;
			MaxSizeToIndex = other.MaxSizeToIndex;
			SiteTimeoutSeconds = other.SiteTimeoutSeconds;
			PageTimeoutSeconds = other.PageTimeoutSeconds;
			WaitBetweenPagesMillis = other.WaitBetweenPagesMillis;
			ServerFilters = other.ServerFilters;
			UserAgent = other.UserAgent;
			IncludeFilters = other.IncludeFilters;
			ExcludeFilters = other.ExcludeFilters;
			Proxy.Copy(other.Proxy);
			Authentication.Copy(other.Authentication);
			FormAuthentication.Copy(other.FormAuthentication);
		}
	}

	[MiscellaneousBits(1)]
	public class CrawlStatus
	{
		public string CurrentUrl;

		public int CurrentItemSize;

		public int CurrentItemBytesDownloaded;

		public long TotalBytesDownloaded;

		public int TotalItemsDownloaded;

		public bool IsCrawling;
	}

	public class SpiderInit
	{
		/// <summary>
		/// The runtime is initialised only while Module.crtInitialized is false, and the flag is set only on a
		/// nonzero result, so a failed attempt is retried on the next call. An already initialised
		/// state returns 1.
		/// </summary>
		public static int Initialize()
		{
			int result = 1;
			if (!Module.crtInitialized)
			{
				result = Module.__crt_dll_initialize();
				if (result != 0)
				{
					Module.crtInitialized = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Terminates only when initialised, and clears the flag whatever __crt_dll_terminate
		/// returns.
		/// </summary>
		public static int Terminate()
		{
			int result = 1;
			if (Module.crtInitialized)
			{
				result = Module.__crt_dll_terminate();
				Module.crtInitialized = false;
			}
			return result;
		}
	}

	public partial class HttpDataSource : DataSource, IDisposable
	{
		public string CacheFolder;

		protected unsafe HttpReader.CWebDataSource* pDataSource;

		protected unsafe CCrawlSpecArray* crawlList;

		protected bool disposed;

		static HttpDataSource()
		{
			SpiderInit.Initialize();
		}

		/// <summary>
		/// Creates the native data source and an empty crawl list. Pages are cached in a new folder
		/// under the temp folder unless CacheFolder is set before the crawl starts.
		/// </summary>
		public unsafe HttpDataSource()
		{
			CacheFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			pDataSource = Module.WebDataSource_Construct((HttpReader.CWebDataSource*)Module.@new(3860u));
			crawlList = (CCrawlSpecArray*)Module.@new(392u);
		}

		~HttpDataSource()
		{
			Dispose(false);
		}

		/// <summary>
		/// Adds a site to crawl: its settings become one CHttpCrawlSpec of the crawl list, appended
		/// with CrawlSpecArray_Append and filled in place. The next Rewind crawls it.
		/// </summary>
		public unsafe void AddWebSite(WebSite site)
		{
			HttpReader.CHttpCrawlSpec* empty = (HttpReader.CHttpCrawlSpec*)Module.@new(372u);
			byte* spec = (byte*)Module.CrawlSpecArray_Get(crawlList, Module.CrawlSpecArray_Append(crawlList, empty));
			Module.delete(empty);
			SetText(spec, site.Url);
			for (int i = 0; i < 4; i++)
			{
				*(int*)(spec + 20 + i * 4) = site.PageTimeoutSeconds * 1000;
			}
			SetText(spec + 36, site.Authentication.User);
			SetText(spec + 56, site.Authentication.Password);
			SetText(spec + 76, site.Authentication.Domain);
			spec[96] = (byte)(site.Authentication.HaveData ? 1 : 0);
			spec[97] = (byte)(site.Authentication.AllowBasicAuthentication ? 1 : 0);
			spec[98] = (byte)(site.Authentication.AllowIntranetAutologon ? 1 : 0);
			*(int*)(spec + 108) = site.Proxy.HaveData ? 1 : 0;
			*(int*)(spec + 112) = site.Proxy.ProxyPort;
			SetText(spec + 116, site.Proxy.ProxyUrl);
			SetText(spec + 140, site.UserAgent);
			*(int*)(spec + 160) = site.CrawlDepth;
			*(int*)(spec + 164) = site.MaxItemsToIndex;
			*(int*)(spec + 168) = site.MaxSizeToIndex;
			*(int*)(spec + 172) = site.SiteTimeoutSeconds;
			*(int*)(spec + 176) = site.WaitBetweenPagesMillis;
			*(int*)(spec + 180) = site.IgnoreRobotsTxt ? 1 : 0;
			AddEntries(spec + 184, site.IncludeFilters, true);
			AddEntries(spec + 224, site.ExcludeFilters, true);
			AddEntries(spec + 264, site.ServerFilters, true);
			*(int*)(spec + 304) = site.FormAuthentication.HaveData ? 1 : 0;
			*(int*)(spec + 308) = site.FormAuthentication.AuthenticateViaPost ? 1 : 0;
			SetText(spec + 312, site.FormAuthentication.FormAuthenticationUrl);
			AddEntries(spec + 332, site.FormAuthentication.FormAuthenticationData, false);
		}

		/// <summary>
		/// Feeds the next crawled page, in the order the crawl cached the pages. While the crawl is
		/// running and no page is waiting, it waits for one; false once every page has been fed.
		/// </summary>
		public override unsafe bool GetNextDoc()
		{
			byte* stream = (byte*)Module.@new(98u);
			try
			{
				while (true)
				{
					bool crawling = IsCrawling();
					string file = null;
					Monitor.Enter(this);
					if (pDataSource != null && Module.WebDataSource_GetNextDoc(pDataSource, (dtsInputStream*)stream) == 0)
					{
						DocName = NativeText(*(int*)stream);
						DocDisplayName = NativeText(*(int*)(stream + 42));
						DocModifiedDate = MakeNetDate((dtsFileDate*)(stream + 12));
						DocCreatedDate = MakeNetDate((dtsFileDate*)(stream + 19));
						file = NativeText(*(int*)(*(int*)(stream + 26) + 2032));
					}
					Monitor.Exit(this);
					if (file != null)
					{
						DocStream = new MemoryStream(File.ReadAllBytes(file));
						return true;
					}
					if (!crawling)
					{
						return false;
					}
					Thread.Sleep(20);
				}
			}
			finally
			{
				Module.delete(stream);
			}
		}

		/// <summary>
		/// The progress of the crawl, from the reader's download status: the URL being fetched and
		/// its size, and the bytes and pages cached so far.
		/// </summary>
		public unsafe CrawlStatus GetCrawlStatus()
		{
			CrawlStatus status = new CrawlStatus();
			byte* download = (byte*)Module.@new(80u);
			Monitor.Enter(this);
			Module.DownloadStatus_Clear((HttpReader.DownloadStatus*)download);
			if (pDataSource != null)
			{
				Module.WebDataSource_GetDownloadStatus(pDataSource, (HttpReader.DownloadStatus*)download);
			}
			Monitor.Exit(this);
			status.CurrentUrl = NativeText(*(int*)(download + 12));
			status.CurrentItemSize = *(int*)(download + 20);
			status.CurrentItemBytesDownloaded = *(int*)(download + 24);
			status.TotalBytesDownloaded = *(long*)(download + 32);
			status.TotalItemsDownloaded = *(int*)(download + 40);
			status.IsCrawling = IsCrawling();
			Module.DString_Destroy((DString*)download);
			Module.DString_Destroy((DString*)(download + 48));
			Module.delete(download);
			return status;
		}

		/// <summary>
		/// Empties the cache, hands the crawl list to the native source with WebDataSource_AddCrawlSpec and starts the
		/// crawl through WebDataSource_StartCrawl.
		/// </summary>
		protected unsafe void StartCrawl()
		{
			Monitor.Enter(this);
			Directory.CreateDirectory(CacheFolder);
			Module.WebDataSource_Reset(pDataSource);
			SetText((byte*)pDataSource + 400 + 360, CacheFolder);
			for (int i = 0; i < Module.CrawlSpecArray_GetCount(crawlList); i++)
			{
				Module.WebDataSource_AddCrawlSpec(pDataSource, Module.CrawlSpecArray_Get(crawlList, i));
			}
			Module.WebDataSource_StartCrawl(pDataSource);
			Monitor.Exit(this);
		}

		/// <summary>
		/// Stops a running crawl and frees the native source and the crawl list through their
		/// deleting destructors, once.
		/// </summary>
		protected virtual unsafe void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (pDataSource != null)
				{
					Module.WebDataSource_Delete(pDataSource, 1u);
					pDataSource = null;
				}
				if (crawlList != null)
				{
					Module.CrawlSpecArray_DeletingDestructor(crawlList, 1u);
					crawlList = null;
				}
				disposed = true;
			}
		}

		/// <summary>
		/// Sets the native string at target from text, through the UTF-16 copy that ConvertedDotNetString_Construct makes.
		/// </summary>
		private static unsafe void SetText(byte* target, string text)
		{
			CConvertedDotNetString converted;
			Module.ConvertedDotNetString_Construct(&converted, text);
			Module.DString_SetFromUnicode((DString*)target, Module.ConvertedDotNetString_GetText(&converted));
			Module.ConvertedDotNetString_Destroy(&converted);
		}

		/// <summary>
		/// Appends text to the native string set at set: as one entry, or with split, each of its
		/// words (separated by white space, commas or semicolons) as an entry.
		/// </summary>
		private static unsafe void AddEntries(byte* set, string text, bool split)
		{
			DString* entry = (DString*)Module.@new(20u);
			foreach (string word in split ? (text ?? "").Split(new char[] { ' ', '\t', '\r', '\n', ',', ';' }, StringSplitOptions.RemoveEmptyEntries) : new string[] { text })
			{
				if (!string.IsNullOrWhiteSpace(word))
				{
					SetText((byte*)entry, word);
					Module.DStringSet_Append((DStringSet*)set, Module.DString_GetText(entry), -1);
				}
			}
			Module.DString_Destroy(entry);
			Module.delete(entry);
		}

		/// <summary>
		/// The UTF-8 text at a native address; an empty string for 0.
		/// </summary>
		private static unsafe string NativeText(int text)
		{
			return text == 0 ? "" : new string((sbyte*)text, 0, (int)Module.strlen((sbyte*)text), Encoding.UTF8);
		}

		/// <summary>
		/// Always reports success; a crawl that is already running is left alone, not restarted.
		/// </summary>
		public override bool Rewind()
		{
			if (!IsCrawling())
			{
				StartCrawl();
			}
			return true;
		}

		public override void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Reads the byte at offset 3840 of the native source under the instance lock; a null
		/// source counts as not crawling.
		/// </summary>
		public unsafe bool IsCrawling()
		{
			Monitor.Enter(this);
			bool result = false;
			if (pDataSource != null && *(byte*)((uint)pDataSource + 3840u) != 0)
			{
				result = true;
			}
			Monitor.Exit(this);
			return result;
		}

		/// <summary>
		/// Reads the year at offset 0 as a ushort, then month, day, hour, minute and second as
		/// bytes at 2 through 6. A year of 0 or 1, or any component that DateTime rejects, yields
		/// DateTime.MinValue.
		/// </summary>
		protected static unsafe DateTime MakeNetDate(dtsFileDate* fd)
		{
			try
			{
				ushort year = *(ushort*)fd;
				if (year > 1)
				{
					return new DateTime(year, *(sbyte*)((uint)fd + 2u), *(sbyte*)((uint)fd + 3u), *(sbyte*)((uint)fd + 4u), *(sbyte*)((uint)fd + 5u), *(sbyte*)((uint)fd + 6u), 0);
				}
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (ArgumentException)
			{
			}
			return new DateTime(1, 1, 1, 0, 0, 0, 0);
		}
	}
}
