namespace Checkup.Core;

/// <summary>Датчики машины: настоящие или демо.</summary>
public interface ISensorSource : IDisposable
{
    /// <summary>Один замер; <paramref name="elapsed"/> ставится в замер как есть.</summary>
    TestSample Read(TimeSpan elapsed);

    /// <summary>Предел температуры процессора; <c>null</c> — неизвестен.</summary>
    double? TjMax { get; }

    /// <summary>Предел не прочитан, а взят по семейству процессора.</summary>
    bool TjMaxApproximate { get; }
}

/// <summary>Нагрузка стресс-теста.</summary>
public interface ILoadGenerator
{
    void Start();
    void Stop();
}

/// <summary>Нагрузка, которая может сорваться на ходу (видеокарта).</summary>
public interface ILoadHealth
{
    bool Failed { get; }
}

/// <summary>Очистка ненужных файлов: подсчёт по пунктам и удаление одного пункта.</summary>
public interface ICleaner
{
    IReadOnlyList<CleanupScan> Scan(CancellationToken cancel);
    CleanupResult Clean(CleanupArea area, CancellationToken cancel);
}

/// <summary>Проверка памяти.</summary>
public interface IMemoryTest : IDisposable
{
    /// <summary>Сколько памяти удалось взять под проверку.</summary>
    long TestedBytes { get; }

    long TotalBytes { get; }

    /// <summary>
    /// Прогоны, пока не выйдет время. Отмена завершает проверку досрочно: возвращается то, что
    /// успели, с <see cref="MemoryCheck.Stopped"/>.
    /// </summary>
    Task<MemoryCheck> RunAsync(TimeSpan duration, IProgress<MemoryCheck> progress, CancellationToken cancel);
}

/// <summary>Откуда берётся опись машины: сама машина или демо.</summary>
public interface IInventorySource
{
    Task<InventorySnapshot> ScanAsync(IProgress<ScanUpdate>? progress = null, CancellationToken cancel = default);

    /// <summary>Перечитать автозагрузку; <c>null</c> — не вышло.</summary>
    IReadOnlyList<StartupEntry>? ReadStartup();

    /// <summary>Перечитать место на системном диске; <c>null</c> — не вышло.</summary>
    DriveSpace? ReadSystemDrive();

    /// <summary>Температуры простоя сейчас; <c>null</c> — не вышло.</summary>
    IdleTemps? ReadTemps();
}
