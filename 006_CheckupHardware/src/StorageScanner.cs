/*
 * Builds a health summary for each physical disk. It lists disks through the Windows Storage WMI
 * namespace and runs smartctl only on internal, non-virtual disks. For each disk it then uses the
 * smartctl report when one exists and the WMI reliability counters otherwise. The system disk is
 * found first, by following the logical drive that holds the system directory to its partition's
 * disk index. All results are written to the log before being returned.
 */
using System.IO;
using System.Management;
using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>
/// Состояние накопителей: WMI (данные ОС) и smartctl (сырой SMART).
/// Сначала WMI, затем SMART поверх — если smartctl отработал успешно.
/// </summary>
public static class StorageScanner
{
    private const string StorageScope = @"root\Microsoft\Windows\Storage";

    /// <summary>Атрибуты износа Wear_Leveling_Count у разных вендоров.</summary>
    private static readonly int[] WearAttributes = [231, 233, 177, 169, 202];

    /// <summary>
    /// The result has one entry per WMI disk, in WMI order, with Source set to "smartctl" or "WMI"
    /// depending on which path produced it.
    /// </summary>
    public static IReadOnlyList<DiskHealth> Read()
    {
        var system = SystemDiskIndex();

        // В smartctl не отдаём внешние (USB, SD, MMC) и виртуальные
        var disks = Wmi.Query("SELECT * FROM MSFT_PhysicalDisk", StorageScope)
            .Select(d =>
            {
                // A DeviceId that does not parse becomes -1. Such a disk is never sent to smartctl
                // and always takes the WMI path, because no SMART key of -1 exists.
                var index = int.TryParse(Wmi.Str(d, "DeviceId"), out var i) ? i : -1;
                var raw = Wmi.Num(d, "BusType") ?? 0;
                var phantom = raw is 7 or 12 or 13;   // USB, SD, MMC
                return (d, index, phantom);
            })
            .ToList();

        // The indices are passed in lazily, so ReadSmart calls IsVirtual while it enumerates them.
        var smart = ReadSmart(disks.Where(d => !d.phantom && d.index >= 0 && !IsVirtual(d.d))
                                   .Select(d => d.index));

        var result = new List<DiskHealth>();
        foreach (var (d, index, phantom) in disks)
        {
            var external = Wmi.Num(d, "BusType") is 7 or 12 or 13;
            // When the system disk could not be found, system is null and no disk is marked as the
            // system disk.
            var isSystem = index == system;
            // Bus 0x11 (17) is NVMe, and that wins over MediaType. Other media codes such as 0
            // become Unknown.
            var kind = Wmi.Num(d, "BusType") is 0x11 ? DiskKind.Nvme
                       : Wmi.Num(d, "MediaType") switch
                       {
                           3 => DiskKind.Hdd,
                           4 => DiskKind.Ssd,
                           _ => DiskKind.Unknown
                       };

            // A disk gets SMART data only if smartctl opened it. Disks that failed or were skipped
            // fall back to WMI here.
            if (smart.GetValueOrDefault(index) is { } s)
                result.Add(FromSmart(s, kind, isSystem, external,
                    Wmi.Num(d, "Size"), Wmi.Str(d, "FriendlyName")));
            else
                result.Add(FromWmi(d, kind, isSystem, external));
        }

        Log.Info("Накопители: " + string.Join("; ", result.Select(r =>
            $"{r.Model} {r.Kind} {r.Source} система={r.IsSystem} внешний={r.IsExternal} ресурс={r.ResourcePct} smart={r.SmartPassed}")));
        return result;
    }

    /// <summary>
    /// Ресурс в процентах: для NVMe — 100 − Percentage Used,
    /// для SATA SSD — нормализованное значение атрибута износа.
    /// Переназначенные и ожидающие сектора — атрибуты 5 и 197.
    /// </summary>
    private static DiskHealth FromSmart(DiskSmart s, DiskKind wmiKind, bool system, bool external,
                                        long? wmiSize, string? wmiName)
    {
        // A rotation rate above zero means HDD and exactly zero means SSD. With no rate and a
        // non-NVMe protocol, the kind taken from WMI is kept.
        var kind = s.Protocol == "NVMe" ? DiskKind.Nvme
                   : s.RotationRpm is > 0 ? DiskKind.Hdd
                   : s.RotationRpm == 0 ? DiskKind.Ssd
                   : wmiKind;

        // Example: NVMe Percentage Used 7 gives 93, and 120 is clamped to 0. For an SSD with no
        // wear attribute in range, and for an HDD, the resource is null.
        var resource = kind switch
        {
            DiskKind.Nvme => s.PercentUsed is { } used
                ? Math.Clamp(100 - used, 0, 100) : (int?)null,
            DiskKind.Ssd => WearAttributes
                .Select(Attr)
                .FirstOrDefault(a => a is { Value: > 0 and <= 100 })?.Value,
            _ => null
        };

        SmartAttribute? Attr(int id) => s.Attributes.FirstOrDefault(a => a.Id == id);
        // A missing attribute counts as 0, so reallocated, pending and 187 counts are never null
        // on this path.
        long Raw(int id) => Attr(id)?.Raw ?? 0;

        return new DiskHealth(
            s.Model ?? wmiName ?? "?", kind, s.CapacityBytes ?? wmiSize,
            system, external, s.Passed, resource,
            s.PowerOnHours, s.TempC,
            Raw(5), Raw(197),
            // NVMe-счётчик приходит в Media Errors, SATA — в атрибут 187
            s.MediaErrors ?? Raw(187),
            s.CriticalWarning is > 0, "smartctl");
    }

    /// <summary>WMI-путь: надёжность ОС + StorageReliabilityCounter.</summary>
    private static DiskHealth FromWmi(ManagementObject d, DiskKind kind, bool system, bool external)
    {
        // Виртуальные и внешние (USB, SD, MMC) счётчика не ведут
        ManagementBaseObject? rel = null;
        // rel stays null for these disks, so wear, hours, temperature and read errors all come out
        // null or 0.
        if (!external && !IsVirtual(d))
        {
            try
            {
                // Only the first related counter object is used. A ManagementException is logged
                // and the disk is still reported without counters.
                rel = d.GetRelated("MSFT_StorageReliabilityCounter")
                       .Cast<ManagementBaseObject>().FirstOrDefault();
            }
            catch (ManagementException ex)
            {
                Log.Warn("WMI: нет счётчиков надёжности для " + Wmi.Str(d, "FriendlyName"), ex);
            }
        }
        // Wear 12 gives a resource of 88, and values above 100 clamp to 0. An HDD never gets a
        // resource value on this path.
        var wear = rel == null ? null : Wmi.Num(rel, "Wear");
        var healthStatus = Wmi.Num(d, "HealthStatus");
        bool? passed = healthStatus switch
        {
            0 => true,   // Healthy
            2 => false,  // Unhealthy
            _ => null    // Warning и прочее — не врём
        };
        // A temperature of zero or below is treated as absent.
        var temp = rel == null ? null : Wmi.Num(rel, "Temperature");
        return new DiskHealth(
            Wmi.Str(d, "FriendlyName") ?? "?", kind, Wmi.Num(d, "Size"),
            system, external, passed,
            // Wear у Windows — процент записанного ресурса, не остатка
            kind != DiskKind.Hdd && wear != null ? (int)Math.Clamp(100 - wear.Value, 0, 100) : null,
            rel == null ? null : Wmi.Num(rel, "PowerOnHours"),
            temp is > 0 ? (int)temp.Value : null,
            0, 0, (rel == null ? null : Wmi.Num(rel, "ReadErrorsUncorrected")) ?? 0, false, "WMI");
    }

    /// <summary>
    /// Returns an empty map when smartctl.exe is not found or fails hash verification, so every
    /// disk then uses WMI.
    /// </summary>
    private static Dictionary<int, DiskSmart> ReadSmart(IEnumerable<int> indices)
    {
        var result = new Dictionary<int, DiskSmart>();
        var path = Tools.Find("smartctl.exe");
        if (path == null) { Log.Warn("smartctl.exe нет в tools — SMART только из WMI"); return result; }

        // The verified handle is held open until every disk has been read.
        using var tool = Tools.OpenVerifiedPath(path, true);
        if (tool == null)
        {
            Log.Warn("smartctl.exe не запущен: не прошёл проверку хеша — SMART только из WMI");
            return result;
        }
        var reader = new SmartctlReader(tool.Path);
        foreach (var index in indices)
        {
            var dev = DeviceName(index);
            // An exception for one disk is logged and the loop moves on to the next index.
            try
            {
                var info = reader.Read(new SmartDevice(dev, "auto", $"PhysicalDrive{index}"));
                // Младшие два бита — диск не открылся; остальные биты —
                // проблемы состояния, данные при этом есть
                if ((info.ExitCode & 0b11) != 0)
                    Log.Warn($"smartctl {dev}: диск не открылся (код {info.ExitCode}) — здоровье из WMI");
                else
                    result[index] = info;
            }
            catch (Exception ex) { Log.Warn("smartctl " + dev, ex); }
        }
        return result;
    }

    // 0→sda, 25→sdz, 26→sdaa
    private static string DeviceName(int index)
    {
        // This is bijective base-26. For index 26, n=27 gives 'a' and n becomes 1, which gives
        // another 'a', so the result is "aa". Index 0 gives "a".
        var letters = "";
        for (var n = index + 1; n > 0; n = (n - 1) / 26)
            letters = (char)('a' + (n - 1) % 26) + letters;
        return $"/dev/sd{letters}";
    }

    /// <summary>Виртуальный диск — по общему детектору.</summary>
    private static bool IsVirtual(ManagementObject d)
        => VirtualDisk.IsVirtual(Wmi.Str(d, "FriendlyName"), Wmi.Num(d, "BusType") ?? 0);

    private static int? SystemDiskIndex()
    {
        // For a system directory such as C:\Windows\system32, the root C:\ is trimmed to C:, the
        // form used by Win32_LogicalDisk DeviceID.
        var root = Path.GetPathRoot(Environment.SystemDirectory)!.TrimEnd('\\');
        try
        {
            // Takes the DiskIndex of the first associated partition. It returns null when there is
            // none.
            return Wmi.Query(
                    $"ASSOCIATORS OF {{Win32_LogicalDisk.DeviceID='{root}'}} WHERE AssocClass=Win32_LogicalDiskToPartition",
                    @"root\cimv2")
                .Select(p => (int?)Wmi.Num(p, "DiskIndex")).FirstOrDefault();
        }
        catch (ManagementException ex)
        {
            Log.Warn("Не определён системный диск", ex);
            return null;
        }
    }
}
