/*
 * Turns a GPU run into a verdict: the GPU autostop wins first, then heat, then a failed load,
 * otherwise OK.
 */
namespace Checkup.Core;

public static class GpuVerdicts
{
    public const double Hot = 85, StopAt = 90;

    public static TestVerdict Evaluate(IReadOnlyList<TestSample> samples, StressStop stop,
        bool loadFailed = false)
    {
        if (stop == StressStop.GpuAutostop) return TestVerdicts.Make(TestVerdictKind.GpuAutostop);
        double? temp = TestMath.Steady(samples, s => s.GpuTemp);
        // A null steady temperature compares false here, so a failed load is only reported when
        // the chip was not hot.
        if (temp >= Hot) return TestVerdicts.Make(TestVerdictKind.GpuHot);
        if (loadFailed) return TestVerdicts.Make(TestVerdictKind.GpuLoadFailed);
        return temp is null ? null : TestVerdicts.Make(TestVerdictKind.GpuOk);
    }
}
