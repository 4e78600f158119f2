/*
 * Stand-in for the parts of MSVC's C++ standard library that the Module helpers call:
 * std::ios_base and std::basic_ios<char> (setup, clear, destructor), std::codecvt<char,char,int>
 * and std::use_facet of it, std::fpos<int>, std::_Mutex, std::basic_streambuf<char> (sgetc,
 * sbumpc, _Init), std::basic_filebuf<char> (_Endwrite, _Initcvt, its initial state, its destructor
 * as part of std::basic_ifstream), std::basic_istream<char>::get, std::ctype<char>'s constructor
 * and std::basic_string<char>::assign(count, ch). The objects keep that library's 32-bit layout:
 * an ios_base has its standard-stream index at 4, the state bits at 8, the exception mask at 12,
 * the format flags at 16, the precision at 20, the width at 24, the word arrays at 28, the
 * callbacks at 32 and the locale pointer at 36; a facet has its reference count at 4; a streambuf
 * has its lock at 4, the get and put pointers at 8 and 12, the addresses of the first-pointer slots
 * at 16 and 20, the next pointers at 24 and 28 with their slot addresses at 32 and 36, the counts
 * at 40 and 44 with their slot addresses at 48 and 52; a filebuf adds the codecvt facet at 60, the
 * "wrote some" flag at 76, the state at 80, the close flag at 84 and the FILE (a handle of the
 * table in Kernel32.cs) at 88. A mutex is the critical section of Kernel32.cs keyed by its
 * address. Failures that the exception mask asks for are thrown as IOException.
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
    public static readonly int fpos_Stz = 0;

    // The standard-stream table of ios_base::_Addstd: slot i holds the stream registered at index i
    // and how many times it was opened; slot 0 is never used.
    private static readonly int[] stdStreams = new int[8];

    private static readonly int[] stdStreamOpens = new int[8];

    /// <summary>
    /// std::ios_base::_Init: no standard-stream index, no exceptions, skipws | dec (0x201) as the
    /// flags, precision 6, width 0, no word arrays or callbacks, a clear state, and a new locale.
    /// </summary>
    public static void ios_base_Init(std.ios_base* _This)
    {
        *(int*)((byte*)_This + 36) = 0;
        *(int*)((byte*)_This + 4) = 0;
        *(int*)((byte*)_This + 12) = 0;
        *(int*)((byte*)_This + 16) = 0x201;
        *(int*)((byte*)_This + 20) = 6;
        *(int*)((byte*)_This + 24) = 0;
        *(int*)((byte*)_This + 28) = 0;
        *(int*)((byte*)_This + 32) = 0;
        ios_base_clear(_This, 0, false);
        *(int*)((byte*)_This + 36) = (int)@new(4u);
    }

    /// <summary>
    /// std::ios_base::clear(state, reraise): keeps the state bits of mask 0x17 at offset 8, then
    /// throws when any of them is also in the exception mask at 12, naming the worst bit.
    /// </summary>
    public static void ios_base_clear(std.ios_base* _This, int _State, [MarshalAs(UnmanagedType.U1)] bool _Reraise)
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
    public static void ios_base_Addstd(std.ios_base* _This)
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
    public static sbyte basic_ios_widen(std.basic_ios* _This, sbyte _Byte)
    {
        return _Byte;
    }

    /// <summary>
    /// std::codecvt&lt;char,char,int&gt;(refs): the facet's reference count at offset 4 starts at
    /// _Refs; the locale info it would take (CodecvtInit) holds nothing for it.
    /// </summary>
    public static std.codecvt* codecvt_Construct(std.codecvt* _This, uint _Refs)
    {
        *(int*)((byte*)_This + 4) = (int)_Refs;
        return _This;
    }

    /// <summary>
    /// std::basic_filebuf&lt;char&gt;::_Stinit, the initial conversion state a filebuf starts
    /// from.
    /// </summary>
    public static readonly int basic_filebuf_Stinit = 0;

    // The codecvt facet that use_facet hands out, made on first use (use_facet's _Psave).
    private static int codecvtFacet;

    /// <summary>
    /// std::_Mutex::_Lock.
    /// </summary>
    public static void Mutex_Lock(std._Mutex* _This)
    {
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)_This);
    }

    /// <summary>
    /// std::_Mutex::_Unlock.
    /// </summary>
    public static void Mutex_Unlock(std._Mutex* _This)
    {
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)_This);
    }

    /// <summary>
    /// std::ctype&lt;char&gt;(table, deletetable, refs): the facet's reference count at 4 starts
    /// at _Refs; the ctype vector at 8 gets no locale handle or code page, the table pointer at 16
    /// and, at 20, -1 when the table is to be freed with the facet (as ctype_Tidy reads it), else 0.
    /// </summary>
    public static std.ctype* ctype_Construct(std.ctype* _This, int _Table, [MarshalAs(UnmanagedType.U1)] bool _Deletetable, uint _Refs)
    {
        *(int*)((byte*)_This + 4) = (int)_Refs;
        *(int*)((byte*)_This + 8) = 0;
        *(int*)((byte*)_This + 12) = 0;
        *(int*)((byte*)_This + 16) = _Table;
        *(int*)((byte*)_This + 20) = _Table != 0 && _Deletetable ? -1 : 0;
        return _This;
    }

    /// <summary>
    /// std::basic_streambuf&lt;char&gt;::sgetc: the character at the get position when the get
    /// area has one, else what underflow gives.
    /// </summary>
    public static int basic_streambuf_sgetc(std.basic_streambuf* _This)
    {
        int* next = (int*)*(int*)((byte*)_This + 32);
        if (*next != 0 && *(int*)*(int*)((byte*)_This + 48) > 0)
        {
            return *(byte*)*next;
        }
        return StreambufUnderflow(_This);
    }

    /// <summary>
    /// std::basic_streambuf&lt;char&gt;::sbumpc: takes the character at the get position and
    /// moves past it; with an empty get area, uflow asks underflow first and gives -1 when it
    /// fails.
    /// </summary>
    public static int basic_streambuf_sbumpc(std.basic_streambuf* _This)
    {
        int* next = (int*)*(int*)((byte*)_This + 32);
        int* count = (int*)*(int*)((byte*)_This + 48);
        if ((*next == 0 || *count <= 0) && StreambufUnderflow(_This) == -1)
        {
            return -1;
        }
        *count -= 1;
        *next += 1;
        return *(byte*)(*next - 1);
    }

    /// <summary>
    /// std::basic_istream&lt;char&gt;::get(): the basic_ios lies at the offset that entry 1 of
    /// the vbtable at 0 gives, the count of characters read is at 4. A stream that is not good
    /// fails (failbit) and gives -1; otherwise one character is taken from the stream buffer, and
    /// its end sets eofbit and failbit.
    /// </summary>
    public static int basic_istream_get(std.basic_istream* _This)
    {
        std.basic_ios* ios = (std.basic_ios*)((byte*)_This + *(int*)(*(int*)_This + 4));
        *(int*)((byte*)_This + 4) = 0;
        if (ios_base_rdstate((std.ios_base*)ios) != 0)
        {
            basic_ios_setstate(ios, 2, false);
            return -1;
        }
        int meta = basic_streambuf_sbumpc(basic_ios_rdbuf(ios));
        if (meta == -1)
        {
            basic_ios_setstate(ios, 3, false);
        }
        else
        {
            *(int*)((byte*)_This + 4) = 1;
        }
        return meta;
    }

    /// <summary>
    /// std::basic_string&lt;char&gt;::assign(count, ch): the text (inline at 4 while the room at
    /// 24 is below 16, else on the heap at the pointer at 4) becomes _Count copies of _Ch, with the
    /// length at 20.
    /// </summary>
    public static std.basic_string* basic_string_assign(std.basic_string* _This, uint _Count, sbyte _Ch)
    {
        uint room = (uint)*(int*)((byte*)_This + 24);
        if (_Count > room)
        {
            sbyte* buffer = (sbyte*)@new(_Count + 1);
            if (16u <= room)
            {
                delete((void*)*(int*)((byte*)_This + 4));
            }
            *(int*)((byte*)_This + 4) = (int)buffer;
            *(int*)((byte*)_This + 24) = (int)_Count;
        }
        sbyte* text = 16u <= (uint)*(int*)((byte*)_This + 24) ? (sbyte*)*(int*)((byte*)_This + 4) : (sbyte*)((byte*)_This + 4);
        for (uint i = 0; i < _Count; i++)
        {
            text[i] = _Ch;
        }
        text[_Count] = 0;
        *(int*)((byte*)_This + 20) = (int)_Count;
        return _This;
    }

    /// <summary>
    /// std::basic_streambuf&lt;char&gt;::_Init(): points the six slot addresses at the
    /// streambuf's own pointers and counts, then empties the get and put areas.
    /// </summary>
    public static void basic_streambuf_Init(std.basic_streambuf* _This)
    {
        byte* p = (byte*)_This;
        *(int*)(p + 16) = (int)(p + 8);
        *(int*)(p + 20) = (int)(p + 12);
        *(int*)(p + 32) = (int)(p + 24);
        *(int*)(p + 36) = (int)(p + 28);
        *(int*)(p + 48) = (int)(p + 40);
        *(int*)(p + 52) = (int)(p + 44);
        *(int*)(p + 8) = 0;
        *(int*)(p + 12) = 0;
        *(int*)(p + 24) = 0;
        *(int*)(p + 28) = 0;
        *(int*)(p + 40) = 0;
        *(int*)(p + 44) = 0;
    }

    /// <summary>
    /// std::basic_filebuf&lt;char&gt;::_Endwrite: the filebufs here keep no conversion facet (basic_filebuf_Initcvt
    /// never stores one), so there is no shift sequence to put and it always succeeds.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool basic_filebuf_Endwrite(std.basic_filebuf* _This)
    {
        return true;
    }

    /// <summary>
    /// std::basic_filebuf&lt;char&gt;::_Initcvt: a facet that never converts leaves the filebuf
    /// without one (0 at 60), otherwise the facet is kept there.
    /// </summary>
    public static void basic_filebuf_Initcvt(std.basic_filebuf* _This, std.codecvt* _Newpcvt)
    {
        *(int*)((byte*)_This + 60) = CodecvtAlwaysNoConv((std.codecvt_base*)_Newpcvt) ? 0 : (int)_Newpcvt;
    }

    /// <summary>
    /// std::use_facet&lt;std::codecvt&lt;char,char,int&gt;&gt;: the locales here hold no facets of
    /// their own, so every locale gives the one shared facet, made through CodecvtGetCategory on
    /// first use as use_facet does when the locale lacks it.
    /// </summary>
    public static std.codecvt* use_facet(std.locale* _Loc)
    {
        if (codecvtFacet == 0)
        {
            int facet = 0;
            CodecvtGetCategory((std.locale.facet**)&facet);
            codecvtFacet = facet;
        }
        return (std.codecvt*)codecvtFacet;
    }

    /// <summary>
    /// std::basic_ifstream&lt;char&gt;'s destructor, called on the stream's basic_ios, which lies
    /// 92 bytes past its filebuf: the filebuf closes its FILE when it owns it (flag at 84), and
    /// its lock at 4 goes away.
    /// </summary>
    public static void basic_ifstream_Destroy(std.basic_ifstream* _This)
    {
        std.basic_filebuf* filebuf = (std.basic_filebuf*)((byte*)_This - 92);
        if (*((byte*)filebuf + 84) != 0)
        {
            FileBuf_Close(filebuf);
        }
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)((byte*)filebuf + 4));
    }

    /// <summary>
    /// std::basic_ios&lt;char&gt;'s destructor, that is ios_base's: unless it is a standard stream
    /// still open elsewhere (index at 4), the word arrays at 28 and the callbacks at 32 (lists
    /// linked through their first word) and the locale at 36 are freed.
    /// </summary>
    public static void basic_ios_Destroy(std.basic_ios* _This)
    {
        int index = *(int*)((byte*)_This + 4);
        if (index != 0)
        {
            lock (stdStreams)
            {
                if (--stdStreamOpens[index] > 0)
                {
                    return;
                }
            }
        }
        for (int offset = 28; offset <= 32; offset += 4)
        {
            int node = *(int*)((byte*)_This + offset);
            while (node != 0)
            {
                int next = *(int*)node;
                delete((void*)node);
                node = next;
            }
            *(int*)((byte*)_This + offset) = 0;
        }
        delete((void*)*(int*)((byte*)_This + 36));
        *(int*)((byte*)_This + 36) = 0;
    }
}
