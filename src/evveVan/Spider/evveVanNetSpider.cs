/*
 * Keeps the settings for crawling one site in serializable classes whose copy constructors and
 * Copy methods duplicate them field by field, so a WebSite and its proxy, login and form-login
 * parts can be cloned into separate objects. CrawlStatus carries progress counters for a running
 * crawl. SpiderInit starts and stops the native runtime once, guarded by a static flag that both
 * of its methods share, so Terminate only calls through after an Initialize that returned nonzero.
 */
using System;

namespace evveVan.Spider
{
    [Serializable]
    public class ProxyInfo
    {
        public string ProxyUrl;
        public int ProxyPort;
        /// <summary>
        /// Set false by the parameterless constructor and carried over by Copy; nothing shown here
        /// sets it true.
        /// </summary>
        public bool HaveData;
        /// <summary>
        /// Copy reads every field of other, so a null argument throws NullReferenceException.
        /// </summary>
        public ProxyInfo(ProxyInfo other) { 
            Copy(other);
        }

        public ProxyInfo() { 
            HaveData = false;
        }

        public void Copy(ProxyInfo other) {
             ProxyUrl = other.ProxyUrl;
             ProxyPort= other.ProxyPort;
             HaveData = other.HaveData;
        }
    }

    [Serializable]
    public class FormAuthenticationInfo {
        public string FormAuthenticationUrl;
        public string FormAuthenticationData;
        public bool AuthenticateViaPost;
        public bool HaveData;

        /// <summary>
        /// Like the other copy constructors, this fills a new instance through Copy, so strings are
        /// shared but later changes to the copy's fields never reach other.
        /// </summary>
        public FormAuthenticationInfo(FormAuthenticationInfo other) { 
            Copy(other);
        }

        public FormAuthenticationInfo() {
            AuthenticateViaPost = false;
            HaveData = false;
        }

        public void Copy(FormAuthenticationInfo other) {
            FormAuthenticationUrl = other.FormAuthenticationUrl;
            FormAuthenticationData = other.FormAuthenticationData;
            AuthenticateViaPost = other.AuthenticateViaPost;
            HaveData = other.HaveData;
        }
     }
    
     [Serializable]
     public class AuthenticationInfo {
        public string User;
        public string Domain;
        public string Password;
        public bool HaveData;
        public bool AllowBasicAuthentication;
        public bool AllowIntranetAutologon;

        public AuthenticationInfo(AuthenticationInfo other) {
            Copy(other);
        }

        public AuthenticationInfo() {
            HaveData = false;
        }

        /// <summary>
        /// Copies the password string along with the other fields, so both objects hold the same
        /// credentials after the call.
        /// </summary>
        public void Copy(AuthenticationInfo other) {
            User = other.User;
            Password = other.Password;
            Domain = other.Domain;
            HaveData = other.HaveData;
            AllowBasicAuthentication = other.AllowBasicAuthentication;
            AllowIntranetAutologon = other.AllowIntranetAutologon;
        }
     }
    

    [Serializable]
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
        /// The nested objects are created before Copy because Copy fills them through their own
        /// Copy methods, so the clone gets its own ProxyInfo, AuthenticationInfo and
        /// FormAuthenticationInfo instead of sharing other's; a null nested object in other throws.
        /// </summary>
        public WebSite(WebSite other) {
            Proxy = new ProxyInfo();
            Authentication = new AuthenticationInfo();
            FormAuthentication = new FormAuthenticationInfo();
            Copy(other);
        }

        /// <summary>
        /// Overwrites this instance in place and keeps its existing nested objects, which must be
        /// non-null; the copy constructor ensures that.
        /// </summary>
        public void Copy(WebSite other) {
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
        /// Static, so one flag per application domain, shared by Initialize and Terminate to skip
        /// repeated calls.
        /// </summary>
        private static bool isInitialized;

        /// <summary>
        /// Returns 1 without calling through when already initialized; otherwise returns the native
        /// result, and only a nonzero result sets the flag, so after a zero result the next call
        /// tries again.
        /// </summary>
        public static int Initialize()
        {
            int Result = 1;
            if (!isInitialized)
            {
                Result = Module.__crt_dll_initialize();
                if (Result != 0)
                {
                    isInitialized = true;
                }
            }
            return Result;
        }

        /// <summary>
        /// Returns 1 without calling through when not initialized; otherwise clears the flag
        /// whatever the native result is, so a later Initialize calls through again.
        /// </summary>
        public static int Terminate()
        {
            int Result = 1;
            if (isInitialized)
            {
                Result = Module.__crt_dll_terminate();
                isInitialized = false;
            }
            return Result;
        }
    }

}
