/*
 * Defines a disk-type enum and an immutable record with a disk's model, type, capacity, system and
 * external flags, and mostly nullable health readings.
 */
namespace Checkup.Core;

/// <summary>
/// Unknown is the first member, so it has value zero and is the default for any uninitialized
/// DiskKind.
/// </summary>
public enum DiskKind { Unknown, Ssd, Hdd, Nvme }

/// <summary>
/// Состояние диска.
/// </summary>
public sealed record DiskHealth(
    string Model,
    DiskKind Kind,
    long? CapacityBytes,
    bool IsSystem,
    bool IsExternal,

    bool? SmartPassed,
    int? ResourcePct,
    long? PowerOnHours,
    int? TempC,
    long Reallocated,
    long Pending,
    long MediaErrors,
    bool CriticalWarning,
    string Source);
