internal partial class Module
{
    /// <summary>
    /// Runs caa first. It then calls cav with the int at offset 88 only when three tests pass: the
    /// byte at offset 9 is nonzero, bit value 16 is set in the flag word at offset 24, and cgo
    /// finds xi in the string at offset 80 (a result of 0 or more). Whatever the outcome, bit value
    /// 2 of the flag word is then cleared and the int at offset 12 is reset to 0.
    /// </summary>
    public static unsafe void bzh(DFile* a)
	{
		caa(a);
		if (*(byte*)((nint)a + 9) != 0 && (*(int*)((nint)a + 24) & 16) != 0 && cgo((DString*)((nint)a + 80), xi, 0) >= 0)
		{
			cav(*(int*)((nint)a + 88));
		}
		*(int*)((nint)a + 24) = *(int*)((nint)a + 24) & -3;
		*(int*)((nint)a + 12) = 0;
	}
	/// <summary>
	/// Returns 1 unless the int at offset 4 is -1. bzp stores cam's result in that slot, and the
	/// slot holds -1 when the open failed.
	/// </summary>
	public static unsafe int bzi(DFile* a)
	{
		int isOpen;
		if (*(int*)((nint)a + 4) == -1)
		{
			isOpen = 0;
		}
		else
		{
			isOpen = 1;
		}
		return isOpen;
	}
	public static unsafe long bzl(DFile* a)
	{
		return (*(long*)((nint)a + 72));
	}
	/// <summary>
	/// Records GetLastError in the int at offset 28, the same slot bzp fills when cam returns -1.
	/// </summary>
	public static unsafe void bzm(DFile* a)
	{
		*(int*)((nint)a + 28) = (int)(GetLastError());
	}
	/// <summary>
	/// Makes the same test as bzi; cdr reaches it for the DFile embedded in a DFileInputStream.
	/// </summary>
	public static unsafe int bzo(DFile* a)
	{
		int isOpen;
		if (*(int*)((nint)a + 4) == -1)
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
	/// Translates the flag word at offset 24 into arguments for cam and stores cam's result at
	/// offset 4. On success it adds one to the global xl, sets the byte at offset 8 and calls bzr;
	/// on failure it records GetLastError at offset 28 instead. The masks at offsets 16 and 20 are
	/// rebuilt from zero on every call, so bits from an earlier open never carry over.
	/// </summary>
	public static unsafe void bzp(DFile* a)
	{
		caa(a);
		*(int*)((nint)a + 16) = 0;
		uint flags = *(uint*)((nint)a + 24);
		// Bit value 8 sets the top bit (int.MinValue) and bit value 16 adds 0x40000000, so with
		// both set the mask is 0xC0000000.
		if ((flags & 8) != 0)
		{
			*(int*)((nint)a + 16) = int.MinValue;
		}
		if ((flags & 16) != 0)
		{
			*(int*)((nint)a + 16) = *(int*)((nint)a + 16) | 1073741824;
		}
		*(int*)((nint)a + 20) = 0;
		// Bit values 128 and 256 map to bits 1 and 2 of the mask at offset 20.
		if ((flags & 128) != 0)
		{
			*(int*)((nint)a + 20) = 1;
		}
		if ((flags & 256) != 0)
		{
			*(int*)((nint)a + 20) = *(int*)((nint)a + 20) | 2;
		}
		int disposition;
		void* handle;
		// Bits 64 and 32 choose the disposition: 0x60 gives 2, 0x40 alone gives 5, 0x20 alone
		// gives 4, and neither gives 3. bzz clears bit 64 before calling here, so through bzz only
		// 4 or 3 can be chosen.
		uint truncateFlag = flags >> 6 & 1;
		if (truncateFlag != 0 && (flags & 32) != 0)
		{
			disposition = 2;
		}
		else if (truncateFlag != 0)
		{
			disposition = 5;
		}
		else
		{
			int openDisposition;
			if ((flags & 32) != 0)
			{
				openDisposition = 4;
			}
			else
			{
				openDisposition = 3;
			}
			disposition = openDisposition;
		}
		handle = cam(*(int*)((nint)a + 88), *(uint*)((nint)a + 16), *(uint*)((nint)a + 20), 0, (uint)disposition, 268435584, 0);
		*(int*)((nint)a + 4) = (int)handle;
		if ((nint)handle != -1)
		{
			xl = xl + 1;
			*(sbyte*)((nint)a + 8) = 1;
			bzr(a);
		}
		else
		{
			*(int*)((nint)a + 28) = (int)(GetLastError());
		}
	}
	/// <summary>
	/// xl rises by one on each successful open in bzp, and this returns xl minus xm.
	/// </summary>
	public static int bzv()
	{
		return xl - xm;
	}
	/// <summary>
	/// Opens without bit value 64. It saves that bit, clears it so that bzp can pick only
	/// disposition 4 or 3, calls bzp, then restores the bit. It returns 0 on success and -1 (~0)
	/// when offset 4 holds -1 afterwards.
	/// </summary>
	public static unsafe int bzz(DFile* a)
	{
		caa(a);
		uint flags = *(uint*)((nint)a + 24);
		int savedBit = (int)flags >>> 6 & 1;
		*(int*)((nint)a + 24) = (int)flags & -65;
		bzp(a);
		*(int*)((nint)a + 24) = *(int*)((nint)a + 24) ^ (savedBit << 6 ^ *(int*)((nint)a + 24)) & 64;
		int result = 0;
		if (*(int*)((nint)a + 4) == -1)
		{
			result = ~result;
		}
		return result;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static unsafe CUnicodeWinApi* cad(CUnicodeWinApi* a)
	{
		caf(a);
		return a;
	}
	/// <summary>
	/// Returns true when bit value 16 of cao's result is clear. A result of uint.MaxValue gives
	/// false, so caq and cas are both false for a name cao cannot read.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static unsafe bool caq(sbyte* fn)
	{
		uint attributes = cao(fn);
		if (attributes == uint.MaxValue)
		{
			return false;
		}
		return (byte)(~(attributes >> 4) & 1) != 0;
	}
	/// <summary>
	/// True whenever cao does not return uint.MaxValue, whatever attribute bits are set.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static unsafe bool car(sbyte* fn)
	{
		int exists;
		if (cao(fn) != uint.MaxValue)
		{
			exists = 1;
		}
		else
		{
			exists = 0;
		}
		return exists != 0;
	}
	/// <summary>
	/// Makes the opposite bit test to caq: true only when bit value 16 is set.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static unsafe bool cas(sbyte* fn)
	{
		uint attributes = cao(fn);
		if (attributes == uint.MaxValue)
		{
			return false;
		}
		return (byte)(attributes >> 4 & 1) != 0;
	}
	public static unsafe void caw(DFile* a)
	{
		byz(a);
	}
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static unsafe bool cax(DFile* a)
	{
		return true;
	}
	/// <summary>
	/// Reports bit value 8 of the flag word, the bit bzp turns into the top bit of the mask at
	/// offset 16.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static unsafe bool cay(DFile* a)
	{
		return (byte)(*(uint*)((nint)a + 24) >>> 3 & 1) != 0;
	}
	/// <summary>
	/// Reports bit value 16, which bzp turns into 0x40000000 and which bzh also tests.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static unsafe bool caz(DFile* a)
	{
		return (byte)(*(uint*)((nint)a + 24) >>> 4 & 1) != 0;
	}
	/// <summary>
	/// Returns the field that cfx doubles into a byte count when it copies the wide string.
	/// </summary>
	public static unsafe int cbc(DWString* a)
	{
		return (*(int*)((nint)a + 4));
	}
	/// <summary>
	/// A null text is passed on with length 0 instead of going to wcslen.
	/// </summary>
	public static unsafe void cbd(DString* a, ushort* text)
	{
		int length;
		if (text != null)
		{
			length = (int)(wcslen(text));
		}
		else
		{
			length = 0;
		}
		cbd(a, text, length);
	}
	/// <summary>
	/// True when cgo, searching from position 0, returns a non-negative index.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static unsafe bool cbe(DString* a, sbyte* substr)
	{
		int found;
		if (cgo(a, substr, 0) < 0)
		{
			found = 0;
		}
		else
		{
			found = 1;
		}
		return found != 0;
	}
	/// <summary>
	/// Formats v in base 16 into the object's own storage, with 64 as the size argument; cbh
	/// returns that same storage.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static unsafe HexNum* cbg(HexNum* a, long v)
	{
		I64_to_A(v, (sbyte*)a, 64, 16);
		return a;
	}
	public static unsafe sbyte* cbh(HexNum* a)
	{
		return (sbyte*)a;
	}
	/// <summary>
	/// Recognises the object by the marker 2004313702 at offset 48. A null pointer or any other
	/// value yields null.
	/// </summary>
	public static unsafe DInputStreamBase* cbs(void* pData)
	{
		if (pData != null && *(int*)((nint)pData + 48) == 2004313702)
		{
			return (DInputStreamBase*)pData;
		}
		return (DInputStreamBase*)(0);
	}
	/// <summary>
	/// Stores code at offset 1832 and copies msg into the string at 1836; cbu later copies that
	/// code to offset 62 of the stream descriptor.
	/// </summary>
	public static unsafe void cbt(DInputStreamBase* a, int code, sbyte* msg)
	{
		*(int*)((nint)a + 1832) = code;
		cgi((DString*)((nint)a + 1836), msg);
	}
	/// <summary>
	/// Fills the flat descriptor dest from a. Pointers are stored as 32-bit ints, the globals yy,
	/// yp, yq, yo and yn are copied in, and the block at a+52 supplies the name pointer and the
	/// size. The unaligned dest offsets must stay in step with cdh and cdo, which read them back.
	/// </summary>
	public static unsafe void cbu(DInputStreamBase* a, dtsInputStream* dest)
	{
		*(int*)((nint)dest + 26) = (int)(a);
		*(int*)((nint)dest + 30) = yy;
		*(int*)((nint)dest + 94) = yp;
		*(int*)((nint)dest + 38) = yq;
		*(int*)((nint)dest + 78) = yo;
		*(int*)((nint)dest + 34) = yn;
		DInputStreamBase* info = (DInputStreamBase*)((nint)a + 52);
		*(int*)((nint)dest) = (int)(info);
		*(int*)((nint)dest + 42) = (int)((nint)a + 564);
		// A blank name at offset 1824 is stored as 0.
		int name = *(int*)((nint)a + 1824);
		if (!strIsBlank(name))
		{
			*(int*)((nint)dest + 4) = name;
		}
		else
		{
			*(int*)((nint)dest + 4) = 0;
		}
		long size;
		DInputStreamBase* fileInfo = info;
		// The 64-bit size at offset 1606 is used when it is nonzero; otherwise the 32-bit field at
		// 1024 is used, the same fallback as ceb.
		long size64 = *(long*)((nint)fileInfo + 1606);
		if (size64 != 0)
		{
			size = size64;
		}
		else
		{
			size = *(int*)((nint)fileInfo + 1024);
		}
		cwx((dtsInputStream*)(dest), size);
		// Two 7-byte blocks go to dest offsets 12 and 19, the offsets cdh copies from.
		for (int i = 0; i < 7; i++)
		{
			*(byte*)((nint)dest + 12 + i) = *(byte*)((nint)a + 1080 + i);
		}
		for (int i = 0; i < 7; i++)
		{
			*(byte*)((nint)dest + 19 + i) = *(byte*)((nint)a + 1087 + i);
		}
		*(int*)((nint)dest + 46) = (int)(clz((DStringSet*)((nint)a + 4)));
		*(int*)((nint)dest + 62) = *(int*)((nint)a + 1832);
		*(int*)((nint)dest + 58) = *(int*)((nint)a + 1844);
		*(int*)((nint)dest + 50) = *(int*)((nint)a + 1852);
	}
	/// <summary>
	/// Removes bytes bytes at offset from the buffer whose pointer is at offset 1860 and whose used
	/// length is at 1872. An offset at or past the end does nothing, and a range that runs past the
	/// end cuts the length to offset. Otherwise the tail shifts down: length 10, offset 3 and bytes
	/// 4 move 3 bytes from index 7 to index 3 and leave length 6. The read position at 1868 is not
	/// changed.
	/// </summary>
	public static unsafe void ccc(DMemoryInputStream* a, int offset, int bytes)
	{
		int length = *(int*)((nint)a + 1872);
		if (offset < length)
		{
			if (offset + bytes > length)
			{
				*(int*)((nint)a + 1872) = offset;
			}
			else
			{
				sbyte* start = (sbyte*)(*(int*)((nint)a + 1860) + offset);
				memmove(start, (void*)((nint)start + bytes), (uint)(length - offset - bytes));
				*(int*)((nint)a + 1872) = *(int*)((nint)a + 1872) - bytes;
			}
		}
	}
	/// <summary>
	/// Copies from the read position at offset 1868 and advances it by the returned count. A
	/// request that reaches the end is cut: length 10, position 8 and bytes 5 copy 2. If the
	/// position is already past the length, the count goes negative, nothing is copied, and the
	/// position moves back to the length.
	/// </summary>
	public static unsafe int ccf(DMemoryInputStream* a, void* dest, int bytes)
	{
		int position = *(int*)((nint)a + 1868);
		int length = *(int*)((nint)a + 1872);
		if (position + bytes >= length)
		{
			bytes = length - position;
		}
		if (bytes > 0)
		{
			memmove(dest, (void*)(*(int*)((nint)a + 1860) + position), (uint)(bytes));
		}
		*(int*)((nint)a + 1868) = *(int*)((nint)a + 1868) + bytes;
		return bytes;
	}
	/// <summary>
	/// Stores where, narrowed to int, as the read position; ccf handles bounds on later reads.
	/// </summary>
	public static unsafe void ccg(DMemoryInputStream* a, long where)
	{
		*(int*)((nint)a + 1868) = (int)(where);
	}
	public static unsafe void cco(DFileInputStream* a, long where)
	{
		*(long*)((nint)a + 1952) = where;
	}
	/// <summary>
	/// Recognises a data source by the marker 33686018 at offset 4. Null or any other value yields
	/// null.
	/// </summary>
	public static unsafe DDataSourceBase* ccz(void* pData)
	{
		if (pData != null && *(int*)((nint)pData + 4) == 33686018)
		{
			return (DDataSourceBase*)pData;
		}
		return (DDataSourceBase*)(0);
	}
	/// <summary>
	/// Requires ccz's marker and also 50529027 at offset 224, so any pointer accepted here is also
	/// accepted by ccz.
	/// </summary>
	public static unsafe DDataSourceBase2* cdf(void* pData)
	{
		if (pData != null && *(int*)((nint)pData + 4) == 33686018 && *(int*)((nint)pData + 224) == 50529027)
		{
			return (DDataSourceBase2*)pData;
		}
		return (DDataSourceBase2*)(0);
	}
	/// <summary>
	/// Lets cyo copy the base part, then sets the string properties at offsets 76 and 104 from
	/// other's fields at 4 and 20.
	/// </summary>
	public static unsafe void cdg(DDataSourceFileInfo* a, dtsDataSourceFileInfo* other)
	{
		cyo((dtsDataSourceFileInfo*)(a), other);
		bgd((DStringProperty*)((nint)a + 76), *(int*)((nint)other + 4));
		bgd((DStringProperty*)((nint)a + 104), *(int*)((nint)other + 20));
	}
	/// <summary>
	/// Takes the name from stream offset 0 and the two 7-byte blocks from offsets 12 and 19. For
	/// the size it uses the 64-bit field at 86 only when that is positive, and otherwise the 32-bit
	/// field at 8.
	/// </summary>
	public static unsafe void cdh(DDataSourceFileInfo* a, dtsInputStream* stream)
	{
		bgd((DStringProperty*)((nint)a + 76), *(int*)((nint)stream));
		for (int i = 0; i < 7; i++)
		{
			*(byte*)((nint)a + 24 + i) = *(byte*)((nint)stream + 12 + i);
		}
		for (int i = 0; i < 7; i++)
		{
			*(byte*)((nint)a + 31 + i) = *(byte*)((nint)stream + 19 + i);
		}
		long size;
		long size64 = *(long*)((nint)stream + 86);
		if (size64 > 0)
		{
			size = size64;
		}
		else
		{
			size = *(int*)((nint)stream + 8);
		}
		*(long*)((nint)a + 8) = size;
	}
	/// <summary>
	/// Starts empty and unowned, with the count at 0, the data pointer at 4 and the ownership flag
	/// at 8. Only a positive aSize allocates, through cdz.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static unsafe dz* cdi(dz* a, int aSize)
	{
		*(int*)((nint)a) = 0;
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		if (aSize > 0)
		{
			cdz(a, aSize);
		}
		return a;
	}
	/// <summary>
	/// Frees the data with dob only when the ownership flag is set, then clears all three fields;
	/// cdn does the same.
	/// </summary>
	public static unsafe void cdj(dz* a)
	{
		uint data = *(uint*)((nint)a + 4);
		if (data != 0 && *(int*)((nint)a + 8) != 0)
		{
			dob(data);
		}
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		*(int*)((nint)a) = 0;
	}
	/// <summary>
	/// Adopts pData after freeing any owned old buffer. fShouldDelete decides whether a later cdj,
	/// cdn, cdk or cdz frees pData.
	/// </summary>
	public static unsafe void cdk(dz* a, sbyte* pData, int aCount, int fShouldDelete)
	{
		uint data = *(uint*)((nint)a + 4);
		if (data != 0 && *(int*)((nint)a + 8) != 0)
		{
			dob(data);
		}
		*(int*)((nint)a + 4) = (int)pData;
		*(int*)((nint)a) = aCount;
		*(int*)((nint)a + 8) = fShouldDelete;
	}
	/// <summary>
	/// Clears the fields without calling dob, whatever the ownership flag says.
	/// </summary>
	public static unsafe void cdl(dz* a)
	{
		*(int*)((nint)a) = 0;
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
	}
	public static unsafe long cdm(DMemoryInputStream* a)
	{
		return (*(int*)((nint)a + 1868));
	}
	public static unsafe void cdn(dz* a)
	{
		uint data = *(uint*)((nint)a + 4);
		if (data != 0 && *(int*)((nint)a + 8) != 0)
		{
			dob(data);
		}
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		*(int*)((nint)a) = 0;
	}
	/// <summary>
	/// Applies the same size rule as cdh.
	/// </summary>
	public static unsafe long cdo(dtsInputStream* a)
	{
		long size = *(long*)((nint)a + 86);
		if (size > 0)
		{
			return size;
		}
		return (*(int*)((nint)a + 8));
	}
	public static unsafe int cdr(DFileInputStream* a)
	{
		return bzo((DFile*)((nint)a + 1856));
	}
	/// <summary>
	/// Always stores the full size at offset 1606. The 32-bit copy at 1024 gets the value only when
	/// it fits, so 3,000,000,000 stores 0 there and ceb returns the 64-bit field.
	/// </summary>
	public static unsafe void cds(dtsFileInfo* a, long s)
	{
		*(long*)((nint)a + 1606) = s;
		if (s > 2147483647)
		{
			*(int*)((nint)a + 1024) = 0;
		}
		else
		{
			*(int*)((nint)a + 1024) = (int)(s);
		}
	}
	/// <summary>
	/// Returns the data pointer of the dz at offset 1856, the buffer that cdx allocates.
	/// </summary>
	public static unsafe sbyte* cdv(DMemoryInputStream* a)
	{
		return (sbyte*)(*(int*)((nint)a + 1860));
	}
	public static unsafe int cdw(DMemoryInputStream* a)
	{
		return (*(int*)((nint)a + 1872));
	}
	/// <summary>
	/// Replaces the buffer that ccc, ccf and cdv read through offset 1860; the length at 1872 is
	/// left as it was.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static unsafe bool cdx(DMemoryInputStream* a, int size)
	{
		return cdz((dz*)((nint)a + 1856), size);
	}
	public static unsafe sbyte* cdy(dz* a)
	{
		return (sbyte*)(*(int*)((nint)a + 4));
	}
	/// <summary>
	/// Always releases the old buffer, freeing it only if owned, before doc is asked for aCount
	/// bytes. On success the new buffer is owned, the count is aCount and the result is true. On
	/// failure with aCount over 3 it retries with 3 and still returns false, so cdz(a, 1000)
	/// failing and cdz(a, 3) succeeding leaves an owned 3-byte buffer and a false result.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static unsafe bool cdz(dz* a, int aCount)
	{
		int data;
		uint oldData = *(uint*)((nint)a + 4);
		if (oldData != 0 && *(int*)((nint)a + 8) != 0)
		{
			dob(oldData);
		}
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		*(int*)((nint)a) = 0;
		data = doc((uint)aCount);
		*(int*)((nint)a + 4) = data;
		if (data != 0)
		{
			*(int*)((nint)a + 8) = 1;
			*(int*)((nint)a) = aCount;
			return true;
		}
		if (aCount > 3)
		{
			cdz(a, 3);
		}
		return false;
	}
	public static unsafe sbyte* cea(DStringSetProperty* a)
	{
		return clz((DStringSet*)(a));
	}
	/// <summary>
	/// Prefers the 64-bit size when it is nonzero and falls back to the 32-bit field that cds
	/// fills.
	/// </summary>
	public static unsafe long ceb(dtsFileInfo* a)
	{
		long size = *(long*)((nint)a + 1606);
		if (size != 0)
		{
			return size;
		}
		return (*(int*)((nint)a + 1024));
	}
	/// <summary>
	/// Does nothing unless the byte at offset 188 is set. Then cej runs, and when the byte at 186
	/// is zero (ceo clears it) and the name at 152 is not blank, ceq gets that name and the byte at
	/// 185 as a bool.
	/// </summary>
	public static unsafe void cen(DLogger* a)
	{
		if (*(sbyte*)((nint)a + 188) != 0)
		{
			cej(a);
			if (*(sbyte*)((nint)a + 186) == 0)
			{
				int fileName = *(int*)((nint)a + 152);
				if (!strIsBlank(fileName))
				{
					ceq(a, fileName, *(byte*)((nint)a + 185) != 0);
				}
			}
		}
	}
	public static unsafe void ceo(DLogger* a)
	{
		*(sbyte*)((nint)a + 186) = 0;
	}
	public static unsafe void cer(DLogger* a, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool v)
	{
		*(bool*)((nint)a + 187) = v;
	}
	public static unsafe void ces(DLogger* a, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool v)
	{
		*(bool*)((nint)a + 184) = v;
	}
	public static unsafe int cev(DLogger* a)
	{
		return 1;
	}
	public static unsafe void cfa(DLogger* a, sbyte* folder, sbyte* filter)
	{
	}
	/// <summary>
	/// Each cfb, dpf and dpg overload forwards to cet on the global ajl and does nothing while ajl
	/// is null.
	/// </summary>
	public static unsafe void cfb(sbyte* s, sbyte* a, sbyte* b)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, a, b);
		}
	}
	public static unsafe void cfb(sbyte* s, ushort* a, ushort* b)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, a, b);
		}
	}
	public static unsafe void cfb(sbyte* s, sbyte* t)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, t);
		}
	}
	public static unsafe void cfb(sbyte* s, int v)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, v);
		}
	}
	public static unsafe void cfb(sbyte* s, long v)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, v);
		}
	}
	/// <summary>
	/// Widens the uint to long so that values above int.MaxValue reach cet as positive numbers.
	/// </summary>
	public static unsafe void cfb(sbyte* s, uint v)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, (long)v);
		}
	}
	public static unsafe void dpf(sbyte* s, int v)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, v);
		}
	}
	public static unsafe void dpg(sbyte* s, uint v)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, (long)v);
		}
	}
	public static unsafe void cfb(sbyte* s, void* ptr)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, ptr);
		}
	}
	public static unsafe void cfb(sbyte* s)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s);
		}
	}
	public static unsafe void cfb(sbyte* s, int a, int b)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, a, b);
		}
	}
	/// <summary>
	/// Forwards to cez on ajl; cfe below does the same with cey, under the same null check.
	/// </summary>
	public static unsafe void cfc(sbyte* fn, sbyte* what)
	{
		if (ajl != null)
		{
			cez((Logger*)(ajl), fn, what);
		}
	}
	public static unsafe void cfd(sbyte* fn, sbyte* filter)
	{
	}
	public static unsafe void cfe(sbyte* a, sbyte* b, sbyte* c)
	{
		if (ajl != null)
		{
			cey((Logger*)(ajl), a, b, c);
		}
	}
	public static unsafe void cfb(ushort* s, ushort* a, ushort* b)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, a, b);
		}
	}
	public static unsafe void cfb(ushort* s, ushort* t)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, t);
		}
	}
	public static unsafe void cfb(ushort* s, int v)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, v);
		}
	}
	public static unsafe void cfb(ushort* s, void* ptr)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, ptr);
		}
	}
	public static unsafe void cfb(ushort* s)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s);
		}
	}
	public static unsafe void cfb(ushort* s, int a, int b)
	{
		if (ajl != null)
		{
			cet((Logger*)(ajl), s, a, b);
		}
	}
	/// <summary>
	/// cfn and cfo step the int at offset 192 down and up by one.
	/// </summary>
	public static unsafe void cfn(DLogger* a)
	{
		*(int*)((nint)a + 192) = *(int*)((nint)a + 192) + -1;
	}
	public static unsafe void cfo(DLogger* a)
	{
		*(int*)((nint)a + 192) = *(int*)((nint)a + 192) + 1;
	}
	/// <summary>
	/// The byte is reinterpreted as sbyte, so 200 reaches bsi as -56.
	/// </summary>
	public static unsafe DString* bgx(DString* a, byte c)
	{
		bsi(a, *(sbyte*)(&c));
		return a;
	}
	/// <summary>
	/// Frees the pointer at offset 8 only when the byte at 12 marks it owned, clearing that byte.
	/// The pointer is zeroed in every case.
	/// </summary>
	public static unsafe void cfq(DString80* a)
	{
		DString80* ownsField;
		uint data;
		DString80* dataField = (DString80*)((nint)a + 8);
		data = *(uint*)(dataField);
		if (data != 0)
		{
			ownsField = (DString80*)((nint)a + 12);
			if (*(sbyte*)(ownsField) != 0)
			{
				dob(data);
				*(sbyte*)(ownsField) = 0;
			}
		}
		*(int*)(dataField) = 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static unsafe DString80* cfr(DString80* a)
	{
		cfy((DString*)(a), (sbyte*)((nint)a + 16), 80, false, false);
		return a;
	}
	public static unsafe sbyte* cfs(PadHexNum* a)
	{
		return (sbyte*)a;
	}
	/// <summary>
	/// Caps nChars at 63, so a request for 100 digits uses 63. v is written in base 16, padded with
	/// '0' (48).
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static unsafe PadHexNum* cft(PadHexNum* a, int v, uint nChars)
	{
		if (nChars > 63U)
		{
			nChars = 63U;
		}
		dph(v, (sbyte*)a, nChars, (sbyte)48, 16);
		return a;
	}
	public static uint _Min(uint a, uint b)
	{
		if (a > b)
		{
			return b;
		}
		return a;
	}
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static unsafe bool strFormatNum(int v, sbyte* dest, uint maxDigits, sbyte padChar, int radix)
	{
		return dph(v, dest, maxDigits, padChar, radix);
	}
	/// <summary>
	/// Widens each byte to a 16-bit unit. buffSize counts output units including the terminator, so
	/// "abc" with buffSize 3 copies "ab", writes the terminator and returns 2. An empty source
	/// gives just the terminator and 0, and with buffSize 0 nothing is written.
	/// </summary>
	public static unsafe int AnsiToUnicode(ushort* dest, sbyte* aSource, int buffSize)
	{
		byte* source = (byte*)aSource;
		int resultCount = 0;
		if (*(byte*)aSource != 0)
		{
			while (buffSize > 1)
			{
				*(short*)dest = *source;
				dest = dest + 1;
				source = source + 1;
				buffSize = buffSize - 1;
				resultCount = resultCount + 1;
				if (*source == 0)
				{
					break;
				}
			}
		}
		if (buffSize > 0)
		{
			*(short*)dest = 0;
		}
		return resultCount;
	}
	/// <summary>
	/// Follows the same limits as AnsiToUnicode. Each unit is cut to its low byte, so 0x0141
	/// becomes 0x41.
	/// </summary>
	public static unsafe int UnicodeToAnsi(sbyte* aDest, ushort* source, int buffSize)
	{
		byte* dest = (byte*)aDest;
		int resultCount = 0;
		ushort ch = *source;
		if (ch != 0)
		{
			while (buffSize > 1)
			{
				*(sbyte*)dest = (sbyte)(ch);
				dest = dest + 1;
				source = source + 1;
				buffSize = buffSize - 1;
				resultCount = resultCount + 1;
				ch = *source;
				if (ch == 0)
				{
					break;
				}
			}
		}
		if (buffSize > 0)
		{
			*(sbyte*)dest = 0;
		}
		return resultCount;
	}
	/// <summary>
	/// Changes only ASCII A-Z; bytes 128 and above are negative as sbyte and come back unchanged.
	/// cfv is the mirror for a-z.
	/// </summary>
	public static int cfu(sbyte c)
	{
		if (c >= 65 && c <= 90)
		{
			return (int)(c) + 32;
		}
		return (int)(c);
	}
	public static int cfv(sbyte c)
	{
		if (c >= 97 && c <= 122)
		{
			return (int)(c) - 32;
		}
		return (int)(c);
	}
	/// <summary>
	/// Works in place and returns the start; a null pointer comes back as null.
	/// </summary>
	public static unsafe sbyte* strlwr(sbyte* s)
	{
		sbyte* start = s;
		if (s != null)
		{
			for (; *s != 0; s++)
			{
				*s = (sbyte)cfu(*s);
			}
		}
		return start;
	}
	public static unsafe sbyte* strupr(sbyte* s)
	{
		sbyte* start = s;
		if (s != null)
		{
			for (; *s != 0; s++)
			{
				*s = (sbyte)cfv(*s);
			}
		}
		return start;
	}
	public static unsafe sbyte* ultoa(uint i, sbyte* dest, int radix)
	{
		I64_to_A(i, dest, 34, (uint)radix);
		return dest;
	}
	public static unsafe sbyte* itoa(int i, sbyte* dest, int radix)
	{
		return ltoa(i, dest, radix);
	}
	/// <summary>
	/// Folds both sides with cfv and returns the raw difference, so "abc" against "ABD" gives 'C' -
	/// 'D' = -1. Null counts as empty: null against "x" gives -1, and two nulls give 0.
	/// </summary>
	public static unsafe int stricmp(sbyte* a, sbyte* b)
	{
		if (a != null)
		{
			while (b != null && *a != 0 && *b != 0)
			{
				int diff = cfv(*a) - cfv(*b);
				if (diff != 0)
				{
					return diff;
				}
				a++;
				b++;
			}
			if (*a != 0)
			{
				return 1;
			}
		}
		if (b != null && *b != 0)
		{
			return -1;
		}
		return 0;
	}
	/// <summary>
	/// Compares at most len characters, so "abc" and "abd" with len 2 give 0. Unlike stricmp, null
	/// sorts below any non-null string, even an empty one.
	/// </summary>
	public static unsafe int strnicmp(sbyte* a, sbyte* b, uint len)
	{
		if (a == null)
		{
			return b == null ? 0 : -1;
		}
		if (b == null)
		{
			return 1;
		}
		for (; len > 0; len--)
		{
			if (*a == 0 || *b == 0)
			{
				if (*a != 0)
				{
					return 1;
				}
				return *b == 0 ? 0 : -1;
			}
			int diff = cfv(*a) - cfv(*b);
			if (diff != 0)
			{
				return diff;
			}
			a++;
			b++;
		}
		return 0;
	}
	/// <summary>
	/// Follows stricmp's rules for 16-bit strings, folding each unit with toupper; wcsnicmp mirrors
	/// strnicmp in the same way.
	/// </summary>
	public static unsafe int wcsicmp(ushort* a, ushort* b)
	{
		if (a != null)
		{
			while (b != null && *a != 0 && *b != 0)
			{
				int diff = toupper(*a) - toupper(*b);
				if (diff != 0)
				{
					return diff;
				}
				a++;
				b++;
			}
			if (*a != 0)
			{
				return 1;
			}
		}
		if (b != null && *b != 0)
		{
			return -1;
		}
		return 0;
	}
	public static unsafe int wcsnicmp(ushort* a, ushort* b, uint len)
	{
		if (a == null)
		{
			return b == null ? 0 : -1;
		}
		if (b == null)
		{
			return 1;
		}
		for (; len > 0; len--)
		{
			if (*a == 0 || *b == 0)
			{
				if (*a != 0)
				{
					return 1;
				}
				return *b == 0 ? 0 : -1;
			}
			int diff = toupper(*a) - toupper(*b);
			if (diff != 0)
			{
				return diff;
			}
			a++;
			b++;
		}
		return 0;
	}
	/// <summary>
	/// Searches for a terminator only within maxlen bytes and returns maxlen when memchr finds
	/// none.
	/// </summary>
	public static unsafe uint strnlen(sbyte* s, uint maxlen)
	{
		sbyte* sp = (sbyte*)(memchr(s, 0, (uint)(maxlen)));
		if (sp != null)
		{
			return (uint)((nint)sp - (nint)s);
		}
		return maxlen;
	}
	/// <summary>
	/// bZeroPad picks '0' (48) or 0 as the pad character. v is reinterpreted as int and written in
	/// base 16.
	/// </summary>
	public static unsafe void strHex(uint v, sbyte* dest, int maxDigits, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bZeroPad)
	{
		uint value = v;
		sbyte* buffer = dest;
		int digits = maxDigits;
		sbyte padChar;
		if (!bZeroPad)
		{
			padChar = 0;
		}
		else
		{
			padChar = 48;
		}
		strFormatNum(unchecked((int)value), buffer, (uint)(digits), padChar, 16);
	}
	/// <summary>
	/// Tries each start position in s and returns a pointer to the first case-insensitive match.
	/// Null or empty arguments give null.
	/// </summary>
	public static unsafe sbyte* stristr(sbyte* s, sbyte* sub)
	{
		if (sub != null && *(sbyte*)(sub) != 0 && s != null && *(sbyte*)(s) != 0)
		{
			uint length = strlen(sub);
			do
			{
				if (_strnicmp(s, sub, length) == 0)
				{
					return s;
				}
				s = (sbyte*)((nint)s + 1);
			}
			while (*(sbyte*)(s) != 0);
			return (sbyte*)(0);
		}
		return (sbyte*)(0);
	}
	/// <summary>
	/// Starts at textLength - subLength and steps back one byte at a time, so "abcabc" with "bc"
	/// matches at index 4 on the first try. When sub is longer than text the start lies before text
	/// and the loop never runs.
	/// </summary>
	public static unsafe sbyte* strrstr(sbyte* text, sbyte* sub)
	{
		if (sub != null && *(sbyte*)(sub) != 0 && text != null && *(sbyte*)(text) != 0)
		{
			sbyte* p;
			uint subLength = strlen(sub);
			uint textLength = strlen(text);
			p = (sbyte*)((int)(textLength - subLength) + (nint)text);
			while ((nuint)(nint)p >= (nuint)(nint)text)
			{
				if (strncmp(p, sub, subLength) == 0)
				{
					return p;
				}
				p = (sbyte*)((nint)p - 1);
			}
			return (sbyte*)(0);
		}
		return (sbyte*)(0);
	}
	/// <summary>
	/// Returns 1 for null, for an empty string, and for a string made only of spaces and characters
	/// 9 to 13.
	/// </summary>
	public static unsafe int wcsIsBlank(ushort* p)
	{
		if (p == null)
		{
			return 1;
		}
		while (*p != 0)
		{
			ushort ch = *p;
			bool isSpace = ch == 32 || (ch >= 9 && ch <= 13);
			if (!isSpace)
			{
				return 0;
			}
			p++;
		}
		return 1;
	}
	/// <summary>
	/// cch counts 16-bit units, so cch 5 moves 10 bytes; memmove allows the ranges to overlap.
	/// </summary>
	public static unsafe void wcsmove(ushort* dest, ushort* source, int cch)
	{
		memmove((void*)(dest), (void*)(source), (uint)(cch) << 1);
	}
	public static unsafe std.el* cfx(std.el* @out, DString* s)
	{
		cop(@out, *(int*)((nint)s + 8));
		return @out;
	}
	/// <summary>
	/// Passes the pointer at offset 0 to coa with twice the unit count at offset 4 as a byte count,
	/// so 5 units give 10 bytes.
	/// </summary>
	public static unsafe std.el* cfx(std.el* @out, DWString* ws)
	{
		coa(@out, *(int*)ws, *(int*)((nint)ws + 4) << 1);
		return @out;
	}
}
