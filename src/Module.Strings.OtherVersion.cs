/*
 * Helpers for byte strings, wide strings, string sets, name/value maps, path tests and small
 * pointer arrays, all reached through raw pointers at fixed offsets. A DString holds its length at
 * offset 0, its capacity less the terminator at 4, its text pointer as a 32-bit int at 8, and a
 * byte at 12. A DWString holds its text pointer at 0, its length at 4, its capacity at 8, and an
 * embedded block record at 12. Many routines edit text in place and then reset the stored length
 * with strlen or wcslen, and search and suffix code trusts that stored length. Map methods change
 * the set embedded at offset 48 and then call cmm.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module
{
	/// <summary>
	/// Zeroes the length, capacity, text pointer and the byte at offset 12 before calling cfz with
	/// aSize, so cfz starts from an empty record.
	/// </summary>
	[SpecialName]
	public unsafe static DString* cfy(DString* a, int aSize)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		*(sbyte*)((nint)a + 12) = 0;
		cfz(a, aSize);
		return a;
	}

	/// <summary>
	/// Uses the same size formula that cge passes to chh; for 10 wide characters it gives 10*5+12 =
	/// 62.
	/// </summary>
	public static int cga(int wchars)
	{
		return wchars * 5 + 12;
	}

	/// <summary>
	/// Returns true when every byte among the first len bytes is at most 127. A negative len means
	/// the length is measured with strlen, and a zero length returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool cgb(sbyte* s, int len)
	{
		if (len < 0)
		{
			len = (int)strlen(s);
		}
		int index = 0;
		byte* cursor = (byte*)s;
		if (0 < len)
		{
			do
			{
				// Bytes are read unsigned, so values 128 to 255 fail the test instead of showing
				// up as negative.
				byte ch = *cursor;
				cursor = (byte*)((nint)cursor + 1);
				if (ch > 127)
				{
					return false;
				}
				index++;
			}
			while (index < len);
		}
		return true;
	}

	/// <summary>
	/// Tests case-insensitively whether the text at offset 8 starts with s. With bSkipSpaces,
	/// leading space, tab, LF, VT, FF and CR are passed over first. An empty s compares zero
	/// characters and so matches.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool cgc(DString* a, sbyte* s, [MarshalAs(UnmanagedType.U1)] bool bSkipSpaces)
	{
		sbyte* text = (sbyte*)*(int*)((nint)a + 8);
		if (bSkipSpaces)
		{
			sbyte ch = *text;
			if (ch != 0)
			{
				do
				{
					int isSpace;
					// A character counts as whitespace when it is 32 or in 9..13; signed bytes
					// above 127 are negative and land in the not-space branch.
					if (ch > 32 || (
						ch != 32 &&
						(ch < 9 || ch > 13)))
					{
						isSpace = 0;
					}
					else
					{
						isSpace = 1;
					}
					if (isSpace == 0)
					{
						break;
					}
					text = (sbyte*)((nint)text + 1);
					ch = *text;
				}
				while (ch != 0);
			}
		}
		int prefixLen = (int)strlen(s);
		return _strnicmp(text, s, (uint)prefixLen) == 0;
	}

	/// <summary>
	/// Case-sensitive suffix test. Example: the text "file.txt" with length 8 and the suffix ".txt"
	/// starts comparing at offset 8-4 = 4. The stored length must match the real terminator,
	/// because strcmp runs to the NUL from that tail.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool cgd(DString* a, sbyte* s)
	{
		int suffixLen = (int)strlen(s);
		int textLen = *(int*)a;
		// A suffix longer than the stored length cannot match, so it is rejected before the
		// pointer arithmetic.
		if (suffixLen > textLen)
		{
			return false;
		}
		int text = *(int*)((nint)a + 8);
		int tail = text + textLen - suffixLen;
		return strcmp((sbyte*)tail, s) == 0;
	}

	/// <summary>
	/// Asks chh for nChars*5+12 bytes, the cga formula, and leaves the string untouched when that
	/// fails. It then encodes the wide text with dtssUtf8Encode into the buffer, using capacity+1
	/// as the size, and resets the length from strlen.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool cge(DString* a, ushort* s, int nChars)
	{
		if (!chh(a, nChars * 5 + 12))
		{
			return false;
		}
		dtssUtf8Encode((sbyte*)*(int*)((nint)a + 8), *(int*)((nint)a + 4) + 1, s, nChars, 0);
		uint textLen = strlen((sbyte*)*(int*)((nint)a + 8));
		*(int*)a = (int)textLen;
		return true;
	}

	/// <summary>
	/// Allocates length*2+2 bytes from doc, enough for length+1 wide units including the
	/// terminator, and fills them through the other cgg overload. Example: a length of 5 gives 12
	/// bytes. The caller owns the returned block.
	/// </summary>
	public unsafe static ushort* cgg(DString* a)
	{
		ushort* buffer = (ushort*)doc((uint)(*(int*)a * 2 + 2));
		cgg(a, buffer, *(int*)a + 1);
		return buffer;
	}

	/// <summary>
	/// Wraps a caller buffer with capacity aBufLen-1, which keeps one byte for the terminator. A
	/// negative aBufLen with bKeeptext measures the existing text with strlen and uses that as both
	/// length and capacity.
	/// </summary>
	[SpecialName]
	public unsafe static DString* cfy(DString* a, sbyte* aBuf, int aBufLen, [MarshalAs(UnmanagedType.U1)] bool bKeeptext, [MarshalAs(UnmanagedType.U1)] bool bNoStrlen)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 4) = aBufLen - 1;
		*(int*)((nint)a + 8) = (int)aBuf;
		*(sbyte*)((nint)a + 12) = 0;
		if (aBufLen < 0 && aBuf != null)
		{
			if (bKeeptext)
			{
				uint textLen = strlen(aBuf);
				*(int*)a = (int)textLen;
				*(int*)((nint)a + 4) = (int)textLen;
				return a;
			}
		}
		else if (bKeeptext && aBuf != null)
		{
			// With a known size, bNoStrlen sets both length and capacity to aBufLen. Otherwise the
			// length is the offset of the first NUL within aBufLen bytes, or aBufLen when there is
			// none. Example: "abc" in a 16-byte buffer gives length 3 and capacity 15.
			if (bNoStrlen)
			{
				*(int*)a = aBufLen;
				*(int*)((nint)a + 4) = aBufLen;
			}
			else
			{
				sbyte* terminator = (sbyte*)memchr(aBuf, 0, (uint)aBufLen);
				int textLen;
				if (terminator != null)
				{
					textLen = (int)((nint)terminator - (nint)aBuf);
				}
				else
				{
					textLen = aBufLen;
				}
				*(int*)a = textLen;
			}
			return a;
		}
		// Reached when the text is not kept: a buffer with at least one usable byte is emptied by
		// writing a NUL at its start.
		if (aBuf != null && aBufLen - 1 > 0)
		{
			*aBuf = 0;
			return a;
		}
		// With no usable caller buffer (null, or aBufLen of 1 or less), cfz is called with at
		// least 512.
		if (aBufLen < 512)
		{
			aBufLen = 512;
		}
		cfz(a, aBufLen);
		return a;
	}

	/// <summary>
	/// Short form of the constructor above that never keeps text. A 64-byte buffer gives capacity
	/// 63 and an empty string, while aBufLen 1 gives capacity 0 and falls through to cfz with 512.
	/// </summary>
	[SpecialName]
	public unsafe static DString* cfy(DString* a, sbyte* aBuf, int aBufLen)
	{
		*(int*)a = 0;
		int capacity = aBufLen - 1;
		*(int*)((nint)a + 4) = capacity;
		*(int*)((nint)a + 8) = (int)aBuf;
		*(sbyte*)((nint)a + 12) = 0;
		if (aBuf != null && capacity > 0)
		{
			*aBuf = 0;
		}
		else
		{
			if (aBufLen < 512)
			{
				aBufLen = 512;
			}
			cfz(a, aBufLen);
		}
		return a;
	}

	/// <summary>
	/// Calls cgj only when the two records hold different text pointers, so assigning a string to
	/// itself does nothing.
	/// </summary>
	public unsafe static DString* cgi(DString* a, DString* other)
	{
		if (*(int*)((nint)a + 8) != *(int*)((nint)other + 8))
		{
			cgj(a, other);
		}
		return a;
	}

	/// <summary>
	/// Upper-cases the text in place with strupr; the stored length does not change.
	/// </summary>
	public unsafe static void cgk(DString* a)
	{
		strupr((sbyte*)*(int*)((nint)a + 8));
	}

	public unsafe static void cgl(DString* a)
	{
		strlwr((sbyte*)*(int*)((nint)a + 8));
	}

	/// <summary>
	/// Searches case-insensitively from offset and returns the match index, or -1 for no match or a
	/// null or empty pattern. Candidates run while index &lt;= length - patternLen, so "Hello"
	/// searched for "LL" checks 0..3 and returns 2.
	/// </summary>
	public unsafe static int cgn(DString* a, sbyte* s, int offset)
	{
		if (s == null)
		{
			return -1;
		}
		int patternLen = (int)strlen(s);
		if (patternLen == 0)
		{
			return -1;
		}
		int index = offset;
		if (offset <= *(int*)a - patternLen)
		{
			int text = *(int*)((nint)a + 8);
			do
			{
				if (_strnicmp(s, (sbyte*)(text + index), (uint)patternLen) == 0)
				{
					return index;
				}
				index++;
			}
			while (index <= *(int*)a - patternLen);
		}
		return -1;
	}

	/// <summary>
	/// A zero c returns -1 here, because strchr would otherwise report the terminator's position as
	/// a match.
	/// </summary>
	public unsafe static int cgo(DString* a, sbyte c)
	{
		if (c == 0)
		{
			return -1;
		}
		sbyte* found = strchr((sbyte*)*(int*)((nint)a + 8), c);
		if (found != null)
		{
			return (int)((nint)found - *(int*)((nint)a + 8));
		}
		return -1;
	}

	/// <summary>
	/// Same scan as cgn, but case-sensitive through strncmp.
	/// </summary>
	public unsafe static int cgo(DString* a, sbyte* s, int offset)
	{
		if (s == null)
		{
			return -1;
		}
		int patternLen = (int)strlen(s);
		if (patternLen == 0)
		{
			return -1;
		}
		int index = offset;
		if (offset <= *(int*)a - patternLen)
		{
			int text = *(int*)((nint)a + 8);
			do
			{
				if (strncmp(s, (sbyte*)(text + index), (uint)patternLen) == 0)
				{
					return index;
				}
				index++;
			}
			while (index <= *(int*)a - patternLen);
		}
		return -1;
	}

	/// <summary>
	/// Returns the byte offset of the pointer that strrstr reports, or -1 when it returns null.
	/// </summary>
	public unsafe static int cgp(DString* a, sbyte* s)
	{
		sbyte* found = strrstr((sbyte*)*(int*)((nint)a + 8), s);
		if (found != null)
		{
			return (int)((nint)found - *(int*)((nint)a + 8));
		}
		return -1;
	}

	public unsafe static void chn(DString* a)
	{
		chl(a);
		chm(a);
	}

	/// <summary>
	/// Recomputes the length after the buffer was written directly. The first NUL within capacity
	/// bytes gives the length; with no NUL there, the length equals the capacity.
	/// </summary>
	public unsafe static void chp(DString* a)
	{
		int capacity = *(int*)((nint)a + 4);
		int text = *(int*)((nint)a + 8);
		sbyte* terminator = (sbyte*)memchr((void*)text, 0, (uint)capacity);
		int textLen;
		if (terminator != null)
		{
			textLen = (int)((nint)terminator - text);
		}
		else
		{
			textLen = capacity;
		}
		*(int*)a = textLen;
	}

	/// <summary>
	/// Collapses each whitespace run to a single space in place; dest never passes source, so no
	/// copy is needed.
	/// </summary>
	public unsafe static void chq(DString* a)
	{
		sbyte* text = (sbyte*)*(int*)((nint)a + 8);
		sbyte* source = text;
		sbyte* dest = text;
		sbyte ch = *source;
		// Starting at 1 drops leading whitespace. A trailing run still leaves one space, so "  a
		// \t b  " becomes "a b ".
		int lastWasSpace = 1;
		if (ch != 0)
		{
			do
			{
				source = (sbyte*)((nint)source + 1);
				int isSpace;
				if (ch > 32 || (
					ch != 32 &&
					(ch < 9 || ch > 13)))
				{
					isSpace = 0;
				}
				else
				{
					isSpace = 1;
				}
				if (isSpace == 0)
				{
					*dest = ch;
					dest = (sbyte*)((nint)dest + 1);
					lastWasSpace = 0;
				}
				else if (lastWasSpace == 0)
				{
					lastWasSpace = 1;
					*dest = 32;
					dest = (sbyte*)((nint)dest + 1);
				}
				ch = *source;
			}
			while (ch != 0);
		}
		*dest = 0;
		// The length is refreshed because collapsing usually shortens the text.
		uint textLen = strlen((sbyte*)*(int*)((nint)a + 8));
		*(int*)a = (int)textLen;
	}

	/// <summary>
	/// Translates or deletes characters in the text; an empty from returns at once.
	/// </summary>
	public unsafe static void chw(DString* a, sbyte* from, sbyte* to)
	{
		if (*from == 0)
		{
			return;
		}
		// With a null or empty to, every character found in from is deleted in place and the
		// length is recomputed.
		if (to == null || *to == 0)
		{
			sbyte* text = (sbyte*)*(int*)((nint)a + 8);
			sbyte* source = text;
			sbyte* dest = text;
			sbyte ch = *source;
			if (ch != 0)
			{
				do
				{
					if (strchr(from, ch) == null)
					{
						*dest = *source;
						dest = (sbyte*)((nint)dest + 1);
					}
					source = (sbyte*)((nint)source + 1);
					ch = *source;
				}
				while (ch != 0);
			}
			*dest = 0;
			uint textLen = strlen((sbyte*)*(int*)((nint)a + 8));
			*(int*)a = (int)textLen;
		}
		else
		{
			// Otherwise each from[i] is replaced by to[i] in a separate full pass, stopping at the
			// shorter string. Passes chain: from "ab" and to "bc" turn "a" into "b" and then into
			// "c". to[i] is nonzero inside this loop, so the stored length stays valid.
			while (*to != 0)
			{
				sbyte* cursor = (sbyte*)*(int*)((nint)a + 8);
				if (*cursor != 0)
				{
					do
					{
						if (*cursor == *from)
						{
							*cursor = *to;
						}
						cursor = (sbyte*)((nint)cursor + 1);
					}
					while (*cursor != 0);
				}
				from = (sbyte*)((nint)from + 1);
				to = (sbyte*)((nint)to + 1);
				if (*from == 0)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Converts the text to an int with atol.
	/// </summary>
	public unsafe static int chx(DString* a)
	{
		return atol((sbyte*)*(int*)((nint)a + 8));
	}

	/// <summary>
	/// Releases the block in the embedded record at offset 12. Its data pointer (offset 16 of the
	/// string) goes to dob only when the flag after it is nonzero; then data, flag and count are
	/// cleared.
	/// </summary>
	public unsafe static void cim(DWString* a)
	{
		DWString* buffer = (DWString*)((nint)a + 12);
		uint data = (uint)(*(int*)((nint)buffer + 4));
		if (data != 0 && *(int*)((nint)buffer + 8) != 0)
		{
			dob(data);
		}
		*(int*)((nint)buffer + 4) = 0;
		*(int*)((nint)buffer + 8) = 0;
		*(int*)buffer = 0;
	}

	/// <summary>
	/// Copies exactly the stored length of wide characters into a new BSTR with SysAllocStringLen;
	/// the caller owns the result.
	/// </summary>
	public unsafe static ushort* cin(DWString* a)
	{
		return SysAllocStringLen((ushort*)*(int*)a, (uint)(*(int*)((nint)a + 4)));
	}

	/// <summary>
	/// Searches wide text case-insensitively from offset and returns a character index or -1.
	/// index*2 turns the index into a byte offset from the text pointer, and the bounds work as in
	/// cgn with the length at offset 4.
	/// </summary>
	public unsafe static int ciq(DWString* a, ushort* s, int offset)
	{
		if (s == null)
		{
			return -1;
		}
		int patternLen = (int)wcslen(s);
		if (patternLen == 0)
		{
			return -1;
		}
		int index = offset;
		if (offset <= *(int*)((nint)a + 4) - patternLen)
		{
			do
			{
				if (_wcsnicmp(s, (ushort*)(index * 2 + *(int*)a), (uint)patternLen) == 0)
				{
					return index;
				}
				index++;
			}
			while (index <= *(int*)((nint)a + 4) - patternLen);
		}
		return -1;
	}

	/// <summary>
	/// Case-sensitive counterpart of ciq, using wcsncmp.
	/// </summary>
	public unsafe static int cir(DWString* a, ushort* s, int offset)
	{
		if (s == null)
		{
			return -1;
		}
		int patternLen = (int)wcslen(s);
		if (patternLen == 0)
		{
			return -1;
		}
		int index = offset;
		if (offset <= *(int*)((nint)a + 4) - patternLen)
		{
			do
			{
				if (wcsncmp(s, (ushort*)(index * 2 + *(int*)a), (uint)patternLen) == 0)
				{
					return index;
				}
				index++;
			}
			while (index <= *(int*)((nint)a + 4) - patternLen);
		}
		return -1;
	}

	/// <summary>
	/// Grows the embedded block to newLen+1 units so a terminator fits. It returns early only when
	/// the capacity at offset 8 already exceeds newLen, so an equal capacity still reallocates.
	/// When col returns 0, the text pointer becomes the block's data and the capacity its count
	/// minus one; on failure nothing changes.
	/// </summary>
	public unsafe static void ciu(DWString* a, int newLen)
	{
		if (*(int*)((nint)a + 8) > newLen)
		{
			return;
		}
		DWString* buffer = (DWString*)((nint)a + 12);
		if (col((et*)buffer, newLen + 1) == 0)
		{
			*(int*)a = *(int*)((nint)a + 16);
			*(int*)((nint)a + 8) = *(int*)buffer - 1;
		}
	}

	/// <summary>
	/// Like ciu, but grows only when the capacity is below newLen and returns false when col fails.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool civ(DWString* a, int newLen)
	{
		if (*(int*)((nint)a + 8) < newLen)
		{
			DWString* buffer = (DWString*)((nint)a + 12);
			if (col((et*)buffer, newLen + 1) != 0)
			{
				return false;
			}
			*(int*)a = *(int*)((nint)a + 16);
			*(int*)((nint)a + 8) = *(int*)buffer - 1;
		}
		return true;
	}

	/// <summary>
	/// Replaces each occurrence of from. For each match it calls ciy with the match position and
	/// fromLen, then cix with to at that position, and searches again from the start of the text.
	/// </summary>
	public unsafe static void ciw(DWString* a, ushort* from, ushort* to)
	{
		// Searching again from the start would match forever if to contains from (for example "a"
		// to "ba"), so that case returns unchanged. An empty from also returns here, because
		// wcsstr finds an empty pattern in any string.
		if (wcsstr(to, from) != null)
		{
			return;
		}
		int fromLen = (int)wcslen(from);
		ushort* found = wcsstr((ushort*)*(int*)a, from);
		if (found != null)
		{
			do
			{
				// Halving the byte distance gives the character index.
				int position = (int)((nint)found - *(int*)a >> 1);
				ciy(a, position, fromLen);
				cix(a, to, position);
				found = wcsstr((ushort*)*(int*)a, from);
			}
			while (found != null);
		}
	}

	/// <summary>
	/// Refreshes the length from wcslen, counts leading whitespace (32 or 9..13), and passes that
	/// count to ciy at position 0. The terminator counts as not-space, so an all-space string stops
	/// there.
	/// </summary>
	public unsafe static void cja(DWString* a)
	{
		*(int*)((nint)a + 4) = (int)wcslen((ushort*)*(int*)a);
		int leadingSpaces = 0;
		ushort* cursor = (ushort*)*(int*)a;
		while (true)
		{
			ushort ch = *cursor;
			byte isSpace;
			if (ch <= 32)
			{
				if (ch != 32 && (
					ch < 9 || ch > 13))
				{
					isSpace = 0;
				}
				else
				{
					isSpace = 1;
				}
			}
			else
			{
				isSpace = 0;
			}
			cursor = (ushort*)((nint)cursor + 2);
			if (isSpace == 0)
			{
				break;
			}
			leadingSpaces++;
		}
		if (leadingSpaces > 0)
		{
			ciy(a, 0, leadingSpaces);
		}
	}

	public unsafe static void cjb(DWString* a)
	{
		cja(a);
		ciz(a);
	}

	/// <summary>
	/// Wide counterpart of chw. An empty from returns; a missing or empty to deletes the listed
	/// characters and refreshes the length at offset 4; otherwise paired characters are translated
	/// pass by pass.
	/// </summary>
	public unsafe static void cjd(DWString* a, ushort* from, ushort* to)
	{
		if (*from == 0)
		{
			return;
		}
		if (to == null || *to == 0)
		{
			ushort* text = (ushort*)*(int*)a;
			ushort* source = text;
			ushort* dest = text;
			ushort ch = *source;
			if (ch != 0)
			{
				do
				{
					if (wcschr(from, ch) == null)
					{
						*dest = *source;
						dest = (ushort*)((nint)dest + 2);
					}
					source = (ushort*)((nint)source + 2);
					ch = *source;
				}
				while (ch != 0);
			}
			*(short*)dest = 0;
			*(int*)((nint)a + 4) = (int)wcslen((ushort*)*(int*)a);
		}
		else
		{
			while (*to != 0)
			{
				ushort* cursor = (ushort*)*(int*)a;
				if (*cursor != 0)
				{
					do
					{
						if (*cursor == *from)
						{
							*cursor = *to;
						}
						cursor = (ushort*)((nint)cursor + 2);
					}
					while (*cursor != 0);
				}
				from = (ushort*)((nint)from + 2);
				to = (ushort*)((nint)to + 2);
				if (*from == 0)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Single-character form. A nonzero from with a zero to removes each from and refreshes the
	/// length; any other pair replaces in place. A zero from never matches, because scanning stops
	/// at the terminator.
	/// </summary>
	public unsafe static void cje(DWString* a, ushort from, ushort to)
	{
		if (from != 0 && to == 0)
		{
			ushort* text = (ushort*)*(int*)a;
			ushort* source = text;
			ushort* dest = text;
			ushort ch = *source;
			if (ch != 0)
			{
				do
				{
					if (ch != from)
					{
						*dest = ch;
						dest = (ushort*)((nint)dest + 2);
					}
					source = (ushort*)((nint)source + 2);
					ch = *source;
				}
				while (ch != 0);
			}
			*(short*)dest = 0;
			*(int*)((nint)a + 4) = (int)wcslen((ushort*)*(int*)a);
		}
		else
		{
			ushort* cursor = (ushort*)*(int*)a;
			if (*cursor != 0)
			{
				do
				{
					if (*cursor == from)
					{
						*cursor = to;
					}
					cursor = (ushort*)((nint)cursor + 2);
				}
				while (*cursor != 0);
			}
		}
	}

	/// <summary>
	/// Calls cjh and returns a for chaining.
	/// </summary>
	public unsafe static DWString* dpj(DWString* a, int i)
	{
		cjh(a, i);
		return a;
	}

	/// <summary>
	/// Returns true for a null record, a null text pointer, an empty string, or a string of only
	/// whitespace (32 or 9..13). The first other character makes it return false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool cji(DWString* a)
	{
		if (a == null)
		{
			return true;
		}
		uint text = (uint)(*(int*)a);
		if (text == 0)
		{
			return true;
		}
		ushort* cursor = (ushort*)text;
		ushort ch = *cursor;
		if (ch != 0)
		{
			while (true)
			{
				ch = *cursor;
				byte isSpace;
				if (ch <= 32)
				{
					if (ch != 32 && (
						ch < 9 || ch > 13))
					{
						isSpace = 0;
					}
					else
					{
						isSpace = 1;
					}
				}
				else
				{
					isSpace = 0;
				}
				cursor = (ushort*)((nint)cursor + 2);
				if (isSpace == 0)
				{
					break;
				}
				ch = *cursor;
				if (ch == 0)
				{
					return true;
				}
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns a pointer just past the last slash or backslash. When there is none it returns the
	/// whole string, and a null or empty input gives null.
	/// </summary>
	public unsafe static sbyte* cjp(sbyte* fn, int fZeroLenOK)
	{
		if (fn != null && *fn != 0)
		{
			int lastIndex = (int)strlen(fn) - 1;
			// When fZeroLenOK is zero, the last character is skipped so a trailing separator is
			// kept: "a/b/" yields "b/". A nonzero flag yields the empty tail after the final
			// slash. A single-character name is returned whole.
			if (fZeroLenOK == 0)
			{
				lastIndex--;
			}
			if (lastIndex < 0)
			{
				return fn;
			}
			int index = lastIndex;
			while (true)
			{
				sbyte ch = *(sbyte*)((nint)(index + fn));
				switch (ch)
				{
				default:
					index--;
					if (index >= 0)
					{
						continue;
					}
					break;
				case 47:
				case 92:
					break;
				}
				break;
			}
			return (sbyte*)((nint)fn + index + 1);
		}
		return null;
	}

	public unsafe static void cjv(DFilename* a, DString* path, DString* tail)
	{
		cjo(a, tail);
		cju(a, path);
	}

	/// <summary>
	/// Returns 1 for a string of at least four characters that begins with two backslashes, has a
	/// non-backslash third character, and has another backslash later. A host with no later
	/// backslash returns 0.
	/// </summary>
	public unsafe static int cjx(sbyte* s)
	{
		if (s != null)
		{
			sbyte first = *s;
			if (first != 0)
			{
				if (strlen(s) >= 4)
				{
					if (first == 92 && *(sbyte*)((nint)s + 1) == 92)
					{
						sbyte* host = (sbyte*)((nint)s + 2);
						if (*host == 92)
						{
							return 0;
						}
						nint separator = (nint)strchr(host, 92);
						int result;
						if (separator != 0)
						{
							result = 1;
						}
						else
						{
							result = 0;
						}
						return result;
					}
					return 0;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Wide counterpart of cjx with the same rules.
	/// </summary>
	public unsafe static int cjx(ushort* s)
	{
		if (s != null)
		{
			ushort first = *s;
			if (first != 0)
			{
				if (wcslen(s) >= 4)
				{
					if (first == 92 && *(ushort*)((nint)s + 2) == 92)
					{
						ushort* host = (ushort*)((nint)s + 4);
						if (*host == 92)
						{
							return 0;
						}
						nint separator = (nint)wcschr(host, 92);
						int result;
						if (separator != 0)
						{
							result = 1;
						}
						else
						{
							result = 0;
						}
						return result;
					}
					return 0;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns 1 for a letter, then a colon, then a backslash or slash, which needs at least three
	/// characters. "C:" alone or "C:x" returns 0.
	/// </summary>
	public unsafe static int ckc(sbyte* s)
	{
		if (s != null)
		{
			sbyte drive = *s;
			if (drive != 0)
			{
				if (strlen(s) >= 3)
				{
					if (Ascii_IsAlpha(drive) && *(sbyte*)((nint)s + 1) == 58)
					{
						sbyte separator = *(sbyte*)((nint)s + 2);
						if (separator == 92 || separator == 47)
						{
							return 1;
						}
					}
					return 0;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns 1 only when s does not start with a slash or backslash and ckc, cjx and bqa all
	/// return 0. It expects a non-null s, because its first character is read before the other
	/// checks.
	/// </summary>
	public unsafe static int ckd(sbyte* s)
	{
		sbyte first = *s;
		int result;
		if (first != 92 && first != 47 &&
			ckc(s) == 0 &&
			cjx(s) == 0 &&
			bqa(s) == 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public unsafe static int ckc(ushort* s)
	{
		if (s != null)
		{
			ushort drive = *s;
			if (drive != 0)
			{
				if (wcslen(s) >= 3)
				{
					if (Ascii_IsAlpha((sbyte)drive) && *(ushort*)((nint)s + 2) == 58)
					{
						ushort separator = *(ushort*)((nint)s + 4);
						if (separator == 92 || separator == 47)
						{
							return 1;
						}
					}
					return 0;
				}
			}
		}
		return 0;
	}

	public unsafe static int ckd(ushort* s)
	{
		ushort first = *s;
		int result;
		if (first != 92 && first != 47 &&
			ckc(s) == 0 &&
			cjx(s) == 0 &&
			bqa(s) == 0)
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
	/// Returns 1 only for exactly "..".
	/// </summary>
	public unsafe static int cke(sbyte* s)
	{
		int result;
		if (s != null && strlen(s) == 2 && *s == 46 && *(sbyte*)((nint)s + 1) == 46)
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
	/// Returns 1 only for exactly ".".
	/// </summary>
	public unsafe static int ckf(sbyte* s)
	{
		int result;
		if (s != null && strlen(s) == 1 && *s == 46)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public unsafe static int cki(TokenizedFilename* a)
	{
		return *(int*)a;
	}

	/// <summary>
	/// Returns null for an iPos outside 0..count-1; otherwise it reads the entry through cly,
	/// treating the record as a DStringSet.
	/// </summary>
	public unsafe static sbyte* ckj(TokenizedFilename* a, int iPos)
	{
		if (iPos >= 0 && iPos < *(int*)a)
		{
			return cly((DStringSet*)a, iPos);
		}
		return null;
	}

	public unsafe static int ckk(TokenizedFilename* a)
	{
		return *(int*)((nint)a + 40);
	}

	public unsafe static void ckn(TokenizedFilename* a)
	{
		clm((DStringSet*)a);
	}

	/// <summary>
	/// Returns 1 when p starts with two dots followed by a slash or backslash. The third character
	/// is read only after both dots have matched.
	/// </summary>
	public unsafe static int ckp(sbyte* p)
	{
		if (*p == 46 && *(sbyte*)((nint)p + 1) == 46)
		{
			sbyte separator = *(sbyte*)((nint)p + 2);
			if (separator == 92 || separator == 47)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Measures a list of NUL-terminated strings ended by an empty string, in bytes including the
	/// final NUL. Example: "ab\0c\0\0" steps from 0 to 3 to 5 and returns 6; an empty list returns
	/// 1.
	/// </summary>
	public unsafe static int clf(sbyte* ptr)
	{
		sbyte* cursor = ptr;
		if (*ptr != 0)
		{
			do
			{
				cursor = (sbyte*)((int)strlen(cursor) + (nint)cursor + 1);
			}
			while (*cursor != 0);
		}
		return (int)((nint)cursor - (nint)ptr + 1);
	}

	/// <summary>
	/// Appends the field and then the value as two consecutive entries, and only when neither is
	/// blank, so entries stay in name/value pairs.
	/// </summary>
	public unsafe static void cli(DStringSet* a, sbyte* f, sbyte* v)
	{
		if (!strIsBlank(f) && !strIsBlank(v))
		{
			clh(a, f, -1);
			clh(a, v, -1);
		}
	}

	/// <summary>
	/// Same pairing rule as cli, using crs.
	/// </summary>
	public unsafe static void clj(DWStringSet* a, sbyte* f, sbyte* v)
	{
		if (!strIsBlank(f) && !strIsBlank(v))
		{
			crs(a, f);
			crs(a, v);
		}
	}

	/// <summary>
	/// Looks the field up with cls and copies the entry after it into v with cgi. Returns false
	/// when the field is missing or is the last entry with no value after it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool clk(DStringSet* a, sbyte* f, DString* v)
	{
		int fieldIndex = cls(a, f);
		if (fieldIndex < 0)
		{
			return false;
		}
		int valueIndex = fieldIndex + 1;
		if (valueIndex >= *(int*)a)
		{
			return false;
		}
		sbyte* other = cly(a, valueIndex);
		cgi(v, other);
		return true;
	}

	/// <summary>
	/// Frees the buffer at offset 12 with dob and clears the pointer, so a second call does
	/// nothing.
	/// </summary>
	public unsafe static void cln(DStringSet* a)
	{
		uint buffer = (uint)(*(int*)((nint)a + 12));
		if (buffer != 0)
		{
			dob(buffer);
			*(int*)((nint)a + 12) = 0;
		}
	}

	public unsafe static int clp(DStringSet* a)
	{
		return *(int*)a;
	}

	/// <summary>
	/// Comparator in the qsort shape: each argument points to a string pointer, and strcmp orders
	/// the strings themselves.
	/// </summary>
	public unsafe static int clw(void* a, void* b)
	{
		return strcmp((sbyte*)*(int*)a, (sbyte*)*(int*)b);
	}

	public unsafe static sbyte* clz(DStringSet* a)
	{
		return (sbyte*)*(int*)((nint)a + 12);
	}

	public unsafe static int cma(DStringSet* a)
	{
		return *(int*)((nint)a + 4);
	}

	/// <summary>
	/// Loads other's set buffer into this map's set with cle and length -1, then calls cmm. Offset
	/// 60 is offset 12 of the set at 48. cmh does the same without returning a.
	/// </summary>
	public unsafe static DStringMap* cmf(DStringMap* a, DStringMap* other)
	{
		sbyte* buffer = (sbyte*)*(int*)((nint)other + 60);
		DStringSet* pairs = (DStringSet*)((nint)a + 48);
		cle(pairs, buffer, -1);
		cmm(a);
		return a;
	}

	public unsafe static void cmh(DStringMap* a, DStringMap* other)
	{
		sbyte* buffer = (sbyte*)*(int*)((nint)other + 60);
		DStringSet* pairs = (DStringSet*)((nint)a + 48);
		cle(pairs, buffer, -1);
		cmm(a);
	}

	/// <summary>
	/// Replaces a value. cmp finds the pair index, and clv is called twice at found*2, the name's
	/// slot in the flat name/value list; pair 3 gives slot 6. The new name and value are then
	/// appended, with cmm after each change.
	/// </summary>
	public unsafe static void cmi(DStringMap* a, sbyte* aName, sbyte* aValue, int valueLen)
	{
		int found = cmp(a, aName, 0);
		if (found >= 0)
		{
			int index = found * 2;
			DStringSet* existing = (DStringSet*)((nint)a + 48);
			clv(existing, index);
			clv(existing, index);
			cmm(a);
		}
		DStringSet* pairs = (DStringSet*)((nint)a + 48);
		clh(pairs, aName, -1);
		clh(pairs, aValue, valueLen);
		cmm(a);
	}

	public unsafe static void cmj(DStringMap* a, sbyte* aName)
	{
		int found = cmp(a, aName, 0);
		if (found >= 0)
		{
			int index = found * 2;
			DStringSet* pairs = (DStringSet*)((nint)a + 48);
			clv(pairs, index);
			clv(pairs, index);
			cmm(a);
		}
	}

	/// <summary>
	/// Appends without a lookup, so duplicate names can occur. A zero fBuildTables skips cmm.
	/// </summary>
	public unsafe static void cmk(DStringMap* a, sbyte* aName, sbyte* aValue, int valueLen, int fBuildTables)
	{
		clh((DStringSet*)((nint)a + 48), aName, -1);
		clh((DStringSet*)((nint)a + 48), aValue, valueLen);
		if (fBuildTables != 0)
		{
			cmm(a);
		}
	}

	public unsafe static void cml(DStringMap* a, sbyte* buf, int aLen)
	{
		DStringSet* pairs = (DStringSet*)((nint)a + 48);
		cle(pairs, buf, aLen);
		cmm(a);
	}

	/// <summary>
	/// Offsets 60 and 52 are offsets 12 and 4 of the set at 48, the same fields that clz and cma
	/// read.
	/// </summary>
	public unsafe static sbyte* cmn(DStringMap* a)
	{
		return (sbyte*)*(int*)((nint)a + 60);
	}

	public unsafe static int cmo(DStringMap* a)
	{
		return *(int*)((nint)a + 52);
	}

	/// <summary>
	/// Same pairing rule as cli for wide strings, using cnf.
	/// </summary>
	public unsafe static void cmy(DWStringSet* a, ushort* f, ushort* v)
	{
		if (!strIsBlank(f) && !strIsBlank(v))
		{
			cnf(a, f, -1);
			cnf(a, v, -1);
		}
	}

	public unsafe static int cnj(DWStringSet* a)
	{
		return *(int*)a;
	}

	public unsafe static ushort* cno(DWStringSet* a)
	{
		return (ushort*)*(int*)((nint)a + 16);
	}

	public unsafe static int cnp(DWStringSet* a)
	{
		return *(int*)((nint)a + 12);
	}

	/// <summary>
	/// Returns 1 when bqa is nonzero for the string pointer at offset 8.
	/// </summary>
	public unsafe static int cnq(DUrl* a)
	{
		int result;
		if (bqa((sbyte*)*(int*)((nint)a + 8)) != 0)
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
	/// Like strchr, but returns the terminator's address instead of null when ch is absent; only a
	/// null str gives null.
	/// </summary>
	public unsafe static sbyte* cns(sbyte* str, sbyte ch)
	{
		if (str == null)
		{
			return null;
		}
		sbyte* found = strchr(str, ch);
		if (found == null)
		{
			found = (sbyte*)((int)strlen(str) + (nint)str);
		}
		return found;
	}

	/// <summary>
	/// Copies at most len-1 characters and then writes a NUL, so "hello" with len 4 gives "hel". A
	/// null t with len above 0 leaves s as an empty string.
	/// </summary>
	public unsafe static void strCopy(sbyte* s, sbyte* t, uint len)
	{
		if (t != null)
		{
			if (s != null)
			{
				sbyte ch = *t;
				if (ch != 0)
				{
					do
					{
						uint remaining = len;
						len--;
						if (remaining <= 1)
						{
							break;
						}
						*s = ch;
						s = (sbyte*)((nint)s + 1);
						t = (sbyte*)((nint)t + 1);
						ch = *t;
					}
					while (ch != 0);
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
	/// Same copy rule with 16-bit units.
	/// </summary>
	public unsafe static void strCopy(ushort* s, ushort* t, uint len)
	{
		if (t != null)
		{
			if (s != null)
			{
				ushort ch = *t;
				if (ch != 0)
				{
					do
					{
						uint remaining = len;
						len--;
						if (remaining <= 1)
						{
							break;
						}
						*s = ch;
						s = (ushort*)((nint)s + 2);
						t = (ushort*)((nint)t + 2);
						ch = *t;
					}
					while (ch != 0);
				}
				*(short*)s = 0;
			}
		}
		else if (s != null && len > 0)
		{
			*(short*)s = 0;
		}
	}

	/// <summary>
	/// Multiplies in 64 bits before dividing, so num*scale may exceed the int range; 3, 4 and 100
	/// give 75. A zero denom returns 0 instead of throwing.
	/// </summary>
	public static int ScaleValue(int num, int denom, int scale)
	{
		if (denom == 0)
		{
			return 0;
		}
		return (int)((long)num * (long)scale / denom);
	}

	/// <summary>
	/// Same as ScaleValue but takes 64-bit num and denom; a zero denom also returns 0.
	/// </summary>
	public static int ScaleValue64(long num, long denom, int scale)
	{
		if (denom == 0L)
		{
			return 0;
		}
		return (int)((long)scale * num / denom);
	}

	/// <summary>
	/// Stores the value from cob(a) into _Ch unless it is -1, in which case _Ch is left unchanged,
	/// and returns a for chaining.
	/// </summary>
	public unsafe static std.ek* cob(std.ek* a, sbyte* _Ch)
	{
		int value = cob(a);
		if (-1 != value)
		{
			*_Ch = (sbyte)value;
		}
		return a;
	}

	public unsafe static sbyte** cod(es* a)
	{
		return (sbyte**)*(int*)((nint)a + 8);
	}

	/// <summary>
	/// Zeroes count, data and flag; cof runs only for a positive aSize.
	/// </summary>
	[SpecialName]
	public unsafe static et* coe(et* a, int aSize)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		if (aSize > 0)
		{
			cof(a, aSize);
		}
		return a;
	}

	/// <summary>
	/// Drops the current data, which is freed with dob only when the flag at offset 8 is set, then
	/// asks doc for aCount*2 bytes. On success the flag is set to 1 and the count to aCount.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool cof(et* a, int aCount)
	{
		uint data = (uint)(*(int*)((nint)a + 4));
		if (data != 0 && *(int*)((nint)a + 8) != 0)
		{
			dob(data);
		}
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		*(int*)a = 0;
		int allocated = (int)doc((uint)(aCount << 1));
		*(int*)((nint)a + 4) = allocated;
		if (allocated != 0)
		{
			*(int*)((nint)a + 8) = 1;
			*(int*)a = aCount;
			return true;
		}
		// On failure, a request above 3 retries with 3, but the method still returns false.
		if (aCount > 3)
		{
			cof(a, 3);
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool cog(et* a, int newSize)
	{
		return col(a, newSize) == 0;
	}

	/// <summary>
	/// An index outside 0..count-1 returns the address of slot 0 rather than null.
	/// </summary>
	public unsafe static ushort** coh(eu* a, int i)
	{
		if (i >= 0 && i < *(int*)((nint)a + 4))
		{
			return (ushort**)(i * 4 + *(int*)((nint)a + 8));
		}
		return (ushort**)*(int*)((nint)a + 8);
	}

	public unsafe static int coi(eu* a)
	{
		return *(int*)((nint)a + 4);
	}

	/// <summary>
	/// Calls con when i is at or past the value at offset 0, raises the count at offset 4 to i+1 if
	/// needed, and returns the address of 4-byte slot i in the array at offset 8.
	/// </summary>
	public unsafe static sbyte** com(es* a, int i)
	{
		if (i >= *(int*)a)
		{
			con(a, i + 1);
		}
		if (i >= *(int*)((nint)a + 4))
		{
			*(int*)((nint)a + 4) = i + 1;
		}
		return (sbyte**)(i * 4 + *(int*)((nint)a + 8));
	}

	public unsafe static void coo(es* a)
	{
		uint items = (uint)(*(int*)((nint)a + 8));
		if (items != 0)
		{
			dob(items);
			*(int*)((nint)a + 8) = 0;
		}
	}

	/// <summary>
	/// Zeroes the fields and calls cow with a size of at least 1.
	/// </summary>
	[SpecialName]
	public unsafe static eu* coq(eu* a, int aSize)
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
		cow(a, aSize);
		return a;
	}

	public unsafe static void cor(eu* a)
	{
		uint items = (uint)(*(int*)((nint)a + 8));
		if (items != 0)
		{
			dob(items);
			*(int*)((nint)a + 8) = 0;
		}
		*(int*)a = 0;
		*(int*)((nint)a + 4) = 0;
	}

	/// <summary>
	/// Same pattern as com, using cow.
	/// </summary>
	public unsafe static ushort** cos(eu* a, int i)
	{
		if (i >= *(int*)a)
		{
			cow(a, i + 1);
		}
		if (i >= *(int*)((nint)a + 4))
		{
			*(int*)((nint)a + 4) = i + 1;
		}
		return (ushort**)(i * 4 + *(int*)((nint)a + 8));
	}

	public unsafe static sbyte cot(std.ev* a)
	{
		return *(sbyte*)((nint)a + 48);
	}

	/// <summary>
	/// Frees the current array, adopts the pointer that cov stored at offset 20 and clears that
	/// field, then sets offset 0 to aSize. cov supplies the adopted pointer, so it must be called
	/// first.
	/// </summary>
	public unsafe static void cou(es* a, int aSize)
	{
		uint items = (uint)(*(int*)((nint)a + 8));
		if (items != 0)
		{
			dob(items);
			*(int*)((nint)a + 8) = 0;
		}
		*(int*)((nint)a + 8) = *(int*)((nint)a + 20);
		*(int*)((nint)a + 20) = 0;
		*(int*)a = aSize;
	}

	/// <summary>
	/// Stores the array pointer that the next cou adopts.
	/// </summary>
	public unsafe static void cov(es* a, sbyte** t)
	{
		*(int*)((nint)a + 20) = (int)t;
	}
}
