/*
 * Builds verdict blocks from inventory snapshots and checks their statuses, their order, the
 * headline and the texts. Healthy describes a desktop with nothing wrong. Each test alters it with
 * a with-expression, or adds a memory check or a stress-test record, before calling
 * Verdicts.Build. Most expected texts come from Loc, while the RAM size and the problem count are
 * compared as literal Russian strings.
 */
using Checkup.Core;

namespace Checkup.Tests.Diagnostics;

public class VerdictsTests
{
    /// <summary>
    /// One gibibyte, 2^30 = 1,073,741,824 bytes. It is a long so that products such as 500 * GiB do
    /// not overflow int.
    /// </summary>
    private const long GiB = 1L << 30;

    /// <summary>A desktop with nothing wrong: no battery, no crashes, two sticks, a roomy drive.</summary>
    internal static InventorySnapshot Healthy(DateTime now) => new(
        now, TimeSpan.FromSeconds(12),
        new MachineInfo(DeviceKind.Desktop, "Dell Inc.", "OptiPlex 7090", "4C4C4544-0042-3110", "7XK2LM3",
            "Intel(R) Core(TM) i5-10500 CPU @ 3.10GHz", 16 * GiB, "Windows 11", "23H2", "22631.4317",
            now.AddDays(-3), WindowsActivated: true, Antivirus: [new AntivirusInfo("Защитник Windows", true)]),
        new BatteryInfo(false, null, null, null),
        new CrashHistory([], [], 0),
        new MemoryLayout([new MemoryStick("BANK 0", "ChannelA-DIMM1", 8 * GiB, 3200, 3200, "DDR4"),
                          new MemoryStick("BANK 1", "ChannelB-DIMM1", 8 * GiB, 3200, 3200, "DDR4")], 2),
        new DriveSpace(@"C:\", 200 * GiB, 500 * GiB),
        [new DiskHealth("Samsung 980", DiskKind.Nvme, 500_000_000_000, true, false, true, 95, 1200, 40, 0, 0, 0, false, "smart")],
        Enumerable.Range(1, 5).Select(i => new StartupEntry($"Программа {i}", @"HKCU\Run", true)).ToList(),
        [],
        new IdleTemps(40, 35, true),
        []);

    [Fact]
    public void HealthyMachine_GetsEightBlocks_AndTheAllGoodHeadline()
    {
        var result = Verdicts.Build(Healthy(DateTime.Now));

        // Sorting both sides and comparing them with every BlockKind value checks that each kind
        // appears exactly once, whatever order Build returns.
        Assert.Equal(Enum.GetValues<BlockKind>().Order(), result.Blocks.Select(b => b.Kind).Order());
        Assert.DoesNotContain(result.Blocks, b => b.Status is Status.Problem or Status.Warning);
        var headline = Headline.ForAcceptance(result.Blocks);
        Assert.Equal(Loc.Get("Headline_AllGood"), Assert.Single(headline).Text);
        // Sixteen GiB of RAM must be shown as the whole number "16 ГБ".
        Assert.Equal("16 ГБ", result.Ram);
    }

    [Fact]
    public void LowDiskBlueScreensAndBadMemory_AreProblems_ListedFirst_AndCounted()
    {
        var now = DateTime.Now;
        var snapshot = Healthy(now) with
        {
            SystemDrive = new DriveSpace(@"C:\", 2 * GiB, 500 * GiB),
            // The same stop code, once with the 0x10000000 flag: one cause, a driver.
            Crashes = new CrashHistory([new BlueScreen(now.AddDays(-1), 0x1000007E), new BlueScreen(now.AddDays(-4), 0x7E)], [], 2),
        };
        // This memory check is enough to make the Memory block a Problem, as asserted below.
        var memoryCheck = new MemoryCheck(12 * GiB, 16 * GiB, 3, 5, TimeSpan.FromMinutes(5), false);

        var result = Verdicts.Build(snapshot, memoryCheck: memoryCheck);

        Assert.Equal(8, result.Blocks.Count);
        // Problem blocks come first in the list, in the order Crashes, Memory, SystemDrive. Two
        // GiB free out of 500 GiB is enough to make the drive a Problem.
        Assert.Equal([BlockKind.Crashes, BlockKind.Memory, BlockKind.SystemDrive],
            result.Blocks.Where(b => b.Status == Status.Problem).Select(b => b.Kind));
        Assert.All(result.Blocks.Take(3), b => Assert.Equal(Status.Problem, b.Status));
        var crashes = result.Blocks.Single(b => b.Kind == BlockKind.Crashes);
        // The two crashes count as one stop code, so the conclusion is the Crashes_SameCode text
        // filled with the localized bug-check name.
        Assert.Equal(Loc.Format("Crashes_SameCode", Loc.Get("BugCheck_SYSTEM_THREAD_EXCEPTION_NOT_HANDLED")), crashes.Conclusion);
        // The facts keep the code as it was logged, 0x1000007E including the flag, followed by its
        // symbolic name.
        Assert.Contains(crashes.Facts, f => f.Value.StartsWith("0x1000007E SYSTEM_THREAD_EXCEPTION_NOT_HANDLED"));

        var headline = Headline.ForAcceptance(result.Blocks);
        // headline[1] holds the problem count in its Russian plural form for three, and its accent
        // is Problem. headline[0] is not checked here.
        Assert.Equal("3 проблемы", headline[1].Text);
        Assert.Equal(Status.Problem, headline[1].Accent);
    }

    [Fact]
    public void CpuGpuTest_WithAHotCard_AddsTheGpuSentence_AndRaisesTheStatus()
    {
        // The overall verdict is CoolingOk, but the GPU verdict is GpuHot.
        var test = new TestRecord(DateTime.Now, 5, TestSource.CpuGpu, 72, 4100, 4200, 87, TestVerdictKind.CoolingOk,
            GpuVerdict: TestVerdictKind.GpuHot);

        var cooling = Verdicts.Build(Healthy(DateTime.Now), test).Blocks.Single(b => b.Kind == BlockKind.Cooling);

        // The hot card alone lifts the Cooling block to Warning. The conclusion is the CPU
        // sentence followed by the GPU sentence, joined by a single space.
        Assert.Equal(Status.Warning, cooling.Status);
        Assert.Equal(Loc.Get("CoolingTest_CoolingOk") + " " + Loc.Get("CoolingTest_GpuHot"), cooling.Conclusion);
    }
}
