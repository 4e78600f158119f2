internal partial class Module {
    /// <summary>
    /// The byte at offset 16 decides whether the buffer pointer at offset 12 is handed to free, and
    /// that flag is cleared once it has been. The pointer is zeroed on every path, so a second call
    /// finds 0 and does nothing, and a buffer whose flag is zero is dropped without reaching free.
    /// </summary>
    public static unsafe void DString_Destroy(DString* pds) {
        uint data_off = (uint)(*(int*)((nint)pds + 12));
        if (data_off != 0u && *(byte*)((nint)pds + 16) != 0) {
            free((void*)data_off);
            *(sbyte*)((nint)pds + 16) = 0;
        }
        *(int*)((nint)pds + 12) = 0;
    }
    /// <summary>
    /// Bit 0 of deleting chooses whether the storage itself is passed to delete after CrawlSpecArray_Clear has run
    /// on it. With bit 0 clear, only CrawlSpecArray_Clear runs and the object's memory stays valid for the caller.
    /// The same pointer is returned in both cases.
    /// </summary>
    public static unsafe void* CrawlSpecArray_DeletingDestructor(CCrawlSpecArray* pSpecSet, uint deleting) {
        CrawlSpecArray_Clear(pSpecSet);
        if ((deleting & 1u) != 0u) {
            delete(pSpecSet);
        }
        return pSpecSet;
    }
    /// <summary>
    /// Writes one console line and returns 1 for every dwReason, so loading never fails from here.
    /// hModule and lpvReserved are not read.
    /// </summary>
    public static unsafe int DllMain(HINSTANCE__* hModule, uint dwReason, void* lpvReserved) {
        System.Console.WriteLine("DllMain is called...");
        return 1;
    }
    /// <summary>
    /// Elements are 372 bytes apart starting at the buffer pointer at offset 8, and the count is at
    /// offset 4. For example, i = 2 gives base + 744. An index outside 0..count-1 returns the base
    /// address, which is element 0, rather than null. So callers cannot tell a bad index from index
    /// 0, and on an empty set the result may be whatever the buffer pointer holds, possibly 0.
    /// </summary>
    public static unsafe HttpReader.CHttpCrawlSpec* CrawlSpecArray_Get(CCrawlSpecArray* pSpecSet, int i) {
        if (i >= 0 && i < *(int*)((nint)pSpecSet + 4)) {
            return (HttpReader.CHttpCrawlSpec*)(i * 372 + *(int*)((nint)pSpecSet + 8));
        }
        return (HttpReader.CHttpCrawlSpec*)(*(int*)((nint)pSpecSet + 8));
    }
    public static unsafe int CrawlSpecArray_GetCount(CCrawlSpecArray* pSpecSet) {
        return *(int*)((nint)pSpecSet + 4);
    }
    /// <summary>
    /// The pointer is narrowed to a 32-bit int before it is stored, as every pointer field in this
    /// module is, so the layout assumes 32-bit addresses.
    /// </summary>
    public static unsafe void CrawlSpecArray_SetDefault(CCrawlSpecArray* pSpecSet, HttpReader.CHttpCrawlSpec* v) {
        *(int*)((nint)pSpecSet + 388) = (int)v;
    }
    /// <summary>
    /// Returns target so that assignments can be chained; the field copying itself is done in HttpCrawlSpec_CopyFrom.
    /// </summary>
    public static unsafe HttpReader.CHttpCrawlSpec* HttpCrawlSpec_Assign(HttpReader.CHttpCrawlSpec* target, HttpReader.CHttpCrawlSpec* other) {
        HttpCrawlSpec_CopyFrom(target, other);
        return target;
    }
    public static unsafe void HttpCrawlSpec_CopyFrom(HttpReader.CHttpCrawlSpec* pSpec, HttpReader.CHttpCrawlSpec* other) {
        // The crawl spec is read as starting with a CHttpConnectSpec layout, so HttpConnectSpec_CopyFrom handles the
        // leading fields first. The crawl-only fields from offset 160 onward are handled after it.
        HttpConnectSpec_CopyFrom((HttpReader.CHttpConnectSpec*)pSpec, (HttpReader.CHttpConnectSpec*)other);
        *(int*)((nint)pSpec + 164) = *(int*)((nint)other + 164);
        // String-set fields go through DStringSet_Assign and string fields through DString_Assign, while plain int fields
        // are assigned directly.
        DStringSet_Assign((DStringSet*)((nint)pSpec + 224), (DStringSet*)((nint)other + 224));
        DStringSet_Assign((DStringSet*)((nint)pSpec + 264), (DStringSet*)((nint)other + 264));
        *(int*)((nint)pSpec + 172) = *(int*)((nint)other + 172);
        *(int*)((nint)pSpec + 168) = *(int*)((nint)other + 168);
        DStringSet_Assign((DStringSet*)((nint)pSpec + 184), (DStringSet*)((nint)other + 184));
        *(int*)((nint)pSpec + 176) = *(int*)((nint)other + 176);
        // The block at offset 304 has the same shape that HttpFormAuthInfo_CopyFrom handles for CHttpFormAuthInfo: two
        // ints, a DString at +8 and a DStringSet at +28. Here that copy is written out inline.
        HttpReader.CHttpCrawlSpec* targetPart;
        HttpReader.CHttpCrawlSpec* otherPart = (HttpReader.CHttpCrawlSpec*)((nint)other + 304);
        targetPart = (HttpReader.CHttpCrawlSpec*)((nint)pSpec + 304);
        *(int*)targetPart = *(int*)otherPart;
        *(int*)((nint)targetPart + 4) = *(int*)((nint)otherPart + 4);
        // The DString at +8 of the embedded block is handed to DString_Assign with the matching source field.
        DString_Assign((DString*)((nint)targetPart + 8), (DString*)((nint)otherPart + 8));
        DStringSet_Assign((DStringSet*)((nint)targetPart + 28), (DStringSet*)((nint)otherPart + 28));
        *(int*)((nint)pSpec + 160) = *(int*)((nint)other + 160);
        *(int*)((nint)pSpec + 180) = *(int*)((nint)other + 180);
    }
    /// <summary>
    /// The DString at 0 goes first. The four ints at 20..32 match the four-int shape HttpTimeoutInfo_Assign copies for
    /// CHttpTimeoutInfo. The auth block at 36 goes through HttpAuthInfo_CopyFrom, the block at 108 follows HttpProxyInfo_CopyFrom's
    /// proxy layout, and a final DString sits at 140.
    /// </summary>
    public static unsafe void HttpConnectSpec_CopyFrom(HttpReader.CHttpConnectSpec* pSpec, HttpReader.CHttpConnectSpec* other) {
        DString_Assign((DString*)pSpec, (DString*)other);
        *(int*)((nint)pSpec + 20) = *(int*)((nint)other + 20);
        *(int*)((nint)pSpec + 20 + 4) = *(int*)((nint)other + 20 + 4);
        *(int*)((nint)pSpec + 20 + 8) = *(int*)((nint)other + 20 + 8);
        *(int*)((nint)pSpec + 20 + 12) = *(int*)((nint)other + 20 + 12);
        // The auth block spans offsets 36 through 107, which is the 72 bytes HttpAuthInfo_CopyFrom touches, so the
        // next block begins at 108.
        HttpAuthInfo_CopyFrom((HttpReader.CHttpAuthInfo*)((nint)pSpec + 36), (HttpReader.CHttpAuthInfo*)((nint)other + 36));
        // Same layout as CHttpProxyInfo in HttpProxyInfo_CopyFrom: ints at 0 and 4, a DString at +8, and an int at
        // +28.
        HttpReader.CHttpConnectSpec* targetPart;
        HttpReader.CHttpConnectSpec* otherPart = (HttpReader.CHttpConnectSpec*)((nint)other + 108);
        targetPart = (HttpReader.CHttpConnectSpec*)((nint)pSpec + 108);
        *(int*)targetPart = *(int*)otherPart;
        *(int*)((nint)targetPart + 4) = *(int*)((nint)otherPart + 4);
        DString_Assign((DString*)((nint)targetPart + 8), (DString*)((nint)otherPart + 8));
        *(int*)((nint)targetPart + 28) = *(int*)((nint)otherPart + 28);
        DString_Assign((DString*)((nint)pSpec + 140), (DString*)((nint)other + 140));
    }
    /// <summary>
    /// Four ints are copied in turn, and timeoutInfo is returned so the call can be used as an
    /// assignment expression.
    /// </summary>
    public static unsafe HttpReader.CHttpTimeoutInfo* HttpTimeoutInfo_Assign(HttpReader.CHttpTimeoutInfo* timeoutInfo, HttpReader.CHttpTimeoutInfo* other) {
        *(int*)timeoutInfo = *(int*)other;
        *(int*)((nint)timeoutInfo + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)timeoutInfo + 8) = *(int*)((nint)other + 8);
        *(int*)((nint)timeoutInfo + 12) = *(int*)((nint)other + 12);
        return timeoutInfo;
    }
    /// <summary>
    /// Three DStrings sit 20 bytes apart at 0, 20 and 40, followed by three single-byte flags at
    /// 60..62 and two ints at 64 and 68.
    /// </summary>
    public static unsafe void HttpAuthInfo_CopyFrom(HttpReader.CHttpAuthInfo* authInfo, HttpReader.CHttpAuthInfo* other) {
        DString_Assign((DString*)authInfo, (DString*)other);
        DString_Assign((DString*)((nint)authInfo + 20), (DString*)((nint)other + 20));
        DString_Assign((DString*)((nint)authInfo + 40), (DString*)((nint)other + 40));
        *(byte*)((nint)authInfo + 60) = *(byte*)((nint)other + 60);
        *(byte*)((nint)authInfo + 61) = *(byte*)((nint)other + 61);
        *(byte*)((nint)authInfo + 62) = *(byte*)((nint)other + 62);
        *(int*)((nint)authInfo + 64) = *(int*)((nint)other + 64);
        *(int*)((nint)authInfo + 68) = *(int*)((nint)other + 68);
    }
    /// <summary>
    /// Plain ints are assigned directly, and only the DString at +8 goes through DString_Assign.
    /// </summary>
    public static unsafe void HttpProxyInfo_CopyFrom(HttpReader.CHttpProxyInfo* proxyInfo, HttpReader.CHttpProxyInfo* other) {
        *(int*)proxyInfo = *(int*)other;
        *(int*)((nint)proxyInfo + 4) = *(int*)((nint)other + 4);
        DString_Assign((DString*)((nint)proxyInfo + 8), (DString*)((nint)other + 8));
        *(int*)((nint)proxyInfo + 28) = *(int*)((nint)other + 28);
    }
    /// <summary>
    /// The DStringSet at +28 is passed to DStringSet_Assign after the DString at +8 has been passed to DString_Assign.
    /// </summary>
    public static unsafe void HttpFormAuthInfo_CopyFrom(CHttpFormAuthInfo* authInfo, CHttpFormAuthInfo* other) {
        *(int*)authInfo = *(int*)other;
        *(int*)((nint)authInfo + 4) = *(int*)((nint)other + 4);
        DString_Assign((DString*)((nint)authInfo + 8), (DString*)((nint)other + 8));
        DStringSet_Assign((DStringSet*)((nint)authInfo + 28), (DStringSet*)((nint)other + 28));
    }
    /// <summary>
    /// The bool is marshalled as U1, so exactly one byte at offset 581 is written.
    /// </summary>
    public static unsafe void DLogger_SetByteAt581(DLogger* logger, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool v) {
        *(bool*)((nint)logger + 581) = v;
    }
    /// <summary>
    /// Reads the character buffer pointer from offset 12, the same slot DString_GetText and DString_GetBuffer return. A
    /// DString with no buffer yields 1, because strIsBlank treats null as blank.
    /// </summary>
    public static unsafe int DString_IsBlank(DString* pds) {
        return strIsBlank((sbyte*)(*(int*)((nint)pds + 12))) ? 1 : 0;
    }
    /// <summary>
    /// The reader pointer is held at offset 2476. When that slot is null the call returns without
    /// touching status.
    /// </summary>
    public static unsafe void WebDataSource_GetDownloadStatus(HttpReader.CWebDataSource* dataSource, HttpReader.DownloadStatus* status) {
        HttpReader.CHttpReader* reader = (HttpReader.CHttpReader*)(*(int*)((nint)dataSource + 2476));
        if (reader != null) {
            // Passes the block at offset 200 of the reader, together with status, to DownloadStatusTS_Get.
            DownloadStatusTS_Get((HttpReader.DownloadStatusTS*)((nint)reader + 200), status);
        }
    }
    /// <summary>
    /// Returns the reader pointer stored at offset 764 of the spider; Spider_SetConnectSpec reads the same slot.
    /// </summary>
    public static unsafe HttpReader.CHttpReader* Spider_GetReader(HttpReader.CSpider* pSpider) {
        return (HttpReader.CHttpReader*)(*(int*)((nint)pSpider + 764));
    }
    public static unsafe HttpReader.CHttpReader* HttpReaderPtr_ToPointer(CHttpReaderPtr* p) {
        return (HttpReader.CHttpReader*)(*(int*)p);
    }
    /// <summary>
    /// The critical section is recorded in the guard before it is entered, so that DCriticalSectionLock_Destroy later leaves
    /// exactly the section this call entered. Each DCriticalSectionLock_Construct must be matched by one DCriticalSectionLock_Destroy on the same
    /// guard.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe DCriticalSection.Lock* DCriticalSectionLock_Construct(DCriticalSection.Lock* guard, DCriticalSection* cs) {
        *(int*)guard = (int)cs;
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)cs);
        return guard;
    }
    /// <summary>
    /// Leaves whichever section DCriticalSectionLock_Construct stored in the guard's first field. Calling it without a prior
    /// DCriticalSectionLock_Construct would pass an arbitrary pointer to LeaveCriticalSection.
    /// </summary>
    public static unsafe void DCriticalSectionLock_Destroy(DCriticalSection.Lock* guard) {
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(*(int*)guard));
    }
    /// <summary>
    /// The two DStrings at 0 and 48 go through DString_Assign. The remaining fields are ints, except offset
    /// 32, which is copied as one 64-bit value, and the byte at 72.
    /// </summary>
    public static unsafe void DownloadStatus_CopyFrom(HttpReader.DownloadStatus* target, HttpReader.DownloadStatus* other) {
        DString_Assign((DString*)target, (DString*)other);
        *(int*)((nint)target + 20) = *(int*)((nint)other + 20);
        *(int*)((nint)target + 24) = *(int*)((nint)other + 24);
        *(long*)((nint)target + 32) = *(long*)((nint)other + 32);
        *(int*)((nint)target + 44) = *(int*)((nint)other + 44);
        *(int*)((nint)target + 40) = *(int*)((nint)other + 40);
        *(int*)((nint)target + 68) = *(int*)((nint)other + 68);
        DString_Assign((DString*)((nint)target + 48), (DString*)((nint)other + 48));
        *(sbyte*)((nint)target + 72) = *(sbyte*)((nint)other + 72);
        *(int*)((nint)target + 76) = *(int*)((nint)other + 76);
    }
    /// <summary>
    /// Resets only the numeric fields and the byte at 72 to zero. The DStrings at offsets 0 and 48
    /// keep their current text.
    /// </summary>
    public static unsafe void DownloadStatus_Clear(HttpReader.DownloadStatus* download_status) {
        *(int*)((nint)download_status + 20) = 0;
        *(int*)((nint)download_status + 24) = 0;
        *(long*)((nint)download_status + 32) = 0L;
        *(int*)((nint)download_status + 40) = 0;
        *(int*)((nint)download_status + 44) = 0;
        *(int*)((nint)download_status + 68) = 0;
        *(sbyte*)((nint)download_status + 72) = 0;
        *(int*)((nint)download_status + 76) = 0;
    }
    /// <summary>
    /// Appends a copy of v and returns its index. With a count of 3, for example, CrawlSpecArray_Grow is asked for
    /// 4, the copy goes to base + 3*372 = base + 1116, the count becomes 4, and 3 is returned. The
    /// slot address is computed after CrawlSpecArray_Grow returns, so it uses whatever buffer pointer is at offset
    /// 8 at that point.
    /// </summary>
    public static unsafe int CrawlSpecArray_Append(CCrawlSpecArray* pSet, HttpReader.CHttpCrawlSpec* v) {
        CrawlSpecArray_Grow(pSet, *(int*)((nint)pSet + 4) + 1);
        HttpCrawlSpec_CopyFrom((HttpReader.CHttpCrawlSpec*)(*(int*)((nint)pSet + 4) * 372 + *(int*)((nint)pSet + 8)), v);
        int count = *(int*)((nint)pSet + 4);
        int result = count;
        *(int*)((nint)pSet + 4) = count + 1;
        return result;
    }
    /// <summary>
    /// Places a null-terminated UTF-16 copy on the native heap (malloc zeroes it, so the terminator is
    /// there), and its address is stored in 32 bits. A null string stores 0. Memory allocated here
    /// must be released through ConvertedDotNetString_Destroy, which calls free.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CConvertedDotNetString* ConvertedDotNetString_Construct(CConvertedDotNetString* converted, string str) {
        if (str != null) {
            nint ptrToStringUni = (nint)malloc((uint)(str.Length * 2 + 2));
            str.CopyTo(new System.Span<char>((void*)ptrToStringUni, str.Length));
            System.IntPtr handle = ptrToStringUni;
            *(int*)converted = (int)handle.ToPointer();
        }
        else {
            *(int*)converted = 0;
        }
        return converted;
    }
    /// <summary>
    /// Frees the pointer stored by ConvertedDotNetString_Construct and then zeroes the slot. A repeated call, or a call on a
    /// null conversion, therefore does nothing.
    /// </summary>
    public static unsafe void ConvertedDotNetString_Destroy(CConvertedDotNetString* converted) {
        uint data_off = (uint)(*(int*)converted);
        if (data_off != 0u) {
            nint handle;
            handle = default(nint);
            handle = new System.IntPtr(data_off);
            free((void*)handle);
        }
        *(int*)converted = 0;
    }
    /// <summary>
    /// A null text is treated as length 0. Otherwise the length comes from wcslen, and the work is
    /// done by the three-argument overload.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool DString_SetFromUnicode(DString* ds, ushort* text) {
        int nLen;
        if (text != null) {
            nLen = (int)wcslen(text);
        }
        else {
            nLen = 0;
        }
        return DString_SetUnicodeChars(ds, text, nLen);
    }
    /// <summary>
    /// A negative len means the text is null-terminated, and its length is measured with wcslen.
    /// The result is true only if no UTF-16 unit exceeds 127, and a length of 0 gives true. For
    /// example, "né" returns false at é, whose code is 233.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool strIsLowChars(ushort* s, int len) {
        if (len < 0) {
            len = (int)wcslen(s);
        }
        int i = 0;
        if (0 < len) {
            do {
                if (*s > 127u) {
                    return false;
                }
                s = (ushort*)((nint)s + 2);
                i = i + 1;
            } while (i < len);
        }
        return true;
    }
    /// <summary>
    /// Null-safe length: a null pointer gives 0 instead of being passed to wcslen.
    /// </summary>
    public static unsafe int swcslen(ushort* s) {
        if (s != null) {
            return (int)wcslen(s);
        }
        else {
            return 0;
        }
    }
    /// <summary>
    /// Returns the buffer stored by ConvertedDotNetString_Construct. It is null for a null source string and after ConvertedDotNetString_Destroy has run.
    /// </summary>
    public static unsafe ushort* ConvertedDotNetString_GetText(CConvertedDotNetString* converted) {
        return (ushort*)(*(int*)converted);
    }
    /// <summary>
    /// Zeroes the four ints in place and returns the object; HttpTimeoutInfo_Clear performs the same reset without
    /// returning it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe HttpReader.CHttpTimeoutInfo* HttpTimeoutInfo_Construct(HttpReader.CHttpTimeoutInfo* timeoutInfo) {
        *(int*)timeoutInfo = 0;
        *(int*)((nint)timeoutInfo + 4) = 0;
        *(int*)((nint)timeoutInfo + 8) = 0;
        *(int*)((nint)timeoutInfo + 12) = 0;
        return timeoutInfo;
    }
    public static unsafe void HttpTimeoutInfo_Clear(HttpReader.CHttpTimeoutInfo* timeoutInfo) {
        *(int*)timeoutInfo = 0;
        *(int*)((nint)timeoutInfo + 4) = 0;
        *(int*)((nint)timeoutInfo + 8) = 0;
        *(int*)((nint)timeoutInfo + 12) = 0;
    }
    /// <summary>
    /// WebDataSource_StartCrawlThread runs only while the byte at offset 3840 is zero, the same byte that WebDataSource_IsCrawling reports.
    /// </summary>
    public static unsafe void WebDataSource_StartCrawl(HttpReader.CWebDataSource* dataSource) {
        if (*(byte*)((nint)dataSource + 3840) == 0) {
            WebDataSource_StartCrawlThread(dataSource);
        }
    }
    /// <summary>
    /// The spider is embedded in the data source at offset 1712, so it is that address, not a
    /// separate pointer, that is passed to Spider_SetReader.
    /// </summary>
    public static unsafe void WebDataSource_SetReader(HttpReader.CWebDataSource* dataSource, HttpReader.CHttpReader* aReader) {
        Spider_SetReader((HttpReader.CSpider*)((nint)dataSource + 1712), aReader);
    }
    /// <summary>
    /// Returns 1 when the pointer slot at offset 0 is zero. The flag at offset 4 that HttpReaderPtr_Construct sets is
    /// not consulted.
    /// </summary>
    public static unsafe int HttpReaderPtr_IsNull(CHttpReaderPtr* holder) {
        return *(int*)holder == 0 ? 1 : 0;
    }
    public static unsafe void HttpReader_SetAbortChecker(HttpReader.CHttpReader* reader, CAbortChecker* aChecker) {
        *(int*)((nint)reader + 604) = (int)aChecker;
    }
    public static unsafe void HttpReader_SetStatusReporter(HttpReader.CHttpReader* reader, HttpReader.CHttpReaderStatusReporter* pReporter) {
        *(int*)((nint)reader + 600) = (int)pReporter;
    }
    /// <summary>
    /// Reads the same pointer slot at offset 0 that HttpReaderPtr_Get and HttpReaderPtr_IsNull use.
    /// </summary>
    public static unsafe HttpReader.CHttpReader* HttpReaderPtr_Deref(CHttpReaderPtr* holder) {
        return (HttpReader.CHttpReader*)(*(int*)holder);
    }
    /// <summary>
    /// Uses the same append steps as CrawlSpecArray_Append on the list embedded at offset 3448: grow to count + 1,
    /// fill the slot at base + count*372, then increment the count. No index is returned.
    /// </summary>
    public static unsafe void WebDataSource_AddCrawlSpec(HttpReader.CWebDataSource* dataSource, HttpReader.CHttpCrawlSpec* item) {
        HttpReader.CWebDataSource* specs = (HttpReader.CWebDataSource*)((nint)dataSource + 3448);
        CrawlSpecArray_Grow((CCrawlSpecArray*)specs, *(int*)((nint)specs + 4) + 1);
        HttpCrawlSpec_CopyFrom((HttpReader.CHttpCrawlSpec*)(*(int*)((nint)specs + 4) * 372 + *(int*)((nint)specs + 8)), item);
        *(int*)((nint)specs + 4) = *(int*)((nint)specs + 4) + 1;
    }
    public static unsafe void UiStringFromUtf8_Destroy(CUiStringFromUtf8* str) {
        DWString_Destroy((DWString*)str);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool strIsLowChars(sbyte* s, int len) {
        int i;
        sbyte* p;
        int count = len;
        p = s;
        if (len < 0) {
            count = (int)strlen(s);
        }
        i = 0;
        bool result = true;
        if (0 < count) {
            do {
                if (*(byte*)p > 127u) {
                    result = false;
                    break;
                }
                p = (sbyte*)((nint)p + 1);
                i = i + 1;
            } while (i < count);
        }
        return result;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool strIsLowChars(byte* s, int len) {
        if (len < 0) {
            len = (int)strlen((sbyte*)s);
        }
        int i = 0;
        if (0 < len) {
            do {
                if (*s > 127u) {
                    return false;
                }
                s = (byte*)((nint)s + 1);
                i = i + 1;
            } while (i < len);
        }
        return true;
    }
    /// <summary>
    /// Returns the wide buffer pointer held in the first field.
    /// </summary>
    public static unsafe ushort* UiStringFromUtf8_GetText(CUiStringFromUtf8* str) {
        return (ushort*)(*(int*)str);
    }
    /// <summary>
    /// Offset 12 holds the character buffer pointer of a DString; offset 4 holds its length, which
    /// DString_Append reads.
    /// </summary>
    public static unsafe sbyte* DString_GetText(DString* ds) {
        return (sbyte*)(*(int*)((nint)ds + 12));
    }
    public static unsafe sbyte* DStringProperty_GetText(DStringProperty* property) {
        return (sbyte*)(*(int*)((nint)property + 12));
    }
    /// <summary>
    /// Null and empty strings count as blank. Otherwise every character must be a space or in the
    /// range 9..13. A first character above 32, or a negative one (a byte of 128 or more), returns
    /// false at once. For example, " \t\n" gives true, and " a" gives false when it reaches 'a'.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool strIsBlank(sbyte* p) {
        if (p != null) {
            sbyte b = *p;
            if (b != 0) {
                if (b <= 32 && b >= 0) {
                    while (true) {
                        sbyte c = b;
                        if (c > 32) {
                            return false;
                        }
                        bool isWhitespace = true;
                        if (c != 32) {
                            if (c < 9 || c > 13) {
                                isWhitespace = false;
                            }
                        }
                        if (!isWhitespace) {
                            return false;
                        }
                        p = (sbyte*)((nint)p + 1);
                        b = *p;
                        if (b == 0) {
                            return true;
                        }
                    }
                }
                else {
                    return false;
                }
            }
        }
        return true;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static bool _IsSpace(sbyte c) {
        if (c > 32) {
            return false;
        }
        bool isWhitespace = true;
        if (c != 32) {
            if (c < 9 || c > 13) {
                isWhitespace = false;
            }
        }
        return isWhitespace;
    }
    /// <summary>
    /// The string pointer is set 16 bytes past the start of the CStringData header. For example, a
    /// header at 0x1000 gives characters at 0x1010, and CSimpleStringT_GetData subtracts 16 to get the header back.
    /// </summary>
    public static unsafe void CSimpleStringT_Attach(ATL.CSimpleStringT* str, ATL.CStringData* pData) {
        *(int*)str = (int)((nint)pData + 16);
    }
    /// <summary>
    /// The character data begins right after the 16-byte header.
    /// </summary>
    public static unsafe void* CStringData_data(ATL.CStringData* data) {
        return (void*)((nint)data + 16);
    }
    /// <summary>
    /// Inverse of CSimpleStringT_Attach: steps back 16 bytes from the character pointer to reach the header.
    /// </summary>
    public static unsafe ATL.CStringData* CSimpleStringT_GetData(ATL.CSimpleStringT* str) {
        return (ATL.CStringData*)(*(int*)str - 16);
    }
    /// <summary>
    /// True once the byte at offset 3840 is non-zero; WebDataSource_StartCrawl skips WebDataSource_StartCrawlThread in that case.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool WebDataSource_IsCrawling(HttpReader.CWebDataSource* dataSource) {
        return *(byte*)((nint)dataSource + 3840) != 0;
    }
    public static unsafe sbyte* DString_GetBuffer(DString* ds) {
        return (sbyte*)(*(int*)((nint)ds + 12));
    }
    /// <summary>
    /// Passes the length from offset 4 rather than a strlen result, so embedded zero bytes within
    /// that length are included. For example, a DString of length 5 holding "ab\0cd" passes all 5
    /// bytes.
    /// </summary>
    public static unsafe DString* DString_Append(DString* pds, DString* ds) {
        DString_AppendBytes(pds, (sbyte*)(*(int*)((nint)ds + 12)), *(int*)((nint)ds + 4));
        return pds;
    }
    /// <summary>
    /// The uint length is cast to int, so values above int.MaxValue arrive at the int overload as
    /// negative numbers.
    /// </summary>
    public static unsafe void DString_AppendBytes(DString* pds, sbyte* source, uint bytes) {
        DString_AppendBytes(pds, source, (int)bytes);
    }
    /// <summary>
    /// A null s leaves pds unchanged; pds is returned either way for chaining.
    /// </summary>
    public static unsafe DString* DString_Append(DString* pds, sbyte* s) {
        if (s != null) {
            uint nLen = strlen(s);
            DString_AppendBytes(pds, s, (int)nLen);
        }
        return pds;
    }
    /// <summary>
    /// Same as DString_Append with a C string but returns nothing; a null s has no effect.
    /// </summary>
    public static unsafe void DString_AppendText(DString* pds, sbyte* s) {
        if (s != null) {
            uint nLen = strlen(s);
            DString_AppendBytes(pds, s, (int)nLen);
        }
    }
    /// <summary>
    /// Records errorCode against url in the hash table embedded at offset 212 of the cache, via
    /// StringHashTable_SetValue.
    /// </summary>
    public static unsafe void WebCache_RecordError(HttpReader.CWebCache* cache, sbyte* url, int errorCode) {
        StringHashTable_SetValue((CStringHashTable*)((nint)cache + 212), url, errorCode);
    }
    /// <summary>
    /// Bit 0 of deleting decides whether delete frees the object after File_Destroy has run.
    /// </summary>
    public static unsafe void* File_DeletingDestructor(CFile* pFile, uint deleting) {
        File_Destroy(pFile);
        if ((deleting & 1u) != 0u) {
            delete(pFile);
        }
        return pFile;
    }
    /// <summary>
    /// The DFile is embedded at offset 8 of the CFile and is passed to CloseAndCleanup.
    /// </summary>
    public static unsafe void File_Destroy(CFile* file) {
        CloseAndCleanup((DFile*)((nint)file + 8));
    }
    /// <summary>
    /// WebCache_Clear runs first, and delete follows only when bit 0 of deleting is set.
    /// </summary>
    public static unsafe void* WebCache_DeletingDestructor(HttpReader.CWebCache* cache, uint deleting) {
        WebCache_Clear(cache);
        if ((deleting & 1u) != 0u) {
            delete(cache);
        }
        return cache;
    }
    /// <summary>
    /// Follows the reader pointer at spider offset 764, the slot Spider_GetReader returns, to the connect spec
    /// at offset 440 of that reader, and hands it to HttpConnectSpec_CopyFrom with spec.
    /// </summary>
    public static unsafe void Spider_SetConnectSpec(HttpReader.CSpider* spider, HttpReader.CHttpConnectSpec* spec) {
        HttpConnectSpec_CopyFrom((HttpReader.CHttpConnectSpec*)(*(int*)((nint)spider + 764) + 440), spec);
    }
    /// <summary>
    /// Skips spaces (32) and tabs (9) only, not the other whitespace that strIsBlank accepts. The
    /// result points at the first other character or at the terminator. For example, "  \tabc"
    /// yields a pointer to 'a'. A null p is returned as null.
    /// </summary>
    public static unsafe sbyte* SkipSpacesAndTabs(sbyte* p) {
        if (p != null) {
            do {
                sbyte b = *p;
                if (b == 0) {
                    break;
                }
                if (b != 32) {
                    if (b != 9) {
                        break;
                    }
                }
                p = (sbyte*)((nint)p + 1);
            } while (p != null);
        }
        return p;
    }
    /// <summary>
    /// True exactly when DFilename_IsUrl returns 0 for psz.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool HasNoUrlScheme(sbyte* psz) {
        return DFilename_IsUrl(psz) == 0;
    }
    /// <summary>
    /// Delegates to the filter embedded at offset 772, which receives url and the why string.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool Spider_IsUrlAllowed(HttpReader.CSpider* spider, sbyte* url, DString* why) {
        return WebFilter_IsUrlAllowed((HttpReader.CWebFilter*)((nint)spider + 772), url, why);
    }
    /// <summary>
    /// Increments the int at offset 328 by one on each call.
    /// </summary>
    public static unsafe void Spider_CountPage(HttpReader.CSpider* spider, sbyte* url) {
        *(int*)((nint)spider + 328) = *(int*)((nint)spider + 328) + 1;
    }
    public static unsafe void WebDataSource_RequestStop(HttpReader.CWebDataSource* dataSource) {
        *(int*)((nint)dataSource + 3432) = 1;
    }
    /// <summary>
    /// tempName is stored in the DString at offset 2020 before DFileInputStream_Open is called, and DFileInputStream_Open's result is
    /// returned unchanged.
    /// </summary>
    public static unsafe int SpiderFile_Open(CSpiderFile* file, sbyte* tempName) {
        DString_Assign((DString*)((nint)file + 2020), tempName);
        return DFileInputStream_Open((DFileInputStream*)file, tempName);
    }
    /// <summary>
    /// Stores s in the DString at offset 2000, whose buffer pointer sits at 2012, the value SpiderFile_FillInputStream
    /// reads.
    /// </summary>
    public static unsafe void SpiderFile_SetDocName(CSpiderFile* file, sbyte* s) {
        DString_Assign((DString*)((nint)file + 2000), s);
    }
    /// <summary>
    /// FillInputStream fills dest first. The text set through SpiderFile_SetDocName is then read from 2012, which is
    /// the buffer pointer of the DString at 2000, and it replaces dest's first field only if it is
    /// not blank. Because this runs after FillInputStream, that non-blank text wins over whatever it
    /// wrote there.
    /// </summary>
    public static unsafe void SpiderFile_FillInputStream(CSpiderFile* file, dtsInputStream* dest) {
        FillInputStream((DInputStreamBase*)file, dest);
        int title = *(int*)((nint)file + 2012);
        if (!strIsBlank((sbyte*)title)) {
            *(int*)dest = title;
        }
    }
    /// <summary>
    /// Returns 1 when either WebCache_GetPageCount or WebCache_GetTotalBytes exceeds its limit plus one, with the limits at 3852 and
    /// 3856. For example, with 10 at 3852, a WebCache_GetPageCount of 11 still passes and a WebCache_GetPageCount of 12 gives 1.
    /// </summary>
    public static unsafe int WebDataSource_IsCacheFull(HttpReader.CWebDataSource* dataSource) {
        int result;
        HttpReader.CWebDataSource* cache = (HttpReader.CWebDataSource*)((nint)dataSource + 400);
        if (WebCache_GetPageCount((HttpReader.CWebCache*)cache) <= *(int*)((nint)dataSource + 3852) + 1 && WebCache_GetTotalBytes((HttpReader.CWebCache*)cache) <= *(int*)((nint)dataSource + 3856) + 1) {
            result = 0;
        }
        else {
            result = 1;
        }
        return result;
    }
    public static unsafe void WebDataSource_EmptyHook(HttpReader.CWebDataSource* dataSource) {
    }
    /// <summary>
    /// After this sets the limit at 3852 to -1, WebDataSource_IsCacheFull returns 1 whenever WebCache_GetPageCount is above 0.
    /// </summary>
    public static unsafe int WebDataSource_ForceCacheFull(HttpReader.CWebDataSource* dataSource) {
        *(int*)((nint)dataSource + 3852) = -1;
        return 0;
    }
    /// <summary>
    /// The upper bound here comes from offset 12, not offset 4 as in the other index checks in this
    /// module.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool ChunkedHashNodePtrArray_IsValidIndex(CChunkedHashNodePtrArray* array, int i) {
        bool result;
        if (i >= 0 && i < *(int*)((nint)array + 12)) {
            result = true;
        }
        else {
            result = false;
        }
        return result;
    }
    /// <summary>
    /// Slots are 4-byte pointers starting at the buffer at offset 8. An index outside the count at
    /// offset 4 returns the first slot.
    /// </summary>
    public static unsafe CStringHashTable.HashNode*** HashNodePtrPtrArray_Get(CHashNodePtrPtrArray* table, int i) {
        if (i >= 0 && i < *(int*)((nint)table + 4)) {
            return (CStringHashTable.HashNode***)(i * 4 + *(int*)((nint)table + 8));
        }
        return (CStringHashTable.HashNode***)(*(int*)((nint)table + 8));
    }
    /// <summary>
    /// Has no lower bound check. An index at or beyond the count returns the address of the table's
    /// own field at offset 12, not a slot in the buffer.
    /// </summary>
    public static unsafe CStringHashTable.HashNode*** HashNodePtrPtrArray_GetAtOrDefault(CHashNodePtrPtrArray* table, int i) {
        if (i < *(int*)((nint)table + 4)) {
            return (CStringHashTable.HashNode***)(i * 4 + *(int*)((nint)table + 8));
        }
        return (CStringHashTable.HashNode***)((nint)table + 12);
    }
    public static unsafe int HashNodePtrPtrArray_GetCount(CHashNodePtrPtrArray* table) {
        return *(int*)((nint)table + 4);
    }
    /// <summary>
    /// Elements are 144 bytes apart, matching the fields FilenameFilter_Assign copies up to offset 140 plus 4. An
    /// index out of range returns the first element.
    /// </summary>
    public static unsafe CFilenameFilter* FilenameFilterArray_Get(CFilenameFilterArray* filters, int i) {
        if (i >= 0 && i < *(int*)((nint)filters + 4)) {
            return (CFilenameFilter*)(i * 144 + *(int*)((nint)filters + 8));
        }
        return (CFilenameFilter*)(*(int*)((nint)filters + 8));
    }
    public static unsafe int FilenameFilterArray_GetCount(CFilenameFilterArray* filters) {
        return *(int*)((nint)filters + 4);
    }
    /// <summary>
    /// The int at offset 4 is 1 when p is non-null and 0 otherwise, and it is set together with the
    /// pointer at offset 0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CHttpReaderPtr* HttpReaderPtr_Construct(CHttpReaderPtr* holder, HttpReader.CHttpReader* p) {
        *(int*)holder = (int)p;
        nint flagAddress = (nint)holder + 4;
        int flag;
        if ((nint)p == 0) {
            flag = 0;
        }
        else {
            flag = 1;
        }
        *(int*)flagAddress = flag;
        return holder;
    }
    public static unsafe HttpReader.CHttpReader* HttpReaderPtr_Get(CHttpReaderPtr* holder) {
        return (HttpReader.CHttpReader*)(*(int*)holder);
    }
    /// <summary>
    /// Clears both the flag and the pointer without releasing the object that was pointed to.
    /// </summary>
    public static unsafe void HttpReaderPtr_Release(CHttpReaderPtr* holder) {
        *(int*)((nint)holder + 4) = 0;
        *(int*)holder = 0;
    }
    /// <summary>
    /// Frees the buffer at offset 8 through free and zeroes that pointer. The ints at offsets 0 and
    /// 4 keep their values.
    /// </summary>
    public static unsafe void IntArray_Destroy(CIntArray* array) {
        uint data_off = (uint)(*(int*)((nint)array + 8));
        if (data_off != 0u) {
            free((void*)data_off);
            *(int*)((nint)array + 8) = 0;
        }
    }
    public static unsafe void ConstCharPtrArray_Destroy(CConstCharPtrArray* array) {
        uint data_off = (uint)(*(int*)((nint)array + 8));
        if (data_off != 0u) {
            free((void*)data_off);
            *(int*)((nint)array + 8) = 0;
        }
    }
    /// <summary>
    /// Sizes below 2 are raised to 2, and a capacity at offset 4 that is already large enough
    /// returns true at once. Otherwise the needed block count is ceil(newSize / fixed_size) minus
    /// the blocks already held at offset 20. For example, with fixed_size 8, newSize 20 and 1 block
    /// held, that is 3 - 1 = 2. After ChunkedHashNodePtrArray_AddBlocks succeeds, the result is true only if the capacity now
    /// covers newSize.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool ChunkedHashNodePtrArray_Reserve(CChunkedHashNodePtrArray* array, int newSize) {
        if (newSize < 2) {
            newSize = 2;
        }
        if (newSize <= *(int*)((nint)array + 4)) {
            return true;
        }
        int fixed_size = *(int*)((nint)array + 8);
        int nelts = (newSize + fixed_size - 1) / fixed_size - *(int*)((nint)array + 20);
        if (!ChunkedHashNodePtrArray_AddBlocks(array, nelts)) {
            return false;
        }
        int source;
        if (newSize > *(int*)((nint)array + 4)) {
            source = 0;
        }
        else {
            source = 1;
        }
        return source != 0;
    }
    /// <summary>
    /// Zeroes the fields at 0, 4, 8, 16 and 20 but not 12. The size is raised to at least 1, and
    /// HashNodePtrPtrArray_Grow then allocates.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CHashNodePtrPtrArray* HashNodePtrPtrArray_Construct(CHashNodePtrPtrArray* array, int aSize) {
        *(int*)array = 0;
        *(int*)((nint)array + 4) = 0;
        *(int*)((nint)array + 8) = 0;
        *(int*)((nint)array + 16) = 0;
        *(int*)((nint)array + 20) = 0;
        if (aSize < 1) {
            aSize = 1;
        }
        HashNodePtrPtrArray_Grow(array, aSize);
        return array;
    }
    /// <summary>
    /// Releases the buffer and resets the ints at 0 and 4 to zero, leaving the array empty but
    /// reusable.
    /// </summary>
    public static unsafe void HashNodePtrPtrArray_FreeAndReset(CHashNodePtrPtrArray* array) {
        uint data_off = (uint)(*(int*)((nint)array + 8));
        if (data_off != 0u) {
            free((void*)data_off);
            *(int*)((nint)array + 8) = 0;
        }
        *(int*)array = 0;
        *(int*)((nint)array + 4) = 0;
    }
    /// <summary>
    /// Same setup as HashNodePtrPtrArray_Construct for this array type: zero the header, clamp the size to at least 1, then
    /// allocate with WebCacheItemPtrArray_Grow.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CWebCacheItemPtrArray* WebCacheItemPtrArray_Construct(CWebCacheItemPtrArray* array, int aSize) {
        *(int*)array = 0;
        *(int*)((nint)array + 4) = 0;
        *(int*)((nint)array + 8) = 0;
        *(int*)((nint)array + 16) = 0;
        *(int*)((nint)array + 20) = 0;
        if (aSize < 1) {
            aSize = 1;
        }
        WebCacheItemPtrArray_Grow(array, aSize);
        return array;
    }
    public static unsafe void WebCacheItemPtrArray_FreeAndReset(CWebCacheItemPtrArray* array) {
        uint data_off = (uint)(*(int*)((nint)array + 8));
        if (data_off != 0u) {
            free((void*)data_off);
            *(int*)((nint)array + 8) = 0;
        }
        *(int*)array = 0;
        *(int*)((nint)array + 4) = 0;
    }
    /// <summary>
    /// Grows on demand. An index at or beyond the value at offset 0 triggers WebCacheItemPtrArray_Grow(i + 1), and the
    /// used count at offset 4 is raised to i + 1 if needed. For example, writing index 5 when the
    /// count is 3 leaves the count at 6.
    /// </summary>
    public static unsafe int* WebCacheItemPtrArray_At(CWebCacheItemPtrArray* array, int i) {
        if (i >= *(int*)array) {
            WebCacheItemPtrArray_Grow(array, i + 1);
        }
        if (i >= *(int*)((nint)array + 4)) {
            *(int*)((nint)array + 4) = i + 1;
        }
        return (int*)(i * 4 + *(int*)((nint)array + 8));
    }
    /// <summary>
    /// Frees the current buffer, then adopts the pointer staged at offset 20 by IntArray_StageBuffer as the new
    /// buffer, clearing offset 20 and setting offset 0 to aSize. IntArray_StageBuffer must run first; otherwise
    /// offset 20 holds 0 and the array is left with no buffer.
    /// </summary>
    public static unsafe void IntArray_AdoptStaged(CIntArray* array, int aSize) {
        uint data_off = (uint)(*(int*)((nint)array + 8));
        if (data_off != 0u) {
            free((void*)data_off);
            *(int*)((nint)array + 8) = 0;
        }
        *(int*)((nint)array + 8) = *(int*)((nint)array + 20);
        *(int*)((nint)array + 20) = 0;
        *(int*)array = aSize;
    }
    public static unsafe void IntArray_StageBuffer(CIntArray* array, int* t) {
        *(int*)((nint)array + 20) = (int)t;
    }
    /// <summary>
    /// Same adopt-and-swap as IntArray_AdoptStaged: the pointer staged at offset 20 by ConstCharPtrArray_StageBuffer replaces the freed
    /// buffer, and offset 0 becomes aSize.
    /// </summary>
    public static unsafe void ConstCharPtrArray_AdoptStaged(CConstCharPtrArray* array, int aSize) {
        uint data_off = (uint)(*(int*)((nint)array + 8));
        if (data_off != 0u) {
            free((void*)data_off);
            *(int*)((nint)array + 8) = 0;
        }
        *(int*)((nint)array + 8) = *(int*)((nint)array + 20);
        *(int*)((nint)array + 20) = 0;
        *(int*)array = aSize;
    }
    public static unsafe void ConstCharPtrArray_StageBuffer(CConstCharPtrArray* array, sbyte** t) {
        *(int*)((nint)array + 20) = (int)t;
    }
    /// <summary>
    /// Same on-demand growth as WebCacheItemPtrArray_At, but it allocates through HashNodePtrPtrArray_Grow and returns pointer-sized slots.
    /// </summary>
    public static unsafe CStringHashTable.HashNode*** HashNodePtrPtrArray_At(CHashNodePtrPtrArray* array, int i) {
        if (i >= *(int*)array) {
            HashNodePtrPtrArray_Grow(array, i + 1);
        }
        if (i >= *(int*)((nint)array + 4)) {
            *(int*)((nint)array + 4) = i + 1;
        }
        return (CStringHashTable.HashNode***)(i * 4 + *(int*)((nint)array + 8));
    }
    public static unsafe void HashNodePtrPtrArray_Destroy(CHashNodePtrPtrArray* array) {
        uint data_off = (uint)(*(int*)((nint)array + 8));
        if (data_off != 0u) {
            free((void*)data_off);
            *(int*)((nint)array + 8) = 0;
        }
    }
    public static unsafe void WebCacheItemPtrArray_Destroy(CWebCacheItemPtrArray* array) {
        uint data_off = (uint)(*(int*)((nint)array + 8));
        if (data_off != 0u) {
            free((void*)data_off);
            *(int*)((nint)array + 8) = 0;
        }
    }
    /// <summary>
    /// Adopts the pointer that HashNodePtrPtrArray_StageBuffer staged at offset 20 as the new buffer after freeing the old one,
    /// and sets offset 0 to aSize.
    /// </summary>
    public static unsafe void HashNodePtrPtrArray_AdoptStaged(CHashNodePtrPtrArray* array, int aSize) {
        uint data_off = (uint)(*(int*)((nint)array + 8));
        if (data_off != 0u) {
            free((void*)data_off);
            *(int*)((nint)array + 8) = 0;
        }
        *(int*)((nint)array + 8) = *(int*)((nint)array + 20);
        *(int*)((nint)array + 20) = 0;
        *(int*)array = aSize;
    }
    public static unsafe void HashNodePtrPtrArray_StageBuffer(CHashNodePtrPtrArray* array, CStringHashTable.HashNode*** t) {
        *(int*)((nint)array + 20) = (int)t;
    }
    /// <summary>
    /// Unlike the other staging setters, which write offset 20, this one stores at offset 160.
    /// </summary>
    public static unsafe void FilenameFilterArray_SetDefault(CFilenameFilterArray* filters, CFilenameFilter* t) {
        *(int*)((nint)filters + 160) = (int)t;
    }
    /// <summary>
    /// Adopts the pointer that WebCacheItemPtrArray_StageBuffer staged at offset 20, after freeing the old buffer, and records
    /// aSize at offset 0.
    /// </summary>
    public static unsafe void WebCacheItemPtrArray_AdoptStaged(CWebCacheItemPtrArray* array, int aSize) {
        uint data_off = (uint)(*(int*)((nint)array + 8));
        if (data_off != 0u) {
            free((void*)data_off);
            *(int*)((nint)array + 8) = 0;
        }
        *(int*)((nint)array + 8) = *(int*)((nint)array + 20);
        *(int*)((nint)array + 20) = 0;
        *(int*)array = aSize;
    }
    public static unsafe void WebCacheItemPtrArray_StageBuffer(CWebCacheItemPtrArray* array, int* t) {
        *(int*)((nint)array + 20) = (int)t;
    }
    public static unsafe void DDataSourceBase_Destroy(DDataSourceBase* dataSource) {
    }
    /// <summary>
    /// The result is DFilename_IsUrl's value for s; dataSource is not read.
    /// </summary>
    public static unsafe int WebDataSource_HasUrlScheme(HttpReader.CWebDataSource* dataSource, sbyte* s) {
        return DFilename_IsUrl(s);
    }
    /// <summary>
    /// Always returns -1 without writing to dest.
    /// </summary>
    public static unsafe int WebDataSource_GetDocInfo(HttpReader.CWebDataSource* dataSource, dtsInputStream* dest) {
        return -1;
    }
    public static unsafe int WebDataSource_GetDocFileInfo(HttpReader.CWebDataSource* dataSource, dtsDataSourceFileInfo* dest) {
        return -1;
    }
    /// <summary>
    /// DDataSourceBase2_FillDataSource fills dest first, and the ints at 32 and 36 are zeroed afterward, so they are zero
    /// whatever DDataSourceBase2_FillDataSource stored there.
    /// </summary>
    public static unsafe void WebDataSource_FillDataSource(HttpReader.CWebDataSource* dataSource, dtsDataSource* dest) {
        DDataSourceBase2_FillDataSource((DDataSourceBase2*)dataSource, dest);
        *(int*)((nint)dest + 36) = 0;
        *(int*)((nint)dest + 32) = 0;
    }
    /// <summary>
    /// Reads one 64-bit value at offset 1976 of the stream.
    /// </summary>
    public static unsafe long DFileInputStream_GetPosition(DFileInputStream* stream) {
        return *(long*)((nint)stream + 1976);
    }
    /// <summary>
    /// Three string sets sit 40 bytes apart at 0, 40 and 80, plus an int at 140, for 144 bytes in
    /// all, the stride FilenameFilterArray_Get uses.
    /// </summary>
    public static unsafe CFilenameFilter* FilenameFilter_Assign(CFilenameFilter* target, CFilenameFilter* other) {
        DStringSet_Assign((DStringSet*)target, (DStringSet*)other);
        DStringSet_Assign((DStringSet*)((nint)target + 40), (DStringSet*)((nint)other + 40));
        DStringSet_Assign((DStringSet*)((nint)target + 80), (DStringSet*)((nint)other + 80));
        *(int*)((nint)target + 140) = *(int*)((nint)other + 140);
        return target;
    }
    /// <summary>
    /// DInputStreamBase_SetFileInfo and DInputStreamBase_GetFileInfo pass the same pair to CopyFileInfo, the stream's info block at offset 52 and info,
    /// in opposite order.
    /// </summary>
    public static unsafe void DInputStreamBase_SetFileInfo(DInputStreamBase* stream, dtsFileInfo* info) {
        CopyFileInfo((dtsFileInfo*)((nint)stream + 52), info);
    }
    public static unsafe void DInputStreamBase_GetFileInfo(DInputStreamBase* stream, dtsFileInfo* info) {
        CopyFileInfo(info, (dtsFileInfo*)((nint)stream + 52));
    }
    /// <summary>
    /// Returns 1 when either of the ints at offsets 24 and 12 is non-zero, and 0 only when both are
    /// zero.
    /// </summary>
    public static unsafe int AbortChecker_IsAborted(CAbortChecker* checker) {
        int result;
        if (*(int*)((nint)checker + 24) == 0) {
            if (*(int*)((nint)checker + 12) == 0) {
                result = 0;
            }
            else {
                result = 1;
            }
        }
        else {
            result = 1;
        }
        return result;
    }
    /// <summary>
    /// A null or empty s never reaches DWString_AppendChars. Otherwise the length passed comes from wcslen.
    /// </summary>
    public static unsafe void DWString_AppendText(DWString* pdws, ushort* s) {
        if (s != null) {
            if (*s != 0) {
                int nLen = (int)wcslen(s);
                DWString_AppendChars(pdws, s, nLen);
            }
        }
    }
    /// <summary>
    /// wcsrchr finds the last ch, and the byte distance is halved because UTF-16 units are 2 bytes.
    /// For example, a string at 0x2000 with the match at 0x200A gives index 5. The result is -1
    /// when ch is absent.
    /// </summary>
    public static unsafe int CStringT_ReverseFind(ATL.CStringT* str, ushort ch) {
        ushort* found = wcsrchr((ushort*)(*(int*)str), ch);
        nint result;
        if (found == null) {
            result = -1;
        }
        else {
            result = (nint)found - *(int*)str >> 1;
        }
        return (int)result;
    }
    public static unsafe ushort* ChTraitsCRT_StringFindCharRev(ushort* psz, ushort ch) {
        return wcsrchr(psz, ch);
    }
    public static unsafe ushort* CSimpleStringT_GetString(ATL.CSimpleStringT* str) {
        return (ushort*)(*(int*)str);
    }
    /// <summary>
    /// Takes the last backslash (92) and the last forward slash (47) and returns the larger of
    /// their indexes, or -1 when neither is present. For example, "a/b\c" has '/' at 1 and '\' at
    /// 3, so the result is 3.
    /// </summary>
    public static unsafe int SFilename_FindLastSlash(CSFilename* filename) {
        int slashIndex;
        int max;
        ushort* backslashPos = wcsrchr((ushort*)(*(int*)filename), 92);
        int backslashIndex = backslashPos == null ? -1 : (int)((nint)backslashPos - *(int*)filename >> 1);
        ushort* slashPos = wcsrchr((ushort*)(*(int*)filename), 47);
        if (slashPos == null) {
            slashIndex = -1;
        }
        else {
            slashIndex = (int)((nint)slashPos - *(int*)filename >> 1);
        }
        if (backslashIndex > slashIndex) {
            max = backslashIndex;
        }
        else {
            max = slashIndex;
        }
        return max;
    }
    /// <summary>
    /// Passes both to CSimpleStringT_Assign as the same string type and returns filename for chaining.
    /// </summary>
    public static unsafe CSFilename* SFilename_Assign(CSFilename* filename, ATL.CStringT* s) {
        CSimpleStringT_Assign((ATL.CSimpleStringT*)filename, (ATL.CSimpleStringT*)s);
        return filename;
    }
    public static unsafe ATL.CStringT* CStringT_Assign(ATL.CStringT* str, ATL.CStringT* strSrc) {
        CSimpleStringT_Assign((ATL.CSimpleStringT*)str, (ATL.CSimpleStringT*)strSrc);
        return str;
    }
    /// <summary>
    /// True when the int at offset 12 of the CStringData header is negative.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool CStringData_IsLocked(ATL.CStringData* data) {
        return *(int*)((nint)data + 12) < 0;
    }
    /// <summary>
    /// Stores hr as the exception's first field and returns the same pointer.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ATL.CAtlException* CAtlException_Construct(ATL.CAtlException* exception, int hr) {
        *(int*)exception = hr;
        return exception;
    }
    /// <summary>
    /// Destroys each 372-byte spec in the set (its strings through DString_Destroy, its string sets through
    /// DStringSet_Destroy), then frees the buffer and leaves the set empty; the set itself stays usable.
    /// </summary>
    public static unsafe void CrawlSpecArray_Clear(CCrawlSpecArray* pSpecSet) {
        int count = *(int*)((nint)pSpecSet + 4);
        for (int i = 0; i < count; i++) {
            nint spec = i * 372 + *(int*)((nint)pSpecSet + 8);
            HttpConnectSpec_Destroy((HttpReader.CHttpConnectSpec*)spec);
            DString_Destroy((DString*)(spec + 312));
            DStringSet_Destroy((DStringSet*)(spec + 184));
            DStringSet_Destroy((DStringSet*)(spec + 224));
            DStringSet_Destroy((DStringSet*)(spec + 264));
            DStringSet_Destroy((DStringSet*)(spec + 332));
        }
        uint data_off = (uint)(*(int*)((nint)pSpecSet + 8));
        if (data_off != 0u) {
            free((void*)data_off);
            *(int*)((nint)pSpecSet + 8) = 0;
        }
        *(int*)pSpecSet = 0;
        *(int*)((nint)pSpecSet + 4) = 0;
    }
    /// <summary>
    /// Frees the strings of a connect spec: the one at 0, the login at 36, 56 and 76, the proxy
    /// name at 116 and the one at 140.
    /// </summary>
    public static unsafe void HttpConnectSpec_Destroy(HttpReader.CHttpConnectSpec* spec) {
        DString_Destroy((DString*)spec);
        DString_Destroy((DString*)((nint)spec + 36));
        DString_Destroy((DString*)((nint)spec + 56));
        DString_Destroy((DString*)((nint)spec + 76));
        DString_Destroy((DString*)((nint)spec + 116));
        DString_Destroy((DString*)((nint)spec + 140));
    }
    /// <summary>
    /// Grows the room at offset 0 to at least newCount specs through RecordTableGrow: the specs
    /// move byte for byte, so the strings they own move with them, and new slots are zeroed, which
    /// is an empty spec.
    /// </summary>
    public static unsafe void CrawlSpecArray_Grow(CCrawlSpecArray* pSpecSet, int newCount) {
        RecordTableGrow(pSpecSet, newCount, 372);
    }
    /// <summary>
    /// The block holds a critical section at 0 and the status at 24; the copy into status is made
    /// with the section held, so the reader never hands out a half-written status.
    /// </summary>
    public static unsafe void DownloadStatusTS_Get(HttpReader.DownloadStatusTS* statusTS, HttpReader.DownloadStatus* status) {
        DCriticalSection.Lock guard;
        DCriticalSectionLock_Construct(&guard, (DCriticalSection*)statusTS);
        DownloadStatus_CopyFrom(status, (HttpReader.DownloadStatus*)((nint)statusTS + 24));
        DCriticalSectionLock_Destroy(&guard);
    }
    /// <summary>
    /// Stores the reader in the slot at 764 that Spider_GetReader and Spider_SetConnectSpec read, and hands it to the web filter at
    /// 772 as well.
    /// </summary>
    public static unsafe void Spider_SetReader(HttpReader.CSpider* spider, HttpReader.CHttpReader* aReader) {
        *(int*)((nint)spider + 764) = (int)aReader;
        WebFilter_SetReader((HttpReader.CWebFilter*)((nint)spider + 772), aReader);
    }
    /// <summary>
    /// The item count and the total bytes of the pages in the cache, at offsets 0 and 4.
    /// </summary>
    public static unsafe int WebCache_GetPageCount(HttpReader.CWebCache* cache) {
        return *(int*)cache;
    }
    public static unsafe int WebCache_GetTotalBytes(HttpReader.CWebCache* cache) {
        return *(int*)((nint)cache + 4);
    }
    /// <summary>
    /// Empties the cache: each page's file is deleted and its record freed, the list at 8 and the
    /// error table at 212 are emptied, and the counts go to zero. The folder at 360 is kept.
    /// </summary>
    public static unsafe void WebCache_Clear(HttpReader.CWebCache* cache) {
        CWebCacheItemPtrArray* items = (CWebCacheItemPtrArray*)((nint)cache + 8);
        for (int i = 0; i < *(int*)((nint)items + 4); i++) {
            nint item = *WebCacheItemPtrArray_At(items, i);
            DeleteFileUtf8(DString_GetText((DString*)(item + 20)));
            DString_Destroy((DString*)item);
            DString_Destroy((DString*)(item + 20));
            DString_Destroy((DString*)(item + 40));
            free((void*)item);
        }
        WebCacheItemPtrArray_FreeAndReset(items);
        StringHashTable_Clear((CStringHashTable*)((nint)cache + 212));
        *(int*)cache = 0;
        *(int*)((nint)cache + 4) = 0;
    }
    /// <summary>
    /// Raises the crawling flag at 3840 and clears the stop request at 3432, then runs
    /// WebDataSource_Crawl on a thread of its own, which lowers the flag when it ends.
    /// </summary>
    public static unsafe void WebDataSource_StartCrawlThread(HttpReader.CWebDataSource* dataSource) {
        *(sbyte*)((nint)dataSource + 3840) = 1;
        *(int*)((nint)dataSource + 3432) = 0;
        int source = (int)dataSource;
        System.Threading.Thread thread = new System.Threading.Thread(() => WebDataSource_Crawl((HttpReader.CWebDataSource*)source));
        thread.IsBackground = true;
        thread.Start();
    }
    /// <summary>
    /// True when url may be crawled. The filter keeps the site's server (host:port) in the DString
    /// at 0, the robots.txt Disallow paths in the set at 20 (obeyed unless the int at 644 is set),
    /// the include and exclude patterns in the filename filter at 356 and the other servers that
    /// may be followed in the one at 500; a pattern without a slash is matched against the file
    /// name, without the query. On false, why says which rule refused the URL.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool WebFilter_IsUrlAllowed(HttpReader.CWebFilter* filter, sbyte* url, DString* why) {
        sbyte* server = strstr(url, Text("://\0"u8));
        if (server == null) {
            DString_Assign(why, Text("not a web address\0"u8));
            return false;
        }
        server += 3;
        sbyte* path = FindCharOrEnd(server, 47);
        sbyte* tail = path;
        for (sbyte* p = path; *p != 0 && *p != 63; p++) {
            if (*p == 47) {
                tail = p + 1;
            }
        }
        sbyte* reason = null;
        DString* part = (DString*)malloc(20u);
        DString_AppendBytes(part, server, (int)(path - server));
        DString_MakeLower(part);
        if (strcmp(DString_GetText(part), DString_GetText((DString*)filter)) != 0 && MatchesAnyFilter(DString_GetText(part), DString_GetText(part), (DStringSet*)((nint)filter + 500)) == 0) {
            reason = Text("on another server\0"u8);
        }
        DStringSet* robots = (DStringSet*)((nint)filter + 20);
        for (int i = 0; reason == null && *(int*)((nint)filter + 644) == 0 && i < DStringSet_GetCount(robots); i++) {
            if (strncmp(*path != 0 ? path : Text("/\0"u8), DStringSet_GetAt(robots, i), strlen(DStringSet_GetAt(robots, i))) == 0) {
                reason = Text("disallowed by robots.txt\0"u8);
            }
        }
        DString_Assign(part, (sbyte*)null);
        DString_AppendBytes(part, tail, (int)(FindCharOrEnd(tail, 63) - tail));
        CFilenameFilter* names = (CFilenameFilter*)((nint)filter + 356);
        if (reason == null && DStringSet_GetCount((DStringSet*)names) > 0 && MatchesAnyFilter(url, DString_GetText(part), (DStringSet*)names) == 0) {
            reason = Text("not included by the filters\0"u8);
        }
        if (reason == null && MatchesAnyFilter(url, DString_GetText(part), (DStringSet*)((nint)names + 40)) != 0) {
            reason = Text("excluded by the filters\0"u8);
        }
        DString_Destroy(part);
        free(part);
        if (reason != null) {
            DString_Assign(why, reason);
        }
        return reason == null;
    }
    /// <summary>
    /// Grows the slot array to at least aSize slots, keeping the slots in use. It has the layout of
    /// the pointer array that CharPtrArray_Grow grows (at least doubling, staging and adopting the new buffer),
    /// so CharPtrArray_Grow does the work; WebCacheItemPtrArray_Grow does the same for the int array.
    /// </summary>
    public static unsafe void HashNodePtrPtrArray_Grow(CHashNodePtrPtrArray* array, int aSize) {
        CharPtrArray_Grow((CCharPtrArray*)array, aSize);
    }
    public static unsafe void WebCacheItemPtrArray_Grow(CWebCacheItemPtrArray* array, int aSize) {
        CharPtrArray_Grow((CCharPtrArray*)array, aSize);
    }
    /// <summary>
    /// The engine's record for this source: its size tag (48) and the source itself at 4. The
    /// engine's callbacks are not set, since no engine calls into this process.
    /// </summary>
    public static unsafe void DDataSourceBase2_FillDataSource(DDataSourceBase2* dataSource, dtsDataSource* dest) {
        *(int*)dest = 48;
        *(int*)((nint)dest + 4) = (int)dataSource;
    }
    /// <summary>
    /// Records errorCode against url in the table, replacing an earlier code for the same url. A
    /// new url gets a node from the table's allocator at 116 (key at 0 and 4, value at 8, next at
    /// 12) at the head of its bucket and is added to the item array at 72, whose count (84) ChunkedHashNodePtrArray_Append
    /// raises.
    /// </summary>
    public static unsafe void StringHashTable_SetValue(CStringHashTable* table, sbyte* url, int errorCode) {
        CStringHashTable.HashNode** bucket = ChunkedHashNodePtrArray_At((CChunkedHashNodePtrArray*)((nint)table + 28), StringHashTable_GetBucketIndex(table, url));
        CStringHashTable.HashNode* node = StringHashTable_FindInChain(table, (CStringHashTable.HashNode*)*(int*)bucket, url);
        if (node == null) {
            node = (CStringHashTable.HashNode*)MemAllocator_Allocate((CMemAllocator*)((nint)table + 116), 16u);
            sbyte* key = MemAllocator_CopyString((CMemAllocator*)((nint)table + 116), url);
            *(int*)node = (int)key;
            *(int*)((nint)node + 4) = (int)key;
            *(int*)((nint)node + 12) = *(int*)bucket;
            *(int*)bucket = (int)node;
            ChunkedHashNodePtrArray_Append((CChunkedHashNodePtrArray*)((nint)table + 72), &node);
        }
        *(int*)((nint)node + 8) = errorCode;
    }
    /// <summary>
    /// The text of a UTF-8 literal (written with its terminator). Literal data never moves, so the
    /// pointer may be passed on; it is never stored in a native field.
    /// </summary>
    private static unsafe sbyte* Text(System.ReadOnlySpan<byte> literal) {
        return (sbyte*)System.Runtime.CompilerServices.Unsafe.AsPointer(ref System.Runtime.InteropServices.MemoryMarshal.GetReference(literal));
    }
    /// <summary>
    /// Sets up a string hash table in zeroed memory: its bucket and item arrays (28, 72) grow in
    /// blocks of 256 slots, the allocator at 116 takes blocks of 4096 bytes, and StringHashTable_InitBuckets makes 1021
    /// buckets.
    /// </summary>
    public static unsafe void StringHashTable_Construct(CStringHashTable* table) {
        *(int*)((nint)table + 28 + 8) = 256;
        *(int*)((nint)table + 72 + 8) = 256;
        *(int*)((nint)table + 116 + 28) = 4096;
        MemAllocator_AddBlock((CMemAllocator*)((nint)table + 116));
        StringHashTable_InitBuckets(table, 1021);
    }
    /// <summary>
    /// Builds a data source in zeroed memory: the markers that AsDataSourceBase and
    /// AsDataSourceBase2 check, the web cache at 400 (item list, error table, folder, lock at 380),
    /// the spider at 1712 with its crawl list's URL table and a WinHTTP reader, and the limits at
    /// 3852 and 3856 set so high that only WebDataSource_ForceCacheFull makes WebDataSource_IsCacheFull stop the crawl.
    /// </summary>
    public static unsafe HttpReader.CWebDataSource* WebDataSource_Construct(HttpReader.CWebDataSource* dataSource) {
        *(int*)((nint)dataSource + 4) = 33686018;
        *(int*)((nint)dataSource + 224) = 50529027;
        WebCacheItemPtrArray_Construct((CWebCacheItemPtrArray*)((nint)dataSource + 400 + 8), 16);
        StringHashTable_Construct((CStringHashTable*)((nint)dataSource + 400 + 212));
        InitializeCriticalSection((_RTL_CRITICAL_SECTION*)((nint)dataSource + 400 + 380));
        StringHashTable_Construct((CStringHashTable*)((nint)dataSource + 1712 + 24));
        WebDataSource_SetReader(dataSource, CreateHttpReader());
        *(int*)((nint)dataSource + 3852) = 2147483646;
        *(int*)((nint)dataSource + 3856) = 2147483646;
        return dataSource;
    }
    /// <summary>
    /// The deleting destructor: asks a running crawl to stop and waits for it, closes the page
    /// being fed, empties the cache, and frees the reader, the tables, the web filter's sets, the
    /// spec list and, with bit 0 of deleting, the source itself.
    /// </summary>
    public static unsafe void* WebDataSource_Delete(HttpReader.CWebDataSource* dataSource, uint deleting) {
        WebDataSource_RequestStop(dataSource);
        WebDataSource_ForceCacheFull(dataSource);
        while (WebDataSource_IsCrawling(dataSource)) {
            System.Threading.Thread.Sleep(10);
        }
        WebDataSource_CloseDoc(dataSource);
        WebCache_Clear((HttpReader.CWebCache*)((nint)dataSource + 400));
        MemAllocator_FreeAll((CMemAllocator*)((nint)dataSource + 400 + 212 + 116));
        DString_Destroy((DString*)((nint)dataSource + 400 + 360));
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)((nint)dataSource + 400 + 380));
        HttpReader.CSpider* spider = (HttpReader.CSpider*)((nint)dataSource + 1712);
        HttpReaderWH_Delete((CHttpReaderWH*)Spider_GetReader(spider));
        CrawlList_Clear((HttpReader.CCrawlList*)spider);
        MemAllocator_FreeAll((CMemAllocator*)((nint)spider + 24 + 116));
        IntArray_FreeAndReset((CIntArray*)spider);
        DString_Destroy((DString*)((nint)spider + 772));
        DStringSet_Destroy((DStringSet*)((nint)spider + 772 + 20));
        for (int i = 0; i < 2; i++) {
            nint names = (nint)spider + 772 + 356 + i * 144;
            DStringSet_Destroy((DStringSet*)names);
            DStringSet_Destroy((DStringSet*)(names + 40));
            DStringSet_Destroy((DStringSet*)(names + 80));
            DString_Destroy((DString*)(names + 120));
        }
        CrawlSpecArray_Clear((CCrawlSpecArray*)((nint)dataSource + 3448));
        if ((deleting & 1u) != 0u) {
            delete(dataSource);
        }
        return dataSource;
    }
    /// <summary>
    /// Empties the cache and the spec list, zeroes the reader's download counts and starts feeding
    /// from the first page again. Called before a new crawl.
    /// </summary>
    public static unsafe void WebDataSource_Reset(HttpReader.CWebDataSource* dataSource) {
        DownloadStatus_Clear((HttpReader.DownloadStatus*)(*(int*)((nint)dataSource + 2476) + 224));
        WebDataSource_CloseDoc(dataSource);
        WebCache_Clear((HttpReader.CWebCache*)((nint)dataSource + 400));
        *(int*)((nint)dataSource + 3844) = 0;
        CrawlSpecArray_Clear((CCrawlSpecArray*)((nint)dataSource + 3448));
    }
    /// <summary>
    /// The crawl thread: each site of the spec list at 3448 in turn, until the list ends or a stop
    /// is asked for at 3432; then the crawling flag at 3840 drops.
    /// </summary>
    public static unsafe void WebDataSource_Crawl(HttpReader.CWebDataSource* dataSource) {
        try {
            CCrawlSpecArray* specs = (CCrawlSpecArray*)((nint)dataSource + 3448);
            for (int i = 0; i < CrawlSpecArray_GetCount(specs) && *(int*)((nint)dataSource + 3432) == 0; i++) {
                Spider_CrawlSite((HttpReader.CSpider*)((nint)dataSource + 1712), dataSource, CrawlSpecArray_Get(specs, i));
            }
        }
        finally {
            *(sbyte*)((nint)dataSource + 3840) = 0;
        }
    }
    /// <summary>
    /// Crawls one site. The reader takes the spec's connect part (URL, timeouts, login, proxy,
    /// user agent) and starts a new WinHTTP session; the web filter takes the site's server and the
    /// spec's include (184), exclude (224) and server (264) filters and its robots.txt switch
    /// (180). Unless that switch is set, robots.txt is read first; a form login (block at 304) is
    /// sent next, and its cookies stay in the session. Then the URLs of the crawl list are fetched
    /// in the order they were found, starting with the site's URL at depth 0: each one that the
    /// filter allows, at most once. A page is cached when it comes back with 200 and is not larger
    /// than the size limit (168); the links of an HTML page are added one level deeper while the
    /// depth (160) allows. Redirects are followed, other answers are recorded as errors in the
    /// cache. The crawl of the site ends at the item limit (164), the site timeout (172, seconds),
    /// a stop request, or when WebDataSource_IsCacheFull reports the cache full; the wait at 176 (ms) comes between
    /// pages.
    /// </summary>
    public static unsafe void Spider_CrawlSite(HttpReader.CSpider* spider, HttpReader.CWebDataSource* dataSource, HttpReader.CHttpCrawlSpec* spec) {
        HttpReader.CHttpReader* reader = Spider_GetReader(spider);
        HttpReader.CWebFilter* filter = (HttpReader.CWebFilter*)((nint)spider + 772);
        HttpReader.CWebCache* cache = (HttpReader.CWebCache*)((nint)dataSource + 400);
        CStringHashTable* urls = (CStringHashTable*)((nint)spider + 24);
        Spider_SetConnectSpec(spider, (HttpReader.CHttpConnectSpec*)spec);
        HttpReader_Restart(reader);
        WebFilter_Clear(filter);
        WebFilter_AddIncludeFilters(filter, (DStringSet*)((nint)spec + 184));
        WebFilter_AddExcludeFilters(filter, (DStringSet*)((nint)spec + 224));
        WebFilter_AddServerFilters(filter, (DStringSet*)((nint)spec + 264));
        WebFilter_SetIgnoreRobots(filter, *(int*)((nint)spec + 180));
        DStringSet_Clear((DStringSet*)((nint)filter + 20));
        sbyte* url = DString_GetText((DString*)spec);
        if (strstr(url, Text("://\0"u8)) == null) {
            WebCache_RecordError(cache, url, -1);
            return;
        }
        sbyte* server = strstr(url, Text("://\0"u8)) + 3;
        DString_Assign((DString*)filter, (sbyte*)null);
        DString_AppendBytes((DString*)filter, server, (int)(FindCharOrEnd(server, 47) - server));
        DString_MakeLower((DString*)filter);
        CrawlList_Clear((HttpReader.CCrawlList*)spider);
        *(int*)((nint)spider + 328) = 0;
        CSimpleTimer* timer = (CSimpleTimer*)((nint)spider + 232);
        SimpleTimer_Construct(timer);
        SimpleTimer_Start(timer);
        DString* text = (DString*)malloc(40u);
        if (*(int*)((nint)spec + 180) == 0) {
            Url_Resolve(text, url, Text("/robots.txt\0"u8));
            if (HttpReaderWH_Read((CHttpReaderWH*)reader, DString_GetText(text), Text("GET\0"u8), null, 0) == 200) {
                Spider_ReadRobots(filter, (DString*)((nint)reader + 620), DString_GetText((DString*)((nint)spec + 140)));
            }
        }
        if (*(int*)((nint)spec + 304) != 0) {
            DStringSet* data = (DStringSet*)((nint)spec + 304 + 28);
            DString_Assign(text, DString_GetText((DString*)((nint)spec + 304 + 8)));
            if (*(int*)((nint)spec + 304 + 4) != 0) {
                HttpReaderWH_Read((CHttpReaderWH*)reader, DString_GetText(text), Text("POST\0"u8), DStringSet_GetAt(data, 0), sstrlen(DStringSet_GetAt(data, 0)));
            }
            else {
                DString_AppendChar(text, 63);
                DString_AppendText(text, DStringSet_GetAt(data, 0));
                HttpReaderWH_Read((CHttpReaderWH*)reader, DString_GetText(text), Text("GET\0"u8), null, 0);
            }
        }
        Spider_AddUrl(spider, url, 0);
        DString* why = (DString*)((nint)text + 20);
        for (int i = 0; i < StringHashTable_GetCount(urls); i++) {
            if (*(int*)((nint)dataSource + 3432) != 0 || WebDataSource_IsCacheFull(dataSource) != 0) {
                break;
            }
            if (*(int*)((nint)spec + 164) > 0 && *(int*)((nint)spider + 328) >= *(int*)((nint)spec + 164)) {
                break;
            }
            SimpleTimer_StopSingle(timer);
            SimpleTimer_Update(timer);
            if (*(int*)((nint)spec + 172) > 0 && *(int*)((nint)timer + 20) >= *(int*)((nint)spec + 172)) {
                break;
            }
            DString_Assign(text, StringHashTable_GetItemText(urls, i));
            int depth = *IntArrayAt((CIntArray*)spider, i);
            if (!Spider_IsUrlAllowed(spider, DString_GetText(text), why)) {
                continue;
            }
            if (i > 0 && *(int*)((nint)spec + 176) > 0) {
                System.Threading.Thread.Sleep(*(int*)((nint)spec + 176));
            }
            int status = HttpReaderWH_Read((CHttpReaderWH*)reader, DString_GetText(text), Text("GET\0"u8), null, 0);
            if (IsRedirectStatus(status) != 0) {
                if (Url_Resolve(why, DString_GetText(text), DString_GetText((DString*)((nint)reader + 92))) == 0) {
                    Spider_AddUrl(spider, DString_GetText(why), depth);
                }
                continue;
            }
            if (status != 200) {
                WebCache_RecordError(cache, DString_GetText(text), status > 0 ? status : *(int*)((nint)reader + 112));
                continue;
            }
            int size = *(int*)((nint)reader + 620 + 4);
            if (*(int*)((nint)spec + 168) > 0 && size > *(int*)((nint)spec + 168)) {
                continue;
            }
            Spider_CountPage(spider, DString_GetText(text));
            WebCache_AddPage(cache, DString_GetText(text), reader);
            if (depth < *(int*)((nint)spec + 160) && stristr(DString_GetText((DString*)((nint)reader + 52)), Text("html\0"u8)) != null) {
                Spider_AddLinks(spider, DString_GetText(text), (DString*)((nint)reader + 620), depth + 1);
            }
        }
        DString_Destroy(text);
        DString_Destroy(why);
        free(text);
    }
    /// <summary>
    /// Adds url to the crawl list at depth, unless it is there already: the list's table at 24
    /// gives each URL its index, and the int array at 0 holds the depth by that index.
    /// </summary>
    public static unsafe void Spider_AddUrl(HttpReader.CSpider* spider, sbyte* url, int depth) {
        CStringHashTable* urls = (CStringHashTable*)((nint)spider + 24);
        if (StringHashTable_FindInChain(urls, (CStringHashTable.HashNode*)*(int*)ChunkedHashNodePtrArray_At((CChunkedHashNodePtrArray*)((nint)urls + 28), StringHashTable_GetBucketIndex(urls, url)), url) == null) {
            *IntArrayAt((CIntArray*)spider, StringHashTable_GetCount(urls)) = depth;
            StringHashTable_AddIndexed(urls, url);
        }
    }
    /// <summary>
    /// Adds the target of every href in the page to the crawl list at depth, made absolute against
    /// the page's url and without its #fragment. Each tag is copied out first, so that
    /// GetTagAttribute looks at that tag alone, and only an href attribute counts: one that follows
    /// white space and has a value, not a word such as hreflang or data-href.
    /// </summary>
    public static unsafe void Spider_AddLinks(HttpReader.CSpider* spider, sbyte* url, DString* page, int depth) {
        DString* tag = (DString*)malloc(60u);
        DString* href = (DString*)((nint)tag + 20);
        DString* target = (DString*)((nint)tag + 40);
        sbyte* p = DString_GetText(page);
        while ((p = strchr(p, 60)) != null) {
            sbyte* end = FindCharOrEnd(p, 62);
            DString_Assign(tag, (sbyte*)null);
            DString_AppendBytes(tag, p, (int)(end - p));
            for (sbyte* at = DString_GetText(tag); (at = stristr(at + 1, Text("href\0"u8))) != null; ) {
                if (at[-1] <= 32 && GetTagAttribute(at, Text("href\0"u8), href, 0) == 0 && Url_Resolve(target, url, DString_GetText(href)) == 0) {
                    DUrl_RemoveAnchor((DUrl*)target);
                    Spider_AddUrl(spider, DString_GetText(target), depth);
                    break;
                }
            }
            p = *end != 0 ? end + 1 : end;
        }
        DString_Destroy(tag);
        DString_Destroy(href);
        DString_Destroy(target);
        free(tag);
    }
    /// <summary>
    /// Reads the Disallow paths of robots.txt into the filter's set at 20: those of the groups whose
    /// User-agent line names part of agent, or when there is none, those of the "*" groups. An
    /// empty Disallow allows everything and adds nothing.
    /// </summary>
    public static unsafe void Spider_ReadRobots(HttpReader.CWebFilter* filter, DString* robots, sbyte* agent) {
        DStringSet* paths = (DStringSet*)((nint)filter + 20);
        for (int pass = 0; pass < 2 && DStringSet_GetCount(paths) == 0; pass++) {
            bool inGroup = false;
            bool lastWasAgent = false;
            DString* line = (DString*)malloc(20u);
            for (sbyte* p = DString_GetText(robots); p != null && *p != 0; ) {
                sbyte* end = FindCharOrEnd(p, 10);
                DString_Assign(line, (sbyte*)null);
                DString_AppendBytes(line, p, (int)(end - p));
                int hash = DString_Find(line, 35);
                DString_Truncate(line, hash >= 0 ? hash : DString_GetLength(line));
                DString_Trim(line);
                sbyte* value = SkipSpacesAndTabs(FindCharOrEnd(DString_GetText(line), 58) + (DString_Find(line, 58) >= 0 ? 1 : 0));
                if (DString_StartsWithNoCase(line, Text("user-agent\0"u8), false)) {
                    bool named = pass == 0 ? !strIsBlank(agent) && strcmp(value, Text("*\0"u8)) != 0 && stristr(agent, value) != null : strcmp(value, Text("*\0"u8)) == 0;
                    inGroup = (lastWasAgent && inGroup) || named;
                    lastWasAgent = true;
                }
                else {
                    lastWasAgent = false;
                    if (inGroup && DString_StartsWithNoCase(line, Text("disallow\0"u8), false) && *value != 0) {
                        DStringSet_Append(paths, value, -1);
                    }
                }
                p = *end != 0 ? end + 1 : end;
            }
            DString_Destroy(line);
            free(line);
        }
    }
    /// <summary>
    /// Makes href absolute against the page address url and sets result to it. Returns 0, or -1
    /// for a link this crawler does not follow: an empty one, a #fragment of the same page, or a
    /// scheme other than http and https. "." and ".." path segments are resolved.
    /// </summary>
    public static unsafe int Url_Resolve(DString* result, sbyte* url, sbyte* href) {
        href = SkipSpaces(href);
        if (href == null || *href == 0 || *href == 35) {
            return -1;
        }
        sbyte* scheme = href;
        while (Ascii_IsAlpha((ushort)*scheme) || (*scheme >= 48 && *scheme <= 57) || *scheme == 43 || *scheme == 45 || *scheme == 46) {
            scheme++;
        }
        if (*scheme == 58 && scheme > href) {
            if (_strnicmp(href, Text("http:\0"u8), 5u) != 0 && _strnicmp(href, Text("https:\0"u8), 6u) != 0) {
                return -1;
            }
            DString_Assign(result, href);
            return 0;
        }
        sbyte* server = strstr(url, Text("://\0"u8));
        if (server == null) {
            return -1;
        }
        sbyte* path = FindCharOrEnd(server + 3, 47);
        DString_Assign(result, (sbyte*)null);
        if (*href == 47 && href[1] == 47) {
            DString_AppendBytes(result, url, (int)(server - url) + 1);
        }
        else if (*href == 47) {
            DString_AppendBytes(result, url, (int)(path - url));
        }
        else if (*href == 63) {
            DString_AppendBytes(result, url, (int)(FindCharOrEnd(path, 63) - url));
        }
        else {
            sbyte* last = path;
            for (sbyte* p = path; *p != 0 && *p != 63; p++) {
                if (*p == 47) {
                    last = p;
                }
            }
            DString_AppendBytes(result, url, (int)(last - url));
            DString_AppendChar(result, 47);
        }
        DString_AppendText(result, href);
        sbyte* start = FindCharOrEnd(strstr(DString_GetText(result), Text("://\0"u8)) + 3, 47);
        int pos = (int)(start - DString_GetText(result));
        while (pos < DString_GetLength(result)) {
            sbyte* segment = DString_GetText(result) + pos;
            if (strncmp(segment, Text("/./\0"u8), 3u) == 0 || strcmp(segment, Text("/.\0"u8)) == 0) {
                DString_Delete(result, pos, 2);
            }
            else if (strncmp(segment, Text("/../\0"u8), 4u) == 0 || strcmp(segment, Text("/..\0"u8)) == 0) {
                int back = pos;
                while (back > (int)(start - DString_GetText(result)) && DString_GetText(result)[back - 1] != 47) {
                    back--;
                }
                back = back > (int)(start - DString_GetText(result)) ? back - 1 : back;
                DString_Delete(result, back, pos + 3 - back);
                pos = back;
            }
            else if (*segment == 63 || *segment == 35) {
                break;
            }
            else {
                pos++;
            }
        }
        if (DString_GetLength(result) == (int)(start - DString_GetText(result))) {
            DString_AppendChar(result, 47);
        }
        return 0;
    }
    /// <summary>
    /// Adds the page the reader holds to the cache: its body (reader 620) is written to the file
    /// &lt;index&gt;.htm in the cache folder at 360, and a record of 80 bytes keeps the url (0), the
    /// file (20), the title of the page (40), the modified date from Last-Modified or else now
    /// (60), the download date (67) and the size (76). The status at reader 200 counts the page
    /// and its bytes. All under the cache's lock at 380.
    /// </summary>
    public static unsafe void WebCache_AddPage(HttpReader.CWebCache* cache, sbyte* url, HttpReader.CHttpReader* reader) {
        DString* body = (DString*)((nint)reader + 620);
        nint item = (nint)malloc(80u);
        DString_Assign((DString*)item, url);
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)cache + 380));
        int index = *(int*)cache;
        DString_Assign((DString*)(item + 20), DString_GetText((DString*)((nint)cache + 360)));
        DString_AppendChar((DString*)(item + 20), 47);
        sbyte* number = stackalloc sbyte[16];
        DString_AppendText((DString*)(item + 20), itoa(index, number, 10));
        DString_AppendText((DString*)(item + 20), Text(".htm\0"u8));
        ushort* name = (ushort*)malloc((uint)(DString_GetLength((DString*)(item + 20)) * 2 + 2));
        DString_ToUnicode((DString*)(item + 20), name, DString_GetLength((DString*)(item + 20)) + 1);
        void* file = CreateFileW(name, 1073741824u, 0u, null, 2u, 0u, null);
        uint written = 0u;
        if ((int)file != -1) {
            WriteFile(file, DString_GetText(body), (uint)DString_GetLength(body), &written, null);
            CloseHandle(file);
        }
        free(name);
        sbyte* title = stristr(DString_GetText(body), Text("<title\0"u8));
        if (title != null) {
            title = FindCharOrEnd(title, 62);
            sbyte* end = stristr(title, Text("</title\0"u8));
            if (*title != 0 && end != null) {
                DString_AppendBytes((DString*)(item + 40), title + 1, (int)(end - title - 1));
                DString_CollapseWhitespace((DString*)(item + 40), true);
                DString_TrimRight((DString*)(item + 40));
            }
        }
        System.DateTime now = System.DateTime.UtcNow;
        System.DateTime modified;
        if (!System.DateTime.TryParse(new string(DString_GetText((DString*)((nint)reader + 72))), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out modified)) {
            modified = now;
        }
        WebCache_SetDate((dtsFileDate*)(item + 60), modified);
        WebCache_SetDate((dtsFileDate*)(item + 67), now);
        *(int*)(item + 76) = DString_GetLength(body);
        *WebCacheItemPtrArray_At((CWebCacheItemPtrArray*)((nint)cache + 8), index) = (int)item;
        *(int*)cache = index + 1;
        *(int*)((nint)cache + 4) = *(int*)((nint)cache + 4) + DString_GetLength(body);
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)cache + 380));
        DCriticalSection.Lock guard;
        DCriticalSectionLock_Construct(&guard, (DCriticalSection*)((nint)reader + 200));
        *(long*)((nint)reader + 224 + 32) = *(long*)((nint)reader + 224 + 32) + DString_GetLength(body);
        *(int*)((nint)reader + 224 + 40) = *(int*)((nint)reader + 224 + 40) + 1;
        DCriticalSectionLock_Destroy(&guard);
    }
    /// <summary>
    /// Writes the 7-byte date: the year as a ushort, then month, day, hour, minute and second.
    /// </summary>
    public static unsafe void WebCache_SetDate(dtsFileDate* date, System.DateTime value) {
        *(ushort*)date = (ushort)value.Year;
        *(sbyte*)((nint)date + 2) = (sbyte)value.Month;
        *(sbyte*)((nint)date + 3) = (sbyte)value.Day;
        *(sbyte*)((nint)date + 4) = (sbyte)value.Hour;
        *(sbyte*)((nint)date + 5) = (sbyte)value.Minute;
        *(sbyte*)((nint)date + 6) = (sbyte)value.Second;
    }
    /// <summary>
    /// Feeds the next cached page, in the order the pages were cached: a CSpiderFile is opened on
    /// its file (SpiderFile_Open), takes the page's url as its name (SpiderFile_SetDocName), its title as display name and its
    /// dates, and fills dest (SpiderFile_FillInputStream). The file stays open, at 3848, until the next call. Returns 0,
    /// or -1 when no page is waiting, with the position at 3844 unchanged.
    /// </summary>
    public static unsafe int WebDataSource_GetNextDoc(HttpReader.CWebDataSource* dataSource, dtsInputStream* dest) {
        HttpReader.CWebCache* cache = (HttpReader.CWebCache*)((nint)dataSource + 400);
        WebDataSource_CloseDoc(dataSource);
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)cache + 380));
        int index = *(int*)((nint)dataSource + 3844);
        nint item = index < WebCache_GetPageCount(cache) ? *WebCacheItemPtrArray_At((CWebCacheItemPtrArray*)((nint)cache + 8), index) : 0;
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)cache + 380));
        if (item == 0) {
            return -1;
        }
        *(int*)((nint)dataSource + 3844) = index + 1;
        CSpiderFile* file = (CSpiderFile*)malloc(2040u);
        *(int*)((nint)dataSource + 3848) = (int)file;
        if (SpiderFile_Open(file, DString_GetText((DString*)(item + 20))) == -1) {
            return WebDataSource_GetNextDoc(dataSource, dest);
        }
        SpiderFile_SetDocName(file, DString_GetText((DString*)item));
        if (!strIsBlank(DString_GetText((DString*)(item + 40)))) {
            strCopy((sbyte*)((nint)file + 52 + 512), DString_GetText((DString*)(item + 40)), 512u);
        }
        memmove((void*)((nint)file + 52 + 1028), (void*)(item + 60), 14u);
        SpiderFile_FillInputStream(file, dest);
        return 0;
    }
    /// <summary>
    /// Closes and frees the CSpiderFile at 3848, if there is one.
    /// </summary>
    public static unsafe void WebDataSource_CloseDoc(HttpReader.CWebDataSource* dataSource) {
        nint file = *(int*)((nint)dataSource + 3848);
        if (file != 0) {
            CloseAndCleanup((DFile*)(file + 1864));
            DString_Destroy((DString*)(file + 1864 + 88));
            DString_Destroy((DString*)(file + 2000));
            DString_Destroy((DString*)(file + 2020));
            free((void*)file);
            *(int*)((nint)dataSource + 3848) = 0;
        }
    }
    /// <summary>
    /// Assigns the characters of strSrc, through the pointer overload.
    /// </summary>
    public static unsafe ATL.CSimpleStringT* CSimpleStringT_Assign(ATL.CSimpleStringT* str, ATL.CSimpleStringT* strSrc) {
        return CSimpleStringT_Assign(str, (ushort*)(*(int*)strSrc));
    }
    /// <summary>
    /// Opens the stream on the file named tempName (UTF-8) for reading: the DFile at 1864 takes the
    /// name as it is and opens it as OpenFileByName does (SetAccess with read, OpenFile), the file info at 52
    /// takes its name and size, the read position at 1976 starts at 0, and the marker at 48 lets
    /// AsInputStreamBase accept the stream. Returns 0, or -1 when the file cannot be opened.
    /// </summary>
    public static unsafe int DFileInputStream_Open(DFileInputStream* stream, sbyte* tempName) {
        DFile* file = (DFile*)((nint)stream + 1864);
        CloseAndResetFile(file);
        DString_Assign((DString*)((nint)file + 88), tempName);
        SetAccess(file, 1);
        OpenFile(file);
        if (IsOpen(file) == 0) {
            return -1;
        }
        *(int*)((nint)stream + 48) = 2004313702;
        strCopy((sbyte*)((nint)stream + 52), tempName, 512u);
        SetFileSize((dtsFileInfo*)((nint)stream + 52), GetFileSize(file));
        SeekFileInputStream(stream, 0L);
        return 0;
    }
    /// <summary>
    /// Adds nelts blocks of slots to the chunked array: each block holds the number of slots at 8,
    /// its address goes to the block table embedded at 16, the first one also to 0, and the room at
    /// 4 grows by a block's slots. Returns false when no memory is left.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool ChunkedHashNodePtrArray_AddBlocks(CChunkedHashNodePtrArray* array, int nelts) {
        for (int i = 0; i < nelts; i++) {
            void* block = malloc((uint)(*(int*)((nint)array + 8) * 4));
            if (block == null) {
                return false;
            }
            *IntArrayAt((CIntArray*)((nint)array + 16), *(int*)((nint)array + 20)) = (int)block;
            if (*(int*)array == 0) {
                *(int*)array = (int)block;
            }
            *(int*)((nint)array + 4) = *(int*)((nint)array + 4) + *(int*)((nint)array + 8);
        }
        return true;
    }
}
