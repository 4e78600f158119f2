/*
 * Gates debug output on the shared logger Module.debugLogger and forwards messages to it. It keeps
 * interlocked counters per logger and per thread, and supplies C-style string routines over byte
 * and 16-bit character buffers. DString is read through raw offsets: length at 4, capacity at 8
 * and the text pointer at 12, with pointers held as 32-bit ints. DWString keeps its pointer at 0
 * and its length in characters at 4. Most DString routines edit the text in place and then rewrite
 * the length field, and every logging wrapper rechecks byte 578 of the logger on each call.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module
{
  /// <summary>
  /// Runs in a fixed order. It does nothing when byte 580 is zero, always calls DLogger_UpdateIsOn next, and stops
  /// if byte 578 is set afterwards. Only then does it read the pointer at offset 544 and pass it to
  /// DLogger_OpenFile with byte 577 as the flag, provided strIsBlank does not report it blank.
  /// </summary>
  public static unsafe void DLogger_OpenIfEnabled(DLogger* a)
  {
    if (*((byte*) a + 580) == 0)
      return;
    Module.DLogger_UpdateIsOn(a);
    if (*((byte*) a + 578) != 0)
      return;
    int name = *(int*) ((byte*) a + 544);
    if (!Module.strIsBlank((sbyte*) name))
      Module.DLogger_OpenFile(a, (sbyte*) name, *((byte*) a + 577) != 0);
  }

  /// <summary>
  /// Clears byte 578, the same byte every DebugLog wrapper tests before forwarding a message, so those
  /// wrappers stay silent until it is set again.
  /// </summary>
  public static unsafe void DLogger_Suspend(DLogger* a) => *((sbyte*) a + 578) = 0;

  public static unsafe void DLogger_SetByteAt579(DLogger* a, [MarshalAs(UnmanagedType.U1)] bool v) => *((bool*) a + 579) = v;

  public static unsafe void DLogger_SetByteAt576(DLogger* a, [MarshalAs(UnmanagedType.U1)] bool v) => *((bool*) a + 576) = v;

  /// <summary>
  /// Returns 1 for every logger, whatever its state.
  /// </summary>
  public static unsafe int DLogger_IsReady(DLogger* a) => 1;

  /// <summary>
  /// Uses an interlocked increment on the int at offset 4 so concurrent threads never lose an
  /// update; DLogger_DecrementIndent is its matching decrement.
  /// </summary>
  public static unsafe void DLogger_IncrementIndent(DLogger* a)
  {
    Module.InterlockedIncrement((int*) ((byte*) a + 4));
  }

  public static unsafe void DLogger_DecrementIndent(DLogger* a)
  {
    Module.InterlockedDecrement((int*) ((byte*) a + 4));
  }

  public static unsafe void DLogger_LogFolder(DLogger* a, sbyte* folder, sbyte* filter)
  {
  }

  /// <summary>
  /// Each DebugLog overload forwards only when Module.debugLogger is non-null and its byte 578 is nonzero, so
  /// calls cost one check when logging is off.
  /// </summary>
  public static unsafe void DebugLog(sbyte* s, sbyte* a, sbyte* b)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, a, b);
  }

  public static unsafe void DebugLog(sbyte* s, ushort* a, ushort* b)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, a, b);
  }

  public static unsafe void DebugLog(sbyte* s, sbyte* t)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, t);
  }

  public static unsafe void DebugLog(sbyte* s, int v)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, v);
  }

  public static unsafe void DebugLog(sbyte* s, long v)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, v);
  }

  /// <summary>
  /// Widens to long before forwarding so the full unsigned range prints unchanged, e.g. 4000000000
  /// stays positive instead of wrapping negative as an int.
  /// </summary>
  public static unsafe void DebugLog(sbyte* s, uint v)
  {
    long x = v;
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, x);
  }

  /// <summary>
  /// Behaves exactly like DebugLog(sbyte*, uint).
  /// </summary>
  public static unsafe void DebugLogUInt(sbyte* s, uint v)
  {
    long x = v;
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, x);
  }

  /// <summary>
  /// Behaves exactly like DebugLog(sbyte*, int).
  /// </summary>
  public static unsafe void DebugLogInt(sbyte* s, int v)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, v);
  }

  public static unsafe void DebugLog(sbyte* s, void* ptr)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, ptr);
  }

  public static unsafe void DebugLog(sbyte* s)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s);
  }

  public static unsafe void DebugLog(sbyte* s, int a, int b)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, a, b);
  }

  /// <summary>
  /// Forwards to DLogger_LogFile rather than DLogger_Log, under the same null and byte 578 check.
  /// </summary>
  public static unsafe void DebugLogFile(sbyte* fn, sbyte* what)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_LogFile(Module.debugLogger, fn, what);
  }

  public static unsafe void DebugLogFolder(sbyte* fn, sbyte* filter)
  {
  }

  /// <summary>
  /// Forwards to DLogger_LogParts under the same null and byte 578 check.
  /// </summary>
  public static unsafe void DebugLogParts(sbyte* a, sbyte* b, sbyte* c)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_LogParts(Module.debugLogger, a, b, c);
  }

  /// <summary>
  /// Wide-character overloads mirror the narrow ones above and use the same gate.
  /// </summary>
  public static unsafe void DebugLog(ushort* s, ushort* a, ushort* b)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, a, b);
  }

  public static unsafe void DebugLog(ushort* s, ushort* t)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, t);
  }

  public static unsafe void DebugLog(ushort* s, int v)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, v);
  }

  public static unsafe void DebugLog(ushort* s, void* ptr)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, ptr);
  }

  public static unsafe void DebugLog(ushort* s)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s);
  }

  public static unsafe void DebugLog(ushort* s, int a, int b)
  {
    if (Module.debugLogger != null && *((byte*) Module.debugLogger + 578) != 0)
      Module.DLogger_Log(Module.debugLogger, s, a, b);
  }

  /// <summary>
  /// Treats the table as 100 int counters indexed by thread. An index outside 0..99 is silently
  /// ignored; for example, thread 3 touches the int at byte offset 12.
  /// </summary>
  public static unsafe void IndentTable_DecrementIndent(CIndentTable* a, int iThread)
  {
    if (iThread < 0 || iThread >= 100)
      return;
    Module.InterlockedDecrement((int*) (iThread * 4 + (IntPtr) a));
  }

  public static unsafe void IndentTable_IncrementIndent(CIndentTable* a, int iThread)
  {
    if (iThread < 0 || iThread >= 100)
      return;
    Module.InterlockedIncrement((int*) (iThread * 4 + (IntPtr) a));
  }

  /// <summary>
  /// Passes c to DString_AppendChar and returns the same DString so calls can be chained.
  /// </summary>
  public static unsafe DString* DString_Append(DString* a, byte c)
  {
    Module.DString_AppendChar(a, (sbyte) c);
    return a;
  }

  /// <summary>
  /// The PadHexNum storage itself is the text, so its address is returned as the string.
  /// </summary>
  public static unsafe sbyte* PadHexNum_GetText(PadHexNum* a) => (sbyte*) a;

  /// <summary>
  /// Clamps the width to 63 digits, so a request for 100 becomes 63. It then has FormatNumberPadded write v in
  /// base 16 into the object's own storage, padded with '0' (character 48).
  /// </summary>
  public static unsafe PadHexNum* PadHexNum_Construct(PadHexNum* a, int v, uint nChars)
  {
    if (nChars > 63U)
      nChars = 63U;
    Module.FormatNumberPadded(v, (sbyte*) a, nChars, 48, 16);
    return a;
  }

  public static uint _Min(uint a, uint b) => a <= b ? a : b;

  [return: MarshalAs(UnmanagedType.U1)]
  public static unsafe bool strFormatNum(int v, sbyte* dest, uint maxDigits, sbyte padChar, int radix)
  {
    return Module.FormatNumberPadded(v, dest, maxDigits, padChar, radix);
  }

  /// <summary>
  /// Widens v to long and reuses the long overload, so both share one formatting path.
  /// </summary>
  public static unsafe void DString_SetNumberWithCommas(DString* a, int v, sbyte* comma) => Module.DString_SetNumberWithCommas(a, (long) v, comma);

  /// <summary>
  /// Widens each byte into a 16-bit character and copies at most buffSize-1 of them. It writes a
  /// terminator whenever buffSize is above zero. For example, "closedFileCount" with buffSize 3 copies "ab",
  /// terminates at index 2 and returns 2. The count excludes the terminator.
  /// </summary>
  public static unsafe int AnsiToUnicode(ushort* dest, sbyte* aSource, int buffSize)
  {
    byte* source = (byte*) aSource;
    int count = 0;
    if (*source != 0)
    {
      while (buffSize > 1)
      {
        *dest = *source;
        dest++;
        source++;
        buffSize--;
        count++;
        if (*source == 0)
          break;
      }
    }
    if (buffSize > 0)
      *dest = 0;
    return count;
  }

  /// <summary>
  /// Keeps only the low byte of each 16-bit character and follows the same truncation and
  /// termination rules as AnsiToUnicode.
  /// </summary>
  public static unsafe int UnicodeToAnsi(sbyte* aDest, ushort* source, int buffSize)
  {
    int count = 0;
    ushort c = *source;
    if (c != 0)
    {
      while (buffSize > 1)
      {
        *aDest = (sbyte) c;
        aDest++;
        source++;
        buffSize--;
        count++;
        c = *source;
        if (c == 0)
          break;
      }
    }
    if (buffSize > 0)
      *aDest = 0;
    return count;
  }

  /// <summary>
  /// Folds only the ASCII letters 'A' to 'Z' (65 to 90). Every other byte, including values at or
  /// above 128, comes back unchanged.
  /// </summary>
  public static int AsciiCharToLower(sbyte c) => c >= 65 && c <= 90 ? c + 32 : c;

  public static int AsciiCharToUpper(sbyte c) => c >= 97 && c <= 122 ? c - 32 : c;

  /// <summary>
  /// Lowercases in place and returns the same pointer. A null pointer is returned untouched.
  /// </summary>
  public static unsafe sbyte* strlwr(sbyte* s)
  {
    if (s != null)
    {
      for (sbyte* p = s; *p != 0; p++)
        *p = (sbyte) Module.AsciiCharToLower(*p);
    }
    return s;
  }

  public static unsafe sbyte* strupr(sbyte* s)
  {
    if (s != null)
    {
      for (sbyte* p = s; *p != 0; p++)
        *p = (sbyte) Module.AsciiCharToUpper(*p);
    }
    return s;
  }

  public static unsafe sbyte* ultoa(uint i, sbyte* dest, int radix)
  {
    Module.I64_to_A(i, dest, 34, (uint) radix);
    return dest;
  }

  public static unsafe sbyte* itoa(int i, sbyte* dest, int radix) => Module.ltoa(i, dest, radix);

  /// <summary>
  /// Compares the uppercased forms, so the sign can surprise: 'a' against '_' gives 65-95, a
  /// negative result. A null or empty string sorts before any non-empty one, and two nulls or
  /// empties compare equal.
  /// </summary>
  public static unsafe int stricmp(sbyte* a, sbyte* b)
  {
    if (a != null)
    {
      while (b != null && *a != 0 && *b != 0)
      {
        int diff = Module.AsciiCharToUpper(*a) - Module.AsciiCharToUpper(*b);
        if (diff != 0)
          return diff;
        a++;
        b++;
      }
      if (*a != 0)
        return 1;
    }
    if (b != null && *b != 0)
      return -1;
    return 0;
  }

  /// <summary>
  /// Looks at no more than len characters, so len 0 always gives 0. For example, "Apple" against
  /// "APPLY" with len 4 gives 0. When one string ends first, the shorter one sorts lower.
  /// </summary>
  public static unsafe int strnicmp(sbyte* a, sbyte* b, uint len)
  {
    if (a == null)
      return b == null ? 0 : -1;
    if (b == null)
      return 1;
    while (len > 0U)
    {
      if (*a == 0 || *b == 0)
      {
        if (*a != 0)
          return 1;
        return *b == 0 ? 0 : -1;
      }
      int diff = Module.AsciiCharToUpper(*a) - Module.AsciiCharToUpper(*b);
      if (diff != 0)
        return diff;
      a++;
      b++;
      len--;
    }
    return 0;
  }

  /// <summary>
  /// Follows the same null and ordering rules as stricmp, but folds each 16-bit character through
  /// Module.toupper.
  /// </summary>
  public static unsafe int wcsicmp(
    ushort* a,
    ushort* b)
  {
    if (a != null)
    {
      while (b != null && *a != 0 && *b != 0)
      {
        int diff = Module.toupper(*a) - Module.toupper(*b);
        if (diff != 0)
          return diff;
        a++;
        b++;
      }
      if (*a != 0)
        return 1;
    }
    if (b != null && *b != 0)
      return -1;
    return 0;
  }

  public static unsafe int wcsnicmp(ushort* a, ushort* b, uint len)
  {
    if (a == null)
      return b == null ? 0 : -1;
    if (b == null)
      return 1;
    while (len > 0U)
    {
      if (*a == 0 || *b == 0)
      {
        if (*a != 0)
          return 1;
        return *b == 0 ? 0 : -1;
      }
      int diff = Module.toupper(*a) - Module.toupper(*b);
      if (diff != 0)
        return diff;
      a++;
      b++;
      len--;
    }
    return 0;
  }

  /// <summary>
  /// Uses memchr to find the terminator within maxlen bytes and returns maxlen when none is found.
  /// For example, "closedFileCount" gives 3 with maxlen 10 and 2 with maxlen 2.
  /// </summary>
  public static unsafe uint strnlen(sbyte* s, uint maxlen)
  {
    sbyte* end = (sbyte*) Module.memchr(s, 0, maxlen);
    return end != null ? (uint) (int) (end - s) : maxlen;
  }

  public static unsafe void strHex(uint v, sbyte* dest, int maxDigits, [MarshalAs(UnmanagedType.U1)] bool bZeroPad)
  {
    uint v1 = v;
    sbyte* dest1 = dest;
    int maxDigits1 = maxDigits;
    // Character 48 is '0'. Without zero padding, 0 is passed as the pad character instead.
    sbyte padChar = bZeroPad ? (sbyte) 48 : (sbyte) 0;
    Module.strFormatNum((int) v1, dest1, (uint) maxDigits1, padChar, 16);
  }

  /// <summary>
  /// Tries every start position in s with a case-insensitive compare of sub's full length and
  /// returns a pointer into s. An empty or null input on either side yields null.
  /// </summary>
  public static unsafe sbyte* stristr(sbyte* s, sbyte* sub)
  {
    if (sub != null && *sub != 0 && s != null && *s != 0)
    {
      uint length = Module.strlen(sub);
      do
      {
        if (Module._strnicmp(s, sub, length) == 0)
          return s;
        s++;
      }
      while (*s != 0);
    }
    return null;
  }

  /// <summary>
  /// Finds the last case-sensitive match by starting where sub would end flush with text and
  /// stepping back. For example, "bc" in "abcabc" starts at index 4 and matches there.
  /// </summary>
  public static unsafe sbyte* strrstr(sbyte* text, sbyte* sub)
  {
    if (sub != null && *sub != 0 && text != null && *text != 0)
    {
      uint length = Module.strlen(sub);
      sbyte* p = text + (int) (Module.strlen(text) - length);
      while (p >= text)
      {
        if (Module.strncmp(p, sub, length) == 0)
          return p;
        p--;
      }
    }
    return null;
  }

  /// <summary>
  /// Returns 1 for null, empty, or text made only of spaces and characters 9 to 13; the first other
  /// character makes it 0.
  /// </summary>
  public static unsafe int wcsIsBlank(ushort* p)
  {
    if (p == null)
      return 1;
    for (; *p != 0; p++)
    {
      ushort c = *p;
      if (c > 32 || (c != 32 && (c < 9 || c > 13)))
        return 0;
    }
    return 1;
  }

  public static unsafe void wcsmove(ushort* dest, ushort* source, int cch)
  {
    // cch counts 16-bit characters, so it is doubled into bytes. memmove allows the ranges to
    // overlap.
    Module.memmove(dest, source, (uint) (cch << 1));
  }

  /// <summary>
  /// Writes strlen bytes of the text and no terminator; a null text pointer writes zero bytes.
  /// Returns the writer for chaining.
  /// </summary>
  public static unsafe CWriter* Writer_InsertString(CWriter* @out, DString* s)
  {
    int x = *(int*) ((byte*) s + 12);
    int cch = x != 0 ? (int) Module.strlen((sbyte*) x) : 0;
    Module.Writer_Write(@out, (void*) x, cch);
    return @out;
  }

  public static unsafe CWriter* Writer_InsertString(CWriter* @out, DWString* ws)
  {
    // Writes the length in characters times two, so the raw 16-bit units go out without any
    // conversion.
    Module.Writer_Write(@out, (void*) *(int*) ws, *(int*) ((byte*) ws + 4) << 1);
    return @out;
  }

  /// <summary>
  /// Gives the byte budget that DString_SetUnicodeChars and DString_AppendUnicodeChars reserve before encoding; for example, 10 wide
  /// characters reserve 62 bytes.
  /// </summary>
  public static int Utf8ReserveSizeForWideChars(int wchars) => wchars * 5 + 12;

  [return: MarshalAs(UnmanagedType.U1)]
  public static unsafe bool IsPlainAsciiText(sbyte* s, int len)
  {
    if (len < 0)
      len = (int) Module.strlen(s);
    byte* p = (byte*) s;
    for (int i = 0; i < len; i++)
    {
      byte c = *p;
      p++;
      if (c > 127 || c < 9)
        return false;
    }
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public static unsafe bool DString_StartsWithNoCase(DString* a, sbyte* s, [MarshalAs(UnmanagedType.U1)] bool bSkipSpaces)
  {
    sbyte* text = (sbyte*) *(int*) ((byte*) a + 12);
    if (bSkipSpaces)
    {
      sbyte c = *text;
      while (c != 0 && c <= 32 && (c == 32 || (c >= 9 && c <= 13)))
      {
        text++;
        c = *text;
      }
    }
    int cch = (int) Module.strlen(s);
    return Module._strnicmp(text, s, (uint) cch) == 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public static unsafe bool DString_EndsWith(DString* a, sbyte* s)
  {
    int length = (int) Module.strlen(s);
    int size = *(int*) ((byte*) a + 4);
    if (length > size)
      return false;
    return Module.strcmp((sbyte*) *(int*) ((byte*) a + 12) - length + size, s) == 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public static unsafe bool DString_SetUnicodeChars(DString* a, ushort* s, int nChars)
  {
    // Replaces the contents. It reserves the worst-case size first, encodes into capacity+1 bytes,
    // and then measures the result with strlen.
    if (!Module.DString_Reserve(a, nChars * 5 + 12))
      return false;
    Module.dtssUtf8Encode((sbyte*) *(int*) ((byte*) a + 12), *(int*) ((byte*) a + 8) + 1, s, nChars, 0);
    uint cch = Module.strlen((sbyte*) *(int*) ((byte*) a + 12));
    *(int*) ((byte*) a + 4) = (int) cch;
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public static unsafe bool DString_AppendUnicodeChars(DString* a, ushort* s, int nChars)
  {
    // Appends after the current length. Room is the existing length plus the worst case, and the
    // length grows by the count returned from dtssUtf8Encode rather than by a rescan.
    if (!Module.DString_Reserve(a, *(int*) ((byte*) a + 4) + nChars * 5 + 12))
      return false;
    int used = *(int*) ((byte*) a + 4);
    int cch = (int) Module.dtssUtf8Encode((sbyte*) *(int*) ((byte*) a + 12) + used, *(int*) ((byte*) a + 8) - used + 1, s, nChars, 0);
    *(int*) ((byte*) a + 4) = *(int*) ((byte*) a + 4) + cch;
    return true;
  }

  /// <summary>
  /// Allocates length+1 16-bit characters through malloc so the terminator fits, and returns that
  /// buffer after the DString_ToUnicode overload fills it.
  /// </summary>
  public static unsafe ushort* DString_ToUnicode(DString* a)
  {
    ushort* buffer = (ushort*) Module.malloc((uint) (*(int*) ((byte*) a + 4) * 2 + 2));
    Module.DString_ToUnicode(a, buffer, *(int*) ((byte*) a + 4) + 1);
    return buffer;
  }

  public static unsafe DString* DString_Assign(DString* a, DString* other)
  {
    // Skips DString_CopyFrom when both strings share one text pointer, as in self-assignment.
    if (*(int*) ((byte*) a + 12) != *(int*) ((byte*) other + 12))
      Module.DString_CopyFrom(a, other);
    return a;
  }

  /// <summary>
  /// Converts in place; each byte maps to one byte, so the length field stays valid.
  /// </summary>
  public static unsafe void DString_MakeUpper(DString* a) => Module.strupr((sbyte*) *(int*) ((byte*) a + 12));

  public static unsafe void DString_MakeLower(DString* a) => Module.strlwr((sbyte*) *(int*) ((byte*) a + 12));

  /// <summary>
  /// Checks start offsets from offset up to length minus pattern length, case-insensitively. For
  /// example, length 10 and pattern length 3 check up to offset 7. A null or empty pattern returns
  /// -1.
  /// </summary>
  public static unsafe int DString_FindNoCase(DString* a, sbyte* s, int offset)
  {
    if (s == null)
      return -1;
    int cch = (int) Module.strlen(s);
    if (cch == 0)
      return -1;
    for (; offset <= *(int*) ((byte*) a + 4) - cch; offset++)
    {
      if (Module._strnicmp(s, (sbyte*) *(int*) ((byte*) a + 12) + offset, (uint) cch) == 0)
        return offset;
    }
    return -1;
  }

  public static unsafe int DString_Find(DString* a, sbyte c)
  {
    // strchr would find the terminator when searching for 0, so that case is reported as not
    // found.
    if (c == 0)
      return -1;
    sbyte* text = (sbyte*) *(int*) ((byte*) a + 12);
    sbyte* s = Module.strchr(text, c);
    return s != null ? (int) (s - text) : -1;
  }

  /// <summary>
  /// Case-sensitive counterpart of DString_FindNoCase, with the same offset range and -1 rules.
  /// </summary>
  public static unsafe int DString_Find(DString* a, sbyte* s, int offset)
  {
    if (s == null)
      return -1;
    int num = (int) Module.strlen(s);
    if (num == 0)
      return -1;
    for (; offset <= *(int*) ((byte*) a + 4) - num; offset++)
    {
      if (Module.strncmp(s, (sbyte*) *(int*) ((byte*) a + 12) + offset, (uint) num) == 0)
        return offset;
    }
    return -1;
  }

  /// <summary>
  /// Returns the index of the last case-sensitive match, or -1.
  /// </summary>
  public static unsafe int DString_FindLast(DString* a, sbyte* s)
  {
    sbyte* text = (sbyte*) *(int*) ((byte*) a + 12);
    sbyte* x = Module.strrstr(text, s);
    return x != null ? (int) (x - text) : -1;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public static unsafe bool IsUtf8NoBreakSpace(sbyte* s)
  {
    // s[1] is read only when s[0] is 194, which is nonzero, so the terminator is never passed.
    return (byte) *s == 194 && (byte) s[1] == 160;
  }

  /// <summary>
  /// Counts leading space and characters 9 to 13 and passes that count to DString_Delete at position 0. The
  /// terminator ends the loop because 0 is not in that set.
  /// </summary>
  public static unsafe void DString_TrimLeft(DString* a)
  {
    int count = 0;
    sbyte* p = (sbyte*) *(int*) ((byte*) a + 12);
    sbyte c = *p;
    while (c <= 32 && (c == 32 || (c >= 9 && c <= 13)))
    {
      p++;
      count++;
      c = *p;
    }
    if (count <= 0)
      return;
    Module.DString_Delete(a, 0, count);
  }

  /// <summary>
  /// Works like DString_TrimLeft but also counts each byte pair 194,160 as two leading bytes. For example, 194,
  /// 160, ' ', 'x' gives a count of 3.
  /// </summary>
  public static unsafe void DString_TrimLeftIncludingNbsp(DString* a)
  {
    int count = 0;
    sbyte* p = (sbyte*) *(int*) ((byte*) a + 12);
    sbyte c = *p;
    while (c != 0)
    {
      if (c <= 32 && (c == 32 || (c >= 9 && c <= 13)))
      {
        count++;
        p++;
      }
      else if ((byte) c == 194 && (byte) p[1] == 160)
      {
        count += 2;
        p += 2;
      }
      else
        break;
      c = *p;
    }
    if (count <= 0)
      return;
    Module.DString_Delete(a, 0, count);
  }

  public static unsafe void DString_Trim(DString* a)
  {
    // Runs DString_TrimRight before DString_TrimLeft on the same string.
    Module.DString_TrimRight(a);
    Module.DString_TrimLeft(a);
  }

  /// <summary>
  /// Resyncs the length field after the buffer was written directly. It scans only up to the
  /// capacity, and the length becomes the capacity if no terminator is found.
  /// </summary>
  public static unsafe void DString_UpdateLength(DString* a)
  {
    uint maxlen = (uint) *(int*) ((byte*) a + 8);
    int text = *(int*) ((byte*) a + 12);
    sbyte* end = (sbyte*) Module.memchr((void*) text, 0, maxlen);
    *(int*) ((byte*) a + 4) = end != null ? (int) (end - (sbyte*) text) : (int) maxlen;
  }

  /// <summary>
  /// Collapses each whitespace run to one space in place. This works because the write pointer
  /// never passes the read pointer. Starting lastWasSpace from bRemoveLeading drops leading runs,
  /// but a trailing run still leaves one space, so "  a \t b  " becomes "a b ".
  /// </summary>
  public static unsafe void DString_CollapseWhitespace(DString* a, [MarshalAs(UnmanagedType.U1)] bool bRemoveLeading)
  {
    bool lastWasSpace = bRemoveLeading;
    sbyte* text = (sbyte*) *(int*) ((byte*) a + 12);
    sbyte* read = text;
    sbyte* write = text;
    sbyte c = *read;
    while (c != 0)
    {
      read++;
      if (c <= 32 && (c == 32 || (c >= 9 && c <= 13)))
      {
        if (!lastWasSpace)
        {
          lastWasSpace = true;
          *write = 32;
          write++;
        }
      }
      else
      {
        *write = c;
        write++;
        lastWasSpace = false;
      }
      c = *read;
    }
    *write = 0;
    uint length = Module.strlen((sbyte*) *(int*) ((byte*) a + 12));
    *(int*) ((byte*) a + 4) = (int) length;
  }

  /// <summary>
  /// Wide form of DString_CollapseWhitespace that always drops leading whitespace. It takes the new length in characters
  /// from how far the write pointer moved.
  /// </summary>
  public static unsafe void DWString_CollapseWhitespace(DWString* a)
  {
    ushort* start = (ushort*) *(int*) a;
    ushort* read = start;
    ushort* write = start;
    bool lastWasSpace = true;
    ushort c = *read;
    while (c != 0)
    {
      read++;
      if (c <= 32 && (c == 32 || (c >= 9 && c <= 13)))
      {
        if (!lastWasSpace)
        {
          lastWasSpace = true;
          *write = 32;
          write++;
        }
      }
      else
      {
        *write = c;
        write++;
        lastWasSpace = false;
      }
      c = *read;
    }
    *write = 0;
    *(int*) ((byte*) a + 4) = (int) (write - start);
  }

  /// <summary>
  /// Replaces every case-sensitive occurrence of from with to. If to contains from, nothing is
  /// done, because a rescan from a replaced match could find the replacement again and never end.
  /// </summary>
  public static unsafe void DString_Replace(DString* a, sbyte* from, sbyte* to)
  {
    if (Module.strstr(to, from) != null)
      return;
    sbyte* numPtr = (sbyte*) *(int*) ((byte*) a + 12);
    int cch = (int) Module.strlen(from);
    uint num1 = Module.strlen(from);
    uint num2 = Module.strlen(to);
    int num3 = num1 != num2 ? 0 : 1;
    for (numPtr = Module.strstr(numPtr, from); numPtr != null; numPtr = Module.strstr(numPtr, from))
    {
      // With equal lengths it overwrites the bytes in place, and the rescan from the same spot
      // moves on because to does not contain from.
      if (num3 != 0)
      {
        Module.memmove(numPtr, to, (uint) cch);
      }
      else
      {
        // With unequal lengths it calls DString_Delete at the match position with the match length, then DString_Insert
        // with to at that position. The search resumes one byte past the position, re-reading the
        // text pointer in case it moved.
        int position = (int) (numPtr - (sbyte*) *(int*) ((byte*) a + 12));
        Module.DString_Delete(a, position, cch);
        Module.DString_Insert(a, to, position);
        numPtr = (sbyte*) (position + *(int*) ((byte*) a + 12) + 1);
      }
    }
  }

  /// <summary>
  /// An empty from does nothing. With no to, every byte that appears anywhere in from is deleted.
  /// Otherwise from and to are paired character by character, stopping at the shorter one.
  /// </summary>
  public static unsafe void DString_ReplaceChars(DString* a, sbyte* from, sbyte* to)
  {
    if (*from == 0)
      return;
    if (to == null || *to == 0)
    {
      sbyte* read = (sbyte*) *(int*) ((byte*) a + 12);
      sbyte* write = read;
      sbyte c = *read;
      while (c != 0)
      {
        if (Module.strchr(from, c) == null)
        {
          *write = *read;
          write++;
        }
        read++;
        c = *read;
      }
      *write = 0;
      uint length = Module.strlen((sbyte*) *(int*) ((byte*) a + 12));
      *(int*) ((byte*) a + 4) = (int) length;
    }
    else
    {
      // Each pair is applied to the whole text in turn, so later pairs see earlier results. For
      // example, from "ab" and to "bc" turns "ab" into "cc".
      while (*to != 0)
      {
        for (sbyte* s = (sbyte*) *(int*) ((byte*) a + 12); *s != 0; s++)
        {
          if (*s == *from)
            *s = *to;
        }
        from++;
        to++;
        if (*from == 0)
          break;
      }
    }
  }

  public static unsafe int DString_ToLong(DString* a) => Module.atol((sbyte*) *(int*) ((byte*) a + 12));

  /// <summary>
  /// Treats the block at offset 12 as the string to reset. It calls free only when the field at 4 is
  /// nonzero and byte 8 is set, then zeroes the pointer, the field at 4 and byte 8.
  /// </summary>
  public static unsafe void DWString_Destroy(DWString* a)
  {
    DWString* pvString = (DWString*) ((byte*) a + 12);
    uint uiBytes = (uint) *(int*) ((byte*) pvString + 4);
    if (uiBytes != 0U && *((byte*) pvString + 8) != 0)
      Module.free((void*)uiBytes);
    *(int*) ((byte*) pvString + 4) = 0;
    *((sbyte*) pvString + 8) = 0;
    *(int*) pvString = 0;
  }

  /// <summary>
  /// SysAllocStringLen copies exactly length characters, so the result does not depend on a
  /// terminator.
  /// </summary>
  public static unsafe ushort* DWString_AllocSysString(DWString* a) => Module.SysAllocStringLen((ushort*) *(int*) a, (uint) *(int*) ((byte*) a + 4));

  /// <summary>
  /// Wide case-insensitive counterpart of DString_FindNoCase; offsets and lengths count 16-bit characters.
  /// </summary>
  public static unsafe int DWString_FindNoCase(DWString* a, ushort* s, int offset)
  {
    if (s == null)
      return -1;
    int num = (int) Module.wcslen(s);
    if (num == 0)
      return -1;
    for (; offset <= *(int*) ((byte*) a + 4) - num; offset++)
    {
      if (Module._wcsnicmp(s, (ushort*) *(int*) a + offset, (uint) num) == 0)
        return offset;
    }
    return -1;
  }

  /// <summary>
  /// The shared logger that the DebugLog wrappers forward to; nothing is logged while it is null.
  /// </summary>
  public static unsafe DLogger* debugLogger;

  /// <summary>
  /// Makes room for size bytes plus the terminator and keeps the text. A new buffer is at least
  /// twice the old capacity, so a run of appends copies the text only a few times. Returns false
  /// when no memory is left, with the string unchanged.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  public static unsafe bool DString_Reserve(DString* a, int size)
  {
    int old = *(int*) ((byte*) a + 12);
    int capacity = *(int*) ((byte*) a + 8);
    if (old != 0 && size <= capacity)
      return true;
    if (size < capacity * 2)
      size = capacity * 2;
    sbyte* text = (sbyte*) Module.malloc((uint) (size + 1));
    if (text == null)
      return false;
    int length = old != 0 ? *(int*) ((byte*) a + 4) : 0;
    if (old != 0)
    {
      Module.memmove(text, (void*) old, (uint) length);
      if (*((byte*) a + 16) != 0)
        Module.free((void*)old);
    }
    text[length] = 0;
    *(int*) ((byte*) a + 4) = length;
    *(int*) ((byte*) a + 8) = size;
    *(int*) ((byte*) a + 12) = (int) text;
    *((sbyte*) a + 16) = 1;
    return true;
  }

  /// <summary>
  /// Copies the other string's length in bytes, embedded zeros included.
  /// </summary>
  public static unsafe void DString_CopyFrom(DString* a, DString* other)
  {
    int length = *(int*) ((byte*) other + 4);
    if (!Module.DString_Reserve(a, length))
      return;
    sbyte* text = (sbyte*) *(int*) ((byte*) a + 12);
    if (length > 0)
      Module.memmove(text, (void*) *(int*) ((byte*) other + 12), (uint) length);
    text[length] = 0;
    *(int*) ((byte*) a + 4) = length;
  }

  /// <summary>
  /// Sets the text from a C string; a null s leaves an empty string.
  /// </summary>
  public static unsafe DString* DString_Assign(DString* a, sbyte* s)
  {
    int length = s != null ? (int) Module.strlen(s) : 0;
    if (!Module.DString_Reserve(a, length))
      return a;
    sbyte* text = (sbyte*) *(int*) ((byte*) a + 12);
    if (length > 0 && text != s)
      Module.memmove(text, s, (uint) length);
    text[length] = 0;
    *(int*) ((byte*) a + 4) = length;
    return a;
  }

  /// <summary>
  /// Appends bytes from source, which may hold zeros; bytes of 0 or less append nothing.
  /// </summary>
  public static unsafe void DString_AppendBytes(DString* a, sbyte* source, int bytes)
  {
    int length = *(int*) ((byte*) a + 12) != 0 ? *(int*) ((byte*) a + 4) : 0;
    if (bytes <= 0 || !Module.DString_Reserve(a, length + bytes))
      return;
    sbyte* text = (sbyte*) *(int*) ((byte*) a + 12);
    Module.memmove(text + length, source, (uint) bytes);
    text[length + bytes] = 0;
    *(int*) ((byte*) a + 4) = length + bytes;
  }

  public static unsafe void DString_AppendChar(DString* a, sbyte c) => Module.DString_AppendBytes(a, &c, 1);

  /// <summary>
  /// Removes count bytes at pos; a range that runs past the end is cut at the end.
  /// </summary>
  public static unsafe void DString_Delete(DString* a, int pos, int count)
  {
    int length = *(int*) ((byte*) a + 4);
    if (pos < 0 || pos >= length || count <= 0)
      return;
    if (count > length - pos)
      count = length - pos;
    sbyte* text = (sbyte*) *(int*) ((byte*) a + 12);
    Module.memmove(text + pos, text + pos + count, (uint) (length - pos - count + 1));
    *(int*) ((byte*) a + 4) = length - count;
  }

  /// <summary>
  /// Inserts s before the byte at pos; a pos past the end appends.
  /// </summary>
  public static unsafe void DString_Insert(DString* a, sbyte* s, int pos)
  {
    int length = *(int*) ((byte*) a + 12) != 0 ? *(int*) ((byte*) a + 4) : 0;
    int cch = s != null ? (int) Module.strlen(s) : 0;
    if (cch == 0 || !Module.DString_Reserve(a, length + cch))
      return;
    if (pos < 0 || pos > length)
      pos = length;
    sbyte* text = (sbyte*) *(int*) ((byte*) a + 12);
    Module.memmove(text + pos + cch, text + pos, (uint) (length - pos + 1));
    Module.memmove(text + pos, s, (uint) cch);
    *(int*) ((byte*) a + 4) = length + cch;
  }

  /// <summary>
  /// Drops trailing space and characters 9 to 13; DString_TrimLeft is the leading counterpart.
  /// </summary>
  public static unsafe void DString_TrimRight(DString* a)
  {
    int length = *(int*) ((byte*) a + 4);
    sbyte* text = (sbyte*) *(int*) ((byte*) a + 12);
    while (length > 0 && text[length - 1] <= 32 && (text[length - 1] == 32 || (text[length - 1] >= 9 && text[length - 1] <= 13)))
      length--;
    Module.DString_Truncate(a, length);
  }

  /// <summary>
  /// Cuts the text at pos; a pos outside the text leaves it as it is.
  /// </summary>
  public static unsafe void DString_Truncate(DString* a, int pos)
  {
    if (pos < 0 || pos >= *(int*) ((byte*) a + 4))
      return;
    *((sbyte*) *(int*) ((byte*) a + 12) + pos) = 0;
    *(int*) ((byte*) a + 4) = pos;
  }

  /// <summary>
  /// Encodes nChars UTF-16 units as UTF-8 into dest, at most destSize bytes with the terminator,
  /// and returns the bytes written without it. A surrogate pair becomes one 4-byte sequence.
  /// </summary>
  public static unsafe uint dtssUtf8Encode(sbyte* dest, int destSize, ushort* s, int nChars, int flags)
  {
    byte* p = (byte*) dest;
    byte* end = p + destSize - 1;
    for (int i = 0; i < nChars && s[i] != 0; i++)
    {
      uint c = s[i];
      if (c >= 0xD800 && c < 0xDC00 && i + 1 < nChars && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
      {
        c = 0x10000 + ((c - 0xD800) << 10) + (uint) (s[++i] - 0xDC00);
      }
      int n = c < 0x80 ? 1 : (c < 0x800 ? 2 : (c < 0x10000 ? 3 : 4));
      if (p + n > end)
        break;
      if (n == 1)
      {
        *p++ = (byte) c;
        continue;
      }
      *p++ = (byte) ((0xF00 >> n) | (c >> (6 * (n - 1))));
      for (int k = n - 2; k >= 0; k--)
        *p++ = (byte) (0x80 | ((c >> (6 * k)) & 0x3F));
    }
    *p = 0;
    return (uint) (p - (byte*) dest);
  }

  /// <summary>
  /// Decodes the UTF-8 text into buffer, at most buffChars units with the terminator, and returns
  /// the units written without it.
  /// </summary>
  public static unsafe int DString_ToUnicode(DString* a, ushort* buffer, int buffChars)
  {
    int length = *(int*) ((byte*) a + 4);
    int n = *(int*) ((byte*) a + 12) == 0 || length == 0 ? 0 : System.Text.Encoding.UTF8.GetChars((byte*) *(int*) ((byte*) a + 12), length, (char*) buffer, buffChars - 1);
    buffer[n] = 0;
    return n;
  }

  /// <summary>
  /// Writes v in radix (16 reads it as unsigned) into dest. With a nonzero padChar the text is
  /// padded on the left to maxDigits. Returns false, with dest empty, when the digits do not fit.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  public static unsafe bool FormatNumberPadded(int v, sbyte* dest, uint maxDigits, sbyte padChar, int radix)
  {
    sbyte* digits = stackalloc sbyte[36];
    Module.I64_to_A(radix == 10 ? v : (uint) v, digits, 36, (uint) radix);
    uint length = Module.strlen(digits);
    *dest = 0;
    if (length > maxDigits)
      return false;
    uint pad = padChar != 0 ? maxDigits - length : 0U;
    for (uint i = 0; i < pad; i++)
      dest[i] = padChar;
    Module.memmove(dest + pad, digits, length + 1U);
    return true;
  }

  /// <summary>
  /// Sets a to v in decimal with comma between each group of three digits, as in 1,234,567.
  /// </summary>
  public static unsafe void DString_SetNumberWithCommas(DString* a, long v, sbyte* comma)
  {
    sbyte* digits = stackalloc sbyte[24];
    Module.I64_to_A(v, digits, 24, 10U);
    int first = *digits == 45 ? 1 : 0;
    int length = (int) Module.strlen(digits);
    Module.DString_Assign(a, (sbyte*) null);
    for (int i = 0; i < length; i++)
    {
      if (i > first && (length - i) % 3 == 0)
        Module.DString_AppendText(a, comma);
      Module.DString_AppendChar(a, digits[i]);
    }
  }

  /// <summary>
  /// Refreshes byte 578, the logger's "on" flag, from whether its log file (handle at 548) is open.
  /// </summary>
  public static unsafe void DLogger_UpdateIsOn(DLogger* a) => *((byte*) a + 578) = *(int*) ((byte*) a + 548) != 0 ? (byte) 1 : (byte) 0;

  /// <summary>
  /// Opens the log file named fn, appending when bAppend is set, and turns the logger on.
  /// </summary>
  public static unsafe void DLogger_OpenFile(DLogger* a, sbyte* fn, [MarshalAs(UnmanagedType.U1)] bool bAppend)
  {
    ushort* wide = stackalloc ushort[(int) Module.strlen(fn) + 1];
    Module.AnsiToUnicode(wide, fn, (int) Module.strlen(fn) + 1);
    void* handle = Module.CreateFileW(wide, 1073741824U, 1U, null, bAppend ? 4U : 2U, 0U, null);
    if ((int) handle == -1)
      return;
    if (bAppend && Module.GetHandleObject((int) handle) is System.IO.Stream stream)
      stream.Seek(0L, System.IO.SeekOrigin.End);
    *(int*) ((byte*) a + 548) = (int) handle;
    Module.DLogger_UpdateIsOn(a);
  }

  /// <summary>
  /// Writes s and a line end to the log file.
  /// </summary>
  public static unsafe void DLogger_Log(DLogger* a, sbyte* s)
  {
    uint written;
    void* handle = (void*) *(int*) ((byte*) a + 548);
    Module.WriteFile(handle, s, Module.strlen(s), &written, null);
    sbyte* eol = stackalloc sbyte[2] { 13, 10 };
    Module.WriteFile(handle, eol, 2U, &written, null);
  }

  public static unsafe void DLogger_Log(DLogger* a, sbyte* s, sbyte* t) => Module.DLogger_LogParts(a, s, t, (sbyte*) null);

  public static unsafe void DLogger_Log(DLogger* a, sbyte* s, sbyte* t, sbyte* u) => Module.DLogger_LogParts(a, s, t, u);

  public static unsafe void DLogger_Log(DLogger* a, sbyte* s, int v) => Module.DLogger_Log(a, s, (long) v);

  public static unsafe void DLogger_Log(DLogger* a, sbyte* s, long v)
  {
    sbyte* text = stackalloc sbyte[24];
    Module.I64_to_A(v, text, 24, 10U);
    Module.DLogger_LogParts(a, s, text, (sbyte*) null);
  }

  public static unsafe void DLogger_Log(DLogger* a, sbyte* s, void* ptr)
  {
    sbyte* text = stackalloc sbyte[12];
    Module.FormatNumberPadded((int) ptr, text, 8U, 48, 16);
    Module.DLogger_LogParts(a, s, text, (sbyte*) null);
  }

  public static unsafe void DLogger_Log(DLogger* a, sbyte* s, int v1, int v2)
  {
    sbyte* text = stackalloc sbyte[24];
    sbyte* text2 = stackalloc sbyte[24];
    Module.I64_to_A(v1, text, 24, 10U);
    Module.I64_to_A(v2, text2, 24, 10U);
    Module.DLogger_LogParts(a, s, text, text2);
  }

  /// <summary>
  /// The wide forms encode each part as UTF-8 and write it through the narrow ones.
  /// </summary>
  public static unsafe void DLogger_Log(DLogger* a, ushort* s) => Module.DLogger_Log(a, s, (ushort*) null, (ushort*) null);

  public static unsafe void DLogger_Log(DLogger* a, ushort* s, ushort* t, ushort* u)
  {
    DString* text = (DString*) Module.malloc(20U);
    Module.DString_SetUnicodeChars(text, s, (int) Module.wcslen(s));
    Module.DLogger_Log(a, Module.DString_GetText(text), t, u);
    Module.DString_Destroy(text);
    Module.free(text);
  }

  public static unsafe void DLogger_Log(DLogger* a, ushort* s, ushort* t) => Module.DLogger_Log(a, s, t, (ushort*) null);

  public static unsafe void DLogger_Log(DLogger* a, sbyte* s, ushort* t, ushort* u)
  {
    DString* parts = (DString*) Module.malloc(60U);
    Module.DString_Assign(parts, s);
    if (t != null)
      Module.DString_SetUnicodeChars((DString*) ((byte*) parts + 20), t, (int) Module.wcslen(t));
    if (u != null)
      Module.DString_SetUnicodeChars((DString*) ((byte*) parts + 40), u, (int) Module.wcslen(u));
    Module.DLogger_LogParts(a, Module.DString_GetText(parts), Module.DString_GetText((DString*) ((byte*) parts + 20)), Module.DString_GetText((DString*) ((byte*) parts + 40)));
    for (int i = 0; i < 3; i++)
      Module.DString_Destroy((DString*) ((byte*) parts + i * 20));
    Module.free(parts);
  }

  public static unsafe void DLogger_Log(DLogger* a, ushort* s, int v)
  {
    ushort* text = stackalloc ushort[24];
    Module.AnsiToUnicode(text, Module.ltoa(v, (sbyte*) (text + 12), 10), 12);
    Module.DLogger_Log(a, s, text, (ushort*) null);
  }

  public static unsafe void DLogger_Log(DLogger* a, ushort* s, void* ptr) => Module.DLogger_Log(a, s, (int) ptr);

  public static unsafe void DLogger_Log(DLogger* a, ushort* s, int v1, int v2)
  {
    ushort* text = stackalloc ushort[48];
    Module.AnsiToUnicode(text, Module.ltoa(v1, (sbyte*) (text + 12), 10), 12);
    Module.AnsiToUnicode(text + 24, Module.ltoa(v2, (sbyte*) (text + 36), 10), 12);
    Module.DLogger_Log(a, s, text, text + 24);
  }

  /// <summary>
  /// Writes up to three parts on one log line, separated by spaces; null parts are left out.
  /// </summary>
  public static unsafe void DLogger_LogParts(DLogger* a, sbyte* s, sbyte* t, sbyte* u)
  {
    DString* line = (DString*) Module.malloc(20U);
    Module.DString_Assign(line, s);
    if (t != null)
    {
      Module.DString_AppendChar(line, 32);
      Module.DString_AppendText(line, t);
    }
    if (u != null)
    {
      Module.DString_AppendChar(line, 32);
      Module.DString_AppendText(line, u);
    }
    Module.DLogger_Log(a, Module.DString_GetText(line));
    Module.DString_Destroy(line);
    Module.free(line);
  }

  /// <summary>
  /// Logs what happened to the file fn.
  /// </summary>
  public static unsafe void DLogger_LogFile(DLogger* a, sbyte* fn, sbyte* what) => Module.DLogger_LogParts(a, what, fn, (sbyte*) null);
}
