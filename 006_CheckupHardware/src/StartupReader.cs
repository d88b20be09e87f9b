using System.Diagnostics;
using Checkup.Core;
using Microsoft.Win32;

namespace Checkup.Hardware;

/// <summary>
/// Автозагрузка Windows в трёх местах (Run, Run32, папка «Автозагрузка») для пользователя (HKCU) и
/// машины (HKLM). Включена ли программа, Windows держит в StartupApproved, как «Диспетчер задач».
/// </summary>
public static class StartupReader
{
    private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
    private const string Run32Key = @"Software\WOW6432Node\Microsoft\Windows\CurrentVersion\Run";
    private const string ApprovedKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\StartupApproved\";

    /// <summary>Записи автозагрузки для сводки приёмки.</summary>
    public static IReadOnlyList<StartupEntry> Read() =>
        Items().Select(i => new StartupEntry(i.Name, i.Id[..i.Id.IndexOf('|')] + "\\" + StartupIds.Parse(i.Id)!.Approved, i.Enabled))
            .ToList();

    /// <summary>
    /// Every entry whose id <see cref="StartupIds.Parse"/> accepts; the ones it refuses (Windows'
    /// own) are not shown. A place that cannot be read adds nothing.
    /// </summary>
    public static IReadOnlyList<StartupItem> Items()
    {
        var items = new List<StartupItem>();
        foreach (var machine in new[] { false, true })
        {
            var hive = machine ? "HKLM" : "HKCU";
            foreach (var (place, key) in new[] { ("Run", RunKey), ("Run32", Run32Key) })
            {
                using var run = Open(machine, key, writable: false);
                if (run is null) continue;
                foreach (var name in run.GetValueNames().Where(n => n.Length > 0))
                    Add(items, $"{hive}|{place}|{name}", name, Details(run.GetValue(name) as string));
            }
            var folder = Environment.GetFolderPath(machine
                ? Environment.SpecialFolder.CommonStartup : Environment.SpecialFolder.Startup);
            if (folder.Length > 0 && Directory.Exists(folder))
                foreach (var file in Directory.GetFiles(folder).Where(f => !f.EndsWith("desktop.ini", StringComparison.OrdinalIgnoreCase)))
                    Add(items, $"{hive}|StartupFolder|{Path.GetFileName(file)}",
                        Path.GetFileNameWithoutExtension(file), "Папка «Автозагрузка»");
        }
        return items;
    }

    private static void Add(List<StartupItem> items, string id, string name, string details)
    {
        if (StartupIds.Parse(id) is { } parsed)
            items.Add(new StartupItem(id, name, details, IsEnabled(parsed) ?? true));
    }

    /// <summary>
    /// The StartupApproved flag: no value means on; the first byte even (02) means on, odd (03) off.
    /// Null when the approved key is there but the value is not binary.
    /// </summary>
    public static bool? IsEnabled(StartupId id)
    {
        using var key = Open(id.Machine, ApprovedKey + id.Approved, writable: false);
        return key?.GetValue(id.Name) switch
        {
            null => true,
            byte[] { Length: > 0 } b => (b[0] & 1) == 0,
            _ => null,
        };
    }

    /// <summary>
    /// Writes the flag as Task Manager does: 12 bytes, 02 for on, 03 and the time of switching off
    /// for off. Returns false when Windows refuses the write.
    /// </summary>
    public static bool SetEnabled(StartupId id, bool on)
    {
        try
        {
            using var key = (id.Machine ? Registry.LocalMachine : Registry.CurrentUser).CreateSubKey(ApprovedKey + id.Approved, true);
            var value = new byte[12];
            value[0] = on ? (byte)2 : (byte)3;
            if (!on) BitConverter.GetBytes(DateTime.UtcNow.ToFileTimeUtc()).CopyTo(value, 4);
            key.SetValue(id.Name, value, RegistryValueKind.Binary);
            return true;
        }
        catch (Exception ex) when (ex is UnauthorizedAccessException or System.Security.SecurityException or IOException)
        {
            Log.Warn($"Автозагрузка: {id.Name} — Windows не дала записать", ex);
            return false;
        }
    }

    /// <summary>The 64-bit view, so that Run and WOW6432Node\Run are read as two places.</summary>
    private static RegistryKey? Open(bool machine, string path, bool writable)
    {
        try
        {
            using var root = RegistryKey.OpenBaseKey(machine ? RegistryHive.LocalMachine : RegistryHive.CurrentUser,
                RegistryView.Registry64);
            return root.OpenSubKey(path, writable);
        }
        catch (Exception ex) when (ex is UnauthorizedAccessException or System.Security.SecurityException)
        {
            return null;
        }
    }

    /// <summary>«Издатель · файл» из командной строки записи; без файла — сама команда.</summary>
    private static string Details(string? command)
    {
        if (string.IsNullOrWhiteSpace(command)) return "";
        var cmd = Environment.ExpandEnvironmentVariables(command.Trim());
        string exe = cmd.StartsWith('"') ? cmd[1..].Split('"')[0]
            : cmd.IndexOf(".exe", StringComparison.OrdinalIgnoreCase) is var i and >= 0 ? cmd[..(i + 4)]
            : cmd.Split(' ')[0];
        var company = File.Exists(exe) ? FileVersionInfo.GetVersionInfo(exe).CompanyName?.Trim() : null;
        var file = Path.GetFileName(exe);
        return string.IsNullOrEmpty(company) ? file : $"{company} · {file}";
    }
}
