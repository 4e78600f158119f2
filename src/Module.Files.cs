/*
 * Reads and writes fields of native indexing-engine objects at fixed byte offsets, so the offsets
 * used here must match the layouts of those objects. DFile methods carry a file through its
 * states: SetAccess turns caller access bits into flag bits at offset 28, OpenFile turns those
 * flags into open arguments and a handle, and Write, CanRead and CanWrite test the same flags
 * later. Memory input streams keep their data pointer, read position and length at offsets 1868,
 * 1876 and 1880; the byte-buffer methods manage the pointer, count and ownership flag that sit at
 * 1864. FillInputStream and SetFromInputStream copy names, 7-byte dates and sizes between stream
 * and file-info records.
 */
using evveVan;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

unsafe partial class Module
{
    /// <summary>
    /// Zeroes the 8-byte code and the byte after it, leaving the same state as a newly created
    /// exception record.
    /// </summary>
    public static unsafe void ResetFileException(DFileException* exception)
    {
      *(long*)exception = 0L;
      *((sbyte*)exception + 8) = 0;
    }
    public static unsafe long GetReaderPosition(CInputStreamBuffer* buffer)
    {
        // The stream reader lies inside the buffer at offset 52, and InputStreamReader_GetSize64
        // works on that embedded reader directly.
        return InputStreamReader_GetSize64((dtsInputStreamReader*)((byte*)buffer + 52));
    }
    public static unsafe void SetReaderEnd(CReader* reader, uint v)
    {
      // The new end at offset 20 is stored only if it does not exceed the limit at offset 12, and
      // the comparison is unsigned. With a limit of 100, v = 120 is ignored and v = 80 is stored.
      if (v <= (uint)*(int*)((byte*)reader + 12))
        *(int*)((byte*)reader + 20) = (int)v;
    }
    public static unsafe int GetBufferCount(CIntArray* buffer)
    {
        return *(int*)((byte*)buffer + 4);
    }
    public static unsafe void ExtendWrittenLength(CCharWriteBuffer* buffer)
    {
      var written = (uint)*(int*)((byte*)buffer + 24);
      // Keeps offset 20 as a high-water mark that never shrinks. If 24 holds 30 and 20 holds 25,
      // 20 becomes 30; if 20 already holds 40, it stays 40.
      if (written <= (uint)*(int*)((byte*)buffer + 20))
        return;
      *(int*)((byte*)buffer + 20) = (int)written;
    }
    public static unsafe uint GetCharBufferSize(CCharBufferBase* buffer)
    {
        return (uint)*(int*)((byte*)buffer + 12);
    }
    /// <summary>
    /// Clears the value and all three flag bytes, then returns the same pointer so it can be used
    /// as an initializer.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe XDouble* InitXDouble(XDouble* value)
    {
      *(double*)value = 0.0;
      *((sbyte*)value + 8) = 0;
      *((sbyte*)value + 9) = 0;
      *((sbyte*)value + 10) = 0;
      return value;
    }
    public static unsafe void ClearXDouble(XDouble* value)
    {
      *(double*)value = 0.0;
      *((sbyte*)value + 8) = 0;
      *((sbyte*)value + 9) = 0;
      *((sbyte*)value + 10) = 0;
    }
    /// <summary>
    /// Offset 8 is the only flag set to 1 by a store, and the two flags after it are cleared.
    /// </summary>
    public static unsafe void SetXDouble(XDouble* value, double v)
    {
      *(double*)value = v;
      *((sbyte*)value + 8) = 1;
      *((sbyte*)value + 9) = 0;
      *((sbyte*)value + 10) = 0;
    }
    /// <summary>
    /// Sets the flag at offset 10, clears the one at 9 and zeroes the value, while the flag at
    /// offset 8 keeps whatever it held. MarkXDoubleFirstFlag below is the mirror case for offset 9.
    /// </summary>
    public static unsafe void MarkXDoubleSecondFlag(XDouble* value)
    {
      *((sbyte*)value + 9) = 0;
      *(double*)value = 0.0;
      *((sbyte*)value + 10) = 1;
    }
    public static unsafe void MarkXDoubleFirstFlag(XDouble* value)
    {
      *((sbyte*)value + 9) = 1;
      *(double*)value = 0.0;
      *((sbyte*)value + 10) = 0;
    }
    public static unsafe int GetReaderSpan(CReader* reader)
    {
      // The span is the end at offset 20 minus the start at offset 16, which is the same end field
      // that SetReaderEnd limits.
      return *(int*)((byte*)reader + 20) - *(int*)((byte*)reader + 16);
    }
    public static unsafe int ReadInt32LittleEndian(CReader* reader)
    {
      var first = (byte)ReaderGetChar(reader);
      var second = (byte)ReaderGetChar(reader);
      var third = (byte)ReaderGetChar(reader);
      // Bytes arrive low first, and casting each one to byte stops sign extension of the sbyte
      // from ReaderGetChar. The bytes 01 02 03 04 give 0x04030201.
      return ((byte)ReaderGetChar(reader) << 8 | third) << 16 | (ushort)(second << 8) | first;
    }
    public static sbyte AsciiToUpper(sbyte ch)
    {
      // Only the ASCII codes for 'a' through 'z' (97 to 122) change. Subtracting 32 maps them to
      // 'A' through 'Z', and every other value, negative ones included, is returned unchanged.
      if (ch < 97 || ch > 122)
        return ch;
      return (sbyte)(ch - 32);
    }
    public static unsafe int GetWStringLength(DWString* text)
    {
        return *(int*)((byte*)text + 4);
    }
    public static unsafe DWString* AppendWChar(DWString* text, ushort wc)
    {
      // Returns the same string so that appends can be chained.
      DWString_AppendWChar(text, wc);
      return text;
    }
    public static unsafe ushort ReadUInt16LittleEndian(CReader* reader)
    {
      var low = (byte)ReaderGetChar(reader);
      // Same little-endian rule as the 32-bit reader. The bytes 34 12 give 0x1234.
      return (ushort)((uint)(byte)ReaderGetChar(reader) << 8 | low);
    }
    public static unsafe ushort ReadUInt16(CReader* reader)
    {
      var low = (byte)ReaderGetChar(reader);
      return (ushort)((uint)(byte)ReaderGetChar(reader) << 8 | low);
    }
    public static unsafe short ReadInt16LittleEndian(CReader* reader)
    {
      var low = (byte)ReaderGetChar(reader);
      // The signed result uses the high byte's top bit as its sign, so the bytes FE FF give -2.
      return (short)((byte)ReaderGetChar(reader) << 8 | low);
    }
    public static unsafe sbyte ReadSByte(CReader* reader)
    {
      return ReaderGetChar(reader);
    }
    public static unsafe sbyte* GetCharBufferData(CCharBufferBase* buffer)
    {
      return (sbyte*)*(int*)((byte*)buffer + 8);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool SetCharBufferSize(CCharBufferBase* buffer, int aSize)
    {
        return GrowCharBuffer(buffer, aSize);
    }
    public static unsafe void TrySetReaderEnd(CReader* reader, uint v)
    {
      if (v <= (uint)*(int*)((byte*)reader + 12))
        *(int*)((byte*)reader + 20) = (int)v;
    }
    /// <summary>
    /// Returns 0 when all input is converted, 2 when output space runs out, and 3 on illegal input
    /// in strict mode (flags 0). Both pointers are written back to show how far conversion got, so
    /// a caller can resume after a result of 2.
    /// </summary>
    public static unsafe int ConvertUTF32toUTF16(uint** sourceStart, uint* sourceEnd, ushort** targetStart, ushort* targetEnd, int flags)
    {
      int result = 0;
      uint* source = *sourceStart;
      ushort* target = *targetStart;
      while (source < sourceEnd)
      {
        if (target >= targetEnd)
        {
          result = 2;
          break;
        }
        uint ch = *source++;
        if (ch <= 65535U)
        {
          // In strict mode, a lone surrogate code (0xD800 to 0xDFFF) is rejected, and source is
          // stepped back so it points at the bad unit. In lenient mode it becomes U+FFFD.
          if (flags == 0 && ch >= 55296U && ch <= 57343U)
          {
            --source;
            result = 3;
            break;
          }
          if (ch >= 55296U && ch <= 57343U)
            ch = 65533U;
          *target++ = (ushort)ch;
        }
        else if (ch > 1114111U)
        {
          // Values above 0x10FFFF are replaced with U+FFFD in lenient mode. In strict mode they
          // only set the result to 3 and conversion goes on.
          if (flags == 0)
            result = 3;
          else
            *target++ = 65533;
        }
        else
        {
          // A supplementary character needs two output units, so one free slot is not enough, and
          // source is stepped back so the character is converted on resume.
          if (target + 1 >= targetEnd)
          {
            --source;
            result = 2;
            break;
          }
          // U+1F600 becomes 0xF600, whose top 10 bits (0x3D) give 0xD83D and whose low 10 bits
          // (0x200) give 0xDE00.
          ch -= 65536U;
          *target++ = (ushort)((ch >> 10) + 55296U);
          *target++ = (ushort)((ch & 1023U) + 56320U);
        }
      }
      *sourceStart = source;
      *targetStart = target;
      return result;
    }
    /// <summary>
    /// Uses the same result codes and pointer write-back as ConvertUTF32toUTF16. A high surrogate
    /// at the very end of the input is copied unchanged, because the pair check needs a following
    /// unit.
    /// </summary>
    public static unsafe int ConvertUTF16toUTF32(ushort** sourceStart, ushort* sourceEnd, uint** targetStart, uint* targetEnd, int flags)
    {
      int result = 0;
      ushort* source = *sourceStart;
      uint* target = *targetStart;
      while (source < sourceEnd)
      {
        ushort* charStart = source;
        uint ch = *source++;
        if (ch >= 55296U && ch <= 56319U && source < sourceEnd)
        {
          uint low = *source;
          if (low >= 56320U && low <= 57343U)
          {
            // Subtracting 55287 folds the usual surrogate offsets into one constant. For D83D
            // DE00, (55357 - 55287) * 1024 + 56832 = 128512, which is 0x1F600.
            ch = (ch - 55287U) * 1024U + low;
            ++source;
          }
          else if (flags == 0)
          {
            // In strict mode, a high surrogate not followed by a low one is an error. In lenient
            // mode it is copied as-is.
            --source;
            result = 3;
            break;
          }
        }
        else if (flags == 0 && ch >= 56320U && ch <= 57343U)
        {
          --source;
          result = 3;
          break;
        }
        if (target >= targetEnd)
        {
          source = charStart;
          result = 2;
          break;
        }
        *target++ = ch;
      }
      *sourceStart = source;
      *targetStart = target;
      return result;
    }
    /// <summary>
    /// Checks one UTF-8 sequence whose length the caller already knows, and returns 1 if it is
    /// legal, 0 otherwise. Trailing bytes are checked from the end back toward the lead byte.
    /// </summary>
    public static unsafe byte IsLegalUTF8(byte* source, int length)
    {
      if (length < 1 || length > 4)
        return 0;
      byte* end = source + length;
      if (length == 4)
      {
        byte trail = *--end;
        if (trail < 128 || trail > 191)
          return 0;
      }
      if (length >= 3)
      {
        byte trail = *--end;
        if (trail < 128 || trail > 191)
          return 0;
      }
      if (length >= 2)
      {
        // The earlier decrements always leave end at source + 2 here, so this reads the byte right
        // after the lead for any length from 2 to 4.
        byte second = *(end - 1);
        if (second > 191)
          return 0;
        switch (*source)
        {
          // Rejects overlong and out-of-range forms by the lead byte. After E0 the second byte
          // must be at least A0, so E0 80 80 fails; ED needs at most 9F, which stops surrogates;
          // F0 needs at least 90, and F4 at most 8F, which stops code points above 0x10FFFF.
          case 224:
            if (second < 160)
              return 0;
            break;
          case 237:
            if (second > 159)
              return 0;
            break;
          case 240:
            if (second < 144)
              return 0;
            break;
          case 244:
            if (second > 143)
              return 0;
            break;
          default:
            if (second < 128)
              return 0;
            break;
        }
      }
      byte lead = *source;
      // Continuation bytes (0x80 to 0xBF) and the overlong leads C0 and C1 cannot start a
      // sequence, and no lead above F4 is allowed. E2 82 AC passes every check and returns 1.
      if (lead >= 128 && lead < 194)
        return 0;
      return lead <= 244 ? (byte)1 : (byte)0;
    }
    /// <summary>
    /// The view pointer at offset 112 acts as a cache, so repeated calls map the file only once.
    /// Mapping works on the file handle at offset 8 and does not open it.
    /// </summary>
    public static unsafe void* MapFile(DMemoryMappedFile* file)
    {
        void* view = (void*)*(int*)((byte*)file + 112);
        if (view != null)
            return view;

        // Protection 2 (read-only) and sizes of zero map the whole file, and the view is then
        // requested with access 4 (read).
        void* mapping = CreateFileMappingW((void*)*(int*)((byte*)file + 8), null, 2u, 0u, 0u, null);
        *(int*)((byte*)file + 116) = (int)mapping;
        // If no mapping is created, the mapping slot is cleared and the null at offset 112 is
        // returned.
        if (mapping != null)
        {
            *(int*)((byte*)file + 112) = (int)MapViewOfFile(mapping, 4u, 0u, 0u, 0u);
            // A mapping whose view fails is closed, as UnmapFile only closes it beside a view.
            if (*(int*)((byte*)file + 112) == 0)
            {
                CloseHandle(mapping);
                *(int*)((byte*)file + 116) = 0;
            }
        }
        else
        {
            CloseHandle(null);
            *(int*)((byte*)file + 116) = 0;
        }
        return (void*)*(int*)((byte*)file + 112);
    }
    public static unsafe void UnmapFile(DMemoryMappedFile* file)
    {
      void* view = (void*)*(int*)((byte*)file + 112);
      // Does nothing if no view is mapped. Otherwise it releases the view before the mapping
      // handle and clears both slots, so a later MapFile maps the file again.
      if (view == null)
        return;
      UnmapViewOfFile(view);
      CloseHandle((void*)*(int*)((byte*)file + 116));
      *(int*)((byte*)file + 116) = 0;
      *(int*)((byte*)file + 112) = 0;
    }
    /// <summary>
    /// Copies a SYSTEMTIME into the 7-byte date: the 16-bit year at 0, then one byte each for
    /// month, day, hour, minute and second. The day of the week is not copied, and each other field
    /// is cut down to one byte.
    /// </summary>
    public static unsafe void SetFileDate(DFileDate* date, _SYSTEMTIME* st)
    {
      *((sbyte*)date + 3) = (sbyte)*(ushort*)((byte*)st + 6);
      *((sbyte*)date + 2) = (sbyte)*(ushort*)((byte*)st + 2);
      *(ushort*)date = *(ushort*)st;
      *((sbyte*)date + 4) = (sbyte)*(ushort*)((byte*)st + 8);
      *((sbyte*)date + 5) = (sbyte)*(ushort*)((byte*)st + 10);
      *((sbyte*)date + 6) = (sbyte)*(ushort*)((byte*)st + 12);
    }
    /// <summary>
    /// Fills the same 7-byte layout from a C tm structure. The hour, minute and second fields map
    /// straight across.
    /// </summary>
    public static unsafe void SetFileDate(DFileDate* date, tm* t)
    {
      *((sbyte*)date + 4) = (sbyte)*(int*)((byte*)t + 8);
      *((sbyte*)date + 5) = (sbyte)*(int*)((byte*)t + 4);
      *((sbyte*)date + 6) = (sbyte)*(int*)t;
      var year = (ushort)*(int*)((byte*)t + 20);
      *(ushort*)date = year;
      // A tm year counts from 1900, so small values get 1900 added; values of 500 or more are kept
      // as full years.
      if (year < 500)
      {
        *(short*)date = (short)(year + 1900);
      }
      *((sbyte*)date + 2) = (sbyte)((sbyte)*(int*)((byte*)t + 16) + 1);
      *((sbyte*)date + 3) = (sbyte)*(int*)((byte*)t + 12);
    }
    public static unsafe int GetLastErrorCode(DFile* file)
    {
        return *(int*)((byte*)file + 32);
    }
    public static unsafe sbyte* GetFileName(DFile* file)
    {
        return (sbyte*)*(int*)((byte*)file + 100);
    }
    public static unsafe long GetFilePosition(DFile* file)
    {
        return *(long*)((byte*)file + 40);
    }
    /// <summary>
    /// Stores a handle the caller already has, in place of opening a file. fShouldClose is stored
    /// at offset 12, and access is turned into flags by SetAccess. CloseAndResetFile runs first, and InitFilePositionAndSize runs
    /// only when the new handle is not -1.
    /// </summary>
    public static unsafe void AttachHandle(DFile* file, void* handle, int access, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool fShouldClose)
    {
      CloseAndResetFile(file);
      *(int*)((byte*)file + 8) = (int)handle;
      *(bool*)((byte*)file + 12) = fShouldClose;
      SetAccess(file, access);
      if (*(int*)((byte*)file + 8) == -1)
        return;
      InitFilePositionAndSize(file);
    }
    public static unsafe void SetAccess(DFile* file, int access)
    {
      // Rebuilds bits 8 to 512 of the flags and keeps the others. Access bit 1 maps to 8 (read), 2
      // to 16 (write), 2 and 4 together to 32, 32 to 64 and 256 to 512. For access 3, (3 << 2) <<
      // 1 = 24, which gives read and write.
      var flags = ((((access & 6) == 6 ? 1U : 0U) << 2 | (uint)(access & 3)) << 2 | (uint)(access & 288)) << 1 | (uint)(*(int*)((byte*)file + 28) & -1017);
      *(int*)((byte*)file + 28) = (int)flags;
      // Flags 128 and 256 become share bits in OpenFile. A file opened without write access always
      // shares reading; with write access, sharing comes only from access bits 64, 128 or 1024.
      if ((flags & 16U) == 0U)
        *(int*)((byte*)file + 28) = (int)flags | 128;
      if ((access & 64) != 0)
        *(int*)((byte*)file + 28) = *(int*)((byte*)file + 28) | 256;
      if ((access & 128) != 0)
        *(int*)((byte*)file + 28) = *(int*)((byte*)file + 28) | 128;
      // Access bit 1024 always shares reading, and it also shares writing when the file is not
      // writable.
      if ((access & 1024) != 0)
      {
        *(int*)((byte*)file + 28) = *(int*)((byte*)file + 28) | 128;
        if (((uint)*(int*)((byte*)file + 28) & 16U) == 0U)
          *(int*)((byte*)file + 28) = *(int*)((byte*)file + 28) | 256;
      }
      if ((access & 2) == 0)
        *(int*)((byte*)file + 28) = *(int*)((byte*)file + 28) | 128;
      *(int*)((byte*)file + 16) = access;
    }
    /// <summary>
    /// Runs CloseFileHandle, then passes the name at offset 100 to DeleteFileUtf8, but only when the byte at 13 is set,
    /// the file is writable and the name string at 88 contains tempFileNamePrefix. After that, flag 2 and the
    /// stored access are cleared.
    /// </summary>
    public static unsafe void CloseAndCleanup(DFile* file)
    {
      CloseFileHandle(file);
      if (*((byte*)file + 13) != 0 && (*(int*)((byte*)file + 28) & 16) != 0 && DString_Find((DString*)((byte*)file + 88), tempFileNamePrefix, 0) >= 0)
      {
        DeleteFileUtf8((sbyte*)*(int*)((byte*)file + 100));
      }
      *(int*)((byte*)file + 28) = *(int*)((byte*)file + 28) & -3;
      *(int*)((byte*)file + 16) = 0;
    }
    public static unsafe int IsOpen(DFile* file)
    {
      return *(int*)((byte*)file + 8) == -1 ? 0 : 1;
    }
    /// <summary>
    /// Returns -1 without writing unless write flag 16 is set. A non-negative count advances the
    /// position, and the size at offset 80 grows to the new position. At position 100 with size
    /// 120, writing 50 bytes gives position 150 and size 150.
    /// </summary>
    public static unsafe long Write(DFile* file, void* buf, long len)
    {
      if ((*(int*)((byte*)file + 28) & 16) == 0)
        return -1L;
      var written = WriteFileRaw(file, buf, len);
      if (written >= 0L)
        *(long*)((byte*)file + 40) = *(long*)((byte*)file + 40) + written;
      var position = *(long*)((byte*)file + 40);
      if (*(long*)((byte*)file + 80) < position)
        *(long*)((byte*)file + 80) = position;
      return written;
    }
    public static unsafe long GetFileSize(DFile* file)
    {
        return *(long*)((byte*)file + 80);
    }
    public static unsafe void RecordLastError(DFile* file)
    {
        *(int*)((byte*)file + 32) = (int)GetLastError();
    }
    public static unsafe int IsHandleValid(DFile* file)
    {
      return *(int*)((byte*)file + 8) == -1 ? 0 : 1;
    }
    /// <summary>
    /// Turns the flags from SetAccess into open arguments. Flag 8 becomes the read access bit
    /// (int.MinValue) and flag 16 the write access bit (0x40000000); flags 128 and 256 become share
    /// values 1 and 2.
    /// </summary>
    public static unsafe void OpenFile(DFile* file)
    {
      CloseFileHandle(file);
      var flags = (uint)*(int*)((byte*)file + 28);
      *(int*)((byte*)file + 20) = 0;
      if ((flags & 8U) != 0U)
        *(int*)((byte*)file + 20) = int.MinValue;
      if ((flags & 16U) != 0U)
        *(int*)((byte*)file + 20) = *(int*)((byte*)file + 20) | 1073741824;
      *(int*)((byte*)file + 24) = 0;
      if ((flags & 128U) != 0U)
        *(int*)((byte*)file + 24) = 1;
      if ((flags & 256U) != 0U)
        *(int*)((byte*)file + 24) = *(int*)((byte*)file + 24) | 2;
      int disposition;
      // Win32 disposition codes are used. Flags 64 and 32 together give 2 (create always), 64
      // alone gives 5 (truncate existing), 32 alone gives 4 (open always), and neither gives 3
      // (open existing).
      if (((flags >> 6) & 1U) != 0U && (flags & 32U) != 0U)
      {
        disposition = 2;
      }
      else
      {
        var other = ((flags >> 6) & 1U) != 0U ? 5 : ((flags & 32U) == 0U ? 3 : 4);
        disposition = other;
      }
      var handle = CreateFileUtf8((sbyte*)*(int*)((byte*)file + 100), (uint)*(int*)((byte*)file + 20), (uint)*(int*)((byte*)file + 24), null, (uint)disposition, 268435584u, null);
      *(int*)((byte*)file + 8) = (int)handle;
      // A successful open adds to the counter openedFileCount and marks the handle to be closed by this
      // object. A failed open records the Win32 error code at offset 32 and leaves the handle at
      // -1.
      if ((nint)handle != -1)
      {
        ++openedFileCount;
        *((sbyte*)file + 12) = 1;
        InitFilePositionAndSize(file);
      }
      else
        *(int*)((byte*)file + 32) = (int)GetLastError();
    }
    public static int GetOpenFileCount()
    {
        // The count of opens in openedFileCount minus the count in closedFileCount.
        return openedFileCount - closedFileCount;
    }
    /// <summary>
    /// Opens with bit 64 cleared, so OpenFile cannot choose a truncating disposition. Returns 0 on
    /// success and -1 on failure.
    /// </summary>
    public static unsafe int OpenWithoutTruncate(DFile* file)
    {
      CloseFileHandle(file);
      var flags = (uint)*(int*)((byte*)file + 28);
      var truncate = (int)((flags >> 6) & 1U);
      *(int*)((byte*)file + 28) = (int)flags & -65;
      OpenFile(file);
      *(int*)((byte*)file + 28) = *(int*)((byte*)file + 28) ^ ((truncate << 6 ^ *(int*)((byte*)file + 28)) & 64);
      return *(int*)((byte*)file + 8) == -1 ? -1 : 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CUnicodeWinApi* InitUnicodeWinApi(CUnicodeWinApi* api)
    {
      ResetUnicodeWinApi(api);
      return api;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool FileExists(sbyte* fn)
    {
      // A result of uint.MaxValue from GetFileAttributesUtf8 means no attributes could be read. Any other result,
      // for a file or a directory, counts as existing.
      return GetFileAttributesUtf8(fn) != uint.MaxValue;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool IsFile(sbyte* fn)
    {
      var attributes = GetFileAttributesUtf8(fn);
      if (attributes == uint.MaxValue)
        return false;
      // Bit 16 is the directory attribute, so a path counts as a file only when that bit is clear.
      return (~(attributes >> 4) & 1U) != 0U;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool IsDirectory(sbyte* fn)
    {
      var attributes = GetFileAttributesUtf8(fn);
      if (attributes == uint.MaxValue)
        return false;
      return ((attributes >> 4) & 1U) != 0U;
    }
    public static unsafe void ResetFile(DFile* file)
    {
      CloseAndResetFile(file);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool SupportsFileOperations(DFile* file)
    {
      // Always returns true, whatever the file's state.
      return true;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool CanRead(DFile* file)
    {
      return ((*(int*)((byte*)file + 28) >> 3) & 1) != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool CanWrite(DFile* file)
    {
      return ((*(int*)((byte*)file + 28) >> 4) & 1) != 0;
    }
    public static unsafe void AssignWide(DString* str, ushort* text)
    {
      // A null pointer is assigned as an empty string with length 0.
      var length = text == null ? 0 : (int)wcslen(text);
      DString_SetUnicodeChars(str, text, length);
    }
    public static unsafe void SetFileExceptionCode(DFileException* exception, long v)
    {
        *(long*)exception = v;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool Contains(DString* str, sbyte* substr)
    {
      return DString_Find(str, substr, 0) >= 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe HexNum* InitHexNum(HexNum* number, long v)
    {
        // Writes v as base-16 text into the number's own storage, with room for 64 characters.
        // GetHexNumText returns that same storage.
        I64_to_A(v, (sbyte*)number, 64, 16U);
        return number;
    }
    public static unsafe sbyte* GetHexNumText(HexNum* number)
    {
        return (sbyte*)number;
    }
    public static unsafe DInputStreamBase* AsInputStreamBase(void* pData)
    {
      // The pointer is accepted only if the marker value at offset 48 matches. Otherwise null is
      // returned, including for a null input.
      if (pData != null && *(int*)((byte*)pData + 48) == 2004313702)
        return (DInputStreamBase*)pData;
      return null;
    }
    public static unsafe void SetInputStreamError(DInputStreamBase* stream, int code, sbyte* msg)
    {
      *(int*)((byte*)stream + 1836) = code;
      DString_Assign((DString*)((byte*)stream + 1840), msg);
    }
    /// <summary>
    /// Prepares an engine input-stream record that points back into this stream. It stores the
    /// stream itself, the callbacks inputStreamCallbackAt30, inputStreamCallbackAt94, inputStreamCallbackAt38, inputStreamCallbackAt78 and inputStreamCallbackAt34, the file info at offset 52 and the
    /// data at offset 564.
    /// </summary>
    public static unsafe void FillInputStream(DInputStreamBase* stream, dtsInputStream* dest)
    {
      *(int*)((byte*)dest + 26) = (int)stream;
      *(int*)((byte*)dest + 30) = (int)inputStreamCallbackAt30;
      *(int*)((byte*)dest + 94) = (int)inputStreamCallbackAt94;
      *(int*)((byte*)dest + 38) = (int)inputStreamCallbackAt38;
      *(int*)((byte*)dest + 78) = (int)inputStreamCallbackAt78;
      *(int*)((byte*)dest + 34) = (int)inputStreamCallbackAt34;
      var fileInfo = (byte*)stream + 52;
      *(int*)dest = (int)fileInfo;
      *(int*)((byte*)dest + 42) = (int)stream + 564;
      var typeName = (sbyte*)*(int*)((byte*)stream + 1828);
      // A blank type name is passed on as null, not as an empty string.
      if (!strIsBlank(typeName))
        *(int*)((byte*)dest + 4) = (int)typeName;
      else
        *(int*)((byte*)dest + 4) = 0;
      var largeSize = *(long*)(fileInfo + 1606);
      // The 64-bit size is used when it is nonzero. Otherwise the 32-bit size is used, which
      // SetFileSize leaves at 0 for files over int.MaxValue.
      var size = largeSize != 0L ? largeSize : *(int*)(fileInfo + 1024);
      SetInputStreamSize(dest, size);
      *(ushort*)((byte*)dest + 12) = *(ushort*)((byte*)stream + 1080);
      *((sbyte*)dest + 12 + 2) = *((sbyte*)stream + 1080 + 2);
      *((sbyte*)dest + 12 + 3) = *((sbyte*)stream + 1080 + 3);
      *((sbyte*)dest + 12 + 4) = *((sbyte*)stream + 1080 + 4);
      *((sbyte*)dest + 12 + 5) = *((sbyte*)stream + 1080 + 5);
      *((sbyte*)dest + 12 + 6) = *((sbyte*)stream + 1080 + 6);
      *(ushort*)((byte*)dest + 19) = *(ushort*)((byte*)stream + 1087);
      *((sbyte*)dest + 19 + 2) = *((sbyte*)stream + 1087 + 2);
      *((sbyte*)dest + 19 + 3) = *((sbyte*)stream + 1087 + 3);
      *((sbyte*)dest + 19 + 4) = *((sbyte*)stream + 1087 + 4);
      *((sbyte*)dest + 19 + 5) = *((sbyte*)stream + 1087 + 5);
      *((sbyte*)dest + 19 + 6) = *((sbyte*)stream + 1087 + 6);
      *(int*)((byte*)dest + 46) = (int)DStringSet_GetBuffer((DStringSet*)((byte*)stream + 4));
      *(int*)((byte*)dest + 62) = *(int*)((byte*)stream + 1836);
      *(int*)((byte*)dest + 58) = *(int*)((byte*)stream + 1852);
      *(int*)((byte*)dest + 50) = *(int*)((byte*)stream + 1860);
    }
    /// <summary>
    /// Deletes a byte range from the stream's data and leaves the read position unchanged. With
    /// length 10, offset 2 and 3 bytes, the 5 bytes after the range move down and the length
    /// becomes 7.
    /// </summary>
    public static unsafe void RemoveBytes(DMemoryInputStream* stream, int offset, int bytes)
    {
      var length = *(int*)((byte*)stream + 1880);
      if (offset >= length)
        return;
      // If the range runs past the end, everything from offset onward is cut off.
      if (offset + bytes > length)
      {
        *(int*)((byte*)stream + 1880) = offset;
      }
      else
      {
        var start = (sbyte*)*(int*)((byte*)stream + 1868) + offset;
        memmove(start, start + bytes, (uint)(length - offset - bytes));
        *(int*)((byte*)stream + 1880) = *(int*)((byte*)stream + 1880) - bytes;
      }
    }
    /// <summary>
    /// Builds a new memory stream that holds its own copy of the source's data, file info, error
    /// code and both strings.
    /// </summary>
    public static unsafe DMemoryInputStream* Clone(DMemoryInputStream* source)
    {
      DMemoryInputStream* copy;
      DMemoryInputStream* memory = (DMemoryInputStream*)@new(1884u);
      bool constructed = false;
      try
      {
        if (memory != null)
          copy = MemoryInputStreamConstruct(memory);
        else
          copy = null;
        // If MemoryInputStreamConstruct throws, the flag stays false and the finally block frees the raw memory, so a
        // failed construction does not leak it.
        constructed = true;
      }
      finally
      {
        if (!constructed)
          delete(memory);
      }
      CopyFileInfo((dtsFileInfo*)((byte*)copy + 52), (dtsFileInfo*)((byte*)source + 52));
      *(int*)((byte*)copy + 1836) = *(int*)((byte*)source + 1836);
      DString_Assign((DString*)((byte*)copy + 1840), (DString*)((byte*)source + 1840));
      DString_Assign((DString*)((byte*)copy + 1816), (DString*)((byte*)source + 1816));
      // Gives the copy a buffer sized to the source's length before SetMemoryStreamData copies the data in.
      AllocateByteBuffer((CByteBuffer*)((byte*)copy + 1864), *(int*)((byte*)source + 1880));
      SetMemoryStreamData(copy, (sbyte*)*(int*)((byte*)source + 1868), *(int*)((byte*)source + 1880));
      return copy;
    }
    /// <summary>
    /// Copies at most the bytes left after the read position and advances the position by the count
    /// returned. At position 8 with length 10, asking for 5 bytes copies 2.
    /// </summary>
    public static unsafe int Read(DMemoryInputStream* stream, void* dest, int bytes)
    {
      var position = *(int*)((byte*)stream + 1876);
      var length = *(int*)((byte*)stream + 1880);
      if (position + bytes >= length)
        bytes = length - position;
      if (bytes > 0)
        memmove(dest, (sbyte*)*(int*)((byte*)stream + 1868) + position, (uint)bytes);
      *(int*)((byte*)stream + 1876) = *(int*)((byte*)stream + 1876) + bytes;
      return bytes;
    }
    /// <summary>
    /// Stores the position truncated to 32 bits, with no range check.
    /// </summary>
    public static unsafe void Seek(DMemoryInputStream* stream, long where)
    {
        *(int*)((byte*)stream + 1876) = (int)where;
    }
    public static unsafe void SeekFileInputStream(DFileInputStream* stream, long where)
    {
        *(long*)((byte*)stream + 1976) = where;
    }
    public static unsafe DDataSourceBase* AsDataSourceBase(void* pData)
    {
        if (pData != null && *(int*)((byte*)pData + 4) == 33686018)
            return (DDataSourceBase*)pData;

        return null;
    }
    public static unsafe DDataSourceBase2* AsDataSourceBase2(void* pData)
    {
      // Both markers are required, so anything that passes this check also passes
      // AsDataSourceBase.
      if (pData != null && *(int*)((byte*)pData + 4) == 33686018 && *(int*)((byte*)pData + 224) == 50529027)
        return (DDataSourceBase2*)pData;
      return null;
    }
    /// <summary>
    /// DataSourceFileInfo_Assign copies the shared fields first. The two string properties at 76
    /// and 108 are then set from the text pointers at offsets 4 and 20 of other.
    /// </summary>
    public static unsafe void CopyDataSourceFileInfo(DDataSourceFileInfo* info, dtsDataSourceFileInfo* other)
    {
      DataSourceFileInfo_Assign((dtsDataSourceFileInfo*)info, other);
      SetStringPropertyText((DStringProperty*)((byte*)info + 76), (sbyte*)*(int*)((byte*)other + 4));
      SetStringPropertyText((DStringProperty*)((byte*)info + 108), (sbyte*)*(int*)((byte*)other + 20));
    }
    /// <summary>
    /// Takes the name pointer from offset 0 of the stream and the two 7-byte dates from offsets 12
    /// and 19.
    /// </summary>
    public static unsafe void SetFromInputStream(DDataSourceFileInfo* info, dtsInputStream* stream)
    {
      SetStringPropertyText((DStringProperty*)((byte*)info + 76), (sbyte*)*(int*)stream);
      *(ushort*)((byte*)info + 24) = *(ushort*)((byte*)stream + 12);
      *((sbyte*)info + 24 + 2) = *((sbyte*)stream + 12 + 2);
      *((sbyte*)info + 24 + 3) = *((sbyte*)stream + 12 + 3);
      *((sbyte*)info + 24 + 4) = *((sbyte*)stream + 12 + 4);
      *((sbyte*)info + 24 + 5) = *((sbyte*)stream + 12 + 5);
      *((sbyte*)info + 24 + 6) = *((sbyte*)stream + 12 + 6);
      *(ushort*)((byte*)info + 31) = *(ushort*)((byte*)stream + 19);
      *((sbyte*)info + 31 + 2) = *((sbyte*)stream + 19 + 2);
      *((sbyte*)info + 31 + 3) = *((sbyte*)stream + 19 + 3);
      *((sbyte*)info + 31 + 4) = *((sbyte*)stream + 19 + 4);
      *((sbyte*)info + 31 + 5) = *((sbyte*)stream + 19 + 5);
      *((sbyte*)info + 31 + 6) = *((sbyte*)stream + 19 + 6);
      var largeSize = *(long*)((byte*)stream + 86);
      // Unlike GetFileInfoSize, this uses the 64-bit size only when it is positive. A zero or
      // negative value falls back to the 32-bit size at offset 8.
      var size = largeSize <= 0L ? *(int*)((byte*)stream + 8) : largeSize;
      *(long*)((byte*)info + 8) = size;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CByteBuffer* InitByteBuffer(CByteBuffer* buffer, int aSize)
    {
      *(int*)buffer = 0;
      *(int*)((byte*)buffer + 4) = 0;
      *((sbyte*)buffer + 8) = 0;
      if (aSize > 0)
        AllocateByteBuffer(buffer, aSize);
      return buffer;
    }
    /// <summary>
    /// Releases owned data, then empties the buffer. Data the buffer does not own is only
    /// forgotten.
    /// </summary>
    public static unsafe void FreeByteBuffer(CByteBuffer* buffer)
    {
      var data = (void*)*(int*)((byte*)buffer + 4);
      if (data != null && *((byte*)buffer + 8) != 0)
        free(data);
      *(int*)((byte*)buffer + 4) = 0;
      *((sbyte*)buffer + 8) = 0;
      *(int*)buffer = 0;
    }
    /// <summary>
    /// Releases previously owned data before taking over pData. shouldDelete decides whether a
    /// later free, reallocation or attach passes pData to free.
    /// </summary>
    public static unsafe void AttachByteBuffer(CByteBuffer* buffer, sbyte* pData, int aCount, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool shouldDelete)
    {
      var data = (void*)*(int*)((byte*)buffer + 4);
      if (data != null && *((byte*)buffer + 8) != 0)
        free(data);
      *(int*)((byte*)buffer + 4) = (int)pData;
      *(int*)buffer = aCount;
      *(bool*)((byte*)buffer + 8) = shouldDelete;
    }
    /// <summary>
    /// Drops the pointer without releasing it. Owned data must be released first or still be held
    /// somewhere else.
    /// </summary>
    public static unsafe void ClearByteBuffer(CByteBuffer* buffer)
    {
      *(int*)buffer = 0;
      *(int*)((byte*)buffer + 4) = 0;
      *((sbyte*)buffer + 8) = 0;
    }
    public static unsafe long GetMemoryStreamPosition(DMemoryInputStream* stream)
    {
        return *(int*)((byte*)stream + 1876);
    }
    public static unsafe void EmptyByteBuffer(CByteBuffer* buffer)
    {
      var data = (void*)*(int*)((byte*)buffer + 4);
      if (data != null && *((byte*)buffer + 8) != 0)
        free(data);
      *(int*)((byte*)buffer + 4) = 0;
      *((sbyte*)buffer + 8) = 0;
      *(int*)buffer = 0;
    }
    /// <summary>
    /// Uses the same size rule as SetFromInputStream: a positive 64-bit size wins, otherwise the
    /// 32-bit size is used.
    /// </summary>
    public static unsafe long GetInputStreamSize(dtsInputStream* stream)
    {
      var largeSize = *(long*)((byte*)stream + 86);
      return largeSize <= 0L ? *(int*)((byte*)stream + 8) : largeSize;
    }
    public static unsafe int GetFileInputStreamError(DFileInputStream* stream)
    {
      // The file object sits inside the stream at offset 1864, so its error code and handle checks
      // can be reused directly.
      var file = (DFile*)((byte*)stream + 1864);
      return GetLastErrorCode(file);
    }
    public static unsafe int IsFileInputStreamOpen(DFileInputStream* stream)
    {
      var file = (DFile*)((byte*)stream + 1864);
      return IsHandleValid(file);
    }
    public static unsafe sbyte* GetMemoryStreamData(DMemoryInputStream* stream)
    {
        return (sbyte*)*(int*)((byte*)stream + 1868);
    }
    public static unsafe int GetMemoryStreamLength(DMemoryInputStream* stream)
    {
        return *(int*)((byte*)stream + 1880);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool AllocateMemoryStream(DMemoryInputStream* stream, int size)
    {
        return AllocateByteBuffer((CByteBuffer*)((byte*)stream + 1864), size);
    }
    /// <summary>
    /// Writes both size fields. A size above int.MaxValue stores 0 in the 32-bit field, and
    /// 3,000,000,000 keeps only the 64-bit value.
    /// </summary>
    public static unsafe void SetFileSize(dtsFileInfo* info, long s)
    {
      *(long*)((byte*)info + 1606) = s;
      if (s > 2147483647L)
        *(int*)((byte*)info + 1024) = 0;
      else
        *(int*)((byte*)info + 1024) = (int)s;
    }
    public static unsafe sbyte* GetByteBufferData(CByteBuffer* buffer)
    {
        return (sbyte*)*(int*)((byte*)buffer + 4);
    }
    /// <summary>
    /// Always releases owned data first, so the old contents are lost even if the new allocation
    /// fails. On success the buffer owns aCount bytes and true is returned.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool AllocateByteBuffer(CByteBuffer* buffer, int aCount)
    {
      var oldData = (void*)*(int*)((byte*)buffer + 4);
      if (oldData != null && *((byte*)buffer + 8) != 0)
        free(oldData);
      *(int*)((byte*)buffer + 4) = 0;
      *((sbyte*)buffer + 8) = 0;
      *(int*)buffer = 0;
      var newData = malloc((uint)aCount);
      *(int*)((byte*)buffer + 4) = (int)newData;
      if (newData != null)
      {
        *((sbyte*)buffer + 8) = 1;
        *(int*)buffer = aCount;
        return true;
      }
      // After a failed allocation of more than 3 bytes, a 3-byte allocation is tried. False is
      // returned whether or not that retry succeeds.
      if (aCount > 3)
        AllocateByteBuffer(buffer, 3);
      return false;
    }
    public static unsafe sbyte* GetStringSetText(DStringSetProperty* property)
    {
      // The string set starts at offset 0 of the property, so the pointer is cast directly.
      var stringSet = (DStringSet*)property;
      return DStringSet_GetBuffer(stringSet);
    }
    public static unsafe long GetFileInfoSize(dtsFileInfo* info)
    {
      // A nonzero 64-bit size wins; otherwise the 32-bit field is returned, so a size of 0 gives 0
      // either way.
      var largeSize = *(long*)((byte*)info + 1606);
      if (largeSize != 0L)
        return largeSize;
      return *(int*)((byte*)info + 1024);
    }
    public static unsafe void DebugPrint(sbyte* s)
    {
        __OutputDebugString(s);
    }
    /// <summary>
    /// Hidden string that the file name at 88 must contain for CloseAndCleanup to delete the file;
    /// its text is not in this module, so it stays null.
    /// </summary>
    public static sbyte* tempFileNamePrefix;
    /// <summary>
    /// Number of files OpenFile has opened.
    /// </summary>
    public static int openedFileCount;
    /// <summary>
    /// Number of handles CloseFileHandle has closed.
    /// </summary>
    public static int closedFileCount;
    /// <summary>Engine callback that FillInputStream stores at offset 30; nothing in this process calls it, so it stays null.</summary>
    public static delegate* unmanaged<void> inputStreamCallbackAt30;
    /// <summary>Engine callback that FillInputStream stores at offset 94; nothing in this process calls it, so it stays null.</summary>
    public static delegate* unmanaged<void> inputStreamCallbackAt94;
    /// <summary>Engine callback that FillInputStream stores at offset 38; nothing in this process calls it, so it stays null.</summary>
    public static delegate* unmanaged<void> inputStreamCallbackAt38;
    /// <summary>Engine callback that FillInputStream stores at offset 78; nothing in this process calls it, so it stays null.</summary>
    public static delegate* unmanaged<void> inputStreamCallbackAt78;
    /// <summary>Engine callback that FillInputStream stores at offset 34; nothing in this process calls it, so it stays null.</summary>
    public static delegate* unmanaged<void> inputStreamCallbackAt34;
    /// <summary>
    /// The property's value is the DString at its offset 0 (DStringProperty_GetText reads its text at 12), so the text
    /// is assigned there through DString_Assign; null gives an empty string.
    /// </summary>
    public static unsafe void SetStringPropertyText(DStringProperty* property, sbyte* value)
    {
      DString_Assign((DString*)property, value);
    }
    /// <summary>
    /// Makes room for aSize bytes. A buffer whose capacity at 12 is already large enough is kept.
    /// Otherwise a new block from malloc takes over the old contents, the old block at 8 is released
    /// through free when the flag at 4 says it is owned, and the new block is owned. A failed
    /// allocation returns false and leaves the buffer as it was.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static unsafe bool GrowCharBuffer(CCharBufferBase* buffer, int aSize)
    {
      var capacity = *(int*)((byte*)buffer + 12);
      if (aSize <= capacity)
        return true;
      var data = malloc((uint)aSize);
      if (data == null)
        return false;
      var oldData = (void*)*(int*)((byte*)buffer + 8);
      if (oldData != null)
      {
        memmove(data, oldData, (uint)capacity);
        if (*(int*)((byte*)buffer + 4) != 0)
          free(oldData);
      }
      *(int*)((byte*)buffer + 8) = (int)data;
      *(int*)((byte*)buffer + 12) = aSize;
      *(int*)((byte*)buffer + 4) = 1;
      return true;
    }
    /// <summary>
    /// Returns the byte at the read position (offset 16) of the text at 8 and moves the position
    /// on. Once the position has reached the length at 20, 0 is returned and nothing moves.
    /// </summary>
    public static unsafe sbyte ReaderGetChar(CReader* reader)
    {
      var position = (uint)*(int*)((byte*)reader + 16);
      if (position >= (uint)*(int*)((byte*)reader + 20))
        return 0;
      *(int*)((byte*)reader + 16) = (int)(position + 1U);
      return *((sbyte*)*(int*)((byte*)reader + 8) + position);
    }
    /// <summary>
    /// Closes the file and puts it back in the unopened state: CloseAndCleanup closes the handle
    /// (and deletes a temp file of this module), then the delete byte at 13, the access, open and
    /// share values at 16 to 24, the flags at 28, the error at 32, the position at 40 and the size
    /// at 80 are cleared, and the name at 88 is emptied. The handle at 8 is -1 after CloseFileHandle.
    /// </summary>
    public static unsafe void CloseAndResetFile(DFile* file)
    {
      CloseAndCleanup(file);
      *((sbyte*)file + 13) = 0;
      *(int*)((byte*)file + 16) = 0;
      *(int*)((byte*)file + 20) = 0;
      *(int*)((byte*)file + 24) = 0;
      *(int*)((byte*)file + 28) = 0;
      *(int*)((byte*)file + 32) = 0;
      *(long*)((byte*)file + 40) = 0L;
      *(long*)((byte*)file + 80) = 0L;
      DString_Truncate((DString*)((byte*)file + 88), 0);
    }
    /// <summary>
    /// Runs after a handle is opened or attached: the position at 40 starts at 0 and the size at
    /// 80 is the file's length. If the length cannot be read, the size is 0 and the Win32 error
    /// goes to offset 32.
    /// </summary>
    public static unsafe void InitFilePositionAndSize(DFile* file)
    {
      long size;
      if (GetFileSizeEx((void*)*(int*)((byte*)file + 8), &size) == 0)
      {
        size = 0L;
        RecordLastError(file);
      }
      *(long*)((byte*)file + 40) = 0L;
      *(long*)((byte*)file + 80) = size;
    }
    /// <summary>
    /// Writes len bytes from buf through the handle at 8 and returns the count written. A failed
    /// WriteFile returns -1 and records the Win32 error at offset 32.
    /// </summary>
    public static unsafe long WriteFileRaw(DFile* file, void* buf, long len)
    {
      uint written;
      if (WriteFile((void*)*(int*)((byte*)file + 8), buf, (uint)len, &written, null) == 0)
      {
        RecordLastError(file);
        return -1L;
      }
      return written;
    }
    /// <summary>
    /// Closes the handle at 8 only when the byte at 12 says this object should close it, and counts
    /// the close in closedFileCount. Either way the handle becomes -1 and the byte is cleared, so a handle the
    /// caller attached without fShouldClose is only forgotten.
    /// </summary>
    public static unsafe void CloseFileHandle(DFile* file)
    {
      var handle = *(int*)((byte*)file + 8);
      if (handle != -1 && *((byte*)file + 12) != 0)
      {
        CloseHandle((void*)handle);
        ++closedFileCount;
      }
      *(int*)((byte*)file + 8) = -1;
      *((sbyte*)file + 12) = 0;
    }
    /// <summary>
    /// The wrapper keeps no state: each of its calls (CreateFileUtf8, GetFileAttributesUtf8, DeleteFileUtf8) converts the UTF-8 name and
    /// goes straight to the UTF-16 Windows call, so construction only clears its one int.
    /// </summary>
    public static unsafe void ResetUnicodeWinApi(CUnicodeWinApi* api)
    {
      *(int*)api = 0;
    }
    /// <summary>
    /// CreateFile for a UTF-8 name: the name is converted to UTF-16 for CreateFileW and the other
    /// arguments are passed on unchanged. A null name counts as empty. Returns -1 on failure.
    /// </summary>
    public static unsafe void* CreateFileUtf8(sbyte* name, uint access, uint share, void* security, uint disposition, uint flags, void* template)
    {
      var length = name == null ? 0 : (int)strlen(name);
      ushort* wide = stackalloc ushort[length + 1];
      wide[System.Text.Encoding.UTF8.GetChars(new System.ReadOnlySpan<byte>(name, length), new System.Span<char>(wide, length))] = 0;
      return CreateFileW(wide, access, share, security, disposition, flags, template);
    }
    /// <summary>
    /// GetFileAttributes for a UTF-8 name: uint.MaxValue when the path cannot be read, otherwise the
    /// attribute bits, with 16 set for a directory.
    /// </summary>
    public static unsafe uint GetFileAttributesUtf8(sbyte* fn)
    {
      var length = fn == null ? 0 : (int)strlen(fn);
      ushort* wide = stackalloc ushort[length + 1];
      wide[System.Text.Encoding.UTF8.GetChars(new System.ReadOnlySpan<byte>(fn, length), new System.Span<char>(wide, length))] = 0;
      return GetFileAttributesW(wide);
    }
    /// <summary>
    /// DeleteFile for a UTF-8 name. Returns 0, with the Win32 error set, when nothing was deleted.
    /// </summary>
    public static unsafe int DeleteFileUtf8(sbyte* fn)
    {
      var length = fn == null ? 0 : (int)strlen(fn);
      ushort* wide = stackalloc ushort[length + 1];
      wide[System.Text.Encoding.UTF8.GetChars(new System.ReadOnlySpan<byte>(fn, length), new System.Span<char>(wide, length))] = 0;
      return DeleteFileW(wide);
    }
    /// <summary>
    /// Constructs a memory stream in the zeroed memory that @new hands out. Zero is already the
    /// empty state of every field (the string set at 4, the file info at 52, the strings at 1816
    /// and 1840, the buffer at 1864, the position at 1876 and the length at 1880), so only the
    /// marker at 48 that AsInputStreamBase checks is written.
    /// </summary>
    public static unsafe DMemoryInputStream* MemoryInputStreamConstruct(DMemoryInputStream* stream)
    {
      *(int*)((byte*)stream + 48) = 2004313702;
      return stream;
    }
    /// <summary>
    /// Makes the stream's data a copy of len bytes from data. The buffer at 1864 is reallocated
    /// through AllocateMemoryStream only when it holds fewer than len bytes, and at most as many
    /// bytes as it holds are copied. The length at 1880 becomes the count copied and the read
    /// position at 1876 goes back to 0.
    /// </summary>
    public static unsafe void SetMemoryStreamData(DMemoryInputStream* stream, sbyte* data, int len)
    {
      if (*(int*)((byte*)stream + 1864) < len)
        AllocateMemoryStream(stream, len);
      if (len > *(int*)((byte*)stream + 1864))
        len = *(int*)((byte*)stream + 1864);
      if (len > 0)
        memmove((void*)*(int*)((byte*)stream + 1868), data, (uint)len);
      *(int*)((byte*)stream + 1880) = len;
      *(int*)((byte*)stream + 1876) = 0;
    }
    /// <summary>
    /// Opens a new file in the temp folder for reading and writing (access 39, create always). The
    /// name at 88 is the temp folder, tempFileNamePrefix, the hex value of a tick count that no existing file
    /// uses yet, and nameSuffix. bDeleteOnClose goes to the byte at 13, which CloseAndCleanup reads
    /// together with tempFileNamePrefix before it deletes the file. Returns 0, or -1 with the Win32 error at offset
    /// 32 or when the temp folder's name is 1024 characters or more.
    /// </summary>
    public static unsafe int OpenTempFile(DFile* file, sbyte* nameSuffix, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bDeleteOnClose)
    {
      CloseAndResetFile(file);
      var name = (DString*)((byte*)file + 88);
      ushort* folder = stackalloc ushort[1024];
      var length = (int)GetTempPathW(1024u, folder);
      if (length >= 1024)
        return -1;
      sbyte* number = stackalloc sbyte[24];
      var tick = GetTickCount();
      do
      {
        DString_SetUnicodeChars(name, folder, length);
        DString_AppendText(name, tempFileNamePrefix);
        I64_to_A(tick++, number, 24, 16U);
        DString_AppendText(name, number);
        DString_AppendText(name, nameSuffix);
      }
      while (GetFileAttributesUtf8((sbyte*)*(int*)((byte*)file + 100)) != uint.MaxValue);
      SetAccess(file, 39);
      *(bool*)((byte*)file + 13) = bDeleteOnClose;
      OpenFile(file);
      return *(int*)((byte*)file + 8) == -1 ? -1 : 0;
    }
    /// <summary>
    /// Opens filename, kept as UTF-8 in the name at 88, with the access bits in mode as SetAccess
    /// reads them (File_Open passes 1 read, 3 read and write, and 39 to create). Returns 0, or -1
    /// with the Win32 error at offset 32.
    /// </summary>
    public static unsafe int OpenFileByName(DFile* file, ushort* filename, int mode)
    {
      CloseAndResetFile(file);
      AssignWide((DString*)((byte*)file + 88), filename);
      SetAccess(file, mode);
      OpenFile(file);
      return *(int*)((byte*)file + 8) == -1 ? -1 : 0;
    }
    /// <summary>
    /// Attaches handle to the DFile at offset 160 of the stream for reading (access 1); it is
    /// closed later only when bShouldClose is set. The stream record at offset 4 then gets the
    /// file's size, and the read position at 146 goes back to 0.
    /// </summary>
    public static unsafe void FileInputStreamAttach(CFileInputStream* stream, void* handle, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bShouldClose)
    {
      var file = (DFile*)((byte*)stream + 160);
      AttachHandle(file, handle, 1, bShouldClose);
      SetInputStreamSize((dtsInputStream*)((byte*)stream + 4), *(long*)((byte*)file + 80));
      *(long*)((byte*)stream + 146) = 0L;
    }
    /// <summary>
    /// The exception object is a DString (FileException_Construct reserves it), so the Win32 error code is stored in
    /// it as decimal text.
    /// </summary>
    public static unsafe void FileExceptionSetErrorNumber(CFileException* exception, int error)
    {
      sbyte* digits = stackalloc sbyte[34];
      DString_Assign((DString*)exception, ltoa(error, digits, 10));
    }
}
