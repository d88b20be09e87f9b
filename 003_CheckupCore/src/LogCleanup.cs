namespace Checkup.Core;

/// <summary>Одна запись папки — то, что проверяется перед удалением.</summary>
public sealed record LogEntry(string Name, long Length, bool IsDirectory = false,
                              bool IsLink = false);

/// <summary>План уборки: полные пути выбранных файлов и их общий размер.</summary>
public sealed record LogCleanupPlan(IReadOnlyList<string> Paths, long Bytes)
{
    public int Count => Paths.Count;
}

/// <summary>Что реально стёрто. Меньше выбранного — значит часть файлов пропущена.</summary>
public sealed record LogCleanupResult(int Deleted, int Total, long FreedBytes)
{
    public bool Complete => Deleted == Total;
}

/// <summary>
/// Уборка собственных журналов программы в папке: только файлы с её именами и только те,
/// что сейчас не ведутся.
/// </summary>
public static class LogCleanup
{
    /// <summary>Своё имя: <c>checkup-*.log</c> или <c>stress-*.csv</c>, без учёта регистра.</summary>
    public static bool IsOwnName(string name)
    {
        // GetExtension keeps the dot, so "checkup-1.log" matches, while "checkup-1.logx" and a
        // bare "checkup-" with no extension do not.
        var extension = Path.GetExtension(name);
        return (name.StartsWith("checkup-", StringComparison.OrdinalIgnoreCase)
                && extension.Equals(".log", StringComparison.OrdinalIgnoreCase))
               || (name.StartsWith("stress-", StringComparison.OrdinalIgnoreCase)
                   && extension.Equals(".csv", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Всё, что можно убирать: не папки, не ссылки и не то, что сейчас открыто.</summary>
    public static IReadOnlyList<LogEntry> Pick(
        IEnumerable<LogEntry> entries, IEnumerable<string> currentNames)
    {
        // Open files may arrive as full paths, so only their file names are compared,
        // case-insensitively. Null names are dropped.
        var current = new HashSet<string>(
            currentNames.Select(Path.GetFileName).OfType<string>(),
            StringComparer.OrdinalIgnoreCase);

        return entries.Where(e => !e.IsDirectory
                                  && !e.IsLink
                                  && !current.Contains(e.Name)
                                  && IsOwnName(e.Name))
                      .ToList();
    }

    /// <summary>Один проход по папке на весь пакет, без повторного перечисления.</summary>
    public static LogCleanupPlan Scan(string folder, IEnumerable<string> currentFiles)
    {
        // A missing folder gives an empty plan, which deletes nothing and reports Complete.
        if (!Directory.Exists(folder))
        {
            return new LogCleanupPlan(Array.Empty<string>(), 0);
        }

        var entries = new DirectoryInfo(folder)
            .EnumerateFileSystemInfos("*", SearchOption.TopDirectoryOnly)
            .Select(i => new LogEntry(
                i.Name,
                i is FileInfo f ? f.Length : 0,
                i is DirectoryInfo,
                (i.Attributes & FileAttributes.ReparsePoint) != 0))
            .ToList();

        var picked = Pick(entries, currentFiles);
        return new LogCleanupPlan(
            picked.Select(e => Path.Combine(folder, e.Name)).ToList(),
            picked.Sum(e => e.Length));
    }

    /// <summary>
    /// Стирает выбранное, перед каждым файлом повторяя проверки выбора: файл мог исчезнуть,
    /// стать ссылкой или открыться как текущий журнал после составления плана.
    /// </summary>
    public static LogCleanupResult Delete(LogCleanupPlan plan,
                                          IEnumerable<string> currentFiles,
                                          CancellationToken cancel = default)
    {
        var current = new HashSet<string>(
            currentFiles.Select(Path.GetFileName).OfType<string>(),
            StringComparer.OrdinalIgnoreCase);

        var deleted = 0;
        long freed = 0;

        foreach (var path in plan.Paths)
        {
            // Cancellation is checked only between files. After a break, Deleted stays below Total
            // and Complete is false.
            if (cancel.IsCancellationRequested)
            {
                break;
            }

            try
            {
                var file = new FileInfo(path);
                if (!file.Exists
                    || (file.Attributes & (FileAttributes.Directory
                                           | FileAttributes.ReparsePoint)) != 0
                    || current.Contains(file.Name)
                    || !IsOwnName(file.Name))
                {
                    continue;
                }

                // The size is read before Delete so that FreedBytes matches what was removed.
                var length = file.Length;
                file.Delete();
                deleted++;
                freed += length;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                // Занятый или недоступный файл пропускается — пакет не рвётся на первом из них.
            }
        }

        // Total is the planned count, so both skipped and cancelled files show as incomplete.
        return new LogCleanupResult(deleted, plan.Count, freed);
    }

}
