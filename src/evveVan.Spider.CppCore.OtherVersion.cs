internal partial class Module
{
    /// <summary>
    /// Returns the index, in UTF-16 characters, of the last slash or backslash in the path, or -1
    /// when there is neither. The first four bytes of a hold the character buffer address. Example:
    /// in a\b/c the backslash is at 1 and the slash at 3, so 3 is returned.
    /// </summary>
    public static unsafe int bmu(CSFilename* a)
    {
        int slashPos;
        ushort* slash;
        ushort* backslash = wcsrchr((ushort*) *(int*) a, 0x5c);
        int backslashPos;
        if (backslash == null)
        {
            backslashPos = -1;
        }
        else
        {
            // The byte distance is halved because each character is two bytes wide.
            backslashPos = (int)((long)backslash - *(int*)a >> 1);
        }
        slash = wcsrchr((ushort*) *(int*) a, 0x2f);
        if (slash == null)
        {
            slashPos = -1;
        }
        else
        {
            slashPos = (int)((long)slash - *(int*)a >> 1);
        }
        // Both positions default to -1, so the larger one is the later separator. -1 is returned
        // only when both searches failed.
        int lastPos = slashPos;
        if (backslashPos > slashPos)
        {
            lastPos = backslashPos;
        }
        return lastPos;
    }

    /// <summary>
    /// Both overloads forward to bmx and return their first argument so that calls can be chained.
    /// </summary>
    public static unsafe CSFilename* bmv(CSFilename* a, ATL.k* s)
    {
        bmx((ATL.u*)a, (ATL.u*)s);
        return a;
    }

    public static unsafe ATL.k* bmw(
      ATL.k* a,
      ATL.k* strSrc)
    {
        bmx((ATL.u*)a, (ATL.u*)strSrc);
        return a;
    }

    /// <summary>
    /// True when the signed field at offset 12 of the string header is negative. That field is the
    /// reference count that bnq increments.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool bmy(ATL.CStringData* a) => *(int*)((byte*)a + 0xc) < 0;

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ATL.CAtlException* bnd(
      ATL.CAtlException* a,
      int hr)
    {
      *(int*) a = hr;
      return a;
    }

    /// <summary>
    /// Returns a writable buffer of at least nMinBufferLength characters. The header sits 16 bytes
    /// before the character data; offset 8 holds the allocated length and offset 12 the reference
    /// count.
    /// </summary>
    public static unsafe ushort* bne(ATL.u* a, int nMinBufferLength)
    {
      ATL.CStringData* pData = (ATL.CStringData*) (*(int*) a - 16);
      // The OR is negative when either term is negative. That happens when the data is shared (a
      // count above 1 makes 1 - count negative) or when the allocation is too small. Example:
      // count 1, allocated 10 and needed 20 give 0 | -10, so bng runs. Count 2 with room to spare
      // gives -1 | 80, which is still negative.
      if ((1 - *(int*) ((byte*) pData + 12) | *(int*) ((byte*) pData + 8) - nMinBufferLength) < 0)
        bng((ATL.u*) a, nMinBufferLength);
      return (ushort*) *(int*) a;
    }

    /// <summary>
    /// Uses the same test and growth path as bne, applied to a length rather than a minimum buffer
    /// size.
    /// </summary>
    public static unsafe ushort* bnf(ATL.u* a, int nLength)
    {
      ATL.CStringData* pData = (ATL.CStringData*) (*(int*) a - 16);
      if ((1 - *(int*) ((byte*) pData + 12) | *(int*) ((byte*) pData + 8) - nLength) < 0)
        bng((ATL.u*) a, nLength);
      return (ushort*) *(int*) a;
    }

    /// <summary>
    /// Never shrinks, because the target is first raised to the current data length at offset 4. A
    /// shared string goes to bni. An unshared one is reallocated through bnk only when its
    /// allocation is too small.
    /// </summary>
    public static unsafe void bng(ATL.u* a, int nLength)
    {
      ATL.CStringData* pData = (ATL.CStringData*) (*(int*) a - 16);
      int data_nDataLength = *(int*) ((byte*) pData + 4);
      if (data_nDataLength > nLength)
        nLength = data_nDataLength;
      if (*(int*) ((byte*) pData + 12) > 1)
      {
        bni((ATL.u*) a, nLength);
      }
      else
      {
        int data_nAllocLength = *(int*) ((byte*) pData + 8);
        if (data_nAllocLength < nLength)
        {
          // Allocations of 1024 or less are doubled and larger ones grow by 1024; if that is still
          // short, the requested length is used. Examples: 600 allocated and 700 needed gives
          // 1200; 2000 and 2500 gives 3024; 10 and 50 gives 50.
          int newLength = data_nAllocLength;
          if (newLength > 1024)
            newLength += 1024;
          else
            newLength <<= 1;
          if (newLength < nLength)
            newLength = nLength;
          bnk((ATL.u*) a, newLength);
        }
      }
    }

    /// <summary>
    /// True when the reference count is above 1, meaning the data is shared.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool bnh(ATL.CStringData* a) => *(int*)((byte*)a + 0xc) > 1;

    public static void bnj() => bnc(-2147024882);

    /// <summary>
    /// Length is counted in characters, and shifting left by one converts it to bytes. memmove
    /// keeps overlapping ranges correct.
    /// </summary>
    public static unsafe void bnl(ushort* pchDest, ushort* pchSrc, int nChars) => memmove((void*) pchDest, (void*) pchSrc, (uint) (nChars << 1));

    /// <summary>
    /// The increment is atomic, so the count stays correct when strings on several threads refer to
    /// the same header.
    /// </summary>
    public static unsafe void bnq(ATL.CStringData* a) => InterlockedIncrement((int*) ((byte*) a + 12));

    /// <summary>
    /// A null pointer gives length 0 and is never passed to wcslen.
    /// </summary>
    public static unsafe int bnu(ushort* psz) => psz != null ? (int) wcslen(psz) : 0;

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ATL.k* bgn(ATL.k* a, ATL.k* strSrc)
    {
      // The new object's first field is set to 16 bytes past the header that bnp returns. Every
      // helper here subtracts that same offset to find the header.
      ATL.CStringData* pData = bnp((ATL.CStringData*) (*(int*) strSrc - 16));
      *(int*) a = (int) pData + 16;
      return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ATL.u* bgo(ATL.u* a, ATL.u* strSrc)
    {
      ATL.CStringData* pData = (ATL.CStringData*) (*(int*) strSrc - 16);
      *(int*) a = (int) bnp(pData) + 16;
      return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ATL.k* bgn(
      ATL.k* a,
      ushort* pch,
      int nLength,
      ATL.IAtlStringMgr* pStringMgr)
    {
      bgo((ATL.u*) a, pch, nLength, pStringMgr);
      return a;
    }

    /// <summary>
    /// These three overloads measure the source with wcslen, treating null as empty, and hand both
    /// pointer and length to bny. The first two return the target for chaining.
    /// </summary>
    public static unsafe ATL.k* bnw(ATL.k* a, ushort* pszSrc)
    {
      int nLength = pszSrc != null ? (int) wcslen(pszSrc) : 0;
      bny((ATL.u*) a, pszSrc, nLength);
      return a;
    }

    public static unsafe ATL.u* bnx(ATL.u* a, ushort* pszSrc)
    {
      int nLength = pszSrc != null ? (int) wcslen(pszSrc) : 0;
      bny(a, pszSrc, nLength);
      return a;
    }

    public static unsafe void bny(ATL.u* a, ushort* pszSrc)
    {
      int nLength = pszSrc != null ? (int) wcslen(pszSrc) : 0;
      bny(a, pszSrc, nLength);
    }

    /// <summary>
    /// Returns 1 for any status in the 5xx server error range and for 88005. boa below is the same
    /// test without 88005.
    /// </summary>
    public static int bnz(int er) => er >= 500 && er < 600 || er == 88005 ? 1 : 0;

    public static int boa(int er) => er >= 500 && er < 600 ? 1 : 0;

    /// <summary>
    /// Returns 1 for 401, 403 and 407, the HTTP statuses that refuse access or ask for credentials,
    /// and also for 88003. boc below is the same set without 88003.
    /// </summary>
    public static int bob(int er)
    {
      switch (er)
      {
        case 401:
        case 403:
        case 407:
        case 88003:
          return 1;
        default:
          return 0;
      }
    }

    public static int boc(int er)
    {
      switch (er)
      {
        case 401:
        case 403:
        case 407:
          return 1;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Copies the seven-byte date record field by field: a 16-bit value at offset 0, then five
    /// single bytes at offsets 2 to 6.
    /// </summary>
    public static unsafe dtsFileDate* bod(dtsFileDate* a, dtsFileDate* other)
    {
      *(ushort*) a = *(ushort*) other;
      *(sbyte*) ((byte*) a + 2) = *(sbyte*) ((byte*) other + 2);
      *(sbyte*) ((byte*) a + 3) = *(sbyte*) ((byte*) other + 3);
      *(sbyte*) ((byte*) a + 4) = *(sbyte*) ((byte*) other + 4);
      *(sbyte*) ((byte*) a + 5) = *(sbyte*) ((byte*) other + 5);
      *(sbyte*) ((byte*) a + 6) = *(sbyte*) ((byte*) other + 6);
      return a;
    }

    /// <summary>
    /// boe, bof and bog all zero the same seven bytes. The first two return the record for
    /// chaining.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe DFileDate* boe(DFileDate* a)
    {
      *(short*) a = (short) 0;
      *(sbyte*) ((byte*) a + 2) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 3) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 4) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 5) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 6) = (sbyte) 0;
      return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe dtsFileDate* bof(dtsFileDate* a)
    {
      *(short*) a = (short) 0;
      *(sbyte*) ((byte*) a + 2) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 3) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 4) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 5) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 6) = (sbyte) 0;
      return a;
    }

    public static unsafe void bog(dtsFileDate* a)
    {
      *(short*) a = (short) 0;
      *(sbyte*) ((byte*) a + 2) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 3) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 4) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 5) = (sbyte) 0;
      *(sbyte*) ((byte*) a + 6) = (sbyte) 0;
    }

    /// <summary>
    /// Calls bon on a unless s begins with a slash or backslash, then passes s with its wcslen
    /// length to bny. s must not be null because its first character is read. An empty s also
    /// triggers bon.
    /// </summary>
    public static unsafe void bom(CSFilename* a, ushort* s)
    {
      switch ((int) *s)
      {
        case 0x2f:
        case 0x5c:
          break;
        default:
          bon(a);
          break;
      }
      int nLength = (int) wcslen(s);
      bny((ATL.u*) a, s, nLength);
    }

    public static unsafe ATL.k* bnw(ATL.k* a, ushort ch)
    {
      boo((ATL.u*) a, ch);
      return a;
    }

    public static unsafe ATL.u* bnx(ATL.u* a, ushort ch)
    {
      boo(a, ch);
      return a;
    }

    /// <summary>
    /// Treats pv as a numeric resource id when its upper 16 bits are zero, and loads that id
    /// through bor if bot finds a module for it. Returns true for any such id, whether or not a
    /// module was found. Returns false for null or for a pointer-sized value.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool boq(ATL.k* a, void* pv)
    {
      HINSTANCE__* hInstance;
      bool flag = false;
      if (pv != null)
      {
        if (((long) pv & 0xffff0000) == 0)
        {
          // Only the low 16 bits carry the id.
          uint nID = (uint) (ushort) (long) pv;
          hInstance = bot(nID, 0);
          if (hInstance != null)
            bor(a, hInstance, nID);
          flag = true;
        }
      }
      return flag;
    }

    /// <summary>
    /// Returns 0 without touching a when bot finds no module for the id. Otherwise it returns the
    /// result of the three-argument bor.
    /// </summary>
    public static unsafe int bor(ATL.k* a, uint nID)
    {
      HINSTANCE__* hInstance = bot(nID, 0);
      return hInstance != null ? bor(a, hInstance, nID) : 0;
    }

    public static unsafe HINSTANCE__* bos(uint nID) => bot(nID, 0);

    public static unsafe ATL.ATLSTRINGRESOURCEIMAGE* bou(
      HINSTANCE__* hInstance,
      uint id,
      ushort wLanguage)
    {
      // Ids are grouped sixteen to a block and blocks are numbered from 1, so id 37 is looked up
      // in block 37 >> 4 + 1 = 3. FindResourceExW takes the type before the name, while
      // FindResourceW below takes the name first, so 6 and the block number swap places.
      HRSRC__* hResource = FindResourceExW(hInstance, 6, (ushort) ((id >> 4) + 1U), wLanguage);
      return hResource != null ? bov(hInstance, hResource, id) : (ATL.ATLSTRINGRESOURCEIMAGE*) null;
    }

    public static unsafe ATL.ATLSTRINGRESOURCEIMAGE* bou(
      HINSTANCE__* hInstance,
      uint id)
    {
      // Uses the same block computation without a language; null is returned when the block is not
      // found.
      HRSRC__* hResource = FindResourceW(hInstance, (ushort) ((id >> 4) + 1U), 6);
      return hResource != null ? bov(hInstance, hResource, id) : (ATL.ATLSTRINGRESOURCEIMAGE*) null;
    }

    /// <summary>
    /// Returns nLength unchanged; pszSrc is not read.
    /// </summary>
    public static unsafe int bow(ushort* pszSrc, int nLength) => nLength;

    public static uint bpa() => 3;

    /// <summary>
    /// The pointer is exchanged as a 32-bit integer, matching the four-byte pointer fields used
    /// throughout these helpers.
    /// </summary>
    public static unsafe void* InterlockedExchangePointer(void** pp, void* pNew) => InterlockedExchange((int*) pp, pNew);

    /// <summary>
    /// True for null, for an empty string, or for a string made only of code 32 and codes 9 to 13.
    /// The first other character gives false. Example: a space followed by a tab is blank; a space
    /// followed by a is not.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool strIsBlank(ushort* p)
    {
      if (p != null)
      {
        ushort c = *p;
        if (c != 0)
        {
          if (c <= 32U)
          {
            // The c <= 32 test skips the range checks for ordinary characters.
            while (c <= 32U && (c == 32 || (c >= 9 && c <= 13)))
            {
              ++p;
              c = *p;
              if (c == 0)
                return true;
            }
            return false;
          }
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Tests the same character set as strIsBlank: code 32 or codes 9 to 13.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static bool _IsSpace(ushort c) => c <= 32U ? (c != 32 ? (c < 9 || c > 13 ? (byte) 0 : (byte) 1) : (byte) 1) != 0 : false;

    /// <summary>
    /// _vscwprintf returns the number of characters the formatted text needs, not counting the
    /// terminator, so a buffer for bpf must hold one more.
    /// </summary>
    public static unsafe int bpe(ushort* pszFormat, sbyte* args) => _vscwprintf(pszFormat, args);

    public static unsafe int bpf(ushort* pszBuffer, ushort* pszFormat, sbyte* args) => vswprintf(pszBuffer, pszFormat, args);

    public static unsafe void bpg(CAbortChecker* a) => *(int*)((byte*)a + 12) = 1;

    /// <summary>
    /// The pointer is stored as a 32-bit integer at offset 1316.
    /// </summary>
    public static unsafe void bph(HttpReader.CSpider* a, dtsErrorInfo* p) => *(int*)((byte*)a + 1316) = (int) p;

    /// <summary>
    /// Leaves the URL unchanged when cgp reports a negative index for character 35. Otherwise it
    /// passes that index to cgt.
    /// </summary>
    public static unsafe void bpp(DUrl* a)
    {
      int i = cgp((DString*) a, (sbyte) 35);
      if (i <= -1)
        return;
      cgt((DString*) a, i);
    }

    public static unsafe ushort* bpq(DWString* a) => (ushort*) *(int*)a;

    /// <summary>
    /// A DFlag keeps two ints. Offset 0 is 1 once a value has been assigned, and offset 4 holds
    /// that value as 0 or 1. bpr returns 1 only for an assigned false; an unassigned flag gives 0.
    /// </summary>
    public static unsafe int bpr(DFlag* a) => *(int*)a == 0 || *(int*)((byte*)a + 4) != 0 ? 0 : 1;

    /// <summary>
    /// Stores v normalized to 0 or 1 but returns v as passed, so bps(f, 5) stores 1 and returns 5.
    /// </summary>
    public static unsafe int bps(DFlag* a, int v)
    {
      *(int*) a = 1;
      if (v != 0)
        *(int*) ((byte*) a + 4) = 1;
      else
        *(int*) ((byte*) a + 4) = 0;
      return v;
    }

    public static unsafe int bpt(DFlag* a)
    {
      *(int*) a = 1;
      *(int*) ((byte*) a + 4) = 1;
      return 1;
    }

    public static unsafe int bpu(DFlag* a)
    {
      *(int*) a = 1;
      *(int*) ((byte*) a + 4) = 0;
      return 0;
    }

    /// <summary>
    /// Reports only whether a value has been assigned, not the value itself.
    /// </summary>
    public static unsafe int bpv(DFlag* a) => *(int*)a;

    public static unsafe sbyte* bpw(DUrl* a) => (sbyte*) *(int*)((byte*)a + 8);

    public static unsafe int bpx(CUrlIterator* a) => *(int*)((byte*)a + 44);

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe DFlag* bpy(DFlag* a)
    {
      *(int*) a = 0;
      *(int*) ((byte*) a + 4) = 0;
      return a;
    }

    public static unsafe void bpz(DFlag* a)
    {
      *(int*) a = 0;
      *(int*) ((byte*) a + 4) = 0;
    }

    public static unsafe int bqa(DFilename* a) => bqa((sbyte*) *(int*) ((byte*) a + 8));

    /// <summary>
    /// Replaces every from byte with to, starting at the buffer at offset 8 and running for the
    /// stored length at offset 0. It does not stop at a terminator, so with from 0 it also rewrites
    /// embedded zero bytes. Example: length 3 holding a, 0, b with to 32 becomes a, space, b.
    /// </summary>
    public static unsafe void bqb(DString* a, sbyte from, sbyte to)
    {
      sbyte* charCursor;
      sbyte* zeroCursor;
      int start = *(int*) ((byte*) a + 8);
      sbyte* end = (sbyte*) (start + *(int*) a);
      if (from == (sbyte) 0)
      {
        for (zeroCursor = (sbyte*) start; zeroCursor < end; ++zeroCursor)
        {
          if (*zeroCursor == (sbyte) 0)
            *zeroCursor = to;
        }
      }
      else
      {
        for (charCursor = (sbyte*) start; charCursor < end; ++charCursor)
        {
          if ((int) *charCursor == (int) from)
            *charCursor = to;
        }
      }
    }

    /// <summary>
    /// Returns the address of element i of the int array at offset 8 when i is below the count at
    /// offset 4. Any other index, including a negative one, yields the address of element 0.
    /// </summary>
    public static unsafe int* bqe(ci* a, int i) => i >= 0 && i < *(int*) ((byte*) a + 4) ? (int*) (*(int*) ((byte*) a + 8) + i * 4) : (int*) *(int*) ((byte*) a + 8);

    public static unsafe void bqi(HttpReader.CWebFilter* a, int v) => *(int*) ((byte*) a + 604) = v;

    public static unsafe void bqj(
      HttpReader.CWebFilter* a,
      HttpReader.CHttpReader* pReader)
    {
      *(int*) ((byte*) a + 320) = (int) pReader;
    }

    /// <summary>
    /// The filter keeps filename filters at offsets 324 and 464. bqk applies dkx to the second one,
    /// bqm applies dkx to the first, and bql applies dld to the first.
    /// </summary>
    public static unsafe void bqk(HttpReader.CWebFilter* a, DStringSet* s) => dkx((CFilenameFilter*) ((byte*) a + 464), s);

    public static unsafe void bql(HttpReader.CWebFilter* a, DStringSet* f) => dld((CFilenameFilter*) ((byte*) a + 324), f);

    public static unsafe void bqm(HttpReader.CWebFilter* a, DStringSet* f) => dkx((CFilenameFilter*) ((byte*) a + 324), f);

    /// <summary>
    /// Calls bqo on the part at offset 160, then clo on the three string sets of each filter. The
    /// sets are 40 bytes apart, the same layout that bqp walks for a single CFilenameFilter.
    /// </summary>
    public static unsafe void bqn(HttpReader.CWebFilter* a)
    {
      bqo((cg*) ((byte*) a + 160));
      HttpReader.CWebFilter* pGroup1 = (HttpReader.CWebFilter*) ((byte*) a + 324);
      clo((DStringSet*) pGroup1);
      clo((DStringSet*) ((byte*) pGroup1 + 40));
      clo((DStringSet*) ((byte*) pGroup1 + 80));
      HttpReader.CWebFilter* pGroup2 = (HttpReader.CWebFilter*) ((byte*) a + 464);
      clo((DStringSet*) pGroup2);
      clo((DStringSet*) ((byte*) pGroup2 + 40));
      clo((DStringSet*) ((byte*) pGroup2 + 80));
    }

    public static unsafe void bqp(CFilenameFilter* a)
    {
      clo((DStringSet*) a);
      clo((DStringSet*) ((byte*) a + 40));
      clo((DStringSet*) ((byte*) a + 80));
    }

    public static unsafe void bqs(HttpReader.CCrawlList* a)
    {
      *(int*) ((byte*) a + 184) = -1;
      bme((ci*) a);
      bqt((CStringHashTable*) ((byte*) a + 24));
    }

    /// <summary>
    /// Empties the two arrays inside the table, at offsets 24 and 68. Each count is zeroed, and bqv
    /// is called only when that array's flag byte at offset 40 is set. The allocator at offset 112
    /// is then reset the same way bqw does it.
    /// </summary>
    public static unsafe void bqt(CStringHashTable* a)
    {
      CStringHashTable* pHashTable1 = (CStringHashTable*) ((byte*) a + 24);
      *(int*) ((byte*) pHashTable1 + 12) = 0;
      if (*(byte*) ((byte*) pHashTable1 + 40) != (byte) 0)
        bqv((ck*) pHashTable1);
      CStringHashTable* pHashTable2 = (CStringHashTable*) ((byte*) a + 68);
      *(int*) ((byte*) pHashTable2 + 12) = 0;
      if (*(byte*) ((byte*) pHashTable2 + 40) != (byte) 0)
        bqv((ck*) pHashTable2);
      CStringHashTable* allocator = (CStringHashTable*) ((byte*) a + 112);
      // The block size at offset 4 is read before bqy and written back after it. This way brd sees
      // the size that was in effect before bqy, whatever bqy does to that field.
      uint blockSize = (uint) *(int*) ((byte*) allocator + 4);
      bqy((CMemAllocator*) allocator);
      *(int*) ((byte*) allocator + 4) = (int) blockSize;
      brd((CMemAllocator*) allocator);
    }

    public static unsafe void bqu(ck* a)
    {
      *(int*) ((byte*) a + 12) = 0;
      if (*(byte*) ((byte*) a + 40) != (byte) 0)
        bqv(a);
    }

    public static unsafe void bqw(CMemAllocator* a)
    {
      uint blockSize = (uint) *(int*) ((byte*) a + 4);
      bqy(a);
      *(int*) ((byte*) a + 4) = (int) blockSize;
      brd(a);
    }

    /// <summary>
    /// Works like bqw but installs the new block size v between bqy and brd.
    /// </summary>
    public static unsafe void bqx(CMemAllocator* a, uint v)
    {
      bqy(a);
      *(int*) ((byte*) a + 4) = (int) v;
      brd(a);
    }

    public static unsafe int bqz(cj* a) => *(int*) ((byte*) a + 4);

    public static unsafe sbyte** bra(cj* a, int i) => i >= 0 && i < *(int*) ((byte*) a + 4) ? (sbyte**) (*(int*) ((byte*) a + 8) + i * 4) : (sbyte**) *(int*) ((byte*) a + 8);

    /// <summary>
    /// Ensures slot i exists. Capacity at offset 0 grows through bkn when needed, and the count at
    /// offset 4 is raised to i + 1. Example: count 3 and i 5 give count 6; slots 3 and 4 are not
    /// written here.
    /// </summary>
    public static unsafe sbyte** brb(cj* a, int i)
    {
      if (i >= *(int*) a)
        bkn(a, i + 1);
      if (i >= *(int*) ((byte*) a + 4))
        *(int*) ((byte*) a + 4) = i + 1;
      return (sbyte**) (*(int*) ((byte*) a + 8) + i * 4);
    }

    public static unsafe void brf(HttpReader.CHttpReader* a, int v) => *(int*) ((byte*) a + 384) = v;

    /// <summary>
    /// Frees the buffer at offset 8 through dob only when the ownership byte at offset 12 is set.
    /// Storage the object does not own, such as the inline area brj supplies, is never freed. The
    /// pointer is cleared in every case.
    /// </summary>
    public static unsafe void brh(DString256* a)
    {
      DString256* pBuffer = (DString256*) ((byte*) a + 8);
      uint buffer = (uint) *(int*) pBuffer;
      if (buffer != 0U)
      {
        DString256* pOwnsBuffer = (DString256*) ((byte*) a + 12);
        if (*(byte*) pOwnsBuffer != (byte) 0)
        {
          dob(buffer);
          *(sbyte*) pOwnsBuffer = (sbyte) 0;
        }
      }
      *(int*) pBuffer = 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe DString256* brj(DString256* a)
    {
      // Hands cfy the 256-byte area that starts at offset 16 of the object itself.
      cfy((DString*) a, (sbyte*) ((byte*) a + 16), 256);
      return a;
    }

    public static unsafe DString256* brk(DString256* a, sbyte* s)
    {
      cgi((DString*) a, s);
      return a;
    }

    public static unsafe void brl(CLogFunction* a)
    {
      // Logging goes ahead only when the global ajl exists and its byte at offset 186 is nonzero.
      // The fields at offsets 0 and 12 of a are then passed to cfk.
      int enabled = ajl == null ? 0 : (*(byte*) ((byte*) ajl + 186) != (byte) 0 ? 1 : 0);
      if (enabled == 0)
        return;
      cfk(ajl, *(int*) a, *(int*) ((byte*) a + 12));
    }

    public static unsafe void brm(
      HttpReader.CHttpReader* a,
      HttpReader.CHttpConnectSpec* spec)
    {
      bed((HttpReader.CHttpConnectSpec*) ((byte*) a + 232), spec);
    }

    /// <summary>
    /// Frees the buffer at offset 8 if there is one, and zeroes it together with the fields at
    /// offsets 0 and 4. bto does the same for cj.
    /// </summary>
    public static unsafe void brn(ci* a)
    {
      uint buffer = (uint) *(int*) ((byte*) a + 8);
      if (buffer != 0U)
      {
        dob(buffer);
        *(int*) ((byte*) a + 8) = 0;
      }
      *(int*) a = 0;
      *(int*) ((byte*) a + 4) = 0;
    }

    /// <summary>
    /// Follows the same release rule as brh: free only when the buffer is owned, and always clear
    /// the pointer.
    /// </summary>
    public static unsafe void bro(DUrl* a)
    {
      DUrl* pBuffer = (DUrl*) ((byte*) a + 8);
      uint buffer = (uint) *(int*) pBuffer;
      if (buffer != 0U)
      {
        DUrl* pOwnsBuffer = (DUrl*) ((byte*) a + 12);
        if (*(byte*) pOwnsBuffer != (byte) 0)
        {
          dob(buffer);
          *(sbyte*) pOwnsBuffer = (sbyte) 0;
        }
      }
      *(int*) pBuffer = 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe DUrl* bmh(DUrl* a)
    {
      cfy((DString*) a, 1023);
      return a;
    }

    /// <summary>
    /// Zeroes the fields, raises sizes below 1 to 1, and lets bkl allocate. bts does the same for
    /// cj with bkn.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ci* brq(ci* a, int aSize)
    {
      *(int*) a = 0;
      *(int*) ((byte*) a + 4) = 0;
      *(int*) ((byte*) a + 8) = 0;
      *(int*) ((byte*) a + 16) = 0;
      *(int*) ((byte*) a + 20) = 0;
      if (aSize < 1)
        aSize = 1;
      bkl(a, aSize);
      return a;
    }

    public static unsafe int brr(CUrlIterator* a) => *(int*) ((byte*) a + 40);

    /// <summary>
    /// Reads the node pointer stored at index iItem of the array at offset 68. A negative index or
    /// an empty slot gives 0; otherwise the int at offset 8 of the node is returned. bsb returns
    /// the string at offset 4 of the same node, or null.
    /// </summary>
    public static unsafe int brs(CStringHashTable* a, int iItem)
    {
      if (iItem < 0)
        return 0;
      CStringHashTable.HashNode* hashNode = (CStringHashTable.HashNode*) *(int*) brt((ck*) ((byte*) a + 68), iItem);
      return hashNode != null ? *(int*) ((byte*) hashNode + 8) : 0;
    }

    public static unsafe void bru(CUiStringSet* a, ushort* s) => cnf((DWStringSet*) a, s, -1);

    /// <summary>
    /// Passes the current value at offset 80, the one bsc returns, as the third argument to bss.
    /// </summary>
    public static unsafe void brv(CStringHashTable* a, sbyte* s) => bss(a, s, *(int*) ((byte*) a + 80));

    public static unsafe sbyte* brx(DUtf8StringFromUiString* a) => (sbyte*) *(int*) ((byte*) a + 8);

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CFileException* bry(CFileException* a)
    {
      cfy((DString*) a, 1023);
      return a;
    }

    /// <summary>
    /// Measures s with wcslen, with null giving 0, and passes pointer and length to bmz. bmw, bmx
    /// and bmz below follow the same pattern.
    /// </summary>
    public static unsafe CSFilename* bmv(CSFilename* a, ushort* s)
    {
      int nLength = s != null ? (int) wcslen(s) : 0;
      bmz((ATL.u*) a, s, nLength);
      return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe DFilename* bgi(DFilename* a, sbyte* s)
    {
      cfy((DString*) a, s);
      return a;
    }

    public static unsafe sbyte* bsb(CStringHashTable* a, int iItem)
    {
      if (iItem < 0)
        return null;
      CStringHashTable.HashNode* hashNode = (CStringHashTable.HashNode*) *(int*) brt((ck*) ((byte*) a + 68), iItem);
      return hashNode != null ? (sbyte*) *(int*) ((byte*) hashNode + 4) : null;
    }

    public static unsafe int bsc(CStringHashTable* a) => *(int*) ((byte*) a + 80);

    public static unsafe int bsd(ck* a) => *(int*) ((byte*) a + 12);

    public static unsafe int bsf(DString* a) => *(int*)a;

    public static unsafe DString* bgx(DString* a, sbyte c)
    {
      bsi(a, c);
      return a;
    }

    public static unsafe ATL.k* bmw(ATL.k* a, ushort* pszSrc)
    {
      int nLength = pszSrc != null ? (int) wcslen(pszSrc) : 0;
      bmz((ATL.u*) a, pszSrc, nLength);
      return a;
    }

    public static unsafe ATL.u* bmx(ATL.u* a, ushort* pszSrc)
    {
      int nLength = pszSrc != null ? (int) wcslen(pszSrc) : 0;
      bmz(a, pszSrc, nLength);
      return a;
    }

    public static unsafe void bmz(ATL.u* a, ushort* pszSrc)
    {
      int nLength = pszSrc != null ? (int) wcslen(pszSrc) : 0;
      bmz(a, pszSrc, nLength);
    }

    /// <summary>
    /// Lowercases the string in place through its buffer at offset 8.
    /// </summary>
    public static unsafe void bsl(DString* a) => Ascii_strlwr((sbyte*) *(int*) ((byte*) a + 8));

    /// <summary>
    /// Adds 32 to bytes 65 to 90, the ASCII capitals, and leaves every other byte as is, including
    /// bytes above 127, which are negative as sbyte. Example: AbZ becomes abz. An empty string
    /// returns at once.
    /// </summary>
    public static unsafe void Ascii_strlwr(sbyte* s)
    {
      sbyte ch = *s;
      if (ch == (sbyte) 0)
        return;
      do
      {
        sbyte lower = ch < (sbyte) 65 || ch > (sbyte) 90 ? ch : (sbyte) (ch + 32);
        *s = lower;
        ++s;
        ch = *s;
      }
      while (ch != (sbyte) 0);
    }

    public static sbyte AsciiToLower(sbyte ch) => ch < (sbyte) 65 || ch > (sbyte) 90 ? ch : (sbyte) (ch + 32);

    /// <summary>
    /// The bucket index is the string hash modulo the bucket count at offset 16, which btt or btu
    /// sets. A zero count would divide by zero, so one of them must run first. Example: hash 1650
    /// with 256019 buckets gives bucket 1650.
    /// </summary>
    public static unsafe int bsm(CStringHashTable* a, sbyte* s) => (int) (bsn((byte*) s) % (uint) *(int*) ((byte*) a + 16));

    /// <summary>
    /// For each byte, the hash is shifted left four bits and the byte is added. When any of the top
    /// four bits is set, those bits are folded back in at bit 4 and then cleared, so the result
    /// stays below 2^28. Example: for ab the hash is 97, then 97 * 16 + 98 = 1650.
    /// </summary>
    public static unsafe uint bsn(byte* name)
    {
      uint hash = 0;
      byte ch = *name;
      if (ch == (byte) 0)
        return hash;
      do
      {
        hash = hash * 16U + (uint) ch;
        ++name;
        uint highBits = hash & 4026531840U;
        if (highBits != 0U)
          hash ^= highBits >> 24;
        hash &= ~highBits;
        ch = *name;
      }
      while (ch != (byte) 0);
      return hash;
    }

    /// <summary>
    /// Walks one bucket's chain through the next pointer at offset 12, comparing the key at offset
    /// 0 with strcmp. The match is therefore exact and case-sensitive. Returns null at the end of
    /// the chain.
    /// </summary>
    public static unsafe CStringHashTable.HashNode* bso(
      CStringHashTable* a,
      CStringHashTable.HashNode* n,
      sbyte* s)
    {
      while (n != null)
      {
        if (strcmp((sbyte*) *(int*) n, s) == 0)
          return n;
        n = (CStringHashTable.HashNode*) *(int*) ((byte*) n + 12);
      }
      return null;
    }

    /// <summary>
    /// Bump allocator with these fields: offset 4 is the block size, 8 the bytes left in the
    /// current block, 12 the next free address and 16 the alignment. A request larger than what is
    /// left goes to bsv when it is at least a block. Otherwise brd runs and the space is checked
    /// again; null means it still does not fit.
    /// </summary>
    public static unsafe sbyte* bsu(CMemAllocator* a, uint aSize)
    {
      if (aSize > (uint) *(int*) ((byte*) a + 8))
      {
        if (aSize >= (uint) *(int*) ((byte*) a + 4))
          return bsv(a, aSize);
        brd(a);
      }
      uint available = (uint) *(int*) ((byte*) a + 8);
      if (aSize <= available)
      {
        int alignment = *(int*) ((byte*) a + 16);
        if (alignment > 1)
        {
          // Rounds the size up to a multiple of the alignment. With alignment 4, a request of 5
          // leaves remainder 1 and becomes 8.
          uint remainder = aSize % (uint) alignment;
          if (remainder != 0U)
            aSize = (uint) alignment - remainder + aSize;
        }
        int current = *(int*) ((byte*) a + 12);
        int result = current;
        *(int*) ((byte*) a + 12) = current + (int) aSize;
        *(int*) ((byte*) a + 8) = (int) (available - aSize);
        return (sbyte*) result;
      }
      return null;
    }

    /// <summary>
    /// Copies s, including its terminator, into memory obtained from bsu. Null input or a failed
    /// allocation returns null.
    /// </summary>
    public static unsafe sbyte* bsw(CMemAllocator* a, sbyte* s)
    {
      if (s == null)
        return null;
      int length = (int) strlen(s);
      sbyte* copy = bsu(a, (uint) (length + 1));
      if (copy != null)
      {
        if (length != 0)
          memmove((void*) copy, (void*) s, (uint) length);
        copy[length] = (sbyte) 0;
      }
      return copy;
    }

    public static unsafe int sstrlen(sbyte* s) => s != null ? (int) strlen(s) : 0;

    /// <summary>
    /// Returns the address of slot i in the paged array. Existing slots below the value at offset 8
    /// sit in the first block at offset 0 and are addressed directly; other existing slots go
    /// through brt. For a slot past the count, capacity at offset 4 first grows through bkp, then
    /// the count at offset 12 is raised to i + 1.
    /// </summary>
    public static unsafe CStringHashTable.HashNode** bsx(ck* a, int i)
    {
      if (i < *(int*) ((byte*) a + 12))
        return i >= *(int*) ((byte*) a + 8) ? brt(a, i) : (CStringHashTable.HashNode**) (*(int*) a + i * 4);
      if (i >= *(int*) ((byte*) a + 4))
        bkp(a, i + 1);
      if (i >= *(int*) ((byte*) a + 12))
        *(int*) ((byte*) a + 12) = i + 1;
      return brt(a, i);
    }

    /// <summary>
    /// Appends the pointer value that v points to and returns its index, or -1 when capacity still
    /// falls short after growing. ble receives the needed count rounded up to whole blocks, minus
    /// the value at offset 20. Example: count 7, block size 4 and offset 20 holding 1 give needed
    /// 8, which is 2 blocks, so ble receives 1.
    /// </summary>
    public static unsafe int bsy(ck* a, CStringHashTable.HashNode** v)
    {
      int needed = *(int*) ((byte*) a + 12) + 1;
      // Needed is at least 2, so an empty array asks for room for two entries.
      if (needed < 2)
        needed = 2;
      if (needed > *(int*) ((byte*) a + 4))
      {
        int blockSize = *(int*) ((byte*) a + 8);
        ble(a, (needed + blockSize - 1) / blockSize - *(int*) ((byte*) a + 20));
      }
      int count = *(int*) ((byte*) a + 12);
      if (count >= *(int*) ((byte*) a + 4))
        return -1;
      int newCount = count + 1;
      *(int*) ((byte*) a + 12) = newCount;
      *(int*) brt(a, newCount - 1) = *(int*) v;
      return *(int*) ((byte*) a + 12) - 1;
    }

    public static unsafe void bsz(CUiStringSet* a) => cni((DWStringSet*) a);

    public static unsafe ushort* bte(CUiStringSet* a, int i) => cnn((DWStringSet*) a, i);

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CSFilename* bsa(CSFilename* a, ushort* s)
    {
      bgn((ATL.k*) a, s);
      return a;
    }

    public static unsafe int btf(CUiStringSet* a) => cnj((DWStringSet*) a);

    public static unsafe ushort* btg(ATL.u* a) => (ushort*) *(int*)a;

    public static unsafe void bth(CStringHashTable* a, int v) => *(int*) ((byte*) a + 20) = v;

    public static unsafe void btj(CUiStringSet* a) => cnh((DWStringSet*) a);

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CUiStringSet* btk(CUiStringSet* a)
    {
      cmv((DWStringSet*) a);
      return a;
    }

    public static unsafe void bto(cj* a)
    {
      uint buffer = (uint) *(int*) ((byte*) a + 8);
      if (buffer != 0U)
      {
        dob(buffer);
        *(int*) ((byte*) a + 8) = 0;
      }
      *(int*) a = 0;
      *(int*) ((byte*) a + 4) = 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe cj* bts(cj* a, int aSize)
    {
      *(int*) a = 0;
      *(int*) ((byte*) a + 4) = 0;
      *(int*) ((byte*) a + 8) = 0;
      *(int*) ((byte*) a + 16) = 0;
      *(int*) ((byte*) a + 20) = 0;
      if (aSize < 1)
        aSize = 1;
      bkn(a, aSize);
      return a;
    }

    /// <summary>
    /// Sets the bucket count to 256019, sets both arrays' flag bytes to 1, empties them through
    /// bqv, then writes null at index 256019 of the bucket array. bsx grows that array to 256020
    /// entries, one past the last bucket. btu does the same with nItems, so 10 items give 11
    /// entries.
    /// </summary>
    public static unsafe void btt(CStringHashTable* a)
    {
      *(int*) ((byte*) a + 16) = 256019;
      CStringHashTable* pHashTable1 = (CStringHashTable*) ((byte*) a + 24);
      CStringHashTable* pHashTable2 = pHashTable1;
      *(sbyte*) ((byte*) pHashTable2 + 40) = (sbyte) 1;
      *(int*) ((byte*) pHashTable2 + 12) = 0;
      bqv((ck*) pHashTable2);
      CStringHashTable* pHashTable3 = (CStringHashTable*) ((byte*) a + 68);
      CStringHashTable* pHashTable4 = pHashTable3;
      *(sbyte*) ((byte*) pHashTable4 + 40) = (sbyte) 1;
      *(int*) ((byte*) pHashTable4 + 12) = 0;
      bqv((ck*) pHashTable4);
      *(int*) bsx((ck*) pHashTable1, 256019) = 0;
    }

    public static unsafe void btu(CStringHashTable* a, int nItems)
    {
      *(int*) ((byte*) a + 16) = nItems;
      CStringHashTable* pHashTable1 = (CStringHashTable*) ((byte*) a + 24);
      CStringHashTable* pHashTable2 = pHashTable1;
      *(sbyte*) ((byte*) pHashTable2 + 40) = (sbyte) 1;
      *(int*) ((byte*) pHashTable2 + 12) = 0;
      bqv((ck*) pHashTable2);
      CStringHashTable* pHashTable3 = (CStringHashTable*) ((byte*) a + 68);
      CStringHashTable* pHashTable4 = pHashTable3;
      *(sbyte*) ((byte*) pHashTable4 + 40) = (sbyte) 1;
      *(int*) ((byte*) pHashTable4 + 12) = 0;
      bqv((ck*) pHashTable4);
      *(int*) bsx((ck*) pHashTable1, nItems) = 0;
    }

    /// <summary>
    /// Stores v in the flag byte at offset 40 that bqu and bqt check, empties the array, and calls
    /// bqv only when v is true.
    /// </summary>
    public static unsafe void btv(ck* a, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool v)
    {
      *(sbyte*) ((byte*) a + 40) = v ? (sbyte) 1 : (sbyte) 0;
      *(int*) ((byte*) a + 12) = 0;
      if (!v)
        return;
      bqv(a);
    }

    /// <summary>
    /// btx must initialize the section before any use, and btw deletes it after the last use. The
    /// object is used directly as the Win32 critical section.
    /// </summary>
    public static unsafe void btw(DCriticalSection* a) => DeleteCriticalSection((_RTL_CRITICAL_SECTION*) a);

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe DCriticalSection* btx(DCriticalSection* a)
    {
      InitializeCriticalSection((_RTL_CRITICAL_SECTION*) a);
      return a;
    }
}
