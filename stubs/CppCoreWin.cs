/*
 * Stand-in for the Windows resource calls (kernel32 LoadResource, LockResource and
 * SizeofResource) that the ATL string-resource lookup in stubs/Atl.cs makes beyond those in
 * Kernel32.cs. This process has no resource section: FindResourceW/FindResourceExW never hand out
 * a resource handle, so no handle given here names resource data.
 */
internal unsafe partial class Module
{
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
}
