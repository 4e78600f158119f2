/*
 * Stand-in for the Windows file calls that the DFile code in src/Module.2.cs makes beyond those in
 * Kernel32.cs (kernel32 GetFileAttributesW, GetFileSizeEx and GetTempPathW). They work on the same
 * small-int handle table and set the same last error as the calls there.
 */
using System.IO;

internal unsafe partial class Module
{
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
}
