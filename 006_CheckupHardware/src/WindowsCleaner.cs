using System.Diagnostics;
using System.IO;
using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>
/// Cleanup on Windows: counting and deletion are plain filesystem work through JunkWalker.
/// Files that are in use or denied are skipped.
/// </summary>
public sealed class WindowsCleaner : ICleaner
{
    private readonly string? _otherUser;

    /// <param name="otherUser">
    /// The name of another user when cleaning on their behalf: this process's LocalAppData
    /// and Temp are not theirs, so those folders are skipped with a note. Null cleans the
    /// current user's folders.
    /// </param>
    public WindowsCleaner(string? otherUser = null) => _otherUser = otherUser;

    /// <summary>The user profile's LocalAppData: browser caches and crash dumps.</summary>
    private static string Local => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    private static string Windows => Environment.GetFolderPath(Environment.SpecialFolder.Windows);
    private static string ProgramData => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
    /// <summary>Younger than this and it may belong to an installer running beside us.</summary>
    private static readonly TimeSpan Day = TimeSpan.FromDays(1);

    /// <summary>
    /// Left alone in the user's Temp: the folder single-file .NET apps unpack themselves into.
    /// </summary>
    private static readonly string[] OwnRuntime = [".net"];

    /// <summary>Browsers on Chromium, with the process that has a profile open and the folder under LocalAppData.</summary>
    private static readonly (string Name, string Process, string Data)[] Chromium =
    [
        ("Chrome", "chrome", @"Google\Chrome\User Data"),
        ("Edge", "msedge", @"Microsoft\Edge\User Data"),
        ("Яндекс Браузер", "browser", @"Yandex\YandexBrowser\User Data"),
        ("Brave", "brave", @"BraveSoftware\Brave-Browser\User Data"),
        ("Opera", "opera", @"Opera Software\Opera Stable"),
    ];

    /// <summary>
    /// The caches Chromium keeps: pictures, page bundles, compiled scripts and GPU shader
    /// caches. Every one of them is rebuilt when needed; cookies, logins and history are
    /// elsewhere in the profile and stay.
    /// </summary>
    private static readonly string[] ChromiumCaches =
        ["Cache", "Code Cache", "GPUCache", "DawnCache", "DawnGraphiteCache", "DawnWebGPUCache"];

    /// <summary>
    /// One timestamp serves every area, so all age limits in a single scan are measured from the
    /// same instant. Areas are visited in enum declaration order.
    /// </summary>
    public IReadOnlyList<CleanupScan> Scan(CancellationToken cancel)
    {
        var at = DateTime.UtcNow;
        var scans = new List<CleanupScan>();
        foreach (var area in Enum.GetValues<CleanupArea>())
        {
            var (folders, note) = Folders(area);
            var (bytes, files) = JunkWalker.Measure(folders, at, cancel);
            scans.Add(new(area, bytes, files, note));
            // Bytes are shown in whole MB: 5242880 bytes logs as 5.
            Log.Info($"Очистка, подсчёт: {area} — {bytes / 1048576.0:0} МБ, {files} файлов" + (note is null ? "" : " · " + note));
        }
        return scans;
    }

    public CleanupResult Clean(CleanupArea area, CancellationToken cancel)
    {
        var (folders, note) = Folders(area);
        // Deletion takes a fresh timestamp, so a file may have aged past its limit since the scan
        // counted it.
        var (freed, deleted, skipped) = JunkWalker.Delete(folders, DateTime.UtcNow, cancel);
        Log.Info($"Очистка: {area} — удалено {deleted} файлов, {freed / 1048576.0:0} МБ, пропущено {skipped} (заняты или нет доступа)" + (note is null ? "" : " · " + note));
        return new(area, freed, deleted, skipped);
    }

    /// <summary>
    /// What an area covers: the folders, and a note on what was left out. When cleaning
    /// for another user, the per-user folders are skipped with a note, since this
    /// process's profile paths are not that user's; the machine-wide folders are
    /// cleaned as usual.
    /// </summary>
    private (List<JunkFolder> Folders, string? Note) Folders(CleanupArea area)
    {
        var folders = new List<JunkFolder>();
        string? note = null;
        switch (area)
        {
            case CleanupArea.Temp:
                var userTemp = Path.GetTempPath();
                if (_otherUser is not null)
                    note = Loc.Format("Cleanup_OtherUser", _otherUser);
                else if (JunkWalker.LooksLikeTemp(userTemp)) folders.Add(new(userTemp, Day, OwnRuntime));
                else
                {
                    // The user's Temp is left out, but Windows\Temp below is still cleaned.
                    Log.Warn($"Очистка: папка временных файлов «{userTemp}» не похожа на временную — не трогаю");
                    note = Loc.Format("Cleanup_TempOdd", userTemp.TrimEnd('\\'));
                }
                // Reached in every branch, including cleaning for another user, because
                // Windows\Temp is machine-wide.
                folders.Add(new(Path.Combine(Windows, "Temp"), Day));
                break;
            case CleanupArea.Updates:
                // Update downloads are kept for three days rather than one.
                folders.Add(new(Path.Combine(Windows, @"SoftwareDistribution\Download"), TimeSpan.FromDays(3)));
                break;
            case CleanupArea.Browsers:
                // Returns before any process check, so another user's open browsers are never
                // looked up.
                if (_otherUser is not null) { note = Loc.Format("Cleanup_OtherUser", _otherUser); break; }
                var open = new List<string>();
                foreach (var (name, process, data) in Chromium)
                {
                    var userData = Path.Combine(Local, data);
                    if (!Directory.Exists(userData)) continue;
                    // An open browser is skipped for all of its profiles and named in the note; a
                    // browser that is not installed is neither cleaned nor named.
                    if (IsRunning(process)) { open.Add(name); continue; }
                    folders.AddRange(ChromiumFolders(userData));
                }
                var firefox = Path.Combine(Local, @"Mozilla\Firefox\Profiles");
                if (Directory.Exists(firefox))
                {
                    // For Firefox, only each profile's cache2 is cleaned.
                    if (IsRunning("firefox")) open.Add("Firefox");
                    else folders.AddRange(SafeDirs(firefox).Select(p => new JunkFolder(Path.Combine(p, "cache2"))));
                }
                // The note lists every open browser, for example "Chrome, Firefox".
                if (open.Count > 0) note = Loc.Format("Cleanup_BrowsersOpen", string.Join(", ", open));
                break;
            case CleanupArea.CrashReports:
                // Crash reports older than an hour count as junk.
                folders.Add(new(Path.Combine(ProgramData, @"Microsoft\Windows\WER\ReportArchive"), TimeSpan.FromHours(1)));
                folders.Add(new(Path.Combine(ProgramData, @"Microsoft\Windows\WER\ReportQueue"), TimeSpan.FromHours(1)));
                if (_otherUser is null)
                {
                    // Per-user reports and dumps live under LocalAppData, which is only
                    // ours to clean for the current user.
                    folders.Add(new(Path.Combine(Local, @"Microsoft\Windows\WER"), TimeSpan.FromHours(1)));
                    folders.Add(new(Path.Combine(Local, "CrashDumps"), TimeSpan.FromHours(1)));
                }
                break;
        }
        return (folders, note);
    }

    /// <summary>The cache folders of every profile under a Chromium browser's User Data.</summary>
    private static IEnumerable<JunkFolder> ChromiumFolders(string userData)
    {
        // Profiles are the subfolders that have Preferences or a Cache folder, plus User
        // Data itself; this also finds profiles not named Default or Profile N.
        var profiles = SafeDirs(userData)
            .Where(p => File.Exists(Path.Combine(p, "Preferences")) || Directory.Exists(Path.Combine(p, "Cache")))
            .Append(userData);
        foreach (var profile in profiles)
            foreach (var name in ChromiumCaches)
                yield return new(Path.Combine(profile, name));
        // Shader caches sit in User Data itself, shared by all profiles.
        yield return new(Path.Combine(userData, "ShaderCache"));
        yield return new(Path.Combine(userData, "GrShaderCache"));
    }

    /// <summary>First-level folders, leaving junctions and reparse points alone.</summary>
    private static IEnumerable<string> SafeDirs(string path)
    {
        // Enumeration errors are not worth surfacing; a folder that cannot be read
        // shows as having no subfolders.
        try
        {
            // The list is built inside the try so that errors during enumeration are caught here,
            // not later in the caller. Skipping reparse points keeps cleaning from following a
            // junction out of the profile tree.
            return new DirectoryInfo(path).GetDirectories().Where(d => (d.Attributes & FileAttributes.ReparsePoint) == 0)
                .Select(d => d.FullName).ToList();
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { return []; }
    }

    private static bool IsRunning(string process)
    {
        // The name has no ".exe". Only the count matters, so each Process is disposed straight
        // away.
        var found = Process.GetProcessesByName(process);
        foreach (var p in found) p.Dispose();
        return found.Length > 0;
    }
}
