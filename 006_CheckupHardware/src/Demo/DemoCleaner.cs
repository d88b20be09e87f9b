using Checkup.Core;

namespace Checkup.Hardware.Demo;

/// <summary>
/// Очистка для демо: фиксированные найденные объёмы по областям,
/// Clean ничего не удаляет.
/// </summary>
public sealed class DemoCleaner : ICleaner
{
    private readonly Dictionary<CleanupArea, (long Bytes, int Files)> _junk = new()
    {
        [CleanupArea.Temp] = (1_960_837_120, 4812),
        [CleanupArea.Updates] = (2_548_039_680, 214),
        [CleanupArea.Browsers] = (671_088_640, 9355),
        [CleanupArea.CrashReports] = (123_731_968, 37),
    };

    public long Freed { get; private set; }

    public IReadOnlyList<CleanupScan> Scan(CancellationToken cancel)
    {
        // The pause ignores the cancellation token.
        Thread.Sleep(900); // Пауза, как при настоящем сканировании.
        return _junk.Select(j => new CleanupScan(j.Key, j.Value.Bytes, j.Value.Files)).ToList();
    }

    public CleanupResult Clean(CleanupArea area, CancellationToken cancel)
    {
        Thread.Sleep(500);
        // An area missing from the table throws KeyNotFoundException.
        var (bytes, files) = _junk[area];
        var failed = area == CleanupArea.Temp ? 23 : 0; // 23 файла заняты другими программами.
        // For Temp, 6 291 456 bytes (6 MiB) stay behind: 1 960 837 120 − 6 291 456 = 1 954 545 664
        // freed.
        var freed = failed > 0 ? bytes - 6_291_456 : bytes;
        // A repeat Clean frees only what is left: 0 bytes for Temp, and 0 for other areas after
        // the first call.
        _junk[area] = (bytes - freed, failed);
        Freed += freed;
        Log.Info($"Очистка (демо, ничего не удалено): {area} — {freed / 1_048_576.0:0} МБ");
        return new CleanupResult(area, freed, files - failed, failed);
    }
}
