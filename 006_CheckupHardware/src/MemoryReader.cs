using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>One memory module as Win32_PhysicalMemory reports it.</summary>
public sealed record MemoryModule(string? Bank, string? Locator, long CapacityBytes,
    int? SpeedMhz, int? ConfiguredMhz, string TypeName);

/// <summary>Installed modules, motherboard slots (null when unreported) and installed memory in bytes.</summary>
public sealed record MemoryInfo(IReadOnlyList<MemoryModule> Modules, int? Slots, long TotalBytes);

/// <summary>Память: модули и слоты из WMI.</summary>
public static class MemoryReader
{
    public static MemoryInfo Read()
    {
        var modules = Wmi.Query("SELECT BankLabel, DeviceLocator, Capacity, Speed, ConfiguredClockSpeed, " +
                                "SMBIOSMemoryType, MemoryType FROM Win32_PhysicalMemory")
            .Select(m => new MemoryModule(
                Wmi.Str(m, "BankLabel"), Wmi.Str(m, "DeviceLocator"), Wmi.Num(m, "Capacity") ?? 0,
                Mhz(Wmi.Num(m, "Speed")), Mhz(Wmi.Num(m, "ConfiguredClockSpeed")),
                // SMBIOSMemoryType is the newer field; old firmware fills only MemoryType.
                TypeName(Wmi.Num(m, "SMBIOSMemoryType")) ?? TypeName(Wmi.Num(m, "MemoryType")) ?? Loc.Get("NA")))
            .ToList();
        // Several memory arrays (rare, servers) add up; none gives unknown.
        var arrays = Wmi.Query("SELECT MemoryDevices FROM Win32_PhysicalMemoryArray")
            .Select(a => Wmi.Num(a, "MemoryDevices")).Where(n => n > 0).ToList();
        int? slots = arrays.Count > 0 ? (int)arrays.Sum(n => n!.Value) : null;
        // Installed memory is the sum of the modules; a machine that lists none (a virtual one)
        // falls back to the physical memory Windows sees.
        long total = modules.Sum(m => m.CapacityBytes);
        if (total == 0)
            total = Wmi.First("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem") is { } cs
                ? Wmi.Num(cs, "TotalPhysicalMemory") ?? 0 : 0;
        Log.Info($"Память: модулей {modules.Count}, слотов {slots?.ToString() ?? "н/д"}, всего {total / 1048576} МБ");
        return new MemoryInfo(modules, slots, total);
    }

    /// <summary>Zero means the firmware did not say.</summary>
    private static int? Mhz(long? v) => v is > 0 ? (int)v.Value : null;

    /// <summary>SMBIOS memory type codes (SMBIOS 3.x, table 7.18.2); the rest are unknown.</summary>
    private static string? TypeName(long? code) => code switch
    {
        20 => "DDR",
        21 => "DDR2",
        24 => "DDR3",
        26 => "DDR4",
        27 => "LPDDR",
        28 => "LPDDR2",
        29 => "LPDDR3",
        30 => "LPDDR4",
        34 => "DDR5",
        35 => "LPDDR5",
        _ => null,
    };
}
