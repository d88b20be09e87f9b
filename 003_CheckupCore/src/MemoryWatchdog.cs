namespace Checkup.Core;

/// <summary>
/// Температурный стоп проверки памяти: переводит решения автостопа в причину остановки.
/// </summary>
public sealed class MemoryHeatGuard
{
    private readonly AutostopGuard _guard;

    public MemoryHeatGuard(double tjMax, double margin = AutostopGuard.DefaultMargin) => _guard = new(tjMax, margin);

    public double Limit => _guard.Limit;

    /// <summary>
    /// Any decision other than autostop or lost sensor maps to None.
    /// </summary>
    public MemoryStopCause Feed(double? cpuTemp) => _guard.Feed(cpuTemp) switch
    {
        StressStop.Autostop => MemoryStopCause.Overheat,
        StressStop.SensorLost => MemoryStopCause.SensorLost,
        _ => MemoryStopCause.None,
    };
}

/// <summary>
/// Следит за температурой процессора во время проверки памяти и останавливает её
/// при перегреве или когда датчик перестаёт отвечать.
/// </summary>
public sealed class MemoryWatchdog : IDisposable
{
    private readonly ISensorSource _sensors;
    private readonly MemoryHeatGuard _guard;
    private readonly TimeSpan _tick;
    private readonly TimeSpan _readTimeout;
    private readonly CancellationTokenSource _end = new();
    private readonly object _lock = new();
    private Thread? _thread;
    // Идёт ли чтение датчиков в фоне: пока идёт, датчики закрывать нельзя.
    private volatile bool _readPending;
    private MemoryStopCause _cause;
    private double? _stopTemp;

    public MemoryWatchdog(ISensorSource sensors, double margin, TimeSpan? tick = null, TimeSpan? readTimeout = null)
    {
        _sensors = sensors;
        // Falls back to 95 °C when the reported TjMax fails the range check.
        TjMax = TjMaxRange.Check(sensors.TjMax).Temp ?? StressRunner.DefaultTjMax;
        _guard = new MemoryHeatGuard(TjMax, margin);
        _tick = tick ?? TimeSpan.FromSeconds(1);
        _readTimeout = readTimeout ?? StressRunner.ReadTimeout;
    }

    public double TjMax { get; }

    public double Limit => _guard.Limit;

    /// <summary>
    /// Stays None until the watchdog decides to stop the test.
    /// </summary>
    public MemoryStopCause Cause { get { lock (_lock) return _cause; } }

    public double? StopTemp { get { lock (_lock) return _stopTemp; } }

    /// <summary>Дольше этого процессор не ждут: проверка начинается, и за нагревом следит сторож.</summary>
    public static readonly TimeSpan CoolLimit = TimeSpan.FromMinutes(2);

    /// <summary>
    /// Даёт процессору остыть перед проверкой: сразу после стресс-теста он ещё у порога, и сторож
    /// остановил бы проверку на первых же замерах. Ждёт, пока температура не опустится ниже
    /// <see cref="Limit"/>, но не дольше <see cref="CoolLimit"/>; датчик молчит — не ждёт.
    /// </summary>
    public async Task CoolLonger()
    {
        var waited = System.Diagnostics.Stopwatch.StartNew();
        while (waited.Elapsed < CoolLimit)
        {
            // Как и в Loop: пока чтение висит, датчики не закрываются.
            _readPending = true;
            var read = Task.Run(() =>
            {
                try { return Read(waited.Elapsed); }
                finally { _readPending = false; }
            });
            if (await Task.WhenAny(read, Task.Delay(_readTimeout)) != read || read.Result is not { } t || t < Limit)
                return;
            Log.Info($"Проверка памяти: процессор {t:0} °C, порог {Limit:0} °C — жду, пока остынет");
            await Task.Delay(_tick);
        }
    }

    /// <summary>Проверка кончилась: сторож больше не нужен.</summary>
    public void OnStop() => Dispose();

    public void Start(Action onStop)
    {
        // As a background thread it never keeps the process alive.
        _thread = new Thread(() => Loop(onStop))
        {
            IsBackground = true,
            Priority = ThreadPriority.AboveNormal,
            Name = "Checkup memory watchdog",
        };
        _thread.Start();
    }

    private void Loop(Action onStop)
    {
        var started = System.Diagnostics.Stopwatch.StartNew();
        Task<double?>? pending = null;
        try
        {
            while (!_end.IsCancellationRequested)
            {
                // Returns when Dispose cancels. In that case onStop is not called.
                if (_end.Token.WaitHandle.WaitOne(_tick)) return;
                var elapsed = started.Elapsed;
                // Чтение датчиков — по LPC и SMBus; есть платы, где запрос подвисает. Ждём ответ
                // не дольше таймаута, иначе замер пропускаем; пока первое чтение висит, новое не начинаем.
                if (pending is null)
                {
                    _readPending = true;
                    // While a read hangs, pending stays set, so later ticks wait on the same read
                    // instead of starting another.
                    pending = Task.Run(() =>
                    {
                        try { return Read(elapsed); }
                        finally { _readPending = false; }
                    });
                }
                double? temp = null;
                // A read that times out feeds null to the guard, the same as a failed read.
                if (pending.Wait(_readTimeout))
                {
                    temp = pending.Result;
                    pending = null;
                }
                else
                {
                    Log.Warn($"Проверка памяти: замер температуры на {elapsed.TotalSeconds:0} с не уложился " +
                             $"в {_readTimeout.TotalSeconds:0.#} с — пропущен");
                }
                var stop = _guard.Feed(temp);
                if (stop != MemoryStopCause.None)
                {
                    // Cause and temperature are set together under the lock, so readers never see
                    // one without the other.
                    lock (_lock) { _cause = stop; _stopTemp = temp; }
                    Log.Warn(stop == MemoryStopCause.Overheat
                        ? $"Проверка памяти: процессор {temp:0} °C, порог автостопа {Limit:0} °C — останавливаю"
                        : "Проверка памяти: датчик температуры процессора не отвечает — останавливаю");
                    // onStop runs on the watchdog thread, at most once, and then the loop ends.
                    onStop();
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            // Упавший сторож — это не «всё спокойно».
            Log.Error("Проверка памяти: сторож температуры сорвался — останавливаю", ex);
            // Any crash is reported as a lost sensor. StopTemp stays null.
            lock (_lock) _cause = MemoryStopCause.SensorLost;
            try { onStop(); }
            catch (Exception stopEx) { Log.Error("Проверка памяти: остановка не удалась", stopEx); }
        }
    }

    private double? Read(TimeSpan elapsed)
    {
        // Read errors become null, so the guard, not an exception, decides when readings are
        // missing.
        try { return _sensors.Read(elapsed).CpuTemp; }
        catch (Exception ex) { Log.Warn("Проверка памяти: температура не прочитана", ex); return null; }
    }

    public void Dispose()
    {
        _end.Cancel();
        // Датчики нельзя закрывать под читающим потоком. Поток ждём ограниченное время;
        // если он не вышел или чтение ещё идёт, датчики не закрываем.
        if ((_thread is null || _thread.Join(_readTimeout + _tick + TimeSpan.FromSeconds(1))) && !_readPending)
            _sensors.Dispose();
    }
}
