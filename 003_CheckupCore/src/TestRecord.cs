using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Checkup.Core;

// One entry of the stress-test history: the summary values recorded for a mode.
// The temperatures and clocks are nullable because a mode only logs what it
// measures: a missing sensor is not the same as a reading of 0 °C.
// Steady-state values go here (not per-sample series); peak clock is the
// exception, because it wants the maximum over the run.
// Incomplete / StoppedAtSeconds extend the record; entries that predate
// either come back false / null, i.e. complete.
public sealed record TestRecord(
    DateTime Time,
    int Minutes,
    TestSource Source,
    double? CpuTemp,
    double? CpuClockMhz,
    double? PeakClockMhz,
    double? GpuTemp,
    TestVerdictKind? Verdict,
    // The power scheme during the run: guid for re-activation, name for display.
    Guid? PowerSchemeId = null,
    string? PowerScheme = null,
    TestVerdictKind? GpuVerdict = null,
    // Run ended early. The numbers stay, the verdicts are not stored.
    bool Incomplete = false,
    int? StoppedAtSeconds = null)
{
    // Only incomplete entries carry this — complete tests don't, what's null stays null.
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool Incomplete { get; init; } = Incomplete;
    /// <summary>
    /// Complete entries write no key here. Reading an entry without the key leaves StoppedAtSeconds
    /// null, which is what complete runs hold anyway.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public int? StoppedAtSeconds { get; init; } = StoppedAtSeconds;

    // Minimum run time for a stopped test to be stored when no complete entry stands.
    public const int MinIncompleteSeconds = 60;

    /// <summary>
    /// A stopped run keeps its measurements but stores no verdicts. Its stop time is the last
    /// sample's Elapsed, e.g. 89.6 s gives 90, and 90.5 s gives 90 because Math.Round rounds halves
    /// to even. With no samples it is 0, which ShouldReplace never accepts. Complete runs keep
    /// StoppedAtSeconds null.
    /// </summary>
    public static TestRecord From(
        IReadOnlyList<TestSample> samples, TestVerdict verdict, int minutes, TestSource source,
        DateTime time, Guid? powerSchemeId = null, string? powerScheme = null,
        TestVerdict? gpuVerdict = null, bool incomplete = false) =>
        new(time, minutes, source,
            TestMath.Steady(samples, s => s.CpuTemp),
            TestMath.Steady(samples, s => s.CpuClockMhz),
            TestMath.PeakClock(samples),
            TestMath.Steady(samples, s => s.GpuTemp),
            incomplete ? null : Storable(verdict),
            powerSchemeId,
            powerScheme,
            incomplete ? null : Storable(gpuVerdict),
            incomplete,
            // Ran for this long before it was stopped (rounded to whole seconds).
            incomplete ? (int)Math.Round((samples.Count > 0 ? samples[^1].Elapsed : TimeSpan.Zero).TotalSeconds) : null);

    // Which of two entries lands in the file. A complete candidate always wins.
    // A stopped candidate never replaces a complete entry; otherwise it is kept
    // only if it ran for at least MinIncompleteSeconds.
    public static bool ShouldReplace(TestRecord? previous, TestRecord candidate) =>
        !candidate.Incomplete
        || previous is not { Incomplete: false }
        && (candidate.StoppedAtSeconds ?? 0) >= MinIncompleteSeconds;

    // NotVerified and Inconclusive verdicts are not stored; all others are.
    static TestVerdictKind? Storable(TestVerdict? v) =>
        v?.Kind is TestVerdictKind.NotVerified or TestVerdictKind.Inconclusive ? null : v?.Kind;
}
