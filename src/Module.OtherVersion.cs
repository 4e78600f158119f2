/*
 * Low-level helpers that work on native objects through raw byte offsets in a 32-bit layout, where
 * pointers and handles sit in 4-byte int slots. Most are small accessors and move or copy routines
 * for ATL wrappers, standard library strings and the program's own records. The record copies copy
 * strings with cgi, string sets with cku and plain fields by direct assignment. The array routines
 * bxr and byb rebuild a destination by resetting it, growing it and copying each fixed-size item,
 * and both bwd and bxr rely on the ToIndexItem copy. Other groups read typed XML fields, convert
 * between UTF-32 and UTF-16, check UTF-8 sequences, map a file view lazily, convert times into a
 * DFileDate and derive DFile flag bits from an access mask.
 */
using System.Runtime.InteropServices;

internal partial class Module
{
    /// <summary>
    /// Releases the buffer whose pointer is at offset 8. It goes to dob only when the byte at
    /// offset 12 marks it as owned, and that byte is then cleared so a second call does not pass it
    /// to dob again. The pointer slot is zeroed in every case, so a buffer that is not owned is
    /// simply dropped.
    /// </summary>
    public static unsafe void bty(DUtf8StringFromUiString* self)
    {
        DUtf8StringFromUiString* ownsBuffer;
        uint buffer;
        var bufferField = (DUtf8StringFromUiString*)((nint)self + 8);
        buffer = (uint)(*(int*)bufferField);
        if (buffer != 0u)
        {
            ownsBuffer = (DUtf8StringFromUiString*)((nint)self + 12);
            if (*(byte*)ownsBuffer != 0)
            {
                dob(buffer);
                *(sbyte*)ownsBuffer = 0;
            }
        }
        *(int*)bufferField = 0;
    }

    /// <summary>
    /// Returns false when ajl is null, so callers need no null check of their own. Otherwise the
    /// byte at offset 186 of ajl decides, and any nonzero value counts as true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool bua()
    {
        int enabled;
        if (ajl != null && *(byte*)((nint)ajl + 186) != 0)
        {
            enabled = 1;
        }
        else
        {
            enabled = 0;
        }

        return (byte)enabled != 0;
    }

    /// <summary>
    /// Looks up the named field in the selection with dmq, fetches its text from the string set at
    /// offset 120 via cly and parses it with atoi. Any nonzero number gives true, so "12" is true
    /// while "0" or text with no leading digits is false. Returns 0 on success and -1 when the
    /// field is absent or has no text, and in that case *value is left untouched, so a caller's
    /// default survives.
    /// </summary>
    public static unsafe int bub(CXmlReader* self, CXmlReader.Selection* subset, sbyte* name, bool* value)
    {
        sbyte* text;
        int index = dmq(self, name, subset);
        if (index >= 0)
        {
            text = cly((DStringSet*)((nint)self + 120), index);
            if (text != null)
            {
                bool* target = value;
                bool flag;
                if (atoi(text) == 0)
                {
                    flag = false;
                }
                else
                {
                    flag = true;
                }

                *(sbyte*)target = (sbyte)(flag ? 1 : 0);
                return 0;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the field's raw text. The result is null when dmq reports a negative index, and also
    /// when a found index has null text.
    /// </summary>
    public static unsafe sbyte* bub(CXmlReader* self, CXmlReader.Selection* subset, sbyte* fieldName)
    {
        int index = dmq(self, fieldName, subset);
        if (index < 0)
        {
            return null;
        }
        else
        {
            return cly((DStringSet*)((nint)self + 120), index);
        }
    }

    /// <summary>
    /// Uses the same lookup as the bool overload but stores the atoi result directly. Text such as
    /// "42abc" gives 42, and text with no leading digits gives 0, which looks the same as a real
    /// zero. A result of -1 only signals a missing field or null text.
    /// </summary>
    public static unsafe int bub(CXmlReader* self, CXmlReader.Selection* subset, sbyte* name, int* value)
    {
        sbyte* text;
        int index = dmq(self, name, subset);
        if (index >= 0)
        {
            text = cly((DStringSet*)((nint)self + 120), index);
            if (text != null)
            {
                *value = atoi(text);
                return 0;
            }
        }

        return -1;
    }

    /// <summary>
    /// Works like the int overload of bub, except that the text is parsed with atol before it is
    /// stored into the int.
    /// </summary>
    public static unsafe int dpc(CXmlReader* self, CXmlReader.Selection* subset, sbyte* fieldName, int* value)
    {
        sbyte* text;
        int index = dmq(self, fieldName, subset);
        if (index >= 0)
        {
            text = cly((DStringSet*)((nint)self + 120), index);
            if (text != null)
            {
                *value = atol(text);
                return 0;
            }
        }

        return -1;
    }

    /// <summary>
    /// Writes the bool as the integer 1 or 0 through dpd, which the bool overload of bub reads back
    /// as true or false.
    /// </summary>
    public static unsafe void buc(CXmlMaker* self, sbyte* name, [MarshalAs(UnmanagedType.U1)] bool value)
    {
        dpd(self, name, value ? 1 : 0);
    }

    public static unsafe void buc(CXmlMaker* self, sbyte* name, int value)
    {
        dpd(self, name, value);
    }

    /// <summary>
    /// Raises a structured exception with no arguments. Whether execution can resume depends on the
    /// flags passed in.
    /// </summary>
    public static unsafe void bud(uint dwExceptionCode, uint dwExceptionFlags)
    {
        RaiseException(dwExceptionCode, dwExceptionFlags, 0u, null);
    }

    /// <summary>
    /// Returns 0 when InitializeCriticalSection succeeds. If it throws, the filter catches every
    /// exception and the exception code picks the result: the one code tested maps to one failure
    /// HRESULT, and any other code maps to a second one.
    /// </summary>
    public static unsafe int bug(ATL.CComCriticalSection* self)
    {
        int result = 0;
        try
        {
            InitializeCriticalSection((_RTL_CRITICAL_SECTION*)self);
        }
        catch when (true)
        {
            int hr;
            if (-1073741801 != Marshal.GetExceptionCode())
            {
                hr = -2147467259;
            }
            else
            {
                hr = -2147024882;
            }

            result = hr;
        }

        return result;
    }

    /// <summary>
    /// Always reports success. The section must not be owned or waited on by any thread when it is
    /// deleted.
    /// </summary>
    public static unsafe int buh(ATL.CComCriticalSection* self)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)self);
        return 0;
    }

    /// <summary>
    /// Reads the instance handle stored at offset 4.
    /// </summary>
    public static unsafe HINSTANCE__* bui(ATL.CAtlBaseModule* self)
    {
        return *(HINSTANCE__**)((nint)self + 4);
    }

    /// <summary>
    /// Copy-constructs a CComBSTR by allocating a new string with the same byte length as the
    /// source, so embedded nulls and odd byte counts are kept. A null source gives a null copy
    /// without allocating. The destination is written before the failure check, so when allocation
    /// fails it holds null and bnc is called with an error code.
    /// </summary>
    public static unsafe ATL.CComBSTR* bum(ATL.CComBSTR* self, ATL.CComBSTR* src)
    {
        int copy;
        uint source = (uint)(*(int*)src);
        if (source == 0u)
        {
            copy = 0;
        }
        else
        {
            copy = (int)SysAllocStringByteLen(*(sbyte**)src,
                SysStringByteLen((ushort*)source));
        }

        *(int*)self = copy;
        if (*(int*)src != 0 && copy == 0)
        {
            bnc(-2147024882);
        }

        return self;
    }

    /// <summary>
    /// Returns a fresh copy for the caller to own and free, or null when the wrapper holds no
    /// string. Unlike bum, it reports no allocation failure.
    /// </summary>
    public static unsafe ushort* bun(ATL.CComBSTR* self)
    {
        uint source = (uint)(*(int*)self);
        if (source == 0u)
        {
            return null;
        }
        else
        {
            return SysAllocStringByteLen(*(sbyte**)self, SysStringByteLen((ushort*)source));
        }
    }

    /// <summary>
    /// True only when the pointer is null, so an allocated zero-length string counts as non-empty
    /// here.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool buo(ATL.CComBSTR* self)
    {
        return *(int*)self == 0;
    }

    /// <summary>
    /// Sets the type tag to zero first, so VariantCopy sees an empty destination and does not try
    /// to clear whatever bytes were there. On failure the variant is turned into type 10 with the
    /// failing HRESULT at offset 8, so the error travels with the value.
    /// </summary>
    public static unsafe ATL.CComVariant* bup(ATL.CComVariant* self, ATL.CComVariant* varSrc)
    {
        *(short*)self = 0;
        int hr = VariantCopy((tagVARIANT*)self, (tagVARIANT*)varSrc);
        if (hr < 0)
        {
            *(short*)self = 10;
            *(int*)((nint)self + 8) = hr;
        }

        return self;
    }

    /// <summary>
    /// Plain assignment that returns the HRESULT from VariantCopy and leaves error handling to the
    /// caller.
    /// </summary>
    public static unsafe int buq(ATL.CComVariant* self, tagVARIANT* pSrc)
    {
        return VariantCopy((tagVARIANT*)self, pSrc);
    }

    /// <summary>
    /// Assignment that, like bup, records a failed copy inside the variant itself instead of
    /// returning it.
    /// </summary>
    public static unsafe void bur(ATL.CComVariant* self, tagVARIANT* pSrc)
    {
        int hr = VariantCopy((tagVARIANT*)self, pSrc);
        if (hr < 0)
        {
            *(short*)self = 10;
            *(int*)((nint)self + 8) = hr;
        }
    }

    /// <summary>
    /// Move-constructs a CHandle: the handle is taken from h and h is zeroed, so only the
    /// destination still holds it.
    /// </summary>
    public static unsafe ATL.CHandle* bus(ATL.CHandle* self, ATL.CHandle* h)
    {
        *(int*)self = 0;
        void* handle = *(void**)h;
        *(int*)h = 0;
        *(int*)self = (int)handle;
        return self;
    }

    /// <summary>
    /// Attaches a handle without closing any handle already held, so the caller must have released
    /// or detached that one first.
    /// </summary>
    public static unsafe void but(ATL.CHandle* self, void* h)
    {
        *(void**)self = h;
    }

    /// <summary>
    /// Detaches the handle: it is returned and the slot is zeroed, so the wrapper no longer refers
    /// to it.
    /// </summary>
    public static unsafe void* buu(ATL.CHandle* self)
    {
        int handle;
        handle = *(int*)self;
        *(int*)self = 0;
        return (void*)handle;
    }

    /// <summary>
    /// Frees the array buffer at offset 32 and zeroes the two fields after it, using the same
    /// three-field layout that bwu resets.
    /// </summary>
    public static unsafe void buz(ATL._ATL_WIN_MODULE70* self)
    {
        var array = (ATL._ATL_WIN_MODULE70*)((nint)self + 32);
        uint data = (uint)(*(int*)array);
        if (data != 0u)
        {
            free((void*)data);
            *(int*)array = 0;
        }

        *(int*)((nint)array + 4) = 0;
        *(int*)((nint)array + 8) = 0;
    }

    /// <summary>
    /// Move-constructs a CRegKey the same way bus moves a CHandle, zeroing the source key.
    /// </summary>
    public static unsafe ATL.CRegKey* bvb(ATL.CRegKey* self, ATL.CRegKey* key)
    {
        *(int*)self = 0;
        HKEY__* handle = *(HKEY__**)key;
        *(int*)key = 0;
        *(int*)self = (int)handle;
        return self;
    }

    /// <summary>
    /// Detaches the key handle and leaves zero in the slot.
    /// </summary>
    public static unsafe HKEY__* bvc(ATL.CRegKey* self)
    {
        int handle;
        handle = *(int*)self;
        *(int*)self = 0;
        return (HKEY__*)handle;
    }

    /// <summary>
    /// Attaches a key without closing the one held before.
    /// </summary>
    public static unsafe void bvd(ATL.CRegKey* self, HKEY__* hKey)
    {
        *(int*)self = (int)hKey;
    }

    /// <summary>
    /// Rejects a null module, or one whose first field is not 44, with the same error HRESULT in
    /// both cases. It then zeroes the field at offset 28 and initializes the critical section at
    /// offset 4 through bug, returning that HRESULT.
    /// </summary>
    public static unsafe int bvf(ATL._ATL_WIN_MODULE70* pWinModule)
    {
        if (pWinModule == null)
        {
            return -2147024809;
        }

        if (*(int*)pWinModule != 44)
        {
            return -2147024809;
        }

        *(int*)((nint)pWinModule + 28) = 0;
        return bug((ATL.CComCriticalSection*)((nint)pWinModule + 4));
    }

    public static unsafe void bvg(sbyte* _Left, sbyte* _Right)
    {
        *(sbyte*)_Left = *(sbyte*)_Right;
    }

    /// <summary>
    /// Uses memmove, so overlapping source and destination ranges still copy correctly. Returns the
    /// destination.
    /// </summary>
    public static unsafe sbyte* bvi(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        return (sbyte*)memmove((void*)_First1, (void*)_First2, _Count);
    }

    /// <summary>
    /// An assignment that copies nothing, because this code reads no state from the type.
    /// </summary>
    public static unsafe std.dh* bvj(std.dh* self, std.dh* other)
    {
        return self;
    }

    /// <summary>
    /// Moves the single field and zeroes it in _Right, so only the destination still refers to it.
    /// </summary>
    public static unsafe std._Timevec* bvk(std._Timevec* self, std._Timevec* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)_Right = 0;
        return self;
    }

    public static unsafe std._Timevec* bvl(std._Timevec* self, std._Timevec* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)_Right = 0;
        return self;
    }

    /// <summary>
    /// Copies the implementation pointer into self and passes it to bvm. Reading the value once
    /// into a local keeps this correct even when self and _Right are the same object.
    /// </summary>
    public static unsafe std.locale* bvn(std.locale* self, std.locale* _Right)
    {
        int implementation = *(int*)_Right;
        *(int*)self = implementation;
        bvm(implementation);
        return self;
    }

    /// <summary>
    /// Copies both 4-byte fields of a selection.
    /// </summary>
    public static unsafe CXmlReader.Selection* bvp(CXmlReader.Selection* self, CXmlReader.Selection* other)
    {
        *(int*)self = *(int*)other;
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        return self;
    }

    public static unsafe CXmlReader.Selection* bvq(CXmlReader.Selection* self, CXmlReader.Selection* other)
    {
        *(int*)self = *(int*)other;
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        return self;
    }

    /// <summary>
    /// Member-wise assignment: the ints at offsets 16 and 60 are copied directly, the string set at
    /// offset 20 goes through cku and the string at offset 0 through cgi.
    /// </summary>
    public static unsafe CFileTypeTableItem* bvs(CFileTypeTableItem* self, CFileTypeTableItem* other)
    {
        *(int*)((nint)self + 16) = *(int*)((nint)other + 16);
        cku((DStringSet*)((nint)self + 20), (DStringSet*)((nint)other + 20));
        *(int*)((nint)self + 60) = *(int*)((nint)other + 60);
        cgi((DString*)self, (DString*)other);
        return self;
    }

    /// <summary>
    /// Copies strings at offsets 4 and 20, the string set at offset 36 and the leading int.
    /// </summary>
    public static unsafe CSplitRulesTableItem* bvu(CSplitRulesTableItem* self, CSplitRulesTableItem* other)
    {
        cgi((DString*)((nint)self + 4), (DString*)((nint)other + 4));
        cgi((DString*)((nint)self + 20), (DString*)((nint)other + 20));
        cku((DStringSet*)((nint)self + 36), (DStringSet*)((nint)other + 36));
        *(int*)self = *(int*)other;
        return self;
    }

    public static unsafe CUserThesaurusItem* bvw(CUserThesaurusItem* self, CUserThesaurusItem* other)
    {
        cgi((DString*)self, (DString*)other);
        cku((DStringSet*)((nint)self + 16), (DStringSet*)((nint)other + 16));
        return self;
    }

    /// <summary>
    /// Copies one string set at offset 16 and seven strings spaced 16 bytes apart.
    /// </summary>
    public static unsafe CDisplayOptionsItem* bwa(CDisplayOptionsItem* self, CDisplayOptionsItem* other)
    {
        cgi((DString*)self, (DString*)other);
        cku((DStringSet*)((nint)self + 16), (DStringSet*)((nint)other + 16));
        cgi((DString*)((nint)self + 56), (DString*)((nint)other + 56));
        cgi((DString*)((nint)self + 72), (DString*)((nint)other + 72));
        cgi((DString*)((nint)self + 88), (DString*)((nint)other + 88));
        cgi((DString*)((nint)self + 104), (DString*)((nint)other + 104));
        cgi((DString*)((nint)self + 120), (DString*)((nint)other + 120));
        cgi((DString*)((nint)self + 136), (DString*)((nint)other + 136));
        return self;
    }

    /// <summary>
    /// Copies two ints, the string at offset 8 and the string set at offset 24. bwd repeats these
    /// same steps inline at offset 128 of a ToIndexItem.
    /// </summary>
    public static unsafe CHttpFormAuthInfo* bwb(CHttpFormAuthInfo* self, CHttpFormAuthInfo* other)
    {
        *(int*)self = *(int*)other;
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        cgi((DString*)((nint)self + 8), (DString*)((nint)other + 8));
        cku((DStringSet*)((nint)self + 24), (DStringSet*)((nint)other + 24));
        return self;
    }

    /// <summary>
    /// Copies a ToIndexItem field by field. bxr and bxs treat these items as 244 bytes apart, so
    /// every array element and every default-item copy passes through here.
    /// </summary>
    public static unsafe ToIndexItem* bwd(ToIndexItem* self, ToIndexItem* other)
    {
        cgi((DString*)self, (DString*)other);
        *(int*)((nint)self + 16) = *(int*)((nint)other + 16);
        *(int*)((nint)self + 20) = *(int*)((nint)other + 20);
        cgi((DString*)((nint)self + 96), (DString*)((nint)other + 96));
        cgi((DString*)((nint)self + 112), (DString*)((nint)other + 112));
        *(int*)((nint)self + 24) = *(int*)((nint)other + 24);
        *(int*)((nint)self + 28) = *(int*)((nint)other + 28);
        *(int*)((nint)self + 32) = *(int*)((nint)other + 32);
        cku((DStringSet*)((nint)self + 56), (DStringSet*)((nint)other + 56));
        // The block at offset 128 is copied with the same four steps as bwb, relative to its own
        // base.
        ToIndexItem* targetAuth;
        ToIndexItem* sourceAuth = (ToIndexItem*)((nint)other + 128);
        targetAuth = (ToIndexItem*)((nint)self + 128);
        *(int*)targetAuth = *(int*)sourceAuth;
        *(int*)((nint)targetAuth + 4) = *(int*)((nint)sourceAuth + 4);
        cgi((DString*)((nint)targetAuth + 8), (DString*)((nint)sourceAuth + 8));
        cku((DStringSet*)((nint)targetAuth + 24), (DStringSet*)((nint)sourceAuth + 24));
        cgi((DString*)((nint)self + 40), (DString*)((nint)other + 40));
        *(int*)((nint)self + 192) = *(int*)((nint)other + 192);
        cgi((DString*)((nint)self + 196), (DString*)((nint)other + 196));
        cgi((DString*)((nint)self + 212), (DString*)((nint)other + 212));
        cgi((DString*)((nint)self + 228), (DString*)((nint)other + 228));
        *(int*)((nint)self + 36) = *(int*)((nint)other + 36);
        return self;
    }

    /// <summary>
    /// The collection at offset 208 is copied through bxr, which copies each ToIndexItem it holds.
    /// </summary>
    public static unsafe CIndexSettings* bwf(CIndexSettings* self, CIndexSettings* other)
    {
        cgi((DString*)self, (DString*)other);
        cgi((DString*)((nint)self + 16), (DString*)((nint)other + 16));
        cku((DStringSet*)((nint)self + 48), (DStringSet*)((nint)other + 48));
        cku((DStringSet*)((nint)self + 88), (DStringSet*)((nint)other + 88));
        bxr((dq*)((nint)self + 208), (dq*)((nint)other + 208));
        *(int*)((nint)self + 472) = *(int*)((nint)other + 472);
        cku((DStringSet*)((nint)self + 128), (DStringSet*)((nint)other + 128));
        cgi((DString*)((nint)self + 32), (DString*)((nint)other + 32));
        cku((DStringSet*)((nint)self + 168), (DStringSet*)((nint)other + 168));
        return self;
    }

    public static unsafe CIndexTaskItem* bwl(CIndexTaskItem* self, CIndexTaskItem* other)
    {
        cgi((DString*)self, (DString*)other);
        cgi((DString*)((nint)self + 16), (DString*)((nint)other + 16));
        cgi((DString*)((nint)self + 48), (DString*)((nint)other + 48));
        cgi((DString*)((nint)self + 32), (DString*)((nint)other + 32));
        cku((DStringSet*)((nint)self + 80), (DStringSet*)((nint)other + 80));
        cku((DStringSet*)((nint)self + 120), (DStringSet*)((nint)other + 120));
        cku((DStringSet*)((nint)self + 160), (DStringSet*)((nint)other + 160));
        cgi((DString*)((nint)self + 64), (DString*)((nint)other + 64));
        *(int*)((nint)self + 240) = *(int*)((nint)other + 240);
        cku((DStringSet*)((nint)self + 200), (DStringSet*)((nint)other + 200));
        return self;
    }

    /// <summary>
    /// Copies three ints plus the string at offset 8.
    /// </summary>
    public static unsafe HttpReader.CHttpProxyInfo* bwm(HttpReader.CHttpProxyInfo* self, HttpReader.CHttpProxyInfo* other)
    {
        *(int*)self = *(int*)other;
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        cgi((DString*)((nint)self + 8), (DString*)((nint)other + 8));
        *(int*)((nint)self + 24) = *(int*)((nint)other + 24);
        return self;
    }

    /// <summary>
    /// Copies four consecutive ints.
    /// </summary>
    public static unsafe HttpReader.CHttpTimeoutInfo* bff(HttpReader.CHttpTimeoutInfo* self, HttpReader.CHttpTimeoutInfo* other)
    {
        *(int*)self = *(int*)other;
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)self + 8) = *(int*)((nint)other + 8);
        *(int*)((nint)self + 12) = *(int*)((nint)other + 12);
        return self;
    }

    /// <summary>
    /// Copies the string at offset 0, the ints at offsets 16 and 60, and the string set at offset
    /// 20.
    /// </summary>
    public static unsafe HttpReader.CProxySettings* bwo(HttpReader.CProxySettings* self, HttpReader.CProxySettings* other)
    {
        cgi((DString*)self, (DString*)other);
        *(int*)((nint)self + 16) = *(int*)((nint)other + 16);
        cku((DStringSet*)((nint)self + 20), (DStringSet*)((nint)other + 20));
        *(int*)((nint)self + 60) = *(int*)((nint)other + 60);
        return self;
    }

    /// <summary>
    /// Zeroes the buffer pointer, the element count and the next field, which is the empty state
    /// that bwu and bww return to.
    /// </summary>
    public static unsafe ATL.dl* bwt(ATL.dl* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Frees the buffer only if one is held and then zeroes all three fields. A repeated call finds
    /// a null pointer and only zeroes the fields again.
    /// </summary>
    public static unsafe void bwu(ATL.dl* self)
    {
        uint data = (uint)(*(int*)self);
        if (data != 0u)
        {
            free((void*)data);
            *(int*)self = 0;
        }

        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
    }

    /// <summary>
    /// Returns the element count, the same value bwx uses as its bound.
    /// </summary>
    public static unsafe int bwv(ATL.dl* self)
    {
        return *(int*)((nint)self + 4);
    }

    public static unsafe void bww(ATL.dl* self)
    {
        uint data = (uint)(*(int*)self);
        if (data != 0u)
        {
            free((void*)data);
            *(int*)self = 0;
        }

        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
    }

    /// <summary>
    /// Returns the address of the 2-byte element at nIndex: with a count of 5, index 3 gives the
    /// base plus 6. An index of -1 or 5 instead raises a structured exception with flag 1.
    /// </summary>
    public static unsafe ushort* bwx(ATL.dl* self, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((nint)self + 4))
        {
            return (ushort*)(nIndex * 2 + *(int*)self);
        }

        RaiseException(3221225612u, 1u, 0u, null);
        return null;
    }

    /// <summary>
    /// Copy-constructs a std string. It first puts self into the empty inline state, with capacity
    /// 15, size 0 and a terminator at the start of the inline buffer, so that bxb can assign into
    /// it. It then copies all of _Right from position 0 with an unlimited count.
    /// </summary>
    public static unsafe std.di* bwy(std.di* self, std.di* _Right)
    {
        *(int*)((nint)self + 24) = 15;
        *(int*)((nint)self + 20) = 0;
        *(sbyte*)((nint)self + 4) = 0;
        bxb(self, _Right, 0u, uint.MaxValue);
        return self;
    }

    /// <summary>
    /// The size is kept at offset 20.
    /// </summary>
    public static unsafe uint bwz(std.di* self)
    {
        return *(uint*)((nint)self + 20);
    }

    /// <summary>
    /// The capacity at offset 24 decides where the characters live. A capacity of 16 or more means
    /// a heap pointer is stored at offset 4; anything less, such as the initial 15, means the
    /// inline buffer that starts at offset 4 itself.
    /// </summary>
    public static unsafe sbyte* bxd(std.di* self)
    {
        nint buffer;
        if (16u <= (uint)(*(int*)((nint)self + 24)))
        {
            buffer = *(int*)((nint)self + 4);
        }
        else
        {
            buffer = (nint)self + 4;
        }

        return (sbyte*)buffer;
    }

    public static unsafe std.dp* bxe(std.dp* self, std.dm* _Al)
    {
        return self;
    }

    public static unsafe std.dm* bxf(std.dm* self, std.dm* other)
    {
        return self;
    }

    /// <summary>
    /// Same lookup as bxd.
    /// </summary>
    public static unsafe sbyte* dpe(std.di* self)
    {
        nint buffer;
        if (16u <= (uint)(*(int*)((nint)self + 24)))
        {
            buffer = *(int*)((nint)self + 4);
        }
        else
        {
            buffer = (nint)self + 4;
        }

        return (sbyte*)buffer;
    }

    /// <summary>
    /// Frees the block with delete and ignores the count.
    /// </summary>
    public static unsafe void bxj(std.dm* self, sbyte* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Returns a fixed maximum size that does not depend on self.
    /// </summary>
    public static unsafe uint bxk(std.di* self)
    {
        return 4294967294u;
    }

    /// <summary>
    /// Allocates _Count bytes through new.
    /// </summary>
    public static unsafe sbyte* bxm(std.dm* self, uint _Count)
    {
        return (sbyte*)@new(_Count);
    }

    public static unsafe uint bxn(std.dm* self)
    {
        return uint.MaxValue;
    }

    /// <summary>
    /// Assignment is delegated to bxy.
    /// </summary>
    public static unsafe ci* bxo(ci* self, ci* other)
    {
        bxy(self, other);
        return self;
    }

    /// <summary>
    /// Array assignment for a dq. Offset 0 holds the slot count that bxs walks, offset 4 the used
    /// count, offset 8 the item pointer, offset 12 a default ToIndexItem, and offset 256 a flag
    /// saying the default is set. Self-assignment is skipped, because resetting self would also
    /// erase the source.
    /// </summary>
    public static unsafe void bxr(dq* self, dq* other)
    {
        if ((nint)self != (nint)other)
        {
            if (*(int*)((nint)other + 256) != 0)
            {
                bwd((ToIndexItem*)((nint)self + 12), (ToIndexItem*)((nint)other + 12));
                *(int*)((nint)self + 256) = 1;
            }

            // Runs after the default has been copied, so when other has a default, bxs overwrites
            // self's existing slots with that new default.
            bxs(self);
            // Passes other's used count plus one to bxz before any item is copied into the array
            // at offset 8.
            bxz(self, *(int*)((nint)other + 4) + 1);
            int offset;
            int index = 0;
            if (0 < *(int*)((nint)other + 4))
            {
                dq* targetItems;
                dq* sourceItems = (dq*)((nint)other + 8);
                targetItems = (dq*)((nint)self + 8);
                offset = 0;
                // Items are 244 bytes apart: with a count of 3, copies run at offsets 0, 244 and
                // 488, and then the used count at offset 4 becomes 3.
                do
                {
                    bwd((ToIndexItem*)(*(int*)targetItems + offset), (ToIndexItem*)(*(int*)sourceItems + offset));
                    index = index + 1;
                    offset = offset + 244;
                }
                while (index < *(int*)((nint)other + 4));
            }

            *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        }
    }

    /// <summary>
    /// Empties the array by zeroing the used count, while the items stay allocated. When the
    /// default flag is set, every slot up to the count at offset 0 is overwritten with the default
    /// item, not only the slots that were in use.
    /// </summary>
    public static unsafe void bxs(dq* self)
    {
        *(int*)((nint)self + 4) = 0;
        if (*(int*)((nint)self + 256) != 0)
        {
            int offset;
            int index = 0;
            if (0 < *(int*)self)
            {
                dq* items;
                dq* defaultItem = (dq*)((nint)self + 12);
                items = (dq*)((nint)self + 8);
                offset = 0;
                do
                {
                    bwd((ToIndexItem*)(*(int*)items + offset), (ToIndexItem*)defaultItem);
                    index = index + 1;
                    offset = offset + 244;
                }
                while (index < *(int*)self);
            }
        }
    }

    /// <summary>
    /// Assignment is delegated to byb.
    /// </summary>
    public static unsafe dn* bxv(dn* self, dn* other)
    {
        byb(self, other);
        return self;
    }

    /// <summary>
    /// The dn counterpart of bxs, for 120-byte IndexLibraryEntry items copied by bwh, with the
    /// default flag at offset 132.
    /// </summary>
    public static unsafe void bxw(dn* self)
    {
        *(int*)((nint)self + 4) = 0;
        if (*(int*)((nint)self + 132) != 0)
        {
            int offset;
            int index = 0;
            if (0 < *(int*)self)
            {
                dn* items;
                dn* defaultItem = (dn*)((nint)self + 12);
                items = (dn*)((nint)self + 8);
                offset = 0;
                do
                {
                    bwh((IndexLibraryEntry*)(*(int*)items + offset), (IndexLibraryEntry*)defaultItem);
                    index = index + 1;
                    offset = offset + 120;
                }
                while (index < *(int*)self);
            }
        }
    }

    /// <summary>
    /// Allocates _Count bytes and ignores the hint.
    /// </summary>
    public static unsafe sbyte* bxx(uint _Count, sbyte* hint)
    {
        return (sbyte*)@new(_Count);
    }

    /// <summary>
    /// The dn counterpart of bxr, with the same order of steps. Entries are 120 bytes apart, the
    /// flag is at offset 132, and bwh does each copy.
    /// </summary>
    public static unsafe void byb(dn* self, dn* other)
    {
        if ((nint)self != (nint)other)
        {
            if (*(int*)((nint)other + 132) != 0)
            {
                bwh((IndexLibraryEntry*)((nint)self + 12), (IndexLibraryEntry*)((nint)other + 12));
                *(int*)((nint)self + 132) = 1;
            }

            bxw(self);
            byc(self, *(int*)((nint)other + 4) + 1);
            int offset;
            int index = 0;
            if (0 < *(int*)((nint)other + 4))
            {
                dn* targetItems;
                dn* sourceItems = (dn*)((nint)other + 8);
                targetItems = (dn*)((nint)self + 8);
                offset = 0;
                do
                {
                    bwh((IndexLibraryEntry*)(*(int*)targetItems + offset), (IndexLibraryEntry*)(*(int*)sourceItems + offset));
                    index = index + 1;
                    offset = offset + 120;
                }
                while (index < *(int*)((nint)other + 4));
            }

            *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        }
    }

    /// <summary>
    /// Stores the pointer at offset 260 without copying the item it points to.
    /// </summary>
    public static unsafe void byf(dq* self, ToIndexItem* t)
    {
        *(void**)((nint)self + 260) = t;
    }

    /// <summary>
    /// Stores the pointer at offset 136 without copying the entry.
    /// </summary>
    public static unsafe void byh(dn* self, IndexLibraryEntry* t)
    {
        *(void**)((nint)self + 136) = t;
    }

    /// <summary>
    /// Converts UTF-32 code points to UTF-16, starting from *sourceStart and *targetStart. Both
    /// pointers are advanced to where conversion stopped, so a caller can resume from there.
    /// Returns 0 when all input is consumed, 2 when the target is full and 3 for illegal input.
    /// Flags 0 is strict; any other value replaces surrogate code points with U+FFFD.
    /// </summary>
    public static unsafe int ConvertUTF32toUTF16(uint** sourceStart, uint* sourceEnd, ushort** targetStart, ushort* targetEnd, int flags)
    {
        ushort* target;
        uint ch;
        ushort* next;
        uint* source;
        int result = 0;
        source = *sourceStart;
        target = *targetStart;
        // next stays one unit ahead of target, so a surrogate pair can be checked for room for two
        // units.
        next = target + 1;
        while (source < sourceEnd)
        {
            if (target >= targetEnd)
            {
                result = 2;
                break;
            }

            ch = *source;
            source++;
            if (ch <= 65535u)
            {
                // In strict mode, a code point in the surrogate range 0xD800 to 0xDFFF is
                // rejected, and source is stepped back so it points at the bad value.
                if (flags == 0 && ch >= 55296u && ch <= 57343u)
                {
                    source--;
                    result = 3;
                    break;
                }

                if (ch >= 55296u && ch <= 57343u)
                {
                    ch = 65533u;
                }

                *target = (ushort)ch;
                target++;
                next++;
            }
            else if (ch > 1114111u)
            {
                // Values above 0x10FFFF are not Unicode code points. Strict mode writes nothing
                // for them and sets result 3, while lenient mode writes U+FFFD.
                if (flags == 0)
                {
                    result = 3;
                }
                else
                {
                    *target = 65533;
                    target++;
                    next++;
                }
            }
            else
            {
                // A pair needs two units; when only one is left, the code point is put back and 2
                // is returned.
                if (next >= targetEnd)
                {
                    source--;
                    result = 2;
                    break;
                }

                // For example, 0x1F600 minus 0x10000 is 0xF600. Its top ten bits, 0x3D, plus
                // 0xD800 give 0xD83D, and its low ten bits, 0x200, plus 0xDC00 give 0xDE00.
                ch = ch - 65536u;
                *target = (ushort)((ch >> 10) + 55296u);
                target++;
                next++;
                *target = (ushort)((ch & 1023u) + 56320u);
                target++;
                next++;
            }
        }

        *sourceStart = source;
        *targetStart = target;
        return result;
    }

    /// <summary>
    /// Converts UTF-16 to UTF-32 with the same pointer-advancing contract and result codes. A high
    /// surrogate followed by a low one becomes a single code point. In strict mode, a high
    /// surrogate followed by anything else, or a lone low surrogate, stops with 3. A high surrogate
    /// that is the last unit of the input is written unchanged, and so is an unpaired surrogate in
    /// lenient mode.
    /// </summary>
    public static unsafe int ConvertUTF16toUTF32(ushort** sourceStart, ushort* sourceEnd, uint** targetStart, uint* targetEnd, int flags)
    {
        ushort* source;
        uint ch;
        uint* target;
        int result = 0;
        source = *sourceStart;
        target = *targetStart;
        while (source < sourceEnd)
        {
            // charStart lets a full target rewind source over a whole pair, not just its second
            // unit.
            ushort* charStart = source;
            ch = *source;
            source++;
            if (ch >= 55296u && ch <= 56319u && source < sourceEnd)
            {
                uint low = *source;
                if (low >= 56320u && low <= 57343u)
                {
                    // Subtracting 55287 folds the usual minus 0xD800, minus 0xDC00 and plus
                    // 0x10000 into one step. For 0xD83D and 0xDE00: 0xD83D minus 55287 is 70, and
                    // 70 times 1024 plus 0xDE00 is 128512, which is 0x1F600.
                    ch = (ch - 55287u) * 1024u + low;
                    source++;
                }
                else if (flags == 0)
                {
                    source--;
                    result = 3;
                    break;
                }
            }
            else if (flags == 0 && ch >= 56320u && ch <= 57343u)
            {
                source--;
                result = 3;
                break;
            }

            if (target >= targetEnd)
            {
                source = charStart;
                result = 2;
                break;
            }

            *target = ch;
            target++;
        }

        *sourceStart = source;
        *targetStart = target;
        return result;
    }

    /// <summary>
    /// Returns 1 when the given number of bytes at source form a legal UTF-8 sequence, and 0
    /// otherwise; a length outside 1 to 4 is always illegal. Trailing bytes are checked from last
    /// to first: bytes four and three must be continuation bytes 0x80 to 0xBF, and the allowed
    /// range for byte two depends on the lead byte.
    /// </summary>
    public static unsafe byte byi(byte* source, int length)
    {
        byte* end = (byte*)((nint)source + length);
        byte second;
        byte lead;
        if (length < 1 || length > 4)
        {
            return 0;
        }

        if (length == 4)
        {
            end = (byte*)((nint)end - 1);
            byte last = *end;
            if (last < 128 || last > 191)
            {
                return 0;
            }
        }

        if (length >= 3)
        {
            end = (byte*)((nint)end - 1);
            byte trail = *end;
            if (trail < 128 || trail > 191)
            {
                return 0;
            }
        }

        if (length >= 2)
        {
            second = *(byte*)((nint)end - 1);
            if (second > 191)
            {
                return 0;
            }

            // The lead-specific limits reject overlong forms after 0xE0 and 0xF0, UTF-16
            // surrogates after 0xED, and code points above 0x10FFFF after 0xF4. For example, E0 80
            // 80 fails because 0x80 is below 0xA0.
            switch (*source)
            {
                case 224:
                    if (second < 160)
                    {
                        return 0;
                    }

                    break;
                case 237:
                    if (second > 159)
                    {
                        return 0;
                    }

                    break;
                case 240:
                    if (second < 144)
                    {
                        return 0;
                    }

                    break;
                case 244:
                    if (second > 143)
                    {
                        return 0;
                    }

                    break;
                default:
                    if (second < 128)
                    {
                        return 0;
                    }

                    break;
            }
        }

        lead = *source;
        // Lead bytes 0x80 to 0xC1 are rejected because they are continuation bytes or start
        // overlong two-byte forms. Leads above 0xF4 fail the test that follows.
        if (lead >= 128 && lead < 194)
        {
            return 0;
        }

        byte legal;
        if (lead <= 244)
        {
            legal = 1;
        }
        else
        {
            legal = 0;
        }

        return legal;
    }

    /// <summary>
    /// Maps the file lazily: a cached view at offset 96 is returned at once. Otherwise a mapping is
    /// created from the file handle at offset 4 and a view of it is stored. The mapping handle is
    /// kept at offset 100 so byk can close it. On any failure both fields end up zero and null is
    /// returned, so a later call tries again.
    /// </summary>
    public static unsafe void* byj(DMemoryMappedFile* self)
    {
        int mapping;
        uint view = (uint)(*(int*)((nint)self + 96));
        if (view != 0u)
        {
            return (void*)view;
        }

        // Protection 2 and view access 4 are the Win32 read-only values, and zero sizes and
        // offsets cover the whole file.
        mapping = (int)CreateFileMappingW(*(void**)((nint)self + 4), null, 2u, 0u, 0u, null);
        *(int*)((nint)self + 100) = mapping;
        if (mapping != 0)
        {
            *(int*)((nint)self + 96) = (int)MapViewOfFile((void*)mapping, 4u, 0u, 0u, 0u);
            if (*(int*)((nint)self + 96) == 0)
            {
                CloseHandle((void*)mapping);
                *(int*)((nint)self + 100) = 0;
            }
        }
        else
        {
            CloseHandle(null);
            *(int*)((nint)self + 100) = 0;
        }

        return (void*)(*(int*)((nint)self + 96));
    }

    /// <summary>
    /// Unmaps the view and closes the mapping only when a view exists, then clears both fields so
    /// byj will map again.
    /// </summary>
    public static unsafe void byk(DMemoryMappedFile* self)
    {
        uint view = (uint)(*(int*)((nint)self + 96));
        if (view != 0u)
        {
            UnmapViewOfFile((void*)view);
            CloseHandle(*(void**)((nint)self + 100));
            *(int*)((nint)self + 100) = 0;
            *(int*)((nint)self + 96) = 0;
        }
    }

    /// <summary>
    /// Copies a SYSTEMTIME into a DFileDate. The year stays 16-bit, while month, day, hour, minute
    /// and second are narrowed to single bytes, and the weekday and milliseconds are dropped.
    /// </summary>
    public static unsafe void bym(DFileDate* self, _SYSTEMTIME* st)
    {
        *(sbyte*)((nint)self + 3) = (sbyte)(*(ushort*)((nint)st + 6));
        *(sbyte*)((nint)self + 2) = (sbyte)(*(ushort*)((nint)st + 2));
        *(ushort*)self = *(ushort*)st;
        *(sbyte*)((nint)self + 4) = (sbyte)(*(ushort*)((nint)st + 8));
        *(sbyte*)((nint)self + 5) = (sbyte)(*(ushort*)((nint)st + 10));
        *(sbyte*)((nint)self + 6) = (sbyte)(*(ushort*)((nint)st + 12));
    }

    /// <summary>
    /// Fills the DFileDate from a C tm, where tm_year counts from 1900 and tm_mon from zero. A
    /// tm_year of 100 with tm_mon 0 becomes year 2000 and month 1.
    /// </summary>
    public static unsafe void bym(DFileDate* self, tm* t)
    {
        *(sbyte*)((nint)self + 4) = (sbyte)(*(int*)((nint)t + 8));
        *(sbyte*)((nint)self + 5) = (sbyte)(*(int*)((nint)t + 4));
        *(sbyte*)((nint)self + 6) = (sbyte)(*(int*)t);
        ushort year;
        year = (ushort)(*(int*)((nint)t + 20));
        *(ushort*)self = year;
        // Years below 500 are treated as offsets from 1900, while larger values are kept as full
        // years.
        if (year < 500)
        {
            *(short*)self = (short)(year + 1900);
        }

        *(sbyte*)((nint)self + 2) = (sbyte)((sbyte)(*(int*)((nint)t + 16)) + 1);
        *(sbyte*)((nint)self + 3) = (sbyte)(*(int*)((nint)t + 12));
    }

    public static unsafe int byw(DFile* self)
    {
        return *(int*)((nint)self + 28);
    }

    public static unsafe sbyte* bza(DFile* self)
    {
        return *(sbyte**)((nint)self + 88);
    }

    /// <summary>
    /// Reads a 64-bit value from offset 32.
    /// </summary>
    public static unsafe long bzb(DFile* self)
    {
        return *(long*)((nint)self + 32);
    }

    /// <summary>
    /// Resets the object with byz before taking the new handle. It then records at offset 8 whether
    /// this object should close the handle and derives the flag word from access through bzd. bzr
    /// runs only when the handle is not -1, the Win32 invalid handle value.
    /// </summary>
    public static unsafe void bzc(DFile* self, void* handle, int access, [MarshalAs(UnmanagedType.U1)] bool fShouldClose)
    {
        byz(self);
        *(void**)((nint)self + 4) = handle;
        *(bool*)((nint)self + 8) = fShouldClose;
        bzd(self, access);
        if (*(int*)((nint)self + 4) != -1)
        {
            bzr(self);
        }
    }

    /// <summary>
    /// Rebuilds bits 0x08 to 0x200 of the flag word at offset 24 from access and keeps every other
    /// bit. Access 0x1 sets 0x08, 0x2 sets 0x10, 0x2 and 0x4 together set 0x20, 0x20 sets 0x40, and
    /// 0x100 sets 0x200. Bits 0x80 and 0x100 start cleared and are added by the tests below. The
    /// raw access value is stored at offset 12 last.
    /// </summary>
    public static unsafe void bzd(DFile* self, int access)
    {
        uint flags = (((((uint)((access & 6) == 6 ? 1 : 0) & 1u) << 2 | (uint)(access & 3)) << 2 | (uint)(access & 288)) << 1) | (uint)(*(int*)((nint)self + 24) & -1017);
        *(int*)((nint)self + 24) = (int)flags;
        // For access 1, the computed bits are 0x08 alone. Since 0x10 is clear, 0x80 is added here,
        // giving 0x88 plus the untouched bits.
        if ((flags & 0x10) == 0)
        {
            *(int*)((nint)self + 24) = (int)flags | 0x80;
        }

        if ((access & 0x40) != 0)
        {
            *(int*)((nint)self + 24) = *(int*)((nint)self + 24) | 256;
        }

        if ((access & 0x80) != 0)
        {
            *(int*)((nint)self + 24) = *(int*)((nint)self + 24) | 128;
        }

        // Access 0x400 always adds 0x80, and adds 0x100 as well when 0x10 is clear.
        if ((access & 0x400) != 0)
        {
            *(int*)((nint)self + 24) = *(int*)((nint)self + 24) | 128;
            uint current = (uint)(*(int*)((nint)self + 24));
            if ((current & 0x10) == 0)
            {
                *(int*)((nint)self + 24) = (int)current | 256;
            }
        }

        if ((access & 2) == 0)
        {
            *(int*)((nint)self + 24) = *(int*)((nint)self + 24) | 128;
        }

        *(int*)((nint)self + 12) = access;
    }
}
