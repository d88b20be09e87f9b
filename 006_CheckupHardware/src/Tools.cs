using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>A helper tool refused to run: its file failed the hash check.</summary>
public sealed class ToolRejectedException(string fileName)
    : Exception($"{fileName}: файл не прошёл проверку хеша")
{
    public string FileName { get; } = fileName;
}

/// <summary>
/// A tool file checked against the pinned hashes and held open for reading until disposed, so it
/// cannot be swapped between the check and the run.
/// </summary>
public sealed class VerifiedTool(string path, FileStream hold) : IDisposable
{
    public string Path { get; } = path;
    public void Dispose() => hold.Dispose();
}

/// <summary>
/// Вспомогательные программы (smartctl, установщик PawnIO) из папки tools рядом с программой;
/// перед запуском каждую сверяют с хешами из <see cref="ToolHashes"/>.
/// </summary>
public static class Tools
{
    public const string FolderName = "tools";

    private static readonly object Gate = new();
    private static readonly List<string> Rejected = [];

    /// <summary>The tool's full path in the tools folder, or null when it is not there.</summary>
    public static string? Find(string fileName)
    {
        var path = System.IO.Path.Combine(AppContext.BaseDirectory, FolderName, fileName);
        return File.Exists(path) ? path : null;
    }

    /// <summary>
    /// Opens the file, checks its hash and keeps it open. A hash that differs from the pinned one is
    /// always refused; a file the pinned set does not name runs only with <paramref name="allowUnlisted"/>.
    /// A refused file is remembered for <see cref="TakeRejected"/> and gives null.
    /// </summary>
    public static VerifiedTool? OpenVerifiedPath(string path, bool allowUnlisted)
    {
        var name = System.IO.Path.GetFileName(path);
        var hold = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        var check = ToolHashes.Verify(ToolHashes.Embedded, name, hold);
        if (check == ToolCheck.Ok || (check == ToolCheck.NotListed && allowUnlisted))
        {
            if (check == ToolCheck.NotListed) Log.Warn($"Инструменты: {name} нет в списке хешей — запускаю без сверки");
            return new VerifiedTool(path, hold);
        }
        hold.Dispose();
        Log.Warn($"Инструменты: {name} не прошёл проверку ({check}) — не запускаю");
        lock (Gate) if (!Rejected.Contains(name, StringComparer.OrdinalIgnoreCase)) Rejected.Add(name);
        return null;
    }

    /// <summary>The names refused since the last call; the list starts empty again.</summary>
    public static IReadOnlyList<string> TakeRejected()
    {
        lock (Gate)
        {
            var taken = Rejected.ToList();
            Rejected.Clear();
            return taken;
        }
    }
}
