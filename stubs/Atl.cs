/*
 * Stand-in for the parts of ATL that the Module helpers call: CSimpleStringT/CStringT over 16-bit
 * characters with their CStringData header and the default string manager (CAtlStringMgr on the C
 * runtime heap), AtlThrow, and the string-resource lookup (AtlFindStringResourceInstance,
 * AtlGetStringResourceImage, CStringT::LoadString). A string object holds the address of its
 * characters; the 16-byte CStringData header in front of them has the manager at 0, the length at
 * 4, the allocated length (without the terminator) at 8 and the reference count at 12, negative
 * when the buffer is locked. One manager serves every string: a header's manager field holds the
 * address of the manager's 4-byte cell on the native heap. The manager's nil string starts with
 * two references and so is never freed; an empty string points at it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    private static readonly object atlStringMgrLock = new object();

    private static ATL.IAtlStringMgr* atlStringMgr;

    private static ATL.CStringData* atlNilString;

    /// <summary>
    /// ATL's _AtlBaseModule, whose module handle (caz) is where string resources are looked for.
    /// No native module image is loaded in this process, so it stays null.
    /// </summary>
    public static ATL.CAtlBaseModule* _AtlBaseModule;

    /// <summary>
    /// CAtlStringMgr::GetNilString: the shared empty string, with a reference added for the
    /// caller. The manager cell and the nil string are made on first use.
    /// </summary>
    private static ATL.CStringData* AtlGetNilString()
    {
        lock (atlStringMgrLock)
        {
            if (atlNilString == null)
            {
                atlStringMgr = (ATL.IAtlStringMgr*)malloc(4u);
                ATL.CStringData* nil = (ATL.CStringData*)malloc(20u);
                *(int*)nil = (int)atlStringMgr;
                *(int*)((byte*)nil + 12) = 2;
                atlNilString = nil;
            }
        }
        bsw(atlNilString);
        return atlNilString;
    }

    /// <summary>
    /// CAtlStringMgr::Allocate: a header with room for nChars characters and the terminator,
    /// rounded up to a multiple of 8 characters, holding one reference and length 0. Null when the
    /// heap is full.
    /// </summary>
    private static ATL.CStringData* AtlStringMgrAllocate(ATL.IAtlStringMgr* pStringMgr, int nChars)
    {
        int nAlloc = (nChars + 8) & ~7;
        ATL.CStringData* pData = (ATL.CStringData*)malloc((uint)(16 + nAlloc * 2));
        if (pData == null)
        {
            return null;
        }
        *(int*)pData = (int)pStringMgr;
        *(int*)((byte*)pData + 4) = 0;
        *(int*)((byte*)pData + 8) = nAlloc - 1;
        *(int*)((byte*)pData + 12) = 1;
        return pData;
    }

    /// <summary>
    /// CAtlStringMgr::Reallocate: the same rounding, keeping the header and the characters.
    /// </summary>
    private static ATL.CStringData* AtlStringMgrReallocate(ATL.CStringData* pData, int nChars)
    {
        int nAlloc = (nChars + 8) & ~7;
        ATL.CStringData* pNewData = (ATL.CStringData*)realloc(pData, (uint)(16 + nAlloc * 2));
        if (pNewData == null)
        {
            return null;
        }
        *(int*)((byte*)pNewData + 8) = nAlloc - 1;
        return pNewData;
    }

    /// <summary>
    /// CStringData::Release: drops a reference and frees the header with the last one.
    /// </summary>
    private static void AtlStringDataRelease(ATL.CStringData* pData)
    {
        if (InterlockedDecrement((int*)((byte*)pData + 12)) <= 0)
        {
            free(pData);
        }
    }

    /// <summary>
    /// CSimpleStringT::SetLength: stores the length in the header and writes the terminator.
    /// </summary>
    private static void AtlStringSetLength(ATL.z* self, int nLength)
    {
        *(int*)((byte*)blx(self) + 4) = nLength;
        *(ushort*)(*(int*)self + nLength * 2) = 0;
    }

    /// <summary>
    /// AtlThrow: raises hr as the matching managed exception (E_OUTOFMEMORY gives an
    /// OutOfMemoryException, other codes a COMException carrying hr).
    /// </summary>
    public static void bsi(int hr)
    {
        throw Marshal.GetExceptionForHR(hr) ?? new COMException(null, hr);
    }

    /// <summary>
    /// CSimpleStringT::Fork: gives the string a private buffer for nLength characters, copying the
    /// old text with its terminator and dropping the reference to the shared one.
    /// </summary>
    public static void bso(ATL.z* self, int nLength)
    {
        ATL.CStringData* pOldData = blx(self);
        int nOldLength = *(int*)((byte*)pOldData + 4);
        ATL.CStringData* pNewData = AtlStringMgrAllocate((ATL.IAtlStringMgr*)*(int*)pOldData, nLength);
        if (pNewData == null)
        {
            bsp();
        }
        int nCharsToCopy = (nOldLength < nLength ? nOldLength : nLength) + 1;
        bsr((ushort*)((byte*)pNewData + 16), (ushort*)((byte*)pOldData + 16), nCharsToCopy);
        *(int*)((byte*)pNewData + 4) = nOldLength;
        AtlStringDataRelease(pOldData);
        blt(self, pNewData);
    }

    /// <summary>
    /// CSimpleStringT::Reallocate: grows the unshared buffer in place through the manager. A size
    /// that is not larger than the allocation is refused with the memory exception, as ATL does.
    /// </summary>
    public static void bsq(ATL.z* self, int nLength)
    {
        ATL.CStringData* pOldData = blx(self);
        if (*(int*)((byte*)pOldData + 8) >= nLength || nLength <= 0)
        {
            bsp();
            return;
        }
        ATL.CStringData* pNewData = AtlStringMgrReallocate(pOldData, nLength);
        if (pNewData == null)
        {
            bsp();
        }
        blt(self, pNewData);
    }

    /// <summary>
    /// CSimpleStringT::CloneData: shares the header with one more reference, or, when it is locked,
    /// returns a new header holding a copy of the text.
    /// </summary>
    public static ATL.CStringData* bsv(ATL.CStringData* pData)
    {
        if (!bse(pData))
        {
            bsw(pData);
            return pData;
        }
        int nLength = *(int*)((byte*)pData + 4);
        ATL.CStringData* pNewData = AtlStringMgrAllocate((ATL.IAtlStringMgr*)*(int*)pData, nLength);
        if (pNewData == null)
        {
            bsp();
        }
        *(int*)((byte*)pNewData + 4) = nLength;
        bsr((ushort*)((byte*)pNewData + 16), (ushort*)((byte*)pData + 16), nLength + 1);
        return pNewData;
    }

    /// <summary>
    /// CSimpleStringT::AppendChar.
    /// </summary>
    public static void btv(ATL.z* self, ushort ch)
    {
        int nOldLength = *(int*)((byte*)blx(self) + 4);
        int nNewLength = nOldLength + 1;
        ushort* pszBuffer = bsk(self, nNewLength);
        pszBuffer[nOldLength] = ch;
        AtlStringSetLength(self, nNewLength);
    }

    /// <summary>
    /// CSimpleStringT::Append(pszSrc, nLength). A source inside the string's own buffer is found
    /// again after the buffer has grown.
    /// </summary>
    public static void bte(ATL.z* self, ushort* pszSrc, int nLength)
    {
        long nOffset = pszSrc - (ushort*)*(int*)self;
        int nOldLength = *(int*)((byte*)blx(self) + 4);
        int nNewLength = nOldLength + nLength;
        ushort* pszBuffer = bsk(self, nNewLength);
        if ((ulong)nOffset <= (ulong)nOldLength)
        {
            pszSrc = pszBuffer + nOffset;
        }
        bsr(pszBuffer + nOldLength, pszSrc, nLength);
        AtlStringSetLength(self, nNewLength);
    }

    /// <summary>
    /// CSimpleStringT::SetString(pszSrc, nLength). Length 0 empties the string: a locked buffer
    /// keeps its header, any other goes back to the nil string. A negative length throws
    /// E_INVALIDARG.
    /// </summary>
    public static void bsf(ATL.z* self, ushort* pszSrc, int nLength)
    {
        if (nLength == 0)
        {
            ATL.CStringData* pOldData = blx(self);
            if (*(int*)((byte*)pOldData + 4) == 0)
            {
                return;
            }
            if (bse(pOldData))
            {
                AtlStringSetLength(self, 0);
            }
            else
            {
                AtlStringDataRelease(pOldData);
                blt(self, AtlGetNilString());
            }
            return;
        }
        if (nLength < 0)
        {
            bsi(-2147024809);
        }
        int nOldLength = *(int*)((byte*)blx(self) + 4);
        long nOffset = pszSrc - (ushort*)*(int*)self;
        ushort* pszBuffer = bsk(self, nLength);
        if ((ulong)nOffset <= (ulong)nOldLength)
        {
            bsr(pszBuffer, pszBuffer + nOffset, nLength);
        }
        else
        {
            bsr(pszBuffer, pszSrc, nLength);
        }
        AtlStringSetLength(self, nLength);
    }

    /// <summary>
    /// CSimpleStringT(pchSrc, nLength, pStringMgr): a new buffer from the manager holding a copy of
    /// nLength characters. A null manager throws E_FAIL.
    /// </summary>
    [SpecialName]
    public static ATL.z* bls(ATL.z* self, ushort* pchSrc, int nLength, ATL.IAtlStringMgr* pStringMgr)
    {
        if (pStringMgr == null)
        {
            bsi(-2147467259);
        }
        ATL.CStringData* pData = AtlStringMgrAllocate(pStringMgr, nLength);
        if (pData == null)
        {
            bsp();
        }
        blt(self, pData);
        AtlStringSetLength(self, nLength);
        bsr((ushort*)*(int*)self, pchSrc, nLength);
        return self;
    }

    /// <summary>
    /// CStringT(pszSrc): starts as the default manager's nil string, then loads the string
    /// resource when pszSrc is a resource id (btx) and otherwise copies the text (bsf).
    /// </summary>
    [SpecialName]
    public static ATL.o* blr(ATL.o* self, ushort* pszSrc)
    {
        blt((ATL.z*)self, AtlGetNilString());
        if (!btx(self, pszSrc))
        {
            bsf((ATL.z*)self, pszSrc);
        }
        return self;
    }

    /// <summary>
    /// CStringT::LoadString(hInstance, nID): copies string nID of the module's string table into
    /// the string. Returns 1, or 0 with the string unchanged when the module lacks it.
    /// </summary>
    public static int bty(ATL.o* self, HINSTANCE__* hInstance, uint nID)
    {
        ATL.ATLSTRINGRESOURCEIMAGE* pImage = bub(hInstance, nID);
        if (pImage == null)
        {
            return 0;
        }
        ushort* achString = (ushort*)((byte*)pImage + 2);
        int nLength = bud(achString, *(ushort*)pImage);
        ushort* pszBuffer = bsk((ATL.z*)self, nLength);
        bsr(pszBuffer, achString, nLength);
        AtlStringSetLength((ATL.z*)self, nLength);
        return 1;
    }

    /// <summary>
    /// AtlGetStringResourceImage(hInstance, hResource, id): in the loaded block of 16 strings, each
    /// a 16-bit length followed by that many characters, the entry id &amp; 15. Null when the block
    /// cannot be loaded or the entry is missing or empty.
    /// </summary>
    public static ATL.ATLSTRINGRESOURCEIMAGE* buc(HINSTANCE__* hInstance, HRSRC__* hResource, uint id)
    {
        void* hGlobal = LoadResource(hInstance, hResource);
        if (hGlobal == null)
        {
            return null;
        }
        byte* pImage = (byte*)LockResource(hGlobal);
        if (pImage == null)
        {
            return null;
        }
        byte* pImageEnd = pImage + SizeofResource(hInstance, hResource);
        uint iIndex = id & 15u;
        while (iIndex > 0 && pImage < pImageEnd)
        {
            pImage += 2 + *(ushort*)pImage * 2;
            iIndex--;
        }
        if (pImage >= pImageEnd || *(ushort*)pImage == 0)
        {
            return null;
        }
        return (ATL.ATLSTRINGRESOURCEIMAGE*)pImage;
    }

    /// <summary>
    /// AtlFindStringResourceInstance(nID, wLanguage): the module whose string table holds nID. The
    /// one module tried is _AtlBaseModule's; with none loaded here, no module is found.
    /// </summary>
    public static HINSTANCE__* bua(uint nID, ushort wLanguage)
    {
        if (_AtlBaseModule != null)
        {
            HINSTANCE__* hInstance = caz(_AtlBaseModule);
            if (hInstance != null && bub(hInstance, nID, wLanguage) != null)
            {
                return hInstance;
            }
        }
        return null;
    }
}
