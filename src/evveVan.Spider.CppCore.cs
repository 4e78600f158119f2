/*
 * Static helpers that reach into native objects by fixed byte offsets. Wide strings keep a 16-byte
 * header just before their characters, with a reference count at header offset 12; writers must
 * unshare and grow that buffer before touching it. The other helpers classify HTTP status codes
 * and manage tri-state flags, growable int and pointer arrays, and a chained string hash table.
 * They also read and write XML option values and set up critical sections. The hash helpers depend
 * on StringHashTable_InitBuckets having set the bucket count at offset 20 before StringHashTable_GetBucketIndex is used. LogFunction_LogIfEnabled and IsLoggingOn both test the
 * same global logging state, debugLogger.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module
{
	/// <summary>
	/// Returns a writable character pointer with room for at least nMinBufferLength characters,
	/// sending the string through CSimpleStringT_PrepareWrite2 first when its buffer is shared or too small.
	/// </summary>
	public unsafe static ushort* CSimpleStringT_GetBuffer(ATL.CSimpleStringT* self, int nMinBufferLength)
	{
		ATL.CStringData* pStringData = (ATL.CStringData*)(*(int*)self - 16);
		// OR-ing the two differences is negative if either one is: a reference count above 1, or a
		// capacity below the request. Example: count 1, capacity 8, request 20 gives 0 | -12,
		// which is negative, so CSimpleStringT_PrepareWrite2 runs.
		if (((1 - *(int*)((byte*)pStringData + 12) | *(int*)((byte*)pStringData + 8) - nMinBufferLength) < 0))
		{
			CSimpleStringT_PrepareWrite2(self, nMinBufferLength);
		}
		return (ushort*)*(int*)self;
	}

	/// <summary>
	/// Same test as CSimpleStringT_GetBuffer, but for a target length rather than a minimum buffer size.
	/// </summary>
	public unsafe static ushort* CSimpleStringT_PrepareWrite(ATL.CSimpleStringT* self, int nLength)
	{
		ATL.CStringData* pStringData = (ATL.CStringData*)(*(int*)self - 16);
		if (((1 - *(int*)((byte*)pStringData + 12) | *(int*)((byte*)pStringData + 8) - nLength) < 0))
		{
			CSimpleStringT_PrepareWrite2(self, nLength);
		}
		return (ushort*)*(int*)self;
	}

	/// <summary>
	/// Makes the buffer private and large enough for nLength characters, copying through CSimpleStringT_Fork when
	/// it is shared and growing it in place through CSimpleStringT_Reallocate otherwise.
	/// </summary>
	public unsafe static void CSimpleStringT_PrepareWrite2(ATL.CSimpleStringT* self, int nLength)
	{
		ATL.CStringData* pStringData = (ATL.CStringData*)(*(int*)self - 16);
		int nGrowBy = *(int*)((byte*)pStringData + 4);
		// The header value at offset 4 acts as a floor, so the requested size never drops below
		// it.
		if (nGrowBy > nLength)
		{
			nLength = nGrowBy;
		}
		if (*(int*)((byte*)pStringData + 12) > 1)
		{
			CSimpleStringT_Fork(self, nLength);
		}
		else
		{
			int nOldLength = *(int*)((byte*)pStringData + 8);
			// Growth doubles capacities up to 1024 and adds 1024 above that, but never gives less
			// than the request. Examples: 100 growing to hold 150 becomes 200; 100 growing to hold
			// 500 becomes 500; 2000 becomes 3024.
			if (nOldLength < nLength)
			{
				int nNewLength = nOldLength;
				if (nNewLength > 1024)
				{
					nNewLength += 1024;
				}
				else
				{
					nNewLength <<= 1;
				}
				if (nNewLength < nLength)
				{
					nNewLength = nLength;
				}
				CSimpleStringT_Reallocate(self, nNewLength);
			}
		}
	}

	/// <summary>
	/// True when more than one owner holds the buffer, so it must not be written in place.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool CStringData_IsShared(ATL.CStringData* pStringData)
	{
		return *(int*)((byte*)pStringData + 12) > 1;
	}

	/// <summary>
	/// Passes a fixed error code to AtlThrow.
	/// </summary>
	public static void CSimpleStringT_ThrowMemoryException()
	{
		AtlThrow(-2147024882);
	}

	/// <summary>
	/// Copies nChars UTF-16 units, which is two bytes each; memmove keeps overlapping ranges
	/// correct.
	/// </summary>
	public unsafe static void CSimpleStringT_CopyChars(ushort* pchDest, ushort* pchSrc, int nChars)
	{
		uint nBytes = (uint)(nChars << 1);
		memmove(pchDest, pchSrc, nBytes);
	}

	/// <summary>
	/// Adds an owner to the shared buffer. The increment is atomic so that threads sharing the
	/// header do not lose counts.
	/// </summary>
	public unsafe static void CStringData_AddRef(ATL.CStringData* pStringData)
	{
		InterlockedIncrement((int*)((byte*)pStringData + 12));
	}

	/// <summary>
	/// Length in characters, with a null pointer counted as 0.
	/// </summary>
	public unsafe static int CSimpleStringT_StringLength(ushort* psz)
	{
		if (psz == null)
		{
			return 0;
		}
		return (int)wcslen(psz);
	}

	/// <summary>
	/// Copy-assignment that shares the source buffer. CSimpleStringT_CloneData receives the source header, and self is
	/// pointed at the characters 16 bytes past the header it returns.
	/// </summary>
	[SpecialName]
	public unsafe static ATL.CStringT* CStringT_Construct(ATL.CStringT* self, ATL.CStringT* strSrc)
	{
		ATL.CStringData* pData = CSimpleStringT_CloneData((ATL.CStringData*)(*(int*)strSrc - 16));
		*(int*)self = (int)((byte*)pData + 16);
		return self;
	}

	[SpecialName]
	public unsafe static ATL.CSimpleStringT* CSimpleStringT_Construct(ATL.CSimpleStringT* self, ATL.CSimpleStringT* strSrc)
	{
		ATL.CStringData* pData = (ATL.CStringData*)(*(int*)strSrc - 16);
		*(int*)self = (int)((byte*)CSimpleStringT_CloneData(pData) + 16);
		return self;
	}

	[SpecialName]
	public unsafe static ATL.CStringT* CStringT_Construct(ATL.CStringT* self, ushort* pch, int nLength, ATL.IAtlStringMgr* pStringMgr)
	{
		CSimpleStringT_Construct((ATL.CSimpleStringT*)self, pch, nLength, pStringMgr);
		return self;
	}

	/// <summary>
	/// CStringT_Append, CSimpleStringT_OperatorPlusAssign and CSimpleStringT_Append all measure a possibly null source (null counts as length 0) and hand it to
	/// the three-argument CSimpleStringT_Append with that length.
	/// </summary>
	public unsafe static ATL.CStringT* CStringT_Append(ATL.CStringT* self, ushort* pszSrc)
	{
		int nLength;
		if (pszSrc == null)
		{
			nLength = 0;
		}
		else
		{
			nLength = (int)wcslen(pszSrc);
		}
		CSimpleStringT_Append((ATL.CSimpleStringT*)self, pszSrc, nLength);
		return self;
	}

	public unsafe static ATL.CSimpleStringT* CSimpleStringT_OperatorPlusAssign(ATL.CSimpleStringT* self, ushort* pszSrc)
	{
		int nLength;
		if (pszSrc == null)
		{
			nLength = 0;
		}
		else
		{
			nLength = (int)wcslen(pszSrc);
		}
		CSimpleStringT_Append(self, pszSrc, nLength);
		return self;
	}

	public unsafe static void CSimpleStringT_Append(ATL.CSimpleStringT* self, ushort* pszSrc)
	{
		int nLength;
		if (pszSrc == null)
		{
			nLength = 0;
		}
		else
		{
			nLength = (int)wcslen(pszSrc);
		}
		CSimpleStringT_Append(self, pszSrc, nLength);
	}

	/// <summary>
	/// Returns 1 for codes 500 to 599 and for the extra code 88005, and 0 otherwise. Example: 503
	/// gives 1, 404 gives 0.
	/// </summary>
	public static int IsServerErrorCode(int er)
	{
		int result;
		if ((500 <= er) && (600 > er))
		{
			result = 1;
		}
		else
		{
			if (er == 88005)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Like IsServerErrorCode but limited to the 5xx range.
	/// </summary>
	public static int IsServerErrorStatus(int er)
	{
		int result;
		if ((500 <= er) && (600 > er))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Returns 1 for HTTP 401, 403 and 407 (the authentication and authorization refusals) and for
	/// the extra code 88003.
	/// </summary>
	public static int IsAccessDeniedCode(int er)
	{
		int result;
		switch (er)
		{
		case 401:
		case 403:
		case 407:
		case 88003:
			result = 1;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Same as IsAccessDeniedCode without the extra code.
	/// </summary>
	public static int IsAccessDeniedStatus(int er)
	{
		int result;
		switch (er)
		{
		case 401:
		case 403:
		case 407:
			result = 1;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Copies all seven bytes of the date: one short, then five single bytes.
	/// </summary>
	public unsafe static dtsFileDate* FileDate_Assign(dtsFileDate* self, dtsFileDate* other)
	{
		*(short*)((byte*)self + 0) = *(short*)((byte*)other + 0);
		*((byte*)self + 2) = *((byte*)other + 2);
		*((byte*)self + 3) = *((byte*)other + 3);
		*((byte*)self + 4) = *((byte*)other + 4);
		*((byte*)self + 5) = *((byte*)other + 5);
		*((byte*)self + 6) = *((byte*)other + 6);
		return self;
	}

	/// <summary>
	/// DFileDate_Construct, FileDate_Construct and FileDate_Clear zero the same seven-byte layout.
	/// </summary>
	[SpecialName]
	public unsafe static DFileDate* DFileDate_Construct(DFileDate* self)
	{
		*(short*)((byte*)self + 0) = 0;
		*((byte*)self + 2) = 0;
		*((byte*)self + 3) = 0;
		*((byte*)self + 4) = 0;
		*((byte*)self + 5) = 0;
		*((byte*)self + 6) = 0;
		return self;
	}

	[SpecialName]
	public unsafe static dtsFileDate* FileDate_Construct(dtsFileDate* self)
	{
		*(short*)((byte*)self + 0) = 0;
		*((byte*)self + 2) = 0;
		*((byte*)self + 3) = 0;
		*((byte*)self + 4) = 0;
		*((byte*)self + 5) = 0;
		*((byte*)self + 6) = 0;
		return self;
	}

	public unsafe static void FileDate_Clear(dtsFileDate* self)
	{
		*(short*)((byte*)self + 0) = 0;
		*((byte*)self + 2) = 0;
		*((byte*)self + 3) = 0;
		*((byte*)self + 4) = 0;
		*((byte*)self + 5) = 0;
		*((byte*)self + 6) = 0;
	}

	[SpecialName]
	public unsafe static CSFilename* SFilename_Construct(CSFilename* self, ushort* s)
	{
		CStringT_Construct((ATL.CStringT*)self, s);
		return self;
	}

	/// <summary>
	/// Runs SFilename_EnsureTrailingSlash first unless s starts with '/' or '\\', then appends s. s must not be null, because
	/// its first character is read.
	/// </summary>
	public unsafe static void SFilename_AppendPathPart(CSFilename* self, ushort* s)
	{
		ushort wc = *s;
		switch (wc)
		{
		case 47:
		case 92:
			break;
		default:
			SFilename_EnsureTrailingSlash(self);
			break;
		}
		int nLength = (int)wcslen(s);
		CSimpleStringT_Append((ATL.CSimpleStringT*)self, s, nLength);
	}

	public unsafe static ATL.CStringT* CStringT_Append(ATL.CStringT* self, ushort ch)
	{
		CSimpleStringT_AppendChar((ATL.CSimpleStringT*)self, ch);
		return self;
	}

	public unsafe static ATL.CSimpleStringT* CSimpleStringT_OperatorPlusAssign(ATL.CSimpleStringT* self, ushort ch)
	{
		CSimpleStringT_AppendChar(self, ch);
		return self;
	}

	/// <summary>
	/// Treats pv as a resource id when its upper 16 bits are zero. It returns true for any such id,
	/// even when no module holds it and nothing is loaded. Null and real pointers return false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool CStringT_CheckImplicitLoad(ATL.CStringT* self, void* pv)
	{
		bool result = false;
		if (pv != null)
		{
			if (((uint)pv & 4294901760u) == 0)
			{
				uint nID = (ushort)(uint)pv;
				HINSTANCE__* hInstance = AtlFindStringResourceInstance(nID, 0);
				if (hInstance != null)
				{
					CStringT_LoadString(self, hInstance, nID);
				}
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns 0 when AtlFindStringResourceInstance finds no module for nID, and otherwise the result of loading from that
	/// module.
	/// </summary>
	public unsafe static int CStringT_LoadString(ATL.CStringT* self, uint nID)
	{
		HINSTANCE__* hInstance = AtlFindStringResourceInstance(nID, 0);
		int result;
		if (hInstance == null)
		{
			result = 0;
		}
		else
		{
			result = CStringT_LoadString(self, hInstance, nID);
		}
		return result;
	}

	public unsafe static HINSTANCE__* StrTraitATL_FindStringResourceInstance(uint nID)
	{
		return AtlFindStringResourceInstance(nID, 0);
	}

	/// <summary>
	/// String resources are stored in blocks of 16, so the block name is (id &gt;&gt; 4) + 1.
	/// Example: id 37 is found in block 3.
	/// </summary>
	public unsafe static ATL.ATLSTRINGRESOURCEIMAGE* AtlGetStringResourceImage(HINSTANCE__* hInstance, uint id, ushort wLanguage)
	{
		HRSRC__* hResource = FindResourceExW(hInstance, 6u, (ushort)((id >> 4) + 1), wLanguage);
		ATL.ATLSTRINGRESOURCEIMAGE* result;
		if (hResource == null)
		{
			result = null;
		}
		else
		{
			result = AtlGetStringResourceImage(hInstance, hResource, id);
		}
		return result;
	}

	/// <summary>
	/// Same lookup without a language. FindResourceW takes the name before the type, the reverse of
	/// FindResourceExW.
	/// </summary>
	public unsafe static ATL.ATLSTRINGRESOURCEIMAGE* AtlGetStringResourceImage(HINSTANCE__* hInstance, uint id)
	{
		HRSRC__* Resource = FindResourceW(hInstance, (ushort)((id >> 4) + 1), 6u);
		ATL.ATLSTRINGRESOURCEIMAGE* result;
		if (Resource == null)
		{
			result = null;
		}
		else
		{
			result = AtlGetStringResourceImage(hInstance, Resource, id);
		}
		return result;
	}

	public unsafe static int ChTraitsCRT_GetBaseTypeLength(ushort* pszSrc, int nLength)
	{
		return nLength;
	}

	public static uint AtlGetConversionACP()
	{
		return 3u;
	}

	/// <summary>
	/// Forwards to InterlockedExchange on the same slot and returns the value it held before.
	/// </summary>
	public unsafe static void* InterlockedExchangePointer(void** pp, void* pNew)
	{
		return InterlockedExchange((int*)pp, pNew);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool strIsBlank(ushort* p)
	{
		if (p != null)
		{
			ushort c = *p;
			if (c != 0)
			{
				// A first character above 32 cannot be whitespace, so the loop is skipped.
				if (c <= 32u)
				{
					while (true)
					{
						if (c > 32u)
						{
							return false;
						}
						bool isSpace = (c == 32) || ((9u <= c) && (c <= 13u));
						if (!isSpace)
						{
							return false;
						}
						p += 1;
						c = *p;
						if (c == 0)
						{
							return true;
						}
					}
				}
				return false;
			}
		}
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool _IsSpace(ushort c)
	{
		bool result;
		if (c <= 32u)
		{
			int isSpace;
			if (c == 32)
			{
				isSpace = 1;
			}
			else if ((9u <= c) && (c <= 13u))
			{
				isSpace = 1;
			}
			else
			{
				isSpace = 0;
			}
			result = (isSpace != 0);
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Returns the number of characters the formatted text needs, without the terminator, so a
	/// buffer can be sized before ChTraitsCRT_Format writes into it.
	/// </summary>
	public unsafe static int ChTraitsCRT_GetFormattedLength(ushort* pszFormat, sbyte* args)
	{
		return _vscwprintf(pszFormat, args);
	}

	public unsafe static int ChTraitsCRT_Format(ushort* pszBuffer, ushort* pszFormat, sbyte* args)
	{
		return vswprintf(pszBuffer, pszFormat, args);
	}

	public unsafe static void AbortChecker_Abort(CAbortChecker* self)
	{
		*(int*)((byte*)self + 12) = 1;
	}

	public unsafe static void Spider_SetErrorInfo(HttpReader.CSpider* self, dtsErrorInfo* p)
	{
		*(int*)((byte*)self + 1424) = (int)p;
	}

	/// <summary>
	/// Looks for '#'. When one is found, its index is passed to DString_Truncate so the text from there can be
	/// cut. Example: "a/b#c" gives index 3.
	/// </summary>
	public unsafe static void DUrl_RemoveAnchor(DUrl* self)
	{
		int anchorPos = DString_Find((DString*)self, 35);
		if (anchorPos > -1)
		{
			DString_Truncate((DString*)self, anchorPos);
		}
	}

	public unsafe static ushort* DWString_GetText(DWString* self)
	{
		return (ushort*)*(int*)self;
	}

	/// <summary>
	/// DFlag holds two ints: offset 0 records whether a value was set, and offset 4 holds that
	/// value. This returns 1 only for a flag that was set to false; an unset flag returns 0.
	/// </summary>
	public unsafe static int DFlag_IsFalse(DFlag* self)
	{
		int result;
		if ((*(int*)self != 0) && (*(int*)((byte*)self + 4) == 0))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Marks the flag as set and stores whether v is nonzero, then returns v unchanged.
	/// </summary>
	public unsafe static int DFlag_Set(DFlag* self, int v)
	{
		if (v != 0)
		{
			*(int*)self = 1;
			*(int*)((byte*)self + 4) = 1;
		}
		else
		{
			*(int*)self = 1;
			*(int*)((byte*)self + 4) = 0;
		}
		return v;
	}

	public unsafe static int DFlag_SetTrue(DFlag* self)
	{
		*(int*)self = 1;
		*(int*)((byte*)self + 4) = 1;
		return 1;
	}

	public unsafe static int DFlag_SetFalse(DFlag* self)
	{
		*(int*)self = 1;
		*(int*)((byte*)self + 4) = 0;
		return 0;
	}

	/// <summary>
	/// Reports only whether a value was set, not what the value is.
	/// </summary>
	public unsafe static int DFlag_IsSet(DFlag* self)
	{
		return *(int*)self;
	}

	public unsafe static sbyte* DUrl_GetText(DUrl* self)
	{
		return (sbyte*)*(int*)((byte*)self + 12);
	}

	public unsafe static int UrlIterator_GetIntAt52(CUrlIterator* self)
	{
		return *(int*)((byte*)self + 52);
	}

	/// <summary>
	/// DFlag_Construct and DFlag_Reset return the flag to the unset state.
	/// </summary>
	[SpecialName]
	public unsafe static DFlag* DFlag_Construct(DFlag* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		return self;
	}

	public unsafe static void DFlag_Reset(DFlag* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
	}

	public unsafe static int DFilename_IsUrl(DFilename* self)
	{
		return DFilename_IsUrl((sbyte*)*(int*)((byte*)self + 12));
	}

	/// <summary>
	/// Replaces every byte equal to from with to, across the stored length at offset 4. Embedded
	/// zeros inside that length are included. Example: "a\0b" with from 0 and to ',' becomes "a,b".
	/// </summary>
	public unsafe static void DString_Replace(DString* self, sbyte from, sbyte to)
	{
		sbyte* ptr = (sbyte*)*(int*)((byte*)self + 12);
		int stop = (int)ptr + *(int*)((byte*)self + 4);
		sbyte* p;
		if (from == 0)
		{
			p = ptr;
			if ((uint)p < (uint)stop)
			{
				do
				{
					if (*p == 0)
					{
						*p = to;
					}
					p = (sbyte*)((byte*)p + 1);
				} while ((uint)p < (uint)stop);
			}
		}
		else
		{
			p = ptr;
			if ((uint)p < (uint)stop)
			{
				do
				{
					if (*p == from)
					{
						*p = to;
					}
					p = (sbyte*)((byte*)p + 1);
				} while ((uint)p < (uint)stop);
			}
		}
	}

	/// <summary>
	/// Bounds-checked element pointer. An index outside 0 up to the count at offset 4 gives the
	/// first element instead. Example: count 3 and i = 5 returns element 0.
	/// </summary>
	public unsafe static int* IntArray_Get(CIntArray* self, int i)
	{
		int* result;
		if ((i >= 0) && (i < *(int*)((byte*)self + 4)))
		{
			result = (int*)(*(int*)((byte*)self + 8) + i * 4);
		}
		else
		{
			result = (int*)*(int*)((byte*)self + 8);
		}
		return result;
	}

	public unsafe static void WebFilter_SetIgnoreRobots(HttpReader.CWebFilter* self, int v)
	{
		*(int*)((byte*)self + 644) = v;
	}

	public unsafe static void WebFilter_SetReader(HttpReader.CWebFilter* self, HttpReader.CHttpReader* pReader)
	{
		*(int*)((byte*)self + 352) = (int)pReader;
	}

	public unsafe static void WebFilter_AddServerFilters(HttpReader.CWebFilter* self, DStringSet* s)
	{
		FilenameFilter_AddIncludeSet((CFilenameFilter*)((byte*)self + 500), s);
	}

	public unsafe static void WebFilter_AddExcludeFilters(HttpReader.CWebFilter* self, DStringSet* f)
	{
		FilenameFilter_AddExcludeSet((CFilenameFilter*)((byte*)self + 356), f);
	}

	public unsafe static void WebFilter_AddIncludeFilters(HttpReader.CWebFilter* self, DStringSet* f)
	{
		FilenameFilter_AddIncludeSet((CFilenameFilter*)((byte*)self + 356), f);
	}

	/// <summary>
	/// Clears the list at offset 188 and both filename filters.
	/// </summary>
	public unsafe static void WebFilter_Clear(HttpReader.CWebFilter* self)
	{
		FilenameFilterArray_RemoveAll((CFilenameFilterArray*)((byte*)self + 188));
		FilenameFilter_Clear((CFilenameFilter*)((byte*)self + 356));
		FilenameFilter_Clear((CFilenameFilter*)((byte*)self + 500));
	}

	/// <summary>
	/// A filter holds three 40-byte string sets, and each one is cleared.
	/// </summary>
	public unsafe static void FilenameFilter_Clear(CFilenameFilter* self)
	{
		DStringSet_Clear((DStringSet*)self);
		DStringSet_Clear((DStringSet*)((byte*)self + 40));
		DStringSet_Clear((DStringSet*)((byte*)self + 80));
	}

	/// <summary>
	/// Resets the field at offset 212 to -1, empties the list, then clears its hash table at offset
	/// 24.
	/// </summary>
	public unsafe static void CrawlList_Clear(HttpReader.CCrawlList* self)
	{
		*(int*)((byte*)self + 212) = -1;
		IntArray_RemoveAll((CIntArray*)self);
		StringHashTable_Clear((CStringHashTable*)((byte*)self + 24));
	}

	/// <summary>
	/// Empties both node arrays at 28 and 72, shrinking them only when their byte at offset 40 is
	/// set. The setting at offset 28 of the allocator at 116 is saved before MemAllocator_FreeAll and written back
	/// before MemAllocator_AddBlock, so the reset keeps it.
	/// </summary>
	public unsafe static void StringHashTable_Clear(CStringHashTable* self)
	{
		CStringHashTable* p28 = (CStringHashTable*)((byte*)self + 28);
		*(int*)((byte*)p28 + 12) = 0;
		if (*((byte*)p28 + 40) != 0)
		{
			ChunkedHashNodePtrArray_ShrinkTo((CChunkedHashNodePtrArray*)p28, 0);
		}
		CStringHashTable* p72 = (CStringHashTable*)((byte*)self + 72);
		*(int*)((byte*)p72 + 12) = 0;
		if (*((byte*)p72 + 40) != 0)
		{
			ChunkedHashNodePtrArray_ShrinkTo((CChunkedHashNodePtrArray*)p72, 0);
		}
		CStringHashTable* p116 = (CStringHashTable*)((byte*)self + 116);
		uint hashTableSize = *(uint*)((byte*)p116 + 28);
		MemAllocator_FreeAll((CMemAllocator*)p116);
		*(int*)((byte*)p116 + 28) = (int)hashTableSize;
		MemAllocator_AddBlock((CMemAllocator*)p116);
	}

	public unsafe static void ChunkedHashNodePtrArray_Clear(CChunkedHashNodePtrArray* self)
	{
		*(int*)((byte*)self + 12) = 0;
		if (*((byte*)self + 40) != 0)
		{
			ChunkedHashNodePtrArray_ShrinkTo(self, 0);
		}
	}

	public unsafe static void ChunkedHashNodePtrArray_Destroy(CChunkedHashNodePtrArray* self)
	{
		ChunkedHashNodePtrArray_ShrinkTo(self, 0);
	}

	public unsafe static void MemAllocator_Reset(CMemAllocator* self)
	{
		uint hashTableSize = *(uint*)((byte*)self + 28);
		MemAllocator_FreeAll(self);
		*(int*)((byte*)self + 28) = (int)hashTableSize;
		MemAllocator_AddBlock(self);
	}

	public unsafe static void MemAllocator_ResetWithBlockSize(CMemAllocator* self, uint v)
	{
		MemAllocator_FreeAll(self);
		*(int*)((byte*)self + 28) = (int)v;
		MemAllocator_AddBlock(self);
	}

	public unsafe static int ConstCharPtrArray_GetCount(CConstCharPtrArray* self)
	{
		return *(int*)((byte*)self + 4);
	}

	/// <summary>
	/// Same bounds rule as IntArray_Get, for a pointer array.
	/// </summary>
	public unsafe static sbyte** ConstCharPtrArray_Get(CConstCharPtrArray* self, int i)
	{
		sbyte** result;
		if ((i >= 0) && (i < *(int*)((byte*)self + 4)))
		{
			result = (sbyte**)(*(int*)((byte*)self + 8) + i * 4);
		}
		else
		{
			result = (sbyte**)*(int*)((byte*)self + 8);
		}
		return result;
	}

	/// <summary>
	/// Write access that grows the array. Capacity at offset 0 is raised with ConstCharPtrArray_Grow, and the count is
	/// extended to i + 1. Example: capacity 4, count 2 and i = 6 lead to ConstCharPtrArray_Grow(7) and a count of 7.
	/// </summary>
	public unsafe static sbyte** ConstCharPtrArray_At(CConstCharPtrArray* self, int i)
	{
		if (i >= *(int*)self)
		{
			ConstCharPtrArray_Grow(self, i + 1);
		}
		if (i >= *(int*)((byte*)self + 4))
		{
			*(int*)((byte*)self + 4) = i + 1;
		}
		return (sbyte**)(*(int*)((byte*)self + 8) + i * 4);
	}

	public unsafe static void HttpReader_SetIntAt616(HttpReader.CHttpReader* self, int v)
	{
		*(int*)((byte*)self + 616) = v;
	}

	public unsafe static DString256* DString256_Assign(DString256* self, sbyte* s)
	{
		DString_Assign((DString*)self, s);
		return self;
	}

	/// <summary>
	/// Logs the two ints at offsets 0 and 16 through DLogger_LogNameAndValue only when debugLogger exists and its byte at
	/// offset 578 is nonzero.
	/// </summary>
	public unsafe static void LogFunction_LogIfEnabled(CLogFunction* self)
	{
		int isLogging;
		if (debugLogger != null && *((byte*)debugLogger + 578) != 0)
		{
			isLogging = 1;
		}
		else
		{
			isLogging = 0;
		}
		if ((byte)isLogging != 0)
		{
			DLogger_LogNameAndValue(debugLogger, *(int*)self, *(int*)((byte*)self + 16));
		}
	}

	public unsafe static void HttpReader_SetConnectSpec(HttpReader.CHttpReader* self, HttpReader.CHttpConnectSpec* spec)
	{
		HttpConnectSpec_CopyFrom((HttpReader.CHttpConnectSpec*)((byte*)self + 440), spec);
	}

	/// <summary>
	/// Releases the data block, if there is one, and zeroes the pointer, capacity and count, so a
	/// second call does nothing more.
	/// </summary>
	public unsafe static void IntArray_FreeAndReset(CIntArray* self)
	{
		uint data = *(uint*)((byte*)self + 8);
		if (data != 0)
		{
			free((void*)data);
			*(int*)((byte*)self + 8) = 0;
		}
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
	}

	/// <summary>
	/// Zeroes the fields at 0, 4, 8, 16 and 20, then reserves at least one slot. A size of 0 or
	/// less becomes 1.
	/// </summary>
	[SpecialName]
	public unsafe static CIntArray* IntArray_Construct(CIntArray* self, int aSize)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 0;
		if (aSize < 1)
		{
			aSize = 1;
		}
		IntArray_Grow(self, aSize);
		return self;
	}

	public unsafe static int UrlIterator_GetIntAt48(CUrlIterator* self)
	{
		return *(int*)((byte*)self + 48);
	}

	/// <summary>
	/// Looks up node iItem in the array at offset 72 and returns its int at offset 8. A negative
	/// index or a missing node gives 0.
	/// </summary>
	public unsafe static int StringHashTable_GetItemValue(CStringHashTable* self, int iItem)
	{
		int result;
		if (iItem < 0)
		{
			result = 0;
		}
		else
		{
			CStringHashTable.HashNode* node = (CStringHashTable.HashNode*)*(int*)ChunkedHashNodePtrArray_SlotAddress((CChunkedHashNodePtrArray*)((byte*)self + 72), iItem);
			if (node != null)
			{
				result = *(int*)((byte*)node + 8);
			}
			else
			{
				result = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Writes the bytes of s without its terminator. A null s writes nothing.
	/// </summary>
	public unsafe static void Writer_Write(CWriter* self, sbyte* s)
	{
		int nBytes;
		if (s != null)
		{
			nBytes = (int)strlen(s);
		}
		else
		{
			nBytes = 0;
		}
		Writer_Write(self, s, nBytes);
	}

	public unsafe static int sstrlen(sbyte* s)
	{
		int result;
		if (s != null)
		{
			result = (int)strlen(s);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Uses the hash table's current item count, at offset 84, as the third argument to StringHashTable_SetValue.
	/// </summary>
	public unsafe static void StringHashTable_AddIndexed(CStringHashTable* self, sbyte* s)
	{
		StringHashTable_SetValue(self, s, *(int*)((byte*)self + 84));
	}

	public unsafe static sbyte* DUtf8StringFromUiString_GetText(DUtf8StringFromUiString* self)
	{
		return (sbyte*)*(int*)((byte*)self + 12);
	}

	[SpecialName]
	public unsafe static CFileException* FileException_Construct(CFileException* self)
	{
		DString_ConstructWithCapacity((DString*)self, 1023);
		return self;
	}

	public unsafe static CSFilename* SFilename_Assign(CSFilename* self, ushort* s)
	{
		int nLength;
		if (s == null)
		{
			nLength = 0;
		}
		else
		{
			nLength = (int)wcslen(s);
		}
		CSimpleStringT_SetString((ATL.CSimpleStringT*)self, s, nLength);
		return self;
	}

	/// <summary>
	/// Returns the string at offset 4 of node iItem, or null, under the same rules as StringHashTable_GetItemValue.
	/// </summary>
	public unsafe static sbyte* StringHashTable_GetItemText(CStringHashTable* self, int iItem)
	{
		sbyte* result;
		if (iItem < 0)
		{
			result = null;
		}
		else
		{
			CStringHashTable.HashNode* pHN = (CStringHashTable.HashNode*)*(int*)ChunkedHashNodePtrArray_SlotAddress((CChunkedHashNodePtrArray*)((byte*)self + 72), iItem);
			if (pHN != null)
			{
				result = (sbyte*)*(int*)((byte*)pHN + 4);
			}
			else
			{
				result = null;
			}
		}
		return result;
	}

	public unsafe static int StringHashTable_GetCount(CStringHashTable* self)
	{
		return *(int*)((byte*)self + 84);
	}

	public unsafe static int ChunkedHashNodePtrArray_GetCount(CChunkedHashNodePtrArray* self)
	{
		return *(int*)((byte*)self + 12);
	}

	public unsafe static int DString_GetLength(DString* self)
	{
		return *(int*)((byte*)self + 4);
	}

	public unsafe static DString* DString_Append(DString* self, sbyte c)
	{
		DString_AppendChar(self, c);
		return self;
	}

	public unsafe static ATL.CStringT* CStringT_Assign(ATL.CStringT* self, ushort* pszSrc)
	{
		int nLength;
		if (pszSrc == null)
		{
			nLength = 0;
		}
		else
		{
			nLength = (int)wcslen(pszSrc);
		}
		CSimpleStringT_SetString((ATL.CSimpleStringT*)self, pszSrc, nLength);
		return self;
	}

	public unsafe static ATL.CSimpleStringT* CSimpleStringT_Assign(ATL.CSimpleStringT* self, ushort* pszSrc)
	{
		int nLength;
		if (pszSrc == null)
		{
			nLength = 0;
		}
		else
		{
			nLength = (int)wcslen(pszSrc);
		}
		CSimpleStringT_SetString(self, pszSrc, nLength);
		return self;
	}

	public unsafe static void CSimpleStringT_SetString(ATL.CSimpleStringT* self, ushort* pszSrc)
	{
		int nLength;
		if (pszSrc == null)
		{
			nLength = 0;
		}
		else
		{
			nLength = (int)wcslen(pszSrc);
		}
		CSimpleStringT_SetString(self, pszSrc, nLength);
	}

	public unsafe static void DString_ToLower(DString* self)
	{
		Ascii_strlwr((sbyte*)*(int*)((byte*)self + 12));
	}

	/// <summary>
	/// Lowercases A to Z in place and leaves every other byte unchanged, including non-ASCII bytes.
	/// </summary>
	public unsafe static void Ascii_strlwr(sbyte* s)
	{
		sbyte c = *s;
		sbyte ch;
		if (c != 0)
		{
			do
			{
				if (c >= 65 && c <= 90)
				{
					ch = (sbyte)(c + 32);
				}
				else
				{
					ch = c;
				}
				*s = ch;
				s = (sbyte*)((byte*)s + 1);
				c = *s;
			}
			while (c != 0);
		}
	}

	public static sbyte AsciiToLower(sbyte ch)
	{
		sbyte result;
		if (ch >= 65 && ch <= 90)
		{
			result = (sbyte)(ch + 32);
		}
		else
		{
			result = ch;
		}
		return result;
	}

	/// <summary>
	/// Bucket index: the hash of s modulo the bucket count at offset 20, which StringHashTable_InitBuckets must have set.
	/// </summary>
	public unsafe static int StringHashTable_GetBucketIndex(CStringHashTable* self, sbyte* s)
	{
		return (int)(ElfHash((byte*)s) % *(uint*)((byte*)self + 20));
	}

	/// <summary>
	/// Shifts each byte in four bits. Whenever the top four bits fill, they are XOR-ed back in 24
	/// bits lower and then cleared, so the result stays under 2^28. Example: "ab" gives 97, then
	/// 97*16 + 98 = 1650.
	/// </summary>
	public unsafe static uint ElfHash(byte* name)
	{
		uint h = 0u;
		byte c = *name;
		if (c != 0)
		{
			do
			{
				h = h * 16 + c;
				name = name + 1;
				uint g = h & 4026531840u;
				if (g != 0)
					h ^= g >> 24;
				h &= ~g;
				c = *name;
			}
			while (c != 0);
		}
		return h;
	}

	/// <summary>
	/// Walks the chain through the next pointer at offset 12 and returns the first node whose key
	/// at offset 0 matches s exactly, or null.
	/// </summary>
	public unsafe static CStringHashTable.HashNode* StringHashTable_FindInChain(CStringHashTable* self, CStringHashTable.HashNode* n, sbyte* s)
	{
		while (n != null)
		{
			if (strcmp((sbyte*)*(int*)n, s) == 0)
			{
				return n;
			}
			n = (CStringHashTable.HashNode*)*(int*)((byte*)n + 12);
		}
		return null;
	}

	/// <summary>
	/// Copies s into allocator memory with room for the terminator. A null s or a failed allocation
	/// returns null, and an empty s gets a one-byte buffer.
	/// </summary>
	public unsafe static sbyte* MemAllocator_CopyString(CMemAllocator* self, sbyte* s)
	{
		sbyte* result;
		if (s == null)
		{
			result = null;
		}
		else
		{
			void* newPtr;
			int length = (int)strlen(s);
			newPtr = MemAllocator_Allocate(self, (uint)(length + 1));
			if (newPtr != null)
			{
				if (length != 0)
				{
					memmove(newPtr, s, (uint)length);
				}
				*(sbyte*)((byte*)newPtr + length) = 0;
			}
			result = (sbyte*)newPtr;
		}
		return result;
	}

	/// <summary>
	/// Slot pointer for index i. Inside the count, the first slots (below the value at offset 8)
	/// are reached straight from the base pointer and later ones through ChunkedHashNodePtrArray_SlotAddress. Outside the count,
	/// the array grows to i + 1.
	/// </summary>
	public unsafe static CStringHashTable.HashNode** ChunkedHashNodePtrArray_At(CChunkedHashNodePtrArray* self, int i)
	{
		bool inRange;
		if ((i >= 0) && (i < *(int*)((byte*)self + 12)))
		{
			inRange = true;
		}
		else
		{
			inRange = false;
		}
		CStringHashTable.HashNode** result;
		if (inRange)
		{
			if (i < *(int*)((byte*)self + 8))
				result = (CStringHashTable.HashNode**)(*(int*)self + i * 4);
			else
				result = ChunkedHashNodePtrArray_SlotAddress(self, i);
		}
		else
		{
			if (i >= *(int*)((byte*)self + 4))
				ChunkedHashNodePtrArray_Reserve(self, i + 1);
			if (i >= *(int*)((byte*)self + 12))
				*(int*)((byte*)self + 12) = i + 1;
			result = ChunkedHashNodePtrArray_SlotAddress(self, i);
		}
		return result;
	}

	/// <summary>
	/// Appends *v and returns its new index, or -1 if growth fails. Example: with count 5, the node
	/// is stored at index 5 and 5 is returned.
	/// </summary>
	public unsafe static int ChunkedHashNodePtrArray_Append(CChunkedHashNodePtrArray* self, CStringHashTable.HashNode** v)
	{
		int result;
		if (ChunkedHashNodePtrArray_Reserve(self, *(int*)((byte*)self + 12) + 1))
		{
			*(int*)((byte*)self + 12) += 1;
			int num = *(int*)((byte*)self + 12);
			*(int*)ChunkedHashNodePtrArray_SlotAddress(self, num - 1) = *(int*)v;
			result = *(int*)((byte*)self + 12) - 1;
		}
		else
		{
			result = -1;
		}
		return result;
	}

	/// <summary>
	/// Opens the file in the stream at offset 216, returning -1 if that fails. Otherwise it
	/// attaches the stream's reader to this buffer and returns 0.
	/// </summary>
	public unsafe static int InputFileBuffer_Open(CInputFileBuffer* self, sbyte* filename)
	{
		int result = FileInputStream_Open((CFileInputStream*)((byte*)self + 216), filename);
		int status;
		if (result == -1)
			status = -1;
		else
		{
			InputStreamBuffer_SetStream((CInputStreamBuffer*)self, InputStreamReader_GetStream((dtsInputStreamReader*)((byte*)self + 216)), 0);
			status = 0;
		}
		return status;
	}

	public unsafe static ushort* CSimpleStringT_OperatorPCXSTR(ATL.CSimpleStringT* self)
	{
		return (ushort*)*(int*)self;
	}

	public unsafe static int Reader_IsOpen(CReader* self)
	{
		return 1;
	}

	public unsafe static uint Reader_GetLength(CReader* self)
	{
		return *(uint*)((byte*)self + 20);
	}

	/// <summary>
	/// Position: the uint at offset 16 plus the 64-bit base at offset 40. Example: 100 + 4096 =
	/// 4196.
	/// </summary>
	public unsafe static long InputStreamBuffer_Tell(CInputStreamBuffer* self)
	{
		return *(uint*)((byte*)self + 16) + *(long*)((byte*)self + 40);
	}

	public unsafe static int InputStreamBuffer_GetProgress(CInputStreamBuffer* self)
	{
		return InputStreamReader_GetProgress((dtsInputStreamReader*)((byte*)self + 52), 1000u);
	}

	public unsafe static int WriterToFile_IsOpen(CWriterToFile* self)
	{
		return IsOpen((DFile*)((byte*)self + 32));
	}

	public unsafe static int Writer_IsOpen(CWriter* self)
	{
		return 1;
	}

	public unsafe static void Writer_Close(CWriter* self)
	{
		Writer_Flush(self);
	}

	public unsafe static void StringHashTable_SetIntAt24(CStringHashTable* self, int v)
	{
		*(int*)((byte*)self + 24) = v;
	}

	/// <summary>
	/// Same release as IntArray_FreeAndReset, for the pointer array.
	/// </summary>
	public unsafe static void ConstCharPtrArray_FreeAndReset(CConstCharPtrArray* self)
	{
		uint data = *(uint*)((byte*)self + 8);
		if (data != 0)
		{
			free((void*)data);
			*(int*)((byte*)self + 8) = 0;
		}
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
	}

	/// <summary>
	/// Pointer-array form of IntArray_Construct, reserving through ConstCharPtrArray_Grow.
	/// </summary>
	[SpecialName]
	public unsafe static CConstCharPtrArray* ConstCharPtrArray_Construct(CConstCharPtrArray* self, int aSize)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 0;
		if (aSize < 1)
		{
			aSize = 1;
		}
		ConstCharPtrArray_Grow(self, aSize);
		return self;
	}

	/// <summary>
	/// Sets up the table with a fixed default bucket count.
	/// </summary>
	public unsafe static void StringHashTable_InitDefaultBuckets(CStringHashTable* self)
	{
		StringHashTable_InitBuckets(self, 256019);
	}

	/// <summary>
	/// Stores the bucket count and empties both node arrays with their offset-40 flag set. Writing
	/// null at index nItems then grows the bucket array to nItems + 1 slots.
	/// </summary>
	public unsafe static void StringHashTable_InitBuckets(CStringHashTable* self, int nItems)
	{
		*(int*)((byte*)self + 20) = nItems;
		CStringHashTable* hashTable = (CStringHashTable*)((byte*)self + 28);
		*((byte*)hashTable + 40) = 1;
		*(int*)((byte*)hashTable + 12) = 0;
		ChunkedHashNodePtrArray_ShrinkTo((CChunkedHashNodePtrArray*)hashTable, 0);
		CStringHashTable* exists = (CStringHashTable*)((byte*)self + 72);
		*((byte*)exists + 40) = 1;
		*(int*)((byte*)exists + 12) = 0;
		ChunkedHashNodePtrArray_ShrinkTo((CChunkedHashNodePtrArray*)exists, 0);
		*(int*)ChunkedHashNodePtrArray_At((CChunkedHashNodePtrArray*)hashTable, nItems) = 0;
	}

	/// <summary>
	/// Sets the flag at offset 40 and empties the array, calling ChunkedHashNodePtrArray_ShrinkTo as well when the flag is true.
	/// </summary>
	public unsafe static void ChunkedHashNodePtrArray_SetFreeOnClearAndClear(CChunkedHashNodePtrArray* self, [MarshalAs(UnmanagedType.U1)] bool v)
	{
		*(bool*)((byte*)self + 40) = v;
		*(int*)((byte*)self + 12) = 0;
		if (v)
		{
			ChunkedHashNodePtrArray_ShrinkTo(self, 0);
		}
	}

	public unsafe static void DCriticalSection_Destroy(DCriticalSection* self)
	{
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)self);
	}

	[SpecialName]
	public unsafe static DCriticalSection* DCriticalSection_Construct(DCriticalSection* self)
	{
		InitializeCriticalSection((_RTL_CRITICAL_SECTION*)self);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool IsLoggingOn()
	{
		int isLogging;
		if (debugLogger != null && *((byte*)debugLogger + 578) != 0)
		{
			isLogging = 1;
		}
		else
		{
			isLogging = 0;
		}
		return (byte)isLogging != 0;
	}

	/// <summary>
	/// Finds name in the subset and reads its text. Any nonzero atoi value gives true, so "12" is
	/// true while "0" and "yes" are false. Returns 0 on success, or -1 with value untouched.
	/// </summary>
	public unsafe static int XmlReader_GetFieldValue(CXmlReader* self, CXmlReader.Selection* subset, sbyte* name, bool* value)
	{
		int idx = XmlReaderFindField(self, name, subset);
		sbyte* text;
		int result;
		if ((idx >= 0) && 
			((text = DStringSet_GetAt((DStringSet*)((byte*)self + 128), idx)) != null))
		{
			*(sbyte*)value = (sbyte)(atoi(text) != 0 ? 1 : 0);
			result = 0;
		}
		else
			result = -1;
		return result;
	}

	/// <summary>
	/// Returns the raw text for the field, or null when the name is absent.
	/// </summary>
	public unsafe static sbyte* XmlReader_GetFieldValue(CXmlReader* self, CXmlReader.Selection* subset, sbyte* fieldName)
	{
		int idx = XmlReaderFindField(self, fieldName, subset);
		sbyte* result;
		if (idx < 0)
		{
			result = null;
		}
		else
		{
			result = DStringSet_GetAt((DStringSet*)((byte*)self + 128), idx);
		}
		return result;
	}

	public unsafe static int XmlReader_GetFieldValue(CXmlReader* self, CXmlReader.Selection* subset, sbyte* name, int* value)
	{
		int idx = XmlReaderFindField(self, name, subset);
		sbyte* text;
		int result;
		if ((idx >= 0) && 
			((text = DStringSet_GetAt((DStringSet*)((byte*)self + 128), idx)) != null))
		{
			*value = atoi(text);
			result = 0;
		}
		else
			result = -1;
		return result;
	}

	/// <summary>
	/// Like the int overload of XmlReader_GetFieldValue, but parses with atol.
	/// </summary>
	public unsafe static int XmlReader_GetFieldLong(CXmlReader* self, CXmlReader.Selection* subset, sbyte* fieldName, int* value)
	{
		int idx = XmlReaderFindField(self, fieldName, subset);
		sbyte* text;
		int result;
		if ((idx < 0) || 
			((text = DStringSet_GetAt((DStringSet*)((byte*)self + 128), idx)) == null))
			result = -1;
		else
		{
			*value = atol(text);
			result = 0;
		}
		return result;
	}
   
	/// <summary>
	/// Writes a bool as 1 or 0, matching how XmlReader_GetFieldValue reads it back.
	/// </summary>
	public unsafe static void XmlMaker_StoreFieldValue(CXmlMaker* self, sbyte* name, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		XmlMaker_StoreInt(self, name, value ? 1 : 0);
	}

	public unsafe static void XmlMaker_StoreFieldValue(CXmlMaker* self, sbyte* name, int value)
	{
		XmlMaker_StoreInt(self, name, value);
	}

	public unsafe static void AtlRaiseException(uint dwExceptionCode, uint dwExceptionFlags)
	{
		RaiseException(dwExceptionCode, dwExceptionFlags, 0u, null);
	}

	/// <summary>
	/// Returns 0 on success. If initialization raises an exception, the exception code decides
	/// which of two failure results is returned.
	/// </summary>
	public unsafe static int CComCriticalSection_Init(ATL.CComCriticalSection* self)
	{
		int hr = 0;
		try
		{
			InitializeCriticalSection((_RTL_CRITICAL_SECTION*)self);
		}
		catch
		{
			if (-1073741801 != Marshal.GetExceptionCode())
				hr = -2147467259;
			else
				hr = -2147024882;
		}
		return hr;
	}

	public unsafe static int CComCriticalSection_Term(ATL.CComCriticalSection* self)
	{
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)self);
		return 0;
	}

	/// <summary>
	/// Returns the module handle stored at offset 4.
	/// </summary>
	public unsafe static HINSTANCE__* CAtlBaseModule_GetModuleInstance(ATL.CAtlBaseModule* self)
	{
		return (HINSTANCE__*)*(int*)((byte*)self + 4);
	}

	/// <summary>
	/// Raises the capacity at offset 0 to at least aSize ints, keeping the count at 4 in use. The
	/// array has the layout of the pointer array that CharPtrArray_Grow grows, so CharPtrArray_Grow does the work.
	/// </summary>
	public unsafe static void IntArray_Grow(CIntArray* self, int aSize)
	{
		CharPtrArray_Grow((CCharPtrArray*)self, aSize);
	}

	/// <summary>
	/// The same growth for the pointer array, through CharPtrArray_Grow.
	/// </summary>
	public unsafe static void ConstCharPtrArray_Grow(CConstCharPtrArray* self, int aSize)
	{
		CharPtrArray_Grow((CCharPtrArray*)self, aSize);
	}

	/// <summary>
	/// Empties the list: the count at offset 4 drops to 0 and the buffer stays for reuse.
	/// </summary>
	public unsafe static void IntArray_RemoveAll(CIntArray* self)
	{
		*(int*)((byte*)self + 4) = 0;
	}

	/// <summary>
	/// Empties the filter list the same way: the count at offset 4 drops to 0, and the 144-byte
	/// filters in the buffer stay to be overwritten by the next ones.
	/// </summary>
	public unsafe static void FilenameFilterArray_RemoveAll(CFilenameFilterArray* self)
	{
		*(int*)((byte*)self + 4) = 0;
	}

	/// <summary>
	/// Keeps only the blocks that nItems slots need and frees the others, so the blocks held (the
	/// count at 20 of the block table embedded at 16) and the capacity at 4 shrink to match, and a
	/// count at 12 above nItems is cut to it. With 0 every block goes, the block table's buffer is
	/// released through IntArray_FreeAndReset and the first-block pointer at 0 is cleared.
	/// </summary>
	public unsafe static void ChunkedHashNodePtrArray_ShrinkTo(CChunkedHashNodePtrArray* self, int nItems)
	{
		int fixedSize = *(int*)((byte*)self + 8);
		int held = *(int*)((byte*)self + 20);
		while ((held > 0) && ((held - 1) * fixedSize >= nItems))
		{
			held -= 1;
			free((void*)*(uint*)(*(int*)((byte*)self + 24) + held * 4));
		}
		*(int*)((byte*)self + 20) = held;
		*(int*)((byte*)self + 4) = held * fixedSize;
		if (*(int*)((byte*)self + 12) > nItems)
		{
			*(int*)((byte*)self + 12) = nItems;
		}
		if (held == 0)
		{
			IntArray_FreeAndReset((CIntArray*)((byte*)self + 16));
			*(int*)self = 0;
		}
	}

	/// <summary>
	/// Address of slot i. Slots live in blocks of fixed_size slots (offset 8); the block addresses
	/// are the ints of the table embedded at offset 16 (buffer at 24, count at 20 = blocks held),
	/// so slot i is entry i % fixed_size of block i / fixed_size. Example: fixed_size 256 and
	/// i = 600 give entry 88 of block 2. Block 0 is also kept at offset 0, where ChunkedHashNodePtrArray_At reads it.
	/// </summary>
	public unsafe static CStringHashTable.HashNode** ChunkedHashNodePtrArray_SlotAddress(CChunkedHashNodePtrArray* self, int i)
	{
		int fixedSize = *(int*)((byte*)self + 8);
		int block = *(int*)(*(int*)((byte*)self + 24) + i / fixedSize * 4);
		return (CStringHashTable.HashNode**)(block + i % fixedSize * 4);
	}

	/// <summary>
	/// Frees every block of the allocator and zeroes its fields, the block size at 28 included, so
	/// callers that keep the size save it first (StringHashTable_Clear, MemAllocator_Reset). Blocks are chained through their first
	/// int, newest first from offset 0.
	/// </summary>
	public unsafe static void MemAllocator_FreeAll(CMemAllocator* self)
	{
		int block = *(int*)self;
		while (block != 0)
		{
			int next = *(int*)block;
			free((void*)block);
			block = next;
		}
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 28) = 0;
	}

	/// <summary>
	/// Starts a new current block with room for the block size at offset 28. The block is chained
	/// in front at offset 0, and the room after its 4-byte link becomes the free space: next free
	/// address at 8, bytes left at 4.
	/// </summary>
	public unsafe static void MemAllocator_AddBlock(CMemAllocator* self)
	{
		uint blockSize = *(uint*)((byte*)self + 28);
		byte* block = (byte*)malloc(blockSize + 4);
		if (block == null)
		{
			return;
		}
		*(int*)block = *(int*)self;
		*(int*)self = (int)block;
		*(int*)((byte*)self + 8) = (int)(block + 4);
		*(int*)((byte*)self + 4) = (int)blockSize;
	}

	/// <summary>
	/// Takes aSize bytes, rounded up to a multiple of 4 so that nodes stay aligned, from the current
	/// block. A request that does not fit and is at least a block size gets a block of its own,
	/// chained in at offset 0 so that MemAllocator_FreeAll frees it; a smaller one first starts a new block through
	/// MemAllocator_AddBlock. Returns null when no memory is left. Example: with 4096-byte blocks and 10 bytes left,
	/// 16 bytes come from a new block and 5000 bytes from a block of their own.
	/// </summary>
	public unsafe static sbyte* MemAllocator_Allocate(CMemAllocator* self, uint aSize)
	{
		aSize = (aSize + 3u) & ~3u;
		if (aSize > *(uint*)((byte*)self + 4))
		{
			if (aSize >= *(uint*)((byte*)self + 28))
			{
				byte* own = (byte*)malloc(aSize + 4);
				if (own == null)
				{
					return null;
				}
				*(int*)own = *(int*)self;
				*(int*)self = (int)own;
				return (sbyte*)(own + 4);
			}
			MemAllocator_AddBlock(self);
			if (aSize > *(uint*)((byte*)self + 4))
			{
				return null;
			}
		}
		sbyte* result = (sbyte*)*(int*)((byte*)self + 8);
		*(int*)((byte*)self + 8) += (int)aSize;
		*(int*)((byte*)self + 4) -= (int)aSize;
		return result;
	}

	/// <summary>
	/// Adds every entry of s to the include patterns (the set at offset 0) through
	/// FilenameFilterAddInclude. WebFilter_AddIncludeFilters passes a spec's include list, WebFilter_AddServerFilters its list of servers.
	/// </summary>
	public unsafe static void FilenameFilter_AddIncludeSet(CFilenameFilter* self, DStringSet* s)
	{
		int count = DStringSet_GetCount(s);
		for (int i = 0; i < count; i++)
		{
			FilenameFilterAddInclude(self, DStringSet_GetAt(s, i));
		}
	}

	/// <summary>
	/// Adds every entry of s to the exclude patterns (the set at offset 40) through
	/// FilenameFilterAddExclude. WebFilter_AddExcludeFilters passes a spec's exclude list.
	/// </summary>
	public unsafe static void FilenameFilter_AddExcludeSet(CFilenameFilter* self, DStringSet* s)
	{
		int count = DStringSet_GetCount(s);
		for (int i = 0; i < count; i++)
		{
			FilenameFilterAddExclude(self, DStringSet_GetAt(s, i));
		}
	}

	/// <summary>
	/// Ends the path with a separator so that a name can follow: '\\' is appended unless the path
	/// is empty or already ends in '/' or '\\'. Example: "c:\\web" becomes "c:\\web\\".
	/// </summary>
	public unsafe static void SFilename_EnsureTrailingSlash(CSFilename* self)
	{
		ushort* s = (ushort*)*(int*)self;
		int nLength = (int)wcslen(s);
		if (nLength > 0)
		{
			ushort last = s[nLength - 1];
			if ((last != 47) && (last != 92))
			{
				CSimpleStringT_AppendChar((ATL.CSimpleStringT*)self, 92);
			}
		}
	}

	/// <summary>
	/// Constructs a DString with room for size bytes: length, capacity, text pointer and owned flag
	/// start at 0, then DString_Reserve reserves the buffer.
	/// </summary>
	[SpecialName]
	public unsafe static DString* DString_ConstructWithCapacity(DString* self, int size)
	{
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 12) = 0;
		*((byte*)self + 16) = 0;
		DString_Reserve(self, size);
		return self;
	}

	/// <summary>
	/// Flush of the base writer. The base class is only its 4-byte table of virtual functions, so
	/// it holds no pending output; writers that buffer data flush it themselves.
	/// </summary>
	public unsafe static void Writer_Flush(CWriter* self)
	{
	}

	/// <summary>
	/// Opens filename for reading and hands the handle to FileInputStreamAttach, which attaches it to the DFile at
	/// offset 160 (closed with the stream) and sets the stream's size; the name is then kept in
	/// that DFile's name string at its offset 88. Returns -1, with nothing attached, when the file
	/// cannot be opened, and 0 otherwise.
	/// </summary>
	public unsafe static int FileInputStream_Open(CFileInputStream* self, sbyte* filename)
	{
		void* handle = CreateFileUtf8(filename, 2147483648u, 1u, null, 3u, 268435584u, null);
		if ((nint)handle == -1)
		{
			return -1;
		}
		FileInputStreamAttach(self, handle, true);
		DString_Assign((DString*)((byte*)self + 160 + 88), filename);
		return 0;
	}

	/// <summary>
	/// How far the reader has got, in parts of scale: the position at offset 146 times scale over
	/// the stream size (the InputStreamReader_GetSize64 rule). An empty stream gives 0. Example:
	/// position 500 of 2000 with scale 1000 gives 250.
	/// </summary>
	public unsafe static int InputStreamReader_GetProgress(dtsInputStreamReader* self, uint scale)
	{
		long size = InputStreamReader_GetSize64(self);
		if (size <= 0L)
		{
			return 0;
		}
		return (int)(InputStreamReader_GetPosition(self) * scale / size);
	}

	/// <summary>
	/// Writes one log line: the text whose address is in name, then v. LogFunction_LogIfEnabled passes the ints at
	/// offsets 0 and 16 of a CLogFunction.
	/// </summary>
	public unsafe static void DLogger_LogNameAndValue(DLogger* self, int name, int v)
	{
		DLogger_Log(self, (sbyte*)name, v);
	}

	/// <summary>
	/// Stores value as an element named name holding its decimal text, through XmlMakerStore.
	/// Example: 42 is written as "42".
	/// </summary>
	public unsafe static void XmlMaker_StoreInt(CXmlMaker* self, sbyte* name, int value)
	{
		sbyte* text = stackalloc sbyte[34];
		XmlMakerStore(self, name, ltoa(value, text, 10));
	}
}
