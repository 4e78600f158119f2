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
    /// ATL's _AtlBaseModule, whose module handle (CAtlBaseModule_GetModuleInstance) is where string resources are looked for.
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
        CStringData_AddRef(atlNilString);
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
    private static void AtlStringSetLength(ATL.CSimpleStringT* self, int nLength)
    {
        *(int*)((byte*)CSimpleStringT_GetData(self) + 4) = nLength;
        *(ushort*)(*(int*)self + nLength * 2) = 0;
    }

    /// <summary>
    /// AtlThrow: raises hr as the matching managed exception (E_OUTOFMEMORY gives an
    /// OutOfMemoryException, other codes a COMException carrying hr).
    /// </summary>
    public static void AtlThrow(int hr)
    {
        throw Marshal.GetExceptionForHR(hr) ?? new COMException(null, hr);
    }

    /// <summary>
    /// CSimpleStringT::Fork: gives the string a private buffer for nLength characters, copying the
    /// old text with its terminator and dropping the reference to the shared one.
    /// </summary>
    public static void CSimpleStringT_Fork(ATL.CSimpleStringT* self, int nLength)
    {
        ATL.CStringData* pOldData = CSimpleStringT_GetData(self);
        int nOldLength = *(int*)((byte*)pOldData + 4);
        ATL.CStringData* pNewData = AtlStringMgrAllocate((ATL.IAtlStringMgr*)*(int*)pOldData, nLength);
        if (pNewData == null)
        {
            CSimpleStringT_ThrowMemoryException();
        }
        int nCharsToCopy = (nOldLength < nLength ? nOldLength : nLength) + 1;
        CSimpleStringT_CopyChars((ushort*)((byte*)pNewData + 16), (ushort*)((byte*)pOldData + 16), nCharsToCopy);
        *(int*)((byte*)pNewData + 4) = nOldLength;
        AtlStringDataRelease(pOldData);
        CSimpleStringT_Attach(self, pNewData);
    }

    /// <summary>
    /// CSimpleStringT::Reallocate: grows the unshared buffer in place through the manager. A size
    /// that is not larger than the allocation is refused with the memory exception, as ATL does.
    /// </summary>
    public static void CSimpleStringT_Reallocate(ATL.CSimpleStringT* self, int nLength)
    {
        ATL.CStringData* pOldData = CSimpleStringT_GetData(self);
        if (*(int*)((byte*)pOldData + 8) >= nLength || nLength <= 0)
        {
            CSimpleStringT_ThrowMemoryException();
            return;
        }
        ATL.CStringData* pNewData = AtlStringMgrReallocate(pOldData, nLength);
        if (pNewData == null)
        {
            CSimpleStringT_ThrowMemoryException();
        }
        CSimpleStringT_Attach(self, pNewData);
    }

    /// <summary>
    /// CSimpleStringT::CloneData: shares the header with one more reference, or, when it is locked,
    /// returns a new header holding a copy of the text.
    /// </summary>
    public static ATL.CStringData* CSimpleStringT_CloneData(ATL.CStringData* pData)
    {
        if (!CStringData_IsLocked(pData))
        {
            CStringData_AddRef(pData);
            return pData;
        }
        int nLength = *(int*)((byte*)pData + 4);
        ATL.CStringData* pNewData = AtlStringMgrAllocate((ATL.IAtlStringMgr*)*(int*)pData, nLength);
        if (pNewData == null)
        {
            CSimpleStringT_ThrowMemoryException();
        }
        *(int*)((byte*)pNewData + 4) = nLength;
        CSimpleStringT_CopyChars((ushort*)((byte*)pNewData + 16), (ushort*)((byte*)pData + 16), nLength + 1);
        return pNewData;
    }

    /// <summary>
    /// CSimpleStringT::AppendChar.
    /// </summary>
    public static void CSimpleStringT_AppendChar(ATL.CSimpleStringT* self, ushort ch)
    {
        int nOldLength = *(int*)((byte*)CSimpleStringT_GetData(self) + 4);
        int nNewLength = nOldLength + 1;
        ushort* pszBuffer = CSimpleStringT_GetBuffer(self, nNewLength);
        pszBuffer[nOldLength] = ch;
        AtlStringSetLength(self, nNewLength);
    }

    /// <summary>
    /// CSimpleStringT::Append(pszSrc, nLength). A source inside the string's own buffer is found
    /// again after the buffer has grown.
    /// </summary>
    public static void CSimpleStringT_Append(ATL.CSimpleStringT* self, ushort* pszSrc, int nLength)
    {
        long nOffset = pszSrc - (ushort*)*(int*)self;
        int nOldLength = *(int*)((byte*)CSimpleStringT_GetData(self) + 4);
        int nNewLength = nOldLength + nLength;
        ushort* pszBuffer = CSimpleStringT_GetBuffer(self, nNewLength);
        if ((ulong)nOffset <= (ulong)nOldLength)
        {
            pszSrc = pszBuffer + nOffset;
        }
        CSimpleStringT_CopyChars(pszBuffer + nOldLength, pszSrc, nLength);
        AtlStringSetLength(self, nNewLength);
    }

    /// <summary>
    /// CSimpleStringT::SetString(pszSrc, nLength). Length 0 empties the string: a locked buffer
    /// keeps its header, any other goes back to the nil string. A negative length throws
    /// E_INVALIDARG.
    /// </summary>
    public static void CSimpleStringT_SetString(ATL.CSimpleStringT* self, ushort* pszSrc, int nLength)
    {
        if (nLength == 0)
        {
            ATL.CStringData* pOldData = CSimpleStringT_GetData(self);
            if (*(int*)((byte*)pOldData + 4) == 0)
            {
                return;
            }
            if (CStringData_IsLocked(pOldData))
            {
                AtlStringSetLength(self, 0);
            }
            else
            {
                AtlStringDataRelease(pOldData);
                CSimpleStringT_Attach(self, AtlGetNilString());
            }
            return;
        }
        if (nLength < 0)
        {
            AtlThrow(-2147024809);
        }
        int nOldLength = *(int*)((byte*)CSimpleStringT_GetData(self) + 4);
        long nOffset = pszSrc - (ushort*)*(int*)self;
        ushort* pszBuffer = CSimpleStringT_GetBuffer(self, nLength);
        if ((ulong)nOffset <= (ulong)nOldLength)
        {
            CSimpleStringT_CopyChars(pszBuffer, pszBuffer + nOffset, nLength);
        }
        else
        {
            CSimpleStringT_CopyChars(pszBuffer, pszSrc, nLength);
        }
        AtlStringSetLength(self, nLength);
    }

    /// <summary>
    /// CSimpleStringT(pchSrc, nLength, pStringMgr): a new buffer from the manager holding a copy of
    /// nLength characters. A null manager throws E_FAIL.
    /// </summary>
    [SpecialName]
    public static ATL.CSimpleStringT* CSimpleStringT_Construct(ATL.CSimpleStringT* self, ushort* pchSrc, int nLength, ATL.IAtlStringMgr* pStringMgr)
    {
        if (pStringMgr == null)
        {
            AtlThrow(-2147467259);
        }
        ATL.CStringData* pData = AtlStringMgrAllocate(pStringMgr, nLength);
        if (pData == null)
        {
            CSimpleStringT_ThrowMemoryException();
        }
        CSimpleStringT_Attach(self, pData);
        AtlStringSetLength(self, nLength);
        CSimpleStringT_CopyChars((ushort*)*(int*)self, pchSrc, nLength);
        return self;
    }

    /// <summary>
    /// CStringT(pszSrc): starts as the default manager's nil string, then loads the string
    /// resource when pszSrc is a resource id (CStringT_CheckImplicitLoad) and otherwise copies the text (CSimpleStringT_SetString).
    /// </summary>
    [SpecialName]
    public static ATL.CStringT* CStringT_Construct(ATL.CStringT* self, ushort* pszSrc)
    {
        CSimpleStringT_Attach((ATL.CSimpleStringT*)self, AtlGetNilString());
        if (!CStringT_CheckImplicitLoad(self, pszSrc))
        {
            CSimpleStringT_SetString((ATL.CSimpleStringT*)self, pszSrc);
        }
        return self;
    }

    /// <summary>
    /// CStringT::LoadString(hInstance, nID): copies string nID of the module's string table into
    /// the string. Returns 1, or 0 with the string unchanged when the module lacks it.
    /// </summary>
    public static int CStringT_LoadString(ATL.CStringT* self, HINSTANCE__* hInstance, uint nID)
    {
        ATL.ATLSTRINGRESOURCEIMAGE* pImage = AtlGetStringResourceImage(hInstance, nID);
        if (pImage == null)
        {
            return 0;
        }
        ushort* achString = (ushort*)((byte*)pImage + 2);
        int nLength = ChTraitsCRT_GetBaseTypeLength(achString, *(ushort*)pImage);
        ushort* pszBuffer = CSimpleStringT_GetBuffer((ATL.CSimpleStringT*)self, nLength);
        CSimpleStringT_CopyChars(pszBuffer, achString, nLength);
        AtlStringSetLength((ATL.CSimpleStringT*)self, nLength);
        return 1;
    }

    /// <summary>
    /// AtlGetStringResourceImage(hInstance, hResource, id): in the loaded block of 16 strings, each
    /// a 16-bit length followed by that many characters, the entry id &amp; 15. Null when the block
    /// cannot be loaded or the entry is missing or empty.
    /// </summary>
    public static ATL.ATLSTRINGRESOURCEIMAGE* AtlGetStringResourceImage(HINSTANCE__* hInstance, HRSRC__* hResource, uint id)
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
    public static HINSTANCE__* AtlFindStringResourceInstance(uint nID, ushort wLanguage)
    {
        if (_AtlBaseModule != null)
        {
            HINSTANCE__* hInstance = CAtlBaseModule_GetModuleInstance(_AtlBaseModule);
            if (hInstance != null && AtlGetStringResourceImage(hInstance, nID, wLanguage) != null)
            {
                return hInstance;
            }
        }
        return null;
    }
}
