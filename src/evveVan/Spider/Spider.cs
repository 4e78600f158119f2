/*
 * Settings and status classes for crawling web sites, plus the HTTP data source that feeds crawled
 * pages to the indexer. WebSite gathers per-site limits and filters and holds one ProxyInfo,
 * AuthenticationInfo and FormAuthenticationInfo, each copied field by field through its Copy
 * method. The static constructor of HttpDataSource runs SpiderInit.Initialize before the class is
 * first used. Rewind starts a crawl only when none is running, and IsCrawling reads a native flag
 * under the instance lock.
 */
using System;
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

		public WebSite(WebSite other)
		{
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
		/// The runtime is initialised only while Module.ie is false, and the flag is set only on a
		/// nonzero result, so a failed attempt is retried on the next call. An already initialised
		/// state returns 1.
		/// </summary>
		public static int Initialize()
		{
			int result = 1;
			if (!Module.ie)
			{
				result = Module.__crt_dll_initialize();
				if (result != 0)
				{
					Module.ie = true;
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
			if (Module.ie)
			{
				result = Module.__crt_dll_terminate();
				Module.ie = false;
			}
			return result;
		}
	}

	public partial class HttpDataSource : DataSource, IDisposable
	{
		public string CacheFolder;

		protected unsafe HttpReader.CWebDataSource* pDataSource;

		protected unsafe j* crawlList;

		protected bool disposed;

		static HttpDataSource()
		{
			SpiderInit.Initialize();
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
