/*
 * Stand-in for the C runtime that the native part was linked against: its heap (new, delete,
 * malloc, free), its start-up and shut-down, and the string and memory functions the Module helpers
 * call. The native part stores every pointer as a 32-bit int, so the heap hands out memory from one
 * region that libc's mmap places below 2 GiB (an address hint with MAP_FIXED_NOREPLACE, the same
 * flags on x86-64 and arm64). Blocks carry a 16-byte header with their size class; freed blocks go
 * to a free list per class. Byte-string functions hand on to libc; the wide ones work on 16-bit
 * Windows characters.
 */
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    [DllImport("libc", EntryPoint = "mmap")]
    private static extern void* libc_mmap(void* addr, nuint length, int prot, int flags, int fd, nint offset);

    [DllImport("libc", EntryPoint = "memmove")]
    private static extern void* libc_memmove(void* dest, void* src, nuint n);

    [DllImport("libc", EntryPoint = "memchr")]
    private static extern void* libc_memchr(void* s, int c, nuint n);

    [DllImport("libc", EntryPoint = "strncmp")]
    private static extern int libc_strncmp(sbyte* a, sbyte* b, nuint n);

    [DllImport("libc", EntryPoint = "strncasecmp")]
    private static extern int libc_strncasecmp(sbyte* a, sbyte* b, nuint n);

    private const ulong HeapSize = 1UL << 30;

    private static readonly object heapLock = new object();

    private static byte* heapBase;

    private static byte* heapTop;

    // One free list per power-of-two block size, from 32 bytes up to the whole region.
    private static readonly int[] freeLists = new int[31];

    /// <summary>
    /// The flag SpiderInit keeps: true once __crt_dll_initialize has succeeded.
    /// </summary>
    public static bool crtInitialized;

    /// <summary>
    /// Maps the heap, once for the process, then runs the module's process-attach entry point as
    /// the C runtime does for a DLL, and returns its result.
    /// </summary>
    public static int __crt_dll_initialize()
    {
        if (MapHeap() == null)
        {
            return 0;
        }
        return DllMain(null, 1u, null);
    }

    /// <summary>
    /// Runs the process-detach entry point. The heap stays mapped: objects that are still alive
    /// keep their memory until the process ends.
    /// </summary>
    public static int __crt_dll_terminate()
    {
        return DllMain(null, 0u, null);
    }

    private static byte* MapHeap()
    {
        lock (heapLock)
        {
            // Tries hints from 256 MiB upwards until a free stretch below 2 GiB is found.
            for (ulong hint = 0x10000000UL; heapBase == null && hint + HeapSize <= 0x80000000UL; hint += 0x8000000UL)
            {
                void* p = libc_mmap((void*)hint, (nuint)HeapSize, 3, 0x02 | 0x20 | 0x4000 | 0x100000, -1, 0);
                if (p == (void*)hint)
                {
                    heapBase = (byte*)p;
                    heapTop = heapBase;
                }
            }
            return heapBase;
        }
    }

    public static void* malloc(uint size)
    {
        if (heapBase == null && MapHeap() == null)
        {
            return null;
        }
        int cls = 5;
        while ((1UL << cls) < size + 16UL)
        {
            cls++;
        }
        byte* block;
        lock (heapLock)
        {
            if (freeLists[cls] != 0)
            {
                block = (byte*)freeLists[cls];
                freeLists[cls] = *(int*)(block + 16);
            }
            else
            {
                if (heapTop + (1L << cls) > heapBase + HeapSize)
                {
                    return null;
                }
                block = heapTop;
                heapTop += 1L << cls;
            }
        }
        *(int*)block = cls;
        new Span<byte>(block + 16, (int)size).Clear();
        return block + 16;
    }

    public static void free(void* p)
    {
        if (p == null)
        {
            return;
        }
        byte* block = (byte*)p - 16;
        lock (heapLock)
        {
            int cls = *(int*)block;
            *(int*)(block + 16) = freeLists[cls];
            freeLists[cls] = (int)block;
        }
    }

    public static void* realloc(void* p, uint size)
    {
        if (p == null)
        {
            return malloc(size);
        }
        long room = (1L << *(int*)((byte*)p - 16)) - 16;
        if (size <= room)
        {
            return p;
        }
        void* q = malloc(size);
        if (q != null)
        {
            libc_memmove(q, p, (nuint)room);
            free(p);
        }
        return q;
    }

    public static void* @new(uint size)
    {
        void* p = malloc(size);
        if (p == null)
        {
            throw new OutOfMemoryException();
        }
        return p;
    }

    public static void delete(void* p)
    {
        free(p);
    }

    public static void* memmove(void* dest, void* src, uint n)
    {
        return libc_memmove(dest, src, n);
    }

    public static void* memchr(void* s, int c, uint n)
    {
        return libc_memchr(s, c, n);
    }

    [DllImport("libc")]
    public static extern uint strlen(sbyte* s);

    [DllImport("libc")]
    public static extern int strcmp(sbyte* a, sbyte* b);

    [DllImport("libc")]
    public static extern sbyte* strchr(sbyte* s, int c);

    [DllImport("libc")]
    public static extern sbyte* strstr(sbyte* s, sbyte* sub);

    [DllImport("libc")]
    public static extern int toupper(int c);

    [DllImport("libc")]
    public static extern int atol(sbyte* s);

    public static int strncmp(sbyte* a, sbyte* b, uint n)
    {
        return libc_strncmp(a, b, n);
    }

    public static int _strnicmp(sbyte* a, sbyte* b, uint n)
    {
        return libc_strncasecmp(a, b, n);
    }

    public static sbyte* _strupr(sbyte* s)
    {
        for (sbyte* p = s; *p != 0; p++)
        {
            *p = (sbyte)toupper(*p);
        }
        return s;
    }

    public static uint wcslen(ushort* s)
    {
        ushort* p = s;
        while (*p != 0)
        {
            p++;
        }
        return (uint)(p - s);
    }

    public static int wcscmp(ushort* a, ushort* b)
    {
        while (*a != 0 && *a == *b)
        {
            a++;
            b++;
        }
        return *a - *b;
    }

    public static ushort* wcsrchr(ushort* s, ushort c)
    {
        ushort* found = null;
        for (; ; s++)
        {
            if (*s == c)
            {
                found = s;
            }
            if (*s == 0)
            {
                return found;
            }
        }
    }

    public static int _wcsnicmp(ushort* a, ushort* b, uint n)
    {
        for (uint i = 0; i < n; i++)
        {
            int d = char.ToUpperInvariant((char)a[i]) - char.ToUpperInvariant((char)b[i]);
            if (d != 0 || a[i] == 0)
            {
                return d;
            }
        }
        return 0;
    }

    /// <summary>
    /// Milliseconds since the runtime started, as the Windows C runtime's clock counts them.
    /// </summary>
    public static int clock()
    {
        return (int)(Environment.TickCount64 - clockStart);
    }

    private static readonly long clockStart = Environment.TickCount64;

    [DllImport("libc")]
    public static extern int atoi(sbyte* s);

    [DllImport("libc")]
    public static extern int isspace(int c);

    [DllImport("libc")]
    public static extern sbyte* strrchr(sbyte* s, int c);

    [DllImport("libc", EntryPoint = "strcasecmp")]
    public static extern int _stricmp(sbyte* a, sbyte* b);

    [DllImport("libc", EntryPoint = "memcmp")]
    private static extern int libc_memcmp(void* a, void* b, nuint n);

    public static int memcmp(void* a, void* b, uint n)
    {
        return libc_memcmp(a, b, n);
    }

    public static ushort* wcschr(ushort* s, ushort c)
    {
        for (; ; s++)
        {
            if (*s == c)
            {
                return s;
            }
            if (*s == 0)
            {
                return null;
            }
        }
    }

    public static int wcsncmp(ushort* a, ushort* b, uint n)
    {
        for (uint i = 0; i < n; i++)
        {
            if (a[i] != b[i] || a[i] == 0)
            {
                return a[i] - b[i];
            }
        }
        return 0;
    }

    public static ushort* wcsstr(ushort* s, ushort* sub)
    {
        uint n = wcslen(sub);
        for (; ; s++)
        {
            if (wcsncmp(s, sub, n) == 0)
            {
                return s;
            }
            if (*s == 0)
            {
                return null;
            }
        }
    }

    public static sbyte* ltoa(int value, sbyte* dest, int radix)
    {
        I64_to_A(radix == 10 ? value : (uint)value, dest, 34, (uint)radix);
        return dest;
    }

    /// <summary>
    /// Writes value in the radix as text of at most size - 1 characters, lower-case digits, with a
    /// minus sign for a negative decimal value.
    /// </summary>
    public static void I64_to_A(long value, sbyte* dest, int size, uint radix)
    {
        string text = radix == 10 ? value.ToString() : Convert.ToString(value, (int)radix);
        int n = Math.Min(text.Length, size - 1);
        for (int i = 0; i < n; i++)
        {
            dest[i] = (sbyte)text[i];
        }
        dest[n] = 0;
    }

    public static int _Tolower(int c, _Ctypevec* ctype)
    {
        return c >= 'A' && c <= 'Z' ? c + 32 : c;
    }

    public static int _Toupper(int c, _Ctypevec* ctype)
    {
        return c >= 'a' && c <= 'z' ? c - 32 : c;
    }

    /// <summary>
    /// Wide printf over a 32-bit va_list, where every argument takes 4 bytes: %s (wide string),
    /// %S (narrow), %d, %i, %u, %x, %X, %c and %%. Returns the character count; a null buffer only
    /// counts.
    /// </summary>
    public static int vswprintf(ushort* buffer, ushort* format, sbyte* args)
    {
        var text = new System.Text.StringBuilder();
        for (ushort* f = format; *f != 0; f++)
        {
            if (*f != '%' || f[1] == 0)
            {
                text.Append((char)*f);
                continue;
            }
            f++;
            if (*f == '%')
            {
                text.Append('%');
                continue;
            }
            int arg = *(int*)args;
            args += 4;
            switch ((char)*f)
            {
                case 's': text.Append(arg == 0 ? "(null)" : new string((char*)arg)); break;
                case 'S': text.Append(arg == 0 ? "(null)" : new string((sbyte*)arg)); break;
                case 'u': text.Append((uint)arg); break;
                case 'x': text.Append(arg.ToString("x")); break;
                case 'X': text.Append(arg.ToString("X")); break;
                case 'c': text.Append((char)arg); break;
                default: text.Append(arg); break;
            }
        }
        if (buffer != null)
        {
            for (int i = 0; i < text.Length; i++)
            {
                buffer[i] = text[i];
            }
            buffer[text.Length] = 0;
        }
        return text.Length;
    }

    public static int _vscwprintf(ushort* format, sbyte* args)
    {
        return vswprintf(null, format, args);
    }
}
