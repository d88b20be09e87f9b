using Checkup.Core;

namespace Checkup.Hardware;

public sealed class LiveSensorSource : ISensorSource
{
    private readonly SensorHub _hub;
    private string? _focusGpu;

    public LiveSensorSource()
    {
        _hub = new SensorHub(includeGpu: true);
        // Первое обновление — пустое, значения появляются со второго.
        _hub.Update();
        // The constructor blocks for about half a second to get a second reading.
        Thread.Sleep(500);
        _hub.Update();

        var cpu = _hub.ReadCpu();
        (TjMax, TjMaxApproximate) = TjMaxRange.Check(cpu?.TjMaxC);
        if (TjMaxApproximate)
            Log.Warn($"Стресс-тест: предел {cpu?.TjMaxC:0.##} °C ({cpu?.TjMaxSource}) вне "
                     + $"{TjMaxRange.Min:0}–{TjMaxRange.Max:0} °C — беру {TjMax:0} °C, примерный");
        FirstCpuTemp = cpu?.TempC;
        var gpus = _hub.ReadGpus();
        Log.Info("Стресс-тест · датчики: "
                 + $"{cpu?.Name ?? "процессор не найден"} · температура {cpu?.TempC?.ToString("0.#") ?? "н/д"} (" + $"{cpu?.TempSensor}) · " + $"частота {cpu?.ClockMhz?.ToString("0") ?? "н/д"} (" + $"{cpu?.ClockSensor}) · "
                 + $"TjMax {cpu?.TjMaxC?.ToString("0") ?? "н/д"} (" + $"{cpu?.TjMaxSource}) · "
                 + $"видеокарты: {(gpus.Count == 0 ? "нет" : string.Join(", ", gpus.Select(g => g.Name + " " + (g.TempC?.ToString("0") ?? "н/д") + " °C")))}");
    }

    public double? TjMax { get; }
    public bool TjMaxApproximate { get; }
    public double? FirstCpuTemp { get; }

    /// Следить за датчиком выбранной видеокарты, а не самой нагруженной на машине.
    /// Возвращает false, если адаптер не нашёлся среди датчиков.
    public bool FocusGpu(string adapter)
    {
        _hub.Update();
        var match = _hub.ReadGpus().FirstOrDefault(g => SameGpu(g.Name, adapter));
        // The sensor's own name is stored, not the adapter name. A failed match clears the focus,
        // so Read falls back to the busiest card.
        _focusGpu = match?.Name;
        Log.Info($"Нагрузка видеокарты: датчик для «{adapter}» — {(match is null ? "НЕ найден" : $"{match.Name}, {match.TempC:0} °C")}");
        return match is not null;
    }

    /// Имя в системе обычно длиннее или короче того, что показывает LHM:
    /// «NVIDIA GeForce RTX 3060 Ti» против «NVIDIA GeForce RTX 3060 Ti (R)».
    static bool SameGpu(string a, string b)
    {
        // Без «(R)», «(TM)», пробелов и знаков, в верхнем регистре; одно имя должно содержать другое.
        string Norm(string s) => new string(s.Replace("(R)", "").Replace("(TM)", "")
            .Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
        var x = Norm(a); var y = Norm(b);
        // Names that are empty after normalising never match. Matching works in both directions,
        // so "RTX 3060" also matches "RTX 3060 Ti", and FirstOrDefault takes the first such card.
        return x.Length > 0 && y.Length > 0 && (x.Contains(y) || y.Contains(x));
    }

    public TestSample Read(TimeSpan elapsed)
    {
        _hub.Update();
        var cpu = _hub.ReadCpu();
        var gpus = _hub.ReadGpus();
        // При фокусе смотреть выбранную карту, иначе — самую нагруженную, а из равных самую горячую.
        var gpu = _focusGpu is null
            ? gpus.Where(x => x.TempC is not null).OrderByDescending(x => x.LoadPct ?? 0).ThenByDescending(x => x.TempC).FirstOrDefault()
            : GpuSensors.Hottest(gpus.Where(x => x.Name == _focusGpu), x => x.TempC);
        return new TestSample(
            elapsed,
            cpu?.TempC, cpu?.ClockMhz, cpu?.LoadPct, cpu?.PowerW,
            gpu?.TempC, gpu?.LoadPct);
    }

    public void Dispose() => _hub.Dispose();
}
