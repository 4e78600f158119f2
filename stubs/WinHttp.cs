/*
 * Stand-in for WinHTTP, the Windows HTTP client library, with the calls the native part makes.
 * System.Net.Http does the work. A session handle owns one HttpClient with its own cookie jar, so
 * cookies set by one request (a form login) go with the later ones; a named proxy given to
 * WinHttpOpen is used for every request. A request is sent, and its whole response read, by
 * WinHttpSendRequest within the session's receive timeout. Basic is the one authentication scheme
 * that WinHttpSetCredentials can answer. Handles come from the table in Kernel32.cs.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;

internal unsafe partial class Module
{
    private sealed class WinHttpSession : IDisposable
    {
        public HttpClient Client;
        public string Agent;
        public int ReceiveTimeout = 30000;

        public void Dispose() => Client.Dispose();
    }

    private sealed class WinHttpConnection
    {
        public WinHttpSession Session;
        public string Server;
        public int Port;
    }

    private sealed class WinHttpRequest : IDisposable
    {
        public WinHttpConnection Connection;
        public string Verb;
        public string Url;
        public string Authorization;
        public string AuthorizationHeader = "Authorization";
        public HttpResponseMessage Response;
        public byte[] Body;
        public int BodyRead;

        public void Dispose() => Response?.Dispose();
    }

    /// <summary>
    /// accessType 3 is a named proxy, given as "host:port" in proxy.
    /// </summary>
    public static int WinHttpOpen(ushort* agent, uint accessType, ushort* proxy, ushort* bypass, uint flags)
    {
        var handler = new SocketsHttpHandler { AllowAutoRedirect = false, UseCookies = true, CookieContainer = new CookieContainer() };
        if (accessType == 3u && proxy != null)
        {
            handler.Proxy = new WebProxy("http://" + new string((char*)proxy));
            handler.UseProxy = true;
        }
        else
        {
            handler.UseProxy = false;
        }
        var session = new WinHttpSession { Client = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan }, Agent = agent != null ? new string((char*)agent) : null };
        return AddHandle(session);
    }

    /// <summary>
    /// Only the receive timeout bounds a request here: the whole exchange must finish within it.
    /// </summary>
    public static int WinHttpSetTimeouts(int session, int resolveTimeout, int connectTimeout, int sendTimeout, int receiveTimeout)
    {
        if (GetHandleObject(session) is not WinHttpSession s)
        {
            SetLastError(6u);
            return 0;
        }
        s.ReceiveTimeout = receiveTimeout;
        return 1;
    }

    public static int WinHttpConnect(int session, int serverName, ushort port, uint reserved)
    {
        if (GetHandleObject(session) is not WinHttpSession s)
        {
            SetLastError(6u);
            return 0;
        }
        return AddHandle(new WinHttpConnection { Session = s, Server = new string((char*)serverName), Port = port });
    }

    /// <summary>
    /// flags 0x00800000 asks for https.
    /// </summary>
    public static int WinHttpOpenRequest(int connection, ushort* verb, ushort* objectName, ushort* version, ushort* referrer, ushort** acceptTypes, uint flags)
    {
        if (GetHandleObject(connection) is not WinHttpConnection c)
        {
            SetLastError(6u);
            return 0;
        }
        string scheme = (flags & 0x00800000u) != 0 ? "https" : "http";
        string url = scheme + "://" + c.Server + ":" + c.Port + (objectName != null ? new string((char*)objectName) : "/");
        return AddHandle(new WinHttpRequest { Connection = c, Verb = verb != null ? new string((char*)verb) : "GET", Url = url });
    }

    /// <summary>
    /// Sends the request with the optional data as a form body and reads the whole response. A
    /// failure sets 12002 (timeout), 12029 (cannot connect) or 12030 (connection aborted).
    /// </summary>
    public static int WinHttpSendRequest(int request, ushort* headers, uint headersLength, void* optional, uint optionalLength, uint totalLength, nint context)
    {
        if (GetHandleObject(request) is not WinHttpRequest r)
        {
            SetLastError(6u);
            return 0;
        }
        var message = new HttpRequestMessage(new HttpMethod(r.Verb), r.Url);
        if (r.Connection.Session.Agent != null)
        {
            message.Headers.TryAddWithoutValidation("User-Agent", r.Connection.Session.Agent);
        }
        if (r.Authorization != null)
        {
            message.Headers.TryAddWithoutValidation(r.AuthorizationHeader, r.Authorization);
        }
        if (optional != null && optionalLength > 0)
        {
            message.Content = new ByteArrayContent(new ReadOnlySpan<byte>(optional, (int)optionalLength).ToArray());
            message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
        }
        r.Response?.Dispose();
        using var timeout = new CancellationTokenSource(r.Connection.Session.ReceiveTimeout > 0 ? r.Connection.Session.ReceiveTimeout : Timeout.Infinite);
        try
        {
            r.Response = r.Connection.Session.Client.Send(message, HttpCompletionOption.ResponseContentRead, timeout.Token);
            r.Body = r.Response.Content.ReadAsByteArrayAsync(timeout.Token).GetAwaiter().GetResult();
            r.BodyRead = 0;
            return 1;
        }
        catch (OperationCanceledException)
        {
            SetLastError(12002u);
        }
        catch (HttpRequestException e)
        {
            SetLastError(e.InnerException is System.Net.Sockets.SocketException ? 12029u : 12030u);
        }
        r.Response = null;
        return 0;
    }

    public static int WinHttpReceiveResponse(int request, void* reserved)
    {
        if (GetHandleObject(request) is not WinHttpRequest r || r.Response == null)
        {
            SetLastError(12019u);
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// infoLevel 19 is the status code (as a number with flag 0x20000000), 1 the content type,
    /// 11 Last-Modified and 33 Location; text comes back as UTF-16 with bufferLength in bytes.
    /// A header that is missing sets error 12150.
    /// </summary>
    public static int WinHttpQueryHeaders(int request, uint infoLevel, ushort* name, void* buffer, uint* bufferLength, uint* index)
    {
        if (GetHandleObject(request) is not WinHttpRequest r || r.Response == null)
        {
            SetLastError(12019u);
            return 0;
        }
        if ((infoLevel & 0xFFFFu) == 19u && (infoLevel & 0x20000000u) != 0)
        {
            *(int*)buffer = (int)r.Response.StatusCode;
            *bufferLength = 4u;
            return 1;
        }
        string header = (infoLevel & 0xFFFFu) switch { 1u => "Content-Type", 11u => "Last-Modified", 33u => "Location", _ => null };
        string value = null;
        if (header != null && (r.Response.Headers.TryGetValues(header, out var values) || r.Response.Content.Headers.TryGetValues(header, out values)))
        {
            value = string.Join(", ", values);
        }
        if (value == null)
        {
            SetLastError(12150u);
            return 0;
        }
        if (*bufferLength < (uint)(value.Length + 1) * 2u)
        {
            *bufferLength = (uint)(value.Length + 1) * 2u;
            SetLastError(122u);
            return 0;
        }
        fixed (char* p = value)
        {
            memmove(buffer, p, (uint)value.Length * 2u);
        }
        ((ushort*)buffer)[value.Length] = 0;
        *bufferLength = (uint)value.Length * 2u;
        return 1;
    }

    public static int WinHttpReadData(int request, void* buffer, uint toRead, uint* read)
    {
        if (GetHandleObject(request) is not WinHttpRequest r || r.Body == null)
        {
            SetLastError(12019u);
            return 0;
        }
        int n = Math.Min((int)toRead, r.Body.Length - r.BodyRead);
        new ReadOnlySpan<byte>(r.Body, r.BodyRead, n).CopyTo(new Span<byte>(buffer, n));
        r.BodyRead += n;
        *read = (uint)n;
        return 1;
    }

    /// <summary>
    /// Schemes from the challenge: 1 Basic, 2 NTLM, 8 Digest, 16 Negotiate. target is 0 for the
    /// server (401) and 1 for the proxy (407).
    /// </summary>
    public static int WinHttpQueryAuthSchemes(int request, uint* supported, uint* first, uint* target)
    {
        if (GetHandleObject(request) is not WinHttpRequest r || r.Response == null)
        {
            SetLastError(12019u);
            return 0;
        }
        bool proxy = r.Response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired;
        var challenges = proxy ? r.Response.Headers.ProxyAuthenticate : r.Response.Headers.WwwAuthenticate;
        *supported = 0u;
        *first = 0u;
        foreach (var challenge in challenges)
        {
            uint scheme = challenge.Scheme.ToLowerInvariant() switch { "basic" => 1u, "ntlm" => 2u, "digest" => 8u, "negotiate" => 16u, _ => 0u };
            *supported |= scheme;
            if (*first == 0u)
            {
                *first = scheme;
            }
        }
        *target = proxy ? 1u : 0u;
        return *supported != 0u ? 1 : 0;
    }

    public static int WinHttpSetCredentials(int request, uint target, uint scheme, ushort* user, ushort* password, void* reserved)
    {
        if (GetHandleObject(request) is not WinHttpRequest r || scheme != 1u)
        {
            SetLastError(87u);
            return 0;
        }
        string pair = new string((char*)user) + ":" + (password != null ? new string((char*)password) : "");
        r.Authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(pair));
        r.AuthorizationHeader = target == 1u ? "Proxy-Authorization" : "Authorization";
        return 1;
    }

    public static int WinHttpCloseHandle(uint handle)
    {
        return CloseHandle((void*)handle);
    }
}
