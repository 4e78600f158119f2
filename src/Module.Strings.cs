/*
 * Works on native string, list, map and stream objects through raw pointers and fixed byte
 * offsets, reading 32-bit pointers as ints. Wide strings keep their character pointer at offset 0,
 * their length at 4 and their capacity at 8, plus an embedded buffer object at 12. After each
 * growth, that object's count and pointer (offsets 12 and 16) are copied back into the string.
 * Maps keep names and values as alternating entries of a set embedded at offset 48 and call DStringMap_BuildTables
 * after each change. Pointer arrays grow on indexed writes and can adopt a buffer staged at offset
 * 20.
 */
using System.Runtime.InteropServices;

internal partial class Module {
    /// <summary>
    /// Finds the first match of s that starts at or after offset. It returns the match's index, or
    /// -1 for a null or empty s or when nothing matches. For example, "abcabc" (length 6) searched
    /// for "ca" from 0 tries starts 0 through 4 and returns 2.
    /// </summary>
    public static unsafe int DWString_FindString(DWString* a, ushort* s, int offset) {
        if (s == null)
        {
            return -1;
        }
        int searchLen = (int)(wcslen(s));
        if (searchLen == 0)
        {
            return -1;
        }
        // The last start tried is length minus searchLen, so a match can never run past the end of
        // the string.
        int i = offset;
        if (offset <= *(int*)((byte*)a + 4) - searchLen)
        {
            do
            {
                if (wcsncmp(s, (ushort*)*(int*)a + i, (uint)(searchLen)) == 0)
                {
                    return i;
                }
                i++;
            }
            while (i <= *(int*)((byte*)a + 4) - searchLen);
        }
        return -1;
    }

    /// <summary>
    /// Grows the buffer so it can hold newLen characters. It also reallocates when the capacity is
    /// exactly newLen, and it reports nothing.
    /// </summary>
    public static unsafe void DWString_Grow(DWString* a,
      int newLen)
    {
        if (*(int*)(((byte*)a) + 8) <= newLen)
        {
            CWideCharBuffer* dynArrRef = (CWideCharBuffer*)(((byte*)a) + 12);
            // One slot is asked for beyond newLen for the terminator. If the embedded object ends
            // with 11 slots, the capacity at offset 8 becomes 10.
            if (WideCharBuffer_Grow(dynArrRef, newLen + 1) == 0)
            {
                *(int*)(((byte*)a) + 0) = *(int*)(((byte*)a) + 16);
                *(int*)(((byte*)a) + 8) = *(int*)(((byte*)dynArrRef) + 0) - 1;
            }
        }
    }

    /// <summary>
    /// Does the same job as DWString_Grow but returns whether the room now exists. It does nothing when the
    /// capacity already equals or exceeds newLen, and it returns false if WideCharBuffer_Grow fails, leaving the
    /// fields unchanged.
    /// </summary>
    public static unsafe bool DWString_EnsureCapacity(DWString* a,
      int newLen)
    {
        if (*(int*)(((byte*)a) + 8) >= newLen)
        {
            return true;
        }
        CWideCharBuffer* dynArrRef = (CWideCharBuffer*)(((byte*)a) + 12);
        if (WideCharBuffer_Grow(dynArrRef, newLen + 1) != 0)
        {
            return false;
        }
        *(int*)(((byte*)a) + 0) = *(int*)(((byte*)a) + 16);
        *(int*)(((byte*)a) + 8) = *(int*)(((byte*)dynArrRef) + 0) - 1;
        return true;
    }

    /// <summary>
    /// Replaces every occurrence of from with to by calling DWString_Delete with the match's position and
    /// length and then DWString_Insert with to at that position.
    /// </summary>
    public static unsafe void DWString_Replace(DWString* a, ushort* from, ushort* to)
    {
        // Each pass searches again from the start of the buffer, so the whole operation is skipped
        // when to itself contains from.
        if (wcsstr(to, from) == null)
        {
            int fromLen = (int)(wcslen(from));
            ushort* temp = wcsstr((ushort*)*(int*)(((byte*)a) + 0), from);
            if (temp != null)
            {
                int pos;
                do
                {
                    pos = (int)(temp - (ushort*)*(int*)(((byte*)a) + 0));
                    DWString_Delete(a, pos, fromLen);
                    DWString_Insert(a, to, pos);
                    // The pointer at offset 0 is read again after each pass because DWString_Delete and DWString_Insert
                    // may move the buffer.
                    temp = wcsstr((ushort*)*(int*)(((byte*)a) + 0), from);
                }
                while (temp != null);
            }
        }
    }

    /// <summary>
    /// Strips leading whitespace. It first resets the stored length from the actual terminator,
    /// then counts leading space, tab, line feed, vertical tab, form feed and carriage return
    /// characters.
    /// </summary>
    public static unsafe void DWString_TrimLeft(DWString* a)
    {
        *(int*)(((byte*)a) + 4) = (int)(wcslen((ushort*)*(int*)(((byte*)a) + 0)));
        int count = 0;
        ushort* p = (ushort*)*(int*)(((byte*)a) + 0);
        while (true)
        {
            ushort ch = *p;
            p += 1;
            // The terminator is not whitespace, so the count stops there even for an all-blank
            // string.
            if (!((ch <= 32)
              && ((ch == 32)
              || ((ch >= 9) && (ch <= 13)))))
            {
                break;
            }
            count += 1;
        }

        if (count > 0) DWString_Delete(a, 0, count);
    }

    /// <summary>
    /// Calls DWString_TrimLeft first and then DWString_TrimRight on the same string.
    /// </summary>
    public static unsafe void DWString_Trim(DWString* a)
    {
        DWString_TrimLeft(a);
        DWString_TrimRight(a);
    }

    /// <summary>
    /// Treats from as a set of characters. If to is null or empty, every character found in from is
    /// removed; otherwise from[i] is mapped to to[i] pairwise.
    /// </summary>
    public static unsafe void DWString_ReplaceChars(DWString* a, ushort* from, ushort* to) {
        if (*from != 0) {
            if (to == null || *to == 0) {
                // The removal compacts in place: dst trails src and only characters that are kept
                // are written back.
                ushort* src = (ushort*)*(int*)((byte*)a + 0);
                ushort* dst = src;
                ushort ch = *src;
                if (ch != 0) {
                    do {
                        if (wcschr(from, ch) == null) {
                            *dst = *src;
                            dst += 1;
                        }
                        src += 1;
                        ch = *src;
                    } while (ch != 0);
                }
                *(short*)(dst) = 0;
                *(int*)((byte*)a + 4) = (int)(wcslen((ushort*)*(int*)((byte*)a + 0)));
            } else {
                // Each pair makes a full pass over the string, so later pairs see earlier results.
                // With from "ab" and to "bc", an "a" becomes "b" and then "c". The loop ends at
                // the shorter of the two lists.
                while (*to != 0) {
                    ushort* p = (ushort*)*(int*)((byte*)a + 0);
                    if (*p != 0) {
                        do {
                            if (*p == *from) {
                                *p = *to;
                            }
                            p += 1;
                        } while (*p != 0);
                    }
                    from += 1;
                    to += 1;
                    if (*from == 0) break;
                }
            }
        }
    }

    /// <summary>
    /// Single-character version of DWString_ReplaceChars. A nonzero from with to equal to 0 removes every from, and
    /// any other pair replaces from with to.
    /// </summary>
    public static unsafe void DWString_ReplaceChar(DWString* a, ushort from, ushort to)
    {
        if (from != 0 && to == 0)
        {
            ushort* pDest;
            ushort* pCur;
            ushort* pData = (ushort*)*(int*)(((byte*)a) + 0);
            pCur = pData;
            pDest = pData;
            ushort ch = *pCur;
            if (ch != 0)
            {
                do
                {
                    if (ch != from)
                    {
                        *pDest = ch;
                        pDest += 1;
                    }
                    pCur += 1;
                    ch = *pCur;
                }
                while (ch != 0);
            }
            *(short*)(pDest) = 0;
            *(int*)(((byte*)a) + 4) = (int)(wcslen((ushort*)*(int*)(((byte*)a) + 0)));
        }
        else
        {
            // When from is 0 nothing changes, because the loop stops at the terminator before it
            // could ever match 0.
            ushort* p;
            p = (ushort*)*(int*)(((byte*)a) + 0);
            if (*p != 0)
            {
                do
                {
                    if (*p == from) *p = to;
                    p += 1;
                }
                while (*p != 0);
            }
        }
    }

    /// <summary>
    /// Calls DWString_AppendInt and returns the same string so calls can be chained.
    /// </summary>
    public static unsafe DWString* DWString_AppendIntChained(DWString* a, int i)
    {
        DWString_AppendInt(a, i);
        return a;
    }

    /// <summary>
    /// Returns true for a null object, a null character pointer, an empty string, or a string made
    /// only of ASCII whitespace.
    /// </summary>
    public static unsafe bool DWString_IsBlank(DWString* a) {
        if (a == null) {
            return true;
        }

        if (*(int*)((byte*)a + 0) == 0) {
            return true;
        }

        ushort* p = (ushort*)*(int*)((byte*)a + 0);
        ushort ch = *p;
        while (ch != 0) {
            if (!((ch <= 32)
              && ((ch == 32)
              || ((ch >= 9) && (ch <= 13))))) {
                return false;
            }
            p += 1;
            ch = *p;
        }
        return true;
    }

    /// <summary>
    /// Matches the Unicode no-break space, the spaces U+2000 through U+200A and U+205F. Plain ASCII
    /// whitespace is not matched here.
    /// </summary>
    public static bool IsUnicodeSpace(ushort ch) {
        if (ch == 160) {
            return true;
        }
        if ((ch >= 8192) && (ch <= 8202)) {
            return true;
        }
        return ch == 8287;
    }

    /// <summary>
    /// Like DWString_IsBlank, but also accepts the Unicode spaces that IsUnicodeSpace recognizes.
    /// </summary>
    public static unsafe bool DWString_IsBlankUnicode(DWString* a) {
        if (a == null)
        {
            return true;
        }
        if (*(int*)((byte*)a + 0) == 0)
        {
            return true;
        }
        ushort* p = (ushort*)*(int*)((byte*)a + 0);
        ushort ch = *p;
        while (ch != 0)
        {
            if (!(((ch <= 32)
              && ((ch == 32)
              || ((ch >= 9) && (ch <= 13)))) || ((ch == 160)
              || ((ch >= 8192) && (ch <= 8202)) || ch == 8287)))
            {
                return false;
            }
            p += 1;
            ch = *p;
        }
        return true;
    }

    /// <summary>
    /// Returns a pointer just past the last backslash or slash, or fn itself if there is none. It
    /// returns null for a null or empty name.
    /// </summary>
    public static unsafe sbyte* FindFilenameTail(sbyte* fn, int fZeroLenOK) {
        if ((fn != null) && (*fn != 0)) {
            int pos = ((int)(strlen(fn)) - 1);
            // With fZeroLenOK equal to 0 the last character is skipped, so a trailing separator is
            // not used. Tracing "dir\sub\": the scan starts at index 6 and returns "sub\". With
            // the flag set it returns the empty tail after the final backslash.
            if (fZeroLenOK == 0) {
                pos -= 1;
            }
            // A one-character name with fZeroLenOK equal to 0 leaves nothing to scan and is
            // returned whole.
            if (pos < 0) {
                return fn;
            }

            int i = pos;
            do {
                switch (*(fn + i)) {
                case 92:
                case 47:
                    return fn + i + 1;
                default:
                    break;
                }
                i -= 1;
            }
            while (i >= 0);
            return fn;
        }
        return null;
    }

    /// <summary>
    /// Calls DFilename_GetTail with tail before DFilename_GetPath with path.
    /// </summary>
    public static unsafe void DFilename_Split(DFilename* a, DString* path, DString* tail) {
        DFilename_GetTail(a, tail);
        DFilename_GetPath(a, path);
    }

    /// <summary>
    /// Returns 1 for a network-share form. The name must be at least 4 characters, start with two
    /// backslashes, have no third backslash right after them, and contain another backslash later
    /// on. "\\host\share" gives 1, while "\\host" and "\\\x" give 0, and forward slashes are not
    /// accepted.
    /// </summary>
    public static unsafe int IsUncPath(sbyte* s) {
        if (s != null)
        {
            sbyte ch0 = *s;
            if (ch0 != 0 && strlen(s) >= 4u)
            {
                if (ch0 == 92 && *(s + 1) == 92)
                {
                    sbyte* p = (s + 2);
                    if (*p == 92)
                    {
                        return 0;
                    }
                    return ((strchr(p, 92) != null) ? 1 : 0);
                }
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Wide-character version of the share test, with the same rules.
    /// </summary>
    public static unsafe int IsUncPath(ushort* s) {
        if (s != null && *s != 0 && wcslen(s) >= 4u) {
            if (*s == 92 && *(s + 1) == 92) {
                ushort* p = (s + 2);
                if (*p == 92) {
                    return 0;
                }
                return ((wcschr(p, 92) != null) ? 1 : 0);
            }
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 when the name starts with an ASCII letter, a colon and a backslash or slash, such
    /// as "c:\x". "c:" is too short and "c:x" lacks the separator, so both give 0.
    /// </summary>
    public static unsafe int HasDrivePrefix(sbyte* s) {
        if (s != null) {
            sbyte ch1;
            sbyte ch0 = *s;
            if (ch0 != 0 && strlen(s) >= 3u) {
                if (Ascii_IsAlpha((ushort)ch0) && *(s + 1) == 58) {
                    ch1 = *(s + 2);
                    if (ch1 == 92 || ch1 == 47) {
                        return 1;
                    }
                }
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 only when the path is relative. It must not start with a separator, must not be a
    /// drive or share form, and must give 0 from DFilename_IsUrl.
    /// </summary>
    public static unsafe int IsRelativePath(sbyte* s) {
        sbyte ch0 = *s;
        if (ch0 == 92 || ch0 == 47) {
            return 0;
        }
        if ((HasDrivePrefix(s) == 0) && (IsUncPath(s) == 0) && (DFilename_IsUrl(s) == 0)) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Wide-character version of the drive test, with the same three-character minimum.
    /// </summary>
    public static unsafe int HasDrivePrefix(ushort* s) {
        if (s != null && *s != 0 && wcslen(s) >= 3u) {
            ushort ch1;
            if (Ascii_IsAlpha(*s) && *(s + 1) == 58)
            {
                ch1 = *(s + 2);
                if (ch1 == 92 || ch1 == 47) {
                    return 1;
                }
            }
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Wide-character version of the relative-path test. It uses the wide overloads of HasDrivePrefix, IsUncPath and
    /// DFilename_IsUrl.
    /// </summary>
    public static unsafe int IsRelativePath(ushort* s) {
        ushort ch0 = *s;
        if (ch0 == 92 || ch0 == 47) {
            return 0;
        }
        if ((HasDrivePrefix(s) == 0) && (IsUncPath(s) == 0) && (DFilename_IsUrl(s) == 0)) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 only for the exact text "..".
    /// </summary>
    public static unsafe int IsDotDotName(sbyte* s) {
        if (s != null && strlen(s) == 2u && *s == 46 && *(s + 1) == 46) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 only for the exact text ".".
    /// </summary>
    public static unsafe int IsDotName(sbyte* s) {
        if (s != null && strlen(s) == 1u && *s == 46) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns the entry count kept in the first field.
    /// </summary>
    public static unsafe int TokenizedFilename_GetTokenCount(TokenizedFilename* a) {
        return *(int*)((byte*)a + 0);
    }

    /// <summary>
    /// Bounds-checked entry lookup that reads the object as a DStringSet. It returns null for a
    /// negative index or an index at or past the count.
    /// </summary>
    public static unsafe sbyte* TokenizedFilename_GetToken(TokenizedFilename* a, int iPos) {
        if (iPos >= 0 && iPos < *(int*)((byte*)a + 0)) {
            return DStringSet_GetAt((DStringSet*)a, iPos);
        }
        return null;
    }

    /// <summary>
    /// Returns the int field at offset 40.
    /// </summary>
    public static unsafe int TokenizedFilename_GetExtraInt(TokenizedFilename* a) {
        return *(int*)((byte*)a + 40);
    }

    /// <summary>
    /// Passes the object to DStringSet_ClearAndFree as a DStringSet.
    /// </summary>
    public static unsafe void TokenizedFilename_ClearAndFree(TokenizedFilename* a) {
        DStringSet_ClearAndFree((DStringSet*)a);
    }

    /// <summary>
    /// Returns 1 when p begins with ".." followed by a backslash or slash, such as "..\x". Nothing
    /// after that is checked.
    /// </summary>
    public static unsafe int StartsWithDotDotSlash(sbyte* p) {
        if ((*p == 46) && (*(p + 1) == 46)) {
            sbyte sp = *(p + 2);
            if ((sp == 92) || (sp == 47)) {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Measures a list of strings that ends with an empty string, counting the final terminator.
    /// "a\0bc\0\0" gives 6, and an empty list "\0" gives 1.
    /// </summary>
    public static unsafe int MultiStringLength(sbyte* ptr) {
        sbyte* current = ptr;
        if (*ptr != 0) {
            do {
                current = current + (int)(strlen(current)) + 1;
            } while (*current != 0);
        }
        return ((int)(current - ptr) + 1);
    }

    /// <summary>
    /// Appends the name and then the value as two entries, but only when neither is blank. This
    /// keeps entries paired.
    /// </summary>
    public static unsafe void DStringSet_AppendPair(DStringSet* a, sbyte* f, sbyte* v) {
        if (!strIsBlank(f) & !strIsBlank(v)) {
            DStringSet_Append(a, f, -1);
            DStringSet_Append(a, v, -1);
        }
    }

    /// <summary>
    /// Same pairing rule for a wide set fed narrow strings through DWStringSet_AppendUtf8.
    /// </summary>
    public static unsafe void DWStringSet_AppendPairUtf8(DWStringSet* a, sbyte* f, sbyte* v) {
        if (!strIsBlank(f) & !strIsBlank(v)) {
            DWStringSet_AppendUtf8(a, f);
            DWStringSet_AppendUtf8(a, v);
        }
    }

    /// <summary>
    /// Finds the name with DStringSet_Find and copies the entry after it into v. It returns false if the name
    /// is missing or is the last entry.
    /// </summary>
    public static unsafe bool DStringSet_GetValue(DStringSet* a, sbyte* f, DString* v) {
        int iPos = DStringSet_Find(a, f);
        if (iPos < 0) return false;
        iPos += 1;
        if (iPos >= *(int*)((byte*)a + 0)) return false;
        sbyte* currentValue = DStringSet_GetAt(a, iPos);
        DString_Assign(v, currentValue);
        return true;
    }

    /// <summary>
    /// Hands the buffer at offset 12 to free and clears the field so the buffer is not passed twice.
    /// </summary>
    public static unsafe void DStringSet_Destroy(DStringSet* a)
    {
        uint buffer = (uint)*(int*)(((byte*)a) + 12);
        if (buffer != 0)
        {
            free((void*)buffer);
            *(int*)(((byte*)a) + 12) = 0;
        }
    }

    /// <summary>
    /// Returns the entry count at offset 0.
    /// </summary>
    public static unsafe int DStringSet_GetCount(DStringSet* a) {
        return *(int*)((byte*)a + 0);
    }

    /// <summary>
    /// Orders two elements whose first field points to a string, using strcmp on those strings.
    /// </summary>
    public static unsafe int CompareByStringPtr(void* a, void* b) {
        return strcmp((sbyte*)*(int*)((byte*)a + 0), (sbyte*)*(int*)((byte*)b + 0));
    }

    /// <summary>
    /// Returns the buffer pointer at offset 12.
    /// </summary>
    public static unsafe sbyte* DStringSet_GetBuffer(DStringSet* a) {
        return (sbyte*)*(int*)((byte*)a + 12);
    }

    /// <summary>
    /// Returns the int at offset 4.
    /// </summary>
    public static unsafe int DStringSet_GetBufferLength(DStringSet* a) {
        return *(int*)((byte*)a + 4);
    }

    /// <summary>
    /// Loads this map's embedded set from the buffer of the other map's set (offset 60) with length
    /// -1. It then rebuilds with DStringMap_BuildTables and returns the map for chaining.
    /// </summary>
    public static unsafe DStringMap* DStringMap_Assign(DStringMap* a, DStringMap* other) {
        DStringSet_AppendBuffer((DStringSet*) ((byte*)a + 48), (sbyte*)*(int*)((byte*)other + 60), -1);
        DStringMap_BuildTables(a);
        return a;
    }

    /// <summary>
    /// Same as DStringMap_Assign without the return value.
    /// </summary>
    public static unsafe void DStringMap_CopyFrom(DStringMap* a, DStringMap* other) {
        DStringSet_AppendBuffer((DStringSet*) ((byte*)a + 48), (sbyte*)*(int*)((byte*)other + 60), -1);
        DStringMap_BuildTables(a);
    }

    /// <summary>
    /// Replaces a pair. If the name exists at pair index 3, entries 6 and 7 are removed; after that
    /// the new name and value are appended.
    /// </summary>
    public static unsafe void DStringMap_SetValue(DStringMap* a, sbyte* aName, sbyte* aValue, int valueLen) {
        int index = DStringMap_Find(a, aName, 0);
        if (index >= 0) {
            int i = index * 2;
            // The entry is removed twice at the same index because the first removal shifts the
            // value down into position i.
            DStringSet_RemoveAt((DStringSet*) ((byte*)a + 48), i);
            DStringSet_RemoveAt((DStringSet*) ((byte*)a + 48), i);
            DStringMap_BuildTables(a);
        }
        {
            DStringSet* p = (DStringSet*) ((byte*)a + 48);
            DStringSet_Append(p, aName, -1);
            DStringSet_Append(p, aValue, valueLen);
            DStringMap_BuildTables(a);
        }
    }

    /// <summary>
    /// Removes the name and its value when the name is present, using the same double removal at
    /// index*2.
    /// </summary>
    public static unsafe void DStringMap_Remove(DStringMap* a, sbyte* aName)
    {
        int index = DStringMap_Find(a, aName, 0);
        if (index >= 0)
        {
            int i = index * 2;
            {
                DStringSet* p = (DStringSet*)((byte*)a + 48);
                DStringSet_RemoveAt(p, i);
                DStringSet_RemoveAt(p, i);
                DStringMap_BuildTables(a);
            }
        }
    }

    /// <summary>
    /// Appends a pair without checking for an existing name. Tables are rebuilt only when
    /// fBuildTables is nonzero, so a series of appends can rebuild once at the end.
    /// </summary>
    public static unsafe void DStringMap_AppendPair(DStringMap* a, sbyte* aName, sbyte* aValue, int valueLen, int fBuildTables) {
        DStringSet_Append(  (DStringSet*)((byte*)a + 48), aName, -1);
        DStringSet_Append(  (DStringSet*)((byte*)a + 48), aValue, valueLen);
        if (fBuildTables != 0) {
            DStringMap_BuildTables(a);
        }
    }

    /// <summary>
    /// Loads the set from buf with length aLen and then rebuilds the tables.
    /// </summary>
    public static unsafe void DStringMap_AppendBuffer(DStringMap* a, sbyte* buf, int aLen) {
        DStringSet_AppendBuffer((DStringSet*)((byte*)a + 48), buf, aLen);
        DStringMap_BuildTables(a);
    }

    /// <summary>
    /// Offset 60 is the embedded set's offset 12, the same buffer that DStringSet_GetBuffer returns.
    /// </summary>
    public static unsafe sbyte* DStringMap_GetBuffer(DStringMap* a) {
        return (sbyte*)*(int*)((byte*)a + 60);
    }

    /// <summary>
    /// Offset 52 is the embedded set's offset 4, the same field that DStringSet_GetBufferLength returns.
    /// </summary>
    public static unsafe int DStringMap_GetBufferLength(DStringMap* a) {
        return *(int*)((byte*)a + 52);
    }

    /// <summary>
    /// Wide version of the pair append: both strings must be non-blank.
    /// </summary>
    public static unsafe void DWStringSet_AppendPair(DWStringSet* a, ushort* f, ushort* v) {
        if (!strIsBlank(f) && !strIsBlank(v)) {
            DWStringSet_Append(a, f, -1);
            DWStringSet_Append(a, v, -1);
        }
    }

    /// <summary>
    /// Returns the entry count at offset 0.
    /// </summary>
    public static unsafe int DWStringSet_GetCount(DWStringSet* a) {
        return *(int*)((byte*)a + 0);
    }

    /// <summary>
    /// Returns the buffer pointer at offset 16.
    /// </summary>
    public static unsafe ushort* DWStringSet_GetBuffer(DWStringSet* a) {
        return (ushort*)*(int*)((byte*)a + 16);
    }

    /// <summary>
    /// Returns the int at offset 12.
    /// </summary>
    public static unsafe int DWStringSet_GetBufferLength(DWStringSet* a) {
        return *(int*)((byte*)a + 12);
    }

    /// <summary>
    /// Applies DFilename_IsUrl to the string pointer at offset 12 and reduces any nonzero result to 1.
    /// </summary>
    public static unsafe int DUrl_HasScheme(DUrl* a) {
        int result;
        if (DFilename_IsUrl((sbyte*)(*(int*)((byte*)a + 12))) != 0)
        result = 1;
        else
        result = 0;
        return result;
    }

    /// <summary>
    /// Like strchr, but returns the terminator instead of null when ch is absent. It still returns
    /// null for a null str.
    /// </summary>
    public static unsafe sbyte* FindCharOrEnd(sbyte* str, sbyte ch) {
        if (str == null) {
            return null;
        }
        sbyte* pos = strchr(str, ch);
        if (pos == null) {
            pos = str + (int)(strlen(str));
        }
        return pos;
    }

    /// <summary>
    /// Copies at most len minus 1 characters and then terminates. With len 4, "hello" becomes
    /// "hel", and len 1 gives an empty string. A null t writes an empty string when len is
    /// positive.
    /// </summary>
    public static unsafe void strCopy(sbyte* s, sbyte* t, uint len) {
        if (t == null) {
            if ((s != null) && (len > 0u)) {
                *s = 0;
            }

        } else {
            if (s == null) {
                return;
            }
            sbyte ch = *t;
            if (ch != 0) {
                do {
                    uint remaining = len;
                    len -= 1;
                    // len is checked before each character is stored, which keeps one slot free
                    // for the terminator.
                    if (remaining <= 1u) break;
                    *s = ch;
                    s += 1;
                    t += 1;
                    ch = *t;
                } while (ch != 0);
            }
            *s = 0;
        }
    }

    /// <summary>
    /// Wide-character version of the bounded copy, with the same limits.
    /// </summary>
    public static unsafe void strCopy(ushort* s, ushort* t, uint len) {
        if (t == null) {
            if ((s != null) && (len > 0u)) {
                *(short*)(s) = 0;
            }

        } else {
            if (s == null) {
                return;
            }
            ushort ch = *t;

            if (ch != 0) {
                do {
                    uint remaining = len;
                    len -= 1;
                    if (remaining <= 1u) break;
                    *s = ch;
                    s += 1;
                    t += 1;
                    ch = *t;
                } while (ch != 0);
            }
            *(short*)(s) = 0;
        }
    }

    /// <summary>
    /// Computes num*scale/denom with a 64-bit product, so 3, 4 and 1000 give 750 even when
    /// num*scale alone would not fit in an int. The division truncates toward zero, and a zero
    /// argument returns 0, which also avoids division by zero.
    /// </summary>
    public static int ScaleValue(int num, int denom, int scale) {
        if (denom != 0 && scale != 0 && num != 0) {
            return (int)(num * (long)scale / denom);
        }
        return 0;
    }

    /// <summary>
    /// Same scaling for a 64-bit numerator and denominator. The result is cast to int.
    /// </summary>
    public static int ScaleValue64(long num, long denom, int scale) {
        if (denom != 0L && scale != 0 && num != 0L) {
            return (int)(scale * num / denom);
        }
        return 0;
    }

    /// <summary>
    /// Stores the one-argument basic_istream_get result in _Ch unless it is -1, leaving _Ch unchanged in that
    /// case. It returns a for chaining.
    /// </summary>
    public static unsafe std.basic_istream* basic_istream_get(std.basic_istream* a, sbyte* _Ch)
    {
        int meta = basic_istream_get(a);
        if (-1 != meta)
        {
            *_Ch = (sbyte)(meta);
        }
        return a;
    }

    /// <summary>
    /// Returns the data pointer at offset 8.
    /// </summary>
    public static unsafe sbyte** CharPtrArray_GetData(CCharPtrArray* a) {
        return (sbyte**)*(int*)((byte*)a + 8);
    }

    /// <summary>
    /// Sets count, data and owner flag to zero before any release, then allocates only when aSize
    /// is positive.
    /// </summary>
    public static unsafe CWideCharBuffer* WideCharBuffer_Construct(CWideCharBuffer* a, int aSize) {
        *(int*)((byte*)a + 0) = 0;
        *(int*)((byte*)a + 4) = 0;
        *(sbyte*)((byte*)a + 8) = 0;
        if (aSize > 0) {
            WideCharBuffer_Allocate(a, aSize);
        }
        return a;
    }

    /// <summary>
    /// Discards the current buffer and allocates aCount elements of 2 bytes each through malloc. The
    /// old buffer goes to free only when the owner flag at offset 8 is set.
    /// </summary>
    public static unsafe bool WideCharBuffer_Allocate(CWideCharBuffer* a, int aCount) {
        uint data = (uint)*(int*)(((byte*)a) + 4);
        if (data != 0 && *(((byte*)a) + 8) != 0) {
            free((void*)data);
        }
        *(int*)(((byte*)a) + 4) = 0;
        *(sbyte*)(((byte*)a) + 8) = 0;
        *(int*)(((byte*)a) + 0) = 0;
        int allocated = (int)malloc((uint)(aCount << 1));
        *(int*)(((byte*)a) + 4) = allocated;
        if (allocated != 0) {
            *(sbyte*)(((byte*)a) + 8) = 1;
            *(int*)(((byte*)a) + 0) = aCount;
            return true;
        }
        // If allocation fails for more than 3 elements, it retries with 3. The method still
        // returns false, even if the retry leaves a 3-element buffer in place.
        if (aCount > 3) {
            WideCharBuffer_Allocate(a, 3);
        }
        return false;
    }

    /// <summary>
    /// Returns true when WideCharBuffer_Grow reports 0.
    /// </summary>
    public static unsafe bool WideCharBuffer_TryGrow(CWideCharBuffer* a, int newSize) {
        return WideCharBuffer_Grow(a, newSize) == 0;
    }

    /// <summary>
    /// Returns the address of slot i, 4 bytes per slot, when i lies within the used count at offset
    /// 4. Any other index yields the first slot's address instead of failing.
    /// </summary>
    public static unsafe ushort** WideCharPtrArray_Get(CWideCharPtrArray* a, int i) {
        if (i >= 0 && i < *(int*)(((byte*)a) + 4)) {
            return (ushort**)((i * 4) + *(int*)(((byte*)a) + 8));
        }
        return (ushort**)*(int*)(((byte*)a) + 8);
    }

    /// <summary>
    /// Returns the used count at offset 4.
    /// </summary>
    public static unsafe int WideCharPtrArray_GetCount(CWideCharPtrArray* a) {
        return *(int*)(((byte*)a) + 4);
    }

    /// <summary>
    /// Returns the address of slot i and grows as needed. If i reaches the capacity at offset 0,
    /// CharPtrArray_Grow is called with i+1. The used count rises to i+1, so with 2 used and i equal to 5 it
    /// becomes 6.
    /// </summary>
    public static unsafe sbyte** CharPtrArray_At(CCharPtrArray* a, int i) {
        if (i >= *(int*)((byte*)a + 0)) {
            CharPtrArray_Grow(a, i + 1);
        }
        if (i >= *(int*)((byte*)a + 4)) {
            *(int*)((byte*)a + 4) = i + 1;
        }
        return (sbyte**)((i * 4) + *(int*)(((byte*)a) + 8));
    }

    /// <summary>
    /// Hands the data at offset 8 to free and clears it. The counts are left as they are.
    /// </summary>
    public static unsafe void CharPtrArray_Destroy(CCharPtrArray* a) {
        uint data = (uint)*(int*)(((byte*)a) + 8);
        if (data != 0) {
            free((void*)data);
            *(int*)(((byte*)a) + 8) = 0;
        }
    }

    /// <summary>
    /// Zeroes the counts, data and staged pointer, then sizes the array for at least one slot
    /// through WideCharPtrArray_Grow.
    /// </summary>
    public static unsafe CWideCharPtrArray* WideCharPtrArray_Construct(CWideCharPtrArray* a, int aSize) {
        *(int*)((byte*)a + 0) = 0;
        *(int*)((byte*)a + 4) = 0;
        *(int*)((byte*)a + 8) = 0;
        *(int*)((byte*)a + 16) = 0;
        *(int*)((byte*)a + 20) = 0;
        if (aSize < 1) {
            aSize = 1;
        }
        WideCharPtrArray_Grow(a, aSize);
        return a;
    }

    /// <summary>
    /// Releases the data and resets both the capacity and the used count.
    /// </summary>
    public static unsafe void WideCharPtrArray_FreeAndReset(CWideCharPtrArray* a) {
        uint data = (uint)*(int*)(((byte*)a) + 8);
        if (data != 0) {
            free((void*)data);
            *(int*)(((byte*)a) + 8) = 0;
        }
        *(int*)(((byte*)a) + 0) = 0;
        *(int*)(((byte*)a) + 4) = 0;
    }

    /// <summary>
    /// Wide-pointer version of CharPtrArray_At: it grows through WideCharPtrArray_Grow when i reaches the capacity and raises the
    /// used count to i+1.
    /// </summary>
    public static unsafe ushort** WideCharPtrArray_At(CWideCharPtrArray* a, int i) {
        if (i >= *(int*)(((byte*)a) + 0)) {
            WideCharPtrArray_Grow(a, i + 1);
        }
        if (i >= *(int*)(((byte*)a) + 4)) {
            *(int*)(((byte*)a) + 4) = i + 1;
        }
        return (ushort**)((i * 4) + *(int*)(((byte*)a) + 8));
    }

    /// <summary>
    /// Releases the current data and adopts the pointer staged at offset 20 by CharPtrArray_StageBuffer as the new data,
    /// with capacity aSize. The staged field is cleared, so CharPtrArray_StageBuffer must be called before this step.
    /// </summary>
    public static unsafe void CharPtrArray_AdoptStaged(CCharPtrArray* a, int aSize) {
        uint data = (uint)*(int*)(((byte*)a) + 8);
        if (data != 0) {
            free((void*)data);
            *(int*)(((byte*)a) + 8) = 0;
        }
        *(int*)(((byte*)a) + 8) = *(int*)(((byte*)a) + 20);
        *(int*)(((byte*)a) + 20) = 0;
        *(int*)(((byte*)a) + 0) = aSize;
    }

    /// <summary>
    /// Stages t at offset 20 for a later CharPtrArray_AdoptStaged.
    /// </summary>
    public static unsafe void CharPtrArray_StageBuffer(CCharPtrArray* a, sbyte** t) {
        *(int*)(((byte*)a) + 20) = (int)t;
    }

    /// <summary>
    /// Releases the data at offset 8 without resetting the counts, unlike WideCharPtrArray_FreeAndReset.
    /// </summary>
    public static unsafe void WideCharPtrArray_Destroy(CWideCharPtrArray* a) {
        uint data = (uint)*(int*)(((byte*)a) + 8);
        if (data != 0) {
            free((void*)data);
            *(int*)(((byte*)a) + 8) = 0;
        }
    }

    /// <summary>
    /// Adopts the pointer staged by WideCharPtrArray_StageBuffer the same way CharPtrArray_AdoptStaged does, clearing the stage and setting the
    /// capacity to aSize.
    /// </summary>
    public static unsafe void WideCharPtrArray_AdoptStaged(CWideCharPtrArray* a, int aSize) {
        uint data = (uint)*(int*)(((byte*)a) + 8);
        if (data != 0) {
            free((void*)data);
            *(int*)(((byte*)a) + 8) = 0;
        }
        *(int*)(((byte*)a) + 8) = *(int*)(((byte*)a) + 20);
        *(int*)(((byte*)a) + 20) = 0;
        *(int*)(((byte*)a) + 0) = aSize;
    }

    /// <summary>
    /// Stages t at offset 20 for a later WideCharPtrArray_AdoptStaged.
    /// </summary>
    public static unsafe void WideCharPtrArray_StageBuffer(CWideCharPtrArray* a, ushort** t) {
        *(int*)(((byte*)a) + 20) = (int)t;
    }

    /// <summary>
    /// Replaces the buffer with pData and aCount. shouldDelete becomes the owner flag, so when it
    /// is false, WideCharBuffer_Allocate, WideCharBuffer_Free and later WideCharBuffer_Attach calls never pass pData to free.
    /// </summary>
    public static unsafe void WideCharBuffer_Attach(CWideCharBuffer* a, ushort* pData, int aCount, [MarshalAs(UnmanagedType.U1)] bool shouldDelete)
    {
        uint data = (uint)*(int*)(((byte*)a) + 4);
        if (data != 0 && *(((byte*)a) + 8) != 0)
        {
            free((void*)data);
        }
        *(int*)(((byte*)a) + 4) = (int)pData;
        *(int*)(((byte*)a) + 0) = aCount;
        *(bool*)(((byte*)a) + 8) = shouldDelete;
    }

    /// <summary>
    /// Returns -1 when basic_streambuf_sbumpc returns -1, and otherwise returns the result of basic_streambuf_sgetc.
    /// </summary>
    public static unsafe int basic_streambuf_snextc(std.basic_streambuf* a) {
        int result;
        if (-1 == basic_streambuf_sbumpc(a)) {
            result = -1;
        } else {
            result = basic_streambuf_sgetc(a);
        }
        return result;
    }

    /// <summary>
    /// Widens through an unsigned byte, so a char stored as -1 comes back as 255. This keeps real
    /// characters apart from the -1 value.
    /// </summary>
    public static unsafe int char_traits_to_int_type(sbyte* _Ch) {
        return (byte)(*_Ch);
    }

    /// <summary>
    /// Adds _State to the current bits at offset 8 and does nothing for 0. It also adds bit 4 when
    /// the pointer at offset 40 is null, then passes the result to ios_base_clear.
    /// </summary>
    public static unsafe void basic_ios_setstate(std.basic_ios* a, int _State, [MarshalAs(UnmanagedType.U1)] bool _Except)
    {
        if (_State != 0)
        {
            int newState;
            int combined = *(int*)(((byte*)a) + 8) | _State;
            if (*(int*)(((byte*)a) + 40) == 0)
            {
                newState = combined | 4;
            }
            else
            {
                newState = combined;
            }
            ios_base_clear((std.ios_base*)a, newState, _Except);
        }
    }

    /// <summary>
    /// Unlike basic_ios_setstate, replaces the state bits rather than adding to them and runs even for 0. Bit 4 is
    /// still forced when the pointer at offset 40 is null.
    /// </summary>
    public static unsafe void basic_ios_clear(std.basic_ios* a, int _State, [MarshalAs(UnmanagedType.U1)] bool _Except)
    {
        int newState;
        if (*(int*)(((byte*)a) + 40) == 0)
        {
            newState = _State | 4;
        }
        else
        {
            newState = _State;
        }
        ios_base_clear((std.ios_base*)a, newState, _Except);
    }

    /// <summary>
    /// Returns the state bits at offset 8.
    /// </summary>
    public static unsafe int ios_base_rdstate(std.ios_base* a) {
        return *(int*)(((byte*)a) + 8);
    }

    /// <summary>
    /// Returns the pointer at offset 40, the same one that basic_ios_setstate and basic_ios_clear test for null.
    /// </summary>
    public static unsafe std.basic_streambuf* basic_ios_rdbuf(std.basic_ios* a) {
        return (std.basic_streambuf*)*(int*)(((byte*)a) + 40);
    }

    /// <summary>
    /// Reports whether the byte at offset 4 is nonzero.
    /// </summary>
    public static unsafe bool basic_istream_sentry_operator_bool(std.basic_istream.sentry* a) {
        return *(((byte*)a) + 4) != 0;
    }

    /// <summary>
    /// Calls Mutex_Lock on the _Mutex at offset 4. basic_streambuf_Unlock calls Mutex_Unlock on that same object.
    /// </summary>
    public static unsafe void basic_streambuf_Lock(std.basic_streambuf* a) {
        Mutex_Lock((std._Mutex*)(((byte*)a) + 4));
    }

    /// <summary>
    /// Calls Mutex_Unlock on the _Mutex at offset 4, the object that basic_streambuf_Lock hands to Mutex_Lock.
    /// </summary>
    public static unsafe void basic_streambuf_Unlock(std.basic_streambuf* a) {
        Mutex_Unlock((std._Mutex*)(((byte*)a) + 4));
    }

    /// <summary>
    /// Returns true when either bit of mask 6 is set in the state at offset 8. Bit 1 alone does not
    /// count.
    /// </summary>
    public static unsafe bool ios_base_fail(std.ios_base* a) {
        int failed;
        if ((*(int*)(((byte*)a) + 8) & 6) == 0) {
            failed = 0;
        } else {
            failed = 1;
        }
        return failed != 0;
    }

    /// <summary>
    /// Returns the pointer at offset 44.
    /// </summary>
    public static unsafe std.basic_ostream* basic_ios_tie(std.basic_ios* a) {
        return (std.basic_ostream*)*(int*)(((byte*)a) + 44);
    }

    /// <summary>
    /// Returns the int at offset 16.
    /// </summary>
    public static unsafe int ios_base_flags(std.ios_base* a) {
        return *(int*)(((byte*)a) + 16);
    }

    /// <summary>
    /// Creates the facet only when the slot is non-null and still empty. The constant 2 is returned
    /// in every case.
    /// </summary>
    public static unsafe uint ctype_Getcat(std.locale.facet** _Ppf) {
        if (_Ppf != null && *(int*)_Ppf == 0) {
            std.ctype* memory = (std.ctype*)@new(24u);
            bool constructed = false;
            std.ctype* facet;
            // If ctype_Construct throws, constructed stays false and the finally block deletes the 24-byte
            // block. A failed allocation stores null instead.
            try {
                if (memory != null) {
                    facet = ctype_Construct(memory, 0, false, 0u);
                    constructed = true;
                } else {
                    facet = null;
                    constructed = true;
                }
            } finally {
                if (constructed == false) {
                    delete(memory);
                }
            }
            *(int*)_Ppf = (int)facet;
        }
        return 2u;
    }

    /// <summary>
    /// Converts the range in place with the table at offset 8 and returns _Last. An empty range is
    /// returned untouched.
    /// </summary>
    public static unsafe sbyte* ctype_do_tolower(std.ctype* a, sbyte* _First, sbyte* _Last) {
        if (_First != _Last) {
            _Ctypevec* ctype = (_Ctypevec*)(((byte*)a) + 8);
            do {
                *_First = (sbyte)(_Tolower((byte)*_First, ctype));
                _First += 1;
            } while (_First != _Last);
        }
        return _First;
    }

    /// <summary>
    /// Converts a single character with the same table.
    /// </summary>
    public static unsafe sbyte ctype_do_tolower(std.ctype* a, sbyte _Ch) {
        return (sbyte)(_Tolower((byte)_Ch, (_Ctypevec*)(((byte*)a) + 8)));
    }

    /// <summary>
    /// Upper-case counterpart of the range conversion. It also returns _Last.
    /// </summary>
    public static unsafe sbyte* ctype_do_toupper(std.ctype* a, sbyte* _First, sbyte* _Last) {
        if (_First != _Last) {
            _Ctypevec* ctype = (_Ctypevec*)(((byte*)a) + 8);
            do {
                *_First = (sbyte)(_Toupper((byte)*_First, ctype));
                _First += 1;
            } while (_First != _Last);
        }
        return _First;
    }

    /// <summary>
    /// Converts a single character to upper case with the same table.
    /// </summary>
    public static unsafe sbyte ctype_do_toupper(std.ctype* a, sbyte _Ch) {
        return (sbyte)(_Toupper((byte)_Ch, (_Ctypevec*)(((byte*)a) + 8)));
    }

    /// <summary>
    /// Returns the byte unchanged.
    /// </summary>
    public static unsafe sbyte ctype_do_widen(std.ctype* a, sbyte _Byte) {
        return _Byte;
    }

    /// <summary>
    /// Returns _Ch unchanged. The second argument is ignored.
    /// </summary>
    public static unsafe sbyte ctype_do_narrow(std.ctype* a, sbyte _Ch, sbyte _Dflt) {
        return _Ch;
    }

    /// <summary>
    /// The int at offset 20 decides how the pointer at offset 16 is released. A positive value uses
    /// free, a negative value uses free, and 0 releases nothing.
    /// </summary>
    public static unsafe void ctype_Tidy(std.ctype* a) {
        int ownership = *(int*)(((byte*)a) + 20);
        if (0 < ownership) {
            free((void*)*(int*)(((byte*)a) + 16));
        } else if (ownership < 0) {
            free((void*)*(int*)(((byte*)a) + 16));
        }
    }

    /// <summary>
    /// Releases an owned buffer and resets the count, data and owner flag.
    /// </summary>
    public static unsafe void WideCharBuffer_Free(CWideCharBuffer* a) {
        uint data = (uint)*(int*)(((byte*)a) + 4);
        if (data != 0 && *(((byte*)a) + 8) != 0) {
            free((void*)data);
        }
        *(int*)(((byte*)a) + 4) = 0;
        *(sbyte*)(((byte*)a) + 8) = 0;
        *(int*)(((byte*)a) + 0) = 0;
    }

    /// <summary>
    /// Zeroes the fields and never passes any existing buffer to free, unlike WideCharBuffer_Free.
    /// </summary>
    public static unsafe void WideCharBuffer_DetachBuffer(CWideCharBuffer* a) {
        *(int*)((byte*)a + 0) = 0;
        *(int*)((byte*)a + 4) = 0;
        *(sbyte*)((byte*)a + 8) = 0;
    }

    /// <summary>
    /// Truncates the int to a char.
    /// </summary>
    public static unsafe sbyte char_traits_to_char_type(int* _Meta) {
        return (sbyte)(*_Meta);
    }

    /// <summary>
    /// Returns the same -1 value that basic_istream_get and basic_streambuf_snextc test for.
    /// </summary>
    public static int char_traits_eof() {
        return -1;
    }

    /// <summary>
    /// Compares the two ints pointed to.
    /// </summary>
    public static unsafe bool char_traits_eq_int_type(int* _Left, int* _Right) {
        return *_Left == *_Right;
    }

    /// <summary>
    /// Returns true when the string at offset 12 sorts before other under strcmp.
    /// </summary>
    public static unsafe bool DString_IsLessThan(DString* a, sbyte* other) {
        return strcmp((sbyte*)*(int*)((byte*)a + 12), other) < 0;
    }

    /// <summary>
    /// Returns the strcmp result for the string at offset 12 against other.
    /// </summary>
    public static unsafe int DString_Compare(DString* a, sbyte* other) {
        return strcmp((sbyte*)*(int*)((byte*)a + 12), other);
    }

    /// <summary>
    /// Upper-cases only the letters a to z in place. Other bytes are left alone, and no locale is
    /// used.
    /// </summary>
    public static unsafe void Ascii_strupr(sbyte* s) {
        sbyte ch = *s;
        if (ch != 0) {
            do {
                sbyte upper;
                if (ch >= 97 && ch <= 122) {
                    upper = (sbyte)(ch - 32);
                } else {
                    upper = ch;
                }
                *s = upper;
                s += 1;
                ch = *s;
            } while (ch != 0);
        }
    }

    /// <summary>
    /// Accepts only the ASCII digits 0 to 9.
    /// </summary>
    public static bool Ascii_IsDigit(ushort c) {
        int result;
        if ((48u <= c && c <= 57u))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result != 0;
    }

    /// <summary>
    /// Narrow-pointer version of WideCharPtrArray_Get: an index outside the used count returns the first slot's
    /// address.
    /// </summary>
    public static unsafe sbyte** CharPtrArray_Get(CCharPtrArray* a, int i) {
        if (i >= 0 && i < *(int*)(((byte*)a) + 4)) {
            return (sbyte**)((i * 4) + *(int*)(((byte*)a) + 8));
        }
        return (sbyte**)*(int*)(((byte*)a) + 8);
    }

    /// <summary>
    /// Returns the used count at offset 4.
    /// </summary>
    public static unsafe int CharPtrArray_GetCount(CCharPtrArray* a) {
        return *(int*)(((byte*)a) + 4);
    }

    /// <summary>
    /// Releases the data and resets both the capacity and the used count.
    /// </summary>
    public static unsafe void CharPtrArray_FreeAndReset(CCharPtrArray* a) {
        uint data = (uint)*(int*)(((byte*)a) + 8);
        if (data != 0) {
            free((void*)data);
            *(int*)(((byte*)a) + 8) = 0;
        }
        *(int*)(((byte*)a) + 0) = 0;
        *(int*)(((byte*)a) + 4) = 0;
    }

    /// <summary>
    /// Zeroes the fields, then sizes the array for at least one slot through CharPtrArray_Grow.
    /// </summary>
    public static unsafe CCharPtrArray* CharPtrArray_Construct(CCharPtrArray* a, int aSize) {
        *(int*)(((byte*)a) + 0) = 0;
        *(int*)(((byte*)a) + 4) = 0;
        *(int*)(((byte*)a) + 8) = 0;
        *(int*)(((byte*)a) + 16) = 0;
        *(int*)(((byte*)a) + 20) = 0;
        if (aSize < 1) {
            aSize = 1;
        }
        CharPtrArray_Grow(a, aSize);
        return a;
    }

    /// <summary>
    /// Returns 1 for a backslash or slash.
    /// </summary>
    public static int IsWideSlash(ushort c) {
        switch (c) {
        case 92:
        case 47:
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Accepts only ASCII letters, so accented letters return false.
    /// </summary>
    public static bool Ascii_IsAlpha(ushort c)
    {
        int result;
        if (((65u <= c && c <= 90u) || (97u <= c && c <= 122u)))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result != 0;
    }

    /// <summary>
    /// Appends s as one more entry; len -1 means up to the terminator. The entries lie one after
    /// the other in the buffer at offset 12, each with its terminator, and one more zero byte ends
    /// the list. Offset 4 holds the bytes used before that last zero and offset 8 the room.
    /// </summary>
    public static unsafe void DStringSet_Append(DStringSet* a, sbyte* s, int len) {
        if (len < 0) {
            len = s != null ? (int)(strlen(s)) : 0;
        }
        int used = *(int*)((byte*)a + 4);
        int size = used + len + 1;
        if (size > *(int*)((byte*)a + 8) || *(int*)((byte*)a + 12) == 0) {
            if (size < *(int*)((byte*)a + 8) * 2) {
                size = *(int*)((byte*)a + 8) * 2;
            }
            sbyte* buffer = (sbyte*)malloc((uint)(size + 1));
            if (buffer == null) {
                return;
            }
            uint old = (uint)*(int*)((byte*)a + 12);
            if (old != 0) {
                memmove(buffer, (void*)old, (uint)used);
                free((void*)old);
            }
            *(int*)((byte*)a + 12) = (int)buffer;
            *(int*)((byte*)a + 8) = size;
        }
        sbyte* p = (sbyte*)*(int*)((byte*)a + 12) + used;
        if (len > 0) {
            memmove(p, s, (uint)len);
        }
        p[len] = 0;
        p[len + 1] = 0;
        *(int*)((byte*)a + 4) = used + len + 1;
        *(int*)((byte*)a + 0) += 1;
    }

    /// <summary>
    /// Returns entry i, or null when i is outside the count.
    /// </summary>
    public static unsafe sbyte* DStringSet_GetAt(DStringSet* a, int i) {
        if (i < 0 || i >= *(int*)((byte*)a + 0)) {
            return null;
        }
        sbyte* p = (sbyte*)*(int*)((byte*)a + 12);
        for (; i > 0; i--) {
            p += (int)(strlen(p)) + 1;
        }
        return p;
    }

    /// <summary>
    /// Empties the set and keeps its buffer for reuse.
    /// </summary>
    public static unsafe void DStringSet_Clear(DStringSet* a) {
        *(int*)((byte*)a + 0) = 0;
        *(int*)((byte*)a + 4) = 0;
        if (*(int*)((byte*)a + 12) != 0) {
            *(short*)*(int*)((byte*)a + 12) = 0;
        }
    }

    /// <summary>
    /// Empties the set and gives its buffer back.
    /// </summary>
    public static unsafe void DStringSet_ClearAndFree(DStringSet* a) {
        DStringSet_Destroy(a);
        *(int*)((byte*)a + 0) = 0;
        *(int*)((byte*)a + 4) = 0;
        *(int*)((byte*)a + 8) = 0;
    }

    /// <summary>
    /// Makes a hold the same entries as other.
    /// </summary>
    public static unsafe void DStringSet_Assign(DStringSet* a, DStringSet* other) {
        if (a != other) {
            DStringSet_Clear(a);
            DStringSet_AppendBuffer(a, (sbyte*)*(int*)((byte*)other + 12), *(int*)((byte*)other + 4));
        }
    }

    /// <summary>
    /// Appends the entries of a list laid out as the set's own buffer: zero-terminated strings with
    /// one more zero at the end. aLen -1 measures the list with MultiStringLength; a null list adds nothing.
    /// </summary>
    public static unsafe void DStringSet_AppendBuffer(DStringSet* a, sbyte* buf, int aLen) {
        if (buf == null) {
            return;
        }
        sbyte* end = buf + (aLen < 0 ? MultiStringLength(buf) - 1 : aLen);
        while (buf < end) {
            int len = (int)(strlen(buf));
            DStringSet_Append(a, buf, len);
            buf += len + 1;
        }
    }

    /// <summary>
    /// Returns the index of the first entry equal to s, or -1.
    /// </summary>
    public static unsafe int DStringSet_Find(DStringSet* a, sbyte* s) {
        sbyte* p = (sbyte*)*(int*)((byte*)a + 12);
        for (int i = 0; i < *(int*)((byte*)a + 0); i++) {
            if (strcmp(p, s) == 0) {
                return i;
            }
            p += (int)(strlen(p)) + 1;
        }
        return -1;
    }

    /// <summary>
    /// Removes entry i; the entries after it move down one place.
    /// </summary>
    public static unsafe void DStringSet_RemoveAt(DStringSet* a, int i) {
        sbyte* p = DStringSet_GetAt(a, i);
        if (p == null) {
            return;
        }
        int len = (int)(strlen(p)) + 1;
        sbyte* end = (sbyte*)*(int*)((byte*)a + 12) + *(int*)((byte*)a + 4);
        memmove(p, p + len, (uint)(end - p - len + 1));
        *(int*)((byte*)a + 4) -= len;
        *(int*)((byte*)a + 0) -= 1;
    }

    /// <summary>
    /// Appends nLen characters of s, growing the buffer through DWString_EnsureCapacity first.
    /// </summary>
    public static unsafe void DWString_AppendChars(DWString* a, ushort* s, int nLen) {
        int length = *(int*)((byte*)a + 4);
        if (nLen <= 0 || !DWString_EnsureCapacity(a, length + nLen)) {
            return;
        }
        ushort* text = (ushort*)*(int*)((byte*)a + 0);
        memmove(text + length, s, (uint)(nLen * 2));
        text[length + nLen] = 0;
        *(int*)((byte*)a + 4) = length + nLen;
    }

    public static unsafe void DWString_AppendWChar(DWString* a, ushort c) {
        DWString_AppendChars(a, &c, 1);
    }

    /// <summary>
    /// Grows the buffer to newSize elements of 2 bytes, keeping the old ones. Returns 0 on success
    /// and -1 when no memory is left, with the buffer unchanged.
    /// </summary>
    public static unsafe int WideCharBuffer_Grow(CWideCharBuffer* a, int newSize) {
        int count = *(int*)((byte*)a + 0);
        if (newSize <= count && *(int*)((byte*)a + 4) != 0) {
            return 0;
        }
        if (newSize < count * 2) {
            newSize = count * 2;
        }
        ushort* data = (ushort*)malloc((uint)(newSize << 1));
        if (data == null) {
            return -1;
        }
        uint old = (uint)*(int*)((byte*)a + 4);
        if (old != 0) {
            memmove(data, (void*)old, (uint)(count << 1));
            if (*((byte*)a + 8) != 0) {
                free((void*)old);
            }
        }
        *(int*)((byte*)a + 4) = (int)data;
        *(int*)((byte*)a + 0) = newSize;
        *(sbyte*)((byte*)a + 8) = 1;
        return 0;
    }

    /// <summary>
    /// Removes count characters at pos; a range that runs past the end is cut at the end, and a pos
    /// outside the text removes nothing.
    /// </summary>
    public static unsafe void DWString_Delete(DWString* a, int pos, int count) {
        int length = *(int*)((byte*)a + 4);
        if (pos < 0 || pos >= length || count <= 0) {
            return;
        }
        if (count > length - pos) {
            count = length - pos;
        }
        ushort* text = (ushort*)*(int*)((byte*)a + 0);
        memmove(text + pos, text + pos + count, (uint)((length - pos - count + 1) * 2));
        *(int*)((byte*)a + 4) = length - count;
    }

    /// <summary>
    /// Inserts s before the character at pos, growing the buffer through DWString_EnsureCapacity; a pos past the end
    /// appends. A null or empty s changes nothing.
    /// </summary>
    public static unsafe void DWString_Insert(DWString* a, ushort* s, int pos) {
        int length = *(int*)((byte*)a + 4);
        int cch = s != null ? (int)(wcslen(s)) : 0;
        if (cch == 0 || !DWString_EnsureCapacity(a, length + cch)) {
            return;
        }
        if (pos < 0 || pos > length) {
            pos = length;
        }
        ushort* text = (ushort*)*(int*)((byte*)a + 0);
        memmove(text + pos + cch, text + pos, (uint)((length - pos + 1) * 2));
        memmove(text + pos, s, (uint)(cch * 2));
        *(int*)((byte*)a + 4) = length + cch;
    }

    /// <summary>
    /// Strips trailing whitespace, the same characters DWString_TrimLeft strips at the front, working back from
    /// the length at offset 4.
    /// </summary>
    public static unsafe void DWString_TrimRight(DWString* a) {
        int length = *(int*)((byte*)a + 4);
        ushort* text = (ushort*)*(int*)((byte*)a + 0);
        int end = length;
        while (end > 0 && text[end - 1] <= 32 && (text[end - 1] == 32 || (text[end - 1] >= 9 && text[end - 1] <= 13))) {
            end -= 1;
        }
        if (end < length) {
            text[end] = 0;
            *(int*)((byte*)a + 4) = end;
        }
    }

    /// <summary>
    /// Appends i in decimal, with a minus sign when it is negative.
    /// </summary>
    public static unsafe void DWString_AppendInt(DWString* a, int i) {
        sbyte* digits = stackalloc sbyte[12];
        ushort* wide = stackalloc ushort[12];
        I64_to_A(i, digits, 12, 10U);
        DWString_AppendChars(a, wide, AnsiToUnicode(wide, digits, 12));
    }

    /// <summary>
    /// Sets tail to the name's last part, the text after the last backslash or slash of the string
    /// at offset 12 (FindFilenameTail with fZeroLenOK set), so a name ending in a separator has an empty tail.
    /// </summary>
    public static unsafe void DFilename_GetTail(DFilename* a, DString* tail) {
        DString_Assign(tail, FindFilenameTail((sbyte*)*(int*)((byte*)a + 12), 1));
    }

    /// <summary>
    /// Sets path to the part of the name before the tail that DFilename_GetTail takes, so the last separator
    /// stays on the path and path followed by tail gives the name back. A name without a separator
    /// has an empty path.
    /// </summary>
    public static unsafe void DFilename_GetPath(DFilename* a, DString* path) {
        sbyte* name = (sbyte*)*(int*)((byte*)a + 12);
        sbyte* tail = FindFilenameTail(name, 1);
        DString_Assign(path, name);
        if (tail != null) {
            DString_Truncate(path, (int)(tail - name));
        }
    }

    /// <summary>
    /// Returns 1 when the name starts with a URL scheme: two or more ASCII letters followed by
    /// "://", as in "http://host/". A drive form such as "c:\x" has one letter and gives 0.
    /// </summary>
    public static unsafe int DFilename_IsUrl(sbyte* s) {
        if (s == null) {
            return 0;
        }
        int i = 0;
        while (Ascii_IsAlpha((byte)s[i])) {
            i += 1;
        }
        if (i >= 2 && s[i] == 58 && s[i + 1] == 47 && s[i + 2] == 47) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Wide-character version of the scheme test, with the same rules.
    /// </summary>
    public static unsafe int DFilename_IsUrl(ushort* s) {
        if (s == null) {
            return 0;
        }
        int i = 0;
        while (Ascii_IsAlpha(s[i])) {
            i += 1;
        }
        if (i >= 2 && s[i] == 58 && s[i + 1] == 47 && s[i + 2] == 47) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Rebuilds the map's name table from its set at offset 48. The table is a pointer array at
    /// offset 0 (capacity 0, count 4, data 8, as CharPtrArray_At grows it): slot i points at the name of pair
    /// i, that is entry 2i of the set, and the value follows that name's terminator. An unpaired
    /// last entry is left out.
    /// </summary>
    public static unsafe void DStringMap_BuildTables(DStringMap* a) {
        int pairs = *(int*)((byte*)a + 48) / 2;
        sbyte* p = (sbyte*)*(int*)((byte*)a + 60);
        *(int*)((byte*)a + 4) = 0;
        for (int i = 0; i < pairs; i++) {
            *(int*)CharPtrArray_At((CCharPtrArray*)a, i) = (int)p;
            p += (int)(strlen(p)) + 1;
            p += (int)(strlen(p)) + 1;
        }
    }

    /// <summary>
    /// Returns the index of the first pair at or after iStart whose name equals aName under strcmp,
    /// or -1. It searches the name table that DStringMap_BuildTables built.
    /// </summary>
    public static unsafe int DStringMap_Find(DStringMap* a, sbyte* aName, int iStart) {
        for (int i = iStart < 0 ? 0 : iStart; i < *(int*)((byte*)a + 4); i++) {
            if (strcmp((sbyte*)*(int*)(i * 4 + *(int*)((byte*)a + 8)), aName) == 0) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Appends s as one more entry of the wide set; len -1 means up to the terminator. The layout
    /// follows the narrow set's: entry count at 0, room in characters at 8, characters used at 12
    /// (each entry with its terminator) and the buffer at 16, where one more zero ends the list.
    /// </summary>
    public static unsafe void DWStringSet_Append(DWStringSet* a, ushort* s, int len) {
        if (len < 0) {
            len = s != null ? (int)(wcslen(s)) : 0;
        }
        int used = *(int*)((byte*)a + 12);
        int size = used + len + 1;
        if (size > *(int*)((byte*)a + 8) || *(int*)((byte*)a + 16) == 0) {
            if (size < *(int*)((byte*)a + 8) * 2) {
                size = *(int*)((byte*)a + 8) * 2;
            }
            ushort* buffer = (ushort*)malloc((uint)((size + 1) * 2));
            if (buffer == null) {
                return;
            }
            uint old = (uint)*(int*)((byte*)a + 16);
            if (old != 0) {
                memmove(buffer, (void*)old, (uint)(used * 2));
                free((void*)old);
            }
            *(int*)((byte*)a + 16) = (int)buffer;
            *(int*)((byte*)a + 8) = size;
        }
        ushort* p = (ushort*)*(int*)((byte*)a + 16) + used;
        if (len > 0) {
            memmove(p, s, (uint)(len * 2));
        }
        p[len] = 0;
        p[len + 1] = 0;
        *(int*)((byte*)a + 12) = used + len + 1;
        *(int*)((byte*)a + 0) += 1;
    }

    /// <summary>
    /// Appends the UTF-8 string s to the wide set as one entry, decoded to UTF-16 through DWStringSet_Append. A
    /// null s appends an empty entry.
    /// </summary>
    public static unsafe void DWStringSet_AppendUtf8(DWStringSet* a, sbyte* s) {
        int len = s != null ? (int)(strlen(s)) : 0;
        ushort* wide = (ushort*)malloc((uint)(len * 2 + 2));
        if (wide == null) {
            return;
        }
        int n = len > 0 ? System.Text.Encoding.UTF8.GetChars((byte*)s, len, (char*)wide, len) : 0;
        DWStringSet_Append(a, wide, n);
        free(wide);
    }

    /// <summary>
    /// Grows the pointer array to at least newSize slots, and to no less than twice the capacity:
    /// the old slots are copied into a new buffer that CharPtrArray_StageBuffer stages and CharPtrArray_AdoptStaged adopts. Nothing changes
    /// when the capacity already suffices or no memory is left.
    /// </summary>
    public static unsafe void CharPtrArray_Grow(CCharPtrArray* a, int newSize) {
        int capacity = *(int*)((byte*)a + 0);
        if (newSize <= capacity) {
            return;
        }
        if (newSize < capacity * 2) {
            newSize = capacity * 2;
        }
        sbyte** t = (sbyte**)malloc((uint)(newSize * 4));
        if (t == null) {
            return;
        }
        if (*(int*)((byte*)a + 8) != 0) {
            memmove(t, (void*)*(int*)((byte*)a + 8), (uint)(capacity * 4));
        }
        CharPtrArray_StageBuffer(a, t);
        CharPtrArray_AdoptStaged(a, newSize);
    }

    /// <summary>
    /// The same growth for the wide-pointer array, which has CharPtrArray_Grow's layout.
    /// </summary>
    public static unsafe void WideCharPtrArray_Grow(CWideCharPtrArray* a, int newSize) {
        CharPtrArray_Grow((CCharPtrArray*)a, newSize);
    }
}
