using Checkup.Core;
using Checkup.Hardware;

namespace Checkup.Tests.Hardware;

[CollectionDefinition(nameof(LoadTests), DisableParallelization = true)]
public class LoadTestsAlone;

/// <summary>
/// The processor loads, measured by this process's processor time; they run alone so that other
/// tests do not count as load.
/// </summary>
[Collection(nameof(LoadTests))]
public class LoadTests
{
    [Fact]
    public void CpuLoad_LoadsTheProcessor_UntilStopped()
    {
        var load = new CpuLoad();
        load.Stop();   // a stop without a start does nothing
        AssertLoadsUntilStopped(load);
    }

    [Fact]
    public void CombinedLoad_StartsAndStopsEveryLoad_AndReportsAFailedOne()
    {
        var broken = new BrokenLoad();
        var combined = new CombinedLoad(new CpuLoad(), broken);
        AssertLoadsUntilStopped(combined);
        Assert.True(broken.Started && combined.Failed);
    }

    /// <summary>
    /// Processor seconds per wall second while the load runs, then after Stop: the load takes well
    /// over a third of a core, and stopping gives at least half of it back.
    /// </summary>
    private static void AssertLoadsUntilStopped(ILoadGenerator load)
    {
        load.Start();
        double busy;
        try { busy = CpuSpent(TimeSpan.FromMilliseconds(500)); }
        finally { load.Stop(); }
        var after = CpuSpent(TimeSpan.FromMilliseconds(500));
        Assert.True(busy > 0.35, $"busy {busy:0.00}");
        Assert.True(after < busy / 2, $"busy {busy:0.00}, after stop {after:0.00}");
    }

    private static double CpuSpent(TimeSpan window)
    {
        var p = System.Diagnostics.Process.GetCurrentProcess();
        var before = p.TotalProcessorTime;
        Thread.Sleep(window);
        p.Refresh();
        return (p.TotalProcessorTime - before) / window;
    }

    /// <summary>A load that fails on its own and throws when stopped.</summary>
    private sealed class BrokenLoad : ILoadGenerator, ILoadHealth
    {
        public bool Started, Failed;
        bool ILoadHealth.Failed => Failed;
        public void Start() => Started = Failed = true;
        public void Stop() => throw new InvalidOperationException("stuck");
    }
}
