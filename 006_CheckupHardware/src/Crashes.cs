/*
 * Collects recent crash evidence in two independent steps. First it queries the System event log
 * for WER BugCheck 1001 and Kernel-Power 41 events inside the window, newest first. Then it lists
 * the minidump files under the Windows Minidump folder. Errors from the event log query reach the
 * caller, while access or IO errors on the dump folder are stored as a message in the result.
 */
using System.Diagnostics.Eventing.Reader;

namespace Checkup.Hardware;

/// <summary>Падения системы за выбранный период — из журнала System.</summary>
public sealed record CrashInfo(
    IReadOnlyList<CrashEvent> Events,
    IReadOnlyList<FileInfo> Minidumps,
    int MinidumpsTotal,
    string? MinidumpError);

/// <summary>One System log event: 1001 (BugCheck, with its stop code when it parses) or 41 (Kernel-Power).</summary>
public sealed record CrashEvent(DateTime Time, int EventId, uint? BugCheck, string? Message);

public static class CrashReader
{
    // 1001 — WER (BugCheck), 41 — Kernel-Power (резкое выключение).
    public static CrashInfo Read(int days)
    {
        var window = TimeSpan.FromDays(days);
        // The XPath timediff filter compares in milliseconds against the current time; for
        // example, days = 7 gives 604800000.
        var ms = (long)window.TotalMilliseconds;
        var query = "*[System[" +
                    $@"((Provider[@Name='Microsoft-Windows-WER-SystemErrorReporting'] and EventID=1001) or (Provider[@Name='Microsoft-Windows-Kernel-Power'] and EventID=41)) " +
                    $"and TimeCreated[timediff(@SystemTime) <= {ms}]" +
                    "]]";

        var events = new List<CrashEvent>();
        var q = new EventLogQuery("System", PathType.LogName, query) { ReverseDirection = true };
        using (var reader = new EventLogReader(q))
        {
            EventRecord? rec;
            while ((rec = reader.ReadEvent()) is not null)
            {
                using (rec)
                {
                    // The first event property is kept as the message and passed to
                    // BugCheckCode.Parse; an event with no properties gets a null message.
                    var message = rec.Properties.Count > 0 ? rec.Properties[0].Value?.ToString() : null;
                    // An event without a creation time is kept with DateTime.MinValue rather than
                    // dropped.
                    events.Add(new CrashEvent(rec.TimeCreated ?? DateTime.MinValue, rec.Id,
                        Checkup.Core.BugCheckCode.Parse(message), message));
                }
            }
        }

        var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Minidump");
        var dumps = new List<FileInfo>();
        var total = 0;
        string? error = null;
        try
        {
            if (Directory.Exists(dir))
            {
                var all = new DirectoryInfo(dir).GetFiles("*.dmp");
                // MinidumpsTotal counts every .dmp file in the folder, while the list keeps only
                // files written within the window, newest first.
                total = all.Length;
                dumps = all.Where(f => f.LastWriteTime >= DateTime.Now.AddDays(-days))
                           .OrderByDescending(f => f.LastWriteTime).ToList();
            }
        }
        catch (Exception ex) when (ex is UnauthorizedAccessException or IOException)
        {
            error = ex.Message;
        }

        return new CrashInfo(events, dumps, total, error);
    }
}
