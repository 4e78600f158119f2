/*
 * Static helpers read and write fields of native structures at fixed byte offsets through raw
 * pointers, keeping pointers as 32-bit ints. Buffer holders keep a data pointer, a count and
 * either an ownership flag or a pending pointer. ReleaseBuffer, FreeData, ClearData and ClearItems
 * pass the stored pointer to dob and then zero it, so a repeated call passes nothing. The job,
 * options and result copy routines treat the first int as a size: zero means a fixed default, only
 * the smaller of the two sizes is copied, and the destination keeps its own size. Other helpers
 * test stream state bits, fold ASCII case, compare dates and options field by field, and pick a
 * display name, location and type value for a search result.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module
{
	/// <summary>
	/// The pointer kept at offset 8 goes to dob only when it is non-zero, and it is cleared
	/// afterwards.
	/// </summary>
	public static unsafe void ReleaseBuffer(eu* a)
	{
		uint num = (uint)(*(int*)((nint)a + 8));
		if (num != 0)
		{
			dob(num);
			*(int*)((nint)a + 8) = 0;
		}
	}

	/// <summary>
	/// Releases the pointer at 8 the same way ReleaseBuffer does, then moves the pending pointer
	/// from 20 into 8, clears 20 and stores aSize at 0. If SetPendingBuffer was not called first,
	/// offset 8 ends up holding whatever 20 held, which may be zero.
	/// </summary>
	public static unsafe void AdoptPendingBuffer(eu* a, int aSize)
	{
		uint num = (uint)(*(int*)((nint)a + 8));
		if (num != 0)
		{
			dob(num);
			*(int*)((nint)a + 8) = 0;
		}
		*(int*)((nint)a + 8) = *(int*)((nint)a + 20);
		*(int*)((nint)a + 20) = 0;
		*(int*)a = aSize;
	}

	/// <summary>
	/// Only stores the pointer at 20 and passes nothing to dob, so a pending pointer that was not
	/// yet adopted is overwritten.
	/// </summary>
	public static unsafe void SetPendingBuffer(eu* a, ushort** t)
	{
		*(int*)((nint)a + 20) = (int)t;
	}

	/// <summary>
	/// Stores the new width at 24 and returns the previous one, so the caller can put it back
	/// later.
	/// </summary>
	public static unsafe int StreamWidth(std.ios_base* a, int _Newwidth)
	{
		int result = *(int*)((nint)a + 24);
		*(int*)((nint)a + 24) = _Newwidth;
		return result;
	}

	public static unsafe int StreamFlags(std.ios_base* a)
	{
		return *(int*)((nint)a + 16);
	}

	public static unsafe int StreamWidth(std.ios_base* a)
	{
		return *(int*)((nint)a + 24);
	}

	public static unsafe uint StringLength(sbyte* _First)
	{
		return strlen(_First);
	}

	/// <summary>
	/// The old pointer at 4 goes to dob only when the flag at 8 is set. The new pointer, count and
	/// flag then replace the old ones. With fShouldDelete 0, a later SetData, FreeData or ClearData
	/// leaves pData alone.
	/// </summary>
	public static unsafe void SetData(et* a, ushort* pData, int aCount, int fShouldDelete)
	{
		uint num = (uint)(*(int*)((nint)a + 4));
		if (num != 0 && *(int*)((nint)a + 8) != 0)
		{
			dob(num);
		}
		*(int*)((nint)a + 4) = (int)pData;
		*(int*)a = aCount;
		*(int*)((nint)a + 8) = fShouldDelete;
	}

	/// <summary>
	/// cpn is called first, and its -1 result is passed through as -1, the same value EndOfFile
	/// returns. cpj is called only in the other case.
	/// </summary>
	public static unsafe int ReadChar(std.ey* a)
	{
		int result;
		if (-1 == cpn(a))
		{
			result = -1;
		}
		else
		{
			result = cpj(a);
		}
		return result;
	}

	/// <summary>
	/// The cast through byte keeps high characters positive. Example: a byte stored as sbyte -23
	/// gives 233, so it can never equal the -1 from EndOfFile.
	/// </summary>
	public static unsafe int CharToInt(sbyte* _Ch)
	{
		return (byte)(*_Ch);
	}

	/// <summary>
	/// Reads the byte at offset 4 of the sentry, and any non-zero value counts as ok.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool SentryOk(std.ek.sentry* a)
	{
		return *(byte*)((nint)a + 4) != 0;
	}

	/// <summary>
	/// Passes the address at offset 4 to don, not a value read from it. UnlockStream passes the
	/// same address to doo.
	/// </summary>
	public static unsafe void LockStream(std.ey* a)
	{
		don((std._Mutex*)((nint)a + 4));
	}

	public static unsafe void UnlockStream(std.ey* a)
	{
		doo((std._Mutex*)((nint)a + 4));
	}

	/// <summary>
	/// Masks the state word at 8 with 6, so only bits 2 and 4 count. Example: state 1 gives false,
	/// while state 4 or 5 gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool StreamFailed(std.ios_base* a)
	{
		int result;
		if ((*(int*)((nint)a + 8) & 6) == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	public static unsafe int StreamState(std.ios_base* a)
	{
		return *(int*)((nint)a + 8);
	}

	public static unsafe std.el* TiedStream(std.ev* a)
	{
		return (std.el*)(*(int*)((nint)a + 44));
	}

	public static unsafe uint GetCtypeFacet(std.locale.facet** _Ppf)
	{
		if (_Ppf != null && *(int*)_Ppf == 0)
		{
			std.ew* memory = (std.ew*)@new(24u);
			bool constructed = false;
			std.ew* facet;
			try
			{
				if (memory != null)
				{
					facet = cqk(memory, 0, false, 0u);
				}
				else
				{
					facet = null;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)memory);
				}
			}
			*(int*)_Ppf = (int)facet;
		}
		return 2u;
	}

	/// <summary>
	/// Rewrites each byte from _First up to _Last in place through _Tolower, using the table at
	/// offset 8, and returns the end pointer. An empty range returns _First untouched.
	/// </summary>
	public static unsafe sbyte* ToLower(std.ew* a, sbyte* _First, sbyte* _Last)
	{
		if (_First != _Last)
		{
			std.ew* ptr = (std.ew*)((nint)a + 8);
			do
			{
				*_First = (sbyte)_Tolower((byte)(*_First), (_Ctypevec*)ptr);
				_First = (sbyte*)((nint)_First + 1);
			}
			while (_First != _Last);
		}
		return _First;
	}

	public static unsafe sbyte ToLower(std.ew* a, sbyte _Ch)
	{
		return (sbyte)_Tolower((byte)_Ch, (_Ctypevec*)((nint)a + 8));
	}

	/// <summary>
	/// Same in-place walk as the range ToLower, but through _Toupper.
	/// </summary>
	public static unsafe sbyte* ToUpper(std.ew* a, sbyte* _First, sbyte* _Last)
	{
		if (_First != _Last)
		{
			std.ew* ptr = (std.ew*)((nint)a + 8);
			do
			{
				*_First = (sbyte)_Toupper((byte)(*_First), (_Ctypevec*)ptr);
				_First = (sbyte*)((nint)_First + 1);
			}
			while (_First != _Last);
		}
		return _First;
	}

	public static unsafe sbyte ToUpper(std.ew* a, sbyte _Ch)
	{
		return (sbyte)_Toupper((byte)_Ch, (_Ctypevec*)((nint)a + 8));
	}

	/// <summary>
	/// Widen and Narrow return the character as it is and never read the facet.
	/// </summary>
	public static unsafe sbyte Widen(std.ew* a, sbyte _Byte)
	{
		return _Byte;
	}

	public static unsafe sbyte Narrow(std.ew* a, sbyte _Ch, sbyte __unnamed001)
	{
		return _Ch;
	}

	/// <summary>
	/// The int at 20 chooses how the pointer at 16 is released: a positive value sends it to free,
	/// a negative value to dob, and zero releases nothing. Neither field is cleared afterwards.
	/// </summary>
	public static unsafe void ReleaseCtypeTable(std.ew* a)
	{
		int num = *(int*)((nint)a + 20);
		if (0 < num)
		{
			free((void*)(*(int*)((nint)a + 16)));
		}
		else if (num < 0)
		{
			dob(*(int*)((nint)a + 16));
		}
	}

	/// <summary>
	/// Uses the same ownership rule as SetData: the pointer goes to dob only when the flag at 8 is
	/// set. Afterwards the pointer, flag and count are all zeroed.
	/// </summary>
	public static unsafe void FreeData(et* a)
	{
		uint num = (uint)(*(int*)((nint)a + 4));
		if (num != 0 && *(int*)((nint)a + 8) != 0)
		{
			dob(num);
		}
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		*(int*)a = 0;
	}

	/// <summary>
	/// Zeroes count, pointer and flag without calling dob, so any owned pointer stored before this
	/// call can no longer be reached through the structure.
	/// </summary>
	public static unsafe void InitData(et* a)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
	}

	/// <summary>
	/// Keeps only the low byte. Example: 233 becomes -23, and -1 stays -1.
	/// </summary>
	public static unsafe sbyte MetaToChar(int* _Meta)
	{
		return (sbyte)(*_Meta);
	}

	public static int EndOfFile()
	{
		return -1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool MetaEquals(int* _Left, int* _Right)
	{
		return *_Left == *_Right;
	}

	/// <summary>
	/// A zero _State returns without doing anything. Otherwise the bits are ORed into the state at
	/// 8, and bit 4 is added when the pointer at 40 that StreamBuffer returns is zero. The total
	/// goes to dom. Example: state 0 plus 2 with no buffer passes 6.
	/// </summary>
	public static unsafe void SetState(std.ev* a, int _State, [MarshalAs(UnmanagedType.U1)] bool _Except)
	{
		if (_State != 0)
		{
			int num = *(int*)((nint)a + 8) | _State;
			int num2;
			if (*(int*)((nint)a + 40) == 0)
			{
				num2 = num | 4;
			}
			else
			{
				num2 = num;
			}
			dom((std.ios_base*)a, num2, _Except);
		}
	}

	/// <summary>
	/// Unlike SetState, this does not merge with the old state: _State replaces it, with bit 4
	/// added when the pointer at 40 is zero. A zero _State is still passed on. Example: 0 with no
	/// buffer passes 4.
	/// </summary>
	public static unsafe void ClearState(std.ev* a, int _State, [MarshalAs(UnmanagedType.U1)] bool _Except)
	{
		int num;
		if (*(int*)((nint)a + 40) == 0)
		{
			num = _State | 4;
		}
		else
		{
			num = _State;
		}
		dom((std.ios_base*)a, num, _Except);
	}

	public static unsafe std.ey* StreamBuffer(std.ev* a)
	{
		return (std.ey*)(*(int*)((nint)a + 40));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool SentryOk(std.el.sentry* a)
	{
		return *(byte*)((nint)a + 4) != 0;
	}

	/// <summary>
	/// LessThan and Compare both run strcmp on the string pointer stored at offset 8, so case
	/// matters. LessThan is true only when the result is negative.
	/// </summary>
	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool LessThan(DString* a, sbyte* other)
	{
		return strcmp((sbyte*)(*(int*)((nint)a + 8)), other) < 0;
	}

	public static unsafe int Compare(DString* a, sbyte* other)
	{
		return strcmp((sbyte*)(*(int*)((nint)a + 8)), other);
	}

	/// <summary>
	/// Changes only bytes 97 to 122 ('a' to 'z') in place by subtracting 32, and stops at the first
	/// zero byte. High bytes stay as they are. Example: "ab-1" becomes "AB-1".
	/// </summary>
	public static unsafe void Ascii_strupr(sbyte* s)
	{
		sbyte b = *s;
		if (b != 0)
		{
			sbyte b2;
			do
			{
				if (b >= 97 && b <= 122)
				{
					b2 = (sbyte)(b - 32);
				}
				else
				{
					b2 = b;
				}
				*s = b2;
				s = (sbyte*)((nint)s + 1);
				b = *s;
			}
			while (b != 0);
		}
	}

	public static sbyte AsciiToUpper(sbyte ch)
	{
		if (ch >= 97 && ch <= 122)
		{
			return (sbyte)(ch - 32);
		}
		return ch;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool Ascii_IsDigit(sbyte c)
	{
		int result;
		if (c >= 48 && c <= 57)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Returns the address of slot i in the array at 8, stepping 4 bytes per slot. An index below
	/// zero, or not below the count at 4, gives slot 0's address instead. Example: count 3 and i 5
	/// return slot 0.
	/// </summary>
	public static unsafe sbyte** ItemAt(es* a, int i)
	{
		if (i >= 0 && i < *(int*)((nint)a + 4))
		{
			return (sbyte**)(i * 4 + *(int*)((nint)a + 8));
		}
		return (sbyte**)(*(int*)((nint)a + 8));
	}

	public static unsafe int Count(es* a)
	{
		return *(int*)((nint)a + 4);
	}

	/// <summary>
	/// The array at 8 goes to dob and is cleared, then the ints at 0 and 4 are zeroed. The fields
	/// at 16 and 20 that InitList also zeroes are left as they are.
	/// </summary>
	public static unsafe void ClearItems(es* a)
	{
		uint num = (uint)(*(int*)((nint)a + 8));
		if (num != 0)
		{
			dob(num);
			*(int*)((nint)a + 8) = 0;
		}
		*(int*)a = 0;
		*(int*)((nint)a + 4) = 0;
	}

	/// <summary>
	/// All five fields are zeroed before con runs, and a size below 1 is raised to 1. Example:
	/// aSize 0 or -3 passes 1.
	/// </summary>
	[SpecialName]
	public static unsafe es* InitList(es* a, int aSize)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		*(int*)((nint)a + 16) = 0;
		*(int*)((nint)a + 20) = 0;
		if (aSize < 1)
		{
			aSize = 1;
		}
		con(a, aSize);
		return a;
	}

	/// <summary>
	/// Backslash (92) and slash (47) both count. The result is 1 for either one and 0 for anything
	/// else, and the sbyte overload below applies the same rule to bytes.
	/// </summary>
	public static int IsSlash(ushort c)
	{
		switch (c)
		{
		case 92:
		case 47:
			break;
		default:
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Besides A to Z and a to z, any negative byte (any value of 128 or above) also counts as a
	/// letter. Example: -23 gives true, '1' gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool Ascii_IsAlpha(sbyte c)
	{
		int result;
		if (c >= 65 && c <= 90)
		{
			result = 1;
		}
		else if ((c >= 97 && c <= 122) || c < 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Only a to z are raised before subtracting, so other bytes compare as signed values and a
	/// high byte sorts below any ASCII byte. Example: "abc" against "ABD" gives 'C' minus 'D',
	/// which is -1.
	/// </summary>
	public static unsafe int Ascii_stricmp(sbyte* a, sbyte* b)
	{
		sbyte b2 = *a;
		sbyte b3 = *b;
		while (b2 != 0 && b3 != 0)
		{
			sbyte b4;
			if (b2 >= 97 && b2 <= 122)
			{
				b4 = (sbyte)(b2 - 32);
			}
			else
			{
				b4 = b2;
			}
			sbyte b5;
			if (b3 >= 97 && b3 <= 122)
			{
				b5 = (sbyte)(b3 - 32);
			}
			else
			{
				b5 = b3;
			}
			int i = b4 - b5;
			if (i != 0)
			{
				return i;
			}
			a = (sbyte*)((nint)a + 1);
			b = (sbyte*)((nint)b + 1);
			b2 = *a;
			b3 = *b;
		}
		// When the loop stops, the string that still has characters is the greater one. Example:
		// "abc" against "ab" gives 1, and the reverse gives -1.
		if (a != null && b2 != 0)
		{
			return 1;
		}
		if (b != null && b3 != 0)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Both methods read the int at offset 8 and pass it on, this one to cjx and TestFilenameAlt to
	/// ckc.
	/// </summary>
	public static unsafe int TestFilename(DFilename* a)
	{
		int num = *(int*)((nint)a + 8);
		return cjx(num);
	}

	public static unsafe int TestFilenameAlt(DFilename* a)
	{
		int num = *(int*)((nint)a + 8);
		return ckc(num);
	}

	public static int IsSlash(sbyte c)
	{
		switch (c)
		{
		case 92:
		case 47:
			break;
		default:
			return 0;
		}
		return 1;
	}

	public static unsafe DWString* Append(DWString* a, ushort wc)
	{
		crw(a, wc);
		return a;
	}

	/// <summary>
	/// Null and empty strings are skipped, so cit only ever gets a positive length from wcslen. The
	/// same pointer is returned so calls can be chained.
	/// </summary>
	public static unsafe DWString* Append(DWString* a, ushort* ws)
	{
		if (ws != null && *ws != 0)
		{
			int num = (int)wcslen(ws);
			cit(a, ws, num);
		}
		return a;
	}

	/// <summary>
	/// Copies the int at 16 into the one at 0 and sets the int at 8 to one less than the int at 12.
	/// Example: 64 at 12 gives 63. Nothing is passed to dob.
	/// </summary>
	public static unsafe void ResetToBuffer(DWString* a)
	{
		*(int*)a = *(int*)((nint)a + 16);
		*(int*)((nint)a + 8) = *(int*)((nint)a + 12) - 1;
	}

	public static unsafe ushort* Data(et* a)
	{
		return (ushort*)(*(int*)((nint)a + 4));
	}

	public static unsafe int Count(et* a)
	{
		return *(int*)a;
	}

	/// <summary>
	/// Behaves exactly like FreeData: flag-guarded dob, then all three fields zeroed.
	/// </summary>
	public static unsafe void ClearData(et* a)
	{
		uint num = (uint)(*(int*)((nint)a + 4));
		if (num != 0 && *(int*)((nint)a + 8) != 0)
		{
			dob(num);
		}
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		*(int*)a = 0;
	}

	/// <summary>
	/// The text begins at the first byte of the structure, so the pointer itself is returned.
	/// </summary>
	public static unsafe sbyte* Text(NumImage* a)
	{
		return (sbyte*)a;
	}

	/// <summary>
	/// Tests only bit 1 of the word at 8. StreamGood needs the whole word to be zero, so bit 1
	/// alone makes StreamGood false while StreamFailed stays false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool StreamEof(std.ios_base* a)
	{
		return (byte)(*(int*)((nint)a + 8) & 1) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool StreamGood(std.ios_base* a)
	{
		return *(int*)((nint)a + 8) == 0;
	}

	/// <summary>
	/// Accepts 0 to 9, a to f and A to F only, so 'g' and any high byte give false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool Ascii_IsXDigit(sbyte c)
	{
		int result;
		int num;
		if (c >= 48 && c <= 57)
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		if ((byte)num != 0)
		{
			result = 1;
		}
		else if ((c >= 97 && c <= 102) || (c >= 65 && c <= 70))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	public static unsafe ushort* Chars(DWString* a)
	{
		return (ushort*)(*(int*)a);
	}

	/// <summary>
	/// When both pointers are set, copies at most len-1 bytes and always writes a terminating zero.
	/// Example: len 4 with "hello" stores "hel", and len 0 or 1 stores only the zero. A null t with
	/// positive len leaves s empty, and a null s is never written.
	/// </summary>
	public static unsafe void CopyString(sbyte* s, sbyte* t, int len)
	{
		if (t != null)
		{
			if (s != null)
			{
				sbyte b = *t;
				while (b != 0)
				{
					int num = len;
					len = num - 1;
					if (num <= 1)
					{
						break;
					}
					*s = b;
					s = (sbyte*)((nint)s + 1);
					t = (sbyte*)((nint)t + 1);
					b = *t;
				}
				*s = 0;
			}
		}
		else if (s != null && len > 0)
		{
			*s = 0;
		}
	}

	/// <summary>
	/// A fixed 1568-byte copy through memmove, which stays correct when the two regions overlap.
	/// </summary>
	public static unsafe dtsFileSpec* CopyFileSpec(dtsFileSpec* a, dtsFileSpec* other)
	{
		memmove((void*)a, (void*)other, 1568u);
		return a;
	}

	/// <summary>
	/// Compares the ushort at 0 and the bytes at 2 through 6. Bytes past offset 6 take no part.
	/// </summary>
	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool DatesEqual(dtsFileDate* a, dtsFileDate* other)
	{
		int result;
		if (*(sbyte*)((nint)a + 3) == *(sbyte*)((nint)other + 3)
			&& *(sbyte*)((nint)a + 2) == *(sbyte*)((nint)other + 2)
			&& *(ushort*)a == *(ushort*)other
			&& *(sbyte*)((nint)a + 4) == *(sbyte*)((nint)other + 4)
			&& *(sbyte*)((nint)a + 5) == *(sbyte*)((nint)other + 5)
			&& *(sbyte*)((nint)a + 6) == *(sbyte*)((nint)other + 6))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool DatesDiffer(dtsFileDate* a, dtsFileDate* other)
	{
		return !DatesEqual(a, other);
	}

	/// <summary>
	/// The ushort at 0 is compared first, then the bytes at 2, 3, 4, 5 and 6, and the first field
	/// that differs decides. Bytes are signed, so a stored 200 sorts below 1. Equal dates give
	/// false.
	/// </summary>
	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool DateAfter(dtsFileDate* a, dtsFileDate* other)
	{
		ushort y = *(ushort*)a;
		ushort num = *(ushort*)other;
		if (y != num)
		{
			int result;
			if (y > num)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return (byte)result != 0;
		}
		sbyte b = *(sbyte*)((nint)a + 2);
		sbyte b2 = *(sbyte*)((nint)other + 2);
		if (b != b2)
		{
			int result2;
			if (b > b2)
			{
				result2 = 1;
			}
			else
			{
				result2 = 0;
			}
			return (byte)result2 != 0;
		}
		sbyte a2 = *(sbyte*)((nint)a + 3);
		sbyte b3 = *(sbyte*)((nint)other + 3);
		if (a2 != b3)
		{
			int result3;
			if (a2 > b3)
			{
				result3 = 1;
			}
			else
			{
				result3 = 0;
			}
			return (byte)result3 != 0;
		}
		sbyte b4 = *(sbyte*)((nint)a + 4);
		sbyte b5 = *(sbyte*)((nint)other + 4);
		if (b4 != b5)
		{
			int result4;
			if (b4 > b5)
			{
				result4 = 1;
			}
			else
			{
				result4 = 0;
			}
			return (byte)result4 != 0;
		}
		sbyte b6 = *(sbyte*)((nint)a + 5);
		sbyte b7 = *(sbyte*)((nint)other + 5);
		if (b6 != b7)
		{
			int result5;
			if (b6 > b7)
			{
				result5 = 1;
			}
			else
			{
				result5 = 0;
			}
			return (byte)result5 != 0;
		}
		sbyte b8 = *(sbyte*)((nint)a + 6);
		sbyte b9 = *(sbyte*)((nint)other + 6);
		if (b8 != b9)
		{
			int result6;
			if (b8 > b9)
			{
				result6 = 1;
			}
			else
			{
				result6 = 0;
			}
			return (byte)result6 != 0;
		}
		return false;
	}

	/// <summary>
	/// The first int is a size. A zero size on either side stands for 2752, and only the smaller
	/// size is copied. Example: destination 2752 and source 2000 copies 2000 bytes and leaves the
	/// rest of the destination unchanged.
	/// </summary>
	public static unsafe dtsIndexJob* CopyIndexJob(dtsIndexJob* a, dtsIndexJob* other)
	{
		int num = *(int*)a;
		int num2 = ((num != 0) ? num : 2752);
		int num3 = *(int*)other;
		int num4;
		if (num3 != 0)
		{
			num4 = num3;
		}
		else
		{
			num4 = 2752;
		}
		int num5;
		if (num2 < num4)
		{
			num5 = num2;
		}
		else
		{
			num5 = num4;
		}
		// The destination's own size, zero included, is written back because memmove replaced it
		// with the source's size.
		int num6 = num;
		memmove((void*)a, (void*)other, (uint)num5);
		*(int*)a = num6;
		return a;
	}

	/// <summary>
	/// Same size-header copy as CopyIndexJob with a default of 3246. Example: both sizes zero
	/// copies 3246 bytes, and the destination keeps 0.
	/// </summary>
	public static unsafe dtsSearchJob* CopySearchJob(dtsSearchJob* a, dtsSearchJob* other)
	{
		int num = *(int*)a;
		int num2 = ((num != 0) ? num : 3246);
		int num3 = *(int*)other;
		int num4;
		if (num3 != 0)
		{
			num4 = num3;
		}
		else
		{
			num4 = 3246;
		}
		int num5;
		if (num2 < num4)
		{
			num5 = num2;
		}
		else
		{
			num5 = num4;
		}
		int num6 = num;
		memmove((void*)a, (void*)other, (uint)num5);
		*(int*)a = num6;
		return a;
	}

	/// <summary>
	/// The low bound is applied first, so when lowBound exceeds highBound the value ends at
	/// highBound. Example: 5 with bounds 10 and 3 becomes 10 and then 3.
	/// </summary>
	public static unsafe void Clamp(int* val, int lowBound, int highBound)
	{
		if (*val < lowBound)
		{
			*val = lowBound;
		}
		if (*val > highBound)
		{
			*val = highBound;
		}
	}

	/// <summary>
	/// Forces each int into a fixed range: 1808 into 16 to 524288, 1812 into 4 to 8192, 5932 into 1
	/// to 32, 1816 into 4 to 2048, 2332 into 4 to 128, and 6728 into 1024 to 20971520. Example: 8
	/// at 1808 becomes 16.
	/// </summary>
	public static unsafe void ValidateOptions(dtsOptions* a)
	{
		int num = *(int*)((nint)a + 1808);
		if (num < 16)
		{
			*(int*)((nint)a + 1808) = 16;
		}
		else if (num > 524288)
		{
			*(int*)((nint)a + 1808) = 524288;
		}
		int num2 = *(int*)((nint)a + 1812);
		if (num2 < 4)
		{
			*(int*)((nint)a + 1812) = 4;
		}
		else if (num2 > 8192)
		{
			*(int*)((nint)a + 1812) = 8192;
		}
		int num3 = *(int*)((nint)a + 5932);
		if (num3 < 1)
		{
			*(int*)((nint)a + 5932) = 1;
		}
		else if (num3 > 32)
		{
			*(int*)((nint)a + 5932) = 32;
		}
		int num4 = *(int*)((nint)a + 1816);
		if (num4 < 4)
		{
			*(int*)((nint)a + 1816) = 4;
		}
		else if (num4 > 2048)
		{
			*(int*)((nint)a + 1816) = 2048;
		}
		int num5 = *(int*)((nint)a + 2332);
		if (num5 < 4)
		{
			*(int*)((nint)a + 2332) = 4;
		}
		else if (num5 > 128)
		{
			*(int*)((nint)a + 2332) = 128;
		}
		int num6 = *(int*)((nint)a + 6728);
		if (num6 < 1024)
		{
			*(int*)((nint)a + 6728) = 1024;
		}
		else if (num6 > 20971520)
		{
			*(int*)((nint)a + 6728) = 20971520;
		}
		// A zero at offset 6740 is kept and ends the method. Any other value is forced into 3 to
		// 1024, so -5 becomes 3 and 2000 becomes 1024.
		dtsOptions* ptr = (dtsOptions*)((nint)a + 6740);
		if (*(int*)ptr == 0)
		{
			return;
		}
		dtsOptions* ptr2 = ptr;
		int num7 = *(int*)ptr2;
		if (num7 < 3)
		{
			*(int*)ptr2 = 3;
		}
		else if (num7 > 1024)
		{
			*(int*)ptr2 = 1024;
		}
	}

	/// <summary>
	/// Same size-header copy as CopyIndexJob with a default of 6988, but it returns nothing.
	/// </summary>
	public static unsafe void CopyOptions(dtsOptions* a, dtsOptions* other)
	{
		int num = *(int*)a;
		int num2 = ((num != 0) ? num : 6988);
		int num3 = *(int*)other;
		int num4;
		if (num3 != 0)
		{
			num4 = num3;
		}
		else
		{
			num4 = 6988;
		}
		int num5;
		if (num2 < num4)
		{
			num5 = num2;
		}
		else
		{
			num5 = num4;
		}
		int num6 = num;
		memmove((void*)a, (void*)other, (uint)num5);
		*(int*)a = num6;
	}

	/// <summary>
	/// Different size fields give false at once, and identical bytes across the size (6988 when it
	/// is zero) give true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool OptionsEqual(dtsOptions* a, dtsOptions* other)
	{
		int num = *(int*)a;
		if (*(int*)other != num)
		{
			return false;
		}
		if (memcmp((void*)a, (void*)other, (uint)(num != 0 ? num : 6988)) == 0)
		{
			return true;
		}
		// Otherwise the fields are checked one at a time. Text goes through strcmp, so bytes after
		// a terminator do not matter, and bytes at unlisted offsets cannot make the result false.
		if (*(int*)((nint)a + 4) != *(int*)((nint)other + 4))
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 8), (sbyte*)((nint)other + 8)) != 0)
		{
			return false;
		}
		if (*(int*)((nint)a + 264) != *(int*)((nint)other + 264))
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 268), (sbyte*)((nint)other + 268)) != 0)
		{
			return false;
		}
		if (*(int*)((nint)a + 780) != *(int*)((nint)other + 780))
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 784), (sbyte*)((nint)other + 784)) != 0)
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 1296), (sbyte*)((nint)other + 1296)) != 0)
		{
			return false;
		}
		if (*(int*)((nint)a + 1808) != *(int*)((nint)other + 1808))
		{
			return false;
		}
		if (*(int*)((nint)a + 1812) != *(int*)((nint)other + 1812))
		{
			return false;
		}
		if (*(int*)((nint)a + 1816) != *(int*)((nint)other + 1816))
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 1820), (sbyte*)((nint)other + 1820)) != 0)
		{
			return false;
		}
		if (*(int*)((nint)a + 2332) != *(int*)((nint)other + 2332))
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 2336), (sbyte*)((nint)other + 2336)) != 0)
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 2848), (sbyte*)((nint)other + 2848)) != 0)
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 3360), (sbyte*)((nint)other + 3360)) != 0)
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 3880), (sbyte*)((nint)other + 3880)) != 0)
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 4392), (sbyte*)((nint)other + 4392)) != 0)
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 4904), (sbyte*)((nint)other + 4904)) != 0)
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 5416), (sbyte*)((nint)other + 5416)) != 0)
		{
			return false;
		}
		if (*(int*)((nint)a + 5928) != *(int*)((nint)other + 5928))
		{
			return false;
		}
		if (*(int*)((nint)a + 5932) != *(int*)((nint)other + 5932))
		{
			return false;
		}
		if (strcmp((sbyte*)((nint)a + 5948), (sbyte*)((nint)other + 5948)) != 0)
		{
			return false;
		}
		if (*(sbyte*)((nint)a + 6460) != *(sbyte*)((nint)other + 6460))
		{
			return false;
		}
		if (*(sbyte*)((nint)a + 6461) != *(sbyte*)((nint)other + 6461))
		{
			return false;
		}
		if (*(sbyte*)((nint)a + 6462) != *(sbyte*)((nint)other + 6462))
		{
			return false;
		}
		if (*(sbyte*)((nint)a + 6463) != *(sbyte*)((nint)other + 6463))
		{
			return false;
		}
		if (*(sbyte*)((nint)a + 6464) != *(sbyte*)((nint)other + 6464))
		{
			return false;
		}
		if (*(sbyte*)((nint)a + 6465) != *(sbyte*)((nint)other + 6465))
		{
			return false;
		}
		if (*(sbyte*)((nint)a + 6466) != *(sbyte*)((nint)other + 6466))
		{
			return false;
		}
		if (*(int*)((nint)a + 6468) != *(int*)((nint)other + 6468))
		{
			return false;
		}
		// This 256-byte block is compared as raw memory, so every one of its bytes counts.
		if (memcmp((void*)((nint)a + 6472), (void*)((nint)other + 6472), 256u) != 0)
		{
			return false;
		}
		if (*(int*)((nint)a + 6728) != *(int*)((nint)other + 6728))
		{
			return false;
		}
		if (*(int*)((nint)a + 6732) != *(int*)((nint)other + 6732))
		{
			return false;
		}
		if (*(int*)((nint)a + 6740) != *(int*)((nint)other + 6740))
		{
			return false;
		}
		int result;
		if (*(int*)((nint)a + 6748) == *(int*)((nint)other + 6748))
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
	/// The four header ints are zeroed first, so ctg starts from an empty table when it receives
	/// aMaxCount.
	/// </summary>
	[SpecialName]
	public static unsafe dtsRetrievedFileTable* InitRetrievedTable(dtsRetrievedFileTable* a, int aMaxCount)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		*(int*)((nint)a + 12) = 0;
		ctg(a, aMaxCount);
		return a;
	}

	/// <summary>
	/// Copies the int at 12 and calls ctg with the source's count at 8. It then copies count times
	/// 795 bytes from the array at 0 and count times 4 bytes from the array at 4. Example: count 3
	/// copies 2385 and 12 bytes.
	/// </summary>
	public static unsafe void CopyRetrievedTable(dtsRetrievedFileTable* a, dtsRetrievedFileTable* other)
	{
		*(int*)((nint)a + 12) = *(int*)((nint)other + 12);
		ctg(a, *(int*)((nint)other + 8));
		memmove((void*)(*(int*)a), (void*)(*(int*)other), (uint)(*(int*)((nint)other + 8) * 795));
		memmove((void*)(*(int*)((nint)a + 4)), (void*)(*(int*)((nint)other + 4)), (uint)(*(int*)((nint)other + 8) << 2));
	}

	/// <summary>
	/// Zeroes the short at 0 and the bytes at 2 through 6, and touches nothing else.
	/// </summary>
	[SpecialName]
	public static unsafe dtsRetrievedFile* InitRetrievedFile(dtsRetrievedFile* a)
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
	/// Passes 0 to ctg. ResetRetrievedCount, by contrast, only zeroes the int at 12 and keeps the
	/// arrays.
	/// </summary>
	public static unsafe void ClearRetrievedTable(dtsRetrievedFileTable* a)
	{
		ctg(a, 0);
	}

	public static unsafe void ResetRetrievedCount(dtsRetrievedFileTable* a)
	{
		*(int*)((nint)a + 12) = 0;
	}

	/// <summary>
	/// The pointer at 40 goes to dob and is then zeroed along with the int at 44, so a second call
	/// passes zero.
	/// </summary>
	public static unsafe void FreeHits(dtsMapHitsJob* a)
	{
		dob(*(int*)((nint)a + 40));
		*(int*)((nint)a + 40) = 0;
		*(int*)((nint)a + 44) = 0;
	}

	/// <summary>
	/// Zeroes the ints at 36, 40 and 44, which ErrorCount and HaveErrors read. The pointers at 8 to
	/// 24 stay as they are.
	/// </summary>
	public static unsafe void InitErrorInfo(dtsErrorInfo* a)
	{
		*(int*)((nint)a + 36) = 0;
		*(int*)((nint)a + 40) = 0;
		*(int*)((nint)a + 44) = 0;
	}

	/// <summary>
	/// Passes each of the five pointers at offsets 8 to 24 to dob but leaves the fields holding
	/// them.
	/// </summary>
	public static unsafe void FreeErrorMessages(dtsErrorInfo* a)
	{
		dob(*(int*)((nint)a + 8));
		dob(*(int*)((nint)a + 12));
		dob(*(int*)((nint)a + 16));
		dob(*(int*)((nint)a + 20));
		dob(*(int*)((nint)a + 24));
	}

	/// <summary>
	/// Any non-zero int at 44 is reported as 1.
	/// </summary>
	public static unsafe int HaveErrors(dtsErrorInfo* a)
	{
		int result;
		if (*(int*)((nint)a + 44) == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	public static unsafe int ErrorCount(dtsErrorInfo* a)
	{
		return *(int*)((nint)a + 36);
	}

	/// <summary>
	/// Same size-header copy as CopyIndexJob with a default of 190.
	/// </summary>
	public static unsafe void CopyResultsItem(dtsSearchResultsItem* a, dtsSearchResultsItem* other)
	{
		int num = *(int*)a;
		int num2 = ((num != 0) ? num : 190);
		int num3 = *(int*)other;
		int num4;
		if (num3 != 0)
		{
			num4 = num3;
		}
		else
		{
			num4 = 190;
		}
		int num5;
		if (num2 < num4)
		{
			num5 = num2;
		}
		else
		{
			num5 = num4;
		}
		int num6 = num;
		memmove((void*)a, (void*)other, (uint)num5);
		*(int*)a = num6;
	}

	/// <summary>
	/// Null and empty text count as blank, and a first byte above 32 or below zero returns 0 at
	/// once. Otherwise every byte must pass isspace. Example: "  \t" is blank and " a" is not.
	/// </summary>
	public static unsafe int IsBlank(sbyte* p)
	{
		if (p == null)
		{
			return 1;
		}
		sbyte b = *p;
		if (b == 0)
		{
			return 1;
		}
		if (b > 32 || b < 0)
		{
			return 0;
		}
		while (b != 0)
		{
			if (isspace(b) == 0)
			{
				return 0;
			}
			p = (sbyte*)((nint)p + 1);
			b = *p;
		}
		return 1;
	}

	/// <summary>
	/// Scans backward for the last backslash or slash and returns what follows it. Example:
	/// "C:\docs\a.txt" gives "a.txt", and "dir/" gives the empty text at its end. One-character or
	/// slash-free names come back whole, and null or empty input gives null.
	/// </summary>
	public static unsafe sbyte* FileNamePart(sbyte* fn)
	{
		if (fn != null && *fn != 0)
		{
			int num = (int)strlen(fn) - 1;
			if (num == 0)
			{
				return fn;
			}
			for (int i = num; i >= 0; i--)
			{
				switch (*(sbyte*)(i + (nint)fn))
				{
				case 92:
				case 47:
					return (sbyte*)((nint)fn + i + 1);
				}
			}
			return fn;
		}
		return null;
	}

	/// <summary>
	/// Starts from the name part of the text at 8, or returns that text unchanged when FileNamePart
	/// gives null.
	/// </summary>
	public static unsafe sbyte* DisplayName(dtsSearchResultsItem* a, int fPdfUseTitleAsName, int fHtmlUseTitleAsName)
	{
		sbyte* ptr = (sbyte*)(*(int*)((nint)a + 8));
		sbyte* ptr2 = FileNamePart(ptr);
		if (ptr2 == null)
		{
			return ptr;
		}
		// A name that holds both '>' and '|' is cut after the last '|'. Example: "a>b|c|d" gives
		// "d".
		if (strchr(ptr2, 62) != null && strchr(ptr2, 124) != null)
		{
			ptr2 = (sbyte*)((nint)strrchr(ptr2, 124) + 1);
		}
		sbyte* title = (sbyte*)(*(int*)((nint)a + 12));
		// The title at 12 is usable only when it is not blank and differs, ignoring case, from the
		// full text at 8.
		bool flag = IsBlank(title) == 0 && _stricmp(title, (sbyte*)(*(int*)((nint)a + 8))) != 0;
		int num = *(int*)((nint)a + 67);
		// The int at 67 chooses the rule. For 227 the title is used only when fPdfUseTitleAsName
		// is non-zero, and for 226 only when fHtmlUseTitleAsName is non-zero. Any other value uses
		// a usable title.
		switch (num)
		{
		case 227:
			if (fPdfUseTitleAsName != 0 && flag)
			{
				ptr2 = title;
			}
			break;
		case 226:
			if (fHtmlUseTitleAsName != 0 && flag)
			{
				ptr2 = title;
			}
			break;
		default:
			if (flag)
			{
				ptr2 = title;
			}
			break;
		}
		return ptr2;
	}

	/// <summary>
	/// Returns the text at 16, except for 227 or 226 with its flag zero, where a non-blank title at
	/// 12 takes its place. This lets a title that DisplayName leaves out still appear here.
	/// </summary>
	public static unsafe sbyte* DisplayLocation(dtsSearchResultsItem* a, int fPdfUseTitleAsName, int fHtmlUseTitleAsName)
	{
		sbyte* ptr = (sbyte*)(*(int*)((nint)a + 16));
		if (*(int*)((nint)a + 67) == 227 && fPdfUseTitleAsName == 0 && IsBlank((sbyte*)(*(int*)((nint)a + 12))) == 0)
		{
			ptr = (sbyte*)(*(int*)((nint)a + 12));
		}
		if (*(int*)((nint)a + 67) == 226 && fHtmlUseTitleAsName == 0 && IsBlank((sbyte*)(*(int*)((nint)a + 12))) == 0)
		{
			ptr = (sbyte*)(*(int*)((nint)a + 12));
		}
		return ptr;
	}

	/// <summary>
	/// Value 212 becomes 232 when the text at 8 contains '|', and the resulting value goes to cur.
	/// </summary>
	public static unsafe sbyte* TypeName(dtsSearchResultsItem* a)
	{
		int num = *(int*)((nint)a + 67);
		if (num == 212 && strchr((sbyte*)(*(int*)((nint)a + 8)), 124) != null)
		{
			num = 232;
		}
		return cur(num);
	}

	/// <summary>
	/// Only the first int decides. The other 28 of the 32 bytes copied by AssignMapEntry are
	/// ignored.
	/// </summary>
	[SpecialName]
	public static unsafe int MapEntriesEqual(dtsFileMapEntry* a, dtsFileMapEntry* other)
	{
		return (*(int*)a == *(int*)other) ? 1 : 0;
	}

	/// <summary>
	/// AssignMapEntry and CopyMapEntry both copy all 32 bytes with memmove and return the
	/// destination.
	/// </summary>
	[SpecialName]
	public static unsafe dtsFileMapEntry* AssignMapEntry(dtsFileMapEntry* a, dtsFileMapEntry* other)
	{
		memmove((void*)a, (void*)other, 32u);
		return a;
	}

	public static unsafe dtsFileMapEntry* CopyMapEntry(dtsFileMapEntry* a, dtsFileMapEntry* other)
	{
		memmove((void*)a, (void*)other, 32u);
		return a;
	}
}
