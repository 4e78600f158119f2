/*
 * Low-level helpers for the crawler's native structures, reached through raw pointer offsets
 * rather than fields. String buffers keep their pointer at +8 and an ownership byte at +12, and
 * are released through dob. Crawl, connect, auth and proxy settings are copied member by member,
 * with nested strings and string sets handed to cgi and cku. Growable arrays keep an allocated
 * size at 0, a count at +4, a buffer at +8 and a pending buffer at +20 that a setter must fill
 * before the matching resize call swaps it in. A critical-section lock, a reader handle with a
 * validity flag, and blank and ASCII checks on strings support the crawler parts.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module {
    /// <summary>
    /// Frees the buffer at +8 only when it is non-null and the ownership byte at +12 is set, then
    /// clears that byte. The pointer is zeroed in every case, so a borrowed buffer is dropped
    /// without being freed and a second call does nothing.
    /// </summary>
    public static unsafe void bdf(DString* a)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u && *(byte*)((nint)a + 12) != 0)
        {
            dob(num);
            *(sbyte*)((nint)a + 12) = 0;
        }
        *(int*)((nint)a + 8) = 0;
    }

    /// <summary>
    /// Same release as bdf: free only when the buffer is owned, then always zero the pointer.
    /// </summary>
    public static unsafe void bdg(DString* a)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u && *(byte*)((nint)a + 12) != 0)
        {
            dob(num);
            *(sbyte*)((nint)a + 12) = 0;
        }
        *(int*)((nint)a + 8) = 0;
    }

    /// <summary>
    /// Releases the string held at +8 inside the proxy info; the offsets within that string (+8
    /// buffer, +12 ownership byte) are the same as in bdf.
    /// </summary>
    public static unsafe void bdi(HttpReader.CHttpProxyInfo* a)
    {
        HttpReader.CHttpProxyInfo* ptr = (HttpReader.CHttpProxyInfo*)((nint)a + 8);
        uint num = (uint)(*(int*)((nint)ptr + 8));
        if (num != 0u && *(byte*)((nint)ptr + 12) != 0)
        {
            dob(num);
            *(sbyte*)((nint)ptr + 12) = 0;
        }
        *(int*)((nint)ptr + 8) = 0;
    }

    /// <summary>
    /// Same release pattern as bdf, reached through a DFilename pointer: owned buffers at +8 are
    /// freed and the pointer is zeroed either way.
    /// </summary>
    public static unsafe void bdo(DFilename* a)
    {
        DFilename* ptr2;
        uint num2;
        DFilename* ptr = (DFilename*)((nint)a + 8);
        num2 = (uint)(*(int*)ptr);
        if (num2 != 0u)
        {
            ptr2 = (DFilename*)((nint)a + 12);
            if (*(byte*)ptr2 != 0)
            {
                dob(num2);
                *(sbyte*)ptr2 = 0;
            }
        }
        *(int*)ptr = 0;
    }

    /// <summary>
    /// Releases the string at the start of a DownloadStatus by the same owned-buffer rule as bdf.
    /// </summary>
    public static unsafe void bdr(HttpReader.DownloadStatus* a)
    {
        HttpReader.DownloadStatus* ptr2;
        uint num2;
        HttpReader.DownloadStatus* ptr = (HttpReader.DownloadStatus*)((nint)a + 8);
        num2 = (uint)(*(int*)ptr);
        if (num2 != 0u)
        {
            ptr2 = (HttpReader.DownloadStatus*)((nint)a + 12);
            if (*(byte*)ptr2 != 0)
            {
                dob(num2);
                *(sbyte*)ptr2 = 0;
            }
        }
        *(int*)ptr = 0;
    }

    /// <summary>
    /// Runs bdw on the object, then deletes its memory only when bit 0 of flags is set. With flags
    /// 0 only the teardown runs, so the storage can be reused; the pointer is returned in both
    /// cases.
    /// </summary>
    public static unsafe void* bds(g* a, uint flags)
    {
        bdw(a);
        if ((flags & 1u) != 0)
        {
            delete(a);
        }
        return a;
    }

    /// <summary>
    /// Logs the call and returns 1 for every reason code, so module load always reports success.
    /// </summary>
    public static unsafe int DllMain(HINSTANCE__* hModule, uint dwReason, void* lpvReserved)
    {
        Console.WriteLine("DllMain is called...");
        return 1;
    }

    /// <summary>
    /// The element at index i sits at i * 344 bytes past the buffer at +8. An index that is
    /// negative or not below the count at +4 yields element 0 instead, so a count of 3 and i = 5
    /// return the first element.
    /// </summary>
    public static unsafe HttpReader.CHttpCrawlSpec* bdt(g* a, int i)
    {
        if (i >= 0 && i < *(int*)((nint)a + 4))
        {
            return (HttpReader.CHttpCrawlSpec*)(i * 344 + *(int*)((nint)a + 8));
        }
        return (HttpReader.CHttpCrawlSpec*)(*(int*)((nint)a + 8));
    }

    /// <summary>
    /// Returns the element count stored at +4.
    /// </summary>
    public static unsafe int bdu(g* a)
    {
        return *(int*)((nint)a + 4);
    }

    public static unsafe void bdz(g* a, HttpReader.CHttpCrawlSpec* t)
    {
        *(int*)((nint)a + 360) = (int)t;
    }

    /// <summary>
    /// Copies other into a via bec and returns a so calls can be chained, as with an assignment.
    /// </summary>
    public static unsafe HttpReader.CHttpCrawlSpec* beb(HttpReader.CHttpCrawlSpec* a, HttpReader.CHttpCrawlSpec* other)
    {
        bec(a, other);
        return a;
    }

    /// <summary>
    /// Member-wise copy of a crawl spec. The leading part is copied as a connect spec by bed, and
    /// the string sets at 160, 200 and 240 go through cku so their contents are copied rather than
    /// shared.
    /// </summary>
    public static unsafe void bec(HttpReader.CHttpCrawlSpec* a, HttpReader.CHttpCrawlSpec* other)
    {
        bed((HttpReader.CHttpConnectSpec*)a, (HttpReader.CHttpConnectSpec*)other);
        *(int*)((nint)a + 140) = *(int*)((nint)other + 140);
        cku((DStringSet*)((nint)a + 200), (DStringSet*)((nint)other + 200));
        cku((DStringSet*)((nint)a + 240), (DStringSet*)((nint)other + 240));
        *(int*)((nint)a + 148) = *(int*)((nint)other + 148);
        *(int*)((nint)a + 144) = *(int*)((nint)other + 144);
        cku((DStringSet*)((nint)a + 160), (DStringSet*)((nint)other + 160));
        *(int*)((nint)a + 152) = *(int*)((nint)other + 152);
        // The block at 280 has two ints, a string at +8 and a string set at +24; each part is
        // copied with the helper that matches its type.
        HttpReader.CHttpCrawlSpec* ptr2;
        HttpReader.CHttpCrawlSpec* ptr = (HttpReader.CHttpCrawlSpec*)((nint)other + 280);
        ptr2 = (HttpReader.CHttpCrawlSpec*)((nint)a + 280);
        *(int*)ptr2 = *(int*)ptr;
        *(int*)((nint)ptr2 + 4) = *(int*)((nint)ptr + 4);
        cgi((DString*)((nint)ptr2 + 8), (DString*)((nint)ptr + 8));
        cku((DStringSet*)((nint)ptr2 + 24), (DStringSet*)((nint)ptr + 24));
        *(int*)((nint)a + 136) = *(int*)((nint)other + 136);
        *(int*)((nint)a + 156) = *(int*)((nint)other + 156);
    }

    /// <summary>
    /// Copies a connect spec: the string at 0 via cgi, then four ints at 16 with the same layout
    /// bee copies, then the auth block at 32 via bef.
    /// </summary>
    public static unsafe void bed(HttpReader.CHttpConnectSpec* a, HttpReader.CHttpConnectSpec* other)
    {
        cgi((DString*)a, (DString*)other);
        *(int*)((nint)a + 16) = *(int*)((nint)other + 16);
        *(int*)((nint)a + 16 + 4) = *(int*)((nint)other + 16 + 4);
        *(int*)((nint)a + 16 + 8) = *(int*)((nint)other + 16 + 8);
        *(int*)((nint)a + 16 + 12) = *(int*)((nint)other + 16 + 12);
        bef((HttpReader.CHttpAuthInfo*)((nint)a + 32), (HttpReader.CHttpAuthInfo*)((nint)other + 32));
        // The block at 92 has the layout beg copies: two ints, a string at +8 and an int at +24.
        HttpReader.CHttpConnectSpec* ptr2;
        HttpReader.CHttpConnectSpec* ptr = (HttpReader.CHttpConnectSpec*)((nint)other + 92);
        ptr2 = (HttpReader.CHttpConnectSpec*)((nint)a + 92);
        *(int*)ptr2 = *(int*)ptr;
        *(int*)((nint)ptr2 + 4) = *(int*)((nint)ptr + 4);
        cgi((DString*)((nint)ptr2 + 8), (DString*)((nint)ptr + 8));
        *(int*)((nint)ptr2 + 24) = *(int*)((nint)ptr + 24);
        // The trailing string at 120 is copied last; cgi copies each string's contents, so a and
        // other never share a buffer.
        cgi((DString*)((nint)a + 120), (DString*)((nint)other + 120));
    }

    /// <summary>
    /// Copies the four ints of a timeout info and returns a for chaining.
    /// </summary>
    public static unsafe HttpReader.CHttpTimeoutInfo* bee(HttpReader.CHttpTimeoutInfo* a, HttpReader.CHttpTimeoutInfo* other)
    {
        *(int*)a = *(int*)other;
        *(int*)((nint)a + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)a + 8) = *(int*)((nint)other + 8);
        *(int*)((nint)a + 12) = *(int*)((nint)other + 12);
        return a;
    }

    /// <summary>
    /// Copies three strings at 0, 16 and 32, three single-byte flags at 48 to 50, and two ints at
    /// 52 and 56.
    /// </summary>
    public static unsafe void bef(HttpReader.CHttpAuthInfo* a, HttpReader.CHttpAuthInfo* other)
    {
        cgi((DString*)a, (DString*)other);
        cgi((DString*)((nint)a + 16), (DString*)((nint)other + 16));
        cgi((DString*)((nint)a + 32), (DString*)((nint)other + 32));
        *(byte*)((nint)a + 48) = *(byte*)((nint)other + 48);
        *(byte*)((nint)a + 49) = *(byte*)((nint)other + 49);
        *(byte*)((nint)a + 50) = *(byte*)((nint)other + 50);
        *(int*)((nint)a + 52) = *(int*)((nint)other + 52);
        *(int*)((nint)a + 56) = *(int*)((nint)other + 56);
    }

    /// <summary>
    /// Copies two leading ints, the string at +8 via cgi, and the int at +24.
    /// </summary>
    public static unsafe void beg(HttpReader.CHttpProxyInfo* a, HttpReader.CHttpProxyInfo* other)
    {
        *(int*)a = *(int*)other;
        *(int*)((nint)a + 4) = *(int*)((nint)other + 4);
        cgi((DString*)((nint)a + 8), (DString*)((nint)other + 8));
        *(int*)((nint)a + 24) = *(int*)((nint)other + 24);
    }

    /// <summary>
    /// Copies two ints, the string at +8 and the string set at +24, the same head layout as beg.
    /// </summary>
    public static unsafe void beh(CHttpFormAuthInfo* a, CHttpFormAuthInfo* other)
    {
        *(int*)a = *(int*)other;
        *(int*)((nint)a + 4) = *(int*)((nint)other + 4);
        cgi((DString*)((nint)a + 8), (DString*)((nint)other + 8));
        cku((DStringSet*)((nint)a + 24), (DStringSet*)((nint)other + 24));
    }

    /// <summary>
    /// Stores the flag as a single byte at offset 189.
    /// </summary>
    public static unsafe void bem(DLogger* a, [MarshalAs(UnmanagedType.U1)] bool v)
    {
        *(bool*)((nint)a + 189) = v;
    }

    /// <summary>
    /// Returns 1 when the string's buffer at +8 is null, empty or only whitespace, by the rules of
    /// strIsBlank, and 0 otherwise.
    /// </summary>
    public static unsafe int ben(DString* a)
    {
        return strIsBlank((sbyte*)(*(int*)((nint)a + 8))) ? 1 : 0;
    }

    /// <summary>
    /// Forwards the status to the reader stored at 1616, writing it through the status object at
    /// +168 of that reader. Without a reader the call does nothing.
    /// </summary>
    public static unsafe void beo(HttpReader.CWebDataSource* a, HttpReader.DownloadStatus* status)
    {
        HttpReader.CHttpReader* ptr = (HttpReader.CHttpReader*)(*(int*)((nint)a + 1616));
        if (ptr != null)
        {
            ber((HttpReader.DownloadStatusTS*)((nint)ptr + 168), status);
        }
    }

    /// <summary>
    /// Returns the reader pointer kept at 696 in the spider; bil writes through this same pointer.
    /// </summary>
    public static unsafe HttpReader.CHttpReader* bep(HttpReader.CSpider* a)
    {
        return (HttpReader.CHttpReader*)(*(int*)((nint)a + 696));
    }

    /// <summary>
    /// The handle's first field is the reader pointer; bfw and bkj read the same field.
    /// </summary>
    public static unsafe HttpReader.CHttpReader* beq(r* a)
    {
        return (HttpReader.CHttpReader*)(*(int*)a);
    }

    /// <summary>
    /// Stores the section pointer in the lock before entering, so bet can later leave the same
    /// section. Every bes must be matched by a bet on the same lock, or the section stays held.
    /// </summary>
    [SpecialName]
    public static unsafe DCriticalSection.Lock* bes(DCriticalSection.Lock* a, DCriticalSection* __unnamed000)
    {
        *(int*)a = (int)__unnamed000;
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)__unnamed000);
        return a;
    }

    /// <summary>
    /// Leaves the section whose pointer bes stored at the start of the lock.
    /// </summary>
    public static unsafe void bet(DCriticalSection.Lock* a)
    {
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(*(int*)a));
    }

    /// <summary>
    /// Copies a download status: the string at 0, ints at 16 and 20, a 64-bit value at 24, then the
    /// ints at 36 and 32.
    /// </summary>
    public static unsafe void beu(HttpReader.DownloadStatus* a, HttpReader.DownloadStatus* other)
    {
        cgi((DString*)a, (DString*)other);
        *(int*)((nint)a + 16) = *(int*)((nint)other + 16);
        *(int*)((nint)a + 20) = *(int*)((nint)other + 20);
        *(long*)((nint)a + 24) = *(long*)((nint)other + 24);
        *(int*)((nint)a + 36) = *(int*)((nint)other + 36);
        *(int*)((nint)a + 32) = *(int*)((nint)other + 32);
    }

    /// <summary>
    /// Appends a copy of v and returns its index. The array grows to count + 1 first, the copy is
    /// written into slot count, and only then is the count raised, so with count 3 the spec lands
    /// in slot 3, the count becomes 4 and 3 is returned.
    /// </summary>
    public static unsafe int bew(g* a, HttpReader.CHttpCrawlSpec* v)
    {
        bdx(a, *(int*)((nint)a + 4) + 1);
        bec((HttpReader.CHttpCrawlSpec*)(*(int*)((nint)a + 4) * 344 + *(int*)((nint)a + 8)), v);
        int num = *(int*)((nint)a + 4);
        int num2 = num;
        *(int*)((nint)a + 4) = num + 1;
        return num2;
    }

    /// <summary>
    /// Holds an unmanaged UTF-16 copy of str made with Marshal.StringToHGlobalUni; a null string
    /// stores a null pointer. The copy must later be released with bfa.
    /// </summary>
    [SpecialName]
    public static unsafe CConvertedDotNetString* bez(CConvertedDotNetString* a, string str)
    {
        if (str is not null)
        {
            void* pv = Marshal.StringToHGlobalUni(str).ToPointer();
            *(int*)a = (int)pv;
        }
        else
        {
            *(int*)a = 0;
        }
        return a;
    }

    /// <summary>
    /// Frees the unmanaged copy with Marshal.FreeHGlobal when one exists and zeroes the pointer, so
    /// a second call or a call after a null string does nothing.
    /// </summary>
    public static unsafe void bfa(CConvertedDotNetString* a)
    {
        uint num;
        IntPtr ptr;
        num = (uint)(*(int*)a);
        if (num != 0)
        {
            ptr = (IntPtr)new IntPtr(num);
            Marshal.FreeHGlobal(ptr);
        }
        *(int*)a = 0;
    }

    /// <summary>
    /// Measures text with wcslen and passes the length to the three-argument overload; a null text
    /// is passed with length 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool bfb(DString* a, ushort* text)
    {
        int endIndex;
        if (text != null)
        {
            endIndex = (int)wcslen(text);
        }
        else
        {
            endIndex = 0;
        }
        return bfb(a, text, endIndex);
    }

    /// <summary>
    /// True when the first len UTF-16 units are all at most 127. A negative len means the string is
    /// measured with wcslen first, and a length of 0 returns true at once; for "abé" the scan stops
    /// at the é and returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool strIsLowChars(ushort* s, int len)
    {
        if (len < 0)
        {
            len = (int)wcslen(s);
        }
        int num = 0;
        if (0 >= len)
        {
            return true;
        }
        while (*s <= 127u)
        {
            s = (ushort*)((nint)s + 2);
            num++;
            if (num >= len)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the wide string's length, or 0 for a null pointer instead of calling wcslen on it.
    /// </summary>
    public static unsafe int swcslen(ushort* s)
    {
        if (s != null)
        {
            return (int)wcslen(s);
        }
        return 0;
    }

    /// <summary>
    /// Returns the unmanaged copy made by bez, which is null when the source string was null.
    /// </summary>
    public static unsafe ushort* bfc(CConvertedDotNetString* a)
    {
        return (ushort*)(*(int*)a);
    }

    /// <summary>
    /// Sets all four ints of the timeout info to 0 and returns it.
    /// </summary>
    [SpecialName]
    public static unsafe HttpReader.CHttpTimeoutInfo* bff(HttpReader.CHttpTimeoutInfo* a)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        *(int*)((nint)a + 12) = 0;
        return a;
    }

    /// <summary>
    /// Resets the four timeout ints to 0, like bff but without a return value.
    /// </summary>
    public static unsafe void bfg(HttpReader.CHttpTimeoutInfo* a)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        *(int*)((nint)a + 12) = 0;
    }

    /// <summary>
    /// Calls bje only while the byte at 2884 is zero; bgv reports the same byte.
    /// </summary>
    public static unsafe void bfn(HttpReader.CWebDataSource* a)
    {
        if (*(byte*)((nint)a + 2884) == 0)
        {
            bje(a);
        }
    }

    /// <summary>
    /// Hands the reader to the spider that is embedded at 920 in the data source.
    /// </summary>
    public static unsafe void bfo(HttpReader.CWebDataSource* a, HttpReader.CHttpReader* aReader)
    {
        bfp((HttpReader.CSpider*)((nint)a + 920), aReader);
    }

    /// <summary>
    /// Returns 1 when the handle holds no reader pointer and 0 otherwise.
    /// </summary>
    public static unsafe int bft(r* a)
    {
        return *(int*)a == 0 ? 1 : 0;
    }

    /// <summary>
    /// Stores the abort checker pointer at 372 in the reader; the reader does not take a copy of
    /// it.
    /// </summary>
    public static unsafe void bfu(HttpReader.CHttpReader* a, CAbortChecker* aChecker)
    {
        *(int*)((nint)a + 372) = (int)aChecker;
    }

    /// <summary>
    /// Stores the status reporter pointer at 368 in the reader.
    /// </summary>
    public static unsafe void bfv(HttpReader.CHttpReader* a, HttpReader.CHttpReaderStatusReporter* pReporter)
    {
        *(int*)((nint)a + 368) = (int)pReporter;
    }

    public static unsafe HttpReader.CHttpReader* bfw(r* a)
    {
        return (HttpReader.CHttpReader*)(*(int*)a);
    }

    /// <summary>
    /// Appends a copy of item to the crawl-spec array embedded at 2520, growing it to count + 1,
    /// copying into slot count and then raising the count, as bew does but with no index returned.
    /// </summary>
    public static unsafe void bfx(HttpReader.CWebDataSource* a, HttpReader.CHttpCrawlSpec* item)
    {
        HttpReader.CWebDataSource* ptr = (HttpReader.CWebDataSource*)((nint)a + 2520);
        bdx((g*)ptr, *(int*)((nint)ptr + 4) + 1);
        bec((HttpReader.CHttpCrawlSpec*)(*(int*)((nint)ptr + 4) * 344 + *(int*)((nint)ptr + 8)), item);
        *(int*)((nint)ptr + 4) = *(int*)((nint)ptr + 4) + 1;
    }

    /// <summary>
    /// Passes the value to cim as a DWString.
    /// </summary>
    public static unsafe void bfy(CUiStringFromUtf8* a)
    {
        cim((DWString*)a);
    }

    /// <summary>
    /// Byte version of the ASCII check. The value is read as unsigned, so any byte of 128 or more,
    /// such as a UTF-8 lead byte, makes the result false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool strIsLowChars(sbyte* s, int len)
    {
        if (len < 0)
        {
            len = (int)strlen(s);
        }
        int num = 0;
        if (0 >= len)
        {
            return true;
        }
        while (*(byte*)s <= 127u)
        {
            s = (sbyte*)((nint)s + 1);
            num++;
            if (num >= len)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same scan as the sbyte overload, with strlen used when len is negative.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool strIsLowChars(byte* s, int len)
    {
        if (len < 0)
        {
            len = (int)strlen((sbyte*)s);
        }
        int num = 0;
        if (0 >= len)
        {
            return true;
        }
        while (*s <= 127u)
        {
            s = (byte*)((nint)s + 1);
            num++;
            if (num >= len)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the wide buffer held in the first field.
    /// </summary>
    public static unsafe ushort* bgb(CUiStringFromUtf8* a)
    {
        return (ushort*)(*(int*)a);
    }

    /// <summary>
    /// Returns the string's buffer at +8, which is null when nothing is held.
    /// </summary>
    public static unsafe sbyte* bgc(DString* a)
    {
        return (sbyte*)(*(int*)((nint)a + 8));
    }

    [SpecialName]
    public static unsafe DFilename* bgi(DFilename* a)
    {
        cfy((DString*)a, 1023);
        return a;
    }

    /// <summary>
    /// Returns the buffer pointer at +8 of the property.
    /// </summary>
    public static unsafe sbyte* bgj(DStringProperty* a)
    {
        return (sbyte*)(*(int*)((nint)a + 8));
    }

    /// <summary>
    /// True for null, for an empty string, and for a string made only of whitespace. A first
    /// character above 32 or negative returns false at once; otherwise characters are skipped while
    /// _IsSpace holds, and reaching the terminator returns true, so "  \t" gives true and " x"
    /// gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool strIsBlank(sbyte* p)
    {
        if (p != null)
        {
            sbyte b = *p;
            if (b != 0)
            {
                if (b <= 32 && b >= 0)
                {
                    while (_IsSpace(b))
                    {
                        p = (sbyte*)((nint)p + 1);
                        b = *p;
                        if (b == 0)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Accepts space and codes 9 through 13 (tab, line feed, vertical tab, form feed, carriage
    /// return); any value above 32 is rejected by the first test.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool _IsSpace(sbyte c)
    {
        if (c > 32)
        {
            return false;
        }
        return c == 32 || (c >= 9 && c <= 13);
    }

    /// <summary>
    /// The character data begins 16 bytes after the string header, so the stored pointer is the
    /// header address plus 16; bgt undoes this offset.
    /// </summary>
    public static unsafe void bgp(ATL.u* a, ATL.CStringData* pData)
    {
        *(int*)a = (int)((nint)pData + 16);
    }

    public static unsafe void* bgq(ATL.CStringData* a)
    {
        return (void*)((nint)a + 16);
    }

    /// <summary>
    /// Goes back 16 bytes from the character pointer to the header that bgp started from.
    /// </summary>
    public static unsafe ATL.CStringData* bgt(ATL.u* a)
    {
        return (ATL.CStringData*)(*(int*)a - 16);
    }

    /// <summary>
    /// Returns whether the byte at 2884 is set; bfn skips its work when it is.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool bgv(HttpReader.CWebDataSource* a)
    {
        return *(byte*)((nint)a + 2884) != 0;
    }

    public static unsafe sbyte* bgw(DString* a)
    {
        return (sbyte*)(*(int*)((nint)a + 8));
    }

    /// <summary>
    /// Appends another string by passing its buffer at +8 and the length stored at its offset 0.
    /// </summary>
    public static unsafe DString* bgx(DString* a, DString* ds)
    {
        bgy(a, (sbyte*)(*(int*)((nint)ds + 8)), *(int*)ds);
        return a;
    }

    public static unsafe void bgy(DString* a, sbyte* source, uint bytes)
    {
        bgy(a, source, (int)bytes);
    }

    /// <summary>
    /// Appends a C string measured with strlen and returns a for chaining; a null pointer leaves a
    /// unchanged.
    /// </summary>
    public static unsafe DString* bgx(DString* a, sbyte* s)
    {
        if (s != null)
        {
            uint bytes = strlen(s);
            bgy(a, s, (int)bytes);
        }
        return a;
    }

    /// <summary>
    /// Same as the two-argument bgx but with no return value.
    /// </summary>
    public static unsafe void bgz(DString* a, sbyte* s)
    {
        if (s != null)
        {
            uint bytes = strlen(s);
            bgy(a, s, (int)bytes);
        }
    }

    /// <summary>
    /// Records the URL with its error code in the hash table at 184 of the cache.
    /// </summary>
    public static unsafe void bhi(HttpReader.CWebCache* a, sbyte* url, int errorCode)
    {
        bss((CStringHashTable*)((nint)a + 184), url, errorCode);
    }

    /// <summary>
    /// Same owned-buffer release as bdf, reached through the exception object.
    /// </summary>
    public static unsafe void bhr(CFileException* a)
    {
        CFileException* ptr2;
        uint num2;
        CFileException* ptr = (CFileException*)((nint)a + 8);
        num2 = (uint)(*(int*)ptr);
        if (num2 != 0u)
        {
            ptr2 = (CFileException*)((nint)a + 12);
            if (*(byte*)ptr2 != 0)
            {
                dob(num2);
                *(sbyte*)ptr2 = 0;
            }
        }
        *(int*)ptr = 0;
    }

    /// <summary>
    /// Runs bht, then deletes the object only when bit 0 of flags is set, and returns the pointer
    /// either way.
    /// </summary>
    public static unsafe void* bhs(CFile* a, uint flags)
    {
        bht(a);
        if ((flags & 1u) != 0)
        {
            delete(a);
        }
        return a;
    }

    /// <summary>
    /// Tears down the file object embedded at +8.
    /// </summary>
    public static unsafe void bht(CFile* a)
    {
        byx((DFile*)((nint)a + 8));
    }

    /// <summary>
    /// Runs bhh, then deletes the cache only when bit 0 of flags is set.
    /// </summary>
    public static unsafe void* bik(HttpReader.CWebCache* a, uint flags)
    {
        bhh(a);
        if ((flags & 1u) != 0)
        {
            delete(a);
        }
        return a;
    }

    /// <summary>
    /// Copies spec with bed into the connect spec at 232 inside the reader that the spider holds at
    /// 696.
    /// </summary>
    public static unsafe void bil(HttpReader.CSpider* a, HttpReader.CHttpConnectSpec* spec)
    {
        bed((HttpReader.CHttpConnectSpec*)(*(int*)((nint)a + 696) + 232), spec);
    }

    /// <summary>
    /// Returns a pointer past any leading spaces and tabs. Only these two are skipped, not the
    /// other whitespace _IsSpace accepts, and a null input is returned as null.
    /// </summary>
    public static unsafe sbyte* bir(sbyte* p)
    {
        if (p != null)
        {
            do
            {
                sbyte b = *p;
                switch (b)
                {
                    case 0:
                        break;
                    case 32:
                    case 9:
                        p = (sbyte*)((nint)p + 1);
                        continue;
                    default:
                        break;
                }
                break;
            }
            while (p != null);
        }
        return p;
    }

    /// <summary>
    /// Returns 1 when cka gives 0 and 0 otherwise, the inverse of blw's raw result.
    /// </summary>
    public static unsafe int bis(sbyte* s)
    {
        return cka(s) == 0 ? 1 : 0;
    }

    /// <summary>
    /// Returns 1 when the filter at 704 of the spider accepts url by bka and 0 otherwise.
    /// </summary>
    public static unsafe int bit(HttpReader.CSpider* a, sbyte* url)
    {
        return bka((HttpReader.CWebFilter*)((nint)a + 704), url) ? 1 : 0;
    }

    /// <summary>
    /// Adds one to the counter at 288 of the spider.
    /// </summary>
    public static unsafe void biv(HttpReader.CSpider* a, sbyte* url)
    {
        *(int*)((nint)a + 288) = *(int*)((nint)a + 288) + 1;
    }

    public static unsafe void bjb(HttpReader.CWebDataSource* a)
    {
        *(int*)((nint)a + 2504) = 1;
    }

    /// <summary>
    /// Keeps tempName in the string at 1992, then opens the stream with it and returns cck's
    /// result.
    /// </summary>
    public static unsafe int bjm(CSpiderFile* a, sbyte* tempName)
    {
        cgi((DString*)((nint)a + 1992), tempName);
        return cck((DFileInputStream*)a, tempName);
    }

    /// <summary>
    /// Stores s in the string at 1976 by copying it with cgi.
    /// </summary>
    public static unsafe void bjn(CSpiderFile* a, sbyte* s)
    {
        cgi((DString*)((nint)a + 1976), s);
    }

    /// <summary>
    /// After the base fields are filled by cbu, the string pointer at 1984 replaces dest's first
    /// field, but only when that string is not blank.
    /// </summary>
    public static unsafe void bjo(CSpiderFile* a, dtsInputStream* dest)
    {
        cbu((DInputStreamBase*)a, dest);
        int num = *(int*)((nint)a + 1984);
        if (!strIsBlank((sbyte*)num))
        {
            *(int*)dest = num;
        }
    }

    /// <summary>
    /// Returns 1 when either count from the cache at 372 exceeds its limit + 1 (limits at 2896 and
    /// 2900), else 0. After bjx sets the first limit to -1, that bound becomes 0, so any nonzero
    /// bhv count gives 1.
    /// </summary>
    public static unsafe int bjq(HttpReader.CWebDataSource* a)
    {
        int num;
        HttpReader.CWebDataSource* ptr = (HttpReader.CWebDataSource*)((nint)a + 372);
        if (bhv((HttpReader.CWebCache*)ptr) <= *(int*)((nint)a + 2896) + 1 && bhz((HttpReader.CWebCache*)ptr) <= *(int*)((nint)a + 2900) + 1)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }
        return num;
    }

    public static unsafe void bjt(HttpReader.CWebDataSource* a)
    {
    }

    /// <summary>
    /// Sets the limit at 2896 to -1 and returns 0.
    /// </summary>
    public static unsafe int bjx(HttpReader.CWebDataSource* a)
    {
        *(int*)((nint)a + 2896) = -1;
        return 0;
    }

    /// <summary>
    /// Returns the address of slot i, 4 bytes per slot past the buffer at +8; a negative or
    /// out-of-range index yields slot 0.
    /// </summary>
    public static unsafe CStringHashTable.HashNode*** bkc(cf* a, int i)
    {
        if (i >= 0 && i < *(int*)((nint)a + 4))
        {
            return (CStringHashTable.HashNode***)(i * 4 + *(int*)((nint)a + 8));
        }
        return (CStringHashTable.HashNode***)(*(int*)((nint)a + 8));
    }

    /// <summary>
    /// Returns slot i when i is below the count at +4, otherwise the address of the field at +12.
    /// </summary>
    public static unsafe CStringHashTable.HashNode*** bkd(cf* a, int i)
    {
        if (i < *(int*)((nint)a + 4))
        {
            return (CStringHashTable.HashNode***)(i * 4 + *(int*)((nint)a + 8));
        }
        return (CStringHashTable.HashNode***)((nint)a + 12);
    }

    public static unsafe int bke(cf* a)
    {
        return *(int*)((nint)a + 4);
    }

    /// <summary>
    /// Filters are 140 bytes apart in the buffer at +8; a negative or out-of-range index yields the
    /// first one.
    /// </summary>
    public static unsafe CFilenameFilter* bkf(cg* a, int i)
    {
        if (i >= 0 && i < *(int*)((nint)a + 4))
        {
            return (CFilenameFilter*)(i * 140 + *(int*)((nint)a + 8));
        }
        return (CFilenameFilter*)(*(int*)((nint)a + 8));
    }

    public static unsafe int bkg(cg* a)
    {
        return *(int*)((nint)a + 4);
    }

    /// <summary>
    /// Stores the reader pointer and sets the flag at +4 to 1 for a non-null reader and 0 for null.
    /// </summary>
    [SpecialName]
    public static unsafe r* bkh(r* a, HttpReader.CHttpReader* p)
    {
        *(int*)a = (int)p;
        nint num = (nint)a + 4;
        int num2;
        if (p == null)
        {
            num2 = 0;
        }
        else
        {
            num2 = 1;
        }
        *(int*)num = num2;
        return a;
    }

    public static unsafe HttpReader.CHttpReader* bkj(r* a)
    {
        return (HttpReader.CHttpReader*)(*(int*)a);
    }

    /// <summary>
    /// Clears the flag and the pointer without releasing the reader.
    /// </summary>
    public static unsafe void bkk(r* a)
    {
        *(int*)((nint)a + 4) = 0;
        *(int*)a = 0;
    }

    /// <summary>
    /// Frees the buffer at +8 and zeroes it; the size and count fields stay as they were.
    /// </summary>
    public static unsafe void bkm(ci* a)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u)
        {
            dob(num);
            *(int*)((nint)a + 8) = 0;
        }
    }

    public static unsafe void bko(cj* a)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u)
        {
            dob(num);
            *(int*)((nint)a + 8) = 0;
        }
    }

    /// <summary>
    /// Sizes below 2 are raised to 2, and a size already covered by the capacity at +4 returns true
    /// at once. Otherwise ble receives the blocks still needed: ceiling of newSize over the block
    /// size at +8, minus the blocks held at +20. With newSize 10, block size 4 and 1 block held,
    /// that is 3 - 1 = 2. The result tells whether the capacity now covers newSize.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool bkp(ck* a, int newSize)
    {
        if (newSize < 2)
        {
            newSize = 2;
        }
        if (newSize <= *(int*)((nint)a + 4))
        {
            return true;
        }
        int num = *(int*)((nint)a + 8);
        ble(a, (newSize + num - 1) / num - *(int*)((nint)a + 20));
        int num2;
        if (newSize > *(int*)((nint)a + 4))
        {
            num2 = 0;
        }
        else
        {
            num2 = 1;
        }
        return num2 != 0;
    }

    /// <summary>
    /// Zeroes the header fields, raises a size below 1 to 1, and allocates through blh, so the
    /// array always starts with room for at least one slot.
    /// </summary>
    [SpecialName]
    public static unsafe cf* bkr(cf* a, int aSize)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        *(int*)((nint)a + 16) = 0;
        *(int*)((nint)a + 20) = 0;
        if (aSize < 1)
        {
            aSize = 1;
        }
        blh(a, aSize);
        return a;
    }

    /// <summary>
    /// Frees the buffer and resets both the allocated size at 0 and the count at +4 to 0.
    /// </summary>
    public static unsafe void bks(cf* a)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u)
        {
            dob(num);
            *(int*)((nint)a + 8) = 0;
        }
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
    }

    /// <summary>
    /// Same setup as bkr for this array type, allocating through bll.
    /// </summary>
    [SpecialName]
    public static unsafe cl* bkw(cl* a, int aSize)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        *(int*)((nint)a + 16) = 0;
        *(int*)((nint)a + 20) = 0;
        if (aSize < 1)
        {
            aSize = 1;
        }
        bll(a, aSize);
        return a;
    }

    /// <summary>
    /// Frees the buffer and resets the allocated size and the count to 0.
    /// </summary>
    public static unsafe void bkx(cl* a)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u)
        {
            dob(num);
            *(int*)((nint)a + 8) = 0;
        }
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
    }

    /// <summary>
    /// Returns slot i and grows the array on demand: an index at or past the allocated size at 0
    /// triggers bll with i + 1, and an index at or past the count raises the count to i + 1. With
    /// count 3 and i = 5 the count becomes 6, and slots 3 and 4 hold whatever the buffer held.
    /// </summary>
    public static unsafe int* bky(cl* a, int i)
    {
        if (i >= *(int*)a)
        {
            bll(a, i + 1);
        }
        if (i >= *(int*)((nint)a + 4))
        {
            *(int*)((nint)a + 4) = i + 1;
        }
        return (int*)(i * 4 + *(int*)((nint)a + 8));
    }

    /// <summary>
    /// Frees the current buffer, moves in the pending buffer from +20, clears +20 and records aSize
    /// as the allocated size. blb must set the pending buffer before this call, or the array is
    /// left with no buffer.
    /// </summary>
    public static unsafe void bla(ci* a, int aSize)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u)
        {
            dob(num);
            *(int*)((nint)a + 8) = 0;
        }
        *(int*)((nint)a + 8) = *(int*)((nint)a + 20);
        *(int*)((nint)a + 20) = 0;
        *(int*)a = aSize;
    }

    /// <summary>
    /// Sets the pending buffer at +20 that bla will swap in.
    /// </summary>
    public static unsafe void blb(ci* a, int* t)
    {
        *(int*)((nint)a + 20) = (int)t;
    }

    /// <summary>
    /// Same swap as bla: free the old buffer, take the pending one set by bld, then record aSize.
    /// </summary>
    public static unsafe void blc(cj* a, int aSize)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u)
        {
            dob(num);
            *(int*)((nint)a + 8) = 0;
        }
        *(int*)((nint)a + 8) = *(int*)((nint)a + 20);
        *(int*)((nint)a + 20) = 0;
        *(int*)a = aSize;
    }

    public static unsafe void bld(cj* a, sbyte** t)
    {
        *(int*)((nint)a + 20) = (int)t;
    }

    /// <summary>
    /// Same grow-on-access rule as bky: allocate through blh when i reaches the allocated size and
    /// raise the count to i + 1 when needed.
    /// </summary>
    public static unsafe CStringHashTable.HashNode*** blf(cf* a, int i)
    {
        if (i >= *(int*)a)
        {
            blh(a, i + 1);
        }
        if (i >= *(int*)((nint)a + 4))
        {
            *(int*)((nint)a + 4) = i + 1;
        }
        return (CStringHashTable.HashNode***)(i * 4 + *(int*)((nint)a + 8));
    }

    /// <summary>
    /// Frees the buffer at +8 and zeroes it, leaving the size and count untouched.
    /// </summary>
    public static unsafe void bli(cf* a)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u)
        {
            dob(num);
            *(int*)((nint)a + 8) = 0;
        }
    }

    public static unsafe void blm(cl* a)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u)
        {
            dob(num);
            *(int*)((nint)a + 8) = 0;
        }
    }

    /// <summary>
    /// Frees the old buffer, installs the pending buffer set by blp, clears the pending field and
    /// records aSize.
    /// </summary>
    public static unsafe void blo(cf* a, int aSize)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u)
        {
            dob(num);
            *(int*)((nint)a + 8) = 0;
        }
        *(int*)((nint)a + 8) = *(int*)((nint)a + 20);
        *(int*)((nint)a + 20) = 0;
        *(int*)a = aSize;
    }

    public static unsafe void blp(cf* a, CStringHashTable.HashNode*** t)
    {
        *(int*)((nint)a + 20) = (int)t;
    }

    /// <summary>
    /// Stores the pointer at 156 of the array.
    /// </summary>
    public static unsafe void blr(cg* a, CFilenameFilter* t)
    {
        *(int*)((nint)a + 156) = (int)t;
    }

    /// <summary>
    /// Frees the old buffer, installs the pending buffer set by blt, clears the pending field and
    /// records aSize.
    /// </summary>
    public static unsafe void bls(cl* a, int aSize)
    {
        uint num = (uint)(*(int*)((nint)a + 8));
        if (num != 0u)
        {
            dob(num);
            *(int*)((nint)a + 8) = 0;
        }
        *(int*)((nint)a + 8) = *(int*)((nint)a + 20);
        *(int*)((nint)a + 20) = 0;
        *(int*)a = aSize;
    }

    public static unsafe void blt(cl* a, int* t)
    {
        *(int*)((nint)a + 20) = (int)t;
    }

    /// <summary>
    /// Returns cka's result for s.
    /// </summary>
    public static unsafe int blw(HttpReader.CWebDataSource* a, sbyte* s)
    {
        return cka(s);
    }

    public static unsafe int blx(HttpReader.CWebDataSource* a, dtsInputStream* dest)
    {
        return -1;
    }

    public static unsafe int bly(HttpReader.CWebDataSource* a, dtsDataSourceFileInfo* dest)
    {
        return -1;
    }

    /// <summary>
    /// Fills dest through cde, then zeroes its fields at 36 and 32.
    /// </summary>
    public static unsafe void blz(HttpReader.CWebDataSource* a, dtsDataSource* dest)
    {
        cde((DDataSourceBase2*)a, dest);
        *(int*)((nint)dest + 36) = 0;
        *(int*)((nint)dest + 32) = 0;
    }

    public static unsafe void bma(DDataSourceBase* a)
    {
    }

    /// <summary>
    /// Returns the 64-bit value at 1952 of the stream.
    /// </summary>
    public static unsafe long bmc(DFileInputStream* a)
    {
        return *(long*)((nint)a + 1952);
    }

    /// <summary>
    /// Copies the three string sets at 0, 40 and 80 and the int at 136, then returns a for
    /// chaining.
    /// </summary>
    public static unsafe CFilenameFilter* bmd(CFilenameFilter* a, CFilenameFilter* other)
    {
        cku((DStringSet*)a, (DStringSet*)other);
        cku((DStringSet*)((nint)a + 40), (DStringSet*)((nint)other + 40));
        cku((DStringSet*)((nint)a + 80), (DStringSet*)((nint)other + 80));
        *(int*)((nint)a + 136) = *(int*)((nint)other + 136);
        return a;
    }

    /// <summary>
    /// Returns the string pointer kept at 360 in the reader.
    /// </summary>
    public static unsafe sbyte* bmg(HttpReader.CHttpReader* a)
    {
        return (sbyte*)(*(int*)((nint)a + 360));
    }

    /// <summary>
    /// Copies info into the file info embedded at 52; bmk copies the other way.
    /// </summary>
    public static unsafe void bmj(DInputStreamBase* a, dtsFileInfo* info)
    {
        cxb((dtsFileInfo*)((nint)a + 52), info);
    }

    /// <summary>
    /// Copies the embedded file info at 52 out into info.
    /// </summary>
    public static unsafe void bmk(DInputStreamBase* a, dtsFileInfo* info)
    {
        cxb(info, (dtsFileInfo*)((nint)a + 52));
    }

    /// <summary>
    /// Returns 1 when either the field at 24 or the field at 12 is nonzero, and 0 only when both
    /// are zero.
    /// </summary>
    public static unsafe int bml(CAbortChecker* a)
    {
        int num;
        if (*(int*)((nint)a + 24) == 0 && *(int*)((nint)a + 12) == 0)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }
        return num;
    }

    /// <summary>
    /// Passes s and its wcslen length to cit; a null or empty s makes no call.
    /// </summary>
    public static unsafe void bmo(DWString* a, ushort* s)
    {
        if (s != null && *s != 0)
        {
            int num = (int)wcslen(s);
            cit(a, s, num);
        }
    }

    /// <summary>
    /// Finds the last ch in the buffer and turns the byte distance into a character index by
    /// shifting right once, since each unit is 2 bytes. In "a/b/c" with ch '/', the match is 6
    /// bytes in, so 3 is returned; -1 means no match.
    /// </summary>
    public static unsafe int bmr(ATL.k* a, ushort ch)
    {
        ushort* psz = wcsrchr((ushort*)(*(int*)a), ch);
        nint num;
        if (psz == null)
        {
            num = -1;
        }
        else
        {
            num = (nint)psz - *(int*)a >> 1;
        }
        return (int)num;
    }

    /// <summary>
    /// Returns wcsrchr's pointer to the last ch in psz, or null when there is none.
    /// </summary>
    public static unsafe ushort* bms(ushort* psz, ushort ch)
    {
        return wcsrchr(psz, ch);
    }

    /// <summary>
    /// Returns the character pointer stored in the first field.
    /// </summary>
    public static unsafe ushort* bmt(ATL.u* a)
    {
        return (ushort*)(*(int*)a);
    }
}
