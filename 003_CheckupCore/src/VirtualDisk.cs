using System;

namespace Checkup.Core;

/// <summary>
/// Tells a virtual disk from a physical one.
/// </summary>
/// <remarks>
/// A disk is virtual when its bus type is FileBackedVirtual (14), or when its friendly name
/// contains "Virtual Disk", which covers a disk a hypervisor presents on an ordinary bus.
/// </remarks>
public static class VirtualDisk
{
    const long FileBackedVirtualBus = 14;

    public static bool IsVirtual(string? friendlyName, long busType)
    {
        if (busType == FileBackedVirtualBus) return true;
        // A null name only matches by bus type.
        return friendlyName?.Contains("Virtual Disk", StringComparison.OrdinalIgnoreCase) == true;
    }
}
