/*
 * Stand-in for the Windows system calls that the native part makes (kernel32, oleaut32, advapi32)
 * and for the stdio FILE calls it makes. Handles are small ints from one table, so they fit the
 * 32-bit fields the native part keeps them in: files are FileStreams, a file mapping copies the file
 * into the 31-bit heap. A critical section is a Monitor keyed by the section's address. There is no
 * registry and no resource section here: opening, creating or deleting a registry key or value
 * gives ERROR_FILE_NOT_FOUND (2), writing or closing a key ERROR_INVALID_HANDLE (6); resource
 * lookups find nothing (1812, 1813).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

internal unsafe partial class Module
{
    private static readonly Dictionary<int, object> handles = new Dictionary<int, object>();

    private static int lastHandle = 4;

    [ThreadStatic]
    private static uint lastError;

    private static readonly Dictionary<nint, object> criticalSections = new Dictionary<nint, object>();

    /// <summary>
    /// Enters a handle for obj; 0 is never handed out.
    /// </summary>
    public static int AddHandle(object obj)
    {
        lock (handles)
        {
            lastHandle += 4;
            handles[lastHandle] = obj;
            return lastHandle;
        }
    }

    public static object GetHandleObject(int handle)
    {
        lock (handles)
        {
            handles.TryGetValue(handle, out object obj);
            return obj;
        }
    }

    public static int CloseHandle(void* handle)
    {
        object obj;
        lock (handles)
        {
            if (!handles.Remove((int)handle, out obj))
            {
                lastError = 6;
                return 0;
            }
        }
        try
        {
            (obj as IDisposable)?.Dispose();
        }
        catch (IOException)
        {
            lastError = 112;
            return 0;
        }
        return 1;
    }

    public static uint GetLastError()
    {
        return lastError;
    }

    public static void SetLastError(uint error)
    {
        lastError = error;
    }

    public static uint GetTickCount()
    {
        return (uint)Environment.TickCount;
    }

    public static int InterlockedIncrement(int* p)
    {
        return Interlocked.Increment(ref *p);
    }

    public static int InterlockedDecrement(int* p)
    {
        return Interlocked.Decrement(ref *p);
    }

    public static void* InterlockedExchange(int* p, void* value)
    {
        return (void*)Interlocked.Exchange(ref *p, (int)value);
    }

    private static object CriticalSectionLock(_RTL_CRITICAL_SECTION* cs)
    {
        lock (criticalSections)
        {
            if (!criticalSections.TryGetValue((nint)cs, out object obj))
            {
                obj = new object();
                criticalSections[(nint)cs] = obj;
            }
            return obj;
        }
    }

    public static void InitializeCriticalSection(_RTL_CRITICAL_SECTION* cs)
    {
        CriticalSectionLock(cs);
    }

    public static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* cs)
    {
        lock (criticalSections)
        {
            criticalSections.Remove((nint)cs);
        }
    }

    public static void EnterCriticalSection(_RTL_CRITICAL_SECTION* cs)
    {
        Monitor.Enter(CriticalSectionLock(cs));
    }

    public static void LeaveCriticalSection(_RTL_CRITICAL_SECTION* cs)
    {
        Monitor.Exit(CriticalSectionLock(cs));
    }

    /// <summary>
    /// Opens a file by its UTF-16 name. access: 0x80000000 read, 0x40000000 write; disposition:
    /// 1 create new, 2 create always, 3 open existing, 4 open always, 5 truncate existing. Returns -1
    /// and sets the last error on failure.
    /// </summary>
    public static void* CreateFileW(ushort* name, uint access, uint share, void* security, uint disposition, uint flags, void* template)
    {
        FileMode mode = disposition switch { 1 => FileMode.CreateNew, 2 => FileMode.Create, 4 => FileMode.OpenOrCreate, 5 => FileMode.Truncate, _ => FileMode.Open };
        FileAccess fileAccess = (access & 0x40000000u) == 0 ? FileAccess.Read : ((access & 0x80000000u) == 0 ? FileAccess.Write : FileAccess.ReadWrite);
        FileShare fileShare = (FileShare)(share & 3u) | FileShare.Delete;
        try
        {
            return (void*)AddHandle(new FileStream(new string((char*)name), mode, fileAccess, fileShare));
        }
        catch (FileNotFoundException)
        {
            lastError = 2;
        }
        catch (DirectoryNotFoundException)
        {
            lastError = 3;
        }
        catch (UnauthorizedAccessException)
        {
            lastError = 5;
        }
        catch (IOException)
        {
            lastError = disposition == 1 ? 80u : 32u;
        }
        catch (ArgumentException)
        {
            lastError = 123;
        }
        return (void*)-1;
    }

    public static int WriteFile(void* handle, void* buffer, uint count, uint* written, void* overlapped)
    {
        if (GetHandleObject((int)handle) is not FileStream stream)
        {
            lastError = 6;
            return 0;
        }
        try
        {
            stream.Write(new ReadOnlySpan<byte>(buffer, (int)count));
        }
        catch (Exception e) when (e is IOException || e is NotSupportedException)
        {
            lastError = e is NotSupportedException ? 5u : 112u;
            return 0;
        }
        *written = count;
        return 1;
    }

    public static int DeleteFileW(ushort* name)
    {
        string path = new string((char*)name);
        if (!File.Exists(path))
        {
            lastError = 2;
            return 0;
        }
        try
        {
            File.Delete(path);
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            lastError = e is IOException ? 32u : 5u;
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// A mapping remembers its file; a view is a copy of the whole file in the native heap.
    /// </summary>
    public static void* CreateFileMappingW(void* file, void* security, uint protect, uint sizeHigh, uint sizeLow, ushort* name)
    {
        if (GetHandleObject((int)file) is not FileStream stream)
        {
            lastError = 6;
            return null;
        }
        return (void*)AddHandle(new WeakReference<FileStream>(stream));
    }

    public static void* MapViewOfFile(void* mapping, uint access, uint offsetHigh, uint offsetLow, uint bytes)
    {
        if (GetHandleObject((int)mapping) is not WeakReference<FileStream> reference || !reference.TryGetTarget(out FileStream stream))
        {
            lastError = 6;
            return null;
        }
        void* view = malloc((uint)stream.Length);
        if (view == null || !stream.CanRead)
        {
            free(view);
            lastError = view == null ? 8u : 5u;
            return null;
        }
        long position = stream.Position;
        stream.Position = 0;
        stream.ReadExactly(new Span<byte>(view, (int)stream.Length));
        stream.Position = position;
        return view;
    }

    public static int UnmapViewOfFile(void* view)
    {
        free(view);
        return 1;
    }

    /// <summary>
    /// The stdio FILE calls; a FILE pointer here is a handle of this table.
    /// </summary>
    public static int fclose(uint file)
    {
        return CloseHandle((void*)file) != 0 ? 0 : -1;
    }

    public static int setvbuf(uint file, sbyte* buffer, int mode, uint size)
    {
        return GetHandleObject((int)file) is FileStream ? 0 : -1;
    }

    public static int RegCloseKey(uint key)
    {
        return 6;
    }

    public static int RegDeleteValueW(int key, ushort* name)
    {
        return 2;
    }

    public static HRSRC__* FindResourceW(HINSTANCE__* module, ushort name, uint type)
    {
        lastError = 1813;
        return null;
    }

    public static HRSRC__* FindResourceExW(HINSTANCE__* module, uint type, ushort name, ushort language)
    {
        lastError = 1813;
        return null;
    }

    public static void RaiseException(uint code, uint flags, uint argumentCount, uint* arguments)
    {
        throw new System.Runtime.InteropServices.SEHException("native exception 0x" + code.ToString("X8"));
    }

    public static void __OutputDebugString(sbyte* s)
    {
        System.Diagnostics.Debug.WriteLine(new string(s));
    }

    /// <summary>
    /// A BSTR: its byte length in the 4 bytes before the characters, then a terminator.
    /// </summary>
    public static ushort* SysAllocStringLen(ushort* s, uint length)
    {
        byte* p = (byte*)malloc(length * 2 + 6);
        if (p == null)
        {
            return null;
        }
        *(uint*)p = length * 2;
        if (s != null)
        {
            memmove(p + 4, s, length * 2);
        }
        return (ushort*)(p + 4);
    }

    /// <summary>
    /// Returns the attribute bits of the path (16 directory, 1 read-only, 128 normal), or
    /// uint.MaxValue with the last error set when the path cannot be found or read.
    /// </summary>
    public static uint GetFileAttributesW(ushort* name)
    {
        try
        {
            return (uint)File.GetAttributes(new string((char*)name));
        }
        catch (FileNotFoundException)
        {
            lastError = 2;
        }
        catch (DirectoryNotFoundException)
        {
            lastError = 3;
        }
        catch (System.UnauthorizedAccessException)
        {
            lastError = 5;
        }
        catch (System.ArgumentException)
        {
            lastError = 123;
        }
        catch (IOException)
        {
            lastError = 206;
        }
        return uint.MaxValue;
    }

    public static int GetFileSizeEx(void* file, long* size)
    {
        if (GetHandleObject((int)file) is not FileStream stream)
        {
            lastError = 6;
            return 0;
        }
        *size = stream.Length;
        return 1;
    }

    /// <summary>
    /// Writes the temp folder, ending in a separator, and returns its length. When the buffer is
    /// too small, nothing is written and the size needed, terminator included, is returned.
    /// </summary>
    public static uint GetTempPathW(uint bufferLength, ushort* buffer)
    {
        string path = Path.GetTempPath();
        if ((uint)path.Length + 1u > bufferLength)
        {
            return (uint)path.Length + 1u;
        }
        for (int i = 0; i < path.Length; i++)
        {
            buffer[i] = path[i];
        }
        buffer[path.Length] = 0;
        return (uint)path.Length;
    }

    /// <summary>
    /// Returns null with ERROR_RESOURCE_DATA_NOT_FOUND (1812): there is no resource data to load.
    /// </summary>
    public static void* LoadResource(HINSTANCE__* module, HRSRC__* resource)
    {
        SetLastError(1812u);
        return null;
    }

    /// <summary>
    /// The data address of a loaded resource, which is the handle LoadResource returned.
    /// </summary>
    public static void* LockResource(void* resourceData)
    {
        return resourceData;
    }

    /// <summary>
    /// Returns 0 with ERROR_RESOURCE_DATA_NOT_FOUND (1812): no resource has a size here.
    /// </summary>
    public static uint SizeofResource(HINSTANCE__* module, HRSRC__* resource)
    {
        SetLastError(1812u);
        return 0u;
    }

    public static int RegOpenKeyExA(int key, sbyte* subKey, uint options, uint sam, int* result)
    {
        *result = 0;
        return 2;
    }

    public static int RegCreateKeyExA(int key, sbyte* subKey, uint reserved, sbyte* keyClass, uint options, uint sam, void* security, int* result, uint* disposition)
    {
        *result = 0;
        return 2;
    }

    public static int RegDeleteKeyExA(int key, sbyte* subKey, uint sam, uint reserved)
    {
        return 2;
    }

    public static int RegSetValueExA(int key, sbyte* name, uint reserved, uint type, byte* data, uint size)
    {
        return 6;
    }
}
