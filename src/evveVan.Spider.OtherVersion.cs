/*
 * Low-level helpers that work on native structures through byte offsets. They cover size-prefixed
 * structure copies, bounded C-string copies, input-stream and file-info accessors, a WinHttp
 * request sequence, a clock-based timer, registry key wrappers and element access for fixed-stride
 * arrays. Many structures carry their own byte size in an int field: at offset 0 for most, at 54
 * for input streams and at 1602 for file info. The copy helpers move only the bytes both sides
 * claim, then restore the destination's size, so no more bytes are written than the destination's
 * size field allows. Pointer fields are held as 32-bit ints and dereferenced by casting. The timer
 * functions share a stale flag in the first byte, so the seconds split is recomputed only when
 * needed.
 */
using System.Runtime.InteropServices;


internal partial class Module
{
      /// <summary>
      /// Copies one size-prefixed output-info structure into another. The first int of each holds
      /// its byte size, and zero stands for 132. The copy length is the smaller of the two sizes.
      /// Example: destination 120 and source 132 copies 120 bytes and the destination still reads
      /// 120. Both zero copies 132 bytes and the destination stays zero.
      /// </summary>
      public unsafe static void cuy(dtsOutputInfo* a, dtsOutputInfo* other)
      {
            int sourceSize;
            int destSize;
            if (*(int*)a != 0)
            {
                  destSize = *(int*)a;
            }
            else
            {
                  destSize = 132;
            }
            if (*(int*)other != 0)
            {
                  sourceSize = *(int*)other;
            }
            else
            {
                  sourceSize = 132;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            // Saved before the move because memmove overwrites this field with the source's size,
            // which would let a later copy trust a size the destination does not have.
            int savedSize = *(int*)a;
            Module.memmove((void*)a, (void*)other, (uint)copySize);
            *(int*)a = savedSize;
      }

      /// <summary>
      /// The same size-negotiated copy for search report jobs, with 152 used in place of a zero
      /// size field.
      /// </summary>
      public unsafe static void cva(dtsSearchReportJob* a, dtsSearchReportJob* other)
      {
            int sourceSize;
            int destSize;
            if (*(int*)a != 0)
            {
                  destSize = *(int*)a;
            }
            else
            {
                  destSize = 152;
            }
            if (*(int*)other != 0)
            {
                  sourceSize = *(int*)other;
            }
            else
            {
                  sourceSize = 152;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)a;
            Module.memmove((void*)a, (void*)other, (uint)copySize);
            *(int*)a = savedSize;
      }

      /// <summary>
      /// The same pattern for crash handler info, with 368 used in place of a zero size field.
      /// </summary>
      public unsafe static void cvd(dtsCrashHandlerInfo* a, dtsCrashHandlerInfo* other)
      {
            int sourceSize;
            int destSize;
            if (*(int*)a != 0)
            {
                  destSize = *(int*)a;
            }
            else
            {
                  destSize = 368;
            }
            if (*(int*)other != 0)
            {
                  sourceSize = *(int*)other;
            }
            else
            {
                  sourceSize = 368;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)a;
            Module.memmove((void*)a, (void*)other, (uint)copySize);
            *(int*)a = savedSize;
      }

      /// <summary>
      /// General form of the negotiated copy for index jobs: the caller supplies the size used
      /// where a size field is zero. Example: destination size 0, source 200 and defaultSize 180
      /// gives min(180, 200) = 180 bytes, and the destination's size field is put back to 0.
      /// </summary>
      public unsafe static void cvl(dtsIndexJob* dest, dtsIndexJob* source, int defaultSize)
      {
            int destSize;
            int sourceSize;
            if (*(int*)dest != 0)
            {
                  destSize = *(int*)dest;
            }
            else
            {
                  destSize = defaultSize;
            }
            if (*(int*)source != 0)
            {
                  sourceSize = *(int*)source;
            }
            else
            {
                  sourceSize = defaultSize;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            // Restored after the move for the same reason as in cuy: the source's size field is
            // copied over it.
            int savedSize = *(int*)dest;
            Module.memmove((void*)dest, (void*)source, (uint)copySize);
            *(int*)dest = savedSize;
      }

      /// <summary>
      /// Negotiated copy for search jobs with a caller-supplied size for zero size fields.
      /// </summary>
      public unsafe static void cvo(dtsSearchJob* dest, dtsSearchJob* source, int defaultSize)
      {
            int destSize;
            int sourceSize;
            if (*(int*)dest != 0)
            {
                  destSize = *(int*)dest;
            }
            else
            {
                  destSize = defaultSize;
            }
            if (*(int*)source != 0)
            {
                  sourceSize = *(int*)source;
            }
            else
            {
                  sourceSize = defaultSize;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)dest;
            Module.memmove((void*)dest, (void*)source, (uint)copySize);
            *(int*)dest = savedSize;
      }

      /// <summary>
      /// Negotiated copy for options with a caller-supplied size for zero size fields.
      /// </summary>
      public unsafe static void cvs(dtsOptions* dest, dtsOptions* source, int defaultSize)
      {
            int destSize;
            int sourceSize;
            if (*(int*)dest != 0)
            {
                  destSize = *(int*)dest;
            }
            else
            {
                  destSize = defaultSize;
            }
            if (*(int*)source != 0)
            {
                  sourceSize = *(int*)source;
            }
            else
            {
                  sourceSize = defaultSize;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)dest;
            Module.memmove((void*)dest, (void*)source, (uint)copySize);
            *(int*)dest = savedSize;
      }

      /// <summary>
      /// Negotiated copy for search result items with a caller-supplied size for zero size fields.
      /// </summary>
      public unsafe static void cwb(dtsSearchResultsItem* dest, dtsSearchResultsItem* source, int defaultSize)
      {
            int destSize;
            int sourceSize;
            if (*(int*)dest != 0)
            {
                  destSize = *(int*)dest;
            }
            else
            {
                  destSize = defaultSize;
            }
            if (*(int*)source != 0)
            {
                  sourceSize = *(int*)source;
            }
            else
            {
                  sourceSize = defaultSize;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)dest;
            Module.memmove((void*)dest, (void*)source, (uint)copySize);
            *(int*)dest = savedSize;
      }

      /// <summary>
      /// Counterpart of cuy that takes the fallback size from the caller instead of using 132.
      /// </summary>
      public unsafe static void cwf(dtsOutputInfo* dest, dtsOutputInfo* source, int defaultSize)
      {
            int destSize;
            int sourceSize;
            if (*(int*)dest != 0)
            {
                  destSize = *(int*)dest;
            }
            else
            {
                  destSize = defaultSize;
            }
            if (*(int*)source != 0)
            {
                  sourceSize = *(int*)source;
            }
            else
            {
                  sourceSize = defaultSize;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)dest;
            Module.memmove((void*)dest, (void*)source, (uint)copySize);
            *(int*)dest = savedSize;
      }

      /// <summary>
      /// Counterpart of cva that takes the fallback size from the caller instead of using 152.
      /// </summary>
      public unsafe static void cwh(dtsSearchReportJob* dest, dtsSearchReportJob* source, int defaultSize)
      {
            int destSize;
            int sourceSize;
            if (*(int*)dest != 0)
            {
                  destSize = *(int*)dest;
            }
            else
            {
                  destSize = defaultSize;
            }
            if (*(int*)source != 0)
            {
                  sourceSize = *(int*)source;
            }
            else
            {
                  sourceSize = defaultSize;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)dest;
            Module.memmove((void*)dest, (void*)source, (uint)copySize);
            *(int*)dest = savedSize;
      }

      /// <summary>
      /// Counterpart of cvd that takes the fallback size from the caller instead of using 368.
      /// </summary>
      public unsafe static void cwk(dtsCrashHandlerInfo* dest, dtsCrashHandlerInfo* source, int defaultSize)
      {
            int destSize;
            int sourceSize;
            if (*(int*)dest != 0)
            {
                  destSize = *(int*)dest;
            }
            else
            {
                  destSize = defaultSize;
            }
            if (*(int*)source != 0)
            {
                  sourceSize = *(int*)source;
            }
            else
            {
                  sourceSize = defaultSize;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)dest;
            Module.memmove((void*)dest, (void*)source, (uint)copySize);
            *(int*)dest = savedSize;
      }

      /// <summary>
      /// Initializes a hit location by zeroing its four 32-bit fields (16 bytes) and returns the
      /// same pointer, so it can be used like a constructor.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      public unsafe static dtsHitLocation* cwo(dtsHitLocation* a)
      {
            *(int*)a = 0;
            *(int*)((byte*)a + 4) = 0;
            *(int*)((byte*)a + 8) = 0;
            *(int*)((byte*)a + 12) = 0;
            return a;
      }

      /// <summary>
      /// Bounded C-string copy of t into s, where len is the size of s in bytes including the
      /// terminator. At most len - 1 characters are copied, and a terminating zero is written
      /// whenever both pointers are set. Example: len 40 and a 50-character source copies 39
      /// characters and puts the zero at s[39]. A null t with a non-null s and positive len writes
      /// an empty string; a null s writes nothing.
      /// </summary>
      public unsafe static void cwp(sbyte* s, sbyte* t, int len)
      {
            if (t != null)
            {
                  if (s != null)
                  {
                        sbyte c;
                        if ((c = *t) != 0)
                        {
                              do
                              {
                                    // The decrement happens after the check, so one byte is always
                                    // kept for the terminator; with len 1 the loop ends before any
                                    // character is copied.
                                    if (len-- <= 1)
                                    {
                                          break;
                                    }
                                    *s = c;
                                    s++;
                                    t++;
                                    c = *t;
                              }
                              while (c != 0);
                        }
                        *s = 0;
                        return;
                  }
            }
            else if (s != null && 0 < len)
            {
                  *s = 0;
            }
      }

      /// <summary>
      /// Copies a bookmark as a fixed block of 21 bytes and returns the destination.
      /// </summary>
      public unsafe static dtsBookMark* cwr(dtsBookMark* a, dtsBookMark* other)
      {
            Module.memmove((void*)a, (void*)other, 21u);
            return a;
      }

      /// <summary>
      /// Copies a text block. The source length in the first int is clamped to the destination
      /// capacity at offset 4. That many bytes move between the character buffers whose addresses
      /// sit at offset 8; the buffers themselves are not reallocated. Example: length 50 with
      /// capacity 32 copies 32 bytes and stores 32 as the new length. A zero or negative length
      /// moves no text but is still stored.
      /// </summary>
      public unsafe static void cwu(dtsTextBlock* a, dtsTextBlock* other)
      {
            int length = *(int*)other;
            int capacity = *(int*)((byte*)a + 4);
            if (length > capacity)
            {
                  length = capacity;
            }
            if (0 < length)
            {
                  Module.memmove((void*)(*(int*)((byte*)a + 8)), (void*)(*(int*)((byte*)other + 8)), (uint)length);
            }
            *(int*)a = length;
            *(int*)((byte*)a + 33) = *(int*)((byte*)other + 33);
            // The remaining fixed fields are copied directly: the int at offset 33 and 21 bytes
            // starting at offset 12.
            Module.memmove((void*)((byte*)a + 12), (void*)((byte*)other + 12), 21u);
      }

      /// <summary>
      /// Copies an input stream through cyr, which reads the size field at offset 54 and falls back
      /// to 74 when that field is zero.
      /// </summary>
      public unsafe static dtsInputStream* cww(dtsInputStream* a, dtsInputStream* other)
      {
            Module.cyr(a, other, 74);
            return a;
      }

      /// <summary>
      /// Stores a stream size twice: in the 64-bit field at offset 86 and in the 32-bit field at
      /// offset 8. A size above int.MaxValue leaves the 32-bit field at zero, which is why cxx and
      /// cye prefer the 64-bit value. Example: 3,000,000,000 sets offset 86 to 3,000,000,000 and
      /// offset 8 to 0.
      /// </summary>
      public unsafe static void cwx(dtsInputStream* a, long s)
      {
            *(long*)((byte*)a + 86) = s;
            if (s > 2147483647L)
            {
                  *(int*)((byte*)a + 8) = 0;
                  return;
            }
            *(int*)((byte*)a + 8) = (int)s;
      }

      /// <summary>
      /// Returns 1 for any stream without reading it.
      /// </summary>
      public unsafe static int cwy(dtsInputStream* a)
      {
            return 1;
      }

      /// <summary>
      /// Copies file info through cyu, whose size field is at offset 1602, with 1622 used when a
      /// size field is zero.
      /// </summary>
      public unsafe static dtsFileInfo* cxb(dtsFileInfo* a, dtsFileInfo* other)
      {
            Module.cyu(a, other, 1622);
            return a;
      }

      /// <summary>
      /// Copies a recognition signature as a fixed 14-byte block.
      /// </summary>
      public unsafe static dtsRecognitionSignature* cxe(dtsRecognitionSignature* a, dtsRecognitionSignature* other)
      {
            Module.memmove((void*)a, (void*)other, 14u);
            return a;
      }

      /// <summary>
      /// Copies viewer info as a fixed 247-byte block with no size field.
      /// </summary>
      public unsafe static dtsViewerInfo* cxh(dtsViewerInfo* a, dtsViewerInfo* other)
      {
            Module.memmove((void*)a, (void*)other, 247u);
            return a;
      }

      /// <summary>
      /// Copies s into the 40-byte string field at offset 46 with cwp's bound, so at most 39
      /// characters are kept.
      /// </summary>
      public unsafe static void cxj(dtsViewerInfo* a, sbyte* s)
      {
            Module.cwp((sbyte*)((byte*)a + 46), s, 40);
      }

      /// <summary>
      /// Copies s into the 40-byte string field at offset 4, with the same 39-character limit.
      /// </summary>
      public unsafe static void cxk(dtsViewerInfo* a, sbyte* s)
      {
            Module.cwp((sbyte*)((byte*)a + 4), s, 40);
      }

      /// <summary>
      /// Copies container item info, which begins with a file info block. The first part goes
      /// through cyu's size negotiation with 1622 as the fallback, followed by a 512-byte block and
      /// the int stored after it.
      /// </summary>
      public unsafe static dtsContainerItemInfo* cxo(dtsContainerItemInfo* a, dtsContainerItemInfo* other)
      {
            Module.cyu((dtsFileInfo*)a, (dtsFileInfo*)other, 1622);
            Module.memmove((void*)((byte*)a + 1622), (void*)((byte*)other + 1622), 512u);
            *(int*)((byte*)a + 2134) = *(int*)((byte*)other + 2134);
            // A zero 64-bit size at 1606 is filled from the 32-bit size at 1024, the same pair cye
            // writes, so readers of the 64-bit field still see a size.
            if (*(long*)((byte*)a + 1606) == 0L)
            {
                  *(long*)((byte*)a + 1606) = (long)(*(int*)((byte*)a + 1024));
            }
            return a;
      }

      /// <summary>
      /// Embeds a copy of aStream at offset 4 using cyr's size negotiation, and clears the 64-bit
      /// counter at offset 146 that cyc returns.
      /// </summary>
      public unsafe static void cxt(dtsInputStreamReader* a, dtsInputStream* aStream)
      {
            Module.cyr((dtsInputStream*)((byte*)a + 4), aStream, 74);
            *(long*)((byte*)a + 146) = 0L;
      }

      /// <summary>
      /// Returns the address of the embedded stream, not a copy, so writes through it change the
      /// reader.
      /// </summary>
      public unsafe static dtsInputStream* cxu(dtsInputStreamReader* a)
      {
            return (dtsInputStream*)((byte*)a + 4);
      }

      /// <summary>
      /// Returns the stream size: the 64-bit value at stream offset 86 when it is positive,
      /// otherwise the 32-bit value at stream offset 8 that cwx sets. Example: 64-bit 0 and 32-bit
      /// 4096 gives 4096.
      /// </summary>
      public unsafe static long cxx(dtsInputStreamReader* a)
      {
            long size = *(long*)((byte*)a + 4 + 86);
            long result;
            if (0L < size)
            {
                  result = size;
            }
            else
            {
                  result = (long)(*(int*)((byte*)a + 4 + 8));
            }
            return result;
      }

      /// <summary>
      /// Makes the same choice as cxx, then narrows the result to int.
      /// </summary>
      public unsafe static int cxy(dtsInputStreamReader* a)
      {
            long size = *(long*)((byte*)a + 4 + 86);
            long result;
            if (0L < size)
            {
                  result = size;
            }
            else
            {
                  result = (long)(*(int*)((byte*)a + 4 + 8));
            }
            return (int)result;
      }

      /// <summary>
      /// Returns the first field of the embedded stream as a character pointer; cye copies this
      /// same field as the item's name.
      /// </summary>
      public unsafe static sbyte* cxz(dtsInputStreamReader* a)
      {
            return (sbyte*)(*(int*)((byte*)a + 4));
      }

      /// <summary>
      /// Returns the 7-byte date at reader offset 16, which cye copies into file info at offset
      /// 1028.
      /// </summary>
      public unsafe static dtsFileDate* cya(dtsInputStreamReader* a)
      {
            return (dtsFileDate*)((byte*)a + 16);
      }

      /// <summary>
      /// Returns the 7-byte date at reader offset 23, which cye copies into file info at offset
      /// 1035.
      /// </summary>
      public unsafe static dtsFileDate* cyb(dtsInputStreamReader* a)
      {
            return (dtsFileDate*)((byte*)a + 23);
      }

      /// <summary>
      /// Returns the 64-bit counter that cxt clears.
      /// </summary>
      public unsafe static long cyc(dtsInputStreamReader* a)
      {
            return *(long*)((byte*)a + 146);
      }

      /// <summary>
      /// Fills a file info from a reader. It copies the stream's name into the 512-byte field at 0,
      /// a second name into the 512-byte field at 512, both 7-byte dates, and the size, and it
      /// clears the byte at 1042.
      /// </summary>
      public unsafe static void cye(dtsInputStreamReader* a, dtsFileInfo* fi)
      {
            dtsInputStreamReader* stream = (dtsInputStreamReader*)((byte*)a + 4);
            Module.cwp((sbyte*)fi, (sbyte*)(*(int*)stream), 512);
            // The alternate name pointer at reader offset 46 is used when set; otherwise the
            // stream's name goes into both name fields.
            if (*(int*)((byte*)a + 46) != 0)
            {
                  Module.cwp((sbyte*)fi + 512, (sbyte*)(*(int*)((byte*)a + 46)), 512);
            }
            else
            {
                  Module.cwp((sbyte*)fi + 512, (sbyte*)(*(int*)stream), 512);
            }
            *(ushort*)((byte*)fi + 1028) = *(ushort*)((byte*)a + 16);
            *(sbyte*)((byte*)fi + 1028 + 2) = *(sbyte*)((byte*)a + 16 + 2);
            *(sbyte*)((byte*)fi + 1028 + 3) = *(sbyte*)((byte*)a + 16 + 3);
            *(sbyte*)((byte*)fi + 1028 + 4) = *(sbyte*)((byte*)a + 16 + 4);
            *(sbyte*)((byte*)fi + 1028 + 5) = *(sbyte*)((byte*)a + 16 + 5);
            *(sbyte*)((byte*)fi + 1028 + 6) = *(sbyte*)((byte*)a + 16 + 6);
            *(ushort*)((byte*)fi + 1035) = *(ushort*)((byte*)a + 23);
            *(sbyte*)((byte*)fi + 1035 + 2) = *(sbyte*)((byte*)a + 23 + 2);
            *(sbyte*)((byte*)fi + 1035 + 3) = *(sbyte*)((byte*)a + 23 + 3);
            *(sbyte*)((byte*)fi + 1035 + 4) = *(sbyte*)((byte*)a + 23 + 4);
            *(sbyte*)((byte*)fi + 1035 + 5) = *(sbyte*)((byte*)a + 23 + 5);
            *(sbyte*)((byte*)fi + 1035 + 6) = *(sbyte*)((byte*)a + 23 + 6);
            // The size is chosen as in cxx. It goes into the 64-bit field at 1606 and, when it
            // fits, into the 32-bit field at 1024. Example: 5,000,000,000 stores that value at
            // 1606 and 0 at 1024, mirroring cwx.
            dtsInputStreamReader* inputStream = stream;
            long streamSize = *(long*)((byte*)inputStream + 86);
            long size;
            if (0L < streamSize)
            {
                  size = streamSize;
            }
            else
            {
                  size = (long)(*(int*)((byte*)inputStream + 8));
            }
            *(long*)((byte*)fi + 1606) = size;
            if (size > 2147483647L)
            {
                  *(int*)((byte*)fi + 1024) = 0;
            }
            else
            {
                  *(int*)((byte*)fi + 1024) = (int)size;
            }
            *(sbyte*)((byte*)fi + 1042) = 0;
      }

      /// <summary>
      /// Negotiated copy for data sources, with 48 used where a size field is zero.
      /// </summary>
      public unsafe static void cyg(dtsDataSource* a, dtsDataSource* other)
      {
            int sourceSize;
            int destSize;
            if (*(int*)a != 0)
            {
                  destSize = *(int*)a;
            }
            else
            {
                  destSize = 48;
            }
            if (*(int*)other != 0)
            {
                  sourceSize = *(int*)other;
            }
            else
            {
                  sourceSize = 48;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)a;
            Module.memmove((void*)a, (void*)other, (uint)copySize);
            *(int*)a = savedSize;
      }

      /// <summary>
      /// Ignores the buffer size argument and upper-cases the string in place with _strupr, which
      /// runs up to the terminating zero.
      /// </summary>
      public unsafe static void _strupr_s(sbyte* s, uint __unnamed001)
      {
            Module.@_strupr(s);
      }

      /// <summary>
      /// Copies the engine function table as a fixed 476-byte block with no size field.
      /// </summary>
      public unsafe static void cyl(dtsEngineFunctions* a, dtsEngineFunctions* other)
      {
            Module.memmove((void*)a, (void*)other, 476u);
      }

      /// <summary>
      /// Negotiated copy for data source file info, with 74 used where a size field is zero.
      /// </summary>
      public unsafe static void cyo(dtsDataSourceFileInfo* a, dtsDataSourceFileInfo* other)
      {
            int sourceSize;
            int destSize;
            if (*(int*)a != 0)
            {
                  destSize = *(int*)a;
            }
            else
            {
                  destSize = 74;
            }
            if (*(int*)other != 0)
            {
                  sourceSize = *(int*)other;
            }
            else
            {
                  sourceSize = 74;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)a;
            Module.memmove((void*)a, (void*)other, (uint)copySize);
            *(int*)a = savedSize;
      }

      /// <summary>
      /// Input-stream variant of the negotiated copy. The size field is at offset 54 rather than 0,
      /// so that field is read, saved and restored, while the move itself still starts at offset 0.
      /// </summary>
      public unsafe static void cyr(dtsInputStream* dest, dtsInputStream* source, int defaultSize)
      {
            int destSize;
            int sourceSize;
            if (*(int*)((byte*)dest + 54) != 0)
            {
                  destSize = *(int*)((byte*)dest + 54);
            }
            else
            {
                  destSize = defaultSize;
            }
            if (*(int*)((byte*)source + 54) != 0)
            {
                  sourceSize = *(int*)((byte*)source + 54);
            }
            else
            {
                  sourceSize = defaultSize;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)((byte*)dest + 54);
            Module.memmove((void*)dest, (void*)source, (uint)copySize);
            *(int*)((byte*)dest + 54) = savedSize;
      }

      /// <summary>
      /// File-info variant: sizes come from offset 1602, the leading bytes up to the smaller size
      /// are moved, and the destination's value at 1602 is written back.
      /// </summary>
      public unsafe static void cyu(dtsFileInfo* dest, dtsFileInfo* source, int defaultSize)
      {
            int destSize;
            int sourceSize;
            if (*(int*)((byte*)dest + 1602) != 0)
            {
                  destSize = *(int*)((byte*)dest + 1602);
            }
            else
            {
                  destSize = defaultSize;
            }
            if (*(int*)((byte*)source + 1602) != 0)
            {
                  sourceSize = *(int*)((byte*)source + 1602);
            }
            else
            {
                  sourceSize = defaultSize;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)((byte*)dest + 1602);
            Module.memmove((void*)dest, (void*)source, (uint)copySize);
            *(int*)((byte*)dest + 1602) = savedSize;
      }

      /// <summary>
      /// Negotiated copy for data sources with a caller-supplied fallback size.
      /// </summary>
      public unsafe static void cyy(dtsDataSource* dest, dtsDataSource* source, int defaultSize)
      {
            int destSize;
            int sourceSize;
            if (*(int*)dest != 0)
            {
                  destSize = *(int*)dest;
            }
            else
            {
                  destSize = defaultSize;
            }
            if (*(int*)source != 0)
            {
                  sourceSize = *(int*)source;
            }
            else
            {
                  sourceSize = defaultSize;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)dest;
            Module.memmove((void*)dest, (void*)source, (uint)copySize);
            *(int*)dest = savedSize;
      }

      /// <summary>
      /// Negotiated copy for data source file info with a caller-supplied fallback size.
      /// </summary>
      public unsafe static void czd(dtsDataSourceFileInfo* dest, dtsDataSourceFileInfo* source, int defaultSize)
      {
            int destSize;
            int sourceSize;
            if (*(int*)dest != 0)
            {
                  destSize = *(int*)dest;
            }
            else
            {
                  destSize = defaultSize;
            }
            if (*(int*)source != 0)
            {
                  sourceSize = *(int*)source;
            }
            else
            {
                  sourceSize = defaultSize;
            }
            int copySize;
            if (destSize >= sourceSize)
            {
                  copySize = sourceSize;
            }
            else
            {
                  copySize = destSize;
            }
            int savedSize = *(int*)dest;
            Module.memmove((void*)dest, (void*)source, (uint)copySize);
            *(int*)dest = savedSize;
      }

      /// <summary>
      /// Calls czm on the reader, then records the current tick count at offset 376, narrowed to 32
      /// bits.
      /// </summary>
      public unsafe static void czn(HttpReader.CHttpReader* a)
      {
            Module.czm(a);
            *(int*)((byte*)a + 376) = (int)Module.GetTickCount();
      }

      /// <summary>
      /// Returns null for every call.
      /// </summary>
      public unsafe static HttpReader.CHttpReader* czv()
      {
            return null;
      }

      /// <summary>
      /// Returns null for every call; dbp falls back to it.
      /// </summary>
      public unsafe static HttpReader.CHttpReader* czw()
      {
            return null;
      }

      /// <summary>
      /// Forwards to cim, treating the object as a DWString.
      /// </summary>
      public unsafe static void daf(DWStringFromUiString* a)
      {
            Module.cim((DWString*)a);
      }

      /// <summary>
      /// Returns 1 for the HTTP redirect statuses 301, 302, 303 and 307, and 0 for every other
      /// value, including 304 and 308.
      /// </summary>
      public static int dag(int er)
      {
            int result;
            if (er != 302)
            {
                  if (er != 307 && er != 303)
                  {
                        if (er != 301)
                        {
                              result = 0;
                              return result;
                        }
                  }
            }
            result = 1;
            return result;
      }

      /// <summary>
      /// Passes s to cgi together with the string embedded at offset 352 of the reader.
      /// </summary>
      public unsafe static void dai(HttpReader.CHttpReader* a, sbyte* s)
      {
            Module.cgi((DString*)((byte*)a + 352), s);
      }

      /// <summary>
      /// Runs one HTTP request. dao is given the arguments, daz creates the session handle at
      /// offset 276 if it is missing, and daw opens a fresh connection. das then sends and dat
      /// receives. The status at offset 68 decides the result: below 300 gives 0 and 300 or above
      /// gives -1. Any step that returns -1 ends the call with -1.
      /// </summary>
      public unsafe static int dan(CWinHttpSession* a, sbyte* url, sbyte* verb, sbyte* postData, int postDataSize)
      {
            Module.dao(a, url, verb, postData, postDataSize);
            if (*(int*)((byte*)a + 276) == 0 && Module.daz(a) == -1)
            {
                  return -1;
            }
            if (Module.daw(a) != -1)
            {
                  int attempts = 0;
                  // The second argument to das is 0 on the first send and 1 on every resend after
                  // an authentication challenge.
                  while (Module.das(a, attempts > 0 ? 1 : 0) != -1)
                  {
                        if (Module.dat(a) == -1)
                        {
                              return -1;
                        }
                        int status = *(int*)((byte*)a + 68);
                        // 401 and 407 are HTTP authentication challenges: dar is called and, if it
                        // succeeds, the request is sent again. After the fifth challenge the loop
                        // stops resending, and that status, being 300 or above, yields -1.
                        if (status == 401 || status == 407)
                        {
                              if (Module.dar(a) == -1)
                              {
                                    return Module.dbc(a, -1, 0);
                              }
                              attempts++;
                              if (5 > attempts)
                              {
                                    continue;
                              }
                        }
                        int result = 0;
                        if (*(int*)((byte*)a + 68) >= 300)
                        {
                              // ~0 is -1, the same failure value the other paths return.
                              result = ~result;
                        }
                        return result;
                  }
                  return -1;
            }
            return -1;
      }

      /// <summary>
      /// Opens a new connection. Any request handle at 284 and connection handle at 280 are closed
      /// first, the request before the connection, and each is zeroed so it is not closed twice. It
      /// then makes sure a session exists and calls WinHttpConnect with the server name pointer at
      /// 292 and the port at 492. A zero handle is turned into the result of dbc; otherwise the
      /// result is 0.
      /// </summary>
      public unsafe static int daw(CWinHttpSession* a)
      {
            int result;
            if (*(int*)((byte*)a + 280) != 0 || *(int*)((byte*)a + 284) != 0)
            {
                  uint requestHandle = (uint)(*(int*)((byte*)a + 284));
                  if (requestHandle != 0u)
                  {
                        Module.WinHttpCloseHandle(requestHandle);
                        *(int*)((byte*)a + 284) = 0;
                  }
                  uint connectHandle = (uint)(*(int*)((byte*)a + 280));
                  if (connectHandle != 0u)
                  {
                        Module.WinHttpCloseHandle(connectHandle);
                        *(int*)((byte*)a + 280) = 0;
                  }
            }
            if (*(int*)((byte*)a + 276) == 0 && Module.daz(a) == -1)
            {
                  result = -1;
            }
            else
            {
                  int serverName = *(int*)((byte*)a + 292);
                  result = Module.WinHttpConnect(*(int*)((byte*)a + 276), serverName, *(ushort*)((byte*)a + 492), 0u);
                  *(int*)((byte*)a + 280) = result;
                  if (result == 0)
                  {
                        return Module.dbc(a, -1, 0);
                  }
                  result = 0;
            }
            return result;
      }

      /// <summary>
      /// Makes sure a session handle exists: returns daz's result when offset 276 is zero, and 0
      /// when a session is already open.
      /// </summary>
      public unsafe static int day(CWinHttpSession* a)
      {
            int result;
            if (*(int*)((byte*)a + 276) == 0)
            {
                  result = Module.daz(a);
                  return result;
            }
            result = 0;
            return result;
      }

      /// <summary>
      /// Closes the request handle and then the connection handle, zeroing each so later calls skip
      /// them; the session handle at 276 is left as it is.
      /// </summary>
      public unsafe static void dbd(CWinHttpSession* a)
      {
            uint requestHandle = (uint)(*(int*)((byte*)a + 284));
            if (requestHandle != 0u)
            {
                  Module.WinHttpCloseHandle(requestHandle);
                  *(int*)((byte*)a + 284) = 0;
            }
            uint connectHandle = (uint)(*(int*)((byte*)a + 280));
            if (connectHandle != 0u)
            {
                  Module.WinHttpCloseHandle(connectHandle);
                  *(int*)((byte*)a + 280) = 0;
            }
      }

      /// <summary>
      /// Passes cs to bed together with the connect spec embedded at offset 140.
      /// </summary>
      public unsafe static void dbf(CWinHttpSession* a, HttpReader.CHttpConnectSpec* cs)
      {
            Module.bed((HttpReader.CHttpConnectSpec*)((byte*)a + 140), cs);
      }

      /// <summary>
      /// Calls cgi on five pairs of embedded strings, each pairing a field between 44 and 128 with
      /// one between 408 and 512. It also copies the int at 472 to 160, so the earlier block is
      /// brought in line with the later one.
      /// </summary>
      public unsafe static void dbl(CHttpReaderWH* a)
      {
            Module.cgi((DString*)((byte*)a + 108), (DString*)((byte*)a + 456));
            Module.cgi((DString*)((byte*)a + 44), (DString*)((byte*)a + 408));
            Module.cgi((DString*)((byte*)a + 60), (DString*)((byte*)a + 424));
            Module.cgi((DString*)((byte*)a + 76), (DString*)((byte*)a + 440));
            Module.cgi((DString*)((byte*)a + 128), (DString*)((byte*)a + 512));
            *(int*)((byte*)a + 160) = *(int*)((byte*)a + 472);
      }

      /// <summary>
      /// Reports a stored error through czl. It passes the code at 476 with the value at 488 when
      /// that code is positive, otherwise the pair at 528 and 540. It returns -1 for every call, so
      /// callers can return its result as a failure.
      /// </summary>
      public unsafe static int dbm(CHttpReaderWH* a)
      {
            int errorCode = *(int*)((byte*)a + 476);
            if (0 < errorCode)
            {
                  Module.czl((HttpReader.CHttpReader*)a, errorCode, *(int*)((byte*)a + 488));
            }
            else
            {
                  Module.czl((HttpReader.CHttpReader*)a, *(int*)((byte*)a + 528), *(int*)((byte*)a + 540));
            }
            return -1;
      }

      /// <summary>
      /// Returns the reader from dbo, or czw's result when dbo gives null; since czw returns null,
      /// a null from dbo stays null.
      /// </summary>
      public unsafe static HttpReader.CHttpReader* dbp()
      {
            HttpReader.CHttpReader* reader = Module.dbo();
            if (reader == null)
            {
                  reader = Module.czw();
            }
            return reader;
      }

      /// <summary>
      /// Passes c to crw widened to ushort and returns the same string, so calls can be chained.
      /// </summary>
      public unsafe static DWString* cjh(DWString* a, sbyte c)
      {
            Module.crw(a, (ushort)c);
            return a;
      }

      /// <summary>
      /// Initializes a timer. The flag byte at 0 marks the split fields at 16 and 20 as stale, and
      /// the running total at 12 starts at zero. Returns the same pointer.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      public unsafe static CSimpleTimer* dbq(CSimpleTimer* a)
      {
            *(sbyte*)a = 1;
            *(int*)((byte*)a + 12) = 0;
            return a;
      }

      /// <summary>
      /// Records the start clock at offset 4, which dbs and dbt measure from.
      /// </summary>
      public unsafe static void dbr(CSimpleTimer* a)
      {
            *(int*)((byte*)a + 4) = Module.clock();
      }

      /// <summary>
      /// Stops timing and adds the interval since the last start to the total, so start/stop pairs
      /// add up. Example: start 1000 and stop 1300, then start 2000 and stop 2250, gives a total of
      /// 550. Marks the split stale.
      /// </summary>
      public unsafe static void dbs(CSimpleTimer* a)
      {
            int now = Module.clock();
            *(int*)((byte*)a + 8) = now;
            *(int*)((byte*)a + 12) = *(int*)((byte*)a + 12) + (now - *(int*)((byte*)a + 4));
            *(sbyte*)a = 1;
      }

      /// <summary>
      /// Stops timing like dbs, but replaces the total with only the latest interval.
      /// </summary>
      public unsafe static void dbt(CSimpleTimer* a)
      {
            int now = Module.clock();
            *(int*)((byte*)a + 8) = now;
            *(int*)((byte*)a + 12) = now - *(int*)((byte*)a + 4);
            *(sbyte*)a = 1;
      }

      /// <summary>
      /// Clears the total and marks the split stale; the start clock is kept.
      /// </summary>
      public unsafe static void dbu(CSimpleTimer* a)
      {
            *(int*)((byte*)a + 12) = 0;
            *(sbyte*)a = 1;
      }

      /// <summary>
      /// Only when the flag says stale, splits the total into remainder (total % 1000) at 16 and
      /// quotient (total / 1000) at 20, then clears the flag. Example: 2750 gives 750 and 2.
      /// </summary>
      public unsafe static void dbv(CSimpleTimer* a)
      {
            if (*(sbyte*)a != 0)
            {
                  int elapsed = *(int*)((byte*)a + 12);
                  *(int*)((byte*)a + 16) = elapsed % 1000;
                  *(int*)((byte*)a + 20) = elapsed / 1000;
                  *(sbyte*)a = 0;
            }
      }

      /// <summary>
      /// Refreshes the split the same way, then returns the quotient rounded to the nearest whole:
      /// a remainder of 500 or more rounds up. Example: 2500 returns 3 and 2499 returns 2.
      /// </summary>
      public unsafe static int dbw(CSimpleTimer* a)
      {
            if (*(sbyte*)a != 0)
            {
                  int elapsed = *(int*)((byte*)a + 12);
                  *(int*)((byte*)a + 16) = elapsed % 1000;
                  *(int*)((byte*)a + 20) = elapsed / 1000;
                  *(sbyte*)a = 0;
            }
            int result;
            if (*(int*)((byte*)a + 16) >= 500)
            {
                  result = *(int*)((byte*)a + 20) + 1;
            }
            else
            {
                  result = *(int*)((byte*)a + 20);
            }
            return result;
      }

      /// <summary>
      /// Opens the file embedded at offset 8 through bzg. The flag value 2 in openFlags selects
      /// mode 3 instead of 1, and the flag value 4096 ORs in 38. Returns true when bzg returns 0.
      /// Otherwise it fills pErrorInfo, when given, through dby with byw's value for the file, and
      /// returns false.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe static bool dcc(CFile* a, ushort* filename, int openFlags, CFileException* pErrorInfo)
      {
            int mode = 1;
            if ((openFlags & 2) != 0)
            {
                  mode = 3;
            }
            if ((openFlags & 4096) != 0)
            {
                  mode |= 38;
            }
            CFile* file = (CFile*)((byte*)a + 8);
            bool result;
            if (Module.bzg((DFile*)file, filename, mode) == 0)
            {
                  result = true;
            }
            else
            {
                  if (pErrorInfo != null)
                  {
                        Module.dby(pErrorInfo, Module.byw((DFile*)file));
                  }
                  result = false;
            }
            return result;
      }

      /// <summary>
      /// Equality operator for file status: true only when the 64-bit value at 16 and the 16-bit
      /// fields at offsets 0, 2, 6, 8, 10 and 12 all match, with the 64-bit value checked first.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe static bool dch(CFileStatus* a, CFileStatus* other)
      {
            bool result;
            if (*(long*)((byte*)a + 16) != *(long*)((byte*)other + 16))
            {
                  result = false;
            }
            else if (*(ushort*)a == *(ushort*)other && *(ushort*)((byte*)a + 2) == *(ushort*)((byte*)other + 2) && *(ushort*)((byte*)a + 6) == *(ushort*)((byte*)other + 6) && *(ushort*)((byte*)a + 8) == *(ushort*)((byte*)other + 8) && *(ushort*)((byte*)a + 10) == *(ushort*)((byte*)other + 10))
            {
                  result = *(ushort*)((byte*)a + 12) == *(ushort*)((byte*)other + 12);
            }
            else
            {
                  result = false;
            }
            return result;
      }

      /// <summary>
      /// Opens under a parent key by reading the parent's handle from its offset 0.
      /// </summary>
      public unsafe static int dci(CRegistryKey* a, CRegistryKey* parent, sbyte* subKey)
      {
            return Module.dci(a, (HKEY__*)(*(int*)parent), subKey);
      }

      /// <summary>
      /// The same open with a null parent handle.
      /// </summary>
      public unsafe static int dci(CRegistryKey* a, sbyte* key)
      {
            return Module.dci(a, (HKEY__*)null, key);
      }

      /// <summary>
      /// Returns the key handle stored at offset 0.
      /// </summary>
      public unsafe static HKEY__* dcj(CRegistryKey* a)
      {
            return (HKEY__*)(*(int*)a);
      }

      /// <summary>
      /// Returns the error code stored at offset 4.
      /// </summary>
      public unsafe static uint dck(CRegistryKey* a)
      {
            return (uint)(*(int*)((byte*)a + 4));
      }

      /// <summary>
      /// Records a failure. GetLastError's value is stored at offset 4 only when it is nonzero, so
      /// an earlier code is kept when the last error is 0. The handle field is cleared and -1 is
      /// returned.
      /// </summary>
      public unsafe static int dcl(CRegistryKey* a)
      {
            uint lastError = Module.GetLastError();
            if (lastError != 0u)
            {
                  *(int*)((byte*)a + 4) = (int)lastError;
            }
            *(int*)a = 0;
            return -1;
      }

      /// <summary>
      /// Initializes a key wrapper with no handle and no error, and returns the same pointer.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      public unsafe static CRegistryKey* dcm(CRegistryKey* a)
      {
            *(int*)a = 0;
            *(int*)((byte*)a + 4) = 0;
            return a;
      }

      /// <summary>
      /// Closes the handle when one is set, then zeroes both fields, so a second call only rewrites
      /// zeros.
      /// </summary>
      public unsafe static void dcn(CRegistryKey* a)
      {
            uint key = (uint)(*(int*)a);
            if (key != 0u)
            {
                  Module.RegCloseKey(key);
            }
            *(int*)a = 0;
            *(int*)((byte*)a + 4) = 0;
      }

      /// <summary>
      /// Same steps as dcn: close the handle if it is set, then zero the handle and the error code.
      /// </summary>
      public unsafe static void dco(CRegistryKey* a)
      {
            uint key = (uint)(*(int*)a);
            if (key != 0u)
            {
                  Module.RegCloseKey(key);
            }
            *(int*)a = 0;
            *(int*)((byte*)a + 4) = 0;
      }

      /// <summary>
      /// Maps a root selector to a fixed key handle value: 0 and 1 each give a different constant,
      /// and any other value gives null.
      /// </summary>
      public unsafe static HKEY__* dcp(int p)
      {
            int key;
            if (p != 0)
            {
                  if (p == 1)
                  {
                        key = -2147483646;
                  }
                  else
                  {
                        key = 0;
                  }
            }
            else
            {
                  key = -2147483647;
            }
            return (HKEY__*)key;
      }

      /// <summary>
      /// Turns parent into a root handle with the same mapping as dcp, then opens subkey through
      /// dci.
      /// </summary>
      public unsafe static int dcq(CRegistryKey* a, int parent, sbyte* subkey)
      {
            int rootKey;
            if (parent != 0)
            {
                  int key;
                  if (parent == 1)
                  {
                        key = -2147483646;
                  }
                  else
                  {
                        key = 0;
                  }
                  rootKey = key;
            }
            else
            {
                  rootKey = -2147483647;
            }
            return Module.dci(a, (HKEY__*)rootKey, subkey);
      }

      /// <summary>
      /// Splits a leading root name off a key path. The name is compared case-insensitively, over
      /// each prefix's length, against awh, awg and awf in that order, and the first match wins. On
      /// a match, offset becomes the prefix length plus one, skipping one separator; a 4-character
      /// prefix gives offset 5. With no match, offset is 0 and null is returned.
      /// </summary>
      public unsafe static HKEY__* dcr(sbyte* name, int* offset)
      {
            HKEY__* result;
            if (Module.@_strnicmp(name, (sbyte*)Module.awh, Module.@strlen((sbyte*)Module.awh)) == 0)
            {
                  *offset = (int)Module.@strlen((sbyte*)Module.awh) + 1;
                  result = (HKEY__*)(-2147483646);
            }
            else if (Module.@_strnicmp(name, (sbyte*)Module.awg, Module.@strlen((sbyte*)Module.awg)) == 0)
            {
                  *offset = (int)Module.@strlen((sbyte*)Module.awg) + 1;
                  result = (HKEY__*)(-2147483647);
            }
            else if (Module.@_strnicmp(name, (sbyte*)Module.awf, Module.@strlen((sbyte*)Module.awf)) == 0)
            {
                  *offset = (int)Module.@strlen((sbyte*)Module.awf) + 1;
                  result = (HKEY__*)int.MinValue;
            }
            else
            {
                  *offset = 0;
                  result = null;
            }
            return result;
      }

      /// <summary>
      /// Maps parent as dcp does, then passes the root and subkey to dct.
      /// </summary>
      public unsafe static int dcs(CRegistryKey* a, int parent, sbyte* subkey)
      {
            int rootKey;
            if (parent != 0)
            {
                  int key;
                  if (parent == 1)
                  {
                        key = -2147483646;
                  }
                  else
                  {
                        key = 0;
                  }
                  rootKey = key;
            }
            else
            {
                  rootKey = -2147483647;
            }
            return Module.dct(a, (HKEY__*)rootKey, subkey);
      }

      /// <summary>
      /// Maps parent as dcp does, then passes the root and keyPath to dcv.
      /// </summary>
      public unsafe static int dcu(CRegistryKey* a, int parent, sbyte* keyPath)
      {
            int rootKey;
            if (parent != 0)
            {
                  int key;
                  if (parent == 1)
                  {
                        key = -2147483646;
                  }
                  else
                  {
                        key = 0;
                  }
                  rootKey = key;
            }
            else
            {
                  rootKey = -2147483647;
            }
            return Module.dcv(a, (HKEY__*)rootKey, keyPath);
      }

      /// <summary>
      /// Deletes the value val under the stored handle; RegDeleteValueW's result is discarded.
      /// </summary>
      public unsafe static void dcw(CRegistryKey* a, ushort* val)
      {
            Module.@RegDeleteValueW((HKEY__*)(*(int*)a), val);
      }

      /// <summary>
      /// Returns 1 when a handle is held and 0 otherwise.
      /// </summary>
      public unsafe static int dcy(CRegistryKey* a)
      {
            int result;
            if (*(int*)a == 0)
            {
                  result = 0;
            }
            else
            {
                  result = 1;
            }
            return result;
      }

      /// <summary>
      /// Does nothing when no key is open. Otherwise it calls dcz for each index of names, taking
      /// the entry at the same index from values. The count is read again from names after each
      /// step.
      /// </summary>
      public unsafe static void dde(CRegistryKey* a, DStringSet* names, DStringSet* values)
      {
            if (*(int*)a != 0)
            {
                  int i = 0;
                  if (0 < Module.clp(names))
                  {
                        do
                        {
                              Module.dcz(a, Module.cly(names, i), Module.cly(values, i));
                              i++;
                        }
                        while (i < Module.clp(names));
                  }
            }
      }

      /// <summary>
      /// Calls dff and then dku on the member embedded at offset 100.
      /// </summary>
      public unsafe static void ddq(std.fx* a)
      {
            std.fx* inner = (std.fx*)((byte*)a + 100);
            Module.dff(inner);
            Module.dku((std.ev*)inner);
      }

      /// <summary>
      /// Releases the buffer whose address is at offset 8 through dob when it is nonzero and clears
      /// that address, then zeroes the fields at 0 and 4, leaving the set empty.
      /// </summary>
      public unsafe static void deg(CXmlReader.FieldSet* a)
      {
            CXmlReader.FieldSet* buffer = (CXmlReader.FieldSet*)((byte*)a + 8);
            uint data = (uint)(*(int*)buffer);
            if (data != 0u)
            {
                  Module.dob(data);
                  *(int*)buffer = 0;
            }
            *(int*)a = 0;
            *(int*)((byte*)a + 4) = 0;
      }

      /// <summary>
      /// Equality for index libraries. The counts at offset 4 must match. Then the 120-byte entries
      /// at the address stored at offset 8 are compared pairwise by the wide strings pointed to at
      /// entry offsets 24 and 0. Returns 0 at the first difference and 1 when all entries match;
      /// two empty libraries are equal.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      public unsafe static int der(CIndexLibrary* a, CIndexLibrary* other)
      {
            int count = *(int*)((byte*)other + 4);
            int result;
            if (*(int*)((byte*)a + 4) != count)
            {
                  result = 0;
            }
            else
            {
                  int index = 0;
                  if (0 < count)
                  {
                        int offset = 0;
                        do
                        {
                              IndexLibraryEntry* entry;
                              // An index outside the array falls back to the first entry instead
                              // of reading past it.
                              if (offset >= 0 && index < *(int*)((byte*)a + 4))
                              {
                                    entry = (IndexLibraryEntry*)(*(int*)((byte*)a + 8) + offset);
                              }
                              else
                              {
                                    entry = (IndexLibraryEntry*)(*(int*)((byte*)a + 8));
                              }
                              IndexLibraryEntry* otherEntry;
                              if (offset >= 0 && index < count)
                              {
                                    otherEntry = (IndexLibraryEntry*)(*(int*)((byte*)other + 8) + offset);
                              }
                              else
                              {
                                    otherEntry = (IndexLibraryEntry*)(*(int*)((byte*)other + 8));
                              }
                              int otherName = *(int*)((byte*)otherEntry + 24);
                              if (Module.@wcscmp((ushort*)(*(int*)((byte*)entry + 24)), (ushort*)otherName) != 0)
                              {
                                    return 0;
                              }
                              int otherPath = *(int*)otherEntry;
                              if (Module.@wcscmp((ushort*)(*(int*)entry), (ushort*)otherPath) != 0)
                              {
                                    return 0;
                              }
                              index++;
                              offset += 120;
                              // The count is read from other again on each pass.
                              count = *(int*)((byte*)other + 4);
                        }
                        while (index < count);
                  }
                  result = 1;
            }
            return result;
      }

      /// <summary>
      /// Returns item i of an array of 56-byte items at the address stored at offset 8; i = 3 gives
      /// base + 168. An index outside 0 to count - 1 returns the base address, even when the array
      /// is empty.
      /// </summary>
      public unsafe static CUserThesaurusItem* dez(fz* a, int i)
      {
            CUserThesaurusItem* result;
            if (i >= 0 && i < *(int*)((byte*)a + 4))
            {
                  result = (CUserThesaurusItem*)(i * 56 + *(int*)((byte*)a + 8));
            }
            else
            {
                  result = (CUserThesaurusItem*)(*(int*)((byte*)a + 8));
            }
            return result;
      }

      /// <summary>
      /// Returns the item count stored at offset 4.
      /// </summary>
      public unsafe static int dfa(fz* a)
      {
            return *(int*)((byte*)a + 4);
      }

      /// <summary>
      /// Returns the count stored at offset 4.
      /// </summary>
      public unsafe static int dfb(ga* a)
      {
            return *(int*)((byte*)a + 4);
      }

      /// <summary>
      /// Returns item i of 244-byte items at the address stored at offset 8; i = 2 gives base +
      /// 488, and an index out of range returns the base address.
      /// </summary>
      public unsafe static ToIndexItem* dfc(dq* a, int i)
      {
            ToIndexItem* result;
            if (i >= 0 && i < *(int*)((byte*)a + 4))
            {
                  result = (ToIndexItem*)(i * 244 + *(int*)((byte*)a + 8));
            }
            else
            {
                  result = (ToIndexItem*)(*(int*)((byte*)a + 8));
            }
            return result;
      }

      /// <summary>
      /// Returns the item count stored at offset 4.
      /// </summary>
      public unsafe static int dfd(dq* a)
      {
            return *(int*)((byte*)a + 4);
      }

      /// <summary>
      /// Sets buffering with setvbuf on the FILE whose pointer is at offset 88: mode 4 when the
      /// buffer is null and the count zero, mode 0 otherwise. Returns the stream on success, and
      /// null when there is no file or setvbuf fails.
      /// </summary>
      public unsafe static std.ey* dfn(std.gb* a, sbyte* _Buffer, int _Count)
      {
            void* file = (void*)(*(int*)((byte*)a + 88));
            std.gb* result;
            if (file != null)
            {
                  int mode;
                  if (_Buffer == null && _Count == 0)
                  {
                        mode = 4;
                  }
                  else
                  {
                        mode = 0;
                  }
                  if (Module.setvbuf((FILE*)file, _Buffer, mode, (uint)_Count) == 0)
                  {
                        result = a;
                        return (std.ey*)result;
                  }
            }
            result = null;
            return (std.ey*)result;
      }

      /// <summary>
      /// Gets a facet pointer from the locale through dhi and passes it to dge.
      /// </summary>
      public unsafe static void dfp(std.gb* a, std.locale* _Loc)
      {
            Module.dge(a, (std.ff*)Module.dhi(_Loc));
      }

      /// <summary>
      /// Destroys a string: a capacity at offset 24 of 16 or more means the pointer at offset 4 is
      /// a heap block, which is deleted. The object is then reset to hold an empty string: capacity
      /// 15, length 0 and a zero byte at offset 4. Bit 0 of b decides whether the object's own
      /// memory is deleted too; the pointer is returned either way.
      /// </summary>
      public unsafe static void* dfs(std.di* a, uint b)
      {
            if (16u <= (uint)(*(int*)((byte*)a + 24)))
            {
                  Module.@delete((void*)(*(int*)((byte*)a + 4)));
            }
            *(int*)((byte*)a + 24) = 15;
            *(int*)((byte*)a + 20) = 0;
            *(sbyte*)((byte*)a + 4) = 0;
            if ((b & 1u) != 0u)
            {
                  Module.@delete((void*)a);
            }
            return (void*)a;
      }
}
