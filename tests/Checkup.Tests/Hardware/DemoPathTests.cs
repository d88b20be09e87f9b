/*
 * Runs the demo hardware end to end. A scan through the demo inventory source feeds
 * Verdicts.Build; the demo cleaner scans and cleans each area; the demo memory test runs under a
 * watchdog. The inventory source gets the same DemoTweaks and DemoCleaner instances that the test
 * uses later, so rereads reflect the changes made through them. Progress goes through SyncProgress
 * so that every report is collected in order before the awaited call returns.
 */
using Checkup.Core;
using Checkup.Hardware;
using Checkup.Hardware.Demo;

namespace Checkup.Tests.Hardware;

/// <summary>The demo path of the diagnostics app: inventory to verdicts, cleanup, memory test.</summary>
public class DemoPathTests
{
    [Fact]
    public async Task DemoInventory_ScansToEightBlocks_AndFollowsTweaksCleanerAndSensors()
    {
        var tweaks = new DemoTweaks();
        var cleaner = new DemoCleaner();
        // The source holds the shared tweaks and cleaner, so its startup list and its free space
        // follow them.
        var source = new DemoInventorySource(false, tweaks, cleaner);
        var updates = new List<ScanUpdate>();
        var snapshot = await source.ScanAsync(new SyncProgress<ScanUpdate>(updates.Add));

        var result = Verdicts.Build(snapshot);
        Assert.Equal(Enum.GetValues<BlockKind>().OrderBy(k => k), result.Blocks.Select(b => b.Kind).OrderBy(k => k));
        // Every block reached the scanning page while the scan ran.
        Assert.Equal(8, updates.Count(u => u.Block is not null));
        // The snapshot's startup entries match the demo tweaks' list in count.
        Assert.Equal(tweaks.StartupEntries().Count, snapshot.Startup.Count);
        Assert.False(snapshot.Temps.SensorsAvailable);

        // Sensors switched on and a cleanup done show in the rereads.
        source.SensorsOn = true;
        Assert.True(source.ReadTemps()!.SensorsAvailable);
        var before = source.ReadSystemDrive()!.FreeBytes;
        cleaner.Clean(CleanupArea.Updates, CancellationToken.None);
        // Free space after the clean equals the earlier reading plus cleaner.Freed, which is the
        // running total of bytes freed.
        Assert.Equal(before + cleaner.Freed, source.ReadSystemDrive()!.FreeBytes);
    }

    [Fact]
    public void DemoCleaner_ScansEveryArea_AndCleansEachOnce()
    {
        var cleaner = new DemoCleaner();
        var scans = cleaner.Scan(CancellationToken.None);
        Assert.Equal(Enum.GetValues<CleanupArea>(), scans.Select(s => s.Area).OrderBy(a => a));

        var temp = cleaner.Clean(CleanupArea.Temp, CancellationToken.None);
        // The demo Temp clean skips 23 items and frees its scanned size less a fixed 6,291,456
        // bytes.
        Assert.Equal(23, temp.Skipped);
        Assert.Equal(scans.Single(s => s.Area == CleanupArea.Temp).Bytes - 6_291_456, temp.FreedBytes);
        var browsers = cleaner.Clean(CleanupArea.Browsers, CancellationToken.None);
        Assert.Equal(scans.Single(s => s.Area == CleanupArea.Browsers).Bytes, browsers.FreedBytes);
        // A second clean of an area that was already cleaned frees 0, so Freed counts each area
        // once.
        Assert.Equal(0, cleaner.Clean(CleanupArea.Browsers, CancellationToken.None).FreedBytes);
        Assert.Equal(temp.FreedBytes + browsers.FreedBytes, cleaner.Freed);
    }

    [Fact]
    public async Task DemoMemoryTest_RunsUnderWatchdog_ToItsResult()
    {
        // The 5 is the margin below TjMax, as in the stress tests. Stopping the watchdog cancels
        // the same token the memory test runs on.
        using var watchdog = new MemoryWatchdog(new DemoSensorSource(DemoProfile.Idle), 5, TimeSpan.FromMilliseconds(50));
        using var cancel = new CancellationTokenSource();
        watchdog.Start(cancel.Cancel);
        using var test = new DemoMemoryTest();
        var reports = new List<MemoryCheck>();

        var check = await test.RunAsync(TimeSpan.FromSeconds(4), new SyncProgress<MemoryCheck>(reports.Add), cancel.Token);

        // Four seconds gives two passes with no errors and no stop, with one progress report per
        // pass.
        Assert.Equal((2, 0L, false), (check.Passes, check.Errors, check.Stopped));
        Assert.Equal(MemoryStopCause.None, watchdog.Cause);
        Assert.Equal(2, reports.Count);

        // Cancelled midway, the test returns what it did so far, marked as stopped.
        var stopped = await test.RunAsync(TimeSpan.FromMinutes(1), new SyncProgress<MemoryCheck>(_ => { }),
            new CancellationTokenSource(TimeSpan.FromMilliseconds(600)).Token);
        // The range allows for timer slack, since the pass count depends on when the 600 ms token
        // fires.
        Assert.True(stopped.Stopped);
        Assert.InRange(stopped.Passes, 1, 3);
    }

    /// <summary>Reports on the calling thread, unlike Progress, so the test sees every report at once.</summary>
    private sealed class SyncProgress<T>(Action<T> report) : IProgress<T>
    {
        public void Report(T value) => report(value);
    }
}
