using System.Globalization;
using System.Management;
using System.Text.RegularExpressions;
using Checkup.Core;
using Microsoft.Win32;

namespace Checkup.Hardware;

/// <summary>
/// Who the system belongs to: manufacturer, model, serial, firmware and when it was last
/// updated, gathered from the firmware tables WMI reads and the Windows version kept in
/// the registry.
/// </summary>
public static class SystemInfoReader
{
    /// <summary>
    /// Every WMI query here may come back empty; a missing class turns its fields into null instead
    /// of failing the whole report.
    /// </summary>
    public static SystemInfo Read()
    {
        var computer = Wmi.First("SELECT Manufacturer, Model FROM Win32_ComputerSystem");
        var product = Wmi.First("SELECT UUID, Version FROM Win32_ComputerSystemProduct");
        var bios = Wmi.First("SELECT SerialNumber, SMBIOSBIOSVersion, ReleaseDate FROM Win32_BIOS");
        var board = Wmi.First("SELECT Manufacturer, Product FROM Win32_BaseBoard");
        // Chassis types from every enclosure, flattened into one array; no enclosures gives an
        // empty array, which the classifier receives as is.
        var chassis = Wmi.Query("SELECT ChassisTypes FROM Win32_SystemEnclosure")
                         .SelectMany(e => Wmi.Ints(e, "ChassisTypes")).ToArray();
        // Any Win32_Battery row at all counts as a battery.
        var battery = Wmi.Query("SELECT DeviceID FROM Win32_Battery").Count > 0;
        var cpu = Wmi.First("SELECT Name, NumberOfCores, NumberOfLogicalProcessors, MaxClockSpeed FROM Win32_Processor");

        using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
        // 24H2/25H2 keep ProductName "Windows 10" for compatibility; the major version in
        // CurrentBuild is the honest answer (22000 and up: Windows 11).
        var os = key?.GetValue("ProductName") as string ?? "Windows";
        var build = key?.GetValue("CurrentBuild") as string;
        // DisplayVersion is preferred; ReleaseId is read only when DisplayVersion is absent.
        var release = key?.GetValue("DisplayVersion") as string ?? key?.GetValue("ReleaseId") as string;
        // This must run before UBR is appended: "22631.4317" would no longer parse as an int. A
        // missing or non-numeric build leaves the name as the registry gives it.
        if (int.TryParse(build, out var n) && n >= 22000) os = os.Replace("Windows 10", "Windows 11");
        // UBR is appended only when it is a DWORD, which reads back as int; for example, build
        // "22631" with UBR 4317 becomes "22631.4317".
        if (build is not null && key?.GetValue("UBR") is int ubr) build = $"{build}.{ubr}";

        return new(
            Manufacturer: computer is null ? null : Wmi.Str(computer, "Manufacturer"),
            Model: computer is null ? null : Wmi.Str(computer, "Model"),
            Uuid: product is null ? null : Wmi.Str(product, "UUID"),
            BiosSerial: bios is null ? null : Wmi.Str(bios, "SerialNumber"),
            ChassisTypes: chassis,
            HasBattery: battery,
            Kind: DeviceClassifier.Classify(battery, chassis),
            WindowsName: os, WindowsVersion: release, WindowsBuild: build,
            // Read on its own, so that a failure here is not a reason to lose the rest.
            LastUpdate: Optional("Дата обновления", ReadLastUpdate),
            CpuName: cpu is null ? null : Wmi.Str(cpu, "Name"),
            Cores: cpu is null ? null : (int?)Wmi.Num(cpu, "NumberOfCores"),
            Threads: cpu is null ? null : (int?)Wmi.Num(cpu, "NumberOfLogicalProcessors"),
            ClockMhz: cpu is null ? null : (int?)Wmi.Num(cpu, "MaxClockSpeed"),
            ProductVersion: product is null ? null : Wmi.Str(product, "Version"),
            BoardMaker: board is null ? null : Wmi.Str(board, "Manufacturer"),
            Board: board is null ? null : Wmi.Str(board, "Product"),
            Bios: BiosText(bios),
            // Each of these can come up empty on its machine; the rest of the panel
            // still has to draw, so each failure is logged and turns into n/a.
            Gpus: Optional("Видеокарты", ReadGpus),
            Activated: Optional("Активация", SecurityReader.IsActivated),
            Antivirus: Optional("Антивирус", SecurityReader.Antivirus));
    }

    /// <summary>
    /// Runs one part of the report in its own try: a failure is logged and the fallback
    /// is returned, so null stays "could not check".
    /// </summary>
    private static T? Optional<T>(string what, Func<T?> read, T? fallback = default)
    {
        // A reader that returns null passes null through; the fallback is used only when it
        // throws.
        try { return read(); }
        catch (Exception ex)
        {
            Log.Warn($"Сведения о системе: {what} — н/д", ex);
            return fallback;
        }
    }

    /// <summary>
    /// The BIOS version, and the date it was released on when ReleaseDate starts with a
    /// valid YYYYMMDD date; otherwise the version alone.
    /// </summary>
    private static string? BiosText(ManagementObject? bios)
    {
        // Without a version there is nothing to show, so the release date alone is never returned.
        if (bios is null || Wmi.Str(bios, "SMBIOSBIOSVersion") is not { } version) return null;
        var date = Wmi.Str(bios, "ReleaseDate");
        // ReleaseDate is a CIM datetime, so its first eight characters are the date:
        // "20230915000000.000000+000" gives 15 September 2023.
        return date is { Length: >= 8 } && DateTime.TryParseExact(date[..8], "yyyyMMdd",
            CultureInfo.InvariantCulture, DateTimeStyles.None, out var when)
            ? Loc.Format("Spec_BiosValue", version, Names.Date(when))
            : version;
    }

    /// <summary>
    /// Every PCI graphics card, with the one thing Win32_VideoController will not tell
    /// you reliably: how much memory it has. AdapterRAM is 32-bit, so anything from 4 GB up
    /// reads back as a short one. The registry keeps the real figure, per adapter, and
    /// AdapterRAM is only used where the registry has none.
    /// Only the PCI ones: virtual and remote display adapters are not the machine's.
    /// </summary>
    public static IReadOnlyList<GpuInfo> ReadGpus()
    {
        // Read once, before the loop, so every adapter looks up the same snapshot.
        var actual = ReadVramFromRegistry();
        var gpus = new List<GpuInfo>();
        foreach (var gpu in Wmi.Query("SELECT Name, AdapterRAM, PNPDeviceID FROM Win32_VideoController"))
        {
            var name = Wmi.Str(gpu, "Name");
            // A missing PNPDeviceID becomes empty and so fails the PCI test below.
            var pnp = Wmi.Str(gpu, "PNPDeviceID") ?? "";
            if (name is null || !pnp.StartsWith(@"PCI\", StringComparison.OrdinalIgnoreCase)) continue;
            // The name is matched to DriverDesc case-insensitively. An AdapterRAM of zero or none
            // leaves the memory unknown rather than zero.
            var vram = actual.TryGetValue(name, out var from) ? from
                : Wmi.Num(gpu, "AdapterRAM") is > 0 and { } ram ? ram
                : (long?)null;
            gpus.Add(new(name, vram, IsIntegrated(name, pnp)));
        }
        return gpus;
    }

    /// <summary>
    /// Intel graphics count as integrated except the Arc cards, which share VEN_8086;
    /// AMD graphics count as integrated unless the name marks a discrete card.
    /// </summary>
    public static bool IsIntegrated(string name, string pnp)
    {
        // A PNP ID from any other vendor counts as discrete.
        if (pnp.Contains("VEN_8086", StringComparison.OrdinalIgnoreCase))
            return !name.Contains("Arc", StringComparison.OrdinalIgnoreCase);
        // "Radeon RX 7600", "Radeon R9 290" and "Radeon HD 7970" count as discrete, while
        // "Radeon(TM) Graphics" and "Radeon R7 Graphics" count as integrated, since no digit
        // follows "R7 ".
        return pnp.Contains("VEN_1002", StringComparison.OrdinalIgnoreCase)
            && !Regex.IsMatch(name, @"\bRX\b|Radeon Pro|FirePro|\bR[579] \d|\bHD \d{4}", RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Adapter memory keyed by the adapter's DriverDesc, from qwMemorySize: a 64-bit
    /// number the display driver stores in its class key.
    /// A machine without the display class key gets an empty lookup; an adapter key
    /// that may not be read is passed over rather than failing the lookup.
    /// </summary>
    private static Dictionary<string, long> ReadVramFromRegistry()
    {
        var vram = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
        using var displayClass = Registry.LocalMachine.OpenSubKey(
            @"SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}");
        if (displayClass is null) return vram;

        // Only the numbered adapter keys such as 0000 and 0001 are read.
        foreach (var sub in displayClass.GetSubKeyNames().Where(n => n.Length == 4 && n.All(char.IsDigit)))
        {
            try
            {
                using var hwKey = displayClass.OpenSubKey(sub);
                if (hwKey is null) continue;
                // Only a QWORD, which reads back as long, is taken; a DWORD or binary value is
                // ignored. With two adapters of the same description, the first key wins.
                if (hwKey.GetValue("DriverDesc") is string desc
                    && hwKey.GetValue("HardwareInformation.qwMemorySize") is long bytes and > 0)
                    vram.TryAdd(desc, bytes);
            }
            catch (Exception ex) when (ex is System.Security.SecurityException or UnauthorizedAccessException) { }
        }
        return vram;
    }

    /// <summary>
    /// The date of the last Microsoft update: the newest QuickFixEngineering entry.
    /// InstalledOn comes in more than one format, so each entry is parsed as a date and
    /// compared as one rather than sorted as text.
    /// </summary>
    private static DateTime? ReadLastUpdate()
    {
        // Invariant culture with slashes means month first: "3/4/2024" is 4 March. The dotted
        // forms are day first and cannot clash with the slashed ones.
        string[] formats = ["M/d/yyyy", "MM/dd/yyyy", "yyyyMMdd", "d.M.yyyy", "dd.MM.yyyy"];
        DateTime? latest = null;
        foreach (var hf in Wmi.Query("SELECT InstalledOn FROM Win32_QuickFixEngineering"))
        {
            // Entries with an empty or unreadable InstalledOn are skipped. When no entry parses,
            // the result is null.
            if (DateTime.TryParseExact(Wmi.Str(hf, "InstalledOn"), formats, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out var when) && (latest is null || when > latest))
                latest = when;
        }
        return latest;
    }
}
