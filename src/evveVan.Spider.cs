/*
 * Raw pointer helpers that read and write engine structures at fixed byte offsets, grouped by the
 * structure each one touches: input stream readers, versioned structs that carry their own size,
 * WinHTTP sessions, timers, temp and memory writers, chained string builders, registry keys and
 * standard library streams. The SafeCopy and Assign helpers copy a struct without writing past the
 * smaller of two size-tagged buffers, and they keep the destination's own size tag.
 * WinHttpSession_Request drives a request in order: open the session, connect, send, receive, then
 * retry up to five times while the server answers 401 or 407. Writers collect output in memory
 * blocks of 8192 bytes, and the readers walk those blocks back in order.
 */
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    /// <summary>
    /// Copies the caller's stream descriptor into the reader's embedded stream at offset 4 and sets
    /// the read position to zero, so the next read starts at the beginning of the new stream.
    /// </summary>
    public static void InputStreamReader_SetStream(dtsInputStreamReader* reader, dtsInputStream* aStream)
    {
        // Uses 74 as the fallback size when either stream leaves its size tag at zero. The
        // position at offset 146 is cleared after the copy because a position left over from the
        // old stream would point into the wrong data.
        InputStream_SafeCopy((dtsInputStream*)((nint)reader + 4), aStream, 74);
        *(long*)((nint)reader + 146) = 0L;
    }

    public static dtsInputStream* InputStreamReader_GetStream(dtsInputStreamReader* reader)
    {
        return (dtsInputStream*)((nint)reader + 4);
    }

    /// <summary>
    /// Prefers the 64-bit size at stream offset 86 and falls back to the 32-bit size at stream
    /// offset 8 when the 64-bit size is zero or negative.
    /// </summary>
    public static long InputStreamReader_GetSize64(dtsInputStreamReader* reader)
    {
        long size64 = *(long*)((nint)reader + 4 + 86);
        long size;
        // For example, a stored 64-bit size of 0 with a 32-bit size of 5000 returns 5000, and a
        // 64-bit size of 3000000000 is returned as it is.
        if (size64 > 0L)
        {
            size = size64;
        }
        else
        {
            size = *(int*)((nint)reader + 4 + 8);
        }
        return size;
    }

    /// <summary>
    /// Picks the size by the same rule as InputStreamReader_GetSize64, then narrows it to int.
    /// </summary>
    public static int InputStreamReader_GetSize(dtsInputStreamReader* reader)
    {
        long size64 = *(long*)((nint)reader + 4 + 86);
        long size;
        if (size64 > 0L)
        {
            size = size64;
        }
        else
        {
            size = *(int*)((nint)reader + 4 + 8);
        }
        // A 64-bit size above int.MaxValue wraps on this cast. For example, 3000000000 becomes
        // -1294967296, so callers that can see large streams should use GetSize64.
        return (int)size;
    }

    /// <summary>
    /// The first field of the embedded stream, at reader offset 4, holds the filename pointer.
    /// GetFileInfo copies its name from this same pointer.
    /// </summary>
    public static sbyte* InputStreamReader_GetFilename(dtsInputStreamReader* reader)
    {
        return (sbyte*)(*(int*)((nint)reader + 4));
    }

    /// <summary>
    /// The modified and created dates sit 7 bytes apart, at offsets 16 and 23. GetFileInfo copies
    /// both, byte for byte, into the file info.
    /// </summary>
    public static dtsFileDate* InputStreamReader_GetModified(dtsInputStreamReader* reader)
    {
        return (dtsFileDate*)((nint)reader + 16);
    }

    public static dtsFileDate* InputStreamReader_GetCreated(dtsInputStreamReader* reader)
    {
        return (dtsFileDate*)((nint)reader + 23);
    }

    /// <summary>
    /// The position is reset only by SetStream; nothing in this file moves it forward.
    /// </summary>
    public static long InputStreamReader_GetPosition(dtsInputStreamReader* reader)
    {
        return *(long*)((nint)reader + 146);
    }

    /// <summary>
    /// Fills a file info record from the reader: the name into the first 512 bytes, the two 7-byte
    /// dates at offsets 1028 and 1035, the 64-bit size at 1606 and a 32-bit size at 1024.
    /// </summary>
    public static void InputStreamReader_GetFileInfo(dtsInputStreamReader* reader, dtsFileInfo* fi)
    {
        long size;
        dtsInputStreamReader* stream = (dtsInputStreamReader*)((nint)reader + 4);
        strCopy((sbyte*)fi, (sbyte*)*(int*)stream, 512u);
        // A display name pointer at offset 46, when nonzero, is copied into the second 512-byte
        // slot at fi+512; otherwise the name goes there too.
        uint displayName = (uint)(*(int*)((nint)reader + 46));
        if (displayName != 0u)
        {
            strCopy((sbyte*)((nint)fi + 512), (sbyte*)displayName, 512u);
        }
        else
        {
            strCopy((sbyte*)((nint)fi + 512), (sbyte*)*(int*)stream, 512u);
        }
        *(ushort*)((nint)fi + 1028) = *(ushort*)((nint)reader + 16);
        *(sbyte*)((nint)fi + 1028 + 2) = *(sbyte*)((nint)reader + 16 + 2);
        *(sbyte*)((nint)fi + 1028 + 3) = *(sbyte*)((nint)reader + 16 + 3);
        *(sbyte*)((nint)fi + 1028 + 4) = *(sbyte*)((nint)reader + 16 + 4);
        *(sbyte*)((nint)fi + 1028 + 5) = *(sbyte*)((nint)reader + 16 + 5);
        *(sbyte*)((nint)fi + 1028 + 6) = *(sbyte*)((nint)reader + 16 + 6);
        *(ushort*)((nint)fi + 1035) = *(ushort*)((nint)reader + 23);
        *(sbyte*)((nint)fi + 1035 + 2) = *(sbyte*)((nint)reader + 23 + 2);
        *(sbyte*)((nint)fi + 1035 + 3) = *(sbyte*)((nint)reader + 23 + 3);
        *(sbyte*)((nint)fi + 1035 + 4) = *(sbyte*)((nint)reader + 23 + 4);
        *(sbyte*)((nint)fi + 1035 + 5) = *(sbyte*)((nint)reader + 23 + 5);
        *(sbyte*)((nint)fi + 1035 + 6) = *(sbyte*)((nint)reader + 23 + 6);
        // Chooses the size by the same rule as InputStreamReader_GetSize64, reading it through the
        // embedded stream pointer.
        long size64 = *(long*)((nint)stream + 86);
        if (size64 > 0L)
        {
            size = size64;
        }
        else
        {
            size = *(int*)((nint)stream + 8);
        }
        *(long*)((nint)fi + 1606) = size;
        // A size that does not fit in int is stored as 0 in the 32-bit field, not truncated. The
        // full value is always kept at offset 1606.
        if (size > 2147483647L)
        {
            *(int*)((nint)fi + 1024) = 0;
        }
        else
        {
            *(int*)((nint)fi + 1024) = (int)size;
        }
        *(sbyte*)((nint)fi + 1042) = 0;
    }

    /// <summary>
    /// Copies one data source into another without writing past either buffer. The first int of
    /// each struct is its declared size, and zero means the default of 48 bytes.
    /// </summary>
    public static void DataSource_Assign(dtsDataSource* target, dtsDataSource* other)
    {
        int targetSize;
        int sourceSize;
        // The target's original size tag is saved here because memmove overwrites it with the
        // source's tag. It is put back after the copy, so the target keeps describing its own
        // buffer.
        int savedSize = *(int*)target;
        if (savedSize != 0)
        {
            targetSize = savedSize;
        }
        else
        {
            targetSize = 48;
        }
        int otherSize = *(int*)other;
        if (otherSize != 0)
        {
            sourceSize = otherSize;
        }
        else
        {
            sourceSize = 48;
        }
        int copySize;
        // The copy length is the smaller of the two sizes. For example, a target tagged 48 and a
        // source tagged 64 copy 48 bytes, so the target's buffer is never overrun. A target tagged
        // 64 and a source tagged 48 copy only 48 bytes and leave the target's last 16 bytes as
        // they were.
        if (targetSize < sourceSize)
        {
            copySize = targetSize;
        }
        else
        {
            copySize = sourceSize;
        }
        memmove(target, other, (uint)copySize);
        *(int*)target = savedSize;
    }

    /// <summary>
    /// Uppercases s in place through _strupr.
    /// </summary>
    public static void _strupr_s(sbyte* s, uint size)
    {
        _strupr(s);
    }

    /// <summary>
    /// Engine function tables carry no size tag, so exactly 476 bytes are always copied.
    /// </summary>
    public static void EngineFunctions_Assign(dtsEngineFunctions* target, dtsEngineFunctions* other)
    {
        memmove(target, other, 476u);
    }

    /// <summary>
    /// Works like DataSource_Assign, but a zero size tag here stands for 74 bytes.
    /// </summary>
    public static void DataSourceFileInfo_Assign(dtsDataSourceFileInfo* target, dtsDataSourceFileInfo* other)
    {
        int targetSize;
        int sourceSize;
        int savedSize = *(int*)target;
        if (savedSize != 0)
        {
            targetSize = savedSize;
        }
        else
        {
            targetSize = 74;
        }
        int otherSize = *(int*)other;
        if (otherSize != 0)
        {
            sourceSize = otherSize;
        }
        else
        {
            sourceSize = 74;
        }
        int copySize;
        if (targetSize < sourceSize)
        {
            copySize = targetSize;
        }
        else
        {
            copySize = sourceSize;
        }
        memmove(target, other, (uint)copySize);
        *(int*)target = savedSize;
    }

    /// <summary>
    /// Uses the same smaller-of-two-sizes copy as DataSource_Assign, but the size tag lives at
    /// offset 54 and the caller supplies the default for zero tags. The destination's tag at offset
    /// 54 is restored after the copy.
    /// </summary>
    public static void InputStream_SafeCopy(dtsInputStream* dest, dtsInputStream* source, int defaultSize)
    {
        int sourceSize;
        int destSize;
        int savedSize = *(int*)((nint)dest + 54);
        if (savedSize != 0)
        {
            destSize = savedSize;
        }
        else
        {
            destSize = defaultSize;
        }
        int declaredSize = *(int*)((nint)source + 54);
        if (declaredSize != 0)
        {
            sourceSize = declaredSize;
        }
        else
        {
            sourceSize = defaultSize;
        }
        int copySize;
        if (destSize < sourceSize)
        {
            copySize = destSize;
        }
        else
        {
            copySize = sourceSize;
        }
        // Only the smaller of the two sizes is moved. If the source is larger, its extra bytes are
        // dropped; if the destination is larger, its extra bytes keep their old contents.
        memmove(dest, source, (uint)copySize);
        *(int*)((nint)dest + 54) = savedSize;
    }

    /// <summary>
    /// Same size-tagged copy, with the tag at offset 1602 of the file info.
    /// </summary>
    public static void FileInfo_SafeCopy(dtsFileInfo* dest, dtsFileInfo* source, int defaultSize)
    {
        int sourceSize;
        int destSize;
        int savedSize = *(int*)((nint)dest + 1602);
        if (savedSize != 0)
        {
            destSize = savedSize;
        }
        else
        {
            destSize = defaultSize;
        }
        int declaredSize = *(int*)((nint)source + 1602);
        if (declaredSize != 0)
        {
            sourceSize = declaredSize;
        }
        else
        {
            sourceSize = defaultSize;
        }
        int copySize;
        if (destSize < sourceSize)
        {
            copySize = destSize;
        }
        else
        {
            copySize = sourceSize;
        }
        memmove(dest, source, (uint)copySize);
        *(int*)((nint)dest + 1602) = savedSize;
    }

    /// <summary>
    /// Same size-tagged copy as FileInfo_SafeCopy, with the tag also at offset 1602.
    /// </summary>
    public static void ContainerItemInfo_SafeCopy(dtsContainerItemInfo* dest, dtsContainerItemInfo* source, int defaultSize)
    {
        int sourceSize;
        int destSize;
        int savedSize = *(int*)((nint)dest + 1602);
        if (savedSize != 0)
        {
            destSize = savedSize;
        }
        else
        {
            destSize = defaultSize;
        }
        int declaredSize = *(int*)((nint)source + 1602);
        if (declaredSize != 0)
        {
            sourceSize = declaredSize;
        }
        else
        {
            sourceSize = defaultSize;
        }
        int copySize;
        if (destSize < sourceSize)
        {
            copySize = destSize;
        }
        else
        {
            copySize = sourceSize;
        }
        memmove(dest, source, (uint)copySize);
        *(int*)((nint)dest + 1602) = savedSize;
    }

    /// <summary>
    /// Same as DataSource_Assign, except that the caller chooses the default used for a zero tag.
    /// </summary>
    public static void DataSource_SafeCopy(dtsDataSource* dest, dtsDataSource* source, int defaultSize)
    {
        int sourceSize;
        int destSize;
        int savedSize = *(int*)dest;
        if (savedSize != 0)
        {
            destSize = savedSize;
        }
        else
        {
            destSize = defaultSize;
        }
        int declaredSize = *(int*)source;
        if (declaredSize != 0)
        {
            sourceSize = declaredSize;
        }
        else
        {
            sourceSize = defaultSize;
        }
        int copySize;
        if (destSize < sourceSize)
        {
            copySize = destSize;
        }
        else
        {
            copySize = sourceSize;
        }
        memmove(dest, source, (uint)copySize);
        *(int*)dest = savedSize;
    }

    /// <summary>
    /// Same size-tagged copy, with the tag in the first int and a default chosen by the caller.
    /// </summary>
    public static void DataSourceFileInfo_SafeCopy(dtsDataSourceFileInfo* dest, dtsDataSourceFileInfo* source, int defaultSize)
    {
        int sourceSize;
        int destSize;
        int savedSize = *(int*)dest;
        if (savedSize != 0)
        {
            destSize = savedSize;
        }
        else
        {
            destSize = defaultSize;
        }
        int declaredSize = *(int*)source;
        if (declaredSize != 0)
        {
            sourceSize = declaredSize;
        }
        else
        {
            sourceSize = defaultSize;
        }
        int copySize;
        if (destSize < sourceSize)
        {
            copySize = destSize;
        }
        else
        {
            copySize = sourceSize;
        }
        memmove(dest, source, (uint)copySize);
        *(int*)dest = savedSize;
    }

    /// <summary>
    /// Calls HttpReader_Reset first and then stores the current GetTickCount value at offset 608, so that stamp
    /// records when the reader restarted.
    /// </summary>
    public static void HttpReader_Restart(HttpReader.CHttpReader* reader)
    {
        HttpReader_Reset(reader);
        *(int*)((nint)reader + 608) = (int)GetTickCount();
    }

    public static HttpReader.CHttpReader* HttpReader_CreateNone()
    {
        return null;
    }

    public static void DWStringFromUiString_Destroy(DWStringFromUiString* text)
    {
        DWString_Destroy((DWString*)text);
    }

    /// <summary>
    /// Returns 1 for the HTTP redirect codes 301, 302, 303 and 307, and 0 for every other value,
    /// including other 3xx codes.
    /// </summary>
    public static int IsRedirectStatus(int er)
    {
        int result;
        switch (er)
        {
            case 301:
            case 302:
            case 303:
            case 307:
                result = 1;
                break;
            default:
                result = 0;
                break;
        }
        return result;
    }

    public static void HttpReader_SetExtraString(HttpReader.CHttpReader* reader, sbyte* s)
    {
        DString_Assign((DString*)((nint)reader + 580), s);
    }

    /// <summary>
    /// Returns 0 for a final status below 300 and -1 for every failure. That includes a status of
    /// 300 or above, a failed step, and a server that still asks for authentication after five
    /// attempts.
    /// </summary>
    public static int WinHttpSession_Request(CWinHttpSession* session, sbyte* url, sbyte* verb, sbyte* postData, int postDataSize)
    {
        WinHttpSession_SetRequest(session, url, verb, postData, postDataSize);
        // Opens the WinHTTP session through WinHttpSession_Open only when no session handle is stored at offset
        // 332.
        if (*(int*)((nint)session + 332) == 0 && WinHttpSession_Open(session) == -1)
        {
            return -1;
        }
        // WinHttpSession_Connect closes any earlier request and connection handles, so each call
        // starts from a fresh connection.
        if (WinHttpSession_Connect(session) == -1)
        {
            return -1;
        }
        int attempt = 0;
        do
        {
            // The flag passed to WinHttpSession_SendRequest is 0 on the first attempt and 1 on each retry after an
            // authentication challenge.
            if (WinHttpSession_SendRequest(session, attempt > 0 ? 1 : 0) == -1)
            {
                return -1;
            }
            if (WinHttpSession_ReceiveResponse(session) == -1)
            {
                return -1;
            }
            // After WinHttpSession_ReceiveResponse, the status code is read from offset 84. A 401 or 407 asks for
            // credentials; any other status ends the loop at once.
            int status = *(int*)((nint)session + 84);
            if (status != 401 && status != 407)
            {
                int result = 0;
                // ~0 is -1, so any status of 300 or more, such as 404, is returned as a failure.
                if (*(int*)((nint)session + 84) >= 300)
                {
                    result = ~result;
                }
                return result;
            }
            // WinHttpSession_SetCredentials runs before the retry. When it fails, the result comes from WinHttpSession_RecordError(session, -1, 0)
            // and no further attempts are made.
            if (WinHttpSession_SetCredentials(session) == -1)
            {
                return WinHttpSession_RecordError(session, -1, 0);
            }
            attempt = attempt + 1;
        }
        while (attempt < 5);
        // Reached only after five answers of 401 or 407 in a row.
        return -1;
    }

    /// <summary>
    /// Replaces the connection handle at offset 336 with a new WinHttpConnect to the server name at
    /// offset 348 and the port at offset 556. It returns 0 on success, and on failure the result of
    /// WinHttpSession_RecordError.
    /// </summary>
    public static int WinHttpSession_Connect(CWinHttpSession* session)
    {
        int connection;
        // The request handle is closed before the connection handle, because in WinHTTP a request
        // is opened from a connection. Each closed slot is set to zero so it is not closed a
        // second time.
        if (*(int*)((nint)session + 336) != 0 || *(int*)((nint)session + 340) != 0)
        {
            uint requestHandle = (uint)(*(int*)((nint)session + 340));
            if (requestHandle != 0u)
            {
                WinHttpCloseHandle(requestHandle);
                *(int*)((nint)session + 340) = 0;
            }
            uint connectHandle = (uint)(*(int*)((nint)session + 336));
            if (connectHandle != 0u)
            {
                WinHttpCloseHandle(connectHandle);
                *(int*)((nint)session + 336) = 0;
            }
        }
        // Opens the session when it is missing, because WinHttpConnect needs the session handle at
        // offset 332.
        if (*(int*)((nint)session + 332) == 0 && WinHttpSession_Open(session) == -1)
        {
            return -1;
        }
        int serverName = *(int*)((nint)session + 348);
        connection = WinHttpConnect(*(int*)((nint)session + 332), serverName, *(ushort*)((nint)session + 556), 0u);
        *(int*)((nint)session + 336) = connection;
        // The zero handle is stored before this check, so after a failed connect the slot at
        // offset 336 reads as not connected.
        if (connection == 0)
        {
            return WinHttpSession_RecordError(session, -1, 0);
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 when a session already exists, and otherwise the result of WinHttpSession_Open.
    /// </summary>
    public static int WinHttpSession_EnsureOpen(CWinHttpSession* session)
    {
        if (*(int*)((nint)session + 332) == 0)
        {
            return WinHttpSession_Open(session);
        }
        return 0;
    }

    /// <summary>
    /// Uses the same request-then-connection closing order as WinHttpSession_Connect. The session
    /// handle at offset 332 is left open.
    /// </summary>
    public static void WinHttpSession_CloseHandles(CWinHttpSession* session)
    {
        uint requestHandle = (uint)(*(int*)((nint)session + 340));
        if (requestHandle != 0u)
        {
            WinHttpCloseHandle(requestHandle);
            *(int*)((nint)session + 340) = 0;
        }
        uint connectHandle = (uint)(*(int*)((nint)session + 336));
        if (connectHandle != 0u)
        {
            WinHttpCloseHandle(connectHandle);
            *(int*)((nint)session + 336) = 0;
        }
    }

    /// <summary>
    /// Hands the connect spec to HttpConnectSpec_CopyFrom together with the embedded spec at offset 172.
    /// </summary>
    public static void WinHttpSession_SetConnectSpec(CWinHttpSession* session, HttpReader.CHttpConnectSpec* cs)
    {
        HttpConnectSpec_CopyFrom((HttpReader.CHttpConnectSpec*)((nint)session + 172), cs);
    }

    /// <summary>
    /// Uses DString_Assign(target, source) to copy five strings from the 648–776 offset range into the 52–152
    /// range, then copies the int at offset 728 to offset 192.
    /// </summary>
    public static void HttpReaderWH_CopyResponseInfo(CHttpReaderWH* reader)
    {
        DString_Assign((DString*)((nint)reader + 128), (DString*)((nint)reader + 708));
        DString_Assign((DString*)((nint)reader + 52), (DString*)((nint)reader + 648));
        DString_Assign((DString*)((nint)reader + 72), (DString*)((nint)reader + 668));
        DString_Assign((DString*)((nint)reader + 92), (DString*)((nint)reader + 688));
        DString_Assign((DString*)((nint)reader + 152), (DString*)((nint)reader + 776));
        *(int*)((nint)reader + 192) = *(int*)((nint)reader + 728);
    }

    /// <summary>
    /// A positive code at offset 732 is reported with the value at offset 748. Otherwise the pair
    /// at offsets 796 and 812 is reported. The function always returns -1, so callers can return
    /// its result directly as a failure.
    /// </summary>
    public static int HttpReaderWH_SetError(CHttpReaderWH* reader)
    {
        int errorCode = *(int*)((nint)reader + 732);
        if (errorCode > 0)
        {
            HttpReader_SetError((HttpReader.CHttpReader*)reader, errorCode, *(int*)((nint)reader + 748));
        }
        else
        {
            HttpReader_SetError((HttpReader.CHttpReader*)reader, *(int*)((nint)reader + 796), *(int*)((nint)reader + 812));
        }
        return -1;
    }

    public static HttpReader.CHttpReader* CreateHttpReader()
    {
        return HttpReaderWH_Create();
    }

    /// <summary>
    /// Returns the same string it was given, so calls can be chained.
    /// </summary>
    public static DWString* DWString_AppendChar(DWString* text, sbyte ch)
    {
        DWString_AppendWChar(text, (ushort)ch);
        return text;
    }

    /// <summary>
    /// The byte at offset 0 marks the split fields at offsets 16 and 20 as stale, and the
    /// accumulated ticks at offset 12 start at zero. The start tick at offset 4 is not set until
    /// SimpleTimer_Start runs.
    /// </summary>
    public static CSimpleTimer* SimpleTimer_Construct(CSimpleTimer* timer)
    {
        *(sbyte*)timer = 1;
        *(int*)((nint)timer + 12) = 0;
        return timer;
    }

    /// <summary>
    /// Must be called before SimpleTimer_Stop or SimpleTimer_StopSingle, since both subtract this
    /// stored start tick.
    /// </summary>
    public static void SimpleTimer_Start(CSimpleTimer* timer)
    {
        *(int*)((nint)timer + 4) = clock();
    }

    /// <summary>
    /// Adds the span since the last start to the running total, so several start and stop pairs add
    /// up, and marks the split fields stale. For example, a total of 1200 plus a span from 5000 to
    /// 5300 gives 1500.
    /// </summary>
    public static void SimpleTimer_Stop(CSimpleTimer* timer)
    {
        int now = clock();
        *(int*)((nint)timer + 8) = now;
        *(int*)((nint)timer + 12) = *(int*)((nint)timer + 12) + (now - *(int*)((nint)timer + 4));
        *(sbyte*)timer = 1;
    }

    /// <summary>
    /// Replaces the total with this one span instead of adding to it.
    /// </summary>
    public static void SimpleTimer_StopSingle(CSimpleTimer* timer)
    {
        int now = clock();
        *(int*)((nint)timer + 8) = now;
        *(int*)((nint)timer + 12) = now - *(int*)((nint)timer + 4);
        *(sbyte*)timer = 1;
    }

    public static void SimpleTimer_Reset(CSimpleTimer* timer)
    {
        *(int*)((nint)timer + 12) = 0;
        *(sbyte*)timer = 1;
    }

    /// <summary>
    /// Recomputes the split only when the stale flag is set. For example, 2750 accumulated ticks
    /// give 750 at offset 16 and 2 at offset 20.
    /// </summary>
    public static void SimpleTimer_Update(CSimpleTimer* timer)
    {
        if (*(sbyte*)timer != 0)
        {
            int elapsed = *(int*)((nint)timer + 12);
            *(int*)((nint)timer + 16) = elapsed % 1000;
            *(int*)((nint)timer + 20) = elapsed / 1000;
            *(sbyte*)timer = 0;
        }
    }

    /// <summary>
    /// Refreshes the split the same way as SimpleTimer_Update, then rounds half up on the
    /// remainder. For example, 2750 gives 3 and 2499 gives 2.
    /// </summary>
    public static int SimpleTimer_GetRoundedSeconds(CSimpleTimer* timer)
    {
        if (*(sbyte*)timer != 0)
        {
            int elapsed = *(int*)((nint)timer + 12);
            *(int*)((nint)timer + 16) = elapsed % 1000;
            *(int*)((nint)timer + 20) = elapsed / 1000;
            *(sbyte*)timer = 0;
        }
        if (*(int*)((nint)timer + 16) >= 500)
        {
            return *(int*)((nint)timer + 20) + 1;
        }
        return *(int*)((nint)timer + 20);
    }

    /// <summary>
    /// Maps the open flags to a mode for OpenFileByName on the inner file at offset 8. On failure, it writes
    /// the ckl error into pErrorInfo when one is given.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool File_Open(CFile* file, ushort* filename, int openFlags, CFileException* pErrorInfo)
    {
        // The mode starts at 1. Flag 2 replaces it with 3, and flag 4096 ORs in 38, so flags
        // 2|4096 give 3|38 = 39.
        int mode = 1;
        if ((openFlags & 2) != 0)
        {
            mode = 3;
        }
        if ((openFlags & 4096) != 0)
        {
            mode = mode | 38;
        }
        CFile* inner = (CFile*)((nint)file + 8);
        if (OpenFileByName((DFile*)inner, filename, mode) == 0)
        {
            return true;
        }
        if (pErrorInfo != null)
        {
            FileExceptionSetErrorNumber(pErrorInfo, GetLastErrorCode((DFile*)inner));
        }
        return false;
    }

    /// <summary>
    /// Compares the 64-bit value at offset 16 first, then six 16-bit fields at offsets 0, 2, 6, 8,
    /// 10 and 12. The 16-bit field at offset 4 is not compared.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool FileStatus_Equals(CFileStatus* status, CFileStatus* other)
    {
        if (*(long*)((nint)status + 16) != *(long*)((nint)other + 16))
        {
            return false;
        }
        if (*(ushort*)status == *(ushort*)other
            && *(ushort*)((nint)status + 2) == *(ushort*)((nint)other + 2)
            && *(ushort*)((nint)status + 6) == *(ushort*)((nint)other + 6)
            && *(ushort*)((nint)status + 8) == *(ushort*)((nint)other + 8)
            && *(ushort*)((nint)status + 10) == *(ushort*)((nint)other + 10)
            && *(ushort*)((nint)status + 12) == *(ushort*)((nint)other + 12))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The int limit is widened to long. WriterToTemp_Write compares it with the running count at
    /// offset 256.
    /// </summary>
    public static void WriterToTemp_SetMemoryLimit(CWriterToTemp* writer, int v)
    {
        *(long*)((nint)writer + 248) = v;
    }

    /// <summary>
    /// Appends len bytes through the current target at offset 232 and adds len to the count at
    /// offset 256.
    /// </summary>
    public static void WriterToTemp_Write(CWriterToTemp* writer, sbyte* s, int len)
    {
        long written = *(long*)((nint)writer + 256);
        long newSize = len + written;
        // This block runs only when the count has reached the limit, the target is still the
        // in-memory writer at writer+32, and WriterToTemp_SpillToFile returns false.
        if (written >= *(long*)((nint)writer + 248)
            && (nint)(uint)(*(int*)((nint)writer + 232)) == (nint)writer + 32
            && !WriterToTemp_SpillToFile(writer))
        {
            // In that case, if the new total would reach 268435456 bytes (256 MiB), the data is
            // dropped without any write. Otherwise the limit doubles, for example from 1048576 to
            // 2097152, and the write goes ahead in memory.
            if (newSize >= 268435456L)
            {
                return;
            }
            *(long*)((nint)writer + 248) = *(long*)((nint)writer + 248) * 2L;
        }
        Writer_Write((CWriter*)*(int*)((nint)writer + 232), s, len);
        *(long*)((nint)writer + 256) = newSize;
    }

    /// <summary>
    /// The sum of the current count and the earlier total is taken before WriterToTemp_Reset runs. Afterwards it
    /// is stored at offset 264 as the new running total.
    /// </summary>
    public static void WriterToTemp_Commit(CWriterToTemp* writer)
    {
        long total = *(long*)((nint)writer + 256) + *(long*)((nint)writer + 264);
        WriterToTemp_Reset(writer);
        *(long*)((nint)writer + 264) = total;
    }

    /// <summary>
    /// The holder keeps the pointer at offset 0 and, at offset 4, a flag that is 1 only when the
    /// pointer is not null.
    /// </summary>
    public static CWriterToFilePtr* WriterToFilePtr_Construct(CWriterToFilePtr* holder, CWriterToFile* p)
    {
        *(int*)holder = (int)p;
        if (p == null)
        {
            *(int*)((nint)holder + 4) = 0;
        }
        else
        {
            *(int*)((nint)holder + 4) = 1;
        }
        return holder;
    }

    public static CWriterToFile* WriterToFilePtr_Get(CWriterToFilePtr* holder)
    {
        return (CWriterToFile*)(*(int*)holder);
    }

    public static CWriterToFile* WriterToFilePtr_Deref(CWriterToFilePtr* holder)
    {
        return (CWriterToFile*)(*(int*)holder);
    }

    public static CReaderPtr* ReaderPtr_Construct(CReaderPtr* holder, CReader* p)
    {
        *(int*)holder = (int)p;
        if (p == null)
        {
            *(int*)((nint)holder + 4) = 0;
        }
        else
        {
            *(int*)((nint)holder + 4) = 1;
        }
        return holder;
    }

    public static CReader* ReaderPtr_Get(CReaderPtr* holder)
    {
        return (CReader*)(*(int*)holder);
    }

    /// <summary>
    /// Clears the pointer and the flag without freeing the writer, so whoever holds the writer
    /// stays responsible for it.
    /// </summary>
    public static void WriterToFilePtr_Release(CWriterToFilePtr* holder)
    {
        *(int*)((nint)holder + 4) = 0;
        *(int*)holder = 0;
    }

    /// <summary>
    /// Clears the reader pointer and the flag in the same way, without freeing anything.
    /// </summary>
    public static void ReaderPtr_Release(CReaderPtr* holder)
    {
        *(int*)((nint)holder + 4) = 0;
        *(int*)holder = 0;
    }

    /// <summary>
    /// Reads the handle stored at offset 40, which lies inside the DFile embedded at offset 32,
    /// since DFile_GetHandle reads its handle at DFile offset 8.
    /// </summary>
    public static void* WriterToFile_GetHandle(CWriterToFile* writer)
    {
        return (void*)(*(int*)((nint)writer + 40));
    }

    public static void* DFile_GetHandle(DFile* file)
    {
        return (void*)(*(int*)((nint)file + 8));
    }

    /// <summary>
    /// The handle must be attached to the file input stream at offset 216 before InputStreamBuffer_SetStream runs, because
    /// InputStreamBuffer_SetStream binds the buffer to that stream's embedded descriptor.
    /// </summary>
    public static void InputFileBuffer_Attach(CInputFileBuffer* buffer, void* handle, [MarshalAs(UnmanagedType.U1)] bool bShouldClose)
    {
        CInputFileBuffer* fileStream = (CInputFileBuffer*)((nint)buffer + 216);
        FileInputStreamAttach((CFileInputStream*)fileStream, handle, bShouldClose);
        InputStreamBuffer_SetStream((CInputStreamBuffer*)buffer, InputStreamReader_GetStream((dtsInputStreamReader*)fileStream), 0);
    }

    /// <summary>
    /// Binds the reader at offset 152 to the string builder at offset 36 the first time it is asked
    /// for. The flag at offset 188 prevents later calls from rebinding it and restarting the read.
    /// </summary>
    public static CReader* WriterToMem_GetReader(CWriterToMem* writer)
    {
        if (*(byte*)((nint)writer + 188) == 0)
        {
            CWriterToMem* reader = (CWriterToMem*)((nint)writer + 152);
            *(int*)((nint)reader + 24) = (int)((nint)writer + 36);
            // Passing 0 to ReaderFromStringBuilder_LoadBlock starts reading at the first block.
            ReaderFromStringBuilder_LoadBlock((CReader_From_StringBuilder*)reader, 0);
            *(sbyte*)((nint)writer + 188) = 1;
        }
        return (CReader*)((nint)writer + 152);
    }

    /// <summary>
    /// Points the reader at a new builder and loads block 0, so reading starts over.
    /// </summary>
    public static void ReaderFromStringBuilder_Attach(CReader_From_StringBuilder* reader, DStringBuilder* aInput)
    {
        *(int*)((nint)reader + 24) = (int)aInput;
        ReaderFromStringBuilder_LoadBlock(reader, 0);
    }

    /// <summary>
    /// Counts the full blocks plus the partial block, which is counted even when it is empty. For
    /// example, 2 full blocks give 3.
    /// </summary>
    public static int StringBuilder_GetBlockCount(DStringBuilder* builder)
    {
        return *(int*)((nint)builder + 4) + 1;
    }

    /// <summary>
    /// Full blocks are always 8192 bytes, the last block has the length of the partial buffer at
    /// offset 100, and any index past that gives 0. For example, 2 full blocks with 300 bytes
    /// pending give sizes 8192, 8192, 300, 0.
    /// </summary>
    public static int StringBuilder_GetBlockSize(DStringBuilder* builder, int iBlock)
    {
        int fullBlocks = *(int*)((nint)builder + 4);
        if (iBlock < fullBlocks)
        {
            return 8192;
        }
        if (iBlock == fullBlocks)
        {
            return *(int*)((nint)builder + 100);
        }
        return 0;
    }

    /// <summary>
    /// Opens a temp file through the DFile embedded at offset 32, passing true to OpenTempFile.
    /// </summary>
    public static int WriterToFile_OpenTemp(CWriterToFile* writer, sbyte* nameSuffix)
    {
        return OpenTempFile((DFile*)((nint)writer + 32), nameSuffix, true);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool WriterToTemp_HasFile(CWriterToTemp* writer)
    {
        int hasFile;
        if (*(int*)((nint)writer + 224) == 0)
        {
            hasFile = 0;
        }
        else
        {
            hasFile = 1;
        }
        return hasFile != 0;
    }

    /// <summary>
    /// Returns 1 when the holder's pointer is zero, whatever its flag says.
    /// </summary>
    public static int WriterToFilePtr_IsNull(CWriterToFilePtr* holder)
    {
        return *(int*)holder == 0 ? 1 : 0;
    }

    /// <summary>
    /// true stores 0 at offset 24, and false stores 512.
    /// </summary>
    public static void Writer_SetOptions(CWriter* writer, [MarshalAs(UnmanagedType.U1)] bool v)
    {
        if (v)
        {
            *(int*)((nint)writer + 24) = 0;
        }
        else
        {
            *(int*)((nint)writer + 24) = 512;
        }
    }

    public static void ReaderFromStringBuilder_Destroy(CReader_From_StringBuilder* reader)
    {
        Reader_Destroy((CReader*)reader);
    }

    /// <summary>
    /// Once the failure byte at offset 32 is set, every later write is ignored.
    /// </summary>
    public static void WriterToMem_Write(CWriterToMem* writer, sbyte* s, int len)
    {
        if (*(byte*)((nint)writer + 32) == 0)
        {
            CWriterToMem* builder = (CWriterToMem*)((nint)writer + 36);
            bool ok;
            // Writes under 8192 bytes go into the partial buffer, and any full blocks are then
            // moved out. Larger writes go straight to StringBuilder_AppendBytes.
            if (len < 8192)
            {
                DString_AppendBytes((DString*)((nint)builder + 96), s, len);
                ok = StringBuilder_FlushFullBlocks((DStringBuilder*)builder);
            }
            else
            {
                ok = StringBuilder_AppendBytes((DStringBuilder*)builder, s, len);
            }
            *(bool*)((nint)writer + 32) = !ok;
        }
    }

    /// <summary>
    /// Moves complete 8192-byte blocks out of the partial buffer at offset 96 until fewer than 8192
    /// bytes remain. It returns false as soon as StringBuilder_AddBlock fails.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool StringBuilder_FlushFullBlocks(DStringBuilder* builder)
    {
        if (*(int*)((nint)builder + 100) >= 8192)
        {
            DStringBuilder* blockField = (DStringBuilder*)((nint)builder + 108);
            do
            {
                int block = *(int*)blockField;
                if (!StringBuilder_AddBlock(builder, block))
                {
                    return false;
                }
                // The first 8192 bytes are cut from the partial buffer after each block is stored.
                // For example, 20000 pending bytes flush two blocks and leave 3616.
                DString_Delete((DString*)((nint)builder + 96), 0, 8192);
            }
            while (*(int*)((nint)builder + 100) >= 8192);
        }
        return true;
    }

    /// <summary>
    /// Clears the offset within the block and reloads block 0.
    /// </summary>
    public static void ReaderFromStringBuilder_Rewind(CReader_From_StringBuilder* reader)
    {
        *(int*)((nint)reader + 16) = 0;
        ReaderFromStringBuilder_LoadBlock(reader, 0);
    }

    /// <summary>
    /// Clears both read offsets, then loads the block after the current index at offset 28. It
    /// returns false at once when no builder is attached at offset 24.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ReaderFromStringBuilder_NextBlock(CReader_From_StringBuilder* reader)
    {
        *(int*)((nint)reader + 16) = 0;
        *(int*)((nint)reader + 20) = 0;
        if (*(int*)((nint)reader + 24) == 0)
        {
            return false;
        }
        return ReaderFromStringBuilder_LoadBlock(reader, *(int*)((nint)reader + 28) + 1);
    }

    /// <summary>
    /// Opens subKey under the parent key's handle through RegistryKey_OpenSubKey.
    /// </summary>
    public static int RegistryKey_Open(CRegistryKey* key, CRegistryKey* parent, sbyte* subKey)
    {
        return RegistryKey_OpenSubKey(key, *(int*)parent, subKey, 0u);
    }

    /// <summary>
    /// Calls RegistryKey_OpenSubKey with a root handle of 0 and passes the whole path.
    /// </summary>
    public static int RegistryKey_Open(CRegistryKey* key, sbyte* path)
    {
        return RegistryKey_OpenSubKey(key, 0, path, 0u);
    }

    public static HKEY__* RegistryKey_GetHandle(CRegistryKey* key)
    {
        return (HKEY__*)(*(int*)key);
    }

    /// <summary>
    /// Returns the error code saved by RegistryKey_Fail, or 0 after construction or closing.
    /// </summary>
    public static uint RegistryKey_GetLastError(CRegistryKey* key)
    {
        return (uint)(*(int*)((nint)key + 4));
    }

    /// <summary>
    /// Stores GetLastError only when it is nonzero, so an earlier error is not overwritten by 0. It
    /// always clears the handle and returns -1.
    /// </summary>
    public static int RegistryKey_Fail(CRegistryKey* key)
    {
        uint error = GetLastError();
        if (error != 0u)
        {
            *(int*)((nint)key + 4) = (int)error;
        }
        *(int*)key = 0;
        return -1;
    }

    public static CRegistryKey* RegistryKey_Construct(CRegistryKey* key)
    {
        *(int*)key = 0;
        *(int*)((nint)key + 4) = 0;
        return key;
    }

    /// <summary>
    /// Closes the handle only when it is nonzero, then clears both fields, so calling it twice is
    /// harmless.
    /// </summary>
    public static void RegistryKey_Close(CRegistryKey* key)
    {
        uint handle = (uint)(*(int*)key);
        if (handle != 0u)
        {
            RegCloseKey(handle);
        }
        *(int*)key = 0;
        *(int*)((nint)key + 4) = 0;
    }

    public static void RegistryKey_Destroy(CRegistryKey* key)
    {
        uint handle = (uint)(*(int*)key);
        if (handle != 0u)
        {
            RegCloseKey(handle);
        }
        *(int*)key = 0;
        *(int*)((nint)key + 4) = 0;
    }

    /// <summary>
    /// Index 0 maps to the fixed root value -2147483647, index 1 to -2147483646, and any other
    /// index to null.
    /// </summary>
    public static HKEY__* RegistryRootFromIndex(int p)
    {
        if (p != 0)
        {
            int root;
            if (p == 1)
            {
                root = -2147483646;
            }
            else
            {
                root = 0;
            }
            return (HKEY__*)root;
        }
        return (HKEY__*)(-2147483647);
    }

    /// <summary>
    /// Maps the parent index to a root the same way as RegistryRootFromIndex, then opens subkey
    /// under that root.
    /// </summary>
    public static int RegistryKey_OpenRoot(CRegistryKey* key, int parent, sbyte* subkey)
    {
        int root;
        if (parent != 0)
        {
            if (parent == 1)
            {
                root = -2147483646;
            }
            else
            {
                root = 0;
            }
        }
        else
        {
            root = -2147483647;
        }
        return RegistryKey_OpenSubKey(key, root, subkey, 0u);
    }

    /// <summary>
    /// Checks three name prefixes in a fixed order, without regard to case, and the first match
    /// wins. On a match, offset is set to the prefix length plus one, skipping one character after
    /// the prefix. With no match, offset is 0 and the result is null.
    /// </summary>
    public static HKEY__* RegistryRootFromName(sbyte* name, int* offset)
    {
        uint prefixLength = strlen(hkeyLocalMachineName);
        if (_strnicmp(name, hkeyLocalMachineName, prefixLength) == 0)
        {
            *offset = (int)strlen(hkeyLocalMachineName) + 1;
            return (HKEY__*)(-2147483646);
        }
        prefixLength = strlen(hkeyCurrentUserName);
        if (_strnicmp(name, hkeyCurrentUserName, prefixLength) == 0)
        {
            *offset = (int)strlen(hkeyCurrentUserName) + 1;
            return (HKEY__*)(-2147483647);
        }
        prefixLength = strlen(hkeyClassesRootName);
        if (_strnicmp(name, hkeyClassesRootName, prefixLength) == 0)
        {
            *offset = (int)strlen(hkeyClassesRootName) + 1;
            return (HKEY__*)int.MinValue;
        }
        *offset = 0;
        return null;
    }

    /// <summary>
    /// Uses the same index-to-root mapping as RegistryKey_OpenRoot, but creates the key through
    /// RegistryKey_CreateSubKey.
    /// </summary>
    public static int RegistryKey_CreateRoot(CRegistryKey* key, int parent, sbyte* subkey)
    {
        HKEY__* root;
        if (parent != 0)
        {
            int handle;
            if (parent == 1)
            {
                handle = -2147483646;
            }
            else
            {
                handle = 0;
            }
            root = (HKEY__*)handle;
        }
        else
        {
            root = (HKEY__*)(-2147483647);
        }
        return RegistryKey_CreateSubKey(key, root, subkey, 0u);
    }

    /// <summary>
    /// Uses the same index-to-root mapping, and deletes keyPath through RegistryKey_DeleteSubKey.
    /// </summary>
    public static int RegistryKey_DeleteKey(CRegistryKey* key, int parent, sbyte* keyPath)
    {
        HKEY__* root;
        if (parent != 0)
        {
            int handle;
            if (parent == 1)
            {
                handle = -2147483646;
            }
            else
            {
                handle = 0;
            }
            root = (HKEY__*)handle;
        }
        else
        {
            root = (HKEY__*)(-2147483647);
        }
        return RegistryKey_DeleteSubKey(key, root, keyPath, 0u);
    }

    public static void RegistryKey_DeleteValue(CRegistryKey* key, ushort* val)
    {
        RegDeleteValueW(*(int*)key, val);
    }

    /// <summary>
    /// Returns 1 when a handle is stored and 0 otherwise.
    /// </summary>
    public static int RegistryKey_IsOpen(CRegistryKey* key)
    {
        int isOpen;
        if (*(int*)key == 0)
        {
            isOpen = 0;
        }
        else
        {
            isOpen = 1;
        }
        return isOpen;
    }

    /// <summary>
    /// Writes each name with the value at the same index, and does nothing when the key is not
    /// open.
    /// </summary>
    public static void RegistryKey_WriteValues(CRegistryKey* key, DStringSet* names, DStringSet* values)
    {
        if (*(int*)key != 0)
        {
            // The count comes from names, so values needs at least that many entries.
            for (int index = 0; index < DStringSet_GetCount(names); index++)
            {
                RegistryKey_SetStringValue(key, DStringSet_GetAt(names, index), DStringSet_GetAt(values, index));
            }
        }
    }

    /// <summary>
    /// Runs basic_ifstream_Destroy and then basic_ios_Destroy on the base part at offset 100.
    /// </summary>
    public static void StdStream_DestroyBase(std.basic_ifstream* stream)
    {
        std.basic_ifstream* streamBase = (std.basic_ifstream*)((nint)stream + 100);
        basic_ifstream_Destroy(streamBase);
        basic_ios_Destroy((std.basic_ios*)streamBase);
    }

    /// <summary>
    /// Frees the item storage at offset 8 only when it is present, then clears it together with the
    /// two fields at offsets 0 and 4, leaving an empty set.
    /// </summary>
    public static void FieldSet_Destroy(CXmlReader.FieldSet* fieldSet)
    {
        CXmlReader.FieldSet* itemsField = (CXmlReader.FieldSet*)((nint)fieldSet + 8);
        uint items = (uint)(*(int*)itemsField);
        if (items != 0u)
        {
            free((void*)items);
            *(int*)itemsField = 0;
        }
        *(int*)fieldSet = 0;
        *(int*)((nint)fieldSet + 4) = 0;
    }

    /// <summary>
    /// Returns 0 when the counts differ. Otherwise it compares each 120-byte entry of both arrays,
    /// first the wide string at entry offset 24 and then the one at offset 0, and returns 0 at the
    /// first difference.
    /// </summary>
    public static int IndexLibrary_Equals(CIndexLibrary* library, CIndexLibrary* other)
    {
        int count = *(int*)((nint)other + 4);
        if (*(int*)((nint)library + 4) != count)
        {
            return 0;
        }
        for (int index = 0, offset = 0; index < count; index++, offset += 120)
        {
            IndexLibraryEntry* mine;
            IndexLibraryEntry* theirs;
            if (offset >= 0 && index < *(int*)((nint)library + 4))
            {
                mine = (IndexLibraryEntry*)(*(int*)((nint)library + 8) + offset);
            }
            else
            {
                mine = (IndexLibraryEntry*)(*(int*)((nint)library + 8));
            }
            if (offset >= 0 && index < count)
            {
                theirs = (IndexLibraryEntry*)(*(int*)((nint)other + 8) + offset);
            }
            else
            {
                theirs = (IndexLibraryEntry*)(*(int*)((nint)other + 8));
            }
            if (wcscmp((ushort*)*(int*)((nint)mine + 24), (ushort*)*(int*)((nint)theirs + 24)) != 0)
            {
                return 0;
            }
            if (wcscmp((ushort*)*(int*)mine, (ushort*)*(int*)theirs) != 0)
            {
                return 0;
            }
            count = *(int*)((nint)other + 4);
        }
        return 1;
    }

    /// <summary>
    /// Entries are 60 bytes apart, so index 2 is at base + 120. An index out of range returns the
    /// first entry, not null.
    /// </summary>
    public static CUserThesaurusItem* UserThesaurusItems_GetAt(CUserThesaurusTable* items, int i)
    {
        if (i >= 0 && i < *(int*)((nint)items + 4))
        {
            return (CUserThesaurusItem*)(i * 60 + *(int*)((nint)items + 8));
        }
        return (CUserThesaurusItem*)(*(int*)((nint)items + 8));
    }

    public static int UserThesaurusItems_GetCount(CUserThesaurusTable* items)
    {
        return *(int*)((nint)items + 4);
    }

    public static int ItemArray_GetCount(CStemmingRuleTable* items)
    {
        return *(int*)((nint)items + 4);
    }

    /// <summary>
    /// Entries are 276 bytes apart, so index 1 is at base + 276. An index out of range also returns
    /// the first entry.
    /// </summary>
    public static ToIndexItem* ToIndexItems_GetAt(CToIndexList* items, int i)
    {
        if (i >= 0 && i < *(int*)((nint)items + 4))
        {
            return (ToIndexItem*)(i * 276 + *(int*)((nint)items + 8));
        }
        return (ToIndexItem*)(*(int*)((nint)items + 8));
    }

    public static int ToIndexItems_GetCount(CToIndexList* items)
    {
        return *(int*)((nint)items + 4);
    }

    /// <summary>
    /// Returns the buffer object on success, and null when no file is open at offset 88 or setvbuf
    /// fails.
    /// </summary>
    public static std.basic_streambuf* FileBuf_SetBuf(std.basic_filebuf* fileBuf, sbyte* _Buffer, int _Count)
    {
        uint file = (uint)(*(int*)((nint)fileBuf + 88));
        if (file != 0u)
        {
            int mode;
            // Passing a null buffer with a count of 0 selects mode 4. Any other pair selects mode
            // 0 and uses the caller's buffer.
            if (_Buffer == null && _Count == 0)
            {
                mode = 4;
            }
            else
            {
                mode = 0;
            }
            if (setvbuf(file, _Buffer, mode, (uint)_Count) == 0)
            {
                return (std.basic_streambuf*)fileBuf;
            }
        }
        return null;
    }

    public static void FileBuf_Imbue(std.basic_filebuf* fileBuf, std.locale* _Loc)
    {
        basic_filebuf_Initcvt(fileBuf, use_facet(_Loc));
    }

    /// <summary>
    /// When the capacity at offset 24 is 16 or more, the data lives on the heap and the pointer at
    /// offset 4 is freed. The string is then reset to an empty inline buffer with capacity 15.
    /// </summary>
    public static void* String_DeletingDestructor(std.basic_string* str, uint flags)
    {
        if (16u <= (uint)(*(int*)((nint)str + 24)))
        {
            delete((void*)(*(int*)((nint)str + 4)));
        }
        *(int*)((nint)str + 24) = 15;
        *(int*)((nint)str + 20) = 0;
        *(sbyte*)((nint)str + 4) = 0;
        // Flag bit 1 also frees the string object itself.
        if ((flags & 1u) != 0u)
        {
            delete(str);
        }
        return str;
    }

    /// <summary>
    /// Sets the empty inline state before basic_string_assign fills the string, since basic_string_assign works from that state.
    /// </summary>
    public static std.basic_string* String_ConstructFill(std.basic_string* str, uint _Count, sbyte _Ch)
    {
        *(int*)((nint)str + 24) = 15;
        *(int*)((nint)str + 20) = 0;
        *(sbyte*)((nint)str + 4) = 0;
        basic_string_assign(str, _Count, _Ch);
        return str;
    }

    public static std.basic_string.iterator* String_Begin(std.basic_string* str, std.basic_string.iterator* result)
    {
        int data;
        // Uses the same capacity test as the destructor to choose between the heap pointer and the
        // inline buffer at offset 4.
        if (16u <= (uint)(*(int*)((nint)str + 24)))
        {
            data = *(int*)((nint)str + 4);
        }
        else
        {
            data = (int)((nint)str + 4);
        }
        *(int*)result = data;
        return result;
    }

    public static sbyte* StringIterator_Get(std.basic_string.iterator* iterator)
    {
        return (sbyte*)(*(int*)iterator);
    }

    public static std.basic_filebuf* FileBuf_Close(std.basic_filebuf* fileBuf)
    {
        // Resets the buffer only when a file is open, basic_filebuf_Endwrite succeeds and fclose returns 0. Otherwise
        // it returns null and leaves the state unchanged.
        if (*(int*)((nint)fileBuf + 88) != 0 && basic_filebuf_Endwrite(fileBuf) && fclose((uint)*(int*)((nint)fileBuf + 88)) == 0)
        {
            *(sbyte*)((nint)fileBuf + 84) = 0;
            *(sbyte*)((nint)fileBuf + 76) = 0;
            basic_streambuf_Init((std.basic_streambuf*)fileBuf);
            *(int*)((nint)fileBuf + 88) = 0;
            *(int*)((nint)fileBuf + 80) = basic_filebuf_Stinit;
            *(int*)((nint)fileBuf + 64) = basic_filebuf_Stinit;
            *(int*)((nint)fileBuf + 60) = 0;
            return fileBuf;
        }
        return null;
    }

    /// <summary>
    /// Sets both mid pointers to their start positions and returns 3, so nothing is consumed from
    /// the input or written to the output.
    /// </summary>
    public static int Codecvt_NoConvert(std.codecvt* codecvt, int* state, sbyte* _First1, sbyte* last1, sbyte** _Mid1, sbyte* _First2, sbyte* last2, sbyte** _Mid2)
    {
        *(int*)_Mid1 = (int)_First1;
        *(int*)_Mid2 = (int)_First2;
        return 3;
    }

    /// <summary>
    /// The registry root names that RegistryRootFromName matches: hkeyLocalMachineName for the -2147483646 root,
    /// hkeyCurrentUserName for -2147483647 and hkeyClassesRootName for int.MinValue. Hidden strings: their text is not shown here.
    /// </summary>
    public static sbyte* hkeyClassesRootName;

    public static sbyte* hkeyCurrentUserName;

    public static sbyte* hkeyLocalMachineName;

    /// <summary>
    /// Writes len bytes through the writer. The kind of writer is the first int, set by whoever
    /// constructs it: 1 for a memory writer (WriterToMem_Write), 2 for a file writer (Write on the
    /// DFile at offset 32), 3 for a temp writer (WriterToTemp_Write). Other kinds take nothing.
    /// </summary>
    public static void Writer_Write(CWriter* writer, void* data, int len)
    {
        switch (*(int*)writer)
        {
            case 1:
                WriterToMem_Write((CWriterToMem*)writer, (sbyte*)data, len);
                break;
            case 2:
                Write((DFile*)((nint)writer + 32), data, len);
                break;
            case 3:
                WriterToTemp_Write((CWriterToTemp*)writer, (sbyte*)data, len);
                break;
        }
    }

    /// <summary>
    /// Moves the temp writer to a file: a new file writer (kind 2) opens a temp file, the memory
    /// writer's blocks at offset 32 are written to it in order, and
    /// the memory writer is emptied. The file writer is then held at offset 224 and becomes the
    /// target at 232. Returns false, with the memory writer as it was, when the file cannot be
    /// opened or written.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool WriterToTemp_SpillToFile(CWriterToTemp* writer)
    {
        // The DFile embedded at offset 32 runs past the 44 bytes CWriterToFile is declared with.
        CWriterToFile* file = (CWriterToFile*)malloc((uint)(32 + sizeof(DFile)));
        if (file == null)
        {
            return false;
        }
        *(int*)file = 2;
        DStringBuilder* builder = (DStringBuilder*)((nint)writer + 68);
        bool ok = WriterToFile_OpenTemp(file, null) == 0;
        for (int i = 0; ok && i < StringBuilder_GetBlockCount(builder); i++)
        {
            int size = StringBuilder_GetBlockSize(builder, i);
            int block = i < *(int*)((nint)builder + 4) ? *(int*)(*(int*)((nint)builder + 8) + i * 4) : *(int*)((nint)builder + 108);
            ok = size == 0 || Write((DFile*)((nint)file + 32), (void*)block, size) == size;
        }
        if (!ok)
        {
            CloseAndCleanup((DFile*)((nint)file + 32));
            DString_Destroy((DString*)((nint)file + 32 + 88));
            free(file);
            return false;
        }
        for (int i = 0; i < *(int*)((nint)builder + 4); i++)
        {
            free((void*)*(int*)(*(int*)((nint)builder + 8) + i * 4));
        }
        CharPtrArray_FreeAndReset((CCharPtrArray*)builder);
        DString_Truncate((DString*)((nint)builder + 96), 0);
        *(sbyte*)((nint)writer + 220) = 0;
        WriterToFilePtr_Construct((CWriterToFilePtr*)((nint)writer + 224), file);
        *(int*)((nint)writer + 232) = (int)file;
        return true;
    }

    /// <summary>
    /// Empties the temp writer: the memory writer at offset 32 gives back its blocks and partial
    /// text and clears its failure byte and reader flag, a file writer held at 224 is closed and
    /// freed, the target at 232 is the memory writer (kind 1) again, and the count at 256 and the
    /// total at 264 go back to zero.
    /// </summary>
    public static void WriterToTemp_Reset(CWriterToTemp* writer)
    {
        DStringBuilder* builder = (DStringBuilder*)((nint)writer + 68);
        for (int i = 0; i < *(int*)((nint)builder + 4); i++)
        {
            free((void*)*(int*)(*(int*)((nint)builder + 8) + i * 4));
        }
        CharPtrArray_FreeAndReset((CCharPtrArray*)builder);
        DString_Truncate((DString*)((nint)builder + 96), 0);
        *(sbyte*)((nint)writer + 64) = 0;
        *(sbyte*)((nint)writer + 220) = 0;
        CWriterToFile* file = WriterToFilePtr_Get((CWriterToFilePtr*)((nint)writer + 224));
        if (file != null)
        {
            CloseAndCleanup((DFile*)((nint)file + 32));
            DString_Destroy((DString*)((nint)file + 32 + 88));
            free(file);
            WriterToFilePtr_Release((CWriterToFilePtr*)((nint)writer + 224));
        }
        *(int*)((nint)writer + 32) = 1;
        *(int*)((nint)writer + 232) = (int)((nint)writer + 32);
        *(long*)((nint)writer + 256) = 0L;
        *(long*)((nint)writer + 264) = 0L;
    }

    /// <summary>
    /// Destroys a reader's text buffer: the buffer at offset 8 is freed when the flag at 4 says the
    /// reader owns it, and the pointer, the capacity at 12 and the flag are cleared.
    /// </summary>
    public static void Reader_Destroy(CReader* reader)
    {
        if (*(int*)((nint)reader + 4) != 0)
        {
            free((void*)*(int*)((nint)reader + 8));
        }
        *(int*)((nint)reader + 8) = 0;
        *(int*)((nint)reader + 12) = 0;
        *(int*)((nint)reader + 4) = 0;
    }

    /// <summary>
    /// Loads block iBlock of the builder at offset 24 as the reader's text, without copying: the
    /// buffer at 8 points into the block, which the reader does not own (flag at 4 is 0), and the
    /// capacity at 12 and the length at 20 take the block's size. The index goes to 28. Returns
    /// false, changing nothing, when there is no builder or no such block.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ReaderFromStringBuilder_LoadBlock(CReader_From_StringBuilder* reader, int iBlock)
    {
        DStringBuilder* builder = (DStringBuilder*)(*(int*)((nint)reader + 24));
        if (builder == null || iBlock < 0 || iBlock >= StringBuilder_GetBlockCount(builder))
        {
            return false;
        }
        int size = StringBuilder_GetBlockSize(builder, iBlock);
        // Full blocks are listed in the pointer array at the builder's start (data at offset 8);
        // the last block is the partial text at offset 108.
        if (iBlock < *(int*)((nint)builder + 4))
        {
            *(int*)((nint)reader + 8) = *(int*)(*(int*)((nint)builder + 8) + iBlock * 4);
        }
        else
        {
            *(int*)((nint)reader + 8) = *(int*)((nint)builder + 108);
        }
        *(int*)((nint)reader + 4) = 0;
        *(int*)((nint)reader + 12) = size;
        *(int*)((nint)reader + 20) = size;
        *(int*)((nint)reader + 28) = iBlock;
        return true;
    }

    /// <summary>
    /// Stores the 8192 bytes at block as the builder's next full block: a copy is made and its
    /// address goes into the pointer array at the builder's start (capacity 0, count 4, data 8),
    /// which CharPtrArray_Grow grows. Returns false when no memory is left.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool StringBuilder_AddBlock(DStringBuilder* builder, int block)
    {
        int count = *(int*)((nint)builder + 4);
        void* copy = malloc(8192u);
        if (copy == null)
        {
            return false;
        }
        CharPtrArray_Grow((CCharPtrArray*)builder, count + 1);
        if (*(int*)builder <= count)
        {
            free(copy);
            return false;
        }
        memmove(copy, (void*)block, 8192u);
        *(int*)(*(int*)((nint)builder + 8) + count * 4) = (int)copy;
        *(int*)((nint)builder + 4) = count + 1;
        return true;
    }

    /// <summary>
    /// Appends len bytes, keeping their order with what is pending: the partial buffer at offset
    /// 96 is first topped up to 8192 bytes and flushed, then each further 8192 bytes of s is stored
    /// as a block through StringBuilder_AddBlock without passing the partial buffer, and the rest is left there.
    /// Returns false as soon as a block cannot be stored.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool StringBuilder_AppendBytes(DStringBuilder* builder, sbyte* s, int len)
    {
        int pending = *(int*)((nint)builder + 100);
        if (pending > 0)
        {
            int fill = Math.Min(8192 - pending, len);
            DString_AppendBytes((DString*)((nint)builder + 96), s, fill);
            s += fill;
            len -= fill;
            if (!StringBuilder_FlushFullBlocks(builder))
            {
                return false;
            }
        }
        while (len >= 8192)
        {
            if (!StringBuilder_AddBlock(builder, (int)s))
            {
                return false;
            }
            s += 8192;
            len -= 8192;
        }
        DString_AppendBytes((DString*)((nint)builder + 96), s, len);
        return true;
    }

    /// <summary>
    /// Binds the buffer to a stream: the descriptor is copied into the reader at offset 52, the
    /// buffer holds no text (position 16, length 20), the end flag at 24 and the fill count at 48
    /// are cleared, and the stream offsets at 32 and 40 are set to offset, where the next fill
    /// reads from.
    /// </summary>
    public static void InputStreamBuffer_SetStream(CInputStreamBuffer* buffer, dtsInputStream* stream, int offset)
    {
        InputStreamReader_SetStream((dtsInputStreamReader*)((nint)buffer + 52), stream);
        *(int*)((nint)buffer + 16) = 0;
        *(int*)((nint)buffer + 20) = 0;
        *(sbyte*)((nint)buffer + 24) = 0;
        *(long*)((nint)buffer + 32) = offset;
        *(long*)((nint)buffer + 40) = offset;
        *(int*)((nint)buffer + 48) = 0;
    }

    /// <summary>
    /// Opens subKey under root for reading (KEY_READ with the extra access bits in sam) and keeps
    /// the handle at offset 0. A root of 0 is taken from the name's prefix by RegistryRootFromName,
    /// which also skips that prefix. Returns 0, or -1 through RegistryKey_Fail with the error.
    /// </summary>
    public static int RegistryKey_OpenSubKey(CRegistryKey* key, int root, sbyte* subKey, uint sam)
    {
        int offset = 0;
        if (root == 0)
        {
            root = (int)RegistryRootFromName(subKey, &offset);
        }
        int handle;
        int error = RegOpenKeyExA(root, subKey + offset, 0u, 131097u | sam, &handle);
        if (error != 0)
        {
            SetLastError((uint)error);
            return RegistryKey_Fail(key);
        }
        *(int*)key = handle;
        return 0;
    }

    /// <summary>
    /// Creates or opens subkey under root with full access (KEY_ALL_ACCESS with sam) and keeps the
    /// handle at offset 0. Returns 0, or -1 through RegistryKey_Fail with the error.
    /// </summary>
    public static int RegistryKey_CreateSubKey(CRegistryKey* key, HKEY__* root, sbyte* subkey, uint sam)
    {
        int handle;
        int error = RegCreateKeyExA((int)root, subkey, 0u, null, 0u, 983103u | sam, null, &handle, null);
        if (error != 0)
        {
            SetLastError((uint)error);
            return RegistryKey_Fail(key);
        }
        *(int*)key = handle;
        return 0;
    }

    /// <summary>
    /// Deletes keyPath under root, with the access bits in sam choosing the registry view. Returns
    /// 0, or -1 with the error kept at offset 4; the key's own handle is left as it is.
    /// </summary>
    public static int RegistryKey_DeleteSubKey(CRegistryKey* key, HKEY__* root, sbyte* keyPath, uint sam)
    {
        int error = RegDeleteKeyExA((int)root, keyPath, sam, 0u);
        if (error != 0)
        {
            *(int*)((nint)key + 4) = error;
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Stores value under name in the open key as a string value (REG_SZ, with its terminator).
    /// Returns 0, or -1 with the error kept at offset 4.
    /// </summary>
    public static int RegistryKey_SetStringValue(CRegistryKey* key, sbyte* name, sbyte* value)
    {
        int error = RegSetValueExA(*(int*)key, name, 0u, 1u, (byte*)value, strlen(value) + 1u);
        if (error != 0)
        {
            *(int*)((nint)key + 4) = error;
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Stores the request in the session: the url as given (DString at 64), https or not (344), the
    /// server name (UTF-16 at the pointer in 348, which WinHttpSession_Connect hands on), the port
    /// (556; 80 or 443 unless the url names one), the path with its query (UTF-16 at 372), the verb
    /// (UTF-16 at 396) and the post data with its size (420, 424), which must outlive the request.
    /// </summary>
    public static void WinHttpSession_SetRequest(CWinHttpSession* session, sbyte* url, sbyte* verb, sbyte* postData, int postDataSize)
    {
        DString_Assign((DString*)((nint)session + 64), url);
        sbyte* server = strstr(url, Text("://\0"u8));
        server = server != null ? server + 3 : url;
        int secure = _strnicmp(url, Text("https:\0"u8), 6u) == 0 ? 1 : 0;
        sbyte* path = FindCharOrEnd(server, 47);
        sbyte* query = FindCharOrEnd(server, 63);
        if (query < path)
        {
            path = query;
        }
        sbyte* port = strchr(server, 58);
        if (port == null || port > path)
        {
            port = path;
        }
        *(int*)((nint)session + 344) = secure;
        *(ushort*)((nint)session + 556) = (ushort)(port < path ? atoi(port + 1) : (secure != 0 ? 443 : 80));
        WinHttpSession_SetText((int*)((nint)session + 348), server, (int)(port - server));
        WinHttpSession_SetText((int*)((nint)session + 372), *path != 0 ? path : Text("/\0"u8), *path != 0 ? (int)strlen(path) : 1);
        WinHttpSession_SetText((int*)((nint)session + 396), verb, (int)strlen(verb));
        *(int*)((nint)session + 420) = (int)postData;
        *(int*)((nint)session + 424) = postDataSize;
    }

    /// <summary>
    /// Replaces the UTF-16 text whose pointer is in slot with len bytes of UTF-8 text.
    /// </summary>
    public static void WinHttpSession_SetText(int* slot, sbyte* text, int len)
    {
        if (*slot != 0)
        {
            free((void*)*slot);
        }
        ushort* wide = (ushort*)malloc((uint)(len * 2 + 2));
        System.Text.Encoding.UTF8.GetChars((byte*)text, len, (char*)wide, len);
        *slot = (int)wide;
    }

    /// <summary>
    /// Opens the WinHTTP session (332) with the user agent (140), the proxy when the block at 108
    /// has data (ProxyUrl at 116 without its scheme, port at 112) and the four timeouts at 20 of the
    /// session's connect spec (172), when any is set.
    /// </summary>
    public static int WinHttpSession_Open(CWinHttpSession* session)
    {
        nint spec = (nint)session + 172;
        ushort* agent = null;
        ushort* proxy = null;
        if (!strIsBlank(DString_GetText((DString*)(spec + 140))))
        {
            agent = DString_ToUnicode((DString*)(spec + 140));
        }
        if (*(int*)(spec + 108) != 0)
        {
            DString* name = (DString*)malloc(20u);
            sbyte* host = strstr(DString_GetText((DString*)(spec + 116)), Text("://\0"u8));
            DString_Assign(name, host != null ? host + 3 : DString_GetText((DString*)(spec + 116)));
            DString_Truncate(name, DString_Find(name, 47));
            DString_AppendChar(name, 58);
            sbyte* port = stackalloc sbyte[16];
            DString_AppendText(name, itoa(*(int*)(spec + 112), port, 10));
            proxy = DString_ToUnicode(name);
            DString_Destroy(name);
            free(name);
        }
        int handle = WinHttpOpen(agent, proxy != null ? 3u : 1u, proxy, null, 0u);
        free(agent);
        free(proxy);
        if (handle == 0)
        {
            return WinHttpSession_RecordError(session, -1, 0);
        }
        *(int*)((nint)session + 332) = handle;
        if ((*(int*)(spec + 20) | *(int*)(spec + 24) | *(int*)(spec + 28) | *(int*)(spec + 32)) != 0)
        {
            WinHttpSetTimeouts(handle, *(int*)(spec + 20), *(int*)(spec + 24), *(int*)(spec + 28), *(int*)(spec + 32));
        }
        return 0;
    }

    /// <summary>
    /// Opens the request (340) on the connection with the verb and path that WinHttpSession_SetRequest stored, unless this
    /// is a retry after an authentication challenge, which resends the same request with the
    /// credentials WinHttpSession_SetCredentials set. Then sends it with the post data.
    /// </summary>
    public static int WinHttpSession_SendRequest(CWinHttpSession* session, int retry)
    {
        if (retry == 0)
        {
            int request = WinHttpOpenRequest(*(int*)((nint)session + 336), (ushort*)*(int*)((nint)session + 396), (ushort*)*(int*)((nint)session + 372), null, null, null, *(int*)((nint)session + 344) != 0 ? 8388608u : 0u);
            *(int*)((nint)session + 340) = request;
            if (request == 0)
            {
                return WinHttpSession_RecordError(session, -1, 0);
            }
        }
        if (WinHttpSendRequest(*(int*)((nint)session + 340), null, 0u, (void*)*(int*)((nint)session + 420), (uint)*(int*)((nint)session + 424), (uint)*(int*)((nint)session + 424), 0) == 0)
        {
            return WinHttpSession_RecordError(session, -1, 0);
        }
        return 0;
    }

    /// <summary>
    /// Receives the answer: the status code at 84, and the Content-Type, Last-Modified and Location
    /// headers into the DStrings at 4, 24 and 44 (empty when the answer has none).
    /// </summary>
    public static int WinHttpSession_ReceiveResponse(CWinHttpSession* session)
    {
        int request = *(int*)((nint)session + 340);
        if (WinHttpReceiveResponse(request, null) == 0)
        {
            return WinHttpSession_RecordError(session, -1, 0);
        }
        uint size = 4u;
        WinHttpQueryHeaders(request, 536870931u, null, (void*)((nint)session + 84), &size, null);
        ushort* text = (ushort*)malloc(4096u);
        uint* levels = stackalloc uint[3] { 1u, 11u, 33u };
        for (int i = 0; i < 3; i++)
        {
            size = 4094u;
            DString_Assign((DString*)((nint)session + 4 + i * 20), (sbyte*)null);
            if (WinHttpQueryHeaders(request, levels[i], null, text, &size, null) != 0)
            {
                DString_SetUnicodeChars((DString*)((nint)session + 4 + i * 20), text, (int)(size / 2u));
            }
        }
        free(text);
        return 0;
    }

    /// <summary>
    /// Answers a 401 or 407 with the login of the session's connect spec (User 36, Password 56,
    /// Domain 76 as domain\user, used when the byte at 96 is set). Basic is chosen only when the
    /// byte at 97 allows it; otherwise Negotiate, NTLM or Digest, in that order, when the server
    /// offers them. Returns -1 when there is no login or no scheme to use.
    /// </summary>
    public static int WinHttpSession_SetCredentials(CWinHttpSession* session)
    {
        nint auth = (nint)session + 172 + 36;
        uint supported;
        uint first;
        uint target;
        int request = *(int*)((nint)session + 340);
        if (*(byte*)(auth + 60) == 0 || WinHttpQueryAuthSchemes(request, &supported, &first, &target) == 0)
        {
            return -1;
        }
        uint scheme = (supported & 1u) != 0u && *(byte*)(auth + 61) != 0 ? 1u : ((supported & 16u) != 0u ? 16u : ((supported & 2u) != 0u ? 2u : supported & 8u));
        if (scheme == 0u)
        {
            return -1;
        }
        DString* user = (DString*)malloc(20u);
        if (!strIsBlank(DString_GetText((DString*)(auth + 40))))
        {
            DString_Assign(user, (DString*)(auth + 40));
            DString_AppendChar(user, 92);
        }
        DString_Append(user, (DString*)auth);
        ushort* userText = DString_ToUnicode(user);
        ushort* password = DString_ToUnicode((DString*)(auth + 20));
        int result = WinHttpSetCredentials(request, target, scheme, userText, password, null);
        free(userText);
        free(password);
        DString_Destroy(user);
        free(user);
        return result != 0 ? 0 : WinHttpSession_RecordError(session, -1, 0);
    }

    /// <summary>
    /// Records the last WinHTTP error at 88 and code at 104, and returns result, so that a failing
    /// step can return through it.
    /// </summary>
    public static int WinHttpSession_RecordError(CWinHttpSession* session, int result, int code)
    {
        *(int*)((nint)session + 88) = (int)GetLastError();
        *(int*)((nint)session + 104) = code;
        return result;
    }

    /// <summary>
    /// Records an error pair on the reader, at 112 and 116.
    /// </summary>
    public static void HttpReader_SetError(HttpReader.CHttpReader* reader, int code, int detail)
    {
        *(int*)((nint)reader + 112) = code;
        *(int*)((nint)reader + 116) = detail;
    }

    /// <summary>
    /// Resets the reader for a new site: the WinHTTP handles and session of the session at 644 are
    /// closed, so the next request opens a new session with the current connect spec, and the
    /// answer (strings at 52, 72, 92, 128, 152, status at 192, error at 112, body at 620) is cleared.
    /// </summary>
    public static void HttpReader_Reset(HttpReader.CHttpReader* reader)
    {
        CWinHttpSession* session = (CWinHttpSession*)((nint)reader + 644);
        WinHttpSession_CloseHandles(session);
        if (*(int*)((nint)session + 332) != 0)
        {
            WinHttpCloseHandle((uint)*(int*)((nint)session + 332));
            *(int*)((nint)session + 332) = 0;
        }
        int* fields = stackalloc int[6] { 52, 72, 92, 128, 152, 620 };
        for (int i = 0; i < 6; i++)
        {
            DString_Assign((DString*)((nint)reader + fields[i]), (sbyte*)null);
        }
        *(int*)((nint)reader + 192) = 0;
        HttpReader_SetError(reader, 0, 0);
    }

    /// <summary>
    /// Constructs the WinHTTP reader in zeroed memory: the CHttpReader part, with the critical
    /// section of its download status at 200, then its body at 620 and its session at 644.
    /// </summary>
    public static HttpReader.CHttpReader* HttpReaderWH_Create()
    {
        HttpReader.CHttpReader* reader = (HttpReader.CHttpReader*)malloc(1204u);
        InitializeCriticalSection((_RTL_CRITICAL_SECTION*)((nint)reader + 200));
        return reader;
    }

    /// <summary>
    /// Closes the reader's session and frees the reader with all it holds.
    /// </summary>
    public static void HttpReaderWH_Delete(CHttpReaderWH* reader)
    {
        HttpReader_Reset((HttpReader.CHttpReader*)reader);
        int* fields = stackalloc int[13] { 52, 72, 92, 128, 152, 224, 272, 620, 648, 668, 688, 708, 776 };
        for (int i = 0; i < 13; i++)
        {
            DString_Destroy((DString*)((nint)reader + fields[i]));
        }
        HttpConnectSpec_Destroy((HttpReader.CHttpConnectSpec*)((nint)reader + 440));
        HttpConnectSpec_Destroy((HttpReader.CHttpConnectSpec*)((nint)reader + 644 + 172));
        for (int i = 0; i < 3; i++)
        {
            free((void*)*(int*)((nint)reader + 644 + 348 + i * 24));
        }
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)((nint)reader + 200));
        free(reader);
    }

    /// <summary>
    /// Fetches url with the reader's connect spec (440) and returns the HTTP status, or -1 when no
    /// answer came (the error is then at 112). The answer's headers go to the reader (52, 72, 92,
    /// status 192) and a 2xx body to the DString at 620. The download status (224, under the lock
    /// at 200) follows the request: the url, then the bytes as they arrive and the size.
    /// </summary>
    public static int HttpReaderWH_Read(CHttpReaderWH* reader, sbyte* url, sbyte* verb, sbyte* postData, int postDataSize)
    {
        CWinHttpSession* session = (CWinHttpSession*)((nint)reader + 644);
        DString* body = (DString*)((nint)reader + 620);
        DCriticalSection.Lock guard;
        WinHttpSession_SetConnectSpec(session, (HttpReader.CHttpConnectSpec*)((nint)reader + 440));
        DCriticalSectionLock_Construct(&guard, (DCriticalSection*)((nint)reader + 200));
        DString_Assign((DString*)((nint)reader + 224), url);
        *(int*)((nint)reader + 224 + 20) = 0;
        *(int*)((nint)reader + 224 + 24) = 0;
        DCriticalSectionLock_Destroy(&guard);
        DString_Assign(body, (sbyte*)null);
        *(int*)((nint)session + 84) = 0;
        int result = WinHttpSession_Request(session, url, verb, postData, postDataSize);
        HttpReaderWH_CopyResponseInfo(reader);
        if (result != 0 && *(int*)((nint)reader + 192) == 0)
        {
            return HttpReaderWH_SetError(reader);
        }
        if (result == 0)
        {
            sbyte* buffer = (sbyte*)malloc(8192u);
            uint read;
            while (WinHttpReadData(*(int*)((nint)session + 340), buffer, 8192u, &read) != 0 && read != 0u)
            {
                DString_AppendBytes(body, buffer, (int)read);
                DCriticalSectionLock_Construct(&guard, (DCriticalSection*)((nint)reader + 200));
                *(int*)((nint)reader + 224 + 24) = *(int*)((nint)reader + 224 + 24) + (int)read;
                DCriticalSectionLock_Destroy(&guard);
            }
            free(buffer);
        }
        DCriticalSectionLock_Construct(&guard, (DCriticalSection*)((nint)reader + 200));
        *(int*)((nint)reader + 224 + 20) = DString_GetLength(body);
        DCriticalSectionLock_Destroy(&guard);
        return *(int*)((nint)reader + 192);
    }
}
