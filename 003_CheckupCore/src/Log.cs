using System.Collections.Concurrent;
using System.IO;
using System.Text;

namespace Checkup.Core;

/// <summary>
/// Лог диагностики. Запись идёт через BackgroundWriter: Append лишь ставит строку в очередь,
/// а диск трогает фоновый поток с повторами.
/// </summary>
public static class Log
{
    /// <summary>
    /// Сколько последних строк ошибок и предупреждений помнит лог.
    /// </summary>
    public const int RecentLimit = 30;

    private static string? _file;
    private static readonly ConcurrentQueue<string> _recent = new();
    private static BackgroundWriter? _writer;
    private static int _reportedDropped;

    public static string? File => _file;

    /// <summary>
    /// Каталог лога. Возвращает false, если к нему нет доступа — тогда лог только в памяти, без файла.
    /// </summary>
    public static bool Init(string folder)
    {
        // Creating the folder and writing the header first proves the file is writable. On any
        // failure the log stays in memory only.
        try
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, $"checkup-{DateTime.Now:yyyy-MM-dd}.log");
            System.IO.File.AppendAllText(path, $"{Environment.NewLine}===== {DateTime.Now:yyyy-MM-dd HH:mm:ss} запуск ====={Environment.NewLine}", Encoding.UTF8);
            // The writer is made only after the header succeeds, so a failed Init leaves _writer
            // null.
            _file = path;
            _writer = new BackgroundWriter(path);
            return true;
        }
        catch (Exception)
        {
            _file = null;
            return false;
        }
    }

    public static void Info(string message) => Write("INFO", message);

    public static void Warn(string message, Exception? ex = null) =>
        Write("WARN", ex is null ? message : $"{message}: {ex.GetType().Name}: {ex.Message}");

    public static void Error(string message, Exception ex) => Write("ERROR", $"{message}: {ex}");

    /// <summary>
    /// Дождаться, пока все строки лога дойдут до файла. Вызывать до выхода из программы.
    /// </summary>
    public static bool Flush(TimeSpan timeout) => _writer?.Flush(timeout) ?? true;

    /// <summary>
    /// Сколько строк не попали в файл, потому что флешка не успевала.
    /// </summary>
    public static int Dropped => _writer?.Dropped ?? 0;

    /// <summary>
    /// Сообщить в лог о потерях — один раз за каждое изменение числа.
    /// </summary>
    public static int ReportDropped()
    {
        int dropped = Dropped;
        // Exchange stores the current count. A warning is written only when it differs from the
        // last reported count, so repeated calls with the same count add nothing.
        if (dropped > 0 && Interlocked.Exchange(ref _reportedDropped, dropped) != dropped)
            Write("WARN", $"Потеряно строк лога: {dropped} (флешка не отвечала или была занята)");
        return dropped;
    }

    /// <summary>
    /// Последние строки с ошибками и предупреждениями.
    /// </summary>
    public static IReadOnlyList<string> RecentProblems() => _recent.ToArray();

    private static void Write(string level, string message)
    {
        string line = $"{DateTime.Now:HH:mm:ss.fff} {level} {message}";
        // Only WARN and ERROR lines are kept in memory, and they are kept even when there is no
        // file.
        if (level != "INFO")
        {
            _recent.Enqueue(line);
            // Oldest lines are removed first, until no more than RecentLimit remain.
            while (_recent.Count > RecentLimit && _recent.TryDequeue(out _)) { }
        }
        // With no writer the line goes nowhere. Recent problems are still recorded above.
        _writer?.Append(line + Environment.NewLine);
    }
}
