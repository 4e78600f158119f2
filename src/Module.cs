internal partial class Module
{
  /// <summary>
  /// Makes self an independent copy of the string held by src. A null source gives a null copy.
  /// Otherwise the new string is sized by SysStringByteLen, so a byte-length string or one with
  /// embedded nulls is copied whole rather than cut at the first null.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe ATL.CComBSTR* CopyBstrConstruct(
    ATL.CComBSTR* self,
    ATL.CComBSTR* src)
  {
    int copy;
    uint source = (uint) *(int*) src;
    if (source == 0U)
    {
      copy = 0;
    }
    else
    {
      copy = (int) SysAllocStringByteLen((sbyte*) *(int*) src, SysStringByteLen((ushort*) source));
    }
    *(int*) self = copy;
    // Failure is reported only when there was something to copy and the allocation returned null.
    // A null source leaves self null without reporting anything.
    if (*(int*) src != 0 && copy == 0)
      AtlThrow(-2147024882);
    return self;
  }

  /// <summary>
  /// Returns a separately allocated duplicate that the caller owns, or null when self holds
  /// nothing. Self is left unchanged.
  /// </summary>
  public static unsafe ushort* CopyBstr(ATL.CComBSTR* self)
  {
    uint source = (uint) *(int*) self;
    return source == 0U ? (ushort*) 0 : SysAllocStringByteLen((sbyte*) *(int*) self, SysStringByteLen((ushort*) source));
  }

  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  public static unsafe bool IsBstrEmpty(
    ATL.CComBSTR* self)
  {
    // Only the pointer is tested. An allocated string of zero length is not reported as empty.
    return *(int*) self == 0;
  }

  /// <summary>
  /// The type field is zeroed before VariantCopy runs, because VariantCopy clears its destination
  /// first and would otherwise act on leftover memory in a fresh object.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe ATL.CComVariant* VariantCopyConstruct(
    ATL.CComVariant* self,
    ATL.CComVariant* varSrc)
  {
    *(short*) self = (short) 0;
    int result = VariantCopy((tagVARIANT*) self, (tagVARIANT*) varSrc);
    // On failure the object is left with type 10 and the failing result stored at byte 8, so the
    // error travels with the value instead of being thrown.
    if (result < 0)
    {
      *(short*) self = (short) 10;
      *(int*) ((System.IntPtr) self + 8) = result;
    }
    return self;
  }

  public static unsafe int VariantCopyFrom(
    ATL.CComVariant* self,
    tagVARIANT* pSrc)
  {
    // Unlike the other copy routines, the VariantCopy result is returned unchanged and nothing is
    // written on failure.
    return VariantCopy((tagVARIANT*) self, pSrc);
  }

  public static unsafe void VariantInternalCopy(
    ATL.CComVariant* self,
    tagVARIANT* pSrc)
  {
    int result = VariantCopy((tagVARIANT*) self, pSrc);
    if (result >= 0)
      return;
    *(short*) self = (short) 10;
    *(int*) ((System.IntPtr) self + 8) = result;
  }

  /// <summary>
  /// Moves ownership: the handle value is taken from h and h is zeroed, so exactly one object holds
  /// it afterwards. Self is zeroed first, which matters when self and h are the same object.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe ATL.CHandle* HandleMoveConstruct(
    ATL.CHandle* self,
    ATL.CHandle* h)
  {
    *(int*) self = 0;
    void* handle = (void*) *(int*) h;
    *(int*) h = 0;
    *(int*) self = (int) handle;
    return self;
  }

  /// <summary>
  /// Overwrites the stored handle without releasing any handle already held.
  /// </summary>
  public static unsafe void HandleAttach(
    ATL.CHandle* self,
    void* h)
  {
    *(int*) self = (int) h;
  }

  /// <summary>
  /// Hands the handle to the caller and zeroes the field, so this object no longer refers to it.
  /// </summary>
  public static unsafe void* HandleDetach(ATL.CHandle* self)
  {
    int handle = *(int*) self;
    *(int*) self = 0;
    return (void*) handle;
  }

  /// <summary>
  /// Releases the block whose pointer sits at byte 32, then zeroes the pointer and the two fields
  /// after it. A second call finds a zero pointer and only rezeroes the counts.
  /// </summary>
  public static unsafe void WinModuleTerm(
    ATL._ATL_WIN_MODULE70* self)
  {
    int* allocations = (int*) ((System.IntPtr) self + 32);
    uint block = (uint) *allocations;
    if (block != 0U)
    {
      free((void*) block);
      *allocations = 0;
    }
    *(allocations + 1) = 0;
    *(allocations + 2) = 0;
  }

  /// <summary>
  /// Same move pattern as the handle: the key is taken from key and key is zeroed, leaving a single
  /// owner.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe ATL.CRegKey* RegKeyMoveConstruct(
    ATL.CRegKey* self,
    ATL.CRegKey* key)
  {
    *(int*) self = 0;
    HKEY__* hkeY__ = (HKEY__*) *(int*) key;
    *(int*) key = 0;
    *(int*) self = (int) hkeY__;
    return self;
  }

  public static unsafe HKEY__* RegKeyDetach(
    ATL.CRegKey* self)
  {
    int handle = *(int*) self;
    *(int*) self = 0;
    return (HKEY__*) handle;
  }

  public static unsafe void RegKeyAttach(
    ATL.CRegKey* self,
    HKEY__* hKey)
  {
    *(int*) self = (int) hKey;
  }

  /// <summary>
  /// Returns the fixed error code for a null module or one whose first field is not 44. Otherwise
  /// it zeroes the int at index 7 and returns whatever CComCriticalSection_Init reports for the critical section at byte
  /// 4.
  /// </summary>
  public static unsafe int WinModuleInit(
    ATL._ATL_WIN_MODULE70* pWinModule)
  {
    if (pWinModule == null)
      return  -2147024809;
    if (*(int*) pWinModule != 44)
      return  -2147024809;
    *((int*) pWinModule + 7) = 0;
    return CComCriticalSection_Init((ATL.CComCriticalSection*) ((System.IntPtr) pWinModule + 4));
  }

  public static unsafe void CharAssign(
    sbyte* _Left,
    sbyte* _Right)
  {
    *_Left = *_Right;
  }

  public static unsafe sbyte* CharMove(
    sbyte* _First1,
    sbyte* _First2,
    uint _Count)
  {
    // memmove is used, so overlapping source and destination ranges are copied correctly.
    return (sbyte*) memmove((void*) _First1, (void*) _First2, _Count);
  }

  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe std.dj* TagCopyConstruct(
    std.dj* self,
    std.dj* other)
  {
    return self;
  }

  /// <summary>
  /// The int is moved across and the source is zeroed, so only self refers to it afterwards.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe std._Timevec* TimevecMoveConstruct(
    std._Timevec* self,
    std._Timevec* _Right)
  {
    *(int*) self = *(int*) _Right;
    *(int*) _Right = 0;
    return self;
  }

  public static unsafe std._Timevec* TimevecMoveAssign(
    std._Timevec* self,
    std._Timevec* _Right)
  {
    *(int*) self = *(int*) _Right;
    *(int*) _Right = 0;
    return self;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe std.locale* LocaleCopyConstruct(
    std.locale* self,
    std.locale* _Right)
  {
    // Both objects end up sharing the same value at offset 0, and that value is passed to ccd
    // after the copy.
    int implementation = *(int*) _Right;
    *(int*) self = implementation;
    ccd(implementation);
    return self;
  }

  /// <summary>
  /// Copies the 8-byte header as a single long, then the message text at byte 8 through strCopy
  /// with a 1024-byte bound.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe DFileException* FileExceptionCopyConstruct(
    DFileException* self,
    DFileException* other)
  {
    *(long*) self = *(long*) other;
    strCopy((sbyte*) ((System.IntPtr) self + 8), (sbyte*) ((System.IntPtr) other + 8), 1024U);
    return self;
  }

  public static unsafe void FileExceptionCopy(
    DFileException* self,
    DFileException* other)
  {
    *(long*) self = *(long*) other;
    strCopy((sbyte*) ((System.IntPtr) self + 8), (sbyte*) ((System.IntPtr) other + 8), 1024U);
  }

  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe CXmlReader.Selection* SelectionCopyConstruct(
    CXmlReader.Selection* self,
    CXmlReader.Selection* other)
  {
    *(int*) self = *(int*) other;
    *((int*) self + 1) = *((int*) other + 1);
    return self;
  }

  public static unsafe CXmlReader.Selection* SelectionAssign(
    CXmlReader.Selection* self,
    CXmlReader.Selection* other)
  {
    *(int*) self = *(int*) other;
    *((int*) self + 1) = *((int*) other + 1);
    return self;
  }

  /// <summary>
  /// Copies plain ints directly. String fields go through DString_Assign and string-set fields go through DStringSet_Assign.
  /// The same pattern holds in every assign routine below.
  /// </summary>
  public static unsafe CFileTypeTableItem* FileTypeTableItemAssign(
    CFileTypeTableItem* self,
    CFileTypeTableItem* other)
  {
    *((int*) self + 5) = *((int*) other + 5);
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 24), (DStringSet*) ((System.IntPtr) other + 24));
    *((int*) self + 16) = *((int*) other + 16);
    DString_Assign((DString*) self, (DString*) other);
    return self;
  }

  public static unsafe CSplitRulesTableItem* SplitRulesTableItemAssign(
    CSplitRulesTableItem* self,
    CSplitRulesTableItem* other)
  {
    // The leading int is copied last, after both strings and the set.
    DString_Assign((DString*) ((System.IntPtr) self + 4), (DString*) ((System.IntPtr) other + 4));
    DString_Assign((DString*) ((System.IntPtr) self + 24), (DString*) ((System.IntPtr) other + 24));
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 44), (DStringSet*) ((System.IntPtr) other + 44));
    *(int*) self = *(int*) other;
    return self;
  }

  public static unsafe CUserThesaurusItem* UserThesaurusItemAssign(
    CUserThesaurusItem* self,
    CUserThesaurusItem* other)
  {
    DString_Assign((DString*) self, (DString*) other);
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 20), (DStringSet*) ((System.IntPtr) other + 20));
    return self;
  }

  public static unsafe CDisplayOptionsItem* DisplayOptionsItemAssign(
    CDisplayOptionsItem* self,
    CDisplayOptionsItem* other)
  {
    DString_Assign((DString*) self, (DString*) other);
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 20), (DStringSet*) ((System.IntPtr) other + 20));
    DString_Assign((DString*) ((System.IntPtr) self + 60), (DString*) ((System.IntPtr) other + 60));
    DString_Assign((DString*) ((System.IntPtr) self + 80), (DString*) ((System.IntPtr) other + 80));
    DString_Assign((DString*) ((System.IntPtr) self + 100), (DString*) ((System.IntPtr) other + 100));
    DString_Assign((DString*) ((System.IntPtr) self + 120), (DString*) ((System.IntPtr) other + 120));
    DString_Assign((DString*) ((System.IntPtr) self + 140), (DString*) ((System.IntPtr) other + 140));
    DString_Assign((DString*) ((System.IntPtr) self + 160), (DString*) ((System.IntPtr) other + 160));
    return self;
  }

  public static unsafe CHttpFormAuthInfo* HttpFormAuthInfoAssign(
    CHttpFormAuthInfo* self,
    CHttpFormAuthInfo* other)
  {
    *(int*) self = *(int*) other;
    *((int*) self + 1) = *((int*) other + 1);
    DString_Assign((DString*) ((System.IntPtr) self + 8), (DString*) ((System.IntPtr) other + 8));
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 28), (DStringSet*) ((System.IntPtr) other + 28));
    return self;
  }

  /// <summary>
  /// Each string field at bytes 0, 44, 104, 124, 216, 236 and 256 uses DString_Assign; the set at byte 64 uses
  /// DStringSet_Assign; ints at indexes 5–10 and 53 are copied directly.
  /// </summary>
  public static unsafe ToIndexItem* ToIndexItemAssign(
    ToIndexItem* self,
    ToIndexItem* other)
  {
    DString_Assign((DString*) self, (DString*) other);
    *((int*) self + 5) = *((int*) other + 5);
    *((int*) self + 6) = *((int*) other + 6);
    DString_Assign((DString*) ((System.IntPtr) self + 104), (DString*) ((System.IntPtr) other + 104));
    DString_Assign((DString*) ((System.IntPtr) self + 124), (DString*) ((System.IntPtr) other + 124));
    *((int*) self + 7) = *((int*) other + 7);
    *((int*) self + 8) = *((int*) other + 8);
    *((int*) self + 9) = *((int*) other + 9);
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 64), (DStringSet*) ((System.IntPtr) other + 64));
    // The nested record at byte 144 is copied field by field with the same layout
    // HttpFormAuthInfoAssign uses: two ints, a string at +8 and a set at +28.
    ToIndexItem* source = (ToIndexItem*) ((System.IntPtr) other + 144);
    ToIndexItem* target = (ToIndexItem*) ((System.IntPtr) self + 144);
    *(int*) target = *(int*) source;
    *((int*) target + 1) = *((int*) source + 1);
    DString_Assign((DString*) ((System.IntPtr) target + 8), (DString*) ((System.IntPtr) source + 8));
    DStringSet_Assign((DStringSet*) ((System.IntPtr) target + 28), (DStringSet*) ((System.IntPtr) source + 28));
    DString_Assign((DString*) ((System.IntPtr) self + 44), (DString*) ((System.IntPtr) other + 44));
    *((int*) self + 53) = *((int*) other + 53);
    DString_Assign((DString*) ((System.IntPtr) self + 216), (DString*) ((System.IntPtr) other + 216));
    DString_Assign((DString*) ((System.IntPtr) self + 236), (DString*) ((System.IntPtr) other + 236));
    DString_Assign((DString*) ((System.IntPtr) self + 256), (DString*) ((System.IntPtr) other + 256));
    *((int*) self + 10) = *((int*) other + 10);
    return self;
  }

  public static unsafe CIndexSettings* IndexSettingsAssign(
    CIndexSettings* self,
    CIndexSettings* other)
  {
    DString_Assign((DString*) self, (DString*) other);
    DString_Assign((DString*) ((System.IntPtr) self + 20), (DString*) ((System.IntPtr) other + 20));
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 60), (DStringSet*) ((System.IntPtr) other + 60));
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 100), (DStringSet*) ((System.IntPtr) other + 100));
    // The to-index list at byte 260 is copied with ToIndexListAssign, which copies every item and
    // the list's default item.
    ToIndexListAssign((CToIndexList*) ((System.IntPtr) self + 260), (CToIndexList*) ((System.IntPtr) other + 260));
    *((int*) self + 139) = *((int*) other + 139);
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 140), (DStringSet*) ((System.IntPtr) other + 140));
    DString_Assign((DString*) ((System.IntPtr) self + 40), (DString*) ((System.IntPtr) other + 40));
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 180), (DStringSet*) ((System.IntPtr) other + 180));
    return self;
  }

  public static unsafe CIndexTaskItem* IndexTaskItemAssign(
    CIndexTaskItem* self,
    CIndexTaskItem* other)
  {
    DString_Assign((DString*) self, (DString*) other);
    DString_Assign((DString*) ((System.IntPtr) self + 20), (DString*) ((System.IntPtr) other + 20));
    DString_Assign((DString*) ((System.IntPtr) self + 60), (DString*) ((System.IntPtr) other + 60));
    DString_Assign((DString*) ((System.IntPtr) self + 40), (DString*) ((System.IntPtr) other + 40));
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 100), (DStringSet*) ((System.IntPtr) other + 100));
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 140), (DStringSet*) ((System.IntPtr) other + 140));
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 180), (DStringSet*) ((System.IntPtr) other + 180));
    DString_Assign((DString*) ((System.IntPtr) self + 80), (DString*) ((System.IntPtr) other + 80));
    *((int*) self + 65) = *((int*) other + 65);
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 220), (DStringSet*) ((System.IntPtr) other + 220));
    return self;
  }

  /// <summary>
  /// Copies two ints, the string at byte 8 through DString_Assign, and the int at index 7.
  /// </summary>
  public static unsafe HttpReader.CHttpProxyInfo* HttpProxyInfoAssign(
    HttpReader.CHttpProxyInfo* self,
    HttpReader.CHttpProxyInfo* other)
  {
    *(int*) self = *(int*) other;
    *((int*) self + 1) = *((int*) other + 1);
    DString_Assign((DString*) ((System.IntPtr) self + 8), (DString*) ((System.IntPtr) other + 8));
    *((int*) self + 7) = *((int*) other + 7);
    return self;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe HttpReader.CHttpTimeoutInfo* HttpTimeoutInfoCopyConstruct(
    HttpReader.CHttpTimeoutInfo* self,
    HttpReader.CHttpTimeoutInfo* other)
  {
    *(int*) self = *(int*) other;
    *((int*) self + 1) = *((int*) other + 1);
    *((int*) self + 2) = *((int*) other + 2);
    *((int*) self + 3) = *((int*) other + 3);
    return self;
  }

  public static unsafe HttpReader.CProxySettings* ProxySettingsAssign(
    HttpReader.CProxySettings* self,
    HttpReader.CProxySettings* other)
  {
    DString_Assign((DString*) self, (DString*) other);
    *((int*) self + 5) = *((int*) other + 5);
    DStringSet_Assign((DStringSet*) ((System.IntPtr) self + 24), (DStringSet*) ((System.IntPtr) other + 24));
    *((int*) self + 16) = *((int*) other + 16);
    return self;
  }

  /// <summary>
  /// All four int fields are copied; the order has no effect because they do not overlap.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe CTextSegment* TextSegmentCopyConstruct(
    CTextSegment* self,
    CTextSegment* other)
  {
    *(int*) self = *(int*) other;
    *((int*) self + 3) = *((int*) other + 3);
    *((int*) self + 2) = *((int*) other + 2);
    *((int*) self + 1) = *((int*) other + 1);
    return self;
  }

  public static unsafe void TextSegmentAssign(
    CTextSegment* self,
    CTextSegment* other)
  {
    *(int*) self = *(int*) other;
    *((int*) self + 3) = *((int*) other + 3);
    *((int*) self + 2) = *((int*) other + 2);
    *((int*) self + 1) = *((int*) other + 1);
  }

  /// <summary>
  /// free is applied to the buffer pointer at index 2 only when the flag at index 1 is nonzero. The
  /// pointer, the capacity at index 3 and the flag are zeroed in every case, so a later free skips
  /// free.
  /// </summary>
  public static unsafe void CharBufferFree(
    CCharBufferBase* self)
  {
    if (*((int*) self + 1) != 0)
      free(*((int*) self + 2));
    *((int*) self + 2) = 0;
    *((int*) self + 3) = 0;
    *((int*) self + 1) = 0;
  }

  /// <summary>
  /// Only the read position is reset; the text and its length at index 5 stay in place.
  /// </summary>
  public static unsafe void ReaderRewind(CReader* self)
  {
    *((int*) self + 4) = 0;
  }

  public static unsafe long ReaderTell(CReader* self)
  {
    return (long) (uint) *((int*) self + 4);
  }

  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  public static unsafe bool ReaderSeek(
    CReader* self,
    long pos)
  {
    // Only the low 32 bits of pos are kept; for example 0x1_0000_0005 seeks to 5.
    uint position = (uint) pos;
    // Positions past the length are refused and leave the position unchanged. A position equal to
    // the length is accepted and means the end of the text.
    if (position > (uint) *((int*) self + 5))
      return false;
    *((int*) self + 4) = (int) position;
    return true;
  }

  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  public static unsafe bool ReaderQuery(
    CReader* self)
  {
    // Always reports false, whatever the reader holds.
    return false;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe cboutput* CallbackOutputCopyConstruct(
    cboutput* self,
    cboutput* other)
  {
    *(int*) self = *(int*) other;
    *((int*) self + 1) = *((int*) other + 1);
    return self;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe ATL.dn* ArrayConstruct(
    ATL.dn* self)
  {
    *(int*) self = 0;
    *((int*) self + 1) = 0;
    *((int*) self + 2) = 0;
    return self;
  }

  /// <summary>
  /// Frees the element block and zeroes the pointer, the count and the third field. Calling it
  /// again is harmless because the pointer is checked first.
  /// </summary>
  public static unsafe void ArrayRemoveAll(
    ATL.dn* self)
  {
    uint data = (uint) *(int*) self;
    if (data != 0U)
    {
      free((void*) data);
      *(int*) self = 0;
    }
    *((int*) self + 1) = 0;
    *((int*) self + 2) = 0;
  }

  public static unsafe int ArrayGetCount(ATL.dn* self)
  {
    return *((int*) self + 1);
  }

  public static unsafe void ArrayFree(ATL.dn* self)
  {
    uint data = (uint) *(int*) self;
    if (data != 0U)
    {
      free((void*) data);
      *(int*) self = 0;
    }
    *((int*) self + 1) = 0;
    *((int*) self + 2) = 0;
  }

  /// <summary>
  /// Valid indexes run from 0 to count − 1. Elements are 2 bytes wide, so index 3 is found 6 bytes
  /// past the data pointer.
  /// </summary>
  public static unsafe ushort* ArrayGetAt(
    ATL.dn* self,
    int nIndex)
  {
    if (nIndex >= 0 && nIndex < *((int*) self + 1))
      return (ushort*) (nIndex * 2 + *(int*) self);
    // An out-of-range index raises a structured exception with a fixed code; the null return is
    // reached only if execution continues after it.
    RaiseException(3221225612U, 1U, 0U, 0);
    return (ushort*) 0;
  }

  /// <summary>
  /// Sets up an empty string in inline form (capacity 15, size 0, terminator at byte 4), then basic_string_assign
  /// fills it from _Right starting at position 0 with the largest count.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe std.basic_string* StringCopyConstruct(
    std.basic_string* self,
    std.basic_string* _Right)
  {
    *((int*) self + 6) = 15;
    *((int*) self + 5) = 0;
    *((sbyte*) ((System.IntPtr) self + 4)) = (sbyte) 0;
    basic_string_assign(self, _Right, 0U, uint.MaxValue);
    return self;
  }

  public static unsafe uint StringSize(
    std.basic_string* self)
  {
    return (uint) *((int*) self + 5);
  }

  public static unsafe sbyte* StringCStr(
    std.basic_string* self)
  {
    // Capacity below 16 means the characters live inline at byte 4; otherwise byte 4 holds a
    // pointer to them. For example, capacity 15 selects the inline buffer and 31 selects the
    // pointer.
    return 16U > (uint) *((int*) self + 6) ? (sbyte*) self + 4 : *(sbyte**) ((System.IntPtr) self + 4);
  }

  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe std.dr* StringValueConstruct(
    std.dr* self,
    std.allocator* _Al)
  {
    return self;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe std.allocator* AllocatorCopyConstruct(
    std.allocator* self,
    std.allocator* other)
  {
    return self;
  }

  public static unsafe sbyte* StringData(
    std.basic_string* self)
  {
    return 16U > (uint) *((int*) self + 6) ? (sbyte*) self + 4 : *(sbyte**) ((System.IntPtr) self + 4);
  }

  /// <summary>
  /// The count is ignored; the block is released with delete.
  /// </summary>
  public static unsafe void AllocatorDeallocate(
    std.allocator* self,
    sbyte* _Ptr,
    uint count)
  {
    delete((void*) _Ptr);
  }

  public static unsafe uint StringMaxSize(
    std.basic_string* self)
  {
    return 4294967294U;
  }

  public static unsafe sbyte* AllocatorAllocate(
    std.allocator* self,
    uint _Count)
  {
    return (sbyte*) @new(_Count);
  }

  public static unsafe uint AllocatorMaxSize(std.allocator* self)
  {
    return uint.MaxValue;
  }

  public static unsafe CIntArray* ListAssign(CIntArray* self, CIntArray* other)
  {
    cfg(self, other);
    return self;
  }

  /// <summary>
  /// Assigning a list to itself returns at once. Otherwise the default item is copied first when
  /// the source has one, so the clear that follows can use it.
  /// </summary>
  public static unsafe void ToIndexListAssign(
    CToIndexList* self,
    CToIndexList* other)
  {
    if ((System.IntPtr) self == (System.IntPtr) other)
      return;
    if (*((int*) other + 72) != 0)
    {
      ToIndexItemAssign((ToIndexItem*) ((System.IntPtr) self + 12), (ToIndexItem*) ((System.IntPtr) other + 12));
      *((int*) self + 72) = 1;
    }
    // Clearing, then ToIndexListGrow with count + 1, readies self before items are copied one by one into its
    // array.
    ToIndexListClear(self);
    ToIndexListGrow(self, *((int*) other + 1) + 1);
    int index = 0;
    if (0 < *((int*) other + 1))
    {
      int* sourceItems = (int*) ((System.IntPtr) other + 8);
      int* targetItems = (int*) ((System.IntPtr) self + 8);
      int offset = 0;
      // Items are 276 bytes apart, so with three items the offsets are 0, 276 and 552. Each item
      // is copied with ToIndexItemAssign.
      do
      {
        ToIndexItemAssign((ToIndexItem*) (*targetItems + offset), (ToIndexItem*) (*sourceItems + offset));
        ++index;
        offset += 276;
      }
      while (index < *((int*) other + 1));
    }
    *((int*) self + 1) = *((int*) other + 1);
  }

  /// <summary>
  /// The count is zeroed in every case. When the default flag at index 72 is set, every slot up to
  /// the number held in the first field is overwritten with the default item at byte 12.
  /// </summary>
  public static unsafe void ToIndexListClear(CToIndexList* self)
  {
    *((int*) self + 1) = 0;
    if (*((int*) self + 72) == 0)
      return;
    int index = 0;
    if (0 >= *(int*) self)
      return;
    ToIndexItem* defaultItem = (ToIndexItem*) ((System.IntPtr) self + 12);
    int* items = (int*) ((System.IntPtr) self + 8);
    int offset = 0;
    do
    {
      ToIndexItemAssign((ToIndexItem*) (*items + offset), defaultItem);
      ++index;
      offset += 276;
    }
    while (index < *(int*) self);
  }

  /// <summary>
  /// Delegates to LibraryListCopy and returns self so calls can be chained.
  /// </summary>
  public static unsafe CIndexLibraryEntryList* LibraryListAssign(CIndexLibraryEntryList* self, CIndexLibraryEntryList* other)
  {
    LibraryListCopy(self, other);
    return self;
  }

  /// <summary>
  /// Same as ToIndexListClear, but the flag sits at index 33, entries are 120 bytes apart, and IndexLibraryEntryAssign
  /// resets each slot from the default entry at byte 12.
  /// </summary>
  public static unsafe void LibraryListClear(
    CIndexLibraryEntryList* self)
  {
    *((int*) self + 1) = 0;
    if (*((int*) self + 33) == 0)
      return;
    int index = 0;
    if (0 >= *(int*) self)
      return;
    IndexLibraryEntry* defaultEntry = (IndexLibraryEntry*) ((System.IntPtr) self + 12);
    int* entries = (int*) ((System.IntPtr) self + 8);
    int offset = 0;
    do
    {
      IndexLibraryEntryAssign((IndexLibraryEntry*) (*entries + offset), defaultEntry);
      ++index;
      offset += 120;
    }
    while (index < *(int*) self);
  }

  /// <summary>
  /// The hint is ignored; a fresh block of _Count bytes is returned.
  /// </summary>
  public static unsafe sbyte* AllocateChars(
    uint _Count,
    sbyte* hint)
  {
    return (sbyte*) @new(_Count);
  }

  /// <summary>
  /// Same steps as ToIndexListAssign for entries 120 bytes apart: self-check, copy the default,
  /// clear, IndexLibraryEntryListGrow with count + 1, copy each entry with IndexLibraryEntryAssign, then set the count.
  /// </summary>
  public static unsafe void LibraryListCopy(
    CIndexLibraryEntryList* self,
    CIndexLibraryEntryList* other)
  {
    if ((System.IntPtr) self == (System.IntPtr) other)
      return;
    if (*((int*) other + 33) != 0)
    {
      IndexLibraryEntryAssign((IndexLibraryEntry*) ((System.IntPtr) self + 12), (IndexLibraryEntry*) ((System.IntPtr) other + 12));
      *((int*) self + 33) = 1;
    }
    LibraryListClear(self);
    IndexLibraryEntryListGrow(self, *((int*) other + 1) + 1);
    int index = 0;
    if (0 < *((int*) other + 1))
    {
      int* sourceEntries = (int*) ((System.IntPtr) other + 8);
      int* targetEntries = (int*) ((System.IntPtr) self + 8);
      int offset = 0;
      do
      {
        IndexLibraryEntryAssign((IndexLibraryEntry*) (*targetEntries + offset), (IndexLibraryEntry*) (*sourceEntries + offset));
        ++index;
        offset += 120;
      }
      while (index < *((int*) other + 1));
    }
    *((int*) self + 1) = *((int*) other + 1);
  }

  /// <summary>
  /// Stores the pointer at index 73. This is separate from the default item held inline at byte 12.
  /// </summary>
  public static unsafe void ToIndexListSetDefault(
    CToIndexList* self,
    ToIndexItem* t)
  {
    *((int*) self + 73) = (int) t;
  }

  public static unsafe void LibraryListSetDefault(
    CIndexLibraryEntryList* self,
    IndexLibraryEntry* t)
  {
    *((int*) self + 34) = (int) t;
  }

  public static int Min(
    int first,
    int second)
  {
    // When the two values are equal, first is returned.
    return first > second ? second : first;
  }

  /// <summary>
  /// Returns inputThumb unchanged when either part or whole is zero, and 0 when inputThumb is zero,
  /// which also avoids dividing by it. For example, part 50, whole 200, inputThumb 20 and scale 100
  /// call ScaleValue64(50, 1000, 100).
  /// </summary>
  public static int calcThumb(long part, long whole, long inputThumb, long scale)
  {
    if (whole == 0L || part == 0L)
      return (int) inputThumb;
    return inputThumb == 0L ? 0 : ScaleValue64(part, whole * scale / inputThumb, (int) scale);
  }

  public static unsafe void ReaderSetText(
    CReader* self,
    sbyte* text,
    uint size)
  {
    // A null text or a zero size empties the reader, setting both the length and the position to
    // 0.
    if (text != null && size > 0U)
    {
      // The buffer is sized with GrowCharBuffer before the copy. The length is then recorded only if size
      // fits the capacity at index 3. This branch does not reset the read position.
      GrowCharBuffer((CCharBufferBase*) self, (int) size);
      memmove((void*) *((sbyte**) self + 2), (void*) text, size);
      if (size <= (uint) *((int*) self + 3))
        *((int*) self + 5) = (int) size;
    }
    else
    {
      *((int*) self + 5) = 0;
      *((int*) self + 4) = 0;
    }
  }

  /// <summary>
  /// An empty text or a reader at position 0 reports 1000.
  /// </summary>
  public static unsafe int ReaderProgress(
    CReader* self)
  {
    long length = (long) (uint) *((int*) self + 5);
    if (length == 0L || (long) (uint) *((int*) self + 4) == 0L)
      return 1000;
    // Multiplying the length by 1000 and dividing by 1000 gives the length back. For example,
    // position 250 in 1000 bytes calls ScaleValue64(250, 1000, 1000).
    return ScaleValue64((long) (uint) *((int*) self + 4), length * 1000L / 1000L, 1000);
  }

  /// <summary>
  /// Copies other's text and rewinds self to the start. If GrowCharBuffer reports false, self is left
  /// unchanged and the failure is not passed on.
  /// </summary>
  public static unsafe CReader* ReaderAssign(
    CReader* self,
    CReader* other)
  {
    int length = *((int*) other + 5);
    if (GrowCharBuffer((CCharBufferBase*) self, length))
    {
      ReaderSetText(self, *((sbyte**) other + 2), (uint) *((int*) other + 5));
      *((int*) self + 4) = 0;
    }
    return self;
  }

  /// <summary>
  /// Same as ReaderAssign, but returns false when GrowCharBuffer fails so the caller can detect it.
  /// </summary>
  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  public static unsafe bool ReaderCopyFrom(
    CReader* self,
    CReader* other)
  {
    int length = *((int*) other + 5);
    if (!GrowCharBuffer((CCharBufferBase*) self, length))
      return false;
    ReaderSetText(self, *((sbyte**) other + 2), (uint) *((int*) other + 5));
    *((int*) self + 4) = 0;
    return true;
  }

  public static unsafe void ReaderReadFrom(
    CReader* self,
    CReader* other,
    int len)
  {
    // Reserves len + 1 bytes, then cgk reads from other into self's buffer. The length is updated
    // only when the returned count fits the capacity.
    GrowCharBuffer((CCharBufferBase*) self, len + 1);
    uint bytesRead = (uint) cgk(other, *((int*) self + 2), len);
    if (bytesRead > (uint) *((int*) self + 3))
      return;
    *((int*) self + 5) = (int) bytesRead;
  }

  public static unsafe void ReaderClear(
    CReader* self)
  {
    *((int*) self + 5) = 0;
    *((int*) self + 4) = 0;
  }

  /// <summary>
  /// At the start it returns −1 and moves nothing. Otherwise it steps back one byte and returns how
  /// many bytes remain from the new position; for example, length 10 and position 4 give position 3
  /// and a result of 7.
  /// </summary>
  public static unsafe int ReaderBackUp(
    CReader* self)
  {
    uint position = (uint) *((int*) self + 4);
    if (position <= 0U)
      return -1;
    uint previous = position - 1U;
    *((int*) self + 4) = (int) previous;
    return *((int*) self + 5) - (int) previous;
  }

  public static unsafe void ReaderSetBytes(
    CReader* self,
    sbyte* s,
    int len)
  {
    // The buffer is grown only when the flag at index 1 is set. In either case len is then cut to
    // the capacity, so the copy never writes past the buffer.
    if (*((int*) self + 1) != 0)
      GrowCharBuffer((CCharBufferBase*) self, len + 1);
    if (len > *((int*) self + 3))
      len = *((int*) self + 3);
    memmove((void*) *((sbyte**) self + 2), (void*) s, (uint) len);
    *((int*) self + 4) = 0;
    if ((uint) len > (uint) *((int*) self + 3))
      return;
    *((int*) self + 5) = len;
  }

  /// <summary>
  /// Resets the read position, the length and the write position at index 6. The buffer memory is
  /// kept.
  /// </summary>
  public static unsafe void WriteBufferClear(
    CCharWriteBuffer* self)
  {
    *((int*) self + 5) = 0;
    *((int*) self + 4) = 0;
    *((int*) self + 6) = 0;
  }

  /// <summary>
  /// Writes two 16-bit halves with cgz, low half first; for example, 0x00020001 writes 1 and then
  /// 2.
  /// </summary>
  public static unsafe void WriteBufferPutInt(
    CCharWriteBuffer* self,
    int s)
  {
    cgz(self, (short) s);
    cgz(self, (short) (s >> 16));
  }

  /// <summary>
  /// Writes at an absolute offset without moving the write position or changing the length. When
  /// the end reaches the capacity, cjb is called first with five bytes to spare; for example, pos
  /// 10, 6 bytes and capacity 16 give end 16 and cjb(22).
  /// </summary>
  public static unsafe void WriteBufferWriteAt(
    CCharWriteBuffer* self,
    int pos,
    void* p,
    int bytes)
  {
    int end = pos + bytes;
    if (end >= *((int*) self + 3))
      cjb((CCharBufferBase*) self, end + 5);
    memmove((void*) ((sbyte*) *((int*) self + 2) + pos), p, (uint) bytes);
  }

  public static unsafe void WriteBufferPutString(
    CCharWriteBuffer* self,
    sbyte* s)
  {
    // One byte is added to strlen so the terminating null is written too.
    uint length = strlen(s);
    chf(self, (void*) s, (int) length + 1);
  }

  public static unsafe void logInputState(
    sbyte* message,
    CInputStreamBuffer* buffer)
  {
  }

  /// <summary>
  /// Refills the buffer with the next chunk of the stream. The byte at 24 is an end flag that makes
  /// every later call return false at once.
  /// </summary>
  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  public static unsafe bool InputBufferFill(
    CInputStreamBuffer* self)
  {
    if (*((byte*) self + 24) != (byte) 0)
      return false;
    *((int*) self + 4) = 0;
    *((int*) self + 5) = 0;
    *(long*) ((System.IntPtr) self + 40) = *(long*) ((System.IntPtr) self + 32);
    *((int*) self + 12) = 0;
    // The stream offset at byte 32 is saved at byte 40 before reading, and the fill count at index
    // 12 is zeroed. If the offset has already reached the value dju returns, there is nothing left
    // to read.
    dtsInputStreamReader* reader = (dtsInputStreamReader*) ((System.IntPtr) self + 52);
    if (*(long*) ((System.IntPtr) self + 32) >= dju(reader))
      return false;
    int count = *((int*) self + 3);
    long length = dju(reader);
    long start = *(long*) ((System.IntPtr) self + 32);
    // Near the end the chunk is shortened to what remains; for example, capacity 4096, offset
    // 10000 and a dju value of 12000 give a count of 2000.
    if ((long) count + start >= length)
    {
      start = *(long*) ((System.IntPtr) self + 32);
      count = (int) dju(reader) - (int) start;
    }
    djs(reader, start);
    uint bytesRead = (uint) djt(reader, *((int*) self + 2), count);
    if (bytesRead <= (uint) *((int*) self + 3))
      *((int*) self + 5) = (int) bytesRead;
    *((int*) self + 52) = InputStreamReader_GetProgress(reader, 1000);
    int filled = *((int*) self + 5);
    *((int*) self + 12) = filled;
    // After a read of at least one byte, the next offset becomes the djz value plus the bytes
    // read. A read of zero bytes sets the end flag instead.
    if ((uint) filled > 0U)
    {
      *(long*) ((System.IntPtr) self + 32) = djz(reader) + (long) (uint) *((int*) self + 5);
      return true;
    }
    *((sbyte*) ((System.IntPtr) self + 24)) = (sbyte) 1;
    return false;
  }

  public static unsafe void InputBufferIdle(
    CInputStreamBuffer* self)
  {
  }

  public static unsafe int FileInputStreamIsOpen(
    CFileInputStream* self)
  {
    // Returns 1 when either the int at index 68 or ckx on the file at byte 160 is nonzero, and 0
    // only when both are zero.
    return *((int*) self + 68) == 0 && ckx((DFile*) ((System.IntPtr) self + 160)) == 0 ? 0 : 1;
  }

  public static unsafe CFileInputStream* FileInputStreamFromData(
    void* pData)
  {
    return (CFileInputStream*) pData;
  }

  public static unsafe void SetStreamPosition(
    void* pData,
    long where)
  {
    // A null pointer is ignored; otherwise the 64-bit value at byte 146 is overwritten.
    if (pData == null)
      return;
    *(long*) ((System.IntPtr) pData + 146) = where;
  }

  public static unsafe void SetStreamPosition(
    void* pData,
    int where)
  {
    // The int is sign-extended to 64 bits before it is stored.
    if (pData == null)
      return;
    *(long*) ((System.IntPtr) pData + 146) = (long) where;
  }

  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  public static bool IsLineBreak(
    ushort ch)
  {
    switch (ch)
    {
      case '\n':
      case '\r':
        return true;
      default:
        return false;
    }
  }

  public static unsafe ushort LineReaderGetChar(
    CLineReader* self)
  {
    // A character pushed back by LineReaderUngetChar is returned first, and the pushback flag is
    // cleared so the next call reads the stream again.
    if (*((byte*) self + 28) != (byte) 0)
    {
      *((sbyte*) self + 28) = (sbyte) 0;
      return *((ushort*) self + 15);
    }
    // The flag at byte 25 sets the byte order. When it is set, the first byte is the high half, so
    // bytes 0x12 then 0x34 give 0x1234; when it is clear they give 0x3412.
    if (*((byte*) self + 25) != (byte) 0)
    {
      int source = *((int*) self + 8);
      byte highByte = (byte) ReaderGetChar(source);
      return (ushort) ((uint) (byte) ReaderGetChar(source) | (uint) (ushort) ((int) highByte << 8));
    }
    int input = *((int*) self + 8);
    byte lowByte = (byte) ReaderGetChar(input);
    return (ushort) ((uint) (byte) ReaderGetChar(input) << 8 | (uint) lowByte);
  }

  /// <summary>
  /// Passes the reader to DWString_Destroy as a wide string.
  /// </summary>
  public static unsafe void LineReaderClear(
    CLineReader* self)
  {
    DWString_Destroy((DWString*) self);
  }

  public static unsafe int FileInputStreamIsValid(
    CFileInputStream* self)
  {
    return *((int*) self + 68) == 0 && ckx((DFile*) ((System.IntPtr) self + 160)) == 0 ? 0 : 1;
  }

  /// <summary>
  /// Only the low 32 bits of pos are kept. The read position is reset and the length is left
  /// unchanged.
  /// </summary>
  public static unsafe void WriteBufferSeek(
    CCharWriteBuffer* self,
    long pos)
  {
    *((int*) self + 6) = (int) pos;
    *((int*) self + 4) = 0;
  }

  public static unsafe void WriteBufferSeek(
    CCharWriteBuffer* self,
    uint pos)
  {
    *((int*) self + 6) = (int) pos;
    *((int*) self + 4) = 0;
  }

  public static unsafe long WriteBufferTell(
    CCharWriteBuffer* self)
  {
    return (long) (uint) *((int*) self + 6);
  }

  /// <summary>
  /// cfw runs on the buffer as a reader, then the write position is set to the resulting length, so
  /// the next write appends.
  /// </summary>
  public static unsafe void WriteBufferSetRange(
    CCharWriteBuffer* self,
    int pos,
    int count)
  {
    cfw((CReader*) self, pos, count);
    *((int*) self + 6) = *((int*) self + 5);
  }

  /// <summary>
  /// Returns the larger of the length and the write position, so a seek past the written data
  /// counts toward the size.
  /// </summary>
  public static unsafe uint WriteBufferSize(
    CCharWriteBuffer* self)
  {
    uint length = (uint) *((int*) self + 5);
    uint position = (uint) *((int*) self + 6);
    return length <= position ? position : length;
  }

  /// <summary>
  /// Only one character can be held back; a second call before a read replaces the first.
  /// </summary>
  public static unsafe void LineReaderUngetChar(
    CLineReader* self,
    ushort ch)
  {
    *((ushort*) self + 15) = ch;
    *((sbyte*) self + 28) = (sbyte) 1;
  }

  /// <summary>
  /// Reads two bytes high-first; for example, 0x12 then 0x34 gives 0x1234.
  /// </summary>
  public static unsafe ushort ReaderGetUShort(
    CReader* self)
  {
    byte highByte = (byte) ReaderGetChar(self);
    return (ushort) ((uint) (byte) ReaderGetChar(self) | (uint) (ushort) ((int) highByte << 8));
  }

  /// <summary>
  /// Same order as ReaderGetUShort but signed; for example, 0xFF then 0xFE gives −2.
  /// </summary>
  public static unsafe short ReaderGetShort(
    CReader* self)
  {
    byte highByte = (byte) ReaderGetChar(self);
    return (short) ((uint) (byte) ReaderGetChar(self) | (uint) (short) ((int) highByte << 8));
  }

  public static int Diff64(long first, long second)
  {
    // Subtracts only the low 32 bits of each value; for example, 0x1_0000_0005 minus 3 gives 2.
    return (int) first - (int) second;
  }

  public static unsafe void FileExceptionSetMessage(
    DFileException* self,
    sbyte* s)
  {
    // A null message leaves the current text in place; otherwise at most 1024 bytes are copied
    // through strCopy.
    if (s == null)
      return;
    strCopy((sbyte*) ((System.IntPtr) self + 8), s, 1024U);
  }

  /// <summary>
  /// Zeroes the 8-byte header and makes the message at byte 8 an empty string.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public static unsafe DFileException* FileExceptionConstruct(
    DFileException* self)
  {
    *(long*) self = 0L;
    *(sbyte*) ((System.IntPtr) self + 8) = (sbyte) 0;
    return self;
  }
}
