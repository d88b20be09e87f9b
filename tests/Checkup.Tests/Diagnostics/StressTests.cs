using Checkup.Core;
using Checkup.Hardware.Demo;

namespace Checkup.Tests.Diagnostics;

/// <summary>The stress runner and the memory watchdog on the demo sensors; a tick stands for a second.</summary>
public class StressTests
{
    private static async Task<(StressStop Stop, List<TestSample> Samples, StressRunner Runner)> Run(DemoProfile profile, int minutes)
    {
        var runner = new StressRunner(new DemoSensorSource(profile), null,
            new StressOptions(TimeSpan.FromMinutes(minutes), TimeSpan.FromMilliseconds(2), Builtin: true));
        var samples = new List<TestSample>();
        runner.Sampled += (s, _) => samples.Add(s);
        // Off the test's context, so every sample is shown before RunAsync returns.
        var stop = await Task.Run(() => runner.RunAsync(CancellationToken.None));
        return (stop, samples, runner);
    }

    [Fact]
    public async Task CoolMachine_RunsToCompletion()
    {
        var (stop, samples, _) = await Run(DemoProfile.Cool, 2);

        Assert.Equal(StressStop.Completed, stop);
        Assert.Equal(TimeSpan.FromMinutes(2), samples[^1].Elapsed);
        Assert.NotNull(TestVerdicts.Evaluate(samples, 100, stop));
    }

    [Fact]
    public async Task Overheat_AutostopsAtTjMaxLessMargin()
    {
        var (stop, samples, runner) = await Run(DemoProfile.Overheat, 5);

        Assert.Equal(StressStop.Autostop, stop);
        var limit = runner.TjMax - runner.AutostopMargin;
        Assert.Equal(95, limit);
        Assert.All(samples.TakeLast(AutostopGuard.HotInRow), s => Assert.True(s.CpuTemp >= limit));
        Assert.True(samples[^1].Elapsed < TimeSpan.FromMinutes(2));
        Assert.Equal(TestVerdictKind.Autostop, TestVerdicts.Evaluate(samples, runner.TjMax, stop).Kind);
    }

    [Fact]
    public async Task MemoryWatchdog_StopsTheRunOnHeat()
    {
        // The demo warms up over real seconds, so a wide margin brings the limit down to its
        // starting heat (100 − 60 = 40 °C).
        using var watchdog = new MemoryWatchdog(new DemoSensorSource(DemoProfile.Overheat), 60, TimeSpan.FromMilliseconds(5));
        var stopped = new TaskCompletionSource();
        watchdog.Start(() => stopped.SetResult());

        await stopped.Task.WaitAsync(TimeSpan.FromSeconds(20));

        Assert.Equal(MemoryStopCause.Overheat, watchdog.Cause);
        Assert.Equal(40, watchdog.Limit);
        Assert.True(watchdog.StopTemp >= watchdog.Limit);
    }
}
