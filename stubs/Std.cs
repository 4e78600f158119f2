/*
 * Stand-in for the parts of the C++ standard library (MSVC's std::ios_base, std::basic_ios<char>,
 * std::codecvt<char,char,int> and std::fpos<int>) that the Module helpers call. The objects keep
 * the 32-bit layout of that library: an ios_base has its standard-stream index at 4, the state bits
 * at 8, the exception mask at 12, the format flags at 16, the precision at 20, the width at 24, the
 * word arrays at 28, the callbacks at 32 and the locale pointer at 36; a facet has its reference
 * count at 4. Failures that the exception mask asks for are thrown as IOException.
 */
using System.IO;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    /// <summary>
    /// std::_BADOFF, the stream offset that reports a failed seek.
    /// </summary>
    public static readonly int _BADOFF = -1;

    /// <summary>
    /// std::_Fpz, the zero file position a seek result starts from.
    /// </summary>
    public static readonly long _Fpz = 0L;

    /// <summary>
    /// std::fpos&lt;int&gt;::_Stz, the initial conversion state of a stream position.
    /// </summary>
    public static readonly int bec = 0;

    // The standard-stream table of ios_base::_Addstd: slot i holds the stream registered at index i
    // and how many times it was opened; slot 0 is never used.
    private static readonly int[] stdStreams = new int[8];

    private static readonly int[] stdStreamOpens = new int[8];

    /// <summary>
    /// std::ios_base::_Init: no standard-stream index, no exceptions, skipws | dec (0x201) as the
    /// flags, precision 6, width 0, no word arrays or callbacks, a clear state, and a new locale.
    /// </summary>
    public static void eda(std.ios_base* _This)
    {
        *(int*)((byte*)_This + 36) = 0;
        *(int*)((byte*)_This + 4) = 0;
        *(int*)((byte*)_This + 12) = 0;
        *(int*)((byte*)_This + 16) = 0x201;
        *(int*)((byte*)_This + 20) = 6;
        *(int*)((byte*)_This + 24) = 0;
        *(int*)((byte*)_This + 28) = 0;
        *(int*)((byte*)_This + 32) = 0;
        eco(_This, 0, false);
        *(int*)((byte*)_This + 36) = (int)@new(4u);
    }

    /// <summary>
    /// std::ios_base::clear(state, reraise): keeps the state bits of mask 0x17 at offset 8, then
    /// throws when any of them is also in the exception mask at 12, naming the worst bit.
    /// </summary>
    public static void eco(std.ios_base* _This, int _State, [MarshalAs(UnmanagedType.U1)] bool _Reraise)
    {
        *(int*)((byte*)_This + 8) = _State & 0x17;
        int raised = *(int*)((byte*)_This + 8) & *(int*)((byte*)_This + 12);
        if (raised == 0)
        {
            return;
        }
        if ((raised & 4) != 0)
        {
            throw new IOException("ios_base::badbit set");
        }
        if ((raised & 2) != 0)
        {
            throw new IOException("ios_base::failbit set");
        }
        throw new IOException("ios_base::eofbit set");
    }

    /// <summary>
    /// std::ios_base::_Addstd: gives the stream the first free slot of the standard-stream table
    /// (or its own slot), stores that index at offset 4 and counts one more open of it.
    /// </summary>
    public static void ecz(std.ios_base* _This)
    {
        lock (stdStreams)
        {
            int index = 1;
            while (index < stdStreams.Length - 1 && stdStreams[index] != 0 && stdStreams[index] != (int)_This)
            {
                index++;
            }
            *(int*)((byte*)_This + 4) = index;
            stdStreams[index] = (int)_This;
            stdStreamOpens[index]++;
        }
    }

    /// <summary>
    /// std::basic_ios&lt;char&gt;::widen: the char ctype facet maps every char to itself.
    /// </summary>
    public static sbyte dar(std.fl* _This, sbyte _Byte)
    {
        return _Byte;
    }

    /// <summary>
    /// std::codecvt&lt;char,char,int&gt;(refs): the facet's reference count at offset 4 starts at
    /// _Refs; the locale info it would take (CodecvtInit) holds nothing for it.
    /// </summary>
    public static std.gu* dvv(std.gu* _This, uint _Refs)
    {
        *(int*)((byte*)_This + 4) = (int)_Refs;
        return _This;
    }
}
