using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>
/// What SystemInfoReader gathers about the machine; InventoryScanner turns it into MachineInfo.
/// Any field may be null where WMI or the registry did not say.
/// </summary>
public sealed record SystemInfo(
    string? Manufacturer, string? Model, string? Uuid, string? BiosSerial,
    int[] ChassisTypes, bool HasBattery, DeviceKind Kind,
    string WindowsName, string? WindowsVersion, string? WindowsBuild, DateTime? LastUpdate,
    string? CpuName, int? Cores, int? Threads, int? ClockMhz,
    string? ProductVersion, string? BoardMaker, string? Board, string? Bios,
    IReadOnlyList<GpuInfo>? Gpus, bool? Activated, IReadOnlyList<AntivirusInfo>? Antivirus);
