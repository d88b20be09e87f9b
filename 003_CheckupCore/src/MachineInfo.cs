using System;
using System.Collections.Generic;

namespace Checkup.Core;

/// <summary>What the device physically is and how it's put together.</summary>
///
/// <param name="BoardMaker">Motherboard maker (Win32_BaseBoard). "ASUSTeK", "Dell Inc.", ...
/// Null when WMI didn't say — old BIOSes sometimes skip baseboard info.</param>
/// <param name="Board">Motherboard model. "PRIME B550M-A", "0MC5K7".</param>
/// <param name="Bios">BIOS version (Win32_BIOS). "2.10.9" or "A15".</param>
/// <param name="Gpus">Video adapters (Win32_VideoController). One entry per card.</param>
/// <param name="WindowsActivated">null when the licensing query failed.</param>
public sealed record MachineInfo(
    DeviceKind    Kind,
    string        Manufacturer,
    string        Model,
    string        Uuid,
    string        BiosSerial,
    string        Cpu,
    long          RamBytes,
    string        Windows,
    string        WindowsVersion,
    string        WindowsBuild,
    DateTime?     LastUpdate,
    string?       BoardMaker = null,
    string?       Board      = null,
    string?       Bios       = null,
    IReadOnlyList<GpuInfo>? Gpus = null,
    bool?         WindowsActivated = null,
    IReadOnlyList<AntivirusInfo>? Antivirus = null);

/// <summary>One security product reported as registered.</summary>
public sealed record AntivirusInfo(string Name, bool Enabled);
