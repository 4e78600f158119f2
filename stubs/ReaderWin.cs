/*
 * Stand-in for the advapi32 registry calls the registry-key helpers make (RegOpenKeyExA,
 * RegCreateKeyExA, RegDeleteKeyExA, RegSetValueExA). As in Kernel32.cs there is no registry here:
 * keys are not found (ERROR_FILE_NOT_FOUND, 2), so none can be opened or created, and a value
 * cannot be set without an open key (ERROR_INVALID_HANDLE, 6). A key handle is an int, as in
 * Kernel32.cs.
 */
internal unsafe partial class Module
{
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
