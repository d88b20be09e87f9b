/*
 * Lists every physical disk with its reliability counters as flat, display-ready records. It does
 * no SMART reading and makes no health judgement. Media type, bus type and health status codes are
 * turned into text labels, and unknown codes keep their number. The counter lookup is tried for
 * every disk whatever its bus, and a ManagementException from it is ignored, leaving those counter
 * fields null. Wear is passed on as WMI reports it, not turned into remaining resource.
 */
using System.Management;
using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>Данные WMI (MSFT_PhysicalDisk + StorageReliabilityCounter).</summary>
public sealed record StorageWmiDisk(
    string? DeviceId, string? Name, string? MediaType, string? BusType,
    long? SizeBytes, string? Health, long? TempC, long? WearPct,
    long? PowerOnHours, long? ReadErrorsUncorrected, long? WriteErrorsUncorrected);

public static class StorageWmiReader
{
    private const string Scope = @"root\Microsoft\Windows\Storage";

    public static IReadOnlyList<StorageWmiDisk> Read() =>
        Wmi.Query("SELECT * FROM MSFT_PhysicalDisk", Scope)
           .Select(d =>
           {
               ManagementBaseObject? rel = null;
               try
               {
                   // Only the first related counter is used.
                   rel = d.GetRelated("MSFT_StorageReliabilityCounter")
                          .Cast<ManagementBaseObject>().FirstOrDefault();
               }
               catch (ManagementException) { /* счётчик есть не у всех шин */ }
               // A temperature of zero or below becomes null.
               var temp = rel == null ? null : Wmi.Num(rel, "Temperature");
               return new StorageWmiDisk(
                   Wmi.Str(d, "DeviceId"), Wmi.Str(d, "FriendlyName"),
                   MediaType(Wmi.Num(d, "MediaType")), BusType(Wmi.Num(d, "BusType")),
                   Wmi.Num(d, "Size"), Health(Wmi.Num(d, "HealthStatus")),
                   temp is > 0 ? temp : null,
                   rel == null ? null : Wmi.Num(rel, "Wear"),
                   rel == null ? null : Wmi.Num(rel, "PowerOnHours"),
                   rel == null ? null : Wmi.Num(rel, "ReadErrorsUncorrected"),
                   rel == null ? null : Wmi.Num(rel, "WriteErrorsUncorrected"));
           })
           .ToList();

    /// <summary>
    /// An unlisted media code is returned as its bare number, for example "1".
    /// </summary>
    private static string? MediaType(long? v) => v switch
    {
        null => null,
        0 => "тип не указан",
        3 => "HDD",
        4 => "SSD",
        5 => "SCM",
        _ => v.ToString()
    };

    /// <summary>
    /// Here an unlisted bus is labelled with its number in a phrase, for example 9 gives "шина 9".
    /// </summary>
    private static string? BusType(long? v) => v switch
    {
        null => null,
        1 => "SCSI",
        3 => "ATA",
        7 => "USB",
        8 => "RAID",
        10 => "SAS",
        11 => "SATA",
        12 => "SD",
        17 => "NVMe",
        _ => $"шина {v}"
    };

    /// <summary>
    /// Codes other than 0, 1 and 2 come back as the plain number.
    /// </summary>
    private static string? Health(long? v) => v switch
    {
        null => null,
        0 => "Healthy",
        1 => "Warning",
        2 => "Unhealthy",
        _ => v.ToString()
    };
}
