/*
 * Turns a CPU stress run into a verdict with a status and localized text. The stop reason is
 * checked first, then the steady clock is compared with the peak clock and the steady temperature
 * with TjMax. StatusOf maps each kind to a severity, Make attaches the text, Title picks the
 * heading, and WithSensorNote adds the frozen-sensor note afterwards.
 */
namespace Checkup.Core;

public static class TestVerdicts
{
    /// <summary>
    /// The clock counts as dropped when it falls by 15% or more from its peak.
    /// </summary>
    const double DropLimit = 0.15;

    public static TestVerdict Evaluate(IReadOnlyList<TestSample> samples, double tjMax,
        StressStop stop = StressStop.Completed, bool atLimitByDesign = false)
    {
        if (stop == StressStop.Autostop)
        {
            // An autostop on a chip meant to run at its limit, whose clock still held, is only a
            // warning instead of a problem.
            var kind = atLimitByDesign && HeldClock(samples)
                ? TestVerdictKind.AutostopHeldClock
                : TestVerdictKind.Autostop;
            return Make(kind);
        }
        if (stop == StressStop.SensorLost) return Make(TestVerdictKind.SensorLost);

        var peak = TestMath.PeakClock(samples);
        var clock = TestMath.Steady(samples, s => s.CpuClockMhz);
        var temp = TestMath.Steady(samples, s => s.CpuTemp);
        // A missing or zero peak, or no steady clock or temperature, gives no verdict at all.
        if (peak is not > 0 || clock is null || temp is null) return null;

        // For example, a peak of 4000 MHz and a steady 3200 MHz give a drop of 0.2, which is over
        // the limit.
        double drop = 1 - clock.Value / peak.Value;
        // With TjMax 95: a drop at 89 °C or more is overheat, a drop below 85 °C is a power limit,
        // and a drop between them is hot throttling; without a drop, below 85 °C is fine, and
        // anything else is hot but holding.
        if (drop >= DropLimit && temp >= tjMax - 6) return Make(TestVerdictKind.Overheat);
        if (drop >= DropLimit && temp < tjMax - 10) return Make(TestVerdictKind.PowerLimit);
        if (drop >= DropLimit) return Make(TestVerdictKind.HotThrottling);
        if (drop < DropLimit && temp < tjMax - 10) return Make(TestVerdictKind.CoolingOk);
        return Make(TestVerdictKind.HotButHolds);
    }

    // Was the clock held up by design until the temperature stop?
    static bool HeldClock(IReadOnlyList<TestSample> samples)
    {
        var peak = TestMath.PeakClock(samples);
        var clock = TestMath.Steady(samples, s => s.CpuClockMhz);
        return peak is > 0 && clock is not null && 1 - clock.Value / peak.Value < DropLimit;
    }

    /// <summary>
    /// Every kind not listed here, such as CoolingOk or PowerLimit, counts as normal.
    /// </summary>
    public static Status StatusOf(TestVerdictKind kind) => kind switch
    {
        TestVerdictKind.Overheat or TestVerdictKind.Autostop or TestVerdictKind.GpuAutostop => Status.Problem,
        TestVerdictKind.HotButHolds or TestVerdictKind.HotThrottling
            or TestVerdictKind.GpuHot or TestVerdictKind.AutostopHeldClock => Status.Warning,
        TestVerdictKind.SensorLost or TestVerdictKind.SensorFrozen
            or TestVerdictKind.GpuLoadFailed => Status.Unchecked,
        _ => Status.Normal,
    };

    internal static TestVerdict Make(TestVerdictKind kind) =>
        new(kind, StatusOf(kind), Loc.Get($"Verdict_{kind}"));

    /// <summary>
    /// A run the user stopped shows its elapsed time as minutes and seconds, so 125 s reads 2:05.
    /// </summary>
    public static string Title(bool running, StressStop? stop, TimeSpan elapsed) =>
        !running
            ? stop == StressStop.User
                ? Loc.Format("Test_PreliminaryStopped", $"{(int)elapsed.TotalMinutes}:{elapsed.Seconds:00}")
                : Loc.Get("Test_Final")
            : Loc.Get("Test_Preliminary");

    /// <summary>
    /// A frozen CPU sensor is noted on every verdict. An otherwise clean
    /// verdict is REPLACED entirely by the frozen-sensor one instead of the
    /// cool-and-fine phrase.
    /// </summary>
    public static TestVerdict WithSensorNote(TestVerdict verdict, IReadOnlyList<TestSample> samples)
    {
        // No frozen stretch leaves the verdict untouched.
        if (TestMath.FrozenCpuSeconds(samples) is not { } seconds) return verdict;
        var note = Loc.Format("Test_SensorFrozen", seconds);
        return verdict.Kind == TestVerdictKind.CoolingOk  // the clean verdict misleads — replaced
            ? new TestVerdict(TestVerdictKind.SensorFrozen, StatusOf(TestVerdictKind.SensorFrozen), note)
            : verdict with { Text = verdict.Text + " " + note };
    }
}
