using System;
using System.Collections.Generic;

namespace Checkup.Core;

/// <summary>Everything one scan collected, with when it was taken and how long it took.</summary>
public sealed record InventorySnapshot(
    DateTime                      Taken,
    TimeSpan                      ScanTime,
    MachineInfo                   Machine,
    BatteryInfo                   Battery,
    CrashHistory                  Crashes,
    MemoryLayout                  Memory,
    DriveSpace                    SystemDrive,
    IReadOnlyList<DiskHealth>     Disks,
    IReadOnlyList<StartupEntry>   Startup,
    IReadOnlyList<DeviceProblem>  Devices,
    IdleTemps                     Temps,
    IReadOnlyList<string>         Errors);
