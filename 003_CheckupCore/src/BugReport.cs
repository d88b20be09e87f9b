/*
 * Builds a plain-text bug report from a BugReportInfo and removes details that point to the user.
 * Build writes a header, then either the scanned machine details or a fallback Windows line, an
 * optional sensors line and the most recent problems. Each line passes through Scrub. Scrub first
 * runs fixed regex replacements for profile folders, emails, OneDrive folders, SIDs and network
 * hosts, then removes each caller-supplied private name.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace Checkup.Core;

/// <summary>
/// A null Machine means no scan was done, and Build then reports FallbackWindows instead. Private
/// lists the names Scrub removes from every non-hardware line.
/// </summary>
public sealed record BugReportInfo(
    string Version, bool Demo, bool Admin,
    MachineInfo? Machine, bool? SensorsAvailable,
    IReadOnlyList<string> Problems,
    IReadOnlyList<string> Private,
    string FallbackWindows = "");

public static partial class BugReport
{
    /// <summary>
    /// TakeLast keeps only the newest 12 problems, so earlier entries are dropped silently.
    /// </summary>
    public const int MaxProblems = 12;
    /// <summary>
    /// A longer problem line is cut to this length and gets " …", so a 900-char line becomes 702
    /// chars.
    /// </summary>
    public const int MaxProblemLength = 700;

    const RegexOptions Opts =
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

    // Сборка текста отчёта
    public static string Build(BugReportInfo info)
    {
        var b = new StringBuilder();

        // Hardware lines get an empty name list, so only the fixed patterns apply and a CPU or
        // board model that happens to contain a private name stays readable.
        void Line(string line, bool hardware = false) =>
            b.AppendLine(Scrub(line, hardware ? [] : info.Private));

        Line(Loc.Format("Report_Head", info.Version,
            Loc.Get(info.Demo ? "Report_ModeDemo" : "Report_ModeReal"),
            Loc.Get(info.Admin ? "Report_Yes" : "Report_No")));

        if (info.Machine is { } m)
        {
            // Blank parts are filtered out, and BuildNumber returns null for a blank build, so
            // "Windows 11", "23H2" and an empty build join as "Windows 11 23H2".
            string windows = string.Join(" ",
                new[] { m.Windows, m.WindowsVersion, BuildNumber(m.WindowsBuild) }
                    .Where(s => !string.IsNullOrWhiteSpace(s)));
            Line(Loc.Format("Report_Windows", windows));
            Line(Loc.Format("Report_Machine", MachineSummary.Title(m)), true);
            if (MachineSummary.Board(m) is { } board)
                Line(Loc.Format("Report_Board", board,
                    string.IsNullOrWhiteSpace(m.Bios) ? "?" : m.Bios), true);
            Line(Loc.Format("Report_Cpu",
                string.IsNullOrWhiteSpace(m.Cpu) ? "?" : m.Cpu.Trim()), true);
            if (m.Gpus is { Count: > 0 } gpus)
                Line(Loc.Format("Report_Gpu",
                    string.Join("; ", gpus.Select(MachineSummary.GpuText))), true);
            Line(Loc.Format("Report_Ram", Names.Gb(m.RamBytes)));
        }
        else
        {
            if (!string.IsNullOrWhiteSpace(info.FallbackWindows))
                Line(Loc.Format("Report_Windows", info.FallbackWindows));
            Line(Loc.Get("Report_NotScanned"));
        }

        if (info.SensorsAvailable is { } s)
            Line(Loc.Format("Report_Sensors", Loc.Get(s ? "Report_Yes" : "Report_No")));

        b.AppendLine();
        var tail = info.Problems.TakeLast(MaxProblems).ToList();
        if (tail.Count == 0)
            b.AppendLine(Loc.Get("Report_NoProblems"));
        else
        {
            b.AppendLine(Loc.Get("Report_Problems"));
            foreach (var p in tail)
                b.AppendLine(Shorten(Scrub(p.TrimEnd(), info.Private)));
        }
        // TrimEnd drops the newline left by the last AppendLine.
        return b.ToString().TrimEnd();
    }

    static string? BuildNumber(string? build) =>
        string.IsNullOrWhiteSpace(build) ? null : Loc.Format("Report_Build", build);

    static string Shorten(string line) =>
        line.Length > MaxProblemLength ? line[..MaxProblemLength] + " …" : line;

    // Стереть из текста то, что ведёт на пользователя: папку профиля -
    // вместе с логином, который в ней читается, почту, папку OneDrive,
    // SID, имя сетевого узла, а также переданные имена
    public static string Scrub(string text, IReadOnlyList<string> names)
    {
        // Each folder pattern keeps its captured prefix and hides the next path segment, so
        // C:\Users\ivan\Desktop becomes C:\Users\…\Desktop.
        text = UserFolder().Replace(text, "$1…");
        text = RootProfile().Replace(text, "$1…");
        text = MachineFile().Replace(text, "$1…");
        text = Email().Replace(text, "…");
        text = OneDrive().Replace(text, "$1…");
        text = Sid().Replace(text, "S-…");
        text = NetworkHost().Replace(text, @"\\…");

        // Names that are blank or under 2 chars after trimming are skipped, and case-insensitive
        // duplicates collapse. Longest first lets a longer name be replaced before a shorter name
        // inside it.
        var hosts = names.Where(n => !string.IsNullOrWhiteSpace(n) && n.Trim().Length >= 2)
            .Select(n => n.Trim()).Distinct(StringComparer.OrdinalIgnoreCase)
            .OrderByDescending(n => n.Length).ToList();
        if (hosts.Count == 0) return text;

        // Имена системных папок прячутся на время замены, чтобы имя
        // пользователя их не задело; каждое хранится отдельно
        var saved = new List<string>();
        // Each system folder match becomes U+E000 plus the char U+E100+index, so the third match
        // is stored as U+E102. The name pass cannot alter these markers.
        text = Regex.Replace(text, @"(?<=[\\/])(?:Documents and Settings|Users|Profiles|Пользователи)(?=[\\/])",
            m => { saved.Add(m.Value); return "\uE000" + (char)(0xE100 + saved.Count - 1); },
            Opts);

        foreach (var name in hosts)
        {
            var pattern = Regex.Escape(name);
            // The URL-encoded form is matched too, so "a b" also hides "a%20b".
            var wild = Uri.EscapeDataString(name);
            if (wild != name) pattern += "|" + Regex.Escape(wild);
            // Короткие и некириллические имена ищутся только целым словом,
            // кириллические от трёх букв - как подстрока
            var ru = name.Any(c => c is >= 'Ѐ' and <= 'ӿ');
            // Names under 3 chars or without Cyrillic need no letter or digit on either side.
            // Cyrillic names of 3+ chars are replaced even inside a longer word.
            var body = name.Length < 3 || !ru
                ? @"(?<![\p{L}\p{N}])(?:" + pattern + @")(?![\p{L}\p{N}])"
                : pattern;

            // \p{L}\p{N}, а не \w: подчёркивание считается разделителем
            text = Regex.Replace(text, body, "…", Opts);
        }

        // Markers are restored by index from saved, in the same order they were stored.
        return Regex.Replace(text, "\uE000([\uE100-\uF8FF])",
            m => saved[m.Groups[1].Value[0] - 0xE100]);
    }

    // Апостроф входит в имя папки, только если за ним идёт буква
    [GeneratedRegex(@"([\\/](?:Users|Documents and Settings|DOCUME~1)[\\/])(?:[^\\/:*?""<>|\r\n']|'(?=\p{L}))+", Opts)]
    private static partial Regex UserFolder();
    // Профиль прямо в корне диска, без Users
    [GeneratedRegex(@"(\b[A-Za-z]:[\\/](?:Profiles|Пользователи|Home)[\\/])(?:[^\\/:*?""<>|\r\n']|'(?=\p{L}))+", Opts)]
    private static partial Regex RootProfile();
    [GeneratedRegex(@"([\\/]Машины[\\/])[^\\/:*?""<>|\r\n']+", Opts)]
    private static partial Regex MachineFile();
    [GeneratedRegex(@"[\w.+\-]+@[\w\-]+(?:\.[\w\-]+)+", Opts)]
    private static partial Regex Email();
    [GeneratedRegex(@"(OneDrive - )[^\\/:*?""<>|\r\n]+", Opts)]
    private static partial Regex OneDrive();
    /// <summary>
    /// Only SIDs starting S-1-5-21 or S-1-12-1 with 3 or 4 more numeric parts are hidden.
    /// </summary>
    [GeneratedRegex(@"\bS-1-(?:5-21|12-1)(?:-\d+){3,4}\b", Opts)]
    private static partial Regex Sid();
    /// <summary>
    /// A host is matched only at a standalone \\ that is followed by another backslash. The
    /// trailing backslash is kept.
    /// </summary>
    [GeneratedRegex(@"(?<![\\\w])\\\\[\w.\-]+(?=\\)", Opts)]
    private static partial Regex NetworkHost();
}
