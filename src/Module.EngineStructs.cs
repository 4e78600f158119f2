/*
 * Low-level helpers that read and write fields of native search-engine structures at fixed byte
 * offsets through raw pointers. Most copy routines treat the first int of a structure as its size:
 * zero means "use the default size", only the smaller of the two sizes is copied, and the
 * destination keeps its own size field. Other helpers clamp option values, compare dates, options
 * and strings, and pick a display name, detail and type name for a search result from its file
 * name and title. Resizing, freeing and type-name lookup go to the helpers AllocateRetrievedFileTable, free and GetTypeNameById.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable CS0169, CS0649, CS8500, CS8625
internal partial class Module
{
    /// <summary>
    /// Case-insensitive compare that turns only ASCII a–z into upper case before subtracting, so
    /// other bytes are compared as signed values. Example: "closedFileCount" against "ABD" gives 'C' minus 'D',
    /// which is -1.
    /// </summary>
    public unsafe static int Ascii_stricmp(sbyte* a, sbyte* b)
    {
        sbyte c = *a;
        sbyte d = *b;
        while (c != 0 && d != 0)
        {
            int upperC = (c >= 97 && c <= 122) ? c - 32 : c;
            int upperD = (d >= 97 && d <= 122) ? d - 32 : d;
            int diff = upperC - upperD;
            if (diff != 0)
                return diff;
            a++;
            b++;
            c = *a;
            d = *b;
        }
        // The loop stops when either string ends. Here a string that still has characters left
        // counts as greater, so "closedFileCount" against "ab" returns 1 and "ab" against "closedFileCount" returns -1.
        if (a != null && c != 0)
            return 1;
        if (b != null && d != 0)
            return -1;
        return 0;
    }

    public unsafe static int FilenameIsUncPath(DFilename* a)
    {
        // Reads the int at offset 12 and passes it to IsUncPath. FilenameHasDrivePrefix below does the same but
        // passes it to HasDrivePrefix.
        return IsUncPath((sbyte*)*(int*)((nint)a + 12));
    }

    public unsafe static int FilenameHasDrivePrefix(DFilename* a)
    {
        return HasDrivePrefix((sbyte*)*(int*)((nint)a + 12));
    }

    public unsafe static DWString* AppendWideString(DWString* a, ushort* ws)
    {
        // Null and empty inputs are skipped, so DWString_AppendChars only ever gets a positive length. The same
        // pointer is returned so calls can be chained.
        if (ws != null && *ws != 0)
        {
            int length = (int)wcslen(ws);
            DWString_AppendChars(a, ws, length);
        }
        return a;
    }

    /// <summary>
    /// Copies the field at 16 into the field at 0 and sets the field at 8 to one less than the
    /// field at 12. The buffer memory is neither freed nor cleared.
    /// </summary>
    public unsafe static void ResetWideString(DWString* a)
    {
        *(int*)a = *(int*)((nint)a + 16);
        *(int*)((nint)a + 8) = *(int*)((nint)a + 12) - 1;
    }

    public unsafe static ushort* GetBuffer(CWideCharBuffer* a)
    {
        return (ushort*)*(int*)((nint)a + 4);
    }

    public unsafe static int GetLength(CWideCharBuffer* a)
    {
        return *(int*)a;
    }

    public unsafe static void ReleaseBuffer(CWideCharBuffer* a)
    {
        // The pointer at offset 4 is freed through free only when the byte flag at 8 is set.
        // Afterwards the pointer, the flag and the length are all zeroed, so a second call frees
        // nothing.
        void* buffer = (void*)*(int*)((nint)a + 4);
        if (buffer != null && *(byte*)((nint)a + 8) != 0)
            free(buffer);
        *(int*)((nint)a + 4) = 0;
        *(sbyte*)((nint)a + 8) = 0;
        *(int*)a = 0;
    }

    public unsafe static void ResetString(DString* a)
    {
        DString_CollapseWhitespace(a, true);
    }

    public unsafe static sbyte* GetText(NumImage* a)
    {
        // The text is stored from the very start of the structure, so the pointer itself is
        // returned, reinterpreted.
        return (sbyte*)a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool IsEof(std.ios_base* a)
    {
        // Tests bit 1 of the stream state word at offset 8. IsGood below needs the whole word to
        // be zero, so any set flag, including this one, makes it false.
        return (*(int*)((nint)a + 8) & 1) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool IsGood(std.ios_base* a)
    {
        return *(int*)((nint)a + 8) == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool Ascii_IsXDigit(ushort c)
    {
        // Accepts only 0–9, a–f and A–F. Any other UTF-16 unit, including full-width digits, gives
        // false.
        return (c >= 48 && c <= 57) || (c >= 97 && c <= 102) || (c >= 65 && c <= 70);
    }

    public unsafe static ushort* GetWideChars(DWString* a)
    {
        return (ushort*)*(int*)a;
    }

    public unsafe static CWriter* WriteString(CWriter* a, sbyte* s)
    {
        // A null string is passed on to Writer_Write with length 0 and is not dereferenced.
        int length = s != null ? (int)strlen(s) : 0;
        Writer_Write(a, s, length);
        return a;
    }

    public unsafe static void CopyBounded(sbyte* s, sbyte* t, int len)
    {
        if (t != null)
        {
            if (s != null)
            {
                // Copies at most len-1 characters and then always writes a terminator. Example:
                // len 4 with "hello" stores "hel". A null source with a positive len gives an
                // empty string.
                while (*t != 0 && len-- > 1)
                {
                    *s = *t;
                    s++;
                    t++;
                }
                *s = 0;
            }
        }
        else if (s != null && len > 0)
        {
            *s = 0;
        }
    }

    public unsafe static dtsFileSpec* CopyFileSpec(dtsFileSpec* a, dtsFileSpec* other)
    {
        // Fixed-size copy of 1568 bytes. memmove gives a correct result even when the two regions
        // overlap.
        memmove(a, other, 1568u);
        return a;
    }

    [SpecialName]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool FileDateEquals(dtsFileDate* a, dtsFileDate* other)
    {
        // Compares the ushort at 0 and the single bytes at 2 to 6. FileDateGreater below reads the
        // same seven bytes.
        return *(sbyte*)((nint)a + 3) == *(sbyte*)((nint)other + 3)
            && *(sbyte*)((nint)a + 2) == *(sbyte*)((nint)other + 2)
            && *(ushort*)a == *(ushort*)other
            && *(sbyte*)((nint)a + 4) == *(sbyte*)((nint)other + 4)
            && *(sbyte*)((nint)a + 5) == *(sbyte*)((nint)other + 5)
            && *(sbyte*)((nint)a + 6) == *(sbyte*)((nint)other + 6);
    }

    [SpecialName]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool FileDateNotEquals(dtsFileDate* a, dtsFileDate* other)
    {
        return !FileDateEquals(a, other);
    }

    [SpecialName]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool FileDateGreater(dtsFileDate* a, dtsFileDate* other)
    {
        // The ushort at 0 is compared first. If it is equal, the bytes at 2 to 6 decide in order,
        // and the first one that differs wins. Equal dates give false.
        ushort yearA = *(ushort*)a;
        ushort yearB = *(ushort*)other;
        if (yearA != yearB)
            return yearA > yearB;
        for (int offset = 2; offset <= 6; offset++)
        {
            sbyte partA = *(sbyte*)((nint)a + offset);
            sbyte partB = *(sbyte*)((nint)other + offset);
            if (partA != partB)
                return partA > partB;
        }
        return false;
    }

    public unsafe static dtsIndexJob* CopyIndexJob(dtsIndexJob* a, dtsIndexJob* other)
    {
        int destSize = *(int*)a;
        int sourceSize = *(int*)other;
        // Size-header copy. If either size field is zero, 2752 is used in its place, and only the
        // smaller size is copied. Example: dest 2752 and source 2000 copies 2000 bytes and leaves
        // the rest of dest as it was. The dest size is written back because memmove overwrote it
        // with the source size.
        int count = Math.Min(destSize != 0 ? destSize : 2752, sourceSize != 0 ? sourceSize : 2752);
        memmove(a, other, (uint)count);
        *(int*)a = destSize;
        return a;
    }

    public unsafe static dtsSearchJob* CopySearchJob(dtsSearchJob* a, dtsSearchJob* other)
    {
        int destSize = *(int*)a;
        int sourceSize = *(int*)other;
        // Same size-header copy as CopyIndexJob, with a default of 3246 bytes.
        int count = Math.Min(destSize != 0 ? destSize : 3246, sourceSize != 0 ? sourceSize : 3246);
        memmove(a, other, (uint)count);
        *(int*)a = destSize;
        return a;
    }

    /// <summary>
    /// Checks the low bound first and then the high bound. If lowBound is greater than highBound,
    /// the value ends at highBound.
    /// </summary>
    public unsafe static void Clamp(int* val, int lowBound, int highBound)
    {
        if (*val < lowBound)
            *val = lowBound;
        if (*val > highBound)
            *val = highBound;
    }

    public unsafe static void ValidateOptions(dtsOptions* a)
    {
        // Each int option is forced into a fixed range. Example: 8 at offset 1808 becomes 16, and
        // 1000000 becomes 524288.
        Clamp((int*)((nint)a + 1808), 16, 524288);
        Clamp((int*)((nint)a + 1812), 4, 8192);
        Clamp((int*)((nint)a + 5932), 1, 32);
        Clamp((int*)((nint)a + 1816), 4, 2048);
        Clamp((int*)((nint)a + 2332), 4, 128);
        Clamp((int*)((nint)a + 6728), 1024, 20971520);
        int* optional = (int*)((nint)a + 6740);
        // Zero is left as it is at this offset. Only non-zero values are clamped, so -5 becomes 3.
        if (*optional != 0)
            Clamp(optional, 3, 1024);
        int* limit = (int*)((nint)a + 5936);
        // Zero here is first replaced by the maximum 2047, so an unset value becomes the largest
        // allowed. Example: 0 becomes 2047, 5000 becomes 2047 and -3 becomes 1.
        if (*limit == 0)
            *limit = 2047;
        Clamp(limit, 1, 2047);
    }

    public unsafe static void CopyOptions(dtsOptions* a, dtsOptions* other)
    {
        int destSize = *(int*)a;
        int sourceSize = *(int*)other;
        // Same size-header copy as CopyIndexJob, with a default of 6988 bytes.
        int count = Math.Min(destSize != 0 ? destSize : 6988, sourceSize != 0 ? sourceSize : 6988);
        memmove(a, other, (uint)count);
        *(int*)a = destSize;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool OptionsEqual(dtsOptions* a, dtsOptions* other)
    {
        byte* x = (byte*)a;
        byte* y = (byte*)other;
        // Options with different size fields are never equal. Identical bytes across the whole
        // size (6988 where it is zero, as in CopyOptions) return true at once.
        int size = *(int*)x;
        if (*(int*)y != size)
            return false;
        if (memcmp(x, y, (uint)(size != 0 ? size : 6988)) == 0)
            return true;
        // Slow path: fields are compared one by one. Strings are compared with strcmp, so bytes
        // after a terminator do not matter. Offsets that are not listed, such as the one clamped
        // at 5936, do not affect the result.
        if (*(int*)(x + 4) != *(int*)(y + 4))
            return false;
        if (strcmp((sbyte*)(x + 8), (sbyte*)(y + 8)) != 0)
            return false;
        if (*(int*)(x + 264) != *(int*)(y + 264))
            return false;
        if (strcmp((sbyte*)(x + 268), (sbyte*)(y + 268)) != 0)
            return false;
        if (*(int*)(x + 780) != *(int*)(y + 780))
            return false;
        if (strcmp((sbyte*)(x + 784), (sbyte*)(y + 784)) != 0)
            return false;
        if (strcmp((sbyte*)(x + 1296), (sbyte*)(y + 1296)) != 0)
            return false;
        if (*(int*)(x + 1808) != *(int*)(y + 1808))
            return false;
        if (*(int*)(x + 1812) != *(int*)(y + 1812))
            return false;
        if (*(int*)(x + 1816) != *(int*)(y + 1816))
            return false;
        if (strcmp((sbyte*)(x + 1820), (sbyte*)(y + 1820)) != 0)
            return false;
        if (*(int*)(x + 2332) != *(int*)(y + 2332))
            return false;
        if (strcmp((sbyte*)(x + 2336), (sbyte*)(y + 2336)) != 0)
            return false;
        if (strcmp((sbyte*)(x + 2848), (sbyte*)(y + 2848)) != 0)
            return false;
        if (strcmp((sbyte*)(x + 3360), (sbyte*)(y + 3360)) != 0)
            return false;
        if (strcmp((sbyte*)(x + 3880), (sbyte*)(y + 3880)) != 0)
            return false;
        if (strcmp((sbyte*)(x + 4392), (sbyte*)(y + 4392)) != 0)
            return false;
        if (strcmp((sbyte*)(x + 4904), (sbyte*)(y + 4904)) != 0)
            return false;
        if (strcmp((sbyte*)(x + 5416), (sbyte*)(y + 5416)) != 0)
            return false;
        if (*(int*)(x + 5928) != *(int*)(y + 5928))
            return false;
        if (*(int*)(x + 5932) != *(int*)(y + 5932))
            return false;
        if (strcmp((sbyte*)(x + 5948), (sbyte*)(y + 5948)) != 0)
            return false;
        // The seven single bytes at 6460 to 6466 are compared one at a time. The 256 bytes at 6472
        // are then compared as raw memory, terminator or not.
        for (int offset = 6460; offset <= 6466; offset++)
        {
            if (*(sbyte*)(x + offset) != *(sbyte*)(y + offset))
                return false;
        }
        if (*(int*)(x + 6468) != *(int*)(y + 6468))
            return false;
        if (memcmp(x + 6472, y + 6472, 256u) != 0)
            return false;
        if (*(int*)(x + 6728) != *(int*)(y + 6728))
            return false;
        if (*(int*)(x + 6732) != *(int*)(y + 6732))
            return false;
        if (*(int*)(x + 6740) != *(int*)(y + 6740))
            return false;
        return *(int*)(x + 6748) == *(int*)(y + 6748);
    }

    [SpecialName]
    public unsafe static dtsRetrievedFileTable* InitRetrievedFileTable(dtsRetrievedFileTable* a, int aMaxCount)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        *(int*)((nint)a + 12) = 0;
        // The four header ints are zeroed first, so AllocateRetrievedFileTable starts from an empty table before sizing
        // it for aMaxCount.
        AllocateRetrievedFileTable(a, aMaxCount);
        return a;
    }

    public unsafe static void CopyRetrievedFileTable(dtsRetrievedFileTable* a, dtsRetrievedFileTable* other)
    {
        *(int*)((nint)a + 12) = *(int*)((nint)other + 12);
        int count = *(int*)((nint)other + 8);
        AllocateRetrievedFileTable(a, count);
        memmove((void*)*(int*)a, (void*)*(int*)other, (uint)(count * 795));
        memmove((void*)*(int*)((nint)a + 4), (void*)*(int*)((nint)other + 4), (uint)(count * 4));
    }

    [SpecialName]
    public unsafe static dtsRetrievedFile* InitRetrievedFile(dtsRetrievedFile* a)
    {
        *(short*)a = 0;
        *(sbyte*)((nint)a + 2) = 0;
        *(sbyte*)((nint)a + 3) = 0;
        *(sbyte*)((nint)a + 4) = 0;
        *(sbyte*)((nint)a + 5) = 0;
        *(sbyte*)((nint)a + 6) = 0;
        return a;
    }

    /// <summary>
    /// Sizes the table for aMaxCount entries: the 795-byte entry array at 0 and the int array at 4
    /// are released through free, and for a count above zero new zeroed arrays come from malloc. The
    /// count goes to offset 8 when both arrays were had; the count of entries in use at 12 is left
    /// alone.
    /// </summary>
    public unsafe static void AllocateRetrievedFileTable(dtsRetrievedFileTable* a, int aMaxCount)
    {
        free((void*)*(uint*)a);
        free((void*)*(uint*)((nint)a + 4));
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        if (aMaxCount <= 0)
            return;
        *(int*)a = (int)malloc((uint)(aMaxCount * 795));
        *(int*)((nint)a + 4) = (int)malloc((uint)(aMaxCount * 4));
        if (*(int*)a != 0 && *(int*)((nint)a + 4) != 0)
            *(int*)((nint)a + 8) = aMaxCount;
    }

    public unsafe static void ReleaseRetrievedFileTable(dtsRetrievedFileTable* a)
    {
        // Resizing to zero entries through AllocateRetrievedFileTable is how the table's storage is released.
        AllocateRetrievedFileTable(a, 0);
    }

    public unsafe static void ResetRetrievedFileTable(dtsRetrievedFileTable* a)
    {
        *(int*)((nint)a + 12) = 0;
    }

    public unsafe static void ReleaseMapHitsTable(dtsMapHitsJob* a)
    {
        // Frees the buffer at 40 and then zeroes it and the int at 44, so later code does not see
        // the old pointer.
        free((void*)*(uint*)((nint)a + 40));
        *(int*)((nint)a + 40) = 0;
        *(int*)((nint)a + 44) = 0;
    }

    public unsafe static void ResetErrorInfo(dtsErrorInfo* a)
    {
        *(int*)((nint)a + 36) = 0;
        *(int*)((nint)a + 40) = 0;
        *(int*)((nint)a + 44) = 0;
    }

    public unsafe static void FreeErrorInfoBuffers(dtsErrorInfo* a)
    {
        // Passes each of the five pointer fields at offsets 8 to 24 to free.
        free((void*)*(uint*)((nint)a + 8));
        free((void*)*(uint*)((nint)a + 12));
        free((void*)*(uint*)((nint)a + 16));
        free((void*)*(uint*)((nint)a + 20));
        free((void*)*(uint*)((nint)a + 24));
    }

    public unsafe static int ErrorInfoFailed(dtsErrorInfo* a)
    {
        // Any non-zero value at 44 is reported as 1.
        return *(int*)((nint)a + 44) == 0 ? 0 : 1;
    }

    public unsafe static int GetErrorInfoCount(dtsErrorInfo* a)
    {
        return *(int*)((nint)a + 36);
    }

    public unsafe static void CopySearchResultsItem(dtsSearchResultsItem* a, dtsSearchResultsItem* other)
    {
        int destSize = *(int*)a;
        int sourceSize = *(int*)other;
        // Same size-header copy as CopyIndexJob, with a default of 190 bytes.
        int count = Math.Min(destSize != 0 ? destSize : 190, sourceSize != 0 ? sourceSize : 190);
        memmove(a, other, (uint)count);
        *(int*)a = destSize;
    }

    public unsafe static int IsBlank(sbyte* p)
    {
        // Null and empty count as blank. A first byte above space or with the high bit set gives a
        // quick "not blank".
        if (p == null || *p == 0)
            return 1;
        if (*p > 32 || *p < 0)
            return 0;
        for (; *p != 0; p++)
        {
            // Negative (high-bit) bytes are rejected before isspace is called, so only ASCII
            // whitespace counts. Example: "  \t" is blank, and " a" is not.
            if (*p < 0 || isspace(*p) == 0)
                return 0;
        }
        return 1;
    }

    public unsafe static sbyte* FindFileNamePart(sbyte* fn)
    {
        if (fn == null || *fn == 0)
            return null;
        // A one-character string is returned whole. Otherwise the scan runs backward for the last
        // '\\' or '/'. Example: "C:\\docs\\a.txt" gives "a.txt", and "dir/" gives the empty string
        // at its end.
        uint last = strlen(fn) - 1u;
        if (last == 0u)
            return fn;
        for (int i = (int)last; i >= 0; i--)
        {
            sbyte c = fn[i];
            if (c == '\\' || c == '/')
                return fn + i + 1;
        }
        return fn;
    }

    public unsafe static sbyte* GetDisplayName(dtsSearchResultsItem* a, int fPdfUseTitleAsName, int fHtmlUseTitleAsName)
    {
        sbyte* fileName = (sbyte*)*(int*)((nint)a + 8);
        sbyte* title = (sbyte*)*(int*)((nint)a + 12);
        sbyte* name = FindFileNamePart(fileName);
        if (name == null)
            return fileName;
        // A name that contains both '>' and '|' is cut to the part after the last '|'.
        if (strchr(name, 62) != null && strchr(name, 124) != null)
            name = strrchr(name, 124) + 1;
        // The title is used only if it is not blank and is not, ignoring case, the same as the
        // full file name.
        bool useTitle = IsBlank(title) == 0 && _stricmp(title, fileName) != 0;
        int typeId = *(int*)((nint)a + 67);
        // For type 227 the title replaces the name only when fPdfUseTitleAsName is set, and for
        // 226 only when fHtmlUseTitleAsName is set. Every other type uses the title whenever
        // useTitle holds.
        if (typeId == 227)
        {
            if (fPdfUseTitleAsName != 0 && useTitle)
                name = title;
        }
        else if (typeId == 226)
        {
            if (fHtmlUseTitleAsName != 0 && useTitle)
                name = title;
        }
        else if (useTitle)
        {
            name = title;
        }
        return name;
    }

    public unsafe static sbyte* GetDisplayDetail(dtsSearchResultsItem* a, int fPdfUseTitleAsName, int fHtmlUseTitleAsName)
    {
        sbyte* detail = (sbyte*)*(int*)((nint)a + 16);
        sbyte* title = (sbyte*)*(int*)((nint)a + 12);
        int typeId = *(int*)((nint)a + 67);
        // This is the mirror of GetDisplayName. When type 227 or 226 does not use the title as the
        // name, a non-blank title is shown as the detail, so it still appears somewhere.
        if (typeId == 227 && fPdfUseTitleAsName == 0 && IsBlank(title) == 0)
            detail = title;
        if (typeId == 226 && fHtmlUseTitleAsName == 0 && IsBlank(title) == 0)
            detail = title;
        return detail;
    }

    public unsafe static sbyte* GetTypeName(dtsSearchResultsItem* a)
    {
        int typeId = *(int*)((nint)a + 67);
        // Type 212 is reported as 232 when the file name contains '|'. The resulting id is passed
        // to GetTypeNameById.
        if (typeId == 212 && strchr((sbyte*)*(int*)((nint)a + 8), 124) != null)
            typeId = 232;
        return GetTypeNameById(typeId);
    }

    /// <summary>
    /// The names of the type ids are a table of the indexing engine that this module does not
    /// carry, so no id has a name here and null is returned.
    /// </summary>
    public unsafe static sbyte* GetTypeNameById(int typeId)
    {
        return null;
    }

    [SpecialName]
    public unsafe static int FileMapEntryEquals(dtsFileMapEntry* a, dtsFileMapEntry* other)
    {
        // Only the first int decides equality. The other 28 bytes are ignored.
        return *(int*)a == *(int*)other ? 1 : 0;
    }

    [SpecialName]
    public unsafe static dtsFileMapEntry* AssignFileMapEntry(dtsFileMapEntry* a, dtsFileMapEntry* other)
    {
        memmove(a, other, 32u);
        return a;
    }

    public unsafe static dtsFileMapEntry* CopyFileMapEntry(dtsFileMapEntry* a, dtsFileMapEntry* other)
    {
        memmove(a, other, 32u);
        return a;
    }

    public unsafe static void CopyOutputInfo(dtsOutputInfo* a, dtsOutputInfo* other)
    {
        int destSize = *(int*)a;
        int sourceSize = *(int*)other;
        // Same size-header copy as CopyIndexJob, with a default of 132 bytes.
        int count = Math.Min(destSize != 0 ? destSize : 132, sourceSize != 0 ? sourceSize : 132);
        memmove(a, other, (uint)count);
        *(int*)a = destSize;
    }

    public unsafe static void CopySearchReportJob(dtsSearchReportJob* a, dtsSearchReportJob* other)
    {
        int destSize = *(int*)a;
        int sourceSize = *(int*)other;
        // Same size-header copy as CopyIndexJob, with a default of 152 bytes.
        int count = Math.Min(destSize != 0 ? destSize : 152, sourceSize != 0 ? sourceSize : 152);
        memmove(a, other, (uint)count);
        *(int*)a = destSize;
    }

    public unsafe static void CopyCrashHandlerInfo(dtsCrashHandlerInfo* a, dtsCrashHandlerInfo* other)
    {
        int destSize = *(int*)a;
        int sourceSize = *(int*)other;
        // Same size-header copy as CopyIndexJob, with a default of 368 bytes.
        int count = Math.Min(destSize != 0 ? destSize : 368, sourceSize != 0 ? sourceSize : 368);
        memmove(a, other, (uint)count);
        *(int*)a = destSize;
    }

    public unsafe static void CopySearchProgressInfo(dtsSearchProgressInfo* a, dtsSearchProgressInfo* other)
    {
        int destSize = *(int*)a;
        int sourceSize = *(int*)other;
        // Same size-header copy as CopyIndexJob, with a default of 56 bytes.
        int count = Math.Min(destSize != 0 ? destSize : 56, sourceSize != 0 ? sourceSize : 56);
        memmove(a, other, (uint)count);
        *(int*)a = destSize;
    }

    public unsafe static void CopyIndexJobWithSize(dtsIndexJob* dest, dtsIndexJob* source, int defaultSize)
    {
        int destSize = *(int*)dest;
        int sourceSize = *(int*)source;
        // The caller supplies the size used for a zero size field. Example: defaultSize 100 with
        // both size fields zero copies 100 bytes, and dest keeps size 0.
        int count = Math.Min(destSize != 0 ? destSize : defaultSize, sourceSize != 0 ? sourceSize : defaultSize);
        memmove(dest, source, (uint)count);
        *(int*)dest = destSize;
    }

    public unsafe static void CopySearchJobWithSize(dtsSearchJob* dest, dtsSearchJob* source, int defaultSize)
    {
        int destSize = *(int*)dest;
        int sourceSize = *(int*)source;
        int count = Math.Min(destSize != 0 ? destSize : defaultSize, sourceSize != 0 ? sourceSize : defaultSize);
        memmove(dest, source, (uint)count);
        *(int*)dest = destSize;
    }

    public unsafe static void CopyOptionsWithSize(dtsOptions* dest, dtsOptions* source, int defaultSize)
    {
        int destSize = *(int*)dest;
        int sourceSize = *(int*)source;
        int count = Math.Min(destSize != 0 ? destSize : defaultSize, sourceSize != 0 ? sourceSize : defaultSize);
        memmove(dest, source, (uint)count);
        *(int*)dest = destSize;
    }

    public unsafe static void CopySearchResultsItemWithSize(dtsSearchResultsItem* dest, dtsSearchResultsItem* source, int defaultSize)
    {
        int destSize = *(int*)dest;
        int sourceSize = *(int*)source;
        int count = Math.Min(destSize != 0 ? destSize : defaultSize, sourceSize != 0 ? sourceSize : defaultSize);
        memmove(dest, source, (uint)count);
        *(int*)dest = destSize;
    }

    public unsafe static void CopyOutputInfoWithSize(dtsOutputInfo* dest, dtsOutputInfo* source, int defaultSize)
    {
        int destSize = *(int*)dest;
        int sourceSize = *(int*)source;
        int count = Math.Min(destSize != 0 ? destSize : defaultSize, sourceSize != 0 ? sourceSize : defaultSize);
        memmove(dest, source, (uint)count);
        *(int*)dest = destSize;
    }

    public unsafe static void CopySearchReportJobWithSize(dtsSearchReportJob* dest, dtsSearchReportJob* source, int defaultSize)
    {
        int destSize = *(int*)dest;
        int sourceSize = *(int*)source;
        int count = Math.Min(destSize != 0 ? destSize : defaultSize, sourceSize != 0 ? sourceSize : defaultSize);
        memmove(dest, source, (uint)count);
        *(int*)dest = destSize;
    }

    public unsafe static void CopyCrashHandlerInfoWithSize(dtsCrashHandlerInfo* dest, dtsCrashHandlerInfo* source, int defaultSize)
    {
        int destSize = *(int*)dest;
        int sourceSize = *(int*)source;
        int count = Math.Min(destSize != 0 ? destSize : defaultSize, sourceSize != 0 ? sourceSize : defaultSize);
        memmove(dest, source, (uint)count);
        *(int*)dest = destSize;
    }

    public unsafe static void CopySearchProgressInfoWithSize(dtsSearchProgressInfo* dest, dtsSearchProgressInfo* source, int defaultSize)
    {
        int destSize = *(int*)dest;
        int sourceSize = *(int*)source;
        int count = Math.Min(destSize != 0 ? destSize : defaultSize, sourceSize != 0 ? sourceSize : defaultSize);
        memmove(dest, source, (uint)count);
        *(int*)dest = destSize;
    }

    [SpecialName]
    public unsafe static dtsHitLocation* InitHitLocation(dtsHitLocation* a)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        *(int*)((nint)a + 12) = 0;
        return a;
    }

    /// <summary>
    /// Same bounded copy as CopyBounded: at most len-1 characters, always followed by a terminator.
    /// </summary>
    public unsafe static void CopyBoundedText(sbyte* s, sbyte* t, int len)
    {
        if (t != null)
        {
            if (s != null)
            {
                while (*t != 0 && len-- > 1)
                {
                    *s = *t;
                    s++;
                    t++;
                }
                *s = 0;
            }
        }
        else if (s != null && len > 0)
        {
            *s = 0;
        }
    }

    public unsafe static dtsBookMark* CopyBookMark(dtsBookMark* a, dtsBookMark* other)
    {
        memmove(a, other, 21u);
        return a;
    }

    public unsafe static void CopyTextBlock(dtsTextBlock* a, dtsTextBlock* other)
    {
        // Only as many bytes as dest can hold are copied into dest's own buffer. The buffer
        // pointer and capacity of dest are kept. Example: source length 500 into capacity 256
        // copies 256 bytes and sets the length to 256.
        int length = *(int*)other;
        int capacity = *(int*)((nint)a + 4);
        if (length > capacity)
            length = capacity;
        if (length > 0)
            memmove((void*)*(int*)((nint)a + 8), (void*)*(int*)((nint)other + 8), (uint)length);
        *(int*)a = length;
        *(int*)((nint)a + 33) = *(int*)((nint)other + 33);
        // The 21 bytes at offset 12 are copied, which is the same size that CopyBookMark copies.
        memmove((void*)((nint)a + 12), (void*)((nint)other + 12), 21u);
    }

    public unsafe static dtsInputStream* CopyInputStream(dtsInputStream* a, dtsInputStream* other)
    {
        // Passes 74 to InputStream_SafeCopy along with both structures and returns dest for chaining.
        InputStream_SafeCopy(a, other, 74);
        return a;
    }

    public unsafe static void SetInputStreamSize(dtsInputStream* a, long s)
    {
        *(long*)((nint)a + 86) = s;
        *(int*)((nint)a + 8) = s > int.MaxValue ? 0 : (int)s;
    }

    public unsafe static int InputStreamReady(dtsInputStream* a)
    {
        // Always reports 1 and never reads the structure.
        return 1;
    }

    public unsafe static dtsFileInfo* CopyFileInfo(dtsFileInfo* a, dtsFileInfo* other)
    {
        // Passes 1622 to FileInfo_SafeCopy. CopyContainerItemInfo below passes 2158 to
        // ContainerItemInfo_SafeCopy in the same way.
        FileInfo_SafeCopy(a, other, 1622);
        return a;
    }

    public unsafe static dtsRecognitionSignature* CopyRecognitionSignature(dtsRecognitionSignature* a, dtsRecognitionSignature* other)
    {
        memmove(a, other, 14u);
        return a;
    }

    public unsafe static dtsViewerInfo* CopyViewerInfo(dtsViewerInfo* a, dtsViewerInfo* other)
    {
        memmove(a, other, 247u);
        return a;
    }

    public unsafe static void SetViewerSecondaryText(dtsViewerInfo* a, sbyte* s)
    {
        // Writes at most 39 characters plus a terminator at offset 46. The primary text below uses
        // offset 4 with the same limit.
        CopyBoundedText((sbyte*)((nint)a + 46), s, 40);
    }

    public unsafe static void SetViewerPrimaryText(dtsViewerInfo* a, sbyte* s)
    {
        CopyBoundedText((sbyte*)((nint)a + 4), s, 40);
    }

    public unsafe static dtsContainerItemInfo* CopyContainerItemInfo(dtsContainerItemInfo* a, dtsContainerItemInfo* other)
    {
        ContainerItemInfo_SafeCopy(a, other, 2158);
        return a;
    }
}
