namespace Checkup.Core;

public sealed record StressOptions(
    TimeSpan Duration,
    TimeSpan Tick,
    bool Builtin,
    double AutostopMargin = AutostopGuard.DefaultMargin,

    /// <summary>
    /// "GPU" — the videochip is loaded too; the runner adds a GPU autostop
    /// at 90 °C next to the CPU one
    /// </summary>
    bool GpuLoad = false,

    /// <summary>
    /// A silent processor sensor stops the run. Bare GPU test — false: CPU
    /// data is only extra there and the user can simply press stop.
    /// </summary>
    bool CpuRequired = true,
    TimeSpan? ReadTimeout = null);

/// <summary>
/// A core runner: sampling loop with the autostop guards. The load generator
/// stops in any case.
/// </summary>
public sealed class StressRunner
{
    /// <summary>A hung driver call under load must not become a hung runner:
    /// the samples go dark (silence alert), but the loop, the load generator and
    /// the stop button stay alive — without this, only a process kill helped.</summary>
    public static readonly TimeSpan ReadTimeout = TimeSpan.FromSeconds(2);

    public const double DefaultTjMax = 95;
    readonly ISensorSource sensors;
    readonly ILoadGenerator load;
    readonly StressOptions options;

    public StressRunner(ISensorSource sensors, ILoadGenerator load, StressOptions options)
    {
        this.sensors = sensors;
        this.load = load;
        this.options = options;
        // The invalid flag is not used here. An out-of-range TjMax already comes back as 95.
        var (temp, _) = TjMaxRange.Check(sensors.TjMax);
        TjMax = temp ?? DefaultTjMax;
    }

    /// TjMax reported by the sensors; if it is missing or outside the valid range — default 95
    public double TjMax { get; }
    public bool LoadFailed => load is ILoadHealth { Failed: true };
    public double AutostopMargin => options.AutostopMargin;

    public event Action<TestSample, bool>? Sampled;  // sample, hot

    /// It returns the reason for the stop. cancel — the user stopped manually.
    public async Task<StressStop> RunAsync(CancellationToken cancel)
    {
        // Sampled walks into the caller's UI: the caller's synchronisation
        // context is remembered before the move to the pool. Each sample is
        // shown on that context; the timer and the driver read run on the pool.
        // Without a context, direct.
        var display = SynchronizationContext.Current;
        // The loop runs on the pool, and its awaits use ConfigureAwait(false), so no tick resumes
        // on the caller's context.
        return await Task.Run(() => LoopAsync(display, cancel));
    }

    async Task<StressStop> LoopAsync(SynchronizationContext? display, CancellationToken cancel)
    {
        var guard = new AutostopGuard(TjMax, options.AutostopMargin);
        var readTimeout = options.ReadTimeout ?? ReadTimeout;

        // With GPU load a second guard stops at 90 °C on the GPU, with the same run of hot samples.
        var gpuGuard = options.GpuLoad ? new AutostopGuard(GpuVerdicts.StopAt, 0) : null;

        using var timer = new PeriodicTimer(options.Tick);

        Task<TestSample>? pending = null;
        // The finally below stops the load on every exit from the loop, including cancellation and
        // exceptions.
        load?.Start();
        try
        {
            // Elapsed is the tick count taken as seconds, whatever Tick is.
            for (int seconds = 1; ; seconds++)
            {
                try { await timer.WaitForNextTickAsync(cancel).ConfigureAwait(false); }
                catch (OperationCanceledException) { return StressStop.User; }   // cancelled manually

                // A failed display stops what nobody is watching.
                if (_displayFailed) return StressStop.User;

                var elapsed = TimeSpan.FromSeconds(seconds);

                // The sensor read must never run on the UI thread.
                // A hung driver call must never hang the runner: a sample that did not arrive
                // in time is a dropout, and the same read is awaited again on the next tick
                // instead of starting another one. The silent sensor meanwhile fires SensorLost.
                // Read() never throws: a driver error is the same dropout.
                pending ??= Task.Run(() => Read(elapsed));
                TestSample measured;
                if (await Task.WhenAny(pending, Task.Delay(readTimeout)).ConfigureAwait(false) == pending)
                {
                    // A late read carries the elapsed of the tick it started on, so it is
                    // restamped with the current tick.
                    measured = pending.Result with { Elapsed = elapsed };
                    // Cleared only when the read arrives. After a timeout, the same task is
                    // awaited again.
                    pending = null;
                }
                else
                {
                    Log.Warn($"Стресс-тест: замер на {seconds} с не уложился в {readTimeout.TotalSeconds:0.#} с — пропущен");
                    // An all-null sample reaches both guards as a dropout.
                    measured = new TestSample(elapsed, null, null, null, null, null, null);
                }

                var stop = guard.Feed(measured.CpuTemp);
                // A silent CPU sensor stops the run only when CPU data is required;
                // in the bare GPU test the user can stop it.
                if (!options.CpuRequired && stop == StressStop.SensorLost) stop = null;
                var gpuStop = gpuGuard?.Feed(measured.GpuTemp);
                // Shown before the stop check, so the sample that triggers a stop is displayed
                // too.
                Show(display, measured, guard.IsHot || gpuGuard?.IsHot == true);

                // A CPU Autostop ends the run only when Builtin is set. Otherwise it only marks
                // samples hot.
                if (stop == StressStop.SensorLost
                    || (stop == StressStop.Autostop && options.Builtin)) return stop.Value;  // overheat / silence
                // Five missing GPU readings end the run as SensorLost, regardless of CpuRequired.
                if (gpuStop is not null) return gpuStop == StressStop.Autostop ? StressStop.GpuAutostop : StressStop.SensorLost;
                // Checked last, so a stop on the final tick wins over Completed.
                if (elapsed >= options.Duration) return StressStop.Completed;
            }
        }
        finally { load?.Stop(); }
    }

    /// The display failing must not kill the cycle and the loop must not continue with a severed
    /// session: we remember the cause and will exit with a regular stop.
    void Show(SynchronizationContext? display, TestSample sample, bool hot)
    {
        void fire()
        {
            try { Sampled?.Invoke(sample, hot); }
            catch (Exception ex) { Log.Error("Стресс-тест: сбой показа замера — останавливаю", ex); _displayFailed = true; }
        }
        // Post does not wait. A display failure is therefore seen on a later tick.
        if (display is null) fire(); else display.Post(_ => fire(), null);
    }

    int _readErrors;
    volatile bool _displayFailed;

    TestSample Read(TimeSpan elapsed)
    {
        try { return sensors.Read(elapsed); }
        catch (Exception ex)
        {
            // Only the first three errors are logged, so a failing driver does not flood the log.
            if (++_readErrors <= 3) Log.Warn($"Стресс-тест: замер на {elapsed.TotalSeconds:0} с не прочитан", ex);
            return new TestSample(elapsed, null, null, null, null, null, null);
        }
    }
}
